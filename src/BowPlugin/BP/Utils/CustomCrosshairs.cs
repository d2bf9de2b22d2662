/*
 * Holds twelve crosshair sprites loaded from Plugin.bowpluginBundle. The static fields stay null
 * until Init runs, so Init must be called after the bundle is loaded and before any code reads a
 * sprite.
 */
using UnityEngine;

namespace BowPlugin.BP.Utils;

internal class CustomCrosshairs
{
    /// <summary>
    /// Each field holds one sprite from the bundle's Sprite folder and takes its name from the
    /// image file it is loaded from.
    /// </summary>
    public static Sprite circularGunTarget;

    public static Sprite simpleCrosshair;

    public static Sprite dartBoardTarget;

    public static Sprite deviceFocusPoint;

    public static Sprite eyeWideOpen;

    public static Sprite fightingWeaponTarget;

    public static Sprite pistolTarget;

    public static Sprite roundTargetSymbol;

    public static Sprite sharpDecoratedTarget;

    public static Sprite shootTargetPoint;

    public static Sprite targetDesign;

    public static Sprite triangularCrosshair;

    /// <summary>
    /// Loads each sprite by its full asset path inside the bundle. Unity's LoadAsset returns null
    /// for a path it cannot find, so a misnamed path leaves that field null without raising an
    /// error.
    /// </summary>
    public static void Init()
    {
        circularGunTarget = Plugin.bowpluginBundle.LoadAsset<Sprite>("Assets/CustomAsset2/Sprite/circular-gun-target.png");
        simpleCrosshair = Plugin.bowpluginBundle.LoadAsset<Sprite>("Assets/CustomAsset2/Sprite/crosshair.png");
        dartBoardTarget = Plugin.bowpluginBundle.LoadAsset<Sprite>("Assets/CustomAsset2/Sprite/dart-board-target.png");
        deviceFocusPoint = Plugin.bowpluginBundle.LoadAsset<Sprite>("Assets/CustomAsset2/Sprite/device-focus-point.png");
        eyeWideOpen = Plugin.bowpluginBundle.LoadAsset<Sprite>("Assets/CustomAsset2/Sprite/eye-wide-open.png");
        fightingWeaponTarget = Plugin.bowpluginBundle.LoadAsset<Sprite>("Assets/CustomAsset2/Sprite/fighting-weapon-target.png");
        pistolTarget = Plugin.bowpluginBundle.LoadAsset<Sprite>("Assets/CustomAsset2/Sprite/pistol-target.png");
        roundTargetSymbol = Plugin.bowpluginBundle.LoadAsset<Sprite>("Assets/CustomAsset2/Sprite/round-target-symbol.png");
        sharpDecoratedTarget = Plugin.bowpluginBundle.LoadAsset<Sprite>("Assets/CustomAsset2/Sprite/sharp-decorated-target.png");
        shootTargetPoint = Plugin.bowpluginBundle.LoadAsset<Sprite>("Assets/CustomAsset2/Sprite/shoot-target-point.png");
        targetDesign = Plugin.bowpluginBundle.LoadAsset<Sprite>("Assets/CustomAsset2/Sprite/target-design.png");
        triangularCrosshair = Plugin.bowpluginBundle.LoadAsset<Sprite>("Assets/CustomAsset2/Sprite/triangular-cross-hair.png");
    }
}
