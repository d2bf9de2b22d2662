/*
 * Loads twelve crosshair sprites from the asset bundle that PrefabSetup opens and keeps them in
 * public static fields for other code to read. Init has to run after PrefabSetup.Init, because it
 * reads PrefabSetup._bowBundle directly and would throw on a null bundle.
 */
using UnityEngine;

namespace BowPlugin.Functions
{
    public static class CustomCrosshairs
    {
        /// <summary>
        /// Each field stays null until Init runs. It also stays null if the bundle has no asset at
        /// its path, because Unity's LoadAsset returns null for a missing name rather than
        /// throwing.
        /// </summary>
        public static Sprite _circularGunTarget;
        public static Sprite _simpleCrosshair;
        public static Sprite _dartBoardTarget;
        public static Sprite _deviceFocusPoint;
        public static Sprite _eyeWideOpen;
        public static Sprite _fightingWeaponTarget;
        public static Sprite _pistolTarget;
        public static Sprite _roundTargetSymbol;
        public static Sprite _sharpDecoratedTarget;
        public static Sprite _shootTargetPoint;
        public static Sprite _targetDesign;
        public static Sprite _triangularCrosshair;

        public static void Init()
        {
            // Asset names here are full project paths, unlike the short prefab names PrefabSetup
            // uses. LoadAsset accepts either form, but the path must match the bundle exactly.
            _circularGunTarget = PrefabSetup._bowBundle.LoadAsset<Sprite>("Assets/CustomAsset/Sprite/circular-gun-target.png");
            _simpleCrosshair = PrefabSetup._bowBundle.LoadAsset<Sprite>("Assets/CustomAsset/Sprite/crosshair.png");
            _dartBoardTarget = PrefabSetup._bowBundle.LoadAsset<Sprite>("Assets/CustomAsset/Sprite/dart-board-target.png");
            _deviceFocusPoint = PrefabSetup._bowBundle.LoadAsset<Sprite>("Assets/CustomAsset/Sprite/device-focus-point.png");
            _eyeWideOpen = PrefabSetup._bowBundle.LoadAsset<Sprite>("Assets/CustomAsset/Sprite/eye-wide-open.png");
            _fightingWeaponTarget = PrefabSetup._bowBundle.LoadAsset<Sprite>("Assets/CustomAsset/Sprite/fighting-weapon-target.png");
            _pistolTarget = PrefabSetup._bowBundle.LoadAsset<Sprite>("Assets/CustomAsset/Sprite/pistol-target.png");
            _roundTargetSymbol = PrefabSetup._bowBundle.LoadAsset<Sprite>("Assets/CustomAsset/Sprite/round-target-symbol.png");
            _sharpDecoratedTarget = PrefabSetup._bowBundle.LoadAsset<Sprite>("Assets/CustomAsset/Sprite/sharp-decorated-target.png");
            _shootTargetPoint = PrefabSetup._bowBundle.LoadAsset<Sprite>("Assets/CustomAsset/Sprite/shoot-target-point.png");
            _targetDesign = PrefabSetup._bowBundle.LoadAsset<Sprite>("Assets/CustomAsset/Sprite/target-design.png");
            _triangularCrosshair = PrefabSetup._bowBundle.LoadAsset<Sprite>("Assets/CustomAsset/Sprite/triangular-cross-hair.png");
        }
    }
}
