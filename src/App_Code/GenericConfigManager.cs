/*
 * Exposes the ODIN_CONN_STRING app setting, or null when it is absent.
 */
using System.Configuration;

namespace FT.GenericBL
{
    public static class GenericConfigManager
    {
        public static string ODIN_CONN_STRING { get { return ConfigurationManager.AppSettings["ODIN_CONN_STRING"]; } }
    }
}
