/*
 * Adds the plugin's content to ObjectDB and tunes bow items. After ObjectDB Awake and CopyOtherDB,
 * prefabs and recipes are registered and the item hashes rebuilt. Each rebuild triggers the
 * UpdateItemHashes postfix, which applies stagger changes to bows that use a bow draw. A second
 * Awake postfix gives each bow its own SE_Critical kept in step with the crit settings. Unless
 * _IsBBHInstalled is set, it also sets up projectile switching and makes arrow projectiles spawn
 * their own item on hit. An Awake prefix clears the crafting station of the wood arrow recipe.
 */
using System.Linq;
using BowPlugin.Functions;
using BowPlugin.Utils;
using HarmonyLib;
using UnityEngine;

namespace BowPlugin.Patches;

[HarmonyPatch]
public static class ObjectDBPatch
{
    /// <summary>
    /// VeryHigh priority runs this registration before the default-priority Awake postfix below, so
    /// that pass sees the registered items.
    /// </summary>
    [HarmonyPostfix]
    [HarmonyPriority(Priority.VeryHigh)]
    [HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.Awake))]
    public static void Awake_Postfix(ObjectDB __instance)
    {
        RegisterPrefabsToObjectDB.Init();
        RegisterRecipesToObjectDB.Init();

        // Calling the patched UpdateItemHashes also runs its postfix, so newly registered bows get
        // the stagger changes.
        __instance.UpdateItemHashes();
    }

    [HarmonyPostfix]
    [HarmonyPriority(Priority.VeryHigh)]
    [HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.CopyOtherDB))]
    public static void CopyOtherDB_Postfix(ObjectDB __instance)
    {
        RegisterPrefabsToObjectDB.Init();
        RegisterRecipesToObjectDB.Init();

        __instance.UpdateItemHashes();
    }

    [HarmonyPostfix]
    [HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.UpdateItemHashes))]
    public static void UpdateItemHashes_Postfix(ObjectDB __instance)
    {
        // Only components that exist, pass Helper.IsBow and use a bow draw are changed.
        var itemDrops = __instance.m_items.Select(item => item.GetComponent<ItemDrop>())
            .Where(component => component && Helper.IsBow(component.m_itemData) && component.m_itemData.m_shared.m_attack.m_bowDraw);

        foreach (var itemDrop in itemDrops)
        {
            Helper.ApplyWeaponStaggerChanges(itemDrop);
        }
    }

    [HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.Awake))]
    [HarmonyPostfix]
    public static void ObjectDBAwake_Postfix(ObjectDB __instance)
    {
        if (!__instance)
        {
            return;
        }

        var itemDrops = __instance.m_items.Select(item => item.GetComponent<ItemDrop>());
        foreach (var itemDrop in itemDrops)
        {
            if (Helper.IsBow(itemDrop.m_itemData))
            {
                // Each bow gets its own SE_Critical instance. The handlers push later crit chance
                // and bonus changes into it.
                var SE_Crit = ScriptableObject.CreateInstance<SE_Critical>();

                Plugin._critChance.SettingChanged += delegate { SE_Crit.SetCritChance(Plugin._critChance.Value); };
                SE_Crit.SetCritChance(Plugin._critChance.Value);

                Plugin._critBonus.SettingChanged += delegate { SE_Crit.SetCritBonus(Plugin._critBonus.Value); };
                SE_Crit.SetCritBonus(Plugin._critBonus.Value);
                
                // A crit chance of zero or less leaves this bow without the effect; the pass goes
                // on with the next item.
                if (Plugin._critChance.Value <= 0f)
                {
                    continue;
                }
                
                itemDrop.m_itemData.m_shared.m_equipStatusEffect = SE_Crit;
            }
            // With _IsBBHInstalled set, projectile switching and arrow spawn setup are skipped for
            // every item.
            if (Plugin._IsBBHInstalled)
            {
                continue;
            }

            SwitchProjectile.Init(itemDrop);

            if (Helper.IsArrow(itemDrop.m_itemData))
            {
                var projectile = itemDrop.m_itemData.m_shared.m_attack.m_attackProjectile.GetComponent<Projectile>();
                if (projectile)
                {
                    // The arrow's projectile spawns the arrow's own item object on hit, with a
                    // chance kept in step with the spawn chance setting.
                    projectile.m_spawnOnHit = itemDrop.gameObject;
                    Plugin._spawnChance.SettingChanged += delegate {  projectile.m_spawnOnHitChance = Plugin._spawnChance.Value; };
                    projectile.m_spawnOnHitChance = Plugin._spawnChance.Value;
                }
            }
        }
    }

    [HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.Awake))]
    [HarmonyPrefix]
    public static void Awake_Prefix(ref ObjectDB __instance)
    {
        if (!__instance)
        {
            return;
        }

        // This runs before ObjectDB.Awake. Recipes are matched by asset name, and each match has
        // its crafting station set to null.
        var recipes = __instance.m_recipes.Where(recipe => recipe.name == "Recipe_ArrowWood");
        foreach (var recipe in recipes)
        {
            recipe.m_craftingStation = null;
        }
    }
}
