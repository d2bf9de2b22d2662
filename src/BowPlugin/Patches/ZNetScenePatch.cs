/*
 * After ZNetScene.Awake, if the scene has prefabs, it registers the plugin's prefabs and effects.
 * The container and the cloned projectiles are added only when Plugin._IsBBHInstalled is false.
 */
using BowPlugin.Functions;
using BowPlugin.Utils;
using HarmonyLib;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BowPlugin.Patches;

[HarmonyPatch(typeof(ZNetScene), nameof(ZNetScene.Awake))]
public class ZNetScenePatch
{
    public static void Postfix(ZNetScene __instance)
    {
        if (!__instance) return;

        var prefabs = __instance.m_prefabs;
        if (prefabs is not { Count: > 0 }) return;

        RegisterPrefabsToZNetScene.Init();
        RegisterPrefabsToZNetScene.Effects();

        if (Plugin._IsBBHInstalled) return;

        Plugin.PrefabContainerInit();

        ArrowProjectile.Init();
    }
}
