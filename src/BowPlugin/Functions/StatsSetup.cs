/*
 * Ties the attack force and damage values of bow and crossbow items to configuration entries. For
 * each stat, a method subscribes a handler to the entry's SettingChanged event and then writes the
 * entry's current value at once, so the item is correct before any change fires. The handlers
 * capture the item passed in and write into its shared data, so later config edits reach that same
 * item object without another call. Each call adds new subscriptions rather than replacing old
 * ones, so calling a method twice for one item leaves two handlers per entry, both writing the
 * same value.
 */
namespace BowPlugin.Functions
{
    public static class StatsSetup
    {
        #region Bows

        /// <summary>
        /// Sets only attack force and pierce damage, and leaves every other damage type on the item
        /// as it was.
        /// </summary>
        public static void BlackMetalBow(ItemDrop item)
        {
            // The handler ignores its sender and event arguments and rereads Value, so it always
            // writes the entry's latest setting.
            ConfigSetup._blackmetalBowAttackForce.SettingChanged += ((a, c) => { item.m_itemData.m_shared.m_attackForce = ConfigSetup._blackmetalBowAttackForce.Value; });
            // Without this immediate write, the item would keep its old force until the entry next
            // changed.
            item.m_itemData.m_shared.m_attackForce = ConfigSetup._blackmetalBowAttackForce.Value;
            
            ConfigSetup._blackmetalBowPierceDamage.SettingChanged += ((a, c) => { item.m_itemData.m_shared.m_damages.m_pierce = ConfigSetup._blackmetalBowPierceDamage.Value; });
            item.m_itemData.m_shared.m_damages.m_pierce = ConfigSetup._blackmetalBowPierceDamage.Value;
        }

        /// <summary>
        /// Follows the same two-stat pattern, reading the bone bow's own entries.
        /// </summary>
        public static void BoneBow(ItemDrop item)
        {
            ConfigSetup._boneBowAttackForce.SettingChanged += ((a, c) => { item.m_itemData.m_shared.m_attackForce = ConfigSetup._boneBowAttackForce.Value; });
            item.m_itemData.m_shared.m_attackForce = ConfigSetup._boneBowAttackForce.Value;
            
            ConfigSetup._boneBowPierceDamage.SettingChanged += ((a, c) => { item.m_itemData.m_shared.m_damages.m_pierce = ConfigSetup._boneBowPierceDamage.Value; });
            item.m_itemData.m_shared.m_damages.m_pierce = ConfigSetup._boneBowPierceDamage.Value;
        }

        /// <summary>
        /// Sets lightning damage as well as pierce, each from its own entry, so setting one of them
        /// to zero leaves the other untouched.
        /// </summary>
        public static void ElvenBow(ItemDrop item)
        {
            ConfigSetup._elvenBowAttackForce.SettingChanged += ((a, c) => { item.m_itemData.m_shared.m_attackForce = ConfigSetup._elvenBowAttackForce.Value; });
            item.m_itemData.m_shared.m_attackForce = ConfigSetup._elvenBowAttackForce.Value;
            

            ConfigSetup._elvenBowLightningDamage.SettingChanged += ((a, c) => { item.m_itemData.m_shared.m_damages.m_lightning = ConfigSetup._elvenBowLightningDamage.Value; });
            item.m_itemData.m_shared.m_damages.m_lightning = ConfigSetup._elvenBowLightningDamage.Value;
            
            ConfigSetup._elvenBowPierceDamage.SettingChanged += ((a, c) => { item.m_itemData.m_shared.m_damages.m_pierce = ConfigSetup._elvenBowPierceDamage.Value; });
            item.m_itemData.m_shared.m_damages.m_pierce = ConfigSetup._elvenBowPierceDamage.Value;
        }
        
        /// <summary>
        /// Adds fire damage to the two common stats: with fire set to 10 and pierce to 50, the item
        /// ends with m_fire 10 and m_pierce 50, plus a force from its own entry.
        /// </summary>
        public static void SeekerBow(ItemDrop item)
        {
            ConfigSetup._seekerBowAttackForce.SettingChanged += ((a, c) => { item.m_itemData.m_shared.m_attackForce = ConfigSetup._seekerBowAttackForce.Value; });
            item.m_itemData.m_shared.m_attackForce = ConfigSetup._seekerBowAttackForce.Value;

            ConfigSetup._seekerBowFireDamage.SettingChanged += ((a, c) => { item.m_itemData.m_shared.m_damages.m_fire = ConfigSetup._seekerBowFireDamage.Value; });
            item.m_itemData.m_shared.m_damages.m_fire = ConfigSetup._seekerBowFireDamage.Value;

            ConfigSetup._seekerBowPierceDamage.SettingChanged += ((a, c) => { item.m_itemData.m_shared.m_damages.m_pierce = ConfigSetup._seekerBowPierceDamage.Value; });
            item.m_itemData.m_shared.m_damages.m_pierce = ConfigSetup._seekerBowPierceDamage.Value;
        }

        /// <summary>
        /// Same force-and-pierce pattern as the black metal and bone bows.
        /// </summary>
        public static void SilverBow(ItemDrop item)
        {
            ConfigSetup._silverBowAttackForce.SettingChanged += ((a, c) => { item.m_itemData.m_shared.m_attackForce = ConfigSetup._silverBowAttackForce.Value; });
            item.m_itemData.m_shared.m_attackForce = ConfigSetup._silverBowAttackForce.Value;

            ConfigSetup._silverBowPierceDamage.SettingChanged += ((a, c) => { item.m_itemData.m_shared.m_damages.m_pierce = ConfigSetup._silverBowPierceDamage.Value; });
            item.m_itemData.m_shared.m_damages.m_pierce = ConfigSetup._silverBowPierceDamage.Value;
        }

        #endregion

        #region Crossbows

        /// <summary>
        /// Crossbows use entries separate from the bows, so a bow and a crossbow of the same
        /// material are tuned independently.
        /// </summary>
        public static void CrossbowBlackMetal(ItemDrop item)
        {
            ConfigSetup._crossbowBlackMetalAttackForce.SettingChanged += ((a, c) => { item.m_itemData.m_shared.m_attackForce = ConfigSetup._crossbowBlackMetalAttackForce.Value; });
            item.m_itemData.m_shared.m_attackForce = ConfigSetup._crossbowBlackMetalAttackForce.Value;

            ConfigSetup._crossbowBlackMetalPierceDamage.SettingChanged += ((a, c) => { item.m_itemData.m_shared.m_damages.m_pierce = ConfigSetup._crossbowBlackMetalPierceDamage.Value; });
            item.m_itemData.m_shared.m_damages.m_pierce = ConfigSetup._crossbowBlackMetalPierceDamage.Value;
        }

        /// <summary>
        /// Writes only force and pierce, like the other crossbow methods.
        /// </summary>
        public static void CrossbowBronze(ItemDrop item)
        {
            ConfigSetup._crossbowBronzeAttackForce.SettingChanged += ((a, c) => { item.m_itemData.m_shared.m_attackForce = ConfigSetup._crossbowBronzeAttackForce.Value; });
            item.m_itemData.m_shared.m_attackForce = ConfigSetup._crossbowBronzeAttackForce.Value;

            ConfigSetup._crossbowBronzePierceDamage.SettingChanged += ((a, c) => { item.m_itemData.m_shared.m_damages.m_pierce = ConfigSetup._crossbowBronzePierceDamage.Value; });
            item.m_itemData.m_shared.m_damages.m_pierce = ConfigSetup._crossbowBronzePierceDamage.Value;
        }
        
        /// <summary>
        /// Same two-stat pattern, reading the flint crossbow entries.
        /// </summary>
        public static void CrossbowFlint(ItemDrop item)
        {
            ConfigSetup._crossbowFlintAttackForce.SettingChanged += ((a, c) => { item.m_itemData.m_shared.m_attackForce = ConfigSetup._crossbowFlintAttackForce.Value; });
            item.m_itemData.m_shared.m_attackForce = ConfigSetup._crossbowFlintAttackForce.Value;

            ConfigSetup._crossbowFlintPierceDamage.SettingChanged += ((a, c) => { item.m_itemData.m_shared.m_damages.m_pierce = ConfigSetup._crossbowFlintPierceDamage.Value; });
            item.m_itemData.m_shared.m_damages.m_pierce = ConfigSetup._crossbowFlintPierceDamage.Value;
        }

        /// <summary>
        /// Same two-stat pattern, reading the iron crossbow entries.
        /// </summary>
        public static void CrossbowIron(ItemDrop item)
        {
            ConfigSetup._crossbowIronAttackForce.SettingChanged += ((a, c) => { item.m_itemData.m_shared.m_attackForce = ConfigSetup._crossbowIronAttackForce.Value; });
            item.m_itemData.m_shared.m_attackForce = ConfigSetup._crossbowIronAttackForce.Value;

            ConfigSetup._crossbowIronPierceDamage.SettingChanged += ((a, c) => { item.m_itemData.m_shared.m_damages.m_pierce = ConfigSetup._crossbowIronPierceDamage.Value; });
            item.m_itemData.m_shared.m_damages.m_pierce = ConfigSetup._crossbowIronPierceDamage.Value;
        }

        /// <summary>
        /// Same two-stat pattern, reading the silver crossbow entries.
        /// </summary>
        public static void CrossbowSilver(ItemDrop item)
        {
            ConfigSetup._crossbowSilverAttackForce.SettingChanged += ((a, c) => { item.m_itemData.m_shared.m_attackForce = ConfigSetup._crossbowSilverAttackForce.Value; });
            item.m_itemData.m_shared.m_attackForce = ConfigSetup._crossbowSilverAttackForce.Value;

            ConfigSetup._crossbowSilverPierceDamage.SettingChanged += ((a, c) => { item.m_itemData.m_shared.m_damages.m_pierce = ConfigSetup._crossbowSilverPierceDamage.Value; });
            item.m_itemData.m_shared.m_damages.m_pierce = ConfigSetup._crossbowSilverPierceDamage.Value;
        }
        #endregion

    }
}
