// DmlChartAttrs: the keys a DrawingML chart group keeps its settings under (Attributes.GetValue/SetValue(DmlChartAttrs.X)
// in the chart groups and renderers). Held by no folder (its siblings DmlChartAxisAttr/DmlChartDataLabelAttrs are in
// 015 .../Dml/Charts); written from its callers, which use the members only as keys (no cast, no arithmetic), in the
// namespace they name; members in alphabetical order as the callers name them.
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts
{
    internal enum DmlChartAttrs
    {
        AxIdX,
        AxIdY,
        AxIdZ,
        BandFmts,
        BarDir,
        Bubble3D,
        BubbleScale,
        CustSplit,
        DLbls,
        DropLines,
        FirstSliceAng,
        GapDepth,
        GapWidth,
        Grouping,
        HiLowLines,
        HoleSize,
        IsDropLinesVisible,
        IsHiLowLinesVisible,
        OfPieType,
        Overlap,
        RadarStyle,
        ScatterStyle,
        SecondPieSize,
        SerLines,
        Series,
        Shape,
        ShowMarker,
        ShowNegBubbles,
        SizeRepresents,
        Smooth,
        SplitPos,
        SplitType,
        UpDownBars,
        VaryColors,
        Wireframe
    }
}
