/*
 * Reads the analytics config file as raw text from a path relative to the process working
 * directory; a missing file throws.
 */
using System.IO;

namespace Garvotor.Analytics.Helper
{
    public class LoadAnalyticsConfig
    {
        private const string CONFIG_PATH = "Data/analytics-config.yml";

        public static string Execute()
        {
            var result = File.ReadAllText(CONFIG_PATH);

            return result;
        }
    }
}
