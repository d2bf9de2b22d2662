/*
 * Registers the plugin's prefabs with the game's ZNetScene through Helper.AddClonedObject, in two
 * separate passes. Init adds the same bolts, exploding projectiles, crossbows and bows that
 * RegisterPrefabsToObjectDB puts in the ObjectDB, read from the fields PrefabSetup.Init fills.
 * Effects adds the crit effect from its field, then loads twenty-four further projectile,
 * camera-shake, sound and visual effect prefabs straight from the bundle by name. Each pass does
 * nothing when Helper.ZNetSceneAwake reports false, and both need PrefabSetup.Init to have run
 * first.
 */
using BowPlugin.Utils;
using UnityEngine;

namespace BowPlugin.Functions
{
    public static class RegisterPrefabsToZNetScene
    {
        /// <summary>
        /// Read on each access, so Init and Effects each use whichever ZNetScene instance is
        /// current at the time of their own call.
        /// </summary>
        private static ZNetScene zNetScene => ZNetScene.instance;
        
        public static void Init()
        {
            // The guard covers the whole pass; on false, nothing below is registered for this
            // call.
            if (!Helper.ZNetSceneAwake()) return;
            // Arrows
            Helper.AddClonedObject(zNetScene, PrefabSetup._boltBronze);
            // This list mirrors RegisterPrefabsToObjectDB.Init item for item, without the
            // StatsSetup calls. A prefab added to one class and not the other ends up in only one
            // of the two registries.
            Helper.AddClonedObject(zNetScene, PrefabSetup._boltFlint);
            Helper.AddClonedObject(zNetScene, PrefabSetup._boltWood);
            
            Helper.AddClonedObject(zNetScene, PrefabSetup._explodingArrowFire);
            Helper.AddClonedObject(zNetScene, PrefabSetup._explodingArrowFrost);
            Helper.AddClonedObject(zNetScene, PrefabSetup._explodingArrowPoison);
            
            Helper.AddClonedObject(zNetScene, PrefabSetup._explodingBoltFire);
            Helper.AddClonedObject(zNetScene, PrefabSetup._explodingBoltFrost);
            Helper.AddClonedObject(zNetScene, PrefabSetup._explodingBoltPoison);

            // Crossbows
            Helper.AddClonedObject(zNetScene, PrefabSetup._crossbowBlackMetal);
            Helper.AddClonedObject(zNetScene, PrefabSetup._crossbowBronze);
            Helper.AddClonedObject(zNetScene, PrefabSetup._crossbowFlint);
            Helper.AddClonedObject(zNetScene, PrefabSetup._crossbowIron);
            Helper.AddClonedObject(zNetScene, PrefabSetup._crossbowSilver);
            
            // BowPlugin
            Helper.AddClonedObject(zNetScene, PrefabSetup._boneBow);
            Helper.AddClonedObject(zNetScene, PrefabSetup._elvenBow);
            Helper.AddClonedObject(zNetScene, PrefabSetup._seekerBow);
            Helper.AddClonedObject(zNetScene, PrefabSetup._blackmetalBow);
            Helper.AddClonedObject(zNetScene, PrefabSetup._silverBow);
        }

        /// <summary>
        /// Effects has its own guard and does not depend on Init having been called, so the two
        /// passes can run at different times.
        /// </summary>
        public static void Effects()
        {
            if (!Helper.ZNetSceneAwake()) return;
            
            // Only the crit effect comes from a PrefabSetup field. Each other prefab in this
            // method is held only in a local variable, so every call to Effects asks the bundle
            // for it again.
            Helper.AddClonedObject(zNetScene, PrefabSetup._fxBowCrit);
            
            // LoadAsset returns null when the bundle holds no asset of that name, and the result
            // goes to AddClonedObject as it is. The name string must therefore match the bundle
            // exactly.
            var arbalestProjectileBronzeEffect = PrefabSetup._bowBundle.LoadAsset<GameObject>("bbp_arbalest_projectile_bronze");
            Helper.AddClonedObject(zNetScene, arbalestProjectileBronzeEffect);
            
            var arbalestProjectileFlintEffect = PrefabSetup._bowBundle.LoadAsset<GameObject>("bbp_arbalest_projectile_flint");
            Helper.AddClonedObject(zNetScene, arbalestProjectileFlintEffect);
            
            var arbalestProjectileWoodEffect = PrefabSetup._bowBundle.LoadAsset<GameObject>("bbp_arbalest_projectile_wood");
            Helper.AddClonedObject(zNetScene, arbalestProjectileWoodEffect);
            
            var explodingProjectileFireEffect = PrefabSetup._bowBundle.LoadAsset<GameObject>("bbp_exploding_projectile_fire");
            Helper.AddClonedObject(zNetScene, explodingProjectileFireEffect);
            
            var explodingProjectileFrostEffect = PrefabSetup._bowBundle.LoadAsset<GameObject>("bbp_exploding_projectile_frost");
            Helper.AddClonedObject(zNetScene, explodingProjectileFrostEffect);
            
            var explodingProjectilePoisonEffect = PrefabSetup._bowBundle.LoadAsset<GameObject>("bbp_exploding_projectile_poison");
            Helper.AddClonedObject(zNetScene, explodingProjectilePoisonEffect);

            var explodingboltFireProjectile = PrefabSetup._bowBundle.LoadAsset<GameObject>("bbp_explodingbolt_fire_projectile");
            Helper.AddClonedObject(zNetScene, explodingboltFireProjectile);
            
            var explodingboltFrostProjectile = PrefabSetup._bowBundle.LoadAsset<GameObject>("bbp_explodingbolt_frost_projectile");
            Helper.AddClonedObject(zNetScene, explodingboltFrostProjectile);
            
            var explodingboltPoisonProjectile = PrefabSetup._bowBundle.LoadAsset<GameObject>("bbp_explodingbolt_poison_projectile");
            Helper.AddClonedObject(zNetScene, explodingboltPoisonProjectile);
            
            // From here on the prefabs are camera-shake, sound and visual effects rather than
            // projectiles. Each is loaded and passed on the same way as those above.
            var fxBlockCamShake = PrefabSetup._bowBundle.LoadAsset<GameObject>("bbp_fx_block_camshake");
            Helper.AddClonedObject(zNetScene, fxBlockCamShake);
            
            var fxExplodingArrowFireEffect = PrefabSetup._bowBundle.LoadAsset<GameObject>("bbp_fx_exploding_arrow_fire_explosion");
            Helper.AddClonedObject(zNetScene, fxExplodingArrowFireEffect);
            
            var fxExplodingArrowFrostEffect = PrefabSetup._bowBundle.LoadAsset<GameObject>("bbp_fx_exploding_arrow_frost_explosion");
            Helper.AddClonedObject(zNetScene, fxExplodingArrowFrostEffect);
            
            var fxExplodingArrowPoisonEffect = PrefabSetup._bowBundle.LoadAsset<GameObject>("bbp_fx_exploding_arrow_poison_explosion");
            Helper.AddClonedObject(zNetScene, fxExplodingArrowPoisonEffect);
            
            var fxSwingCameraShake = PrefabSetup._bowBundle.LoadAsset<GameObject>("bbp_fx_swing_camshake");
            Helper.AddClonedObject(zNetScene, fxSwingCameraShake);

            var sfxArbalestFire = PrefabSetup._bowBundle.LoadAsset<GameObject>("bbp_sfx_arbalest_fire");
            Helper.AddClonedObject(zNetScene, sfxArbalestFire);
            
            var sfxArrowHit = PrefabSetup._bowBundle.LoadAsset<GameObject>("bbp_sfx_arrow_hit");
            Helper.AddClonedObject(zNetScene, sfxArrowHit);
            
            var bbpSfxBowDraw = PrefabSetup._bowBundle.LoadAsset<GameObject>("bbp_sfx_bow_draw");
            Helper.AddClonedObject(zNetScene, bbpSfxBowDraw);
            
            var bbpSfxBowFire = PrefabSetup._bowBundle.LoadAsset<GameObject>("bbp_sfx_bow_fire");
            Helper.AddClonedObject(zNetScene, bbpSfxBowFire);
            
            var sfxMetalBlocked = PrefabSetup._bowBundle.LoadAsset<GameObject>("bbp_sfx_metal_blocked");
            Helper.AddClonedObject(zNetScene, sfxMetalBlocked);
            
            var sfxWoodBlocked = PrefabSetup._bowBundle.LoadAsset<GameObject>("bbp_sfx_wood_blocked");
            Helper.AddClonedObject(zNetScene, sfxWoodBlocked);
            
            var vfxArbalestFire = PrefabSetup._bowBundle.LoadAsset<GameObject>("bbp_vfx_arbalest_fire");
            Helper.AddClonedObject(zNetScene, vfxArbalestFire);
            
            var vfxArrowHit = PrefabSetup._bowBundle.LoadAsset<GameObject>("bbp_vfx_arrowhit");
            Helper.AddClonedObject(zNetScene, vfxArrowHit);
            
            var bbpVfxBlocked = PrefabSetup._bowBundle.LoadAsset<GameObject>("bbp_vfx_blocked");
            Helper.AddClonedObject(zNetScene, bbpVfxBlocked);
            
            // To add another effect, load it from the bundle by name and call AddClonedObject
            // here, inside the same guarded method.
            var bbpVfxBowFire = PrefabSetup._bowBundle.LoadAsset<GameObject>("bbp_vfx_bow_fire");
            Helper.AddClonedObject(zNetScene, bbpVfxBowFire);
        }
    }
}
