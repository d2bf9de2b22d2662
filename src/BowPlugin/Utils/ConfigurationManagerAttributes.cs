/*
 * Config-manager tag carrying one slider display option.
 */
using JetBrains.Annotations;

namespace BowPlugin.Utils
{
    public class ConfigurationManagerAttributes
    {
        [UsedImplicitly] public bool? ShowRangeAsPercent;
    }
}
