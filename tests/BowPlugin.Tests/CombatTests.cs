/*
 * Runs the plug-in's combat features inside the shared game fixture and checks their results.
 * Hotkey tests go through `_game.Press`, which holds a key for one frame in which the loader's
 * object gets Update. The other tests call game methods directly: `Attack.Start`, `GetTooltip`,
 * `OnHit`, `RaiseSkill` and `UpdateStagger`. Each test builds a fresh local player through
 * `GameWorld`. Settings are static and shared by the whole run, so every test that changes one
 * puts it back in a finally block.
 */
using System.Linq;
using BowPlugin.Functions;
using BowPlugin.Utils;
using UnityEngine;
using Xunit;

namespace BowPlugin.Tests
{
    /// <summary>
    /// Job 3 (next-arrow hotkey), job 4 (zoom cancel), job 8 (attack tuning), job 9 (critical hit),
    /// job 10 (stagger), job 11 (tooltip), job 15 (projectile hit) and job 16 (skill exp).
    /// </summary>
    [Collection("Game")]
    public class CombatTests
    {
        /// <summary>
        /// Built once for the "Game" collection and shared by every test in it. Tests in the
        /// collection run one at a time.
        /// </summary>
        private readonly GameFixture _game;

        public CombatTests(GameFixture game) => _game = game;

        /// <summary>
        /// Null when the HUD holds no messages yet.
        /// </summary>
        private static string LastMessage => MessageHud.instance.m_messages.LastOrDefault();

        /// <summary>
        /// Baseline shot values. With the velocity multiplier of 4 and the accuracy multiplier of 0
        /// restored below, a tuned bow shot becomes 60 × 4 = 240 velocity, 2 × 4 = 8 minimum
        /// velocity and 0 for both accuracies.
        /// </summary>
        private static Attack NewAttack() => new Attack { m_projectileVel = 60f, m_projectileVelMin = 2f, m_projectileAccuracy = 10f, m_projectileAccuracyMin = 20f };

        [Fact]
        public void NextArrowHotkey_EquipsTheNextKindBySlotAndWraps()
        {
            // The bow sits in slot 0, then wood, flint and wood fill slots 1 to 3, and the wood in
            // slot 3 is equipped. The second press goes from flint in slot 2 to the next slot, so
            // it lands back on that exact slot-3 item.
            var player = GameWorld.NewArcher("ArrowWood", "ArrowFlint", "ArrowWood");
            player.EquipItem(player.GetInventory().GetAllItems()[3]);

            // The first wood stack is the same kind, so the cycle wraps past it to flint.
            _game.Press(KeyCode.G);
            Assert.Equal("$item_arrow_flint", player.GetAmmoItem().m_shared.m_name);
            // The hotkey reports the newly equipped kind in red at size 28.
            Assert.Equal("<size=28><color=red>$item_arrow_flint</color> equipped.</size>", LastMessage);

            _game.Press(KeyCode.G);
            Assert.Same(player.GetInventory().GetAllItems()[3], player.GetAmmoItem());
        }

        [Fact]
        public void NextArrowHotkey_TellsWhatIsMissingAndEquipsALoneBow()
        {
            // With no local player the press must not throw; no assert follows.
            Player.m_localPlayer = null;
            _game.Press(KeyCode.G);

            GameWorld.NewPlayer();
            _game.Press(KeyCode.G);
            Assert.Equal("<size=28>There's no bow in your inventory.</size>", LastMessage);

            GameWorld.NewArcher();
            _game.Press(KeyCode.G);
            Assert.Equal("<size=28>There's no arrow in your inventory.</size>", LastMessage);

            GameWorld.NewArcher("BBP_Bolt_Wood", "BBP_Bolt_Flint");
            // Clearing the messages first makes the assert read a message from this press, not the
            // identical one left by the step before.
            MessageHud.instance.m_messages.Clear();
            _game.Press(KeyCode.G);
            Assert.Equal("<size=28>There's no arrow in your inventory.</size>", LastMessage);

            // Two stacks of one kind give nothing to cycle to.
            GameWorld.NewArcher("ArrowWood", "ArrowWood");
            _game.Press(KeyCode.G);
            Assert.Equal("<size=28>You only have one type of arrow.</size>", LastMessage);

            // The bow is in the inventory but not held; the press must make it the current weapon.
            var player = GameWorld.NewPlayer();
            var bow = GameWorld.Give(player, ObjectDB.instance.GetItemPrefab("Bow"));
            _game.Press(KeyCode.G);
            Assert.Same(bow, player.GetCurrentWeapon());
        }

        [Fact]
        public void NextArrowHotkey_IsIgnoredWhileChatIsOpen()
        {
            var player = GameWorld.NewArcher("ArrowWood", "ArrowFlint");
            var ammo = player.GetInventory().GetAllItems()[1];
            player.EquipItem(ammo);
            var messages = MessageHud.instance.m_messages.Count;
            // The chat's window is open, so the hotkey must do nothing. Resetting `Chat.instance`
            // afterwards keeps the open chat from reaching later tests.
            var chat = new GameObject("Chat").AddComponent<Chat>();
            chat.m_chatWindowVisible = true;
            try
            {
                _game.Press(KeyCode.G);
                Assert.Same(ammo, player.GetAmmoItem());
                // An unchanged count shows no message was posted.
                Assert.Equal(messages, MessageHud.instance.m_messages.Count);
            }
            finally
            {
                Chat.instance = null;
            }
        }

        [Fact]
        public void ZoomCancelKey_PutsTheViewBackAndStopsWalking()
        {
            var player = GameWorld.NewArcher();
            player.SetWalk(true);
            // Zoomed in to 40 with all three timers running, so the cancel key has to reset every
            // part.
            Plugin._defaultZoom = 65f;
            GameCamera.instance.m_fov = 40f;
            Plugin._zoomLevel = ZoomLevel.ZoomedIn;
            Plugin._zoomIntimer = Plugin._zoomOutTimer = Plugin._zoomOutDelayTimer = 0.5f;

            // R cancels the zoom: the view must return to the stored 65, the zoom level must
            // become fixed and walking must stop.
            _game.Press(KeyCode.R);

            Assert.Equal(65f, GameCamera.instance.m_fov);
            Assert.Equal(ZoomLevel.FixedZoom, Plugin._zoomLevel);
            Assert.Equal((0f, 0f, 0f), (Plugin._zoomIntimer, Plugin._zoomOutTimer, Plugin._zoomOutDelayTimer));
            Assert.False(player.GetWalk());
        }

        [Fact]
        public void AttackStart_TunesABowOrCrossbowShot()
        {
            var player = GameWorld.NewArcher("ArrowWood");
            player.EquipItem(player.GetInventory().GetAllItems()[1]);
            var attack = NewAttack();
            attack.Start(player, player.GetCurrentWeapon());
            Assert.Equal((240f, 8f, 0f, 0f, -1f), (attack.m_projectileVel, attack.m_projectileVelMin, attack.m_projectileAccuracy, attack.m_projectileAccuracyMin, attack.m_launchAngle));

            // The crossbow's launch angle comes from its own setting; -3 shows it is applied in
            // place of -1.
            Plugin._xbowLaunchAngle.Value = -3f;
            try
            {
                var crossbow = GameWorld.Weapon("$item_crossbow", Skills.SkillType.Crossbows);
                player.EquipItem(crossbow);
                // The handler count is taken before Start, so the check after it proves a shot
                // adds no listener to the setting. A listener added on every attack would keep
                // piling up.
                var handlers = GameFixture.Handlers(Plugin._velocityMultiplier);
                attack = NewAttack();
                attack.Start(player, crossbow);
                Assert.Equal((240f, -3f), (attack.m_projectileVel, attack.m_launchAngle));
                Assert.Equal(handlers, GameFixture.Handlers(Plugin._velocityMultiplier));

                // A changed multiplier scales the values the attack started with, once.
                Plugin._velocityMultiplier.Value = 2f;
                Plugin._accuracyMultiplier.Value = 0.5f;
                // The new multipliers apply to the values the attack started with, not to the
                // tuned 240: 60 × 2 = 120, 2 × 2 = 4, 10 × 0.5 = 5 and 20 × 0.5 = 10.
                Assert.Equal((120f, 4f, 5f, 10f), (attack.m_projectileVel, attack.m_projectileVelMin, attack.m_projectileAccuracy, attack.m_projectileAccuracyMin));
            }
            finally
            {
                // These are the values the other tests expect.
                Plugin._xbowLaunchAngle.Value = -1f;
                Plugin._velocityMultiplier.Value = 4f;
                Plugin._accuracyMultiplier.Value = 0f;
            }
        }

        [Fact]
        public void AttackStart_LeavesBaitAndOtherWeaponsAlone()
        {
            var player = GameWorld.NewArcher();
            // The bait uses the arrow ammo type but is a Consumable. The untouched 60, 10 and 0
            // show it is not tuned.
            player.EquipItem(new ItemDrop.ItemData { m_shared = { m_name = "$item_fishingbait", m_itemType = ItemDrop.ItemData.ItemType.Consumable, m_ammoType = "$ammo_arrows" } });
            var attack = NewAttack();
            attack.Start(player, player.GetCurrentWeapon());
            Assert.Equal((60f, 10f, 0f), (attack.m_projectileVel, attack.m_projectileAccuracy, attack.m_launchAngle));

            player = GameWorld.NewArcher();
            var sword = GameWorld.Weapon("$item_sword", Skills.SkillType.Swords);
            // `Weapon` always makes Bow-type items, so the sword's type is changed here.
            sword.m_shared.m_itemType = ItemDrop.ItemData.ItemType.OneHandedWeapon;
            player.EquipItem(sword);
            attack = NewAttack();
            attack.Start(player, sword);
            Assert.Equal((60f, 10f, 0f), (attack.m_projectileVel, attack.m_projectileAccuracy, attack.m_launchAngle));
        }

        [Fact]
        public void CriticalHit_MultipliesTheDamageAndShowsTheMessage()
        {
            var player = GameWorld.NewArcher();
            // The player gets the critical status effect under the stable hash of "BowPlugin";
            // IsType fails if it is missing or of another type.
            var crit = Assert.IsType<SE_Critical>(player.GetSEMan().GetStatusEffect("BowPlugin".GetStableHashCode()));
            try
            {
                // At 100% chance every drawn bow shot crits and multiplies damage by 3.
                crit.SetCritChance(100f);
                var attack = new Attack { m_bowDraw = true };
                attack.Start(player, player.GetCurrentWeapon());
                Assert.Equal(3f, attack.m_damageMultiplier);
                Assert.Equal("<color=orange>Critical Hit!</color>", LastMessage);

                crit.SetCritChance(0f);
                // Fifty shots at 0% chance must all stay at 1.
                for (var i = 0; i < 50; i++)
                {
                    attack = new Attack { m_bowDraw = true };
                    attack.Start(player, player.GetCurrentWeapon());
                    Assert.Equal(1f, attack.m_damageMultiplier);
                }
            }
            finally
            {
                // Puts back the chance the configuration holds.
                crit.SetCritChance(Plugin._critChance.Value);
            }
        }

        [Fact]
        public void UpdateStagger_WearsOffByAQuarterInsteadOfAThird()
        {
            var character = new GameObject("Boar").AddComponent<Character>();
            character.m_staggerDamage = 12f;

            // Over one second the stagger loses a quarter, 12 → 9; losing a third would leave 8.
            character.UpdateStagger(1f);

            Assert.Equal(9f, character.m_staggerDamage);
        }

        [Fact]
        public void Tooltip_AddsTheSneakBackstabAndTheCriticalLinesToBows()
        {
            var player = GameWorld.NewArcher();
            player.m_skills.GetSkill(Skills.SkillType.Sneak).m_level = 50f;
            var bow = player.GetCurrentWeapon();
            bow.m_shared.m_backstabBonus = 3f;
            try
            {
                // With Sneak at 50, the backstab line shows the base 3x plus a yellow 2.25x. The
                // critical lines show the 25% chance and 3x damage.
                Assert.Contains("$item_backstab: <color=orange>3x</color> <color=yellow>(2.25x)</color>" +
                                "\n$bbp_critical_chance: <color=orange>25%</color>\n$bbp_critical_damage: <color=orange>3x</color>\n",
                    ItemDrop.ItemData.GetTooltip(bow, 1, false, 0f));

                var sword = GameWorld.Weapon("$item_sword", Skills.SkillType.Swords);
                sword.m_shared.m_itemType = ItemDrop.ItemData.ItemType.OneHandedWeapon;
                // A one-handed weapon keeps the plain backstab line with no extra figure.
                Assert.Contains("$item_backstab: <color=orange>1x</color>\n", ItemDrop.ItemData.GetTooltip(sword, 1, false, 0f));

                // Building a tooltip must leave all three settings' handler counts unchanged.
                var handlers = (GameFixture.Handlers(Plugin._sneakAttackMultiplier), GameFixture.Handlers(Plugin._critChance), GameFixture.Handlers(Plugin._critBonus));
                ItemDrop.ItemData.GetTooltip(bow, 1, false, 0f);
                Assert.Equal(handlers, (GameFixture.Handlers(Plugin._sneakAttackMultiplier), GameFixture.Handlers(Plugin._critChance), GameFixture.Handlers(Plugin._critBonus)));

                // A zero critical chance drops both critical lines but keeps the sneak figure.
                Plugin._critChance.Value = 0f;
                var tooltip = ItemDrop.ItemData.GetTooltip(bow, 1, false, 0f);
                Assert.Contains("<color=yellow>(2.25x)</color>", tooltip);
                Assert.DoesNotContain("$bbp_critical", tooltip);
            }
            finally
            {
                Plugin._critChance.Value = 25f;
                // The bow's shared data is the prefab's, so the changed backstab bonus would
                // otherwise reach every later bow.
                bow.m_shared.m_backstabBonus = 1f;
            }
        }

        [Fact]
        public void ProjectileHit_ASneakHitRaisesSneak()
        {
            var bow = GameWorld.Weapon("$item_bow", Skills.SkillType.Bows);
            bow.m_shared.m_attack.m_bowDraw = true;
            var crossbow = GameWorld.Weapon("$item_crossbow", Skills.SkillType.Crossbows);
            crossbow.m_shared.m_attack.m_requiresReload = true;
            var target = new GameObject("Deer");
            var collider = target.AddComponent<Collider>();
            // The target needs a Character with a BaseAI for the hit to count.
            target.AddComponent<Character>().m_baseAI = target.AddComponent<BaseAI>();

            (float, float) SneakAfterAHitHolding(ItemDrop.ItemData weapon)
            {
                var player = GameWorld.NewPlayer();
                if (weapon != null) player.EquipItem(weapon);
                var projectile = new GameObject("projectile").AddComponent<Projectile>();
                projectile.m_owner = player;
                projectile.m_backstabBonus = 3f;
                // The projectile's owner is the player, so the hit goes to that player's Sneak
                // skill.
                projectile.OnHit(collider, Vector3.zero, false, Vector3.zero);
                var sneak = player.m_skills.GetSkill(Skills.SkillType.Sneak);
                return (sneak.m_level, sneak.m_accumulator);
            }

            // Both a bow and a crossbow raise Sneak to level 1 with 1 exp. Bare hands (null) leave
            // Sneak at 0.
            Assert.Equal((1f, 1f), SneakAfterAHitHolding(bow));
            Assert.Equal((1f, 1f), SneakAfterAHitHolding(crossbow));
            Assert.Equal((0f, 0f), SneakAfterAHitHolding(null));
        }

        [Fact]
        public void RaiseSkill_ScalesBowAndCrossbowExpAndShowsTheProgress()
        {
            var player = GameWorld.NewPlayer();
            Plugin._bowExpMultiplier.Value = 2f;
            Plugin._xbowExpMultiplier.Value = 3f;
            try
            {
                player.RaiseSkill(Skills.SkillType.Bows, 0.5f);
                // 0.5 exp × 2 = 1 of the 2 the next level needs, shown as 50%.
                Assert.Equal("Level 0 Bows [1/2] (50%)", LastMessage);
                player.RaiseSkill(Skills.SkillType.Crossbows, 0.5f);
                // 0.5 × 3 = 1.5 with the crossbow multiplier.
                Assert.Equal(1.5f, player.m_skills.GetSkill(Skills.SkillType.Crossbows).m_accumulator);

                var messages = MessageHud.instance.m_messages.Count;
                player.RaiseSkill(Skills.SkillType.Swords, 0.5f);
                // Swords are neither scaled nor announced.
                Assert.Equal(0.5f, player.m_skills.GetSkill(Skills.SkillType.Swords).m_accumulator);
                Assert.Equal(messages, MessageHud.instance.m_messages.Count);
            }
            finally
            {
                Plugin._bowExpMultiplier.Value = 1f;
                Plugin._xbowExpMultiplier.Value = 1f;
            }
        }

        [Fact]
        public void RaiseSkill_NoScalingWhenOffAndNoMessageAtLevel100()
        {
            var player = GameWorld.NewPlayer();
            var messages = MessageHud.instance.m_messages.Count;
            Plugin._bowExpMultiplier.Value = 2f;
            Plugin._enableExpMultiplier.Value = Toggle.Off;
            try
            {
                player.RaiseSkill(Skills.SkillType.Bows, 0.5f);
                // With the toggle off, the bow multiplier of 2 is ignored and 0.5 stays 0.5.
                Assert.Equal(0.5f, player.m_skills.GetSkill(Skills.SkillType.Bows).m_accumulator);

                Plugin._enableExpMultiplier.Value = Toggle.On;
                // At level 100 a raise posts no progress message.
                player.m_skills.GetSkill(Skills.SkillType.Bows).m_level = 100f;
                player.m_skills.GetSkill(Skills.SkillType.Crossbows).m_level = 100f;
                player.RaiseSkill(Skills.SkillType.Bows, 0.5f);
                Assert.Equal(messages, MessageHud.instance.m_messages.Count);
            }
            finally
            {
                Plugin._enableExpMultiplier.Value = Toggle.On;
                Plugin._bowExpMultiplier.Value = 1f;
            }
        }
    }
}
