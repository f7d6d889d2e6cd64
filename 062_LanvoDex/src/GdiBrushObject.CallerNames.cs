// The GDI brush object under the property names of its 015 copy (MetafileBrush), which 015 ItemRegistry.2 sets on the stock brushes.
// The 015 copy keeps the brush colour (the LogBrush colour: solid brush colour, hatch line colour) in ForegroundColor; this copy keeps it in backgroundColor.
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal partial class GdiBrushObject
{
    internal GdiBrushStyle BrushStyle
    {
        get { return GetBrushStyle(); }
        set { SetBrushStyle(value); }
    }

    internal ArgbColor ForegroundColor
    {
        get { return GetBackgroundColor(); }
        set { SetBackgroundColor(value); }
    }
}
