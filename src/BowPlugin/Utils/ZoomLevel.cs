namespace BowPlugin.Utils
{
    /// <summary>
    /// Zoom state: zooming in while drawing, easing back out, or fixed at the default view.
    /// </summary>
    public enum ZoomLevel
    {
        FixedZoom,
        ZoomedIn,
        ZoomedOut
    }
}
