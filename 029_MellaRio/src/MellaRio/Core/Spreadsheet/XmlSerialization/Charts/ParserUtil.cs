// Written from its callers: the names the chart part reader ChartParser.ResolveErrorBarInclude (trend lines, error bar
// ranges, walls and floors) compares with. Each name that stands for one name by its uses takes the DrawingML chart name
// (ECMA-376 Part 1, 21.2.2.209 trendline and its children name, spPr, trendlineType, order, period, forward, backward,
// intercept, dispRSqr, dispEq, trendlineLbl with its numFmt; 21.2.2.109 numRef and 21.2.2.101 numLit under plus/minus;
// 21.2.2.212 thickness of a wall or floor). Empty, as the emptied placeholders: Namespace (the argument name of every
// null check: reader, serie, trendLine, wallOrFloor), NumRef (compared with the plus or minus element itself) and
// Extension_List (the int-valued child ReadIntList collects from a chart group, named by nothing).
namespace MellaRio.Core.Spreadsheet.XmlSerialization.Charts
{
    internal static class ParserUtil
    {
        internal static class Path
        {
            internal const string Namespace = "";
            internal const string NumRef = "";
            internal const string Extension_List = "";
            internal const string Numeral_Cache = "numRef";
            internal const string StrRef = "numLit";
            internal const string TrendLine = "trendline";
            internal const string Name = "name";
            internal const string Spots = ChartStringConstant.strSpPr;
            internal const string P_SpPr = ChartStringConstant.strSpPr;
            internal const string Trendline_Class = "trendlineType";
            internal const string StartsAtAxis = "order";
            internal const string ReflectsAxas = "period";
            internal const string Numerous_Parameter = "forward";
            internal const string MapCache = "backward";
            internal const string Postincrement = "intercept";
            internal const string BackgroundTimeframe = "dispRSqr";
            internal const string StandardDeviationError = "dispEq";
            internal const string TrendLineLabel = "trendlineLbl";
            internal const string InterceptName = TrendLineLabel;
            internal const string NumberFormat = "numFmt";
            internal const string Thick = "thickness";
        }
    }
}
