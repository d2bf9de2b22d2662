/*
 * Harmony patches on the local Player that apply the plugin's bow and crossbow settings.
 * PlayerAttackInput_Prefix runs on each input tick and writes draw time, reload time and recoil
 * onto the held weapon's shared attack data, and it re-registers the config change handlers
 * through the stored handler fields. QueueReloadAction_Prefix queues the reload and may force
 * walking. IsWeaponLoaded_Postfix undoes that walking through the shared _justWalk flag once the
 * weapon is loaded. LateUpdate_Postfix twists the cached spine bone toward the camera while a bow
 * is drawn and briefly afterwards.
 */
using System;
using System.Linq;
using BowPlugin.Functions;
using BowPlugin.Utils;
using HarmonyLib;
using UnityEngine;

namespace BowPlugin.Patches;

[HarmonyPatch]
public static class PlayerPatch
{
    /// <summary>
    /// The handlers these patches last added to each setting. Each is removed before its
    /// replacement is added, so a patch that runs every frame keeps one handler per setting.
    /// </summary>
    private static EventHandler _scaleByBowLevelChanged, _xbowRecoilChanged, _scaleByXbowLevelChanged,
        _bowDrawSpeedChanged, _xbowReloadSpeedChanged;

    [HarmonyPrefix]
    [HarmonyPatch(typeof(Player), nameof(Player.AlwaysRotateCamera))]
    public static bool AlwaysRotateCamera_Prefix(Player __instance, ref bool __result)
    {
        // Returning false skips the game's method. With rotation on, the camera then always
        // rotates while a real weapon is held, unless the player is running or emoting; otherwise
        // the original method runs and decides the result.
        if (Plugin._enableRotation.Value == Toggle.On && __instance.GetCurrentWeapon() != null &&
            __instance.GetCurrentWeapon() != __instance.m_unarmedWeapon.m_itemData &&
            !__instance.IsRunning() && !__instance.InEmote())
        {
            __result = true;
            return false;
        }

        __result = false;
        return true;
    }


    [HarmonyPrefix]
    [HarmonyPatch(typeof(Player), nameof(Player.PlayerAttackInput))]
    public static bool PlayerAttackInput_Prefix(Player __instance, float dt)
    {
        // Only the local player's weapon is changed, and the method always returns true, so the
        // game's attack input still runs.
        if (__instance != Player.m_localPlayer) return true;

        if (__instance.GetCurrentWeapon() != null)
            if (__instance.GetCurrentWeapon().m_shared.m_attack.m_bowDraw)
            {
                Plugin._scaleByBowLevel.SettingChanged -= _scaleByBowLevelChanged;
                // The handler runs ToggleScaleByBowLevel again when the setting changes, reading
                // whatever weapon this player holds at that moment.
                Plugin._scaleByBowLevel.SettingChanged += _scaleByBowLevelChanged = (a, c) => { ToggleScaleByBowLevel(__instance); };
                ToggleScaleByBowLevel(__instance);
            }

        if (__instance.GetCurrentWeapon() == null) return true;
        if (!__instance.GetCurrentWeapon().m_shared.m_attack.m_requiresReload) return true;

        Plugin._xbowRecoil.SettingChanged -= _xbowRecoilChanged;
        Plugin._xbowRecoil.SettingChanged += _xbowRecoilChanged = (a, c) =>
        {
            __instance.GetCurrentWeapon().m_shared.m_attack.m_recoilPushback = Plugin._xbowRecoil.Value;
        };
        // The value is written on every tick as well as on change, so a weapon equipped after the
        // last change still matches the setting.
        __instance.GetCurrentWeapon().m_shared.m_attack.m_recoilPushback = Plugin._xbowRecoil.Value;

        Plugin._scaleByXbowLevel.SettingChanged -= _scaleByXbowLevelChanged;
        Plugin._scaleByXbowLevel.SettingChanged += _scaleByXbowLevelChanged = (a, c) => { ToggleScaleByXbowLevel(__instance); };
        ToggleScaleByXbowLevel(__instance);

        return true;
    }

    [HarmonyPatch(typeof(Player), nameof(Player.UseHotbarItem))]
    [HarmonyPrefix]
    public static bool UseHotbarItem_Prefix(Player __instance)
    {
        if (Plugin._zoomLevel != ZoomLevel.ZoomedIn)
            return true;

        // Using a hotbar item while zoomed in goes straight back to the default field of view and
        // clears all three zoom timers, so a later zoom starts from zero.
        GameCamera.instance.m_fov = Plugin._defaultZoom;
        Plugin._zoomLevel = ZoomLevel.FixedZoom;
        Plugin._zoomOutDelayTimer = 0.0f;
        Plugin._zoomIntimer = 0.0f;
        Plugin._zoomOutTimer = 0.0f;
        return true;
    }

    [HarmonyPrefix]
    [HarmonyPatch(typeof(Player), nameof(Player.QueueReloadAction))]
    public static void QueueReloadAction_Prefix(Player __instance)
    {
        // This is a void prefix, so the game's QueueReloadAction still runs afterwards; a reload
        // that is already queued is not queued again here.
        if (__instance.IsReloadActionQueued()) return;

        var itemData = __instance.GetCurrentWeapon();
        // The property pattern returns on a null weapon, a null shared or attack block, or a
        // weapon that needs no reload.
        if (itemData is not { m_shared: { m_attack: { m_requiresReload: true } } }) return;

        if (Plugin._enableXbowSpeedRdction.Value == Toggle.On)
        {
            __instance.SetWalk(true);
            // _justWalk records that this code forced walking, so IsWeaponLoaded_Postfix only
            // turns off a walk it started.
            _justWalk = true;
        }

        // The duration comes from the weapon's loading time, and the done animation is the reload
        // animation name plus "_done", so "reload" becomes "reload_done".
        var action = new Player.MinorActionData
        {
            m_item = itemData,
            m_type = Player.MinorActionData.ActionType.Reload,
            m_duration = itemData.GetWeaponLoadingTime(),
            m_progressText = "$hud_reloading " + itemData.m_shared.m_name,
            m_animation = itemData.m_shared.m_attack.m_reloadAnimation,
            m_doneAnimation = itemData.m_shared.m_attack.m_reloadAnimation + "_done",
            m_staminaDrain = itemData.m_shared.m_attack.m_reloadStaminaDrain
        };
        __instance.m_actionQueue.Add(action);
    }

    private static bool _justWalk = false;

    [HarmonyPostfix]
    [HarmonyPatch(typeof(Player), nameof(Player.IsWeaponLoaded))]
    public static void IsWeaponLoaded_Postfix(Player __instance, ref bool __result)
    {
        // Walking is released only when the weapon reports loaded, the player is still walking,
        // this code set the walk, and the option is still on.
        if (!__result || !__instance.GetWalk() || !_justWalk || Plugin._enableXbowSpeedRdction.Value != Toggle.On)
            return;
        __instance.SetWalk(false);
        _justWalk = false;
    }

    private static void ToggleScaleByBowLevel(Player player)
    {
        // With scaling on, the minimum draw time is 2.5 minus the factor times the
        // diminishing-return value of the Bows skill. A factor of 1 and a return of 0.5 give 2.0.
        if (Plugin._scaleByBowLevel.Value == Toggle.On)
        {
            player.GetCurrentWeapon().m_shared.m_attack.m_drawDurationMin = 2.5f;
            var drawSpeedByLevel = Plugin._bowDrawSpeedFactor.Value *
                                   Helper.DiminishingReturn(player.GetSkillLevel(Skills.SkillType.Bows), 0f, 100f);
            player.GetCurrentWeapon().m_shared.m_attack.m_drawDurationMin = 2.5f - (float)drawSpeedByLevel;
        }
        else
        {
            // With scaling off, the draw time follows the fixed draw-speed setting, and a handler
            // keeps it following later changes.
            player.GetCurrentWeapon().m_shared.m_attack.m_drawDurationMin = 2.5f;
            Plugin._bowDrawSpeed.SettingChanged -= _bowDrawSpeedChanged;
            Plugin._bowDrawSpeed.SettingChanged += _bowDrawSpeedChanged = (a, c) =>
            {
                player.GetCurrentWeapon().m_shared.m_attack.m_drawDurationMin = Plugin._bowDrawSpeed.Value;
            };
            player.GetCurrentWeapon().m_shared.m_attack.m_drawDurationMin = Plugin._bowDrawSpeed.Value;
        }
    }

    private static void ToggleScaleByXbowLevel(Player player)
    {
        if (Plugin._scaleByXbowLevel.Value == Toggle.On)
        {
            player.GetCurrentWeapon().m_shared.m_attack.m_reloadTime = 3.5f;
            // The reload reduction reads the Crossbows skill level, scaled the same way from a 3.5
            // base.
            var xbowReloadSpeedByLevel = Plugin._xbowReloadSpeedFactor.Value *
                                         Helper.DiminishingReturn(player.GetSkillLevel(Skills.SkillType.Crossbows), 0f,
                                             100f);
            player.GetCurrentWeapon().m_shared.m_attack.m_reloadTime = 3.5f - (float)xbowReloadSpeedByLevel;
        }
        else
        {
            player.GetCurrentWeapon().m_shared.m_attack.m_reloadTime = 3.5f;
            Plugin._xbowReloadSpeed.SettingChanged -= _xbowReloadSpeedChanged;
            Plugin._xbowReloadSpeed.SettingChanged += _xbowReloadSpeedChanged = (a, c) =>
            {
                player.GetCurrentWeapon().m_shared.m_attack.m_reloadTime = Plugin._xbowReloadSpeed.Value;
            };
            player.GetCurrentWeapon().m_shared.m_attack.m_reloadTime = Plugin._xbowReloadSpeed.Value;
        }
    }

    [HarmonyPatch(typeof(Player), nameof(Player.LateUpdate))]
    [HarmonyPostfix]
    private static void LateUpdate_Postfix(Player __instance, Transform ___m_head, ref Rigidbody ___m_body,
        ref VisEquipment ___m_visEquipment, ItemDrop.ItemData ___m_rightItem, ItemDrop.ItemData ___m_leftItem)
    {
        if (__instance != Player.m_localPlayer) return;
        // The spine bone is looked up once by name and cached in Plugin._spine; SingleOrDefault
        // gives null when no bone matches.
        if (Plugin._spine == null)
            Plugin._spine = __instance.m_visEquipment.m_bodyModel.bones.SingleOrDefault(x => x.name == "Spine");

        if (___m_leftItem != null && ___m_leftItem.m_shared.m_itemType == ItemDrop.ItemData.ItemType.Bow &&
            ___m_body && Plugin._onBowDrawing)
        {
            // Each drawing frame resets the timer to 0.5, so the twist lasts about half a second
            // after drawing stops, counted down by frame time below.
            Plugin._spineTimer = 0.5f;
            // The spine's yaw is the eye's yaw plus 90 degrees, so an eye at 30 gives 120. Its
            // roll takes the eye's pitch, and it keeps its own pitch.
            var yRot = __instance.m_eye.transform.rotation.eulerAngles.y + 90.0f;
            Plugin._spine.rotation = Quaternion.Euler(Plugin._spine.rotation.eulerAngles.x, yRot,
                __instance.m_eye.transform.rotation.eulerAngles.x);
        }
        else if (Plugin._spineTimer > 0)
        {
            Plugin._spineTimer -= Time.deltaTime;
            var yRot = __instance.m_eye.transform.rotation.eulerAngles.y + 90.0f;
            Plugin._spine.rotation = Quaternion.Euler(Plugin._spine.rotation.eulerAngles.x, yRot,
                __instance.m_eye.transform.rotation.eulerAngles.x);
        }
    }
}
