/*
 * Opens the asset bundle embedded in the plugin assembly and loads the plugin's bolt, exploding
 * projectile, crossbow, bow and crit-effect prefabs from it into public static fields. These
 * fields are shared state that later steps read directly, so Init must run before
 * CustomCrosshairs.Init and both registration classes. RegisterPrefabsToZNetScene.Effects and
 * CustomCrosshairs.Init also keep loading further assets from the same bundle.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace BowPlugin.Functions
{
    public static class PrefabSetup
    {
        /// <summary>
        /// Held after Init because other classes load more assets from this bundle later, not only
        /// the prefabs assigned below.
        /// </summary>
        public static AssetBundle _bowBundle;
        /// <summary>
        /// Each prefab field stays null if the bundle holds no asset by that name, since LoadAsset
        /// returns null for a missing name. The registration classes pass these values on as they
        /// are.
        /// </summary>
        public static GameObject _boltBronze;
        public static GameObject _boltFlint;
        public static GameObject _boltWood;
        public static GameObject _explodingArrowFire;
        public static GameObject _explodingArrowFrost;
        public static GameObject _explodingArrowPoison;
        public static GameObject _explodingBoltFire;
        public static GameObject _explodingBoltFrost;
        public static GameObject _explodingBoltPoison;
        public static GameObject _crossbowBlackMetal;
        public static GameObject _crossbowBronze;
        public static GameObject _crossbowFlint;
        public static GameObject _crossbowIron;
        public static GameObject _crossbowSilver;
        public static GameObject _fxBowCrit;
        public static GameObject _boneBow;
        public static GameObject _elvenBow;
        public static GameObject _seekerBow;
        public static GameObject _blackmetalBow;
        public static GameObject _silverBow;
        
        public static void Init()
        {
            _bowBundle = GetAssetBundleFromResources("bowpluginbundle");
            _boltBronze = _bowBundle.LoadAsset<GameObject>("BBP_Bolt_Bronze");
            _boltFlint = _bowBundle.LoadAsset<GameObject>("BBP_Bolt_Flint");
            _boltWood = _bowBundle.LoadAsset<GameObject>("BBP_Bolt_Wood");
            
            _explodingArrowFire = _bowBundle.LoadAsset<GameObject>("BBP_ExplodingArrow_Fire");
            _explodingArrowFrost = _bowBundle.LoadAsset<GameObject>("BBP_ExplodingArrow_Frost");
            _explodingArrowPoison = _bowBundle.LoadAsset<GameObject>("BBP_ExplodingArrow_Poison");
            
            _explodingBoltFire = _bowBundle.LoadAsset<GameObject>("BBP_ExplodingBolt_Fire");
            _explodingBoltFrost = _bowBundle.LoadAsset<GameObject>("BBP_ExplodingBolt_Frost");
            _explodingBoltPoison = _bowBundle.LoadAsset<GameObject>("BBP_ExplodingBolt_Poison");
            
            _crossbowBlackMetal = _bowBundle.LoadAsset<GameObject>("BBP_Crossbow_BlackMetal");
            _crossbowBronze = _bowBundle.LoadAsset<GameObject>("BBP_Crossbow_Bronze");
            _crossbowFlint = _bowBundle.LoadAsset<GameObject>("BBP_Crossbow_Flint");
            _crossbowIron = _bowBundle.LoadAsset<GameObject>("BBP_Crossbow_Iron");
            _crossbowSilver = _bowBundle.LoadAsset<GameObject>("BBP_Crossbow_Silver");
            
            _fxBowCrit = _bowBundle.LoadAsset<GameObject>("bbp_vfx_bowplugin_crit");

            _boneBow = _bowBundle.LoadAsset<GameObject>("BBP_BoneBow");
            _elvenBow = _bowBundle.LoadAsset<GameObject>("BBP_ElvenBow");
            _seekerBow = _bowBundle.LoadAsset<GameObject>("BBP_SeekerBow");
            _blackmetalBow = _bowBundle.LoadAsset<GameObject>("BBP_BlackMetalBow");
            _silverBow = _bowBundle.LoadAsset<GameObject>("BBP_SilverBow");
        }
        
        private static AssetBundle GetAssetBundleFromResources(string filename)
        {
            Assembly execAssembly = Assembly.GetExecutingAssembly();
            // Single matches by suffix, so exactly one embedded resource name may end with the
            // given filename. If there are none, or two, for example a second resource whose name
            // ends the same way, it throws InvalidOperationException.
            var resourceName = execAssembly.GetManifestResourceNames().Single(str => str.EndsWith(filename));

            // The bundle reads its assets from the stream while it is loaded, so the stream stays
            // open and is not disposed here.
            Stream stream = execAssembly.GetManifestResourceStream(resourceName);
            // Loading from a manifest resource stream means the bundle needs no separate file on
            // disk next to the plugin assembly.
            return AssetBundle.LoadFromStream(stream);
        }
    }
}
