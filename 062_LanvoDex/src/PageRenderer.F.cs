// The field halves of three 015 EMF+ playback classes (their other halves are held nowhere), worked out from their members:
// the page renderer's clip region and result group, the saved state's clip region, the clip region's combined region.
using System.Drawing;

internal partial class PageRenderer
{
    // The clip of the current state (Commit/ClipToRegion/ApplyScale, saved and restored with the state).
    private RectangleRegion wcj;

    // The root group the played records are added to (ComputeTransform sets its page transform and clip).
    private ChartSeriesElement wcl;
}

internal partial class CanvasSnapshot
{
    // The clip region saved with the state (PageRenderer.RestoreSnapshot puts it back).
    private readonly RectangleRegion parent;
}

internal partial class RectangleRegion
{
    // The region the combine operations build (null: no clip); CreateRegion hands it to ClipRegionBase.
    private Region vxn;
}
