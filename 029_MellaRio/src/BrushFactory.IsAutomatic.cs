// Written from its caller: BarChartLayout.CollectLabelPlacements ApplyDefaultStyle (the bar renderer's default look of a
// data point fill, ChartLayoutHelper FitCellBounds) asks whether the fill is still automatic and, at chart styles above 16,
// paints it with its automatic colour (twin ChartLayout3.2.2 ApplyFrameStyle: IsAutomatic/DefaultColor of the other
// renderer's fill, held nowhere). The automatic colour is the one the renderers' palette passes give the fill through
// SetSolidColor (ArrayConstantReader.PaintRows PaintRows, ChartLayout2, the pie renderers); the fill stops being automatic when the
// chart writer gives it the element's own colour (BrushHost.SetForeColor, EntryIndexer.WriteCell WriteTextRun).
using System.Drawing;

internal partial class BrushFactory
{
    private Color automaticColor = Color.Empty;
    private bool hasOwnColor;

    internal bool IsAutomatic()
    {
        return !hasOwnColor;
    }

    internal Color GetAutomaticColor()
    {
        return automaticColor;
    }
}
