/*
 * Applies the plugin's zoom when zooming is enabled. A postfix records the camera's field of view
 * once in Plugin.defaultZoom, and an UpdateCamera prefix sets m_fov to Plugin.currentZoom while
 * zoomed in or out.
 */
using HarmonyLib;
using UnityEngine;

namespace BowPlugin.BP.Patches;

[HarmonyPatch]
public static class GameCameraPatch
{
    [HarmonyPatch(typeof(GameCamera), "GetCameraPosition")]
    [HarmonyPriority(100)]
    [HarmonyPostfix]
    private static void GetCameraPosition_Postfix(GameCamera __instance, float dt, Vector3 pos, Quaternion rot)
    {
        // A defaultZoom of 0 means nothing has been captured yet, so only the first qualifying
        // call stores the fov.
        if (__instance != null && Plugin.enableZooming.Value == Plugin.Toggle.On && Plugin.defaultZoom == 0f)
        {
            Plugin.defaultZoom = __instance.m_fov;
        }
    }

    /// <summary>
    /// Priority 0 is Harmony's lowest, so this prefix runs after other prefixes on UpdateCamera.
    /// </summary>
    [HarmonyPriority(0)]
    [HarmonyPrefix]
    [HarmonyPatch(typeof(GameCamera), "UpdateCamera")]
    public static void UpdateCamera_Prefix(GameCamera __instance)
    {
        if (Plugin.enableZooming.Value != Plugin.Toggle.On)
        {
            return;
        }

        switch (Plugin.zoomLevel)
        {
            case Plugin.ZoomLevel.ZoomedOut:
            case Plugin.ZoomLevel.ZoomedIn:
                __instance.m_fov = Plugin.currentZoom;
                break;
            case Plugin.ZoomLevel.Normal:
                break;
        }
    }
}
