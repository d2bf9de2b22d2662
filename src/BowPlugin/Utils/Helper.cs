/*
 * Static helpers shared by the features. Items are classified by substrings of their names. Cloned
 * prefabs are registered in ZNetScene and ObjectDB while each list and its hash table are kept in
 * step. Readiness probes check that those databases hold base-game content. Item tooltips are
 * rewritten with backstab and critical values computed from the current sneak skill and the Plugin
 * settings. Clone needs Plugin._PrefabContainer to exist, so PrefabContainerInit must have built
 * it first.
 */
using System;
using BepInEx.Bootstrap;
using UnityEngine;

namespace BowPlugin.Utils
{
    public static class Helper
    {
        /// <summary>
        /// The handlers the tooltip methods below last added to each setting. Each is removed
        /// before its replacement is added, so a tooltip shown every frame keeps one per setting.
        /// </summary>
        private static EventHandler _sneakAttackMultiplierChanged, _critChanceChanged, _critBonusChanged;

        /// <summary>
        /// Maps value onto a quarter sine wave between min and max: 0 at min, 1 at max, and gains
        /// that shrink near the top. For example, 50 in 0..100 gives sin(π/4) ≈ 0.707. Input
        /// outside the range is not clamped.
        /// </summary>
        public static double DiminishingReturn(float value, float min, float max)
        {
            var range = max - min;
            var normalized = (value - min) / range;
            return Math.Sin(Math.PI / 2 * normalized);
        }

        /// <summary>
        /// The check ignores case, so names containing "crossbow" also count as bows.
        /// </summary>
        public static bool IsBow(ItemDrop.ItemData item)
        {
            return item.m_shared.m_name.ToLower().Contains("bow");
        }

        public static bool IsArrow(ItemDrop.ItemData item)
        {
            // Unlike IsBow, this test is case-sensitive.
            return item.m_shared.m_name.Contains("_arrow") || item.m_shared.m_name.Contains("_bolt");
        }

        public static bool CheckBBHMod()
        {
            // Looks up another plugin's GUID in BepInEx's table of loaded plugins.
            return Chainloader.PluginInfos.ContainsKey("ExampleModder.BowsBeforeHoes");
        }

        public static GameObject Clone(this GameObject gameObject, string name)
        {
            // The clone is created under the inactive container, so it never runs as a live object
            // in the scene.
            var clone = UnityEngine.Object.Instantiate(gameObject, Plugin._PrefabContainer.transform, false);
            clone.name = name;
            clone.transform.SetParent(Plugin._PrefabContainer.transform, false);
            return clone;
        }

        /// <summary>
        /// The prefab list and the name-hash table have to change together; if the old hash key
        /// were not removed, Dictionary.Add would throw on the duplicate key. With overWrite false,
        /// an existing prefab of the same name is left alone.
        /// </summary>
        public static void AddClonedObject(this ZNetScene zNetScene, GameObject gameObject, bool overWrite = true)
        {
            GameObject existing;
            if ((existing = zNetScene.GetPrefab(gameObject.name)) != null)
            {
                if (!overWrite) return;
                zNetScene.m_prefabs.Remove(existing);
                zNetScene.m_namedPrefabs.Remove(gameObject.name.GetStableHashCode());
            }

            zNetScene.m_prefabs.Add(gameObject);
            zNetScene.m_namedPrefabs.Add(gameObject.name.GetStableHashCode(), gameObject);
        }

        public static float tFloat(this float value, int digits)
        {
            // Truncates toward zero, with no rounding: 3.14159 with digits 2 gives 314.159, which
            // becomes 314 and then 3.14, and -1.239 gives -1.23.
            var factor = Math.Pow(10d, digits);
            return (float)(Math.Truncate(factor * value) / factor);
        }

        public static float BackstabBonusMultiplier(float backstabBonus, float skillFactor)
        {
            var num = backstabBonus;
            // Scales the base bonus by sneak skill: bonus 3 at skill factor 0.5 gives 1.5 × 3 / 2
            // = 2.25. The setting then multiplies this, and the result never drops below 1.
            num = (1f + skillFactor) * backstabBonus / 2f;
            Plugin._sneakAttackMultiplier.SettingChanged -= _sneakAttackMultiplierChanged;
            Plugin._sneakAttackMultiplier.SettingChanged += _sneakAttackMultiplierChanged = (sender, args) =>
            {
                num *= Plugin._sneakAttackMultiplier.Value;
            };
            num *= Plugin._sneakAttackMultiplier.Value;
            return Mathf.Max(num, 1f);
        }

        public static void UpdateBackstabMultiplier(ref int index, ref string tooltip, ItemDrop.ItemData item)
        {
            var original = $"$item_backstab: <color=orange>{item.m_shared.m_backstabBonus}x</color>";
            // When the vanilla backstab line is missing, index is left at -1 and the tooltip is
            // unchanged.
            index = tooltip.IndexOf(original);
            if (index <= -1) return;
            var player = Player.m_localPlayer;
            var multiplier = BackstabBonusMultiplier(item.m_shared.m_backstabBonus,
                player.GetSkillFactor(Skills.SkillType.Sneak));
            // The computed multiplier goes in yellow after the base value; "#.##" prints 2.25 as
            // "2.25" and 1 as "1".
            var replacement = string.Format(
                "$item_backstab: <color=orange>{0}x</color> <color=yellow>({1:#.##}x)</color>",
                item.m_shared.m_backstabBonus, multiplier);
            tooltip = tooltip.Replace(original, replacement);
            // Index ends up just past the replacement text, so the next insertion lands after the
            // backstab line.
            index += replacement.Length;
        }

        public static void UpdateCriticalMultiplier(ref int index, ref string tooltip, ItemDrop.ItemData item)
        {
            var num = 0f;
            var num2 = 0f;
            Plugin._critChance.SettingChanged -= _critChanceChanged;
            Plugin._critChance.SettingChanged += _critChanceChanged = (sender, args) => { num = Plugin._critChance.Value; };
            num = Plugin._critChance.Value;
            Plugin._critBonus.SettingChanged -= _critBonusChanged;
            Plugin._critBonus.SettingChanged += _critBonusChanged = (sender, args) => { num2 = Plugin._critBonus.Value; };
            num2 = Plugin._critBonus.Value;
            // The $ tokens are localisation keys. For example, chance 25 and bonus 3 produce "25%"
            // and "3x" lines inserted at index, and index then moves past them.
            var text = $"\n$bbp_critical_chance: <color=orange>{num}%</color>" +
                       $"\n$bbp_critical_damage: <color=orange>{num2}x</color>";
            tooltip = tooltip.Insert(index, text);
            index += text.Length;
        }

        public static void ApplyWeaponStaggerChanges(ItemDrop item)
        {
            if (IsBow(item.m_itemData))
            {
                item.m_itemData.m_shared.m_attack.m_staggerMultiplier = 0.9f;
            }
        }

        public static void AddClonedObject(this ObjectDB objectDB, GameObject gameObject, bool overWrite = true)
        {
            GameObject existing;
            if ((existing = objectDB.GetItemPrefab(gameObject.name)) != null)
            {
                if (!overWrite) return;
                objectDB.m_items.Remove(existing);
                objectDB.m_itemByHash.Remove(gameObject.name.GetStableHashCode());
            }

            objectDB.m_items.Add(gameObject);
            objectDB.m_itemByHash.Add(gameObject.name.GetStableHashCode(), gameObject);
        }

        /// <summary>
        /// Contains matches this same recipe object, so overwriting moves it to the end of the
        /// list; a different recipe for the same item is not detected.
        /// </summary>
        public static void AddRecipe(this ObjectDB objectDB, Recipe recipe, bool overWrite = true)
        {
            if (objectDB.m_recipes.Contains(recipe))
            {
                if (!overWrite) return;
                objectDB.m_recipes.Remove(recipe);
            }

            objectDB.m_recipes.Add(recipe);
        }

        public static bool ObjectDBAwake()
        {
            // The base item "Wood" has to resolve, so the instance holds loaded game items and is
            // not just empty.
            return ObjectDB.instance != null && ObjectDB.instance.m_items.Count != 0 &&
                   ObjectDB.instance.GetItemPrefab("Wood") != null;
        }

        public static bool ZNetSceneAwake()
        {
            // The same readiness idea as ObjectDBAwake, with the base prefab "piece_workbench" as
            // the probe.
            return ZNetScene.instance != null && ZNetScene.instance.m_prefabs.Count != 0 &&
                   ZNetScene.instance.GetPrefab("piece_workbench") != null;
        }
    }
}
