/*
 * Helpers shared by the patches. They classify an item as bow (110) or crossbow (111) by name, and
 * encode the weapon code and attack type as a tag such as {BP_110_0} inside a HitData
 * status-effect string, which they can parse and remove again. They also compute the backstab and
 * critical multipliers used for damage and for tooltip text. Classification runs through a list of
 * checker functions, and the critical values come from plugin config entries copied into a
 * dictionary.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using static BowPlugin.BowPlugin.Utils.BowPluginHelper;
using System.Collections.Generic;
using System;
using static BowPlugin.BowPluginPlugin;

namespace BowPlugin.BowPlugin.Utils
{
    internal static class BowPluginHelper
    {
        public enum WeaponType
        {
            None = 100,
            Bow = 101,
            Crossbow = 102
        }
        /// <summary>
        /// Set by the attack-trigger patch to the local player's weapon; null until the first such
        /// attack.
        /// </summary>
        public static ItemDrop.ItemData _playerAttackWeapon = null;

        /// <summary>
        /// The handler BackstabBonusMultiplier last added; each call removes it before adding its
        /// own, so a tooltip shown every frame keeps one.
        /// </summary>
        private static EventHandler _sneakAttackMultiplierChanged;
        /// <summary>
        /// Keyed by weapon code and attack animation name; an item gets an override only when both
        /// match, e.g. code 110 with animation bow_fire gives 0.6.
        /// </summary>
        public static Dictionary<Tuple<int, string>, float> WeaponStaggerMultiplier = new Dictionary<Tuple<int, string>, float>
        {
            { new Tuple<int, string>(110, "bow_fire"), 0.6f },
            { new Tuple<int, string>(111, "crossbow_fire"), 0.9f }
        };

        /// <summary>
        /// Config values are copied into this dictionary once, when the class is first initialized.
        /// The config entries must already be bound by then, and later setting changes do not reach
        /// this dictionary.
        /// </summary>
        public static Dictionary<int, float> WeaponCriticalMultiplier = new Dictionary<int, float>
        {
            { 110, BowPluginPlugin.bowCriticalMultiplier.Value },
            { 111, BowPluginPlugin.xbowCriticalMultiplier.Value }
        };

        /// <summary>
        /// Checkers run in order and the first result other than None (100) wins; GetWeaponType
        /// returns None when every checker does, or when the item is null.
        /// </summary>
        public static List<Func<ItemDrop.ItemData, int>> WeaponTypeCheckers = new List<Func<ItemDrop.ItemData, int>>
        {
            GetVanillaWeaponType
        };

        // Code to send to clients
        public static string AttackToCode(Attack attack)
        {
            int weaponType = GetWeaponType(attack.m_weapon);
            int attackType = (int)attack.m_attackType;
            // Doubled braces emit literal braces, so weapon 110 with attack type 2 gives
            // {BP_110_2}.
            return $"{{BP_{weaponType}_{attackType}}}";
        }

        public static string[] GetAttackCode(HitData hitData)
        {
            // Only a three-digit weapon code and a single-digit attack type match; an attack type
            // of 10 or more produces a tag this never finds.
            string pattern = @"{BP_[0-9][0-9][0-9]_[0-9]}";
            Match match = Regex.Match(hitData.m_statusEffect, pattern);
            if (match.Success)
            {
                // {BP_110_2} trims to BP_110_2 and splits into BP, 110 and 2; the first part is
                // dropped.
                string[] split = match.Value.Trim('{', '}').Split('_');
                return new string[] { split[1], split[2] };
            }
            return null;
        }
        
        public static void RemoveAttackCode(ref HitData hitData, string weaponType, string attackType)
        {
            hitData.m_statusEffect = hitData.m_statusEffect.Replace($"{{BP_{weaponType}_{attackType}}}", "");
        }

        public static int GetWeaponType(ItemDrop.ItemData itemData)
        {
            int result = (int)WeaponType.None;
            if (itemData == null) return result;
            foreach (Func<ItemDrop.ItemData, int> Checker in WeaponTypeCheckers)
            {
                result = Checker(itemData);
                if (result != (int)WeaponType.None) break;
            }
            return result;
        }

        public static int GetVanillaWeaponType(ItemDrop.ItemData itemData)
        {
            // Bow is tested first, so a name containing both substrings counts as a bow.
            if (IsBow(itemData))
            {
                return 110;
            }
            if (IsCrossbow(itemData))
            {
                return 111;
            }
            return (int)WeaponType.None;
        }

        public static bool IsBow(ItemDrop.ItemData itemData)
        {
            return itemData.m_shared.m_name.Contains("_bow");
        }

        public static bool IsCrossbow(ItemDrop.ItemData itemData)
        {
            return itemData.m_shared.m_name.Contains("_arbalest");
        }

        public static float tFloat(this float value, int digits)
        {
            // Truncates toward zero instead of rounding: 1.239 with 2 digits scales to 123.9,
            // truncates to 123 and gives 1.23; -1.239 gives -1.23.
            var mult = Math.Pow(10.0, digits);
            var result = Math.Truncate(mult * value) / mult;
            return (float)result;
        }

        public static float BackstabBonusMultiplier(float backstabBonus, float skillFactor)
        {
            float bonus = backstabBonus;
            // Example: base bonus 3 with Sneak skill factor 0.5 gives 1.5 × 3 / 2 = 2.25, and with
            // skill factor 0 gives 1.5; after the config multiplier is applied, any result below 1
            // is raised to 1.
            bonus = (1f + skillFactor) * backstabBonus / 2f;

            BowPluginPlugin.sneakAttackMultiplier.SettingChanged -= _sneakAttackMultiplierChanged;
            BowPluginPlugin.sneakAttackMultiplier.SettingChanged += _sneakAttackMultiplierChanged = delegate (object a, EventArgs c)
            {
                bonus *= BowPluginPlugin.sneakAttackMultiplier.Value;
            };
            bonus *= BowPluginPlugin.sneakAttackMultiplier.Value;

            return Mathf.Max(bonus, 1f);;
        }

        public static float TooltipCriticalDamage(ItemDrop.ItemData itemData)
        {
            // The tooltip shows the full configured value and falls back to 2 for other weapons,
            // while the damage methods below halve it: 2 applies 1 and 3 applies 1.5.
            if (WeaponCriticalMultiplier.TryGetValue(GetWeaponType(itemData), out var weaponMultiplier))
            {
                return weaponMultiplier;
            }
            return 2f;
        }

        public static float GetCriticalMultiplier(ItemDrop.ItemData itemData)
        {
            if (WeaponCriticalMultiplier.TryGetValue(BowPluginHelper.GetWeaponType(itemData), out var weaponMultiplier))
            {
                return weaponMultiplier / 2f;
            }
            return 1f;
        }

        public static float GetCriticalMultiplier(int weaponType)
        {
            if (WeaponCriticalMultiplier.TryGetValue(weaponType, out var weaponMultiplier))
            {
                return weaponMultiplier / 2f;
            }
            return 1f;
        }

        public static void UpdateBackstabMultiplier(ref int index, ref string tooltip, ItemDrop.ItemData item)
        {
            // This must match the game's backstab line exactly; if it is not found, index stays -1
            // and UpdateCriticalMultiplier inserts nothing.
            string backstabText = $"$item_backstab: <color=orange>{item.m_shared.m_backstabBonus}x</color>";
            index = tooltip.IndexOf(backstabText);
            if (index > -1)
            {
                Player player = Player.m_localPlayer;
                // Reads the local player's Sneak skill, so Player.m_localPlayer must be set when
                // tooltips are built.
                float backstabMultiplier = BackstabBonusMultiplier(item.m_shared.m_backstabBonus, player.GetSkillFactor(Skills.SkillType.Sneak));
                string newBackstabText = $"$item_backstab: <color=orange>{item.m_shared.m_backstabBonus}x</color> <color=yellow>({backstabMultiplier:#.##}x)</color>";
                tooltip = tooltip.Replace(backstabText, newBackstabText);
                // Moves index past the added text so a following UpdateCriticalMultiplier call
                // inserts its line right after the backstab line.
                index += newBackstabText.Length;
            }
        }

        public static void UpdateCriticalMultiplier(ref int index, ref string tooltip, ItemDrop.ItemData item)
        {
            if (index > -1)
            {
                string criticalText = $"\nCritical: <color=orange>{TooltipCriticalDamage(item)}x</color>";
                tooltip = tooltip.Insert(index, criticalText);
                index += criticalText.Length;
            }
        }

        public static void ApplyWeaponStaggerChanges(ItemDrop itemDrop)
        {
            // Items whose code and animation pair is not in WeaponStaggerMultiplier keep their
            // stagger multiplier.
            Tuple<int, string> key = new Tuple<int, string>(BowPluginHelper.GetWeaponType(itemDrop.m_itemData), itemDrop.m_itemData.m_shared.m_attack.m_attackAnimation);
            if (WeaponStaggerMultiplier.TryGetValue(key, out var staggerMultiplier))
            {
                itemDrop.m_itemData.m_shared.m_attack.m_staggerMultiplier = staggerMultiplier;
            }
        }
    }
}
