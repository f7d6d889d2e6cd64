// Written from its callers: the fill colour BrushHost gives (SheetXmlWriter10 writes a point's error bar fill with it): the
// colour a solid fill paints, BrushFactory's ForeColor (CreateBrush) and TileStyle's SecondaryColor (ApplySecondaryColor,
// IsTransparent), the same colour BrushHost.SetForeColor sets.
using System.Drawing;

internal partial class BrushFactory
{
    Color BrushHost.Color
    {
        get { return ForeColor; }
    }
}

internal partial class TileStyle
{
    Color BrushHost.Color
    {
        get { return SecondaryColor; }
    }
}
