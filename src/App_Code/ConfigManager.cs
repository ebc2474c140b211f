/*
 * Exposes the WAVE_API_KEY app setting, or null when it is absent.
 */
using System.Configuration;

namespace FT
{
    public static class ConfigManager
    {
        public static string WAVE_API_KEY { get { return ConfigurationManager.AppSettings["WAVE_API_KEY"]; } }
    }
}
