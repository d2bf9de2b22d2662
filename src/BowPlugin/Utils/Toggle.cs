namespace BowPlugin.Utils
{
    /// <summary>
    /// On/Off switch for settings, shown by name in the config file.
    /// </summary>
    public enum Toggle
    {
        On = 1,
        Off = 0
    }
}
