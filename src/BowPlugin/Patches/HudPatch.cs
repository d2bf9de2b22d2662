/*
 * Turns a bow draw into crosshair, movement and camera changes for the player. The UpdateCrosshair
 * postfix runs each frame. It tints and shrinks the bow crosshair as the bow is drawn and forces
 * walking while drawing when speed reduction is on. It also drives a zoom state machine whose
 * timers, level and field-of-view values live on Plugin, with ZoomedOut easing back to the
 * default. GameCameraPatch reads the resulting current zoom. The Hud.Awake prefix picks the bow
 * crosshair sprite from the configured choice and rebinds it whenever that setting changes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using HarmonyLib;
using BowPlugin.Utils;
using BowPlugin.Functions;

namespace BowPlugin.Patches;

///<summary>
/// Hud class patches
///</summary>
[HarmonyPatch]
public static class HudPatch
{
    /// <summary>
    /// Set only when this patch forced walking. Releasing the draw turns walking off only in that
    /// case, leaving walking the player chose on.
    /// </summary>
    private static bool _justWalk;

    /// <summary>
    /// The crosshair handler the last woken Hud added; the next Hud removes it, so a Hud left
    /// behind by a world load is not kept or touched.
    /// </summary>
    private static EventHandler _crosshairSelectionChanged;

    [HarmonyPriority(Priority.Last)]
    [HarmonyPostfix]
    [HarmonyPatch(typeof(Hud), nameof(Hud.UpdateCrosshair))]
    public static void UpdateCrosshair_Postfix(Hud __instance, Player player, float bowDrawPercentage)
    {
        // Any weapon passes here because the bow check comes later. Crosshair and walk changes
        // therefore apply to whatever weapon reports a draw.
        var isInvalidWeapon = player.GetCurrentWeapon() == null;
        if (isInvalidWeapon)
        {
            return;
        }

        // A draw above 10 percent counts as drawing, both for the shared flag and for the branch
        // below.
        Plugin._onBowDrawing = bowDrawPercentage > 0.1f;
        if (bowDrawPercentage > 0.1f)
        {
            if (Plugin._bowSpeedReduction.Value == Toggle.On)
            {
                player.SetWalk(true);
                _justWalk = true;
            }
            
            __instance.m_crosshair.color = Color.Lerp(new Color(1f, 1f, 1f), Plugin._crosshairColor.Value, 0.5f);

            // The scale shrinks with draw, from 1 at no draw to 0.15 at full draw: at 0.5 draw, k
            // = 1 + (0.15 - 1) * 0.5 = 0.575. The bow crosshair's colour moves from white toward
            // the configured colour by the same draw fraction.
            var k = Mathf.Lerp(1f, 0.15f, bowDrawPercentage);
            __instance.m_crosshairBow.gameObject.SetActive(true);
            __instance.m_crosshairBow.transform.localScale = new Vector3(k, k, k);
            __instance.m_crosshairBow.color = Color.Lerp(new Color(1f, 1f, 1f), Plugin._crosshairColor.Value, bowDrawPercentage);
        }
        else
        {
            // This reset happens once per release, and only after a forced walk: the crosshair
            // returns to half-transparent white and the bow crosshair is hidden.
            if (player.GetWalk() && _justWalk)
            {
                _justWalk = false;
                player.SetWalk(false);
                __instance.m_crosshair.color = new Color(1f, 1f, 1f, 0.5f);
                __instance.m_crosshairBow.gameObject.SetActive(false);
            }
        }
        
        
        // Zoom needs the default field of view that GameCameraPatch captures. While that value is
        // still zero, no zoom step runs.
        if (Plugin._enableBowZoom.Value == Toggle.Off || Plugin._defaultZoom == 0f)
        {
            return;
        }
        
        
        // Items that are not of type Bow zoom out and stop here, so the crossbow block below only
        // sees Bow-type items.
        if (player.GetCurrentWeapon() == null || player.GetCurrentWeapon().m_shared.m_itemType != ItemDrop.ItemData.ItemType.Bow)
        {
            ZoomedOut();
            return;
        }

        // The zoom-in duration is 2.5 times the speed factor minus Helper's diminishing return on
        // bow skill. If that difference is 1, full zoom takes 2.5 s, and a timer of 1.3 gives t =
        // (1.3 - 0.1) / (2.5 - 0.1) = 0.5. InverseLerp clamps t to 0..1 and reads the timer before
        // this frame adds to it.
        var maxIntimer = (2.5 * (Plugin._bowZoomSpeedFactor.Value - Helper.DiminishingReturn(player.GetSkillLevel(Skills.SkillType.Bows), 0f, 100f)));
        var t = Mathf.InverseLerp(0.1f, (float) maxIntimer, Plugin._zoomIntimer);
        if (Plugin._enableAutoZoom.Value == Toggle.On)
        {
            if (bowDrawPercentage > 0.01f)
            {
                Plugin._zoomIntimer += Time.deltaTime;
                Plugin._zoomLevel = ZoomLevel.ZoomedIn;
                // The view eases from the default toward the default divided by the zoom factor: a
                // default of 65, factor 2 and t of 0.5 give 48.75. ZoomedOut starts from
                // _previousZoom, and the camera prefix applies _currentZoom. The return skips the
                // key and crossbow blocks while auto zoom is drawing.
                GameCamera.instance.m_fov = Plugin._previousZoom = Mathf.Lerp(Plugin._defaultZoom, Plugin._defaultZoom / Plugin._bowZoomFactor, t);
                Plugin._currentZoom = Plugin._previousZoom = Mathf.Lerp(Plugin._defaultZoom, Plugin._defaultZoom / Plugin._bowZoomFactor, t);
                return;
            }
            else
            {
                // With auto zoom on and no draw, the view eases out and then falls through, so the
                // zoom key below can still act.
                ZoomedOut();
            }
        }
        
        // Holding the key while drawing zooms in and restarts the out-delay. Holding it without a
        // draw zooms out only once the delay exceeds _stayInZoomTime.
        if (Input.GetKey(Plugin._zoomKey.Value))
        {
            if (bowDrawPercentage > 0.01f)
            {
                Plugin._zoomIntimer += Time.deltaTime;
                Plugin._zoomOutDelayTimer = 0;

                Plugin._zoomLevel = ZoomLevel.ZoomedIn;

                GameCamera.instance.m_fov = Plugin._previousZoom = Mathf.Lerp(Plugin._defaultZoom, Plugin._defaultZoom / Plugin._bowZoomFactor, t);
                Plugin._currentZoom = Plugin._previousZoom = Mathf.Lerp(Plugin._defaultZoom, Plugin._defaultZoom / Plugin._bowZoomFactor, t);
            }
            else
            {
                Plugin._zoomOutDelayTimer += Time.deltaTime;
                if (Plugin._zoomOutDelayTimer > Plugin._stayInZoomTime)
                {
                    ZoomedOut();
                }
            }
        }
        // With auto zoom on, the auto zoom branch has already taken this frame's zoom-out step.
        else if (Plugin._enableAutoZoom.Value == Toggle.Off)
        {
            // With the key up, the delay is set to 1 and ZoomedOut advances the ease-out by one
            // step each frame.
            Plugin._zoomOutDelayTimer = 1f;
            ZoomedOut();
        }
        
        //Crossbow Zoom
        if (player.GetCurrentWeapon().m_shared.m_attack.m_requiresReload && Plugin._enableXbowZoom.Value == Toggle.On)
        {
            // For reloading weapons with crossbow zoom on, a held key on a loaded weapon fixes the
            // view at 30; otherwise the view eases out. This block runs after the bow branches, so
            // its result decides the frame.
            if (Input.GetKey(Plugin._zoomKey.Value) && player.IsWeaponLoaded())
            {
                Plugin._zoomLevel = ZoomLevel.ZoomedIn;

                GameCamera.instance.m_fov = 30;
                Plugin._currentZoom = 30;
            }
            else
            {
                ZoomedOut();
            }
        }
    }

    /// <summary>
    /// Returning false for a Hud without a main crosshair skips the original Hud.Awake. Otherwise
    /// the sprite is chosen and the original runs.
    /// </summary>
    [HarmonyPrefix]
    [HarmonyPatch(typeof(Hud), nameof(Hud.Awake))]
    public static bool HudAwake_Prefix(Hud __instance)
    {
        if (__instance.m_crosshair == null)
        {
            return false;
        }

        // FirstOrDefault yields null when no loaded sprite has that name.
        var _default = Resources.FindObjectsOfTypeAll<Sprite>().FirstOrDefault(x => x.name == "crosshair_bow");

        Plugin._crosshairSelection.SettingChanged -= _crosshairSelectionChanged;
        Plugin._crosshairSelection.SettingChanged += _crosshairSelectionChanged = delegate
        {
            // A Hud destroyed by a logout is left alone until the next Hud wakes.
            if (!__instance) return;
            __instance.m_crosshairBow.sprite = Plugin._crosshairSelection.Value switch
            {
                CrosshairSelection.PistolTarget => CustomCrosshairs._pistolTarget,
                CrosshairSelection.SimpleCrosshair => CustomCrosshairs._simpleCrosshair,
                CrosshairSelection.TargetDesign => CustomCrosshairs._targetDesign,
                CrosshairSelection.TriangularCrosshair => CustomCrosshairs._triangularCrosshair,
                CrosshairSelection.CircularGunTarget => CustomCrosshairs._circularGunTarget,
                CrosshairSelection.DartBoardTarget => CustomCrosshairs._dartBoardTarget,
                CrosshairSelection.DeviceFocusPoint => CustomCrosshairs._deviceFocusPoint,
                CrosshairSelection.EyeWideOpen => CustomCrosshairs._eyeWideOpen,
                CrosshairSelection.FightingWeaponTarget => CustomCrosshairs._fightingWeaponTarget,
                CrosshairSelection.RoundTargetSymbol => CustomCrosshairs._roundTargetSymbol,
                CrosshairSelection.SharpDecoratedTarget => CustomCrosshairs._sharpDecoratedTarget,
                CrosshairSelection.ShootTargetPoint => CustomCrosshairs._shootTargetPoint,
                CrosshairSelection.Default => _default,
                _ => __instance.m_crosshairBow.sprite
            };
        };

        // This is the same mapping as the handler, applied once now. A value with no case keeps
        // the sprite the Hud already has.
        __instance.m_crosshairBow.sprite = Plugin._crosshairSelection.Value switch
        {
            CrosshairSelection.PistolTarget => CustomCrosshairs._pistolTarget,
            CrosshairSelection.SimpleCrosshair => CustomCrosshairs._simpleCrosshair,
            CrosshairSelection.TargetDesign => CustomCrosshairs._targetDesign,
            CrosshairSelection.TriangularCrosshair => CustomCrosshairs._triangularCrosshair,
            CrosshairSelection.CircularGunTarget => CustomCrosshairs._circularGunTarget,
            CrosshairSelection.DartBoardTarget => CustomCrosshairs._dartBoardTarget,
            CrosshairSelection.DeviceFocusPoint => CustomCrosshairs._deviceFocusPoint,
            CrosshairSelection.EyeWideOpen => CustomCrosshairs._eyeWideOpen,
            CrosshairSelection.FightingWeaponTarget => CustomCrosshairs._fightingWeaponTarget,
            CrosshairSelection.RoundTargetSymbol => CustomCrosshairs._roundTargetSymbol,
            CrosshairSelection.SharpDecoratedTarget => CustomCrosshairs._sharpDecoratedTarget,
            CrosshairSelection.ShootTargetPoint => CustomCrosshairs._shootTargetPoint,
            CrosshairSelection.Default => _default,
            _ => __instance.m_crosshairBow.sprite
        };

        return true;
    }

    /// <summary>
    /// Eases the camera back from a zoom across three states. FixedZoom only pins the default field
    /// of view. ZoomedIn switches to ZoomedOut and zeroes the timers, so the first frame starts
    /// exactly at _previousZoom. ZoomedOut adds frame time, and past 1 s it snaps to the default
    /// and returns to FixedZoom.
    /// </summary>
    private static void ZoomedOut()
    {
        if (Plugin._zoomLevel == ZoomLevel.FixedZoom)
        {
            if (GameCamera.instance.m_fov != Plugin._defaultZoom)
            {
                GameCamera.instance.m_fov = Plugin._defaultZoom;
            }
        }
        else
        {
            if (Plugin._zoomLevel == ZoomLevel.ZoomedIn)
            {
                Plugin._zoomLevel = ZoomLevel.ZoomedOut;
                Plugin._zoomOutTimer = 0;
                Plugin._zoomIntimer = 0;
            }
            else
            {
                Plugin._zoomOutTimer += Time.deltaTime;
                if (Plugin._zoomOutTimer > 1f)
                {
                    GameCamera.instance.m_fov = Plugin._defaultZoom;
                    Plugin._zoomLevel = ZoomLevel.FixedZoom;
                    Plugin._zoomOutDelayTimer = 0;
                    return;
                }
            }

            // The ease lasts 0.3 s: at 0.15 s, t = 0.5 and the view sits halfway between the zoom
            // and the default. From 0.3 s to 1 s, t stays at 1 and holds the default until the
            // switch to FixedZoom.
            var t = Mathf.InverseLerp(0f, 0.3f, Plugin._zoomOutTimer);
            GameCamera.instance.m_fov = Mathf.Lerp(Plugin._previousZoom, Plugin._defaultZoom, t);
            Plugin._currentZoom = Mathf.Lerp(Plugin._previousZoom, Plugin._defaultZoom, t);
        }
    }
}
