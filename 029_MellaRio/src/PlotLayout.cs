using System.Collections;
using System.Drawing;
partial class PlotLayout
{

    public int Id;

    public PageBounds2 Data;

    internal double[] Samples;
    internal int Count;
    internal int Start;
    internal int End;
    internal int Step;
    internal double MinValue;
    internal double MaxValue;
    internal double OffsetX;
    internal double OffsetY;
    internal double ScaleX;
    internal double ScaleY;
    internal ArrayList Items;
    internal int Row;
    internal int Column;
    internal int Width;
    internal int Height;
    internal ArrayList Children;
    internal RectangleF Bounds;
    internal double Left;
    internal double Top;
    internal double Right;
    internal double Bottom;
}
