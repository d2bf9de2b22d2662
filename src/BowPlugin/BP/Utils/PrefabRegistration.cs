/*
 * Registers eleven prefabs from Plugin.bowpluginBundle with ItemManager's PrefabManager. Only the
 * crit prefab's returned reference is kept, in Plugin.FXBowCrit; the attack-start patch
 * instantiates it at critical hit points.
 */
using UnityEngine;

namespace BowPlugin.BP.Utils;

internal class PrefabRegistration
{
    public static void Init()
    {
        // Plugin.FXBowCrit stays unset until this runs, so Init must come before any critical hit
        // tries to spawn it.
        Plugin.FXBowCrit = ItemManager.PrefabManager.RegisterPrefab(Plugin.bowpluginBundle, "vfx_bowplugin_crit");
        ItemManager.PrefabManager.RegisterPrefab(Plugin.bowpluginBundle, "crossbow_projectile_flint");
        ItemManager.PrefabManager.RegisterPrefab(Plugin.bowpluginBundle, "fx_crossbow_block_camshake");
        ItemManager.PrefabManager.RegisterPrefab(Plugin.bowpluginBundle, "fx_crossbow_swing_camshake");
        ItemManager.PrefabManager.RegisterPrefab(Plugin.bowpluginBundle, "sfx_bolt_hit");
        ItemManager.PrefabManager.RegisterPrefab(Plugin.bowpluginBundle, "sfx_crossbow_blocked");
        ItemManager.PrefabManager.RegisterPrefab(Plugin.bowpluginBundle, "sfx_crossbow_draw");
        ItemManager.PrefabManager.RegisterPrefab(Plugin.bowpluginBundle, "sfx_crossbow_fire");
        ItemManager.PrefabManager.RegisterPrefab(Plugin.bowpluginBundle, "vfx_bolthit");
        ItemManager.PrefabManager.RegisterPrefab(Plugin.bowpluginBundle, "vfx_crossbow_blocked");
        ItemManager.PrefabManager.RegisterPrefab(Plugin.bowpluginBundle, "vfx_crossbow_fire");
    }
}
