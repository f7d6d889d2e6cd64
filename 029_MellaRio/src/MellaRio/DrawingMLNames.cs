// Written from their callers: the ECMA-376 names of values the xlsx readers/writers parse with Enum.Parse and write with
// ToString(), each numbered as the model enum the callers cast it to and from.
global using TickLabelPositionType = global::MellaRio.Core.Parser.Biff_Records.Charts.TickLabelPositionType;
global using TickMarkType = global::MellaRio.Core.Parser.Biff_Records.Charts.TickMarkType;
// c:dispUnits/c:builtInUnit (ST_BuiltInUnit): the readers parse the same names as Excel2007ChartDisplayUnit.
global using XLSXChartDisplayUnit = global::MellaRio.Excel2007ChartDisplayUnit;

namespace MellaRio
{
    // c:marker/c:symbol (ST_MarkerStyle) = ChartMarkerType (MS-XLS MarkerFormat imk: 6 short bar, 7 long bar);
    // auto: no symbol given, the marker is chosen automatically.
    public enum XLSXChartMarkerType
    {
        none = 0,
        square = 1,
        diamond = 2,
        triangle = 3,
        x = 4,
        star = 5,
        dash = 6,
        dot = 7,
        circle = 8,
        plus = 9,
        auto = 10
    }

    // a:bodyPr vert (ST_TextVerticalType) = TextRotationType (MS-XLS TxO rot).
    public enum XLSXTextRotation
    {
        horz = 0,
        wordArtVert = 1,
        vert270 = 2,
        vert = 3
    }

    // a:bodyPr anchor (ST_TextAnchoringType) = CommentVAlignType.
    public enum XLSXCommentVAlign
    {
        t = 1,
        ctr = 2,
        b = 3,
        just = 4,
        dist = 7
    }

    // a:pPr algn (ST_TextAlignType) = CommentHAlignType.
    public enum XLSXCommentHAlign
    {
        l = 1,
        ctr = 2,
        r = 3,
        just = 4,
        dist = 7
    }

    // c:legendPos (ST_LegendPos) = LegendPositionType (MS-XLS Legend wType).
    public enum XLSXLegendPosition
    {
        b = 0,
        tr = 1,
        t = 2,
        r = 3,
        l = 4
    }

    // c:errValType (ST_ErrValType) = ErrorBarType (MS-XLS SerAuxErrBar sertm).
    public enum XLSXErrorBarType
    {
        percentage = 1,
        fixedVal = 2,
        stdDev = 3,
        cust = 4,
        stdErr = 5
    }

    // c:dispBlanksAs (ST_DispBlanksAs) = ChartPlotEmptyType.
    public enum XLSXChartPlotEmpty
    {
        gap = 0,
        zero = 1,
        span = 2
    }

    // c:radarStyle (ST_RadarStyle) = the radar chart types.
    public enum XLSXRadarStyle
    {
        standard = ExcelChartType.Radar,
        marker = ExcelChartType.RadarMarkers,
        filled = ExcelChartType.RadarFilled
    }

    // c:scatterStyle (ST_ScatterStyle) = the scatter chart types.
    public enum XLSXScatterStyle
    {
        line = ExcelChartType.ScatterLine,
        lineMarker = ExcelChartType.ScatterLineMarkers,
        marker = ExcelChartType.ScatterMarkers,
        smooth = ExcelChartType.ScatterSmoothedLine,
        smoothMarker = ExcelChartType.ScatterSmoothedLineMarkers
    }
}
