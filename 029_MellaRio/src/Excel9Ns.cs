// Written from its callers (ChartXmlWriter.WriteErrorBars: the series part of a chart, c:ser and its children): only the names
// whose name and use match an ECMA-376 Part 1 DrawingML chart element name (ser, idx, invertIfNegative, tx, dPt, explosion,
// smooth, cat, xVal, yVal) and the same literal in the same place of the twin writer ChartSeriesXmlWriter.10.
// ErrorBarDirectionX/Y, SerieClosing, SerieSerName, AnalyticsExcel9v1Order, AnalyticsExcel9v1V, True/False and Excel2007Ns
// stand for other values in that twin than their names say: they are set below, from the part's reader.
internal static class Excel9Ns
{
    internal const string AnalyticsExcel9v1Serie = "ser";
    internal const string AnalyticsExcel9v1Idx = "idx";
    internal const string AnalyticsExcel9v1InvertIfNegative = "invertIfNegative";
    internal const string AnalyticsExcel9v1Tx = "tx";
    internal const string AnalyticsExcel9v1DPt = "dPt";
    internal const string AnalyticsExcel9v1Expl = "explosion";
    internal const string AnalyticsExcel9v1Smooth = "smooth";
    internal const string SerieCatLab = "cat";
    internal const string SerieXValues = "xVal";
    internal const string SerieYValues = "yVal";
    // Set by the part's reader and the ECMA-376 names: ChartParser.ReadLegend compares errDir with "x" (else y); ChartParser.ParseSeries2 reads a
    // series' Bubbles from bubbleSize and Values from val; ser/order, tx/v; boolean values 1/0 as the twin writes them.
    internal const string ErrorBarDirectionX = "x";
    internal const string ErrorBarDirectionY = "y";
    internal const string SerieClosing = "bubbleSize";
    internal const string SerieSerName = "val";
    internal const string AnalyticsExcel9v1Order = "order";
    internal const string AnalyticsExcel9v1V = "v";
    internal const string True = "1";
    internal const string False = "0";
}
