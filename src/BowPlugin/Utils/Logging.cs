/*
 * Static pass-throughs that send debug, info, warning and error messages to the plugin's shared
 * log source, Plugin.BPLogger, which is named after the plugin.
 */
namespace BowPlugin.Utils
{
    public class Logging
    {
        public static void LogDebug(string debug)
        {
            Plugin.BPLogger.LogDebug(debug);
        }

        public static void LogInfo(string info)
        {
            Plugin.BPLogger.LogInfo(info);
        }

        public static void LogWarning(string warning)
        {
            Plugin.BPLogger.LogWarning(warning);
        }

        public static void LogError(string error)
        {
            Plugin.BPLogger.LogError(error);
        }
    }
}
