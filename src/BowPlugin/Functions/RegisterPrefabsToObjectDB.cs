/*
 * Adds the plugin's bolts, exploding arrows and bolts, crossbows and bows to the game's ObjectDB
 * through Helper.AddClonedObject. After each crossbow and bow is added, its ItemDrop goes to the
 * matching StatsSetup method. The prefabs come from the fields PrefabSetup.Init fills, so that
 * must run first. The method does nothing when Helper.ObjectDBAwake reports false.
 */
using BowPlugin.Utils;
using UnityEngine;

namespace BowPlugin.Functions
{
    public static class RegisterPrefabsToObjectDB
    {
        /// <summary>
        /// Read on each access rather than cached, so it follows whichever ObjectDB instance is
        /// current when Init runs.
        /// </summary>
        private static ObjectDB objectDB => ObjectDB.instance;
        
        public static void Init()
        {
            // Every step below depends on this check. A false result skips the whole registration
            // for this call, stat setup included.
            if (!Helper.ObjectDBAwake()) return;

            // Arrows
            Helper.AddClonedObject(objectDB, PrefabSetup._boltBronze);
            // The bolts and exploding projectiles get no StatsSetup call; only the crossbows and
            // bows below do.
            Helper.AddClonedObject(objectDB, PrefabSetup._boltFlint);
            Helper.AddClonedObject(objectDB, PrefabSetup._boltWood);
            
            // Exploding Arrows
            Helper.AddClonedObject(objectDB, PrefabSetup._explodingArrowFire);
            Helper.AddClonedObject(objectDB, PrefabSetup._explodingArrowFrost);
            Helper.AddClonedObject(objectDB, PrefabSetup._explodingArrowPoison);
            
            // Exploding Bolts
            Helper.AddClonedObject(objectDB, PrefabSetup._explodingBoltFire);
            Helper.AddClonedObject(objectDB, PrefabSetup._explodingBoltFrost);
            Helper.AddClonedObject(objectDB, PrefabSetup._explodingBoltPoison);
            
            // Crossbows
            Helper.AddClonedObject(objectDB, PrefabSetup._crossbowBlackMetal);
            // The ItemDrop handed on comes from the prefab held in PrefabSetup. GetComponent
            // returns null when that prefab carries no ItemDrop component. The stat call always
            // follows the AddClonedObject call for the same prefab.
            StatsSetup.CrossbowBlackMetal(PrefabSetup._crossbowBlackMetal.GetComponent<ItemDrop>());
            
            Helper.AddClonedObject(objectDB, PrefabSetup._crossbowBronze);
            StatsSetup.CrossbowBronze(PrefabSetup._crossbowBronze.GetComponent<ItemDrop>());
            
            Helper.AddClonedObject(objectDB, PrefabSetup._crossbowFlint);
            StatsSetup.CrossbowFlint(PrefabSetup._crossbowFlint.GetComponent<ItemDrop>());
            
            Helper.AddClonedObject(objectDB, PrefabSetup._crossbowIron);
            StatsSetup.CrossbowIron(PrefabSetup._crossbowIron.GetComponent<ItemDrop>());
            
            Helper.AddClonedObject(objectDB, PrefabSetup._crossbowSilver);
            StatsSetup.CrossbowSilver(PrefabSetup._crossbowSilver.GetComponent<ItemDrop>());
            
            // BowPlugin
            Helper.AddClonedObject(objectDB, PrefabSetup._boneBow);
            StatsSetup.BoneBow(PrefabSetup._boneBow.GetComponent<ItemDrop>());
            
            Helper.AddClonedObject(objectDB, PrefabSetup._elvenBow);
            StatsSetup.ElvenBow(PrefabSetup._elvenBow.GetComponent<ItemDrop>());
            
            Helper.AddClonedObject(objectDB, PrefabSetup._seekerBow);
            StatsSetup.SeekerBow(PrefabSetup._seekerBow.GetComponent<ItemDrop>());
            
            Helper.AddClonedObject(objectDB, PrefabSetup._blackmetalBow);
            StatsSetup.BlackMetalBow(PrefabSetup._blackmetalBow.GetComponent<ItemDrop>());
             
            Helper.AddClonedObject(objectDB, PrefabSetup._silverBow);
            StatsSetup.SilverBow(PrefabSetup._silverBow.GetComponent<ItemDrop>());
        }
    }
}
