// Stand-in for the Unity engine's asset bundles (UnityEngine.AssetBundle), not the engine's binary
// format: a bundle here is plain text. "[name]" starts a GameObject asset, "[name] Type" an asset of
// another engine type (a Sprite, say). Under a GameObject, a line "Component" adds that component
// and "Component.field.field = value" sets a field of it; a value is a number, a word, an enum name
// or, for a GameObject field, the name of another asset in the bundle. Lines starting with # are
// comments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static AssetBundle LoadFromStream(Stream stream)
        {
            var lines = new StreamReader(stream).ReadToEnd().Split('\n').Select(l => l.Trim())
                .Where(l => l.Length > 0 && !l.StartsWith("#")).ToList();
            var bundle = new AssetBundle();
            foreach (var header in lines.Where(l => l.StartsWith("[")))
            {
                var close = header.IndexOf(']');
                var assetName = header.Substring(1, close - 1);
                var typeName = header.Substring(close + 1).Trim();
                var asset = typeName.Length == 0 ? new GameObject(assetName) : (Object)Activator.CreateInstance(FindType(typeName));
                asset.name = assetName;
                bundle.m_assets[assetName] = asset;
            }

            GameObject current = null;
            foreach (var line in lines)
            {
                if (line.StartsWith("["))
                {
                    current = bundle.m_assets[line.Substring(1, line.IndexOf(']') - 1)] as GameObject;
                    continue;
                }
                var parts = line.Split(new[] { '=' }, 2);
                var path = parts[0].Trim().Split('.');
                var component = current.m_components.FirstOrDefault(c => c.GetType().Name == path[0]);
                if (component == null)
                {
                    // An asset's components never wake; copies made by Instantiate do.
                    component = current.Attach(FindType(path[0]));
                    component.m_awoken = true;
                }
                if (parts.Length == 2) SetPath(component, path, 1, parts[1].Trim(), bundle);
            }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object =>
            m_assets.TryGetValue(name, out var asset) ? asset as T : null;

        private static Type FindType(string typeName) =>
            typeof(Object).Assembly.GetTypes().First(t => t.Name == typeName && typeof(Object).IsAssignableFrom(t));

        private static object SetPath(object target, string[] path, int index, string text, AssetBundle bundle)
        {
            var field = target.GetType().GetField(path[index], BindingFlags.Instance | BindingFlags.Public)
                        ?? throw new FormatException($"No field {path[index]} on {target.GetType().Name}");
            if (index == path.Length - 1)
            {
                field.SetValue(target, Parse(field.FieldType, text, bundle));
            }
            else
            {
                var child = field.GetValue(target) ?? Activator.CreateInstance(field.FieldType);
                field.SetValue(target, SetPath(child, path, index + 1, text, bundle));
            }
            return target;
        }

        private static object Parse(Type type, string text, AssetBundle bundle)
        {
            if (typeof(Object).IsAssignableFrom(type)) return bundle.m_assets[text];
            if (type.IsEnum) return Enum.Parse(type, text);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
