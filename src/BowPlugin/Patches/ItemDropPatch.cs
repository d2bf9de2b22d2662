/*
 * Applies per-item stats when an item object wakes in the scene named "main". The item's shared
 * name token selects one of ten StatsSetup methods, one for each listed name. Any other name
 * leaves the item unchanged.
 */
using BowPlugin.Functions;
using HarmonyLib;
using UnityEngine.SceneManagement;

namespace BowPlugin.Patches;

[HarmonyPatch(typeof(ItemDrop), nameof(ItemDrop.Awake))]
public class ItemDropPatch
{
    public static void Postfix(ItemDrop __instance)
    {
        // Item objects woken in any other scene keep their stats.
        if (SceneManager.GetActiveScene().name != "main")
        {
            return;
        }
        
        // The Unity boolean check stops here for a missing or destroyed ItemDrop.
        if (!__instance)
        {
            return;
        }
        
        // Names must match exactly, including case and the leading $.
        switch (__instance.m_itemData.m_shared.m_name)
        {
            case "$bbp_crossbow_blackmetal":
                StatsSetup.CrossbowBlackMetal(__instance);
                break;
            case "$bbp_crossbow_bronze":
                StatsSetup.CrossbowBronze(__instance);
                break;
            case "$bbp_crossbow_flint":
                StatsSetup.CrossbowFlint(__instance);
                break;
            case "$bbp_crossbow_iron":
                StatsSetup.CrossbowIron(__instance);
                break;
            case "$bbp_crossbow_silver":
                StatsSetup.CrossbowSilver(__instance);
                break;
            case "$bbp_blackmetalbow":
                StatsSetup.BlackMetalBow(__instance);
                break;
            case "$bbp_bonebow":
                StatsSetup.BoneBow(__instance);
                break;
            case "$bbp_elvenbow":
                StatsSetup.ElvenBow(__instance);
                break;
            case "$bbp_seekerbow":
                StatsSetup.SeekerBow(__instance);
                break;
            case "$bbp_silverbow":
                StatsSetup.SilverBow(__instance);
                break;
        }
    }
}
