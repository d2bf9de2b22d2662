/*
 * Connects the bow zoom state kept on Plugin to the game camera. The postfix records the camera's
 * starting field of view once, as the default zoom. The prefix pushes the zoom that HudPatch
 * computes onto the camera on every update while a zoom is running.
 */
using BowPlugin.Functions;
using BowPlugin.Utils;
using HarmonyLib;
using UnityEngine;

namespace BowPlugin.Patches;

///<summary>
/// Game camera class patches
///</summary>
[HarmonyPatch]
public static class GameCameraPatch
{
    ///<summary>
    /// Set basic field of view on start
    ///</summary>
    [HarmonyPatch(typeof(GameCamera), nameof(GameCamera.GetCameraPosition))]
    [HarmonyPostfix]
    [HarmonyPriority(Priority.VeryLow)]
    static void GetCameraPosition_Postfix(GameCamera __instance, float dt, Vector3 pos, Quaternion rot)
    {
        // Zero marks the default as not yet captured, so only the first call made with zoom
        // enabled stores it.
        if (__instance != null && Plugin._enableBowZoom.Value == Toggle.On && Plugin._defaultZoom == 0f)
        {
            Plugin._defaultZoom = __instance.m_fov;
        }
    }

    ///<summary>
    /// Update game field of view
    ///</summary>
    [HarmonyPriority(Priority.Last)]
    [HarmonyPrefix]
    [HarmonyPatch(typeof(GameCamera), nameof(GameCamera.UpdateCamera))]
    public static void UpdateCamera_Prefix(GameCamera __instance)
    {
        // In FixedZoom the camera keeps its own field of view; only the in and out states override
        // it.
        var shouldSetFov = Plugin._enableBowZoom.Value == Toggle.On && Plugin._zoomLevel is ZoomLevel.ZoomedIn or ZoomLevel.ZoomedOut;
        if (shouldSetFov)
        {
            __instance.m_fov = Plugin._currentZoom;
        }
    }
}
