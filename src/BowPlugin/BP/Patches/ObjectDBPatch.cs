/*
 * After the item database rebuilds its hashes, gives every item whose data counts as a bow a fixed
 * launch angle of −1.14 and applies the helper's weapon stagger changes.
 */
using System.Linq;
using BowPlugin.BP.Utils;
using HarmonyLib;

namespace BowPlugin.BP.Patches;

[HarmonyPatch]
public static class ObjectDBPatch
{
    [HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.UpdateItemHashes))]
    [HarmonyPostfix]
    public static void UpdateItemHashes_Postfix(ObjectDB __instance)
    {
        var itemDrops = __instance.m_items.Select(item => item.GetComponent<ItemDrop>())
            .Where(component => component.m_itemData.IsBow());

        foreach (var itemDrop in itemDrops)
        {
            itemDrop.m_itemData.m_shared.m_attack.m_launchAngle = -1.14f;
            itemDrop.ApplyWeaponStaggerChanges();
        }
    }
}
