// Written from its caller ChartXmlWriter.WriteErrorBars (a chart series, c:ser): the DrawingML chart namespace (ECMA-376 Part 1,
// 21.2) its elements are written in, as FormatXmlWriter and ShapeXmlWriter.3 declare it, and the bubble3D element name, which
// the part's reader ChartParser.ParseSeries2 reads and the twin ChartSeriesXmlWriter.10 writes for a 3-D bubble series.
internal static class Excel2007Ns
{
    internal const string chartNamespace = "http://schemas.openxmlformats.org/drawingml/2006/chart";
    internal const string XlSerieName3D = "bubble3D";
}
