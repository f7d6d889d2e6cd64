// Written from its caller: TableRenderer.DrawHatchFill fills a cell's pattern with it. The page
// drawing model (ColorBrush, DashedPen; ColoredSegment for gradients) has no other hatch brush; the one named
// HatchBrush2 in LanvoDex is internal to that library. As System.Drawing's HatchBrush: the hatch style, the colour of the
// hatch lines, then the colour behind them.
using System.Drawing;
using System.Drawing.Drawing2D;

internal class HatchBrush2 : BrushBase
{
    internal HatchStyle HatchStyle;
    internal Color ForeColor;
    internal Color BackColor;

    public HatchBrush2(HatchStyle hatchStyle, Color foreColor, Color backColor)
    {
        HatchStyle = hatchStyle;
        ForeColor = foreColor;
        BackColor = backColor;
    }
}
