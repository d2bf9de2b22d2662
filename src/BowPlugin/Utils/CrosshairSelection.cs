namespace BowPlugin.Utils
{
    /// <summary>
    /// Bow crosshair choices; Default is the game's own bow crosshair, the others are the sprites
    /// in CustomCrosshairs.
    /// </summary>
    public enum CrosshairSelection
    {
        Default,
        CircularGunTarget,
        SimpleCrosshair,
        DartBoardTarget,
        DeviceFocusPoint,
        EyeWideOpen,
        FightingWeaponTarget,
        PistolTarget,
        RoundTargetSymbol,
        SharpDecoratedTarget,
        ShootTargetPoint,
        TargetDesign,
        TriangularCrosshair
    }
}
