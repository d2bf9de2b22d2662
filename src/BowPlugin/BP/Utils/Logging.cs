/*
 * Static wrappers that forward a message to Plugin.BPPluginLogger at debug, info, warning or error
 * level.
 */
namespace BowPlugin.BP.Utils;

internal class Logging
{
    public static void LogDebug(string debug)
    {
        Plugin.BPPluginLogger.LogDebug(debug);
    }

    public static void LogInfo(string info)
    {
        Plugin.BPPluginLogger.LogInfo(info);
    }

    public static void LogWarning(string warning)
    {
        Plugin.BPPluginLogger.LogWarning(warning);
    }

    public static void LogError(string error)
    {
        Plugin.BPPluginLogger.LogError(error);
    }
}
