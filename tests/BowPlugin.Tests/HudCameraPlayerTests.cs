/*
 * Exercises the plugin's crosshair, bow and crossbow zoom, and player patches against the shared
 * fixture of the "Game" collection. Each test drives the Hud by calling UpdateCrosshair once per
 * simulated frame with a draw percentage, while Time.deltaTime is fixed at 0.1 so zoom timers
 * advance by a known step. The zoom state lives in static fields on Plugin, so the constructor
 * resets it and the camera FOV before every test. Tests that change a config entry put it back in
 * a finally block so the next test sees the defaults.
 */
using System;
using BowPlugin.Functions;
using BowPlugin.Utils;
using UnityEngine;
using Xunit;

namespace BowPlugin.Tests
{
    /// <summary>Job 12 (crosshair), job 13 (bow and crossbow zoom, camera) and job 14 (player).</summary>
    [Collection("Game")]
    public class HudCameraPlayerTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so this runs before each one: zoom is FixedZoom
        /// with zero timers, and the default, previous and current zoom and the camera FOV all
        /// start at 65, the value the zoom-off and hotbar tests expect to see kept or restored.
        /// </summary>
        public HudCameraPlayerTests(GameFixture game)
        {
            Time.deltaTime = 0.1f;
            Plugin._zoomLevel = ZoomLevel.FixedZoom;
            Plugin._zoomIntimer = Plugin._zoomOutTimer = Plugin._zoomOutDelayTimer = 0f;
            Plugin._defaultZoom = Plugin._previousZoom = Plugin._currentZoom = GameCamera.instance.m_fov = 65f;
        }

        /// <summary>
        /// Releases the X key that the key-driven zoom tests hold down, so a failed test cannot
        /// leave it pressed for the next.
        /// </summary>
        public void Dispose() => Input.SetKey(KeyCode.X, false);

        /// <summary>
        /// Marking the attack as needing a reload makes the weapon take the loaded/unloaded paths
        /// that the crossbow zoom and reload tests depend on; the item is equipped before it is
        /// returned.
        /// </summary>
        private static ItemDrop.ItemData Crossbow(Player player)
        {
            var crossbow = GameWorld.Weapon("$item_crossbow", Skills.SkillType.Crossbows);
            crossbow.m_shared.m_attack.m_requiresReload = true;
            player.EquipItem(crossbow);
            return crossbow;
        }

        [Fact]
        public void Crosshair_HudAwakeTakesTheSelectionAndFollowsItsChanges()
        {
            // A Hud left behind by an earlier world load.
            var old = GameWorld.NewHud();
            // The destroyed Hud must stay out of the selection updates: after the change it still
            // shows the default sprite while the new Hud switches.
            UnityEngine.Object.Destroy(old.gameObject);
            var hud = GameWorld.NewHud();
            Assert.Equal("crosshair_bow", hud.m_crosshairBow.sprite.name);
            try
            {
                // Setting the config value is enough to swap the live Hud's bow sprite; no further
                // UpdateCrosshair call is made.
                Plugin._crosshairSelection.Value = CrosshairSelection.PistolTarget;
                Assert.Same(CustomCrosshairs._pistolTarget, hud.m_crosshairBow.sprite);
                Assert.Equal("crosshair_bow", old.m_crosshairBow.sprite.name);
            }
            finally
            {
                // Restored in finally; the assertion below also checks that going back to Default
                // puts the bow sprite back on the live Hud.
                Plugin._crosshairSelection.Value = CrosshairSelection.Default;
            }
            Assert.Equal("crosshair_bow", hud.m_crosshairBow.sprite.name);
        }

        [Fact]
        public void Crosshair_DrawingTintsShrinksAndForcesWalkUntilReleased()
        {
            var hud = GameWorld.NewHud();
            var player = GameWorld.NewArcher();

            // At a draw of 0.5 the test expects both crosshairs tinted to (128, 0.5, 0.5), the bow
            // crosshair shown and scaled to 0.575, and walking forced on.
            hud.UpdateCrosshair(player, 0.5f);
            Assert.Equal(new Color(128f, 0.5f, 0.5f), hud.m_crosshair.color);
            Assert.Equal(0.575f, hud.m_crosshairBow.transform.localScale.x, 3);
            Assert.Equal(new Color(128f, 0.5f, 0.5f), hud.m_crosshairBow.color);
            Assert.True(hud.m_crosshairBow.gameObject.activeSelf);
            Assert.True(player.GetWalk());

            // A draw of 0.05 already counts as released: the forced walk is cleared, the plain
            // crosshair returns to white at alpha 0.5 and the bow crosshair is hidden.
            hud.UpdateCrosshair(player, 0.05f);
            Assert.False(player.GetWalk());
            Assert.Equal(new Color(1f, 1f, 1f, 0.5f), hud.m_crosshair.color);
            Assert.False(hud.m_crosshairBow.gameObject.activeSelf);
        }

        [Fact]
        public void Crosshair_ReleaseUndoesOnlyTheWalkItForced()
        {
            var hud = GameWorld.NewHud();
            var player = GameWorld.NewArcher();
            hud.UpdateCrosshair(player, 0.5f);
            // This release clears the walk that the draw above forced.
            hud.UpdateCrosshair(player, 0f);

            // Walk set by the player rather than by a draw must survive further released frames,
            // so the plugin only undoes a walk it set itself.
            player.SetWalk(true);
            hud.UpdateCrosshair(player, 0f);

            Assert.True(player.GetWalk());
        }

        [Fact]
        public void Zoom_DrawingZoomsInAndReleaseEasesBackToTheDefault()
        {
            var hud = GameWorld.NewHud();
            var player = GameWorld.NewArcher();
            // With no default recorded, UpdateCamera takes the camera's current FOV of 70 as the
            // default.
            Plugin._defaultZoom = 0f;
            GameCamera.instance.m_fov = 70f;
            GameCamera.instance.UpdateCamera(0.1f);
            Assert.Equal(70f, Plugin._defaultZoom);

            // Forty frames at 0.1 s each give the zoom-in timer 4 s, enough to finish; the result
            // is ZoomedIn at 35, half of the 70 default.
            for (var i = 0; i < 40; i++) hud.UpdateCrosshair(player, 0.5f);
            Assert.Equal((ZoomLevel.ZoomedIn, 35f), (Plugin._zoomLevel, GameCamera.instance.m_fov));
            // While zoomed in, UpdateCamera puts back the zoomed FOV even after something else
            // changed it to 50.
            GameCamera.instance.m_fov = 50f;
            GameCamera.instance.UpdateCamera(0.1f);
            Assert.Equal(35f, GameCamera.instance.m_fov);

            // The first released frame only switches to ZoomedOut; the FOV then eases back over
            // the next frames, sitting strictly between 35 and 70 after one frame and reaching the
            // 70 default, with FixedZoom, after ten more.
            hud.UpdateCrosshair(player, 0f);
            Assert.Equal(ZoomLevel.ZoomedOut, Plugin._zoomLevel);
            hud.UpdateCrosshair(player, 0f);
            Assert.InRange(GameCamera.instance.m_fov, 35.1f, 69.9f);
            for (var i = 0; i < 10; i++) hud.UpdateCrosshair(player, 0f);
            Assert.Equal((ZoomLevel.FixedZoom, 70f), (Plugin._zoomLevel, GameCamera.instance.m_fov));
        }

        [Fact]
        public void Zoom_OffLeavesTheViewAndWithoutAutoZoomTheKeyZooms()
        {
            var hud = GameWorld.NewHud();
            var player = GameWorld.NewArcher();
            try
            {
                // With bow zoom off, forty drawn frames leave both the state and the 65 FOV
                // untouched.
                Plugin._enableBowZoom.Value = Toggle.Off;
                for (var i = 0; i < 40; i++) hud.UpdateCrosshair(player, 0.5f);
                Assert.Equal((ZoomLevel.FixedZoom, 65f), (Plugin._zoomLevel, GameCamera.instance.m_fov));

                Plugin._enableBowZoom.Value = Toggle.On;
                // With auto zoom off, drawing alone no longer zooms; holding X while drawing does,
                // ending at 32.5, again half of the 65 default.
                Plugin._enableAutoZoom.Value = Toggle.Off;
                hud.UpdateCrosshair(player, 0.5f);
                Assert.Equal(ZoomLevel.FixedZoom, Plugin._zoomLevel);
                Input.SetKey(KeyCode.X, true);
                for (var i = 0; i < 40; i++) hud.UpdateCrosshair(player, 0.5f);
                Assert.Equal((ZoomLevel.ZoomedIn, 32.5f), (Plugin._zoomLevel, GameCamera.instance.m_fov));
            }
            finally
            {
                Plugin._enableBowZoom.Value = Toggle.On;
                Plugin._enableAutoZoom.Value = Toggle.On;
            }
        }

        [Fact]
        public void Zoom_ALoadedCrossbowWithTheKeyJumpsTo30()
        {
            var hud = GameWorld.NewHud();
            var player = GameWorld.NewPlayer();
            Crossbow(player);
            Input.SetKey(KeyCode.X, true);

            // An unloaded crossbow does not zoom even with the key held.
            hud.UpdateCrosshair(player, 0f);
            Assert.Equal(65f, GameCamera.instance.m_fov);

            // Once loaded, a single frame jumps straight to ZoomedIn at 30 with no easing.
            player.m_weaponLoaded = true;
            hud.UpdateCrosshair(player, 0f);
            Assert.Equal((ZoomLevel.ZoomedIn, 30f), (Plugin._zoomLevel, GameCamera.instance.m_fov));
        }

        [Fact]
        public void Player_FacesTheCameraWithAWeaponUnlessRunning()
        {
            var player = GameWorld.NewPlayer();
            // A player without a weapon does not keep facing the camera; the archer does until it
            // starts running.
            Assert.False(player.AlwaysRotateCamera());

            player = GameWorld.NewArcher();
            Assert.True(player.AlwaysRotateCamera());

            player.m_running = true;
            Assert.False(player.AlwaysRotateCamera());
        }

        [Fact]
        public void Player_DrawAndReloadTimesFollowTheSkillOrTheSettings()
        {
            var player = GameWorld.NewArcher();
            var bow = player.GetCurrentWeapon();
            // With Bows at 50 the expected minimum draw time is 2.5 − 0.6·sin(π/4) ≈ 2.5 − 0.424 =
            // 2.076 s, checked to four decimals.
            player.m_skills.GetSkill(Skills.SkillType.Bows).m_level = 50f;
            player.PlayerAttackInput(0.1f);
            Assert.Equal(2.5f - 0.6f * (float)Math.Sin(Math.PI / 4), bow.m_shared.m_attack.m_drawDurationMin, 4);

            var crossbow = Crossbow(player);
            // Bows is dropped to 0 so the crossbow's reload time of 1.5 can only come from the
            // Crossbows skill at 100, while the pushback is taken straight from the recoil setting
            // of 10.
            Plugin._xbowRecoil.Value = 10f;
            player.m_skills.GetSkill(Skills.SkillType.Crossbows).m_level = 100f;
            player.m_skills.GetSkill(Skills.SkillType.Bows).m_level = 0f;
            player.PlayerAttackInput(0.1f);
            Assert.Equal((1.5f, 10f), (crossbow.m_shared.m_attack.m_reloadTime, crossbow.m_shared.m_attack.m_recoilPushback));

            try
            {
                // With level scaling off, reload and draw times come from the settings instead:
                // 0.6 s for the crossbow and 1 s for the bow.
                Plugin._scaleByBowLevel.Value = Toggle.Off;
                Plugin._scaleByXbowLevel.Value = Toggle.Off;
                player.PlayerAttackInput(0.1f);
                Assert.Equal(0.6f, crossbow.m_shared.m_attack.m_reloadTime);
                player.EquipItem(bow);
                player.PlayerAttackInput(0.1f);
                Assert.Equal(1f, bow.m_shared.m_attack.m_drawDurationMin);

                // Input runs every frame; the next frames add no more handlers.
                (int, int, int, int, int) Handlers() => (GameFixture.Handlers(Plugin._scaleByBowLevel), GameFixture.Handlers(Plugin._bowDrawSpeed),
                    GameFixture.Handlers(Plugin._xbowRecoil), GameFixture.Handlers(Plugin._scaleByXbowLevel), GameFixture.Handlers(Plugin._xbowReloadSpeed));
                // Handler counts on the five settings are taken once; further input frames and
                // re-equipping the crossbow must leave them unchanged.
                var handlers = Handlers();
                player.PlayerAttackInput(0.1f);
                player.EquipItem(crossbow);
                player.PlayerAttackInput(0.1f);
                Assert.Equal(handlers, Handlers());
            }
            finally
            {
                // Recoil is reset to 0 as well, since this test set it to 10.
                Plugin._scaleByBowLevel.Value = Toggle.On;
                Plugin._scaleByXbowLevel.Value = Toggle.On;
                Plugin._xbowRecoil.Value = 0f;
            }
        }

        [Fact]
        public void Player_AQueuedReloadWalksUntilTheCrossbowIsLoaded()
        {
            var player = GameWorld.NewPlayer();
            var crossbow = Crossbow(player);
            // The queued action must copy this reload time as its duration.
            crossbow.m_shared.m_attack.m_reloadTime = 2f;

            player.QueueReloadAction();
            var action = Assert.Single(player.m_actionQueue);
            Assert.Equal((Player.MinorActionData.ActionType.Reload, 2f), (action.m_type, action.m_duration));
            // The queued reload forces walking, and asking whether the weapon is loaded while it
            // is not keeps that walk on.
            Assert.True(player.GetWalk());
            Assert.False(player.IsWeaponLoaded());
            Assert.True(player.GetWalk());

            // Once loaded, the IsWeaponLoaded call is what clears the forced walk.
            player.m_weaponLoaded = true;
            Assert.True(player.IsWeaponLoaded());
            Assert.False(player.GetWalk());
        }

        [Fact]
        public void Player_AHotbarUseWhileZoomedInResetsTheZoom()
        {
            var player = GameWorld.NewArcher();
            // Zoomed in with a running timer and a narrowed FOV; using a hotbar slot must bring
            // back FixedZoom, the 65 default and a zero timer.
            Plugin._zoomLevel = ZoomLevel.ZoomedIn;
            Plugin._zoomIntimer = 1f;
            GameCamera.instance.m_fov = 40f;

            player.UseHotbarItem(1);

            Assert.Equal((ZoomLevel.FixedZoom, 65f, 0f), (Plugin._zoomLevel, GameCamera.instance.m_fov, Plugin._zoomIntimer));
        }

        [Fact]
        public void Player_TheSpineTurnsWithTheEyeWhileDrawing()
        {
            var player = GameWorld.NewArcher();
            var spine = new GameObject("Spine").transform;
            player.m_visEquipment = player.gameObject.AddComponent<VisEquipment>();
            // The second bone is the one read as the spine, so the test keeps a reference to it to
            // check its rotation.
            player.m_visEquipment.m_bodyModel = player.gameObject.AddComponent<SkinnedMeshRenderer>();
            player.m_visEquipment.m_bodyModel.bones = new[] { new GameObject("Hips").transform, spine };
            player.m_body = player.gameObject.AddComponent<Rigidbody>();
            player.m_eye.rotation = Quaternion.Euler(10f, 30f, 0f);
            // Clearing the cached spine makes LateUpdate look it up again on this new player's
            // bones.
            Plugin._spine = null;
            // Drawing is flagged only around the one LateUpdate and cleared in finally so other
            // tests do not see it.
            Plugin._onBowDrawing = true;
            try
            {
                player.LateUpdate();
            }
            finally
            {
                Plugin._onBowDrawing = false;
            }

            var angles = spine.rotation.eulerAngles;
            // With the eye at (10, 30, 0) the spine is expected at (0, 120, 10); rounding to three
            // decimals absorbs float error from the quaternion round trip.
            Assert.Equal((0f, 120f, 10f), ((float)Math.Round(angles.x, 3), (float)Math.Round(angles.y, 3), (float)Math.Round(angles.z, 3)));
        }
    }
}
