/*
 * Builds one game Recipe for each custom bow, crossbow, bolt and exploding arrow or bolt, fills it
 * from configuration values, and hands it to Helper.AddRecipe along with the current ObjectDB.
 * Init is the only public entry point. It returns early unless both Helper.ObjectDBAwake and
 * Helper.ZNetSceneAwake report true, and then calls the nineteen private builders one after
 * another. Each builder takes the crafted item from a PrefabSetup field and reads its enable flag,
 * station name and material strings from ConfigSetup. It resolves the station through ZNetScene
 * and each material through ObjectDB. No builder catches exceptions, so a malformed setting ends
 * Init at that builder, and every builder called after it is skipped.
 */
using BowPlugin.Utils;
using System;
using UnityEngine;

namespace BowPlugin.Functions
{
    // Adds the plugin's recipes to the ObjectDB.
    public static class RegisterRecipesToObjectDB
    {

        /// <summary>
        /// Reads ZNetScene.instance on every access instead of caching it, so each builder uses
        /// whatever instance exists while Init runs. It is used only to turn a configured station
        /// name into a CraftingStation prefab.
        /// </summary>
        private static ZNetScene zNetScene
        {
            get { return ZNetScene.instance; }
        }

        /// <summary>
        /// Follows the same uncached pattern for ObjectDB.instance. The result supplies the
        /// material prefabs looked up by name and is also the target passed to Helper.AddRecipe.
        /// </summary>
        private static ObjectDB objectDB
        {
            get { return ObjectDB.instance; }
        }

        /// <summary>
        /// Init has to run after the game's ObjectDB and ZNetScene exist, because every builder
        /// dereferences both. Init keeps no state of its own, so each call creates fresh Recipe
        /// objects and passes them to Helper.AddRecipe again. How a second recipe with the same
        /// name is treated is decided inside Helper.AddRecipe.
        /// </summary>
        public static void Init()
        {
            // The ObjectDB check comes first. If it fails, nothing is built and no error is
            // raised, so the call is a quiet no-op and can be made again once the check passes.
            if (!Helper.ObjectDBAwake())
                return;

            // Both singletons are needed: materials are resolved through ObjectDB and stations
            // through ZNetScene. Either check failing skips every recipe, not just the ones that
            // depend on that singleton.
            if (!Helper.ZNetSceneAwake())
                return;

            //Add a new recipe to the game objects list
            BoltBronze();
            // Ammunition recipes are registered first, then crossbows, then bows, which is not the
            // order the builders are declared in. An exception in any builder ends Init, so a bad
            // setting for an early entry such as a bolt also keeps every crossbow and bow recipe
            // from being added.
            BoltFlint();
            BoltWood();
            ExplodingArrowFire();
            ExplodingArrowFrost();
            ExplodingArrowPoison();
            ExplodingBoltFire();
            ExplodingBoltFrost();
            ExplodingBoltPoison();
            // The crossbow and bow builders differ from the ammunition ones in two ways. They
            // parse a per-level amount from each material entry, and they set a repair station.
            // Their material strings therefore need three fields where ammunition needs two.
            CrossbowBlackMetal();
            CrossbowBronze();
            CrossbowFlint();
            CrossbowIron();
            CrossbowSilver();
            BlackMetalBow();
            BoneBow();
            ElvenBow();
            SeekerBow();
            SilverBow();
        }

        /// <summary>
        /// Every bow and crossbow builder follows this pattern: one item per craft, repaired at the
        /// station it is crafted at, and four materials that each carry a base amount and a
        /// per-level amount read from config.
        /// </summary>
        private static void BlackMetalBow()
        {
            // Recipe is a Unity ScriptableObject, so it is created through CreateInstance rather
            // than with new. Each builder makes its own instance, so no recipe object is shared.
            Recipe SRecipe = ScriptableObject.CreateInstance<Recipe>();
            // Each builder sets a fixed, distinct name with the Recipe_BBP_ prefix, which keeps
            // the nineteen recipes apart by name.
            SRecipe.name = "Recipe_BBP_BlackMetalBow";
            // The ItemDrop comes from the prefab held in PrefabSetup, so that field must already
            // be set before Init runs. If it were null, this line would throw before any config
            // value is read.
            SRecipe.m_item = PrefabSetup._blackmetalBow.GetComponent<ItemDrop>();
            SRecipe.m_amount = 1;
            // The enable flag only sets m_enabled. The recipe is still built and added when the
            // flag is false, so its station and material settings must still resolve and parse.
            SRecipe.m_enabled = ConfigSetup._blackmetalBowEnable.Value;
            SRecipe.m_qualityResultAmountMultiplier = 1f;
            // The configured station name is trimmed of surrounding spaces before lookup, but the
            // material strings below are not. If GetPrefab returns null for the name, the chained
            // GetComponent call throws and Init stops here.
            SRecipe.m_craftingStation = zNetScene.GetPrefab(ConfigSetup._blackmetalBowCraftingStation.Value.Trim()).GetComponent<CraftingStation>();
            // Repairs use the same CraftingStation object as crafting, so changing the configured
            // station moves both.
            SRecipe.m_repairStation = SRecipe.m_craftingStation;
            // The minimum station level is fixed at 1 and is not configurable for any recipe in
            // this file.
            SRecipe.m_minStationLevel = 1;
            // Every requirement below sets m_extraAmountOnlyOneIngredient to 0, consistent with
            // this flag being false for every recipe.
            SRecipe.m_requireOnlyOneIngredient = false;
            // Each entry is split on both ':' and space, with empty parts kept, and the parts are
            // read by position: [0] is the item prefab name, [1] the base amount, and [2] the
            // per-level amount. For example, "ItemName:8:4" gives m_amount 8 and m_amountPerLevel
            // 4, and "ItemName 8 4" gives the same result. A doubled separator, as in "ItemName:
            // 8:4", leaves an empty string at [1], and int.Parse then throws FormatException.
            string[] mat1 = ConfigSetup._blackmetalBowMat1.Value.Split(':', ' ');
            string[] mat2 = ConfigSetup._blackmetalBowMat2.Value.Split(':', ' ');
            string[] mat3 = ConfigSetup._blackmetalBowMat3.Value.Split(':', ' ');
            string[] mat4 = ConfigSetup._blackmetalBowMat4.Value.Split(':', ' ');
            // Exactly four requirements are built. An entry with fewer than three parts makes the
            // [2] index throw IndexOutOfRangeException. If GetItemPrefab returns null for a name,
            // the chained GetComponent throws. Either failure happens before Helper.AddRecipe is
            // reached, and parts beyond [2] are ignored.
            SRecipe.m_resources = new Piece.Requirement[]
            {
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat1[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat1[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat1[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat2[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat2[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat2[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat3[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat3[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat3[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat4[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat4[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat4[2]), m_recover = true }
            };

            // This is reached only if every lookup and parse above succeeded. Every builder in
            // this file passes true as the third argument.
            Helper.AddRecipe(objectDB, SRecipe, true);
        }

        /// <summary>
        /// Same shape as BlackMetalBow, using the _boneBow prefab and the _boneBow settings. All
        /// four material entries need the name:base:perLevel form.
        /// </summary>
        private static void BoneBow()
        {
            Recipe SRecipe = ScriptableObject.CreateInstance<Recipe>();
            SRecipe.name = "Recipe_BBP_BoneBow";
            SRecipe.m_item = PrefabSetup._boneBow.GetComponent<ItemDrop>();
            SRecipe.m_amount = 1;
            SRecipe.m_enabled = ConfigSetup._boneBowEnable.Value;
            SRecipe.m_qualityResultAmountMultiplier = 1f;
            // The station lookup comes before the material parsing, so a wrong station name fails
            // here even when the material entries are valid.
            SRecipe.m_craftingStation = zNetScene.GetPrefab(ConfigSetup._boneBowCraftingStation.Value.Trim()).GetComponent<CraftingStation>();
            SRecipe.m_repairStation = SRecipe.m_craftingStation;
            SRecipe.m_minStationLevel = 1;
            SRecipe.m_requireOnlyOneIngredient = false;
            string[] mat1 = ConfigSetup._boneBowMat1.Value.Split(':', ' ');
            string[] mat2 = ConfigSetup._boneBowMat2.Value.Split(':', ' ');
            string[] mat3 = ConfigSetup._boneBowMat3.Value.Split(':', ' ');
            string[] mat4 = ConfigSetup._boneBowMat4.Value.Split(':', ' ');
            SRecipe.m_resources = new Piece.Requirement[]
            {
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat1[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat1[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat1[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat2[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat2[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat2[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat3[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat3[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat3[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat4[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat4[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat4[2]), m_recover = true }
            };

            // The recipe is added regardless of the _boneBowEnable value, which is stored only on
            // m_enabled.
            Helper.AddRecipe(objectDB, SRecipe, true);
        }

        /// <summary>
        /// Same pattern as the other bows, using the _elvenBow prefab and settings.
        /// </summary>
        private static void ElvenBow()
        {
            Recipe SRecipe = ScriptableObject.CreateInstance<Recipe>();
            SRecipe.name = "Recipe_BBP_ElvenBow";
            SRecipe.m_item = PrefabSetup._elvenBow.GetComponent<ItemDrop>();
            SRecipe.m_amount = 1;
            SRecipe.m_enabled = ConfigSetup._elvenBowEnable.Value;
            SRecipe.m_qualityResultAmountMultiplier = 1f;
            // The trimmed station name must match a ZNetScene prefab that has a CraftingStation
            // component; the same component is then reused as the repair station.
            SRecipe.m_craftingStation = zNetScene.GetPrefab(ConfigSetup._elvenBowCraftingStation.Value.Trim()).GetComponent<CraftingStation>();
            SRecipe.m_repairStation = SRecipe.m_craftingStation;
            SRecipe.m_minStationLevel = 1;
            SRecipe.m_requireOnlyOneIngredient = false;
            // These four material settings are parsed even when the bow is disabled, so a
            // malformed one still ends Init here.
            string[] mat1 = ConfigSetup._elvenBowMat1.Value.Split(':', ' ');
            string[] mat2 = ConfigSetup._elvenBowMat2.Value.Split(':', ' ');
            string[] mat3 = ConfigSetup._elvenBowMat3.Value.Split(':', ' ');
            string[] mat4 = ConfigSetup._elvenBowMat4.Value.Split(':', ' ');
            SRecipe.m_resources = new Piece.Requirement[]
            {
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat1[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat1[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat1[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat2[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat2[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat2[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat3[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat3[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat3[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat4[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat4[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat4[2]), m_recover = true }
            };

            // Recipes added before this point remain registered even if a later builder throws.
            Helper.AddRecipe(objectDB, SRecipe, true);
        }

        /// <summary>
        /// Same pattern as the other bows, using the _seekerBow prefab and settings.
        /// </summary>
        private static void SeekerBow()
        {
            Recipe SRecipe = ScriptableObject.CreateInstance<Recipe>();
            SRecipe.name = "Recipe_BBP_SeekerBow";
            SRecipe.m_item = PrefabSetup._seekerBow.GetComponent<ItemDrop>();
            SRecipe.m_amount = 1;
            SRecipe.m_enabled = ConfigSetup._seekerBowEnable.Value;
            SRecipe.m_qualityResultAmountMultiplier = 1f;
            // Because this recipe uses the same station component for crafting and repair, a
            // missing station prefab affects both at once.
            SRecipe.m_craftingStation = zNetScene.GetPrefab(ConfigSetup._seekerBowCraftingStation.Value.Trim()).GetComponent<CraftingStation>();
            SRecipe.m_repairStation = SRecipe.m_craftingStation;
            SRecipe.m_minStationLevel = 1;
            SRecipe.m_requireOnlyOneIngredient = false;
            // Material strings are not trimmed, so a leading space produces an empty name at [0]
            // and shifts no numbers, while an extra space between fields shifts them and breaks
            // int.Parse.
            string[] mat1 = ConfigSetup._seekerBowMat1.Value.Split(':', ' ');
            string[] mat2 = ConfigSetup._seekerBowMat2.Value.Split(':', ' ');
            string[] mat3 = ConfigSetup._seekerBowMat3.Value.Split(':', ' ');
            string[] mat4 = ConfigSetup._seekerBowMat4.Value.Split(':', ' ');
            SRecipe.m_resources = new Piece.Requirement[]
            {
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat1[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat1[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat1[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat2[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat2[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat2[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat3[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat3[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat3[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat4[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat4[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat4[2]), m_recover = true }
            };

            // When this builder throws, SilverBow, the last builder Init calls, is also skipped.
            Helper.AddRecipe(objectDB, SRecipe, true);
        }

        /// <summary>
        /// Last builder that Init calls, following the same pattern as the other bows with the
        /// _silverBow prefab and settings.
        /// </summary>
        private static void SilverBow()
        {
            Recipe SRecipe = ScriptableObject.CreateInstance<Recipe>();
            SRecipe.name = "Recipe_BBP_SilverBow";
            SRecipe.m_item = PrefabSetup._silverBow.GetComponent<ItemDrop>();
            SRecipe.m_amount = 1;
            SRecipe.m_enabled = ConfigSetup._silverBowEnable.Value;
            SRecipe.m_qualityResultAmountMultiplier = 1f;
            // A station name with padding such as " StationName " still resolves, because only the
            // outer spaces are removed by Trim.
            SRecipe.m_craftingStation = zNetScene.GetPrefab(ConfigSetup._silverBowCraftingStation.Value.Trim()).GetComponent<CraftingStation>();
            SRecipe.m_repairStation = SRecipe.m_craftingStation;
            SRecipe.m_minStationLevel = 1;
            SRecipe.m_requireOnlyOneIngredient = false;
            // Each of the four entries needs three parts. For example, "ItemName:10:5" yields a
            // base of 10 and a per-level amount of 5.
            string[] mat1 = ConfigSetup._silverBowMat1.Value.Split(':', ' ');
            string[] mat2 = ConfigSetup._silverBowMat2.Value.Split(':', ' ');
            string[] mat3 = ConfigSetup._silverBowMat3.Value.Split(':', ' ');
            string[] mat4 = ConfigSetup._silverBowMat4.Value.Split(':', ' ');
            SRecipe.m_resources = new Piece.Requirement[]
            {
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat1[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat1[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat1[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat2[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat2[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat2[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat3[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat3[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat3[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat4[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat4[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat4[2]), m_recover = true }
            };

            // A failure anywhere in this method means no silver bow recipe is added; every earlier
            // recipe stays registered.
            Helper.AddRecipe(objectDB, SRecipe, true);
        }

        /// <summary>
        /// Ammunition pattern, also used by the exploding arrows and bolts: the craft amount comes
        /// from config, there is no repair station, and the four materials carry base amounts only.
        /// </summary>
        private static void BoltBronze()
        {
            Recipe SRecipe = ScriptableObject.CreateInstance<Recipe>();
            SRecipe.name = "Recipe_BBP_BoltBronze";
            SRecipe.m_item = PrefabSetup._boltBronze.GetComponent<ItemDrop>();
            // Unlike the weapons, which produce 1, the number produced per craft is read from
            // _boltBronzeCraftAmount. A setting of 20 makes one craft yield 20.
            SRecipe.m_amount = ConfigSetup._boltBronzeCraftAmount.Value;
            SRecipe.m_enabled = ConfigSetup._boltBronzeEnable.Value;
            SRecipe.m_qualityResultAmountMultiplier = 1f;
            SRecipe.m_craftingStation = zNetScene.GetPrefab(ConfigSetup._boltBronzeCraftingStation.Value.Trim()).GetComponent<CraftingStation>();
            // Ammunition gets no repair station, while every weapon builder reuses its crafting
            // station.
            SRecipe.m_repairStation = null;
            SRecipe.m_minStationLevel = 1;
            SRecipe.m_requireOnlyOneIngredient = false;
            // The entries are split the same way as for the bows, but only parts [0] and [1] are
            // read. "ItemName:5" is enough, and the trailing 2 in "ItemName:5:2" is ignored.
            string[] mat1 = ConfigSetup._boltBronzeMat1.Value.Split(':', ' ');
            string[] mat2 = ConfigSetup._boltBronzeMat2.Value.Split(':', ' ');
            string[] mat3 = ConfigSetup._boltBronzeMat3.Value.Split(':', ' ');
            string[] mat4 = ConfigSetup._boltBronzeMat4.Value.Split(':', ' ');
            // The per-level amount is a constant 0 instead of a parsed value, so a missing third
            // field never throws here. Parse errors in [1] and failed name lookups still do.
            SRecipe.m_resources = new Piece.Requirement[]
            {
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat1[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat1[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat2[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat2[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat3[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat3[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat4[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat4[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true }
            };

            // Being the first builder Init calls, a failure here prevents every other recipe in
            // this file from being added.
            Helper.AddRecipe(objectDB, SRecipe, true);
        }

        /// <summary>
        /// Ammunition recipe with three materials instead of four. It reads only _boltFlintMat1 to
        /// _boltFlintMat3.
        /// </summary>
        private static void BoltFlint()
        {
            Recipe SRecipe = ScriptableObject.CreateInstance<Recipe>();
            SRecipe.name = "Recipe_BBP_BoltFlint";
            SRecipe.m_item = PrefabSetup._boltFlint.GetComponent<ItemDrop>();
            SRecipe.m_amount = ConfigSetup._boltFlintCraftAmount.Value;
            SRecipe.m_enabled = ConfigSetup._boltFlintEnable.Value;
            SRecipe.m_qualityResultAmountMultiplier = 1f;
            // The station is still looked up by name through ZNetScene, like the other ammunition
            // except BoltWood.
            SRecipe.m_craftingStation = zNetScene.GetPrefab(ConfigSetup._boltFlintCraftingStation.Value.Trim()).GetComponent<CraftingStation>();
            SRecipe.m_repairStation = null;
            SRecipe.m_minStationLevel = 1;
            SRecipe.m_requireOnlyOneIngredient = false;
            string[] mat1 = ConfigSetup._boltFlintMat1.Value.Split(':', ' ');
            string[] mat2 = ConfigSetup._boltFlintMat2.Value.Split(':', ' ');
            string[] mat3 = ConfigSetup._boltFlintMat3.Value.Split(':', ' ');
            // The array length of three matches the three settings read above; there is no fourth
            // requirement for this recipe.
            SRecipe.m_resources = new Piece.Requirement[]
            {
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat1[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat1[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat2[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat2[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat3[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat3[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true }
            };

            Helper.AddRecipe(objectDB, SRecipe, true);
        }

        /// <summary>
        /// The simplest recipe: a single material and no crafting or repair station, so nothing is
        /// looked up in ZNetScene.
        /// </summary>
        private static void BoltWood()
        {
            Recipe SRecipe = ScriptableObject.CreateInstance<Recipe>();
            SRecipe.name = "Recipe_BBP_BoltWood";
            SRecipe.m_item = PrefabSetup._boltWood.GetComponent<ItemDrop>();
            SRecipe.m_amount = ConfigSetup._boltWoodCraftAmount.Value;
            SRecipe.m_enabled = ConfigSetup._boltWoodEnable.Value;
            SRecipe.m_qualityResultAmountMultiplier = 1f;
            // No station setting exists for this recipe; m_craftingStation is set to null
            // directly.
            SRecipe.m_craftingStation = null;
            SRecipe.m_repairStation = null;
            SRecipe.m_minStationLevel = 1;
            SRecipe.m_requireOnlyOneIngredient = false;
            // Reads a single setting named _boltWoodMat, without a number suffix. Only the name at
            // [0] and the amount at [1] are used, so "ItemName:8" costs 8 of that item per craft.
            string[] mat1 = ConfigSetup._boltWoodMat.Value.Split(':', ' ');
            SRecipe.m_resources = new Piece.Requirement[]
            {
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat1[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat1[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true }
            };

            // This builder can fail only on the PrefabSetup field, the one material lookup, or the
            // one int.Parse.
            Helper.AddRecipe(objectDB, SRecipe, true);
        }

        /// <summary>
        /// Same ammunition pattern as BoltBronze, using the _explodingArrowFire prefab and settings
        /// with four materials.
        /// </summary>
        private static void ExplodingArrowFire()
        {
            Recipe SRecipe = ScriptableObject.CreateInstance<Recipe>();
            SRecipe.name = "Recipe_BBP_ExplodingArrowFire";
            SRecipe.m_item = PrefabSetup._explodingArrowFire.GetComponent<ItemDrop>();
            // The configured craft amount is stored as is; nothing here checks for zero or
            // negative values.
            SRecipe.m_amount = ConfigSetup._explodingArrowFireCraftAmount.Value;
            SRecipe.m_enabled = ConfigSetup._explodingArrowFireEnable.Value;
            SRecipe.m_qualityResultAmountMultiplier = 1f;
            SRecipe.m_craftingStation = zNetScene.GetPrefab(ConfigSetup._explodingArrowFireCraftingStation.Value.Trim()).GetComponent<CraftingStation>();
            SRecipe.m_repairStation = null;
            SRecipe.m_minStationLevel = 1;
            SRecipe.m_requireOnlyOneIngredient = false;
            // Each entry needs at least name and amount, as in "ItemName:3"; extra parts are
            // ignored.
            string[] mat1 = ConfigSetup._explodingArrowFireMat1.Value.Split(':', ' ');
            string[] mat2 = ConfigSetup._explodingArrowFireMat2.Value.Split(':', ' ');
            string[] mat3 = ConfigSetup._explodingArrowFireMat3.Value.Split(':', ' ');
            string[] mat4 = ConfigSetup._explodingArrowFireMat4.Value.Split(':', ' ');
            // Every requirement has m_amountPerLevel 0 and m_recover true.
            SRecipe.m_resources = new Piece.Requirement[]
            {
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat1[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat1[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat2[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat2[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat3[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat3[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat4[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat4[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true }
            };

            Helper.AddRecipe(objectDB, SRecipe, true);
        }

        /// <summary>
        /// Same ammunition pattern, using the _explodingArrowFrost prefab and settings.
        /// </summary>
        private static void ExplodingArrowFrost()
        {
            Recipe SRecipe = ScriptableObject.CreateInstance<Recipe>();
            SRecipe.name = "Recipe_BBP_ExplodingArrowFrost";
            SRecipe.m_item = PrefabSetup._explodingArrowFrost.GetComponent<ItemDrop>();
            SRecipe.m_amount = ConfigSetup._explodingArrowFrostCraftAmount.Value;
            SRecipe.m_enabled = ConfigSetup._explodingArrowFrostEnable.Value;
            SRecipe.m_qualityResultAmountMultiplier = 1f;
            // The station comes from its own config entry, so each ammunition type can name a
            // different station.
            SRecipe.m_craftingStation = zNetScene.GetPrefab(ConfigSetup._explodingArrowFrostCraftingStation.Value.Trim()).GetComponent<CraftingStation>();
            SRecipe.m_repairStation = null;
            SRecipe.m_minStationLevel = 1;
            SRecipe.m_requireOnlyOneIngredient = false;
            // Four entries are read regardless of _explodingArrowFrostEnable, so a disabled recipe
            // with a bad entry still stops Init.
            string[] mat1 = ConfigSetup._explodingArrowFrostMat1.Value.Split(':', ' ');
            string[] mat2 = ConfigSetup._explodingArrowFrostMat2.Value.Split(':', ' ');
            string[] mat3 = ConfigSetup._explodingArrowFrostMat3.Value.Split(':', ' ');
            string[] mat4 = ConfigSetup._explodingArrowFrostMat4.Value.Split(':', ' ');
            SRecipe.m_resources = new Piece.Requirement[]
            {
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat1[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat1[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat2[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat2[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat3[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat3[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat4[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat4[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true }
            };

            Helper.AddRecipe(objectDB, SRecipe, true);
        }

        /// <summary>
        /// Same ammunition pattern, using the _explodingArrowPoison prefab and settings; this is
        /// the last arrow builder before the bolts.
        /// </summary>
        private static void ExplodingArrowPoison()
        {
            Recipe SRecipe = ScriptableObject.CreateInstance<Recipe>();
            SRecipe.name = "Recipe_BBP_ExplodingArrowPoison";
            SRecipe.m_item = PrefabSetup._explodingArrowPoison.GetComponent<ItemDrop>();
            SRecipe.m_amount = ConfigSetup._explodingArrowPoisonCraftAmount.Value;
            SRecipe.m_enabled = ConfigSetup._explodingArrowPoisonEnable.Value;
            SRecipe.m_qualityResultAmountMultiplier = 1f;
            // If this station lookup returns null, the exploding bolts, crossbows and bows that
            // Init calls afterwards are never built.
            SRecipe.m_craftingStation = zNetScene.GetPrefab(ConfigSetup._explodingArrowPoisonCraftingStation.Value.Trim()).GetComponent<CraftingStation>();
            SRecipe.m_repairStation = null;
            SRecipe.m_minStationLevel = 1;
            SRecipe.m_requireOnlyOneIngredient = false;
            // Only [0] and [1] of each split entry are used, for the material name and base
            // amount.
            string[] mat1 = ConfigSetup._explodingArrowPoisonMat1.Value.Split(':', ' ');
            string[] mat2 = ConfigSetup._explodingArrowPoisonMat2.Value.Split(':', ' ');
            string[] mat3 = ConfigSetup._explodingArrowPoisonMat3.Value.Split(':', ' ');
            string[] mat4 = ConfigSetup._explodingArrowPoisonMat4.Value.Split(':', ' ');
            SRecipe.m_resources = new Piece.Requirement[]
            {
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat1[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat1[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat2[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat2[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat3[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat3[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat4[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat4[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true }
            };

            Helper.AddRecipe(objectDB, SRecipe, true);
        }

        /// <summary>
        /// Same ammunition pattern as the exploding arrows, using the _explodingBoltFire prefab and
        /// settings.
        /// </summary>
        private static void ExplodingBoltFire()
        {
            Recipe SRecipe = ScriptableObject.CreateInstance<Recipe>();
            SRecipe.name = "Recipe_BBP_ExplodingBoltFire";
            SRecipe.m_item = PrefabSetup._explodingBoltFire.GetComponent<ItemDrop>();
            // A craft amount of 10 would make each craft produce 10 of this bolt.
            SRecipe.m_amount = ConfigSetup._explodingBoltFireCraftAmount.Value;
            SRecipe.m_enabled = ConfigSetup._explodingBoltFireEnable.Value;
            SRecipe.m_qualityResultAmountMultiplier = 1f;
            SRecipe.m_craftingStation = zNetScene.GetPrefab(ConfigSetup._explodingBoltFireCraftingStation.Value.Trim()).GetComponent<CraftingStation>();
            SRecipe.m_repairStation = null;
            SRecipe.m_minStationLevel = 1;
            SRecipe.m_requireOnlyOneIngredient = false;
            // Four material settings are required; a fifth would need both a new setting and a new
            // requirement entry.
            string[] mat1 = ConfigSetup._explodingBoltFireMat1.Value.Split(':', ' ');
            string[] mat2 = ConfigSetup._explodingBoltFireMat2.Value.Split(':', ' ');
            string[] mat3 = ConfigSetup._explodingBoltFireMat3.Value.Split(':', ' ');
            string[] mat4 = ConfigSetup._explodingBoltFireMat4.Value.Split(':', ' ');
            SRecipe.m_resources = new Piece.Requirement[]
            {
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat1[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat1[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat2[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat2[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat3[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat3[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat4[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat4[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true }
            };

            Helper.AddRecipe(objectDB, SRecipe, true);
        }

        /// <summary>
        /// Same ammunition pattern, using the _explodingBoltFrost prefab and settings.
        /// </summary>
        private static void ExplodingBoltFrost()
        {
            Recipe SRecipe = ScriptableObject.CreateInstance<Recipe>();
            SRecipe.name = "Recipe_BBP_ExplodingBoltFrost";
            SRecipe.m_item = PrefabSetup._explodingBoltFrost.GetComponent<ItemDrop>();
            SRecipe.m_amount = ConfigSetup._explodingBoltFrostCraftAmount.Value;
            SRecipe.m_enabled = ConfigSetup._explodingBoltFrostEnable.Value;
            SRecipe.m_qualityResultAmountMultiplier = 1f;
            // The station name is trimmed before lookup, matching every other station lookup in
            // this file.
            SRecipe.m_craftingStation = zNetScene.GetPrefab(ConfigSetup._explodingBoltFrostCraftingStation.Value.Trim()).GetComponent<CraftingStation>();
            SRecipe.m_repairStation = null;
            SRecipe.m_minStationLevel = 1;
            SRecipe.m_requireOnlyOneIngredient = false;
            string[] mat1 = ConfigSetup._explodingBoltFrostMat1.Value.Split(':', ' ');
            string[] mat2 = ConfigSetup._explodingBoltFrostMat2.Value.Split(':', ' ');
            string[] mat3 = ConfigSetup._explodingBoltFrostMat3.Value.Split(':', ' ');
            string[] mat4 = ConfigSetup._explodingBoltFrostMat4.Value.Split(':', ' ');
            // All four requirements resolve their item through ObjectDB by the exact text at [0],
            // because that text is never trimmed.
            SRecipe.m_resources = new Piece.Requirement[]
            {
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat1[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat1[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat2[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat2[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat3[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat3[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat4[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat4[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true }
            };

            Helper.AddRecipe(objectDB, SRecipe, true);
        }

        /// <summary>
        /// Same ammunition pattern, using the _explodingBoltPoison prefab and settings; it is the
        /// last ammunition builder Init calls.
        /// </summary>
        private static void ExplodingBoltPoison()
        {
            Recipe SRecipe = ScriptableObject.CreateInstance<Recipe>();
            SRecipe.name = "Recipe_BBP_ExplodingBoltPoison";
            SRecipe.m_item = PrefabSetup._explodingBoltPoison.GetComponent<ItemDrop>();
            SRecipe.m_amount = ConfigSetup._explodingBoltPoisonCraftAmount.Value;
            SRecipe.m_enabled = ConfigSetup._explodingBoltPoisonEnable.Value;
            SRecipe.m_qualityResultAmountMultiplier = 1f;
            // This is the last station lookup before Init moves on to the crossbows.
            SRecipe.m_craftingStation = zNetScene.GetPrefab(ConfigSetup._explodingBoltPoisonCraftingStation.Value.Trim()).GetComponent<CraftingStation>();
            SRecipe.m_repairStation = null;
            SRecipe.m_minStationLevel = 1;
            SRecipe.m_requireOnlyOneIngredient = false;
            string[] mat1 = ConfigSetup._explodingBoltPoisonMat1.Value.Split(':', ' ');
            string[] mat2 = ConfigSetup._explodingBoltPoisonMat2.Value.Split(':', ' ');
            string[] mat3 = ConfigSetup._explodingBoltPoisonMat3.Value.Split(':', ' ');
            string[] mat4 = ConfigSetup._explodingBoltPoisonMat4.Value.Split(':', ' ');
            // Base amounts only: the per-level amount stays 0 and the one-ingredient extra stays
            // 0.
            SRecipe.m_resources = new Piece.Requirement[]
            {
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat1[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat1[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat2[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat2[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat3[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat3[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat4[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat4[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = 0, m_recover = true }
            };

            Helper.AddRecipe(objectDB, SRecipe, true);
        }

        /// <summary>
        /// Same pattern as BlackMetalBow, using the _crossbowBlackMetal prefab and settings: one
        /// item per craft, crafted and repaired at the same station, and four three-part material
        /// entries.
        /// </summary>
        private static void CrossbowBlackMetal()
        {
            Recipe SRecipe = ScriptableObject.CreateInstance<Recipe>();
            SRecipe.name = "Recipe_BBP_CrossbowBlackMetal";
            SRecipe.m_item = PrefabSetup._crossbowBlackMetal.GetComponent<ItemDrop>();
            SRecipe.m_amount = 1;
            SRecipe.m_enabled = ConfigSetup._crossbowBlackMetalEnable.Value;
            SRecipe.m_qualityResultAmountMultiplier = 1f;
            // The same CraftingStation component is assigned to both m_craftingStation and
            // m_repairStation.
            SRecipe.m_craftingStation = zNetScene.GetPrefab(ConfigSetup._crossbowBlackMetalCraftingStation.Value.Trim()).GetComponent<CraftingStation>();
            SRecipe.m_repairStation = SRecipe.m_craftingStation;
            SRecipe.m_minStationLevel = 1;
            SRecipe.m_requireOnlyOneIngredient = false;
            // Unlike the ammunition entries, these need a third numeric part. "ItemName:6:3" gives
            // a base of 6 and a per-level amount of 3.
            string[] mat1 = ConfigSetup._crossbowBlackMetalMat1.Value.Split(':', ' ');
            string[] mat2 = ConfigSetup._crossbowBlackMetalMat2.Value.Split(':', ' ');
            string[] mat3 = ConfigSetup._crossbowBlackMetalMat3.Value.Split(':', ' ');
            string[] mat4 = ConfigSetup._crossbowBlackMetalMat4.Value.Split(':', ' ');
            SRecipe.m_resources = new Piece.Requirement[]
            {
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat1[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat1[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat1[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat2[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat2[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat2[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat3[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat3[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat3[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat4[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat4[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat4[2]), m_recover = true }
            };

            // Init calls this first among the weapon builders.
            Helper.AddRecipe(objectDB, SRecipe, true);
        }

        /// <summary>
        /// Same weapon pattern, using the _crossbowBronze prefab and settings.
        /// </summary>
        private static void CrossbowBronze()
        {
            Recipe SRecipe = ScriptableObject.CreateInstance<Recipe>();
            SRecipe.name = "Recipe_BBP_CrossbowBronze";
            SRecipe.m_item = PrefabSetup._crossbowBronze.GetComponent<ItemDrop>();
            SRecipe.m_amount = 1;
            SRecipe.m_enabled = ConfigSetup._crossbowBronzeEnable.Value;
            SRecipe.m_qualityResultAmountMultiplier = 1f;
            // A station prefab without a CraftingStation component makes GetComponent return null,
            // which would leave both stations unset rather than throwing here.
            SRecipe.m_craftingStation = zNetScene.GetPrefab(ConfigSetup._crossbowBronzeCraftingStation.Value.Trim()).GetComponent<CraftingStation>();
            SRecipe.m_repairStation = SRecipe.m_craftingStation;
            SRecipe.m_minStationLevel = 1;
            SRecipe.m_requireOnlyOneIngredient = false;
            // Every entry must parse at [1] and [2]; an entry with only two parts, valid for
            // ammunition, throws here.
            string[] mat1 = ConfigSetup._crossbowBronzeMat1.Value.Split(':', ' ');
            string[] mat2 = ConfigSetup._crossbowBronzeMat2.Value.Split(':', ' ');
            string[] mat3 = ConfigSetup._crossbowBronzeMat3.Value.Split(':', ' ');
            string[] mat4 = ConfigSetup._crossbowBronzeMat4.Value.Split(':', ' ');
            SRecipe.m_resources = new Piece.Requirement[]
            {
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat1[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat1[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat1[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat2[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat2[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat2[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat3[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat3[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat3[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat4[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat4[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat4[2]), m_recover = true }
            };

            Helper.AddRecipe(objectDB, SRecipe, true);
        }

        /// <summary>
        /// Same weapon pattern, using the _crossbowFlint prefab and settings.
        /// </summary>
        private static void CrossbowFlint()
        {
            Recipe SRecipe = ScriptableObject.CreateInstance<Recipe>();
            SRecipe.name = "Recipe_BBP_CrossbowFlint";
            SRecipe.m_item = PrefabSetup._crossbowFlint.GetComponent<ItemDrop>();
            SRecipe.m_amount = 1;
            SRecipe.m_enabled = ConfigSetup._crossbowFlintEnable.Value;
            SRecipe.m_qualityResultAmountMultiplier = 1f;
            // The repair station follows this lookup, so repairs happen wherever the configured
            // crafting station is.
            SRecipe.m_craftingStation = zNetScene.GetPrefab(ConfigSetup._crossbowFlintCraftingStation.Value.Trim()).GetComponent<CraftingStation>();
            SRecipe.m_repairStation = SRecipe.m_craftingStation;
            SRecipe.m_minStationLevel = 1;
            SRecipe.m_requireOnlyOneIngredient = false;
            // Both numeric parts are read with int.Parse, which also accepts a leading sign, so
            // "-1" would parse rather than throw.
            string[] mat1 = ConfigSetup._crossbowFlintMat1.Value.Split(':', ' ');
            string[] mat2 = ConfigSetup._crossbowFlintMat2.Value.Split(':', ' ');
            string[] mat3 = ConfigSetup._crossbowFlintMat3.Value.Split(':', ' ');
            string[] mat4 = ConfigSetup._crossbowFlintMat4.Value.Split(':', ' ');
            SRecipe.m_resources = new Piece.Requirement[]
            {
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat1[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat1[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat1[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat2[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat2[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat2[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat3[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat3[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat3[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat4[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat4[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat4[2]), m_recover = true }
            };

            Helper.AddRecipe(objectDB, SRecipe, true);
        }

        /// <summary>
        /// Same weapon pattern, using the _crossbowIron prefab and settings.
        /// </summary>
        private static void CrossbowIron()
        {
            Recipe SRecipe = ScriptableObject.CreateInstance<Recipe>();
            SRecipe.name = "Recipe_BBP_CrossbowIron";
            SRecipe.m_item = PrefabSetup._crossbowIron.GetComponent<ItemDrop>();
            SRecipe.m_amount = 1;
            SRecipe.m_enabled = ConfigSetup._crossbowIronEnable.Value;
            SRecipe.m_qualityResultAmountMultiplier = 1f;
            // The station comes from _crossbowIronCraftingStation; each crossbow has its own
            // station setting.
            SRecipe.m_craftingStation = zNetScene.GetPrefab(ConfigSetup._crossbowIronCraftingStation.Value.Trim()).GetComponent<CraftingStation>();
            SRecipe.m_repairStation = SRecipe.m_craftingStation;
            SRecipe.m_minStationLevel = 1;
            SRecipe.m_requireOnlyOneIngredient = false;
            // The four entries map in order onto the four requirements below, with mat1 becoming
            // the first requirement.
            string[] mat1 = ConfigSetup._crossbowIronMat1.Value.Split(':', ' ');
            string[] mat2 = ConfigSetup._crossbowIronMat2.Value.Split(':', ' ');
            string[] mat3 = ConfigSetup._crossbowIronMat3.Value.Split(':', ' ');
            string[] mat4 = ConfigSetup._crossbowIronMat4.Value.Split(':', ' ');
            SRecipe.m_resources = new Piece.Requirement[]
            {
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat1[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat1[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat1[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat2[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat2[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat2[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat3[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat3[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat3[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat4[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat4[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat4[2]), m_recover = true }
            };

            Helper.AddRecipe(objectDB, SRecipe, true);
        }

        /// <summary>
        /// Same weapon pattern, using the _crossbowSilver prefab and settings; it is the last
        /// crossbow builder before Init turns to the bows.
        /// </summary>
        private static void CrossbowSilver()
        {
            Recipe SRecipe = ScriptableObject.CreateInstance<Recipe>();
            SRecipe.name = "Recipe_BBP_CrossbowSilver";
            SRecipe.m_item = PrefabSetup._crossbowSilver.GetComponent<ItemDrop>();
            SRecipe.m_amount = 1;
            SRecipe.m_enabled = ConfigSetup._crossbowSilverEnable.Value;
            SRecipe.m_qualityResultAmountMultiplier = 1f;
            // If this lookup throws, none of the bow recipes that Init calls afterwards are added.
            SRecipe.m_craftingStation = zNetScene.GetPrefab(ConfigSetup._crossbowSilverCraftingStation.Value.Trim()).GetComponent<CraftingStation>();
            SRecipe.m_repairStation = SRecipe.m_craftingStation;
            SRecipe.m_minStationLevel = 1;
            SRecipe.m_requireOnlyOneIngredient = false;
            // Each entry needs name, base amount and per-level amount, as in "ItemName:4:2".
            string[] mat1 = ConfigSetup._crossbowSilverMat1.Value.Split(':', ' ');
            string[] mat2 = ConfigSetup._crossbowSilverMat2.Value.Split(':', ' ');
            string[] mat3 = ConfigSetup._crossbowSilverMat3.Value.Split(':', ' ');
            string[] mat4 = ConfigSetup._crossbowSilverMat4.Value.Split(':', ' ');
            SRecipe.m_resources = new Piece.Requirement[]
            {
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat1[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat1[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat1[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat2[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat2[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat2[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat3[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat3[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat3[2]), m_recover = true },
                new Piece.Requirement { m_resItem = objectDB.GetItemPrefab(mat4[0]).GetComponent<ItemDrop>(), m_amount = int.Parse(mat4[1]), m_extraAmountOnlyOneIngredient = 0, m_amountPerLevel = int.Parse(mat4[2]), m_recover = true }
            };

            // After this call, Init continues with BlackMetalBow.
            Helper.AddRecipe(objectDB, SRecipe, true);
        }

    }
}
