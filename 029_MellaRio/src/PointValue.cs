// Written from its callers: the chart's plot area (MS-XLS PlotArea/Frame with its CrtLayout12A inner
// layout, ECMA-376 c:plotArea/c:layout), a LayerState the chart (SheetModel) makes and returns as PlotArea (A code prv()).
// Declared nowhere under this name. Callers: Worksheet2.2 (SheetModel), LayoutWriter.WriteCellLayout (built),
// SheetXmlWriter2_4, BiffSheetReader.3/.5/.6, SheetRecordWriter.27 (yqk). The outer position and size are LayerState's;
// the inner rectangle (layoutTarget inner) is held here: yqg x, yqh y, yqr/yqp(int) the two extents in the order
// LayoutWriter passes them (third edge, fourth edge), yqp(l, t, r, b) all four from the CrtLayout12A record.
// Its constructor takes Worksheet2 as LayerState's does until SheetModel (Worksheet2.2.cs) is built; SheetModel's
// plotArea.Initialize() is LayerState.ResetLayout() (the default plot-area position and size, called by nothing else).
internal class PointValue : LayerState
{
    internal int yqg;

    internal int yqh;

    private int innerThird;

    private int innerFourth;

    internal byte[] yqk;

    internal PointValue(Worksheet2 sheet)
      : base(sheet)
    {
    }

    internal void yqr(int value)
    {
        innerThird = value;
    }

    internal void yqp(int value)
    {
        innerFourth = value;
    }

    internal void yqp(int left, int top, int right, int bottom)
    {
        yqg = left;
        yqh = top;
        innerThird = right;
        innerFourth = bottom;
    }
}
