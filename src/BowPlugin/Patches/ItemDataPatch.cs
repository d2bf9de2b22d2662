/*
 * Extends bow tooltips after GetTooltip builds the text. Backstab figures are added through
 * Helper, and critical figures are added too when the crit chance is above zero; both calls share
 * one index variable passed by reference. Any exception is swallowed, and the tooltip is returned
 * as it then stands.
 */
using BowPlugin.Utils;
using HarmonyLib;

namespace BowPlugin.Patches;

///<summary>
/// ItemData class patches
///</summary>
[HarmonyPatch]
public static class ItemDataPatch
{
    ///<summary>
    /// Change tooltip
    ///</summary> 
    [HarmonyPostfix]
    [HarmonyPatch(typeof(ItemDrop.ItemData), nameof(ItemDrop.ItemData.GetTooltip), new[] { typeof(ItemDrop.ItemData), typeof(int), typeof(bool), typeof(float) })]
    public static void GetTooltip_Postfix(ref string __result, ItemDrop.ItemData item, int qualityLevel, bool crafting)
    {
        try
        {
            // Items that are not bows keep their tooltip untouched.
            if (!Helper.IsBow(item))
            {
                return;
            }
            
            var lookingForItemIndex = -1;

            Helper.UpdateBackstabMultiplier(ref lookingForItemIndex, ref __result, item);

            if (Plugin._critChance.Value <= 0f)
            {
                return;
            }

            Helper.UpdateCriticalMultiplier(ref lookingForItemIndex, ref __result, item);
        }
        catch
        {
            // ignored
        }
    }
}
