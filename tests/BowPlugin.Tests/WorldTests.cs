/*
 * Checks the plugin's additions to ObjectDB and ZNetScene and the item stats taken from the
 * settings. Each test builds fresh game objects through GameWorld, creating a ZNetScene before an
 * ObjectDB because recipe crafting stations are looked up from the scene's prefabs. The name lists
 * hold the custom items, effects and projectile clones the plugin is expected to add. Tests that
 * change settings or static flags before building an ObjectDB restore them in finally.
 */
using System.Linq;
using BowPlugin.Functions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace BowPlugin.Tests
{
    /// <summary>Job 5 (ObjectDB), job 6 (ZNetScene) and job 7 (item stats).</summary>
    [Collection("Game")]
    public class WorldTests
    {
        /// <summary>
        /// Nineteen custom items, matching the nineteen BBP recipes counted in AssertCustomContent.
        /// </summary>
        private static readonly string[] CustomItems =
        {
            "BBP_Bolt_Bronze", "BBP_Bolt_Flint", "BBP_Bolt_Wood", "BBP_ExplodingArrow_Fire", "BBP_ExplodingArrow_Frost",
            "BBP_ExplodingArrow_Poison", "BBP_ExplodingBolt_Fire", "BBP_ExplodingBolt_Frost", "BBP_ExplodingBolt_Poison",
            "BBP_Crossbow_BlackMetal", "BBP_Crossbow_Bronze", "BBP_Crossbow_Flint", "BBP_Crossbow_Iron", "BBP_Crossbow_Silver",
            "BBP_BoneBow", "BBP_ElvenBow", "BBP_SeekerBow", "BBP_BlackMetalBow", "BBP_SilverBow"
        };

        private static readonly string[] Effects =
        {
            "bbp_vfx_bowplugin_crit", "bbp_arbalest_projectile_bronze", "bbp_arbalest_projectile_flint", "bbp_arbalest_projectile_wood",
            "bbp_exploding_projectile_fire", "bbp_exploding_projectile_frost", "bbp_exploding_projectile_poison",
            "bbp_explodingbolt_fire_projectile", "bbp_explodingbolt_frost_projectile", "bbp_explodingbolt_poison_projectile",
            "bbp_fx_block_camshake", "bbp_fx_exploding_arrow_fire_explosion", "bbp_fx_exploding_arrow_frost_explosion",
            "bbp_fx_exploding_arrow_poison_explosion", "bbp_fx_swing_camshake", "bbp_sfx_arbalest_fire", "bbp_sfx_arrow_hit",
            "bbp_sfx_bow_draw", "bbp_sfx_bow_fire", "bbp_sfx_metal_blocked", "bbp_sfx_wood_blocked", "bbp_vfx_arbalest_fire",
            "bbp_vfx_arrowhit", "bbp_vfx_blocked", "bbp_vfx_bow_fire"
        };

        /// <summary>
        /// Projectile clones are checked apart from the effects because each must carry a
        /// Projectile and sit under the plugin's prefab container.
        /// </summary>
        private static readonly string[] ProjectileClones =
        {
            "bow_projectile_flint", "bow_projectile_bronze", "bow_projectile_iron", "bow_projectile_obsidian", "bow_projectile_silver",
            "arbalest_projectile_blackmetal", "arbalest_projectile_iron"
        };

        public WorldTests(GameFixture game)
        {
        }

        private static ItemDrop.ItemData.SharedData Shared(ObjectDB db, string name) =>
            db.GetItemPrefab(name).GetComponent<ItemDrop>().m_itemData.m_shared;

        /// <summary>
        /// Single throws unless exactly one recipe carries the name, so a duplicate added twice
        /// fails the test.
        /// </summary>
        private static Recipe Recipe(ObjectDB db, string name) => db.m_recipes.Single(r => r.name == name);

        /// <summary>
        /// Shared by the Awake and CopyOtherDB tests so both paths are held to the same items,
        /// Black Metal Bow stats, recipe count, forge station and first resource of 56 BlackMetal
        /// plus 23 per level.
        /// </summary>
        private static void AssertCustomContent(ObjectDB db)
        {
            Assert.All(CustomItems, name => Assert.NotNull(db.GetItemPrefab(name)));
            Assert.Equal(66f, Shared(db, "BBP_BlackMetalBow").m_damages.m_pierce);
            Assert.Equal(22f, Shared(db, "BBP_BlackMetalBow").m_attackForce);
            Assert.Equal(19, db.m_recipes.Count(r => r.name.StartsWith("Recipe_BBP_")));
            var recipe = Recipe(db, "Recipe_BBP_BlackMetalBow");
            Assert.Same(ZNetScene.instance.GetPrefab("forge").GetComponent<CraftingStation>(), recipe.m_craftingStation);
            Assert.Equal(("BlackMetal", 56, 23), (recipe.m_resources[0].m_resItem.name, recipe.m_resources[0].m_amount, recipe.m_resources[0].m_amountPerLevel));
            Assert.True(recipe.m_enabled);
        }

        [Fact]
        public void ObjectDBAwake_AddsTheItemsRecipesCritsAndArrowPickup()
        {
            GameWorld.NewZNetScene();
            var db = GameWorld.NewObjectDB();

            AssertCustomContent(db);
            // The vanilla ArrowWood recipe is expected to end up with no crafting station.
            Assert.Null(Recipe(db, "Recipe_ArrowWood").m_craftingStation);
            var bow = Shared(db, "BBP_BlackMetalBow");
            Assert.Equal(0.9f, bow.m_attack.m_staggerMultiplier);
            // The bow's equip effect must be a critical effect set to 25% chance and a bonus of 3.
            var crit = Assert.IsType<SE_Critical>(bow.m_equipStatusEffect);
            Assert.Equal((25f, 3f), (crit.GetCritChance(), crit.GetCritBonus()));
            // Flint arrows are switched to the cloned projectile, which drops an ArrowFlint back
            // on a quarter of hits.
            var flintProjectile = Shared(db, "ArrowFlint").m_attack.m_attackProjectile;
            Assert.Same(ZNetScene.instance.GetPrefab("bow_projectile_flint"), flintProjectile);
            Assert.Same(db.GetItemPrefab("ArrowFlint"), flintProjectile.GetComponent<Projectile>().m_spawnOnHit);
            Assert.Equal(0.25f, flintProjectile.GetComponent<Projectile>().m_spawnOnHitChance);
        }

        [Fact]
        public void CopyOtherDB_AddsTheSameToTheCopy()
        {
            GameWorld.NewZNetScene();
            var source = GameWorld.NewObjectDB();
            // Removing the custom items and recipes from the source means the copy can only get
            // them from the plugin's CopyOtherDB handling, not from the copy itself.
            source.m_items.RemoveAll(item => item.name.StartsWith("BBP_"));
            source.m_recipes.RemoveAll(r => r.name.StartsWith("Recipe_BBP_"));
            var go = new GameObject("_GameMain");
            var copy = go.AddComponent<ObjectDB>();
            Assert.Empty(copy.m_items);

            copy.CopyOtherDB(source);

            AssertCustomContent(copy);
        }

        [Fact]
        public void ZNetSceneAwake_RegistersTheItemsEffectsAndProjectileClones()
        {
            var scene = GameWorld.NewZNetScene();

            Assert.All(CustomItems.Concat(Effects), name => Assert.NotNull(scene.GetPrefab(name)));
            Assert.All(ProjectileClones, name =>
            {
                var clone = scene.GetPrefab(name);
                Assert.NotNull(clone.GetComponent<Projectile>());
                Assert.Same(Plugin._PrefabContainer.transform, clone.transform.parent);
            });
            Assert.False(Plugin._PrefabContainer.activeInHierarchy);
        }

        [Fact]
        public void ItemDropAwake_InMainAppliesTheStatsAndFollowsTheSetting()
        {
            // The prefab's lightning is set to 1 so that the 60 seen on the instance must come
            // from the setting.
            var prefab = PrefabSetup._elvenBow.GetComponent<ItemDrop>().m_itemData.m_shared;
            try
            {
                prefab.m_damages.m_lightning = 1f;
                var item = Object.Instantiate(PrefabSetup._elvenBow).GetComponent<ItemDrop>();
                Assert.Equal(60f, item.m_itemData.m_shared.m_damages.m_lightning);
                // Changing the setting updates an item that already exists.
                ConfigSetup._elvenBowLightningDamage.Value = 75f;
                Assert.Equal(75f, item.m_itemData.m_shared.m_damages.m_lightning);

                // Outside the "main" scene Awake leaves the prefab's stats alone, so a new
                // instance keeps the 1.
                SceneManager.LoadScene("start");
                prefab.m_damages.m_lightning = 1f;
                Assert.Equal(1f, Object.Instantiate(PrefabSetup._elvenBow).GetComponent<ItemDrop>().m_itemData.m_shared.m_damages.m_lightning);
            }
            finally
            {
                // Reloads "main" so later tests run in the scene where stats apply.
                SceneManager.LoadScene("main");
                ConfigSetup._elvenBowLightningDamage.Value = 60f;
            }
        }

        [Fact]
        public void Recipes_TakeTheirStationAndSwitchFromTheSettings()
        {
            GameWorld.NewZNetScene();
            try
            {
                // Settings are changed before the ObjectDB is built, since recipes pick up their
                // station and enabled flag when it is created.
                ConfigSetup._blackmetalBowCraftingStation.Value = "piece_workbench";
                ConfigSetup._silverBowCraftingStation.Value = "piece_workbench";
                ConfigSetup._boneBowEnable.Value = false;
                var db = GameWorld.NewObjectDB();

                var workbench = ZNetScene.instance.GetPrefab("piece_workbench").GetComponent<CraftingStation>();
                Assert.Same(workbench, Recipe(db, "Recipe_BBP_BlackMetalBow").m_craftingStation);
                Assert.Same(workbench, Recipe(db, "Recipe_BBP_SilverBow").m_craftingStation);
                Assert.False(Recipe(db, "Recipe_BBP_BoneBow").m_enabled);
                // Elven Bow is the control: only the disabled Bone Bow recipe is switched off.
                Assert.True(Recipe(db, "Recipe_BBP_ElvenBow").m_enabled);
            }
            finally
            {
                ConfigSetup._blackmetalBowCraftingStation.Value = "forge";
                ConfigSetup._silverBowCraftingStation.Value = "forge";
                ConfigSetup._boneBowEnable.Value = true;
            }
        }

        [Fact]
        public void ItemPass_GoesOnToTheNextItemPastEachSkippedStep()
        {
            GameWorld.NewZNetScene();
            try
            {
                // Crits off: no bow gets the effect, and the arrows after the bow still get pickup.
                Plugin._critChance.Value = 0f;
                var db = GameWorld.NewObjectDB();
                Assert.Null(Shared(db, "Bow").m_equipStatusEffect);
                Assert.Same(db.GetItemPrefab("ArrowFlint"), Shared(db, "ArrowFlint").m_attack.m_attackProjectile.GetComponent<Projectile>().m_spawnOnHit);

                // The other bow mod present: bows after the first item still get crits, arrows keep their projectile.
                Plugin._critChance.Value = 25f;
                // The flag is static on Plugin and is reset in finally.
                Plugin._IsBBHInstalled = true;
                db = GameWorld.NewObjectDB();
                Assert.IsType<SE_Critical>(Shared(db, "Bow").m_equipStatusEffect);
                Assert.Same(ZNetScene.instance.GetPrefab("bow_projectile"), Shared(db, "ArrowFlint").m_attack.m_attackProjectile);
            }
            finally
            {
                Plugin._critChance.Value = 25f;
                Plugin._IsBBHInstalled = false;
            }
        }

        [Fact]
        public void ObjectDBWithoutWood_GetsNothing()
        {
            GameWorld.NewZNetScene();
            // Without Wood among the materials the plugin adds none of its items or recipes.
            var db = GameWorld.NewObjectDB(GameWorld.Materials.Where(m => m != "Wood"));

            Assert.DoesNotContain(db.m_items, item => item.name.StartsWith("BBP_"));
            Assert.DoesNotContain(db.m_recipes, r => r.name.StartsWith("Recipe_BBP_"));
        }
    }
}
