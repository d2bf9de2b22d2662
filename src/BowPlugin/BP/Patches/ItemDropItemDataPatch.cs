/*
 * Adds backstab and critical multiplier details from BPHelper to the tooltips of bow items only.
 * Both helpers receive one shared backstab multiplier that starts at -1, so the second helper sees
 * whatever the first one left in it.
 */
using HarmonyLib;
using static BowPlugin.BP.Utils.BPHelper;

namespace BowPlugin.BP.Patches;

[HarmonyPatch]
public static class ItemDropItemDataPatch
{
    [HarmonyPatch(typeof(ItemDrop.ItemData), nameof(ItemDrop.ItemData.GetTooltip), typeof(ItemDrop.ItemData), typeof(int), typeof(bool))]
    [HarmonyPostfix]
    public static void GetTooltip_Postfix(ref string __result, ItemDrop.ItemData item, int qualityLevel, bool crafting)
    {
        if (!IsBow(item)) return;
        var backstabMultiplier = -1;
        UpdateBackstabMultiplier(ref backstabMultiplier, ref __result, item);
        UpdateCriticalMultiplier(ref backstabMultiplier, ref __result, item);
    }
}
