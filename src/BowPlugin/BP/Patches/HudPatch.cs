/*
 * Extends the HUD's crosshair update so that a drawn weapon using the Bows skill gets a tinted,
 * shrinking bow crosshair, makes the player walk while drawing, and drives a camera zoom. The zoom
 * state, its three timers, previousZoom and currentZoom live on Plugin and are shared with the
 * player patches, which also reset them. The zoom moves from ZoomedIn to ZoomedOut to FixedZoom,
 * and ZoomedOut eases the field of view back from previousZoom to defaultZoom. The Awake prefix
 * sets the bow crosshair sprite from configuration and subscribes a handler that reapplies it when
 * the setting changes.
 */
using BepInEx;
using HarmonyLib;
using UnityEngine;
using UnityEngine.UI;

namespace BowPlugin.BP.Patches;

[HarmonyPatch]
public static class HudPatch
{
    /// <summary>
    /// Set only when this patch turned walking on, so walking is switched off after the draw ends
    /// only in that case, and a walk the player chose is left alone.
    /// </summary>
    private static bool justWalk;

    /// <summary>
    /// The handlers the last HUD update and the last woken HUD added; each is removed before its
    /// replacement is added.
    /// </summary>
    private static System.EventHandler crosshairColorChanged, crosshairSelectionChanged;

    // Update crosshair UI and zoom on player weapon.
    [HarmonyPriority(Priority.Last)]
    [HarmonyPatch(typeof(Hud), nameof(Hud.UpdateCrosshair))]
    [HarmonyPostfix]
    public static void UpdateCrosshair_Postfix(Hud __instance, Player player, float bowDrawPercentage)
    {
        // Stored on Plugin because the projectile and player patches read the same field; with
        // nothing equipped the method returns before any crosshair or zoom work.
        Plugin.rangeAttackWeapon = player.GetCurrentWeapon();
        if (Plugin.rangeAttackWeapon == null) return;
        // Only drawn weapons that train the Bows skill go further; for any other weapon the
        // crosshair and zoom are left untouched.
        if (!Plugin.rangeAttackWeapon.m_shared.m_attack.m_bowDraw ||
            Plugin.rangeAttackWeapon.m_shared.m_skillType != Skills.SkillType.Bows) return;
        // White is also the result for any enum value that is not listed.
        var crosshairColor = Color.white;
        // The handler of the last HUD update is removed first, so one stays.
        Plugin.crosshairColor.SettingChanged -= crosshairColorChanged;
        Plugin.crosshairColor.SettingChanged += crosshairColorChanged = (a, c) => crosshairColor = Plugin.crosshairColor.Value switch
        {
            Plugin.CrosshairColor.Blue    => Color.blue,
            Plugin.CrosshairColor.Cyan    => Color.cyan,
            Plugin.CrosshairColor.Green   => Color.green,
            Plugin.CrosshairColor.Magenta => Color.magenta,
            Plugin.CrosshairColor.Red     => Color.red,
            Plugin.CrosshairColor.Yellow  => Color.yellow,
            Plugin.CrosshairColor.White   => Color.white,
            _                             => crosshairColor
        };
        // Recomputed from the setting on every call, so a color change shows on the next HUD
        // update.
        crosshairColor = Plugin.crosshairColor.Value switch
        {
            Plugin.CrosshairColor.Blue    => Color.blue,
            Plugin.CrosshairColor.Cyan    => Color.cyan,
            Plugin.CrosshairColor.Green   => Color.green,
            Plugin.CrosshairColor.Magenta => Color.magenta,
            Plugin.CrosshairColor.Red     => Color.red,
            Plugin.CrosshairColor.Yellow  => Color.yellow,
            Plugin.CrosshairColor.White   => Color.white,
            _                             => crosshairColor
        };
        // Above a 10% draw the bow crosshair shrinks from scale 1 toward 0.15 and its tint moves
        // from white toward the chosen color by the draw fraction; a 50% draw gives scale Lerp(1,
        // 0.15, 0.5) = 0.575. The main crosshair is held halfway between white and the chosen
        // color.
        if (bowDrawPercentage > 0.1f)
        {
            player.SetWalk(true);
            justWalk = true;
            __instance.m_crosshair.color = Color.Lerp(new Color(1f, 1f, 1f), crosshairColor, 0.5f);
            float num = Mathf.Lerp(1f, 0.15f, bowDrawPercentage);
            __instance.m_crosshairBow.gameObject.SetActive(true);
            __instance.m_crosshairBow.transform.localScale = new Vector3(num, num, num);
            __instance.m_crosshairBow.color = Color.Lerp(new Color(1f, 1f, 1f), crosshairColor, bowDrawPercentage);
        }
        else if (player.GetWalk() && justWalk)
        {
            justWalk = false;
            player.SetWalk(false);
            // Restores the half-transparent white main crosshair and hides the bow crosshair.
            __instance.m_crosshair.color = new Color(1f, 1f, 1f, 0.5f);
            __instance.m_crosshairBow.gameObject.SetActive(false);
        }

        // Zoom is skipped when disabled or when defaultZoom is 0, since every target field of view
        // is derived from it.
        if (Plugin.enableZooming.Value == Plugin.Toggle.Off || Plugin.defaultZoom == 0) return;
        // A drawn weapon whose item type is not Bow eases the camera out instead of zooming.
        if (Plugin.rangeAttackWeapon == null || Plugin.rangeAttackWeapon.m_shared.m_itemType !=
            ItemDrop.ItemData.ItemType.Bow)
        {
            ZoomedOut();
            return;
        }

        // Below skill level 90 the full zoom takes 2.5 × (1 − skill factor) seconds, so a factor
        // of 0.5 gives 1.25 s; at 90 or above it takes a fixed 0.4 s.
        var ZoomInTime = player.GetSkillLevel(Skills.SkillType.Bows) < 90f
            ? 2.5f * (1f - player.GetSkillFactor(Skills.SkillType.Bows))
            : 0.4f;
        // InverseLerp clamps the timer to a fraction, 0 at 0.05 s and 1 at ZoomInTime. With
        // ZoomInTime 1.25 and a timer of 0.65, the fraction is 0.5, and a default of 65 gives a
        // field of view of Lerp(65, 26, 0.5) = 45.5.
        var ZoomInAmount = Mathf.InverseLerp(.05f, ZoomInTime, Plugin.zoomInTimer);
        // The target FOV is saved as previousZoom when it is applied, so that zooming out starts
        // from the last zoomed value. Full zoom is default / 2.5, so 65 gives 26.
        var num2 =
            Mathf.Lerp(Plugin.defaultZoom, Plugin.defaultZoom / 2.5f,
                ZoomInAmount);
        // With auto zoom, any draw above 1% zooms in without the key and returns before the key
        // handling below.
        if (Plugin.enableAutoZoom.Value == Plugin.Toggle.On && bowDrawPercentage > .01f)
            if (bowDrawPercentage > .01f)
            {
                Plugin.zoomInTimer += Time.deltaTime;
                Plugin.zoomLevel = Plugin.ZoomLevel.ZoomedIn;
                GameCamera.instance.m_fov = Plugin.previousZoom = num2;
                Plugin.currentZoom = num2;
                return;
            }
            else
            {
                ZoomedOut();
            }

        // With the key held, drawing advances the zoom-in timer and clears the delay. If the key
        // is held without drawing, the delay timer grows each frame and the camera zooms out once
        // it passes 2.5 s.
        if (Input.GetKey(Plugin.zoomKey.Value))
        {
            if (bowDrawPercentage <= .01f)
            {
                Plugin.zoomOutDelayTimer += Time.deltaTime;
                if (Plugin.zoomOutDelayTimer > 2.5f)
                {
                    ZoomedOut();
                    return;
                }
            }
            else
            {
                Plugin.zoomInTimer += Time.deltaTime;
                Plugin.zoomOutDelayTimer = 0f;
                Plugin.zoomLevel = Plugin.ZoomLevel.ZoomedIn;
                GameCamera.instance.m_fov = Plugin.previousZoom = num2;
                Plugin.currentZoom = num2;
            }
        }
        else
        {
            // When the key is released, the delay timer is set to 1 and the camera starts easing
            // out.
            Plugin.zoomOutDelayTimer = 1f;
            ZoomedOut();
        }
    }

    /// <summary>
    /// Returning false when the HUD has no crosshair skips the game's own Awake for it. Otherwise
    /// the bow crosshair sprite is set from the selection, and any value that is not listed keeps
    /// the current sprite.
    /// </summary>
    [HarmonyPatch(typeof(Hud), nameof(Hud.Awake))]
    [HarmonyPrefix]
    public static bool HudAwake(Hud __instance)
    {
        if (__instance.m_crosshair == null) return false;
        // The handler captures this HUD instance; the next HUD to wake replaces it, and a HUD
        // destroyed before then is left alone.
        Plugin.crosshairSelection.SettingChanged -= crosshairSelectionChanged;
        Plugin.crosshairSelection.SettingChanged += crosshairSelectionChanged = (a, c) =>
        {
            // Unity's null check, so a HUD destroyed after subscribing is skipped.
            if (!__instance) return;
            var crosshairImage = __instance.m_crosshairBow.gameObject.GetComponent<Image>();
            crosshairImage.sprite = Plugin.crosshairSelection.Value switch
            {
                Plugin.CrosshairSelection.CircularGunTarget      => Utils.CustomCrosshairs.circularGunTarget,
                Plugin.CrosshairSelection.SimpleCrosshair        => Utils.CustomCrosshairs.simpleCrosshair,
                Plugin.CrosshairSelection.DartBoardTarget        => Utils.CustomCrosshairs.dartBoardTarget,
                Plugin.CrosshairSelection.DeviceFocusPoint       => Utils.CustomCrosshairs.deviceFocusPoint,
                Plugin.CrosshairSelection.EyeWideOpen            => Utils.CustomCrosshairs.eyeWideOpen,
                Plugin.CrosshairSelection.FightingWeaponTarget   => Utils.CustomCrosshairs.fightingWeaponTarget,
                Plugin.CrosshairSelection.PistolTarget           => Utils.CustomCrosshairs.pistolTarget,
                Plugin.CrosshairSelection.RoundTargetSymbol      => Utils.CustomCrosshairs.roundTargetSymbol,
                Plugin.CrosshairSelection.SharpDecoratedTarget   => Utils.CustomCrosshairs.sharpDecoratedTarget,
                Plugin.CrosshairSelection.ShootTargetPoint       => Utils.CustomCrosshairs.shootTargetPoint,
                Plugin.CrosshairSelection.TargetDesign           => Utils.CustomCrosshairs.targetDesign,
                Plugin.CrosshairSelection.TriangularCrosshair    => Utils.CustomCrosshairs.triangularCrosshair,
                _                                                => __instance.m_crosshairBow.gameObject
                    .GetComponent<Image>().sprite
            };
        };
        // Applied now as well, because the handler only runs on later setting changes.
        var bowCrosshair = __instance.m_crosshairBow.gameObject.GetComponent<Image>();
        bowCrosshair.sprite = Plugin.crosshairSelection.Value switch
        {
            Plugin.CrosshairSelection.CircularGunTarget      => Utils.CustomCrosshairs.circularGunTarget,
            Plugin.CrosshairSelection.SimpleCrosshair        => Utils.CustomCrosshairs.simpleCrosshair,
            Plugin.CrosshairSelection.DartBoardTarget        => Utils.CustomCrosshairs.dartBoardTarget,
            Plugin.CrosshairSelection.DeviceFocusPoint       => Utils.CustomCrosshairs.deviceFocusPoint,
            Plugin.CrosshairSelection.EyeWideOpen            => Utils.CustomCrosshairs.eyeWideOpen,
            Plugin.CrosshairSelection.FightingWeaponTarget   => Utils.CustomCrosshairs.fightingWeaponTarget,
            Plugin.CrosshairSelection.PistolTarget           => Utils.CustomCrosshairs.pistolTarget,
            Plugin.CrosshairSelection.RoundTargetSymbol      => Utils.CustomCrosshairs.roundTargetSymbol,
            Plugin.CrosshairSelection.SharpDecoratedTarget   => Utils.CustomCrosshairs.sharpDecoratedTarget,
            Plugin.CrosshairSelection.ShootTargetPoint       => Utils.CustomCrosshairs.shootTargetPoint,
            Plugin.CrosshairSelection.TargetDesign           => Utils.CustomCrosshairs.targetDesign,
            Plugin.CrosshairSelection.TriangularCrosshair    => Utils.CustomCrosshairs.triangularCrosshair,
            _                                                => __instance.m_crosshairBow.gameObject.GetComponent<Image>()
                .sprite
        };
        // Lets the original Awake run.
        return true;
    }

    /// <summary>
    /// From FixedZoom it only snaps to the default field of view. The first call after ZoomedIn
    /// switches to ZoomedOut and clears the timers, so the ease starts at previousZoom. Later calls
    /// advance zoomOutTimer; once it passes 1 s, the camera snaps to default, the state becomes
    /// FixedZoom and the delay timer is cleared.
    /// </summary>
    public static void ZoomedOut()
    {
        if (Plugin.zoomLevel == Plugin.ZoomLevel.FixedZoom)
        {
            if (GameCamera.instance.m_fov != Plugin.defaultZoom)
                GameCamera.instance.m_fov = Plugin.defaultZoom;
        }
        else
        {
            if (Plugin.zoomLevel == Plugin.ZoomLevel.ZoomedIn)
            {
                Plugin.zoomLevel = Plugin.ZoomLevel.ZoomedOut;
                Plugin.zoomOutTimer = 0f;
                Plugin.zoomInTimer = 0f;
            }
            else
            {
                Plugin.zoomOutTimer += Time.deltaTime;
                if (Plugin.zoomOutTimer > 1f)
                {
                    GameCamera.instance.m_fov = Plugin.defaultZoom;
                    Plugin.zoomLevel = Plugin.ZoomLevel.FixedZoom;
                    Plugin.zoomOutDelayTimer = 0f;
                    return;
                }
            }

            // The ease lasts 0.3 s. At a timer of 0.15 the fraction is 0.5, so going from 26 to 65
            // gives 45.5. From 0.3 s to 1 s the field of view stays at default.
            var ZoomOutTime = Mathf.InverseLerp(0f, 0.3f, Plugin.zoomOutTimer);
            GameCamera.instance.m_fov =
                Mathf.Lerp(Plugin.previousZoom, Plugin.defaultZoom,
                    ZoomOutTime);
            Plugin.currentZoom =
                Mathf.Lerp(Plugin.previousZoom, Plugin.defaultZoom,
                    ZoomOutTime);
        }
    }
}
