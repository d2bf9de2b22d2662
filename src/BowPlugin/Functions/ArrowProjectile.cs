/*
 * Adds extra projectile prefabs to the scene. Five arrow variants are cloned from the scene's
 * "bow_projectile" and two bolt variants from "arbalest_projectile_carapace", each under a new
 * name. Each clone is passed to Helper.AddClonedObject together with the scene. Every helper reads
 * ZNetScene.instance through zNetScene, so Init only does its work once Helper.ZNetSceneAwake
 * reports true.
 */
using BowPlugin.Utils;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BowPlugin.Functions;

public static class ArrowProjectile
{
    private static ZNetScene zNetScene => ZNetScene.instance;

    public static void Init()
    {
        // All the helpers below call GetPrefab on zNetScene, so this check has to come before any
        // of them.
        if (!Helper.ZNetSceneAwake()) return;

        FlintArrow();
        BronzeArrow();
        IronArrow();
        ObsidianArrow();
        SilverArrow();

        BlackMetalBolt();
        IronBolt();
    }

    private static void FlintArrow()
    {
        GameObject prefab = Helper.Clone(zNetScene.GetPrefab("bow_projectile"), "bow_projectile_flint");
        Helper.AddClonedObject(zNetScene, prefab, true);
    }
    private static void BronzeArrow()
    {
        GameObject prefab = Helper.Clone(zNetScene.GetPrefab("bow_projectile"), "bow_projectile_bronze");
        Helper.AddClonedObject(zNetScene, prefab, true);
    }
    private static void IronArrow()
    {
        GameObject prefab = Helper.Clone(zNetScene.GetPrefab("bow_projectile"), "bow_projectile_iron");
        Helper.AddClonedObject(zNetScene, prefab, true);
    }
    private static void ObsidianArrow()
    {
        GameObject prefab = Helper.Clone(zNetScene.GetPrefab("bow_projectile"), "bow_projectile_obsidian");
        Helper.AddClonedObject(zNetScene, prefab, true);
    }
    private static void SilverArrow()
    {
        GameObject prefab = Helper.Clone(zNetScene.GetPrefab("bow_projectile"), "bow_projectile_silver");
        Helper.AddClonedObject(zNetScene, prefab, true);
    }

    private static void BlackMetalBolt()
    {
        // Bolts start from the crossbow projectile rather than the bow one, so they begin with
        // that prefab's setup.
        GameObject prefab = Helper.Clone(zNetScene.GetPrefab("arbalest_projectile_carapace"), "arbalest_projectile_blackmetal");
        Helper.AddClonedObject(zNetScene, prefab, true);
    }

    private static void IronBolt()
    {
        GameObject prefab = Helper.Clone(zNetScene.GetPrefab("arbalest_projectile_carapace"), "arbalest_projectile_iron");
        Helper.AddClonedObject(zNetScene, prefab, true);
    }
}
