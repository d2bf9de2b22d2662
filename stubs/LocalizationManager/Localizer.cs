// Small replacement for the LocalizationManager library (not served): Load reads the calling
// plug-in's embedded English translation (a resource ending in "translations.English.yml", one
// "key: word" pair a line) with YamlDotNet and adds every word to the game's Localization.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using YamlDotNet.Serialization;

namespace LocalizationManager
{
    public static class Localizer
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Load()
        {
            var assembly = Assembly.GetCallingAssembly();
            var resource = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith("translations.English.yml"));
            if (resource == null) return;
            using var reader = new StreamReader(assembly.GetManifestResourceStream(resource)!);
            var words = new DeserializerBuilder().Build().Deserialize<Dictionary<string, string>>(reader);
            foreach (var word in words) Localization.instance.AddWord(word.Key, word.Value);
        }
    }
}
