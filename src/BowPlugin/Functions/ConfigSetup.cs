/*
 * Declares the plugin's settings for bolts, exploding arrows and bolts, crossbows and bows. Each
 * setting is bound through Plugin._Instance.config, and the resulting BepInEx ConfigEntry handles
 * are exposed as public static fields. Init is the single entry point and calls one private method
 * per item. Each method builds a section name by localizing and trimming an item token. It then
 * binds a recipe switch, usually a crafting station, material strings and, for weapons, float
 * stats bounded by AcceptableValueRange. Every field stays null until Init has run, so reading a
 * field's Value before that throws a null reference exception.
 */
using BepInEx.Configuration;
using BowPlugin.Utils;

namespace BowPlugin.Functions
{
    /// <summary>
    /// Holds only static state. Each field is assigned by its item's method every time Init runs,
    /// and nothing in this class reads the bound values back, so interpreting them is left to the
    /// code that reads these fields.
    /// </summary>
    public static class ConfigSetup
    {
        /// <summary>
        /// Bronze bolt group: a recipe switch, a craft amount, a station name and four material
        /// strings in the two-part form from _arrowMatDesc. For example, the default "Bronze:5" is
        /// item Bronze with amount 5.
        /// </summary>
        public static ConfigEntry<bool> _boltBronzeEnable;
        public static ConfigEntry<int> _boltBronzeCraftAmount;
        public static ConfigEntry<string> _boltBronzeCraftingStation;
        public static ConfigEntry<string> _boltBronzeMat1;
        public static ConfigEntry<string> _boltBronzeMat2;
        public static ConfigEntry<string> _boltBronzeMat3;
        public static ConfigEntry<string> _boltBronzeMat4;

        /// <summary>
        /// Flint bolt group: the same shape as the bronze group but with only three material slots,
        /// so there is no Mat4 field to read.
        /// </summary>
        public static ConfigEntry<bool> _boltFlintEnable;
        public static ConfigEntry<int> _boltFlintCraftAmount;
        public static ConfigEntry<string> _boltFlintCraftingStation;
        public static ConfigEntry<string> _boltFlintMat1;
        public static ConfigEntry<string> _boltFlintMat2;
        public static ConfigEntry<string> _boltFlintMat3;

        /// <summary>
        /// Wood bolt group: one material field and no crafting station entry. BoltWood binds
        /// nothing else for this item.
        /// </summary>
        public static ConfigEntry<bool> _boltWoodEnable;
        public static ConfigEntry<int> _boltWoodCraftAmount;
        public static ConfigEntry<string> _boltWoodCraftingStation;
        public static ConfigEntry<string> _boltWoodMat;

        /// <summary>
        /// Exploding fire arrow group: a switch, a craft amount, a station and four two-part
        /// material strings, in the same layout as the bronze bolt group.
        /// </summary>
        public static ConfigEntry<bool> _explodingArrowFireEnable;
        public static ConfigEntry<int> _explodingArrowFireCraftAmount;
        public static ConfigEntry<string> _explodingArrowFireCraftingStation;
        public static ConfigEntry<string> _explodingArrowFireMat1;
        public static ConfigEntry<string> _explodingArrowFireMat2;
        public static ConfigEntry<string> _explodingArrowFireMat3;
        public static ConfigEntry<string> _explodingArrowFireMat4;

        /// <summary>
        /// Exploding frost arrow group. Its layout and defaults match the fire group except for the
        /// fourth material.
        /// </summary>
        public static ConfigEntry<bool> _explodingArrowFrostEnable;
        public static ConfigEntry<int> _explodingArrowFrostCraftAmount;
        public static ConfigEntry<string> _explodingArrowFrostCraftingStation;
        public static ConfigEntry<string> _explodingArrowFrostMat1;
        public static ConfigEntry<string> _explodingArrowFrostMat2;
        public static ConfigEntry<string> _explodingArrowFrostMat3;
        public static ConfigEntry<string> _explodingArrowFrostMat4;

        /// <summary>
        /// Exploding poison arrow group. Its layout and defaults match the fire group except for
        /// the fourth material.
        /// </summary>
        public static ConfigEntry<bool> _explodingArrowPoisonEnable;
        public static ConfigEntry<int> _explodingArrowPoisonCraftAmount;
        public static ConfigEntry<string> _explodingArrowPoisonCraftingStation;
        public static ConfigEntry<string> _explodingArrowPoisonMat1;
        public static ConfigEntry<string> _explodingArrowPoisonMat2;
        public static ConfigEntry<string> _explodingArrowPoisonMat3;
        public static ConfigEntry<string> _explodingArrowPoisonMat4;

        /// <summary>
        /// Exploding fire bolt group. Its defaults are identical to the exploding fire arrow group,
        /// and only the section token separates the two.
        /// </summary>
        public static ConfigEntry<bool> _explodingBoltFireEnable;
        public static ConfigEntry<int> _explodingBoltFireCraftAmount;
        public static ConfigEntry<string> _explodingBoltFireCraftingStation;
        public static ConfigEntry<string> _explodingBoltFireMat1;
        public static ConfigEntry<string> _explodingBoltFireMat2;
        public static ConfigEntry<string> _explodingBoltFireMat3;
        public static ConfigEntry<string> _explodingBoltFireMat4;

        /// <summary>
        /// Exploding frost bolt group, mirroring the exploding frost arrow defaults under its own
        /// section.
        /// </summary>
        public static ConfigEntry<bool> _explodingBoltFrostEnable;
        public static ConfigEntry<int> _explodingBoltFrostCraftAmount;
        public static ConfigEntry<string> _explodingBoltFrostCraftingStation;
        public static ConfigEntry<string> _explodingBoltFrostMat1;
        public static ConfigEntry<string> _explodingBoltFrostMat2;
        public static ConfigEntry<string> _explodingBoltFrostMat3;
        public static ConfigEntry<string> _explodingBoltFrostMat4;

        /// <summary>
        /// Exploding poison bolt group, mirroring the exploding poison arrow defaults under its own
        /// section.
        /// </summary>
        public static ConfigEntry<bool> _explodingBoltPoisonEnable;
        public static ConfigEntry<int> _explodingBoltPoisonCraftAmount;
        public static ConfigEntry<string> _explodingBoltPoisonCraftingStation;
        public static ConfigEntry<string> _explodingBoltPoisonMat1;
        public static ConfigEntry<string> _explodingBoltPoisonMat2;
        public static ConfigEntry<string> _explodingBoltPoisonMat3;
        public static ConfigEntry<string> _explodingBoltPoisonMat4;

        /// <summary>
        /// Crossbow groups carry two float stats, attack force and pierce damage, besides the
        /// recipe settings. Their materials use the three-part form from _matDesc, and they have no
        /// craft amount field.
        /// </summary>
        public static ConfigEntry<float> _crossbowBlackMetalPierceDamage;
        public static ConfigEntry<float> _crossbowBlackMetalAttackForce;
        public static ConfigEntry<bool> _crossbowBlackMetalEnable;
        public static ConfigEntry<string> _crossbowBlackMetalCraftingStation;
        public static ConfigEntry<string> _crossbowBlackMetalMat1;
        public static ConfigEntry<string> _crossbowBlackMetalMat2;
        public static ConfigEntry<string> _crossbowBlackMetalMat3;
        public static ConfigEntry<string> _crossbowBlackMetalMat4;

        /// <summary>
        /// Bronze crossbow group. Its stat ranges run from 1 to 50.
        /// </summary>
        public static ConfigEntry<float> _crossbowBronzePierceDamage;
        public static ConfigEntry<float> _crossbowBronzeAttackForce;
        public static ConfigEntry<bool> _crossbowBronzeEnable;
        public static ConfigEntry<string> _crossbowBronzeCraftingStation;
        public static ConfigEntry<string> _crossbowBronzeMat1;
        public static ConfigEntry<string> _crossbowBronzeMat2;
        public static ConfigEntry<string> _crossbowBronzeMat3;
        public static ConfigEntry<string> _crossbowBronzeMat4;

        /// <summary>
        /// Flint crossbow group, the lowest tier. Its stat ranges run from 1 to 30.
        /// </summary>
        public static ConfigEntry<float> _crossbowFlintPierceDamage;
        public static ConfigEntry<float> _crossbowFlintAttackForce;
        public static ConfigEntry<bool> _crossbowFlintEnable;
        public static ConfigEntry<string> _crossbowFlintCraftingStation;
        public static ConfigEntry<string> _crossbowFlintMat1;
        public static ConfigEntry<string> _crossbowFlintMat2;
        public static ConfigEntry<string> _crossbowFlintMat3;
        public static ConfigEntry<string> _crossbowFlintMat4;

        /// <summary>
        /// Iron crossbow group. Both stat ranges run from 1 to 100.
        /// </summary>
        public static ConfigEntry<float> _crossbowIronPierceDamage;
        public static ConfigEntry<float> _crossbowIronAttackForce;
        public static ConfigEntry<bool> _crossbowIronEnable;
        public static ConfigEntry<string> _crossbowIronCraftingStation;
        public static ConfigEntry<string> _crossbowIronMat1;
        public static ConfigEntry<string> _crossbowIronMat2;
        public static ConfigEntry<string> _crossbowIronMat3;
        public static ConfigEntry<string> _crossbowIronMat4;

        /// <summary>
        /// Silver crossbow group. Attack force and pierce damage have different upper bounds here,
        /// 150 and 120.
        /// </summary>
        public static ConfigEntry<float> _crossbowSilverPierceDamage;
        public static ConfigEntry<float> _crossbowSilverAttackForce;
        public static ConfigEntry<bool> _crossbowSilverEnable;
        public static ConfigEntry<string> _crossbowSilverCraftingStation;
        public static ConfigEntry<string> _crossbowSilverMat1;
        public static ConfigEntry<string> _crossbowSilverMat2;
        public static ConfigEntry<string> _crossbowSilverMat3;
        public static ConfigEntry<string> _crossbowSilverMat4;

        /// <summary>
        /// Black metal bow group: a switch, a station, four three-part material strings and two
        /// float stats.
        /// </summary>
        public static ConfigEntry<bool> _blackmetalBowEnable;
        public static ConfigEntry<string> _blackmetalBowCraftingStation;
        public static ConfigEntry<string> _blackmetalBowMat1;
        public static ConfigEntry<string> _blackmetalBowMat2;
        public static ConfigEntry<string> _blackmetalBowMat3;
        public static ConfigEntry<string> _blackmetalBowMat4;
        public static ConfigEntry<float> _blackmetalBowPierceDamage;
        public static ConfigEntry<float> _blackmetalBowAttackForce;

        /// <summary>
        /// Bone bow group: the same fields as the other bows, with both stat ranges capped at 50.
        /// </summary>
        public static ConfigEntry<bool> _boneBowEnable;
        public static ConfigEntry<string> _boneBowCraftingStation;
        public static ConfigEntry<string> _boneBowMat1;
        public static ConfigEntry<string> _boneBowMat2;
        public static ConfigEntry<string> _boneBowMat3;
        public static ConfigEntry<string> _boneBowMat4;
        public static ConfigEntry<float> _boneBowPierceDamage;
        public static ConfigEntry<float> _boneBowAttackForce;

        /// <summary>
        /// Elven bow group: it adds a lightning damage float on top of the usual two bow stats.
        /// </summary>
        public static ConfigEntry<bool> _elvenBowEnable;
        public static ConfigEntry<string> _elvenBowCraftingStation;
        public static ConfigEntry<string> _elvenBowMat1;
        public static ConfigEntry<string> _elvenBowMat2;
        public static ConfigEntry<string> _elvenBowMat3;
        public static ConfigEntry<string> _elvenBowMat4;
        public static ConfigEntry<float> _elvenBowPierceDamage;
        public static ConfigEntry<float> _elvenBowAttackForce;
        public static ConfigEntry<float> _elvenBowLightningDamage;

        /// <summary>
        /// Seeker bow group: it adds a fire damage float on top of the usual two bow stats.
        /// </summary>
        public static ConfigEntry<bool> _seekerBowEnable;
        public static ConfigEntry<string> _seekerBowCraftingStation;
        public static ConfigEntry<string> _seekerBowMat1;
        public static ConfigEntry<string> _seekerBowMat2;
        public static ConfigEntry<string> _seekerBowMat3;
        public static ConfigEntry<string> _seekerBowMat4;
        public static ConfigEntry<float> _seekerBowPierceDamage;
        public static ConfigEntry<float> _seekerBowAttackForce;
        public static ConfigEntry<float> _seekerBowFireDamage;

        /// <summary>
        /// Silver bow group: the plain two-stat bow layout.
        /// </summary>
        public static ConfigEntry<bool> _silverBowEnable;
        public static ConfigEntry<string> _silverBowCraftingStation;
        public static ConfigEntry<string> _silverBowMat1;
        public static ConfigEntry<string> _silverBowMat2;
        public static ConfigEntry<string> _silverBowMat3;
        public static ConfigEntry<string> _silverBowMat4;
        public static ConfigEntry<float> _silverBowPierceDamage;
        public static ConfigEntry<float> _silverBowAttackForce;

        /// <summary>
        /// Shared description texts keep the wording identical across every section that binds the
        /// same kind of entry. Their "Needs Logout" note is only text shown to users and is not
        /// enforced by this class.
        /// </summary>
        private const string _enableDesc   = "Enable/Disables recipe. (Needs Logout)";
        /// <summary>
        /// Two-part material format used by plain bolts and by exploding arrows and bolts.
        /// "Resin:8" reads as item Resin, amount 8.
        /// </summary>
        private const string _arrowMatDesc = "Item name : amount (Needs Logout)";
        /// <summary>
        /// Three-part material format used by crossbows and bows. "Iron:16:0" reads as item Iron,
        /// amount 16, with zero extra per level.
        /// </summary>
        private const string _matDesc      = "Item name : amount : amount per level (Needs Logout)";
        /// <summary>
        /// Description used only for the craft amount entries of the bolt and exploding ammunition
        /// groups.
        /// </summary>
        private const string _amountDesc   = "Craft amount (Needs Logout)";
        /// <summary>
        /// Description used for every crafting station entry.
        /// </summary>
        private const string _cstation     = "Crafting station. (Needs Logout)";

        /// <summary>
        /// Runs every binding method in turn. Each one dereferences Localization.instance and
        /// Plugin._Instance, so both must be set before Init is called or it throws. No method
        /// reads another's fields, so the call order only decides the sequence in which sections
        /// are bound.
        /// </summary>
        public static void Init()
        {
            BoltBronze();
            BoltFlint();
            BoltWood();

            ExplodingArrowFire();
            ExplodingArrowFrost();
            ExplodingArrowPoison();

            ExplodingBoltFire();
            ExplodingBoltFrost();
            ExplodingBoltPoison();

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
        /// Binds the black metal bow section. Its stats come first, followed by the recipe switch,
        /// the forge station and four three-part materials.
        /// </summary>
        private static void BlackMetalBow()
        {
            // The section is whatever Localize returns for the token, with surrounding whitespace
            // removed by Trim. Keys such as "Attack Force" and "Recipe" repeat in every section,
            // so this string is the only thing that keeps one item's entries apart from another's.
            string section = (Localization.instance.Localize("$bbp_blackmetalbow")).Trim();
            // Default 22 within 0 to 50. A BepInEx entry with an AcceptableValueRange clamps
            // out-of-range values to the nearest bound, so 70 in the file becomes 50.
            _blackmetalBowAttackForce = Plugin._Instance.config(section, "Attack Force", 22f,
                new ConfigDescription("Base attack force.", new AcceptableValueRange<float>(0f, 50f)), true);
            // ShowRangeAsPercent = false tells the configuration manager UI to show the plain
            // number instead of a percentage. In this file the attribute appears only on ranges
            // whose upper bound is 100.
            _blackmetalBowPierceDamage = Plugin._Instance.config(section, "Pierce Damage", 66f,
                new ConfigDescription("Base pierce damage.", new AcceptableValueRange<float>(0f, 100f), new ConfigurationManagerAttributes() { ShowRangeAsPercent = false }), true);
            // Recipe switch, defaulting to enabled.
            _blackmetalBowEnable = Plugin._Instance.config(section, "Recipe", true,
                new ConfigDescription(_enableDesc, null), true);
            // Station name stored as a raw string. Nothing here checks that a station with this
            // name exists.
            _blackmetalBowCraftingStation = Plugin._Instance.config(section, "Crafting Station", "forge",
                new ConfigDescription(_cstation, null), true);
            // "BlackMetal:56:23" is item BlackMetal, amount 56, 23 per level, following _matDesc.
            // The string is stored as written, so a malformed value is not rejected at this point.
            _blackmetalBowMat1 = Plugin._Instance.config(section, "Required Material 1", "BlackMetal:56:23",
                new ConfigDescription(_matDesc, null), true);
            // The per-level part is 0, so this material amount does not grow with level.
            _blackmetalBowMat2 = Plugin._Instance.config(section, "Required Material 2", "Iron:16:0",
                new ConfigDescription(_matDesc, null), true);
            _blackmetalBowMat3 = Plugin._Instance.config(section, "Required Material 3", "LinenThread:24:12",
                new ConfigDescription(_matDesc, null), true);
            _blackmetalBowMat4 = Plugin._Instance.config(section, "Required Material 4", "FineWood:12:6",
                new ConfigDescription(_matDesc, null), true);

        }

        /// <summary>
        /// Binds the bone bow section. Both stats are capped at 50 without the percent attribute,
        /// and its station default is the workbench instead of the forge.
        /// </summary>
        private static void BoneBow()
        {
            string section = (Localization.instance.Localize("$bbp_bonebow")).Trim();
            // Default attack force 5, the lowest bow default in this file.
            _boneBowAttackForce = Plugin._Instance.config(section, "Attack Force", 5f,
                new ConfigDescription("Base attack force.", new AcceptableValueRange<float>(0f, 50f)), true);
            _boneBowPierceDamage = Plugin._Instance.config(section, "Pierce Damage", 26f,
                new ConfigDescription("Base pierce damage.", new AcceptableValueRange<float>(0f, 50f)), true);

            _boneBowEnable = Plugin._Instance.config(section, "Recipe", true,
                new ConfigDescription(_enableDesc, null), true);
            // Only this bow and the flint bolt default to "piece_workbench"; every other item with
            // a station entry defaults to "forge".
            _boneBowCraftingStation = Plugin._Instance.config(section, "Crafting Station", "piece_workbench",
                new ConfigDescription(_cstation, null), true);
            // "BoneFragments:8:0" means 8 bone fragments with no per-level increase, while the
            // other three materials each add half their base amount per level.
            _boneBowMat1 = Plugin._Instance.config(section, "Required Material 1", "BoneFragments:8:0",
                new ConfigDescription(_matDesc, null), true);
            _boneBowMat2 = Plugin._Instance.config(section, "Required Material 2", "DeerHide:10:5",
                new ConfigDescription(_matDesc, null), true);
            _boneBowMat3 = Plugin._Instance.config(section, "Required Material 3", "LeatherScraps:10:5",
                new ConfigDescription(_matDesc, null), true);
            _boneBowMat4 = Plugin._Instance.config(section, "Required Material 4", "Wood:12:6",
                new ConfigDescription(_matDesc, null), true);

        }

        /// <summary>
        /// Binds the elven bow section, including a third stat for lightning damage that has the
        /// same 0 to 100 range and UI attribute as pierce damage.
        /// </summary>
        private static void ElvenBow()
        {
            string section = (Localization.instance.Localize("$bbp_elvenbow")).Trim();
            _elvenBowAttackForce = Plugin._Instance.config(section, "Attack Force", 25f,
                new ConfigDescription("Base attack force.", new AcceptableValueRange<float>(0f, 50f)), true);
            _elvenBowPierceDamage = Plugin._Instance.config(section, "Pierce Damage", 72f,
                new ConfigDescription("Base pierce damage.", new AcceptableValueRange<float>(0f, 100f), new ConfigurationManagerAttributes() { ShowRangeAsPercent = false }), true);
            // Default 60 lightning damage within 0 to 100. Values outside the range are clamped as
            // for the other stats.
            _elvenBowLightningDamage = Plugin._Instance.config(section, "Lightning Damage", 60f,
                new ConfigDescription("Base lightning damage.", new AcceptableValueRange<float>(0f, 100f), new ConfigurationManagerAttributes() { ShowRangeAsPercent = false }), true);

            _elvenBowEnable = Plugin._Instance.config(section, "Recipe", true,
                new ConfigDescription(_enableDesc, null), true);
            _elvenBowCraftingStation = Plugin._Instance.config(section, "Crafting Station", "forge",
                new ConfigDescription(_cstation, null), true);
            // "Thunderstone:10:0" is a flat requirement of 10. The remaining materials scale, for
            // example "Eitr:52:26" adds 26 per level.
            _elvenBowMat1 = Plugin._Instance.config(section, "Required Material 1", "Thunderstone:10:0",
                new ConfigDescription(_matDesc, null), true);
            _elvenBowMat2 = Plugin._Instance.config(section, "Required Material 2", "Eitr:52:26",
                new ConfigDescription(_matDesc, null), true);
            _elvenBowMat3 = Plugin._Instance.config(section, "Required Material 3", "Iron:44:22",
                new ConfigDescription(_matDesc, null), true);
            _elvenBowMat4 = Plugin._Instance.config(section, "Required Material 4", "LinenThread:28:14",
                new ConfigDescription(_matDesc, null), true);

        }

        /// <summary>
        /// Binds the seeker bow section. It matches the elven bow's stat defaults but uses fire
        /// damage as its third stat.
        /// </summary>
        private static void SeekerBow()
        {
            string section = (Localization.instance.Localize("$bbp_seekerbow")).Trim();
            _seekerBowAttackForce = Plugin._Instance.config(section, "Attack Force", 25f,
                new ConfigDescription("Base attack force.", new AcceptableValueRange<float>(0f, 50f)), true);
            _seekerBowPierceDamage = Plugin._Instance.config(section, "Pierce Damage", 72f,
                new ConfigDescription("Base pierce damage.", new AcceptableValueRange<float>(0f, 100f), new ConfigurationManagerAttributes() { ShowRangeAsPercent = false }), true);
            // Default 60 fire damage within 0 to 100, shown as a plain number because of the
            // attribute.
            _seekerBowFireDamage = Plugin._Instance.config(section, "Fire Damage", 60f,
                new ConfigDescription("Base fire damage", new AcceptableValueRange<float>(0f, 100f), new ConfigurationManagerAttributes() { ShowRangeAsPercent = false }), true);

            _seekerBowEnable = Plugin._Instance.config(section, "Recipe", true,
                new ConfigDescription(_enableDesc, null), true);
            _seekerBowCraftingStation = Plugin._Instance.config(section, "Crafting Station", "forge",
                new ConfigDescription(_cstation, null), true);
            // "TrophySeeker:2:0" means two of this item with no per-level growth.
            _seekerBowMat1 = Plugin._Instance.config(section, "Required Material 1", "TrophySeeker:2:0",
                new ConfigDescription(_matDesc, null), true);
            _seekerBowMat2 = Plugin._Instance.config(section, "Required Material 2", "BlackMetal:32:16",
                new ConfigDescription(_matDesc, null), true);
            _seekerBowMat3 = Plugin._Instance.config(section, "Required Material 3", "Mandible:22:11",
                new ConfigDescription(_matDesc, null), true);
            _seekerBowMat4 = Plugin._Instance.config(section, "Required Material 4", "Eitr:32:16",
                new ConfigDescription(_matDesc, null), true);

        }

        /// <summary>
        /// Binds the silver bow section with the plain two-stat layout and default pierce damage of
        /// 55.
        /// </summary>
        private static void SilverBow()
        {
            string section = (Localization.instance.Localize("$bbp_silverbow")).Trim();
            _silverBowAttackForce = Plugin._Instance.config(section, "Attack Force", 22f,
                new ConfigDescription("Base attack force.", new AcceptableValueRange<float>(0f, 50f)), true);
            _silverBowPierceDamage = Plugin._Instance.config(section, "Pierce Damage", 55f,
                new ConfigDescription("Base pierce damage.", new AcceptableValueRange<float>(0f, 100f), new ConfigurationManagerAttributes() { ShowRangeAsPercent = false }), true);

            _silverBowEnable = Plugin._Instance.config(section, "Recipe", true,
                new ConfigDescription(_enableDesc, null), true);
            _silverBowCraftingStation = Plugin._Instance.config(section, "Crafting Station", "forge",
                new ConfigDescription(_cstation, null), true);
            // "Silver:32:16" means 32 silver plus 16 per level. Iron in slot 3 is flat at 24 with
            // 0 per level.
            _silverBowMat1 = Plugin._Instance.config(section, "Required Material 1", "Silver:32:16",
                new ConfigDescription(_matDesc, null), true);
            _silverBowMat2 = Plugin._Instance.config(section, "Required Material 2", "ElderBark:26:13",
                new ConfigDescription(_matDesc, null), true);
            _silverBowMat3 = Plugin._Instance.config(section, "Required Material 3", "Iron:24:0",
                new ConfigDescription(_matDesc, null), true);
            _silverBowMat4 = Plugin._Instance.config(section, "Required Material 4", "LeatherScraps:12:6",
                new ConfigDescription(_matDesc, null), true);

        }

        /// <summary>
        /// Binds the bronze bolt section: a switch, a craft amount, a station and four two-part
        /// materials with no per-level part.
        /// </summary>
        private static void BoltBronze()
        {
            string section = (Localization.instance.Localize("$bbp_bolt_bronze")).Trim();
            _boltBronzeEnable = Plugin._Instance.config(section, "Recipe", true,
                new ConfigDescription(_enableDesc, null), true);
            // Craft amount defaults to 20 and has no AcceptableValueRange, so any int, including
            // zero or a negative number, is stored as given.
            _boltBronzeCraftAmount = Plugin._Instance.config(section, "Craft Amount", 20,
                new ConfigDescription(_amountDesc, null), true);
            _boltBronzeCraftingStation = Plugin._Instance.config(section, "Crafting Station", "forge",
                new ConfigDescription(_cstation, null), true);
            // "Bronze:5" uses the two-part format: item Bronze, amount 5.
            _boltBronzeMat1 = Plugin._Instance.config(section, "Required Material 1", "Bronze:5",
                new ConfigDescription(_arrowMatDesc, null), true);
            _boltBronzeMat2 = Plugin._Instance.config(section, "Required Material 2", "Resin:8",
                new ConfigDescription(_arrowMatDesc, null), true);
            _boltBronzeMat3 = Plugin._Instance.config(section, "Required Material 3", "RoundLog:10",
                new ConfigDescription(_arrowMatDesc, null), true);
            _boltBronzeMat4 = Plugin._Instance.config(section, "Required Material 4", "Feathers:5",
                new ConfigDescription(_arrowMatDesc, null), true);

        }
        /// <summary>
        /// Binds the flint bolt section. It has three materials and defaults to the workbench
        /// station.
        /// </summary>
        private static void BoltFlint()
        {
            string section = (Localization.instance.Localize("$bbp_bolt_flint")).Trim();
            _boltFlintEnable = Plugin._Instance.config(section, "Recipe", true,
                new ConfigDescription(_enableDesc, null), true);
            _boltFlintCraftAmount = Plugin._Instance.config(section, "Craft Amount", 20,
                new ConfigDescription(_amountDesc, null), true);
            // Workbench default, matching the bone bow. The other ammunition defaults to the
            // forge.
            _boltFlintCraftingStation = Plugin._Instance.config(section, "Crafting Station", "piece_workbench",
                new ConfigDescription(_cstation, null), true);
            _boltFlintMat1 = Plugin._Instance.config(section, "Required Material 1", "Flint:3",
                new ConfigDescription(_arrowMatDesc, null), true);
            _boltFlintMat2 = Plugin._Instance.config(section, "Required Material 2", "Stone:5",
                new ConfigDescription(_arrowMatDesc, null), true);
            _boltFlintMat3 = Plugin._Instance.config(section, "Required Material 3", "Wood:8",
                new ConfigDescription(_arrowMatDesc, null), true);

        }
        /// <summary>
        /// Binds the wood bolt section with only a switch, a craft amount and one material. No
        /// crafting station entry is bound for this item.
        /// </summary>
        private static void BoltWood()
        {
            string section = (Localization.instance.Localize("$bbp_bolt_wood")).Trim();
            _boltWoodEnable = Plugin._Instance.config(section, "Recipe", true,
                new ConfigDescription(_enableDesc, null), true);
            _boltWoodCraftAmount = Plugin._Instance.config(section, "Craft Amount", 20,
                new ConfigDescription(_amountDesc, null), true);
            // The key is "Required Material 1" even though the field name has no number, so the
            // file entry reads like the other groups' first material.
            _boltWoodMat = Plugin._Instance.config(section, "Required Material 1", "Wood:10",
                new ConfigDescription(_arrowMatDesc, null), true);

        }

        /// <summary>
        /// Binds the exploding fire arrow section. Its defaults are identical to
        /// ExplodingBoltFire's, and only the localized section name differs.
        /// </summary>
        private static void ExplodingArrowFire()
        {
            string section = (Localization.instance.Localize("$bbp_explodingarrow_fire")).Trim();
            _explodingArrowFireEnable = Plugin._Instance.config(section, "Recipe", true,
                new ConfigDescription(_enableDesc, null), true);
            _explodingArrowFireCraftAmount = Plugin._Instance.config(section, "Craft Amount", 20,
                new ConfigDescription(_amountDesc, null), true);
            _explodingArrowFireCraftingStation = Plugin._Instance.config(section, "Crafting Station", "forge",
                new ConfigDescription(_cstation, null), true);
            // All four default amounts in this group are 20. Among the three exploding arrow
            // groups only Material 4 changes: Resin for fire, FreezeGland for frost and Guck for
            // poison.
            _explodingArrowFireMat1 = Plugin._Instance.config(section, "Required Material 1", "BlackMetal:20",
                new ConfigDescription(_arrowMatDesc, null), true);
            _explodingArrowFireMat2 = Plugin._Instance.config(section, "Required Material 2", "YggdrasilWood:20",
                new ConfigDescription(_arrowMatDesc, null), true);
            _explodingArrowFireMat3 = Plugin._Instance.config(section, "Required Material 3", "Feathers:20",
                new ConfigDescription(_arrowMatDesc, null), true);
            _explodingArrowFireMat4 = Plugin._Instance.config(section, "Required Material 4", "Resin:20",
                new ConfigDescription(_arrowMatDesc, null), true);

        }
        /// <summary>
        /// Binds the exploding frost arrow section. Its defaults are those of the fire arrow group
        /// except Material 4.
        /// </summary>
        private static void ExplodingArrowFrost()
        {
            string section = (Localization.instance.Localize("$bbp_explodingarrow_frost")).Trim();
            _explodingArrowFrostEnable = Plugin._Instance.config(section, "Recipe", true,
                new ConfigDescription(_enableDesc, null), true);
            _explodingArrowFrostCraftAmount = Plugin._Instance.config(section, "Craft Amount", 20,
                new ConfigDescription(_amountDesc, null), true);
            _explodingArrowFrostCraftingStation = Plugin._Instance.config(section, "Crafting Station", "forge",
                new ConfigDescription(_cstation, null), true);
            _explodingArrowFrostMat1 = Plugin._Instance.config(section, "Required Material 1", "BlackMetal:20",
                new ConfigDescription(_arrowMatDesc, null), true);
            _explodingArrowFrostMat2 = Plugin._Instance.config(section, "Required Material 2", "YggdrasilWood:20",
                new ConfigDescription(_arrowMatDesc, null), true);
            _explodingArrowFrostMat3 = Plugin._Instance.config(section, "Required Material 3", "Feathers:20",
                new ConfigDescription(_arrowMatDesc, null), true);
            // FreezeGland is the item that sets the frost group's defaults apart from the fire and
            // poison groups.
            _explodingArrowFrostMat4 = Plugin._Instance.config(section, "Required Material 4", "FreezeGland:20",
                new ConfigDescription(_arrowMatDesc, null), true);

        }
        /// <summary>
        /// Binds the exploding poison arrow section. Its defaults are those of the fire arrow group
        /// except Material 4.
        /// </summary>
        private static void ExplodingArrowPoison()
        {
            string section = (Localization.instance.Localize("$bbp_explodingarrow_poison")).Trim();
            _explodingArrowPoisonEnable = Plugin._Instance.config(section, "Recipe", true,
                new ConfigDescription(_enableDesc, null), true);
            _explodingArrowPoisonCraftAmount = Plugin._Instance.config(section, "Craft Amount", 20,
                new ConfigDescription(_amountDesc, null), true);
            _explodingArrowPoisonCraftingStation = Plugin._Instance.config(section, "Crafting Station", "forge",
                new ConfigDescription(_cstation, null), true);
            _explodingArrowPoisonMat1 = Plugin._Instance.config(section, "Required Material 1", "BlackMetal:20",
                new ConfigDescription(_arrowMatDesc, null), true);
            _explodingArrowPoisonMat2 = Plugin._Instance.config(section, "Required Material 2", "YggdrasilWood:20",
                new ConfigDescription(_arrowMatDesc, null), true);
            _explodingArrowPoisonMat3 = Plugin._Instance.config(section, "Required Material 3", "Feathers:20",
                new ConfigDescription(_arrowMatDesc, null), true);
            // Guck is the item that sets the poison group's defaults apart from the other two
            // exploding arrow groups.
            _explodingArrowPoisonMat4 = Plugin._Instance.config(section, "Required Material 4", "Guck:20",
                new ConfigDescription(_arrowMatDesc, null), true);

        }

        /// <summary>
        /// Binds the exploding fire bolt section. Its keys and defaults match ExplodingArrowFire's
        /// exactly.
        /// </summary>
        private static void ExplodingBoltFire()
        {
            // The "explodingbolt" token keeps this section separate from the arrow section, whose
            // keys and defaults are the same. Without a distinct section name the two items would
            // share entries.
            string section = (Localization.instance.Localize("$bbp_explodingbolt_fire")).Trim();
            _explodingBoltFireEnable = Plugin._Instance.config(section, "Recipe", true,
                new ConfigDescription(_enableDesc, null), true);
            _explodingBoltFireCraftAmount = Plugin._Instance.config(section, "Craft Amount", 20,
                new ConfigDescription(_amountDesc, null), true);
            _explodingBoltFireCraftingStation = Plugin._Instance.config(section, "Crafting Station", "forge",
                new ConfigDescription(_cstation, null), true);
            _explodingBoltFireMat1 = Plugin._Instance.config(section, "Required Material 1", "BlackMetal:20",
                new ConfigDescription(_arrowMatDesc, null), true);
            _explodingBoltFireMat2 = Plugin._Instance.config(section, "Required Material 2", "YggdrasilWood:20",
                new ConfigDescription(_arrowMatDesc, null), true);
            _explodingBoltFireMat3 = Plugin._Instance.config(section, "Required Material 3", "Feathers:20",
                new ConfigDescription(_arrowMatDesc, null), true);
            _explodingBoltFireMat4 = Plugin._Instance.config(section, "Required Material 4", "Resin:20",
                new ConfigDescription(_arrowMatDesc, null), true);

        }
        /// <summary>
        /// Binds the exploding frost bolt section, mirroring the frost arrow defaults with
        /// FreezeGland as Material 4.
        /// </summary>
        private static void ExplodingBoltFrost()
        {
            string section = (Localization.instance.Localize("$bbp_explodingbolt_frost")).Trim();
            _explodingBoltFrostEnable = Plugin._Instance.config(section, "Recipe", true,
                new ConfigDescription(_enableDesc, null), true);
            _explodingBoltFrostCraftAmount = Plugin._Instance.config(section, "Craft Amount", 20,
                new ConfigDescription(_amountDesc, null), true);
            _explodingBoltFrostCraftingStation = Plugin._Instance.config(section, "Crafting Station", "forge",
                new ConfigDescription(_cstation, null), true);
            _explodingBoltFrostMat1 = Plugin._Instance.config(section, "Required Material 1", "BlackMetal:20",
                new ConfigDescription(_arrowMatDesc, null), true);
            _explodingBoltFrostMat2 = Plugin._Instance.config(section, "Required Material 2", "YggdrasilWood:20",
                new ConfigDescription(_arrowMatDesc, null), true);
            _explodingBoltFrostMat3 = Plugin._Instance.config(section, "Required Material 3", "Feathers:20",
                new ConfigDescription(_arrowMatDesc, null), true);
            _explodingBoltFrostMat4 = Plugin._Instance.config(section, "Required Material 4", "FreezeGland:20",
                new ConfigDescription(_arrowMatDesc, null), true);

        }
        /// <summary>
        /// Binds the exploding poison bolt section, mirroring the poison arrow defaults with Guck
        /// as Material 4.
        /// </summary>
        private static void ExplodingBoltPoison()
        {
            string section = (Localization.instance.Localize("$bbp_explodingbolt_poison")).Trim();
            _explodingBoltPoisonEnable = Plugin._Instance.config(section, "Recipe", true,
                new ConfigDescription(_enableDesc, null), true);
            _explodingBoltPoisonCraftAmount = Plugin._Instance.config(section, "Craft Amount", 20,
                new ConfigDescription(_amountDesc, null), true);
            _explodingBoltPoisonCraftingStation = Plugin._Instance.config(section, "Crafting Station", "forge",
                new ConfigDescription(_cstation, null), true);
            _explodingBoltPoisonMat1 = Plugin._Instance.config(section, "Required Material 1", "BlackMetal:20",
                new ConfigDescription(_arrowMatDesc, null), true);
            _explodingBoltPoisonMat2 = Plugin._Instance.config(section, "Required Material 2", "YggdrasilWood:20",
                new ConfigDescription(_arrowMatDesc, null), true);
            _explodingBoltPoisonMat3 = Plugin._Instance.config(section, "Required Material 3", "Feathers:20",
                new ConfigDescription(_arrowMatDesc, null), true);
            _explodingBoltPoisonMat4 = Plugin._Instance.config(section, "Required Material 4", "Guck:20",
                new ConfigDescription(_arrowMatDesc, null), true);

        }

        /// <summary>
        /// Binds the black metal crossbow section, the top of the crossbow chain, with the widest
        /// stat ranges in this file.
        /// </summary>
        private static void CrossbowBlackMetal()
        {
            string section = (Localization.instance.Localize("$bbp_crossbow_blackmetal")).Trim();
            // Crossbow ranges start at 1 rather than 0, so a 0 in the file is raised to 1. Default
            // 128 sits within 1 to 200.
            _crossbowBlackMetalAttackForce = Plugin._Instance.config(section, "Attack Force", 128f,
                new ConfigDescription("Base attack force.", new AcceptableValueRange<float>(1f, 200f)), true);
            _crossbowBlackMetalPierceDamage = Plugin._Instance.config(section, "Pierce Damage", 121f,
                new ConfigDescription("Base pierce damage.", new AcceptableValueRange<float>(1f, 200f)), true);

            _crossbowBlackMetalEnable = Plugin._Instance.config(section, "Recipe", true,
                new ConfigDescription(_enableDesc, null), true);
            _crossbowBlackMetalCraftingStation = Plugin._Instance.config(section, "Crafting Station", "forge",
                new ConfigDescription(_cstation, null), true);
            // The first material is the silver crossbow, one item with 0 per level. The crossbow
            // defaults form a chain: Flint to Bronze to Iron to Silver to BlackMetal, with each
            // higher tier's Material 1 naming the tier below.
            _crossbowBlackMetalMat1 = Plugin._Instance.config(section, "Required Material 1", "BBP_Crossbow_Silver:1:0",
                new ConfigDescription(_matDesc, null), true);
            _crossbowBlackMetalMat2 = Plugin._Instance.config(section, "Required Material 2", "BlackMetal:64:32",
                new ConfigDescription(_matDesc, null), true);
            _crossbowBlackMetalMat3 = Plugin._Instance.config(section, "Required Material 3", "FineWood:44:22",
                new ConfigDescription(_matDesc, null), true);
            _crossbowBlackMetalMat4 = Plugin._Instance.config(section, "Required Material 4", "Chain:6:3",
                new ConfigDescription(_matDesc, null), true);

        }
        /// <summary>
        /// Binds the bronze crossbow section. Its stats range from 1 to 50 with defaults 32 and 37.
        /// </summary>
        private static void CrossbowBronze()
        {
            string section = (Localization.instance.Localize("$bbp_crossbow_bronze")).Trim();
            _crossbowBronzeAttackForce = Plugin._Instance.config(section, "Attack Force", 32f,
                new ConfigDescription("Base attack force.", new AcceptableValueRange<float>(1f, 50f)), true);
            _crossbowBronzePierceDamage = Plugin._Instance.config(section, "Pierce Damage", 37f,
                new ConfigDescription("Base pierce damage.", new AcceptableValueRange<float>(1f, 50f)), true);

            _crossbowBronzeEnable = Plugin._Instance.config(section, "Recipe", true,
                new ConfigDescription(_enableDesc, null), true);
            _crossbowBronzeCraftingStation = Plugin._Instance.config(section, "Crafting Station", "forge",
                new ConfigDescription(_cstation, null), true);
            // "BBP_Crossbow_Flint:1:0" requires one flint crossbow with no per-level growth, which
            // links this tier to the one below.
            _crossbowBronzeMat1 = Plugin._Instance.config(section, "Required Material 1", "BBP_Crossbow_Flint:1:0",
                new ConfigDescription(_matDesc, null), true);
            _crossbowBronzeMat2 = Plugin._Instance.config(section, "Required Material 2", "Bronze:12:6",
                new ConfigDescription(_matDesc, null), true);
            _crossbowBronzeMat3 = Plugin._Instance.config(section, "Required Material 3", "RoundLog:4:2",
                new ConfigDescription(_matDesc, null), true);
            _crossbowBronzeMat4 = Plugin._Instance.config(section, "Required Material 4", "Tin:8:4",
                new ConfigDescription(_matDesc, null), true);

        }
        /// <summary>
        /// Binds the flint crossbow section, the first link of the chain. Its first material is raw
        /// Flint rather than another crossbow.
        /// </summary>
        private static void CrossbowFlint()
        {
            string section = (Localization.instance.Localize("$bbp_crossbow_flint")).Trim();
            _crossbowFlintAttackForce = Plugin._Instance.config(section, "Attack Force", 12f,
                new ConfigDescription("Base attack force.", new AcceptableValueRange<float>(1f, 30f)), true);
            _crossbowFlintPierceDamage = Plugin._Instance.config(section, "Pierce Damage", 25f,
                new ConfigDescription("Base pierce damage.", new AcceptableValueRange<float>(1f, 30f)), true);
            _crossbowFlintEnable = Plugin._Instance.config(section, "Recipe", true,
                new ConfigDescription(_enableDesc, null), true);
            // Defaults to the forge, although the flint bolts default to the workbench.
            _crossbowFlintCraftingStation = Plugin._Instance.config(section, "Crafting Station", "forge",
                new ConfigDescription(_cstation, null), true);
            // "Flint:8:0" means a flat 8 flint. The other three materials add half their base
            // amount per level, for example "Wood:10:5".
            _crossbowFlintMat1 = Plugin._Instance.config(section, "Required Material 1", "Flint:8:0",
                new ConfigDescription(_matDesc, null), true);
            _crossbowFlintMat2 = Plugin._Instance.config(section, "Required Material 2", "RoundLog:2:1",
                new ConfigDescription(_matDesc, null), true);
            _crossbowFlintMat3 = Plugin._Instance.config(section, "Required Material 3", "Wood:10:5",
                new ConfigDescription(_matDesc, null), true);
            _crossbowFlintMat4 = Plugin._Instance.config(section, "Required Material 4", "BoneFragments:4:2",
                new ConfigDescription(_matDesc, null), true);

        }
        /// <summary>
        /// Binds the iron crossbow section. Both stats range from 1 to 100 and carry the
        /// non-percent UI attribute.
        /// </summary>
        private static void CrossbowIron()
        {
            string section = (Localization.instance.Localize("$bbp_crossbow_iron")).Trim();

            // Default attack force 64, clamped to 1 to 100 and shown as a plain number.
            _crossbowIronAttackForce = Plugin._Instance.config(section, "Attack Force", 64f,
                new ConfigDescription("Base attack force.", new AcceptableValueRange<float>(1f, 100f), new ConfigurationManagerAttributes() { ShowRangeAsPercent = false }), true);
            _crossbowIronPierceDamage = Plugin._Instance.config(section, "Pierce Damage", 57f,
                new ConfigDescription("Base pierce damage.", new AcceptableValueRange<float>(1f, 100f), new ConfigurationManagerAttributes() { ShowRangeAsPercent = false }), true);
            _crossbowIronEnable = Plugin._Instance.config(section, "Recipe", true,
                new ConfigDescription(_enableDesc, null), true);
            _crossbowIronCraftingStation = Plugin._Instance.config(section, "Crafting Station", "forge",
                new ConfigDescription(_cstation, null), true);
            // "BBP_Crossbow_Bronze:1:0" makes the bronze crossbow a one-off requirement for this
            // tier.
            _crossbowIronMat1 = Plugin._Instance.config(section, "Required Material 1", "BBP_Crossbow_Bronze:1:0",
                new ConfigDescription(_matDesc, null), true);
            _crossbowIronMat2 = Plugin._Instance.config(section, "Required Material 2", "Iron:28:14",
                new ConfigDescription(_matDesc, null), true);
            _crossbowIronMat3 = Plugin._Instance.config(section, "Required Material 3", "ElderBark:12:6",
                new ConfigDescription(_matDesc, null), true);
            _crossbowIronMat4 = Plugin._Instance.config(section, "Required Material 4", "FineWood:8:4",
                new ConfigDescription(_matDesc, null), true);

        }
        /// <summary>
        /// Binds the silver crossbow section. Its two stats have different caps, 150 for force and
        /// 120 for pierce damage, and neither uses the percent attribute.
        /// </summary>
        private static void CrossbowSilver()
        {
            string section = (Localization.instance.Localize("$bbp_crossbow_silver")).Trim();

            _crossbowSilverAttackForce = Plugin._Instance.config(section, "Attack Force", 92f,
                new ConfigDescription("Base attack force.", new AcceptableValueRange<float>(1f, 150f)), true);
            // Default pierce damage 85 within 1 to 120. A file value of 130 is clamped to 120.
            _crossbowSilverPierceDamage = Plugin._Instance.config(section, "Pierce Damage", 85f,
                new ConfigDescription("Base pierce damage.", new AcceptableValueRange<float>(1f, 120f)), true);
            _crossbowSilverEnable = Plugin._Instance.config(section, "Recipe", true,
                new ConfigDescription(_enableDesc, null), true);
            _crossbowSilverCraftingStation = Plugin._Instance.config(section, "Crafting Station", "forge",
                new ConfigDescription(_cstation, null), true);
            // "BBP_Crossbow_Iron:1:0" requires one iron crossbow. That makes this tier the input
            // for the black metal crossbow's first material.
            _crossbowSilverMat1 = Plugin._Instance.config(section, "Required Material 1", "BBP_Crossbow_Iron:1:0",
                new ConfigDescription(_matDesc, null), true);
            _crossbowSilverMat2 = Plugin._Instance.config(section, "Required Material 2", "Silver:40:20",
                new ConfigDescription(_matDesc, null), true);
            _crossbowSilverMat3 = Plugin._Instance.config(section, "Required Material 3", "FineWood:32:16",
                new ConfigDescription(_matDesc, null), true);
            // "WolfFang:10:5" means 10 wolf fangs plus 5 per level, half the base amount, in line
            // with this section's other scaling materials.
            _crossbowSilverMat4 = Plugin._Instance.config(section, "Required Material 4", "WolfFang:10:5",
                new ConfigDescription(_matDesc, null), true);

        }
    }
}
