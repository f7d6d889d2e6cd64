// Written from its callers: the names the chart part reader ChartParser.ReadLegend (legend and legend
// entries, view3D, error bars) compares with, the DrawingML chart names (ECMA-376 Part 1, 21.2.2.93 legend, legendPos,
// 21.2.2.94 legendEntry, idx, delete, txPr, spPr, layout with its layoutTarget inner and xMode/yMode/wMode/hMode
// factor/edge values, overlay; 21.2.2.228 view3D, rotX, hPercent, rotY, depthPercent, rAngAx, perspective; 21.2.2.55
// errBars, errDir, errBarType, errValType, noEndCap, plus, minus, val), and the legend's default font name.
namespace MellaRio.Core.Spreadsheet.XmlSerialization.Charts
{
    internal static class ChartStringConstant
    {
        internal const string strArialName = "Arial";
        internal const string strLegend = "legend";
        internal const string strLegendPos = "legendPos";
        internal const string strLegendEntry = "legendEntry";
        internal const string strIdx = "idx";
        internal const string strDelete = "delete";
        internal const string strTxPr = "txPr";
        internal const string strSpPr = "spPr";
        internal const string strLayout = "layout";
        internal const string strInner = "inner";
        internal const string strEdge = "edge";
        internal const string strFactor = "factor";
        internal const string strOverlay = "overlay";
        internal const string strView3D = "view3D";
        internal const string strRotX = "rotX";
        internal const string strHPercent = "hPercent";
        internal const string strRotY = "rotY";
        internal const string strDepthPercent = "depthPercent";
        internal const string strRAngAx = "rAngAx";
        internal const string strPerspective = "perspective";
        internal const string strErrBars = "errBars";
        internal const string strErrDir = "errDir";
        internal const string strErrBarType = "errBarType";
        internal const string strErrValType = "errValType";
        internal const string strNoEndCap = "noEndCap";
        internal const string strPlus = "plus";
        internal const string strMinus = "minus";
        internal const string strVal = "val";
    }
}
