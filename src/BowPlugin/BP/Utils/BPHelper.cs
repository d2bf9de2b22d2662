/*
 * Tooltip and stat helpers for weapons. UpdateBackstabMultiplier extends the backstab line and
 * leaves index just past it. UpdateCriticalMultiplier inserts the crit lines at that index, so it
 * must run after the backstab helper and adds nothing when index is -1.
 */
namespace BowPlugin.BP.Utils;

internal static partial class BPHelper
{
    public static bool IsBow(ItemDrop.ItemData itemData)
    {
        // This is a case-sensitive substring test, so any shared name containing "bow", crossbow
        // names included, counts.
        return itemData.m_shared.m_name.Contains("bow");
    }

    public static float tFloat(this float value, int digits)
    {
        // Truncates toward zero: 12.3456 with 2 digits becomes 1234.56, is cut to 1234, then
        // returns 12.34.
        double num = System.Math.Pow(10.0, digits);
        return (float)(System.Math.Truncate(num * (double)value) / num);
    }

    public static void UpdateBackstabMultiplier(ref int index, ref string tooltip, ItemDrop.ItemData item)
    {
        string item2 = $"$item_backstab: <color=orange>{item.m_shared.m_backstabBonus}x</color>";
        // If the line is absent, index stays -1 and the tooltip is left unchanged.
        index = tooltip.IndexOf(item2);
        if (index <= -1)
        {
            return;
        }

        Player localPlayer = Player.m_localPlayer;
        float num = BackstabBonusMultiplier(item.m_shared.m_backstabBonus, localPlayer.GetSkillFactor(Skills.SkillType.Sneak));
        string text = $"$item_backstab: <color=orange>{item.m_shared.m_backstabBonus}x</color> <color=yellow>({num:#.##}x)</color>";
        tooltip = tooltip.Replace(item2, text);
        // Moves index from the line's start to the end of its new text.
        index += text.Length;
    }

    public static void UpdateCriticalMultiplier(ref int index, ref string tooltip, ItemDrop.ItemData item)
    {
        float value = Plugin.critChance.Value;
        float value2 = Plugin.critBonus.Value;
        if (index <= -1)
        {
            return;
        }

        string text = $"\n$bbp_critical_chance: <color=orange>{value}%</color>" + $"\n$bbp_critical_damage: <color=orange>{value2}x</color>";
        tooltip = tooltip.Insert(index, text);
        index += text.Length;
    }

    public static void ApplyWeaponStaggerChanges(ItemDrop itemDrop)
    {
        if (IsBow(itemDrop.m_itemData))
        {
            itemDrop.m_itemData.m_shared.m_attack.m_staggerMultiplier = 0.9f;
        }
    }
}
