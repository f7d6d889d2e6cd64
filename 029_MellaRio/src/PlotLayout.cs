using System.Collections;
using System.Drawing;
partial class PlotLayout
{

    public int Id;

#if MELLARIO_UNSETTLED_PAGEBOUNDS2 // the page bounds type is held nowhere; only the out page layouter (PageLayoutEngine, CellRecordWriter4) sets and reads Data
    public PageBounds2 Data;
#endif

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
