/*
 * Forwards to ErrorLog, joining method and module with a pipe into its step field.
 */
using System;

namespace FT
{
    public static class LogWriter
    {
        public static void WriteLog(String page, String method, String text, String module)
        {
            ErrorLog.WriteLog(page, method + "|" + module, text);
        }
    }
}
