/*
 * Appends one pipe-separated, timestamped line per call to App_Data/ft.log, creating the file if
 * missing.
 */
using System;
using System.IO;
using System.Web.Hosting;

namespace FT
{
    public static class ErrorLog
    {
        public static void WriteLog(String page, String step, String text)
        {
            // The timestamp uses server local time to the second.
            File.AppendAllText(HostingEnvironment.MapPath("~/App_Data/ft.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "|" + page + "|" + step + "|" + text + Environment.NewLine);
        }
    }
}
