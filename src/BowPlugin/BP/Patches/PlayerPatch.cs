/*
 * Holds three Player hooks that use the shared weapon and zoom state on Plugin. The first lets the
 * character turn with the camera while a non-unarmed weapon is held. The second drops any zoom
 * when a hotbar item is used. The third rewrites, for the local player each input frame, the draw
 * duration of drawn weapons and the reload time and recoil of reloading weapons. It subscribes
 * handlers so that a change to a scaling setting reapplies the values.
 */
using HarmonyLib;
using UnityEngine;

namespace BowPlugin.BP.Patches;

[HarmonyPatch]
public static class PlayerPatch
{
    [HarmonyPrefix]
    [HarmonyPatch(typeof(Player), nameof(Player.AlwaysRotateCamera))]
    public static bool AlwaysRotateCamera_Prefix(Player __instance, ref bool __result)
    {
        // If the setting is off, no weapon or only the unarmed weapon is held, or the player is
        // running or emoting, the result is false and the original also runs. Otherwise the result
        // is true and the original is skipped.
        if (!Plugin.enableCharacterRotation.Value.Equals(Plugin.Toggle.On) ||
            Plugin.rangeAttackWeapon == null ||
            Plugin.rangeAttackWeapon == __instance.m_unarmedWeapon.m_itemData ||
            __instance.IsRunning() || __instance.InEmote())
        {
            __result = false;
            return true;
        }

        __result = true;
        return false;
    }

    [HarmonyPatch(typeof(Player), nameof(Player.UseHotbarItem))]
    [HarmonyPrefix]
    public static bool UseHotbarItem_Prefix(Player __instance)
    {
        // Only a ZoomedIn camera is snapped straight back; the state and timers end up as in
        // ZoomedOut's final step, with no ease.
        if (Plugin.zoomLevel == Plugin.ZoomLevel.ZoomedIn)
        {
            GameCamera.instance.m_fov = Plugin.defaultZoom;
            Plugin.zoomLevel = Plugin.ZoomLevel.FixedZoom;
            Plugin.zoomOutDelayTimer = 0f;
            Plugin.zoomInTimer = 0f;
            Plugin.zoomOutTimer = 0f;
        }

        // The hotbar action itself always proceeds.
        return true;
    }

    [HarmonyPatch(typeof(Player), nameof(Player.PlayerAttackInput))]
    public class PlayerAttackInput_Patch
    {
        /// <summary>
        /// The handlers the last input frame added; each frame removes them before adding its own.
        /// </summary>
        private static System.EventHandler _scaleByBowLevelChanged, _scaleByXbowLevelChanged;

        public static bool Prefix(Player __instance, float dt)
        {
            // Other players' input runs unmodified.
            if (__instance != Player.m_localPlayer) return true;
            Plugin.rangeAttackWeapon = __instance.GetCurrentWeapon();
            // The property pattern also fails on null, so an empty hand changes nothing.
            if (Plugin.rangeAttackWeapon is { m_shared: { m_attack.m_bowDraw: true } })
            {
                // The handler of the last input frame is removed first, so one stays.
                Plugin.scaleByBowLevel.SettingChanged -= _scaleByBowLevelChanged;
                Plugin.scaleByBowLevel.SettingChanged += _scaleByBowLevelChanged = (a, c) => ToggleScaleByBowLevel(__instance);
                ToggleScaleByBowLevel(__instance);
            }

            if (Plugin.rangeAttackWeapon is { m_shared: { m_attack.m_requiresReload: true } })
            {
                // Recoil is set from the configuration on every input frame while a reloading
                // weapon is held.
                Plugin.rangeAttackWeapon.m_shared.m_attack.m_recoilPushback = Plugin.xbowRecoil.Value;
                Plugin.scaleByXbowLevel.SettingChanged -= _scaleByXbowLevelChanged;
                Plugin.scaleByXbowLevel.SettingChanged += _scaleByXbowLevelChanged = (a, c) => ToggleScaleByXbowLevel(__instance);
                ToggleScaleByXbowLevel(__instance);
            }

            return true;
        }

        /// <summary>
        /// With scaling on, the draw time is 2.5 − 2.2 × Bows skill factor, so a factor of 0.5
        /// gives 1.4 s; with it off, the configured draw speed is used. In each branch the 2.5
        /// written first is overwritten.
        /// </summary>
        private static void ToggleScaleByBowLevel(Player __instance)
        {
            Plugin.rangeAttackWeapon = __instance.GetCurrentWeapon();
            if (Plugin.scaleByBowLevel.Value == Plugin.Toggle.On)
            {
                Plugin.rangeAttackWeapon.m_shared.m_attack.m_drawDurationMin = 2.5f;
                var drawSpeedFactor = 2.2f * __instance.GetSkillFactor(Skills.SkillType.Bows);
                Plugin.rangeAttackWeapon.m_shared.m_attack.m_drawDurationMin =
                    2.5f - drawSpeedFactor;
            }
            else
            {
                Plugin.rangeAttackWeapon.m_shared.m_attack.m_drawDurationMin = 2.5f;
                Plugin.rangeAttackWeapon.m_shared.m_attack.m_drawDurationMin = Plugin.bowDrawSpeed.Value;
            }
        }

        /// <summary>
        /// With scaling on, the reload time is 3.5 − 3.2 × Crossbows skill factor, so a factor of 1
        /// gives 0.3 s; with it off, the configured reload speed is used.
        /// </summary>
        private static void ToggleScaleByXbowLevel(Player __instance)
        {
            Plugin.rangeAttackWeapon = __instance.GetCurrentWeapon();
            if (Plugin.scaleByXbowLevel.Value == Plugin.Toggle.On)
            {
                Plugin.rangeAttackWeapon.m_shared.m_attack.m_reloadTime = 3.5f;
                var reloadSpeedFactor = 3.2f * __instance.GetSkillFactor(Skills.SkillType.Crossbows);
                Plugin.rangeAttackWeapon.m_shared.m_attack.m_reloadTime = 3.5f - reloadSpeedFactor;
            }
            else
            {
                Plugin.rangeAttackWeapon.m_shared.m_attack.m_reloadTime = 3.5f;
                Plugin.rangeAttackWeapon.m_shared.m_attack.m_reloadTime = Plugin.xbowReloadSpeed.Value;
            }
        }
    }
}
