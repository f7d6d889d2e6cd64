// Other names under which the chart part writers call the shared chart XML helpers of ChartTextAreaWriter (callers name the
// class ChartXmlHelper; its members one overloaded name, awqz, or several plain names): each forwards, by its argument types,
// to the member of ChartTextAreaWriter that does the work.
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartTextAreaWriter
{
    // <tag val="value"/>
    internal static void awqz(XmlWriter writer, string tagName, string value) => WriteNamedElement(writer, tagName, value);

    internal static void WriteValueElement(XmlWriter writer, string tagName, string value) => WriteNamedElement(writer, tagName, value);

    internal static void WriteSingleValueElement(XmlWriter writer, string tagName, string value) => WriteNamedElement(writer, tagName, value);

    internal static void WriteValTag(XmlWriter writer, string tagName, string value) => WriteNamedElement(writer, tagName, value);

    // <tag val="1"/> or <tag val="0"/>
    internal static void awqz(XmlWriter writer, string tagName, bool value) => WriteBooleanElement(writer, tagName, value);

    internal static void WriteValueElement(XmlWriter writer, string tagName, bool value) => WriteBooleanElement(writer, tagName, value);

    internal static void WriteSingleValueElement(XmlWriter writer, string tagName, bool value) => WriteBooleanElement(writer, tagName, value);

    internal static void WriteAttributes(XmlWriter writer, string tagName, bool value) => WriteBooleanElement(writer, tagName, value);

    internal static void awqz(XmlWriter writer, OColor color, bool isEmpty, IWorkbook book, double transparency) => WriteOpacityColorElement(writer, color, isEmpty, book, transparency);

    internal static void WriteFont(XmlWriter writer, IFont font, string nodeName, IWorkbook workbook, double defaultFontSize) => WriteFontElement(writer, font, nodeName, workbook, defaultFontSize);

    // the c:spPr of a chart element (ChartTextAreaWriter.WriteChartFillBorder.cs)
    internal static void awqz(XmlWriter writer, IChartFillBorder border, XlsChart chart, bool useDefault) => WriteChartFillBorder(writer, border, chart, useDefault);

    internal static void WriteSpPrElement(XmlWriter writer, IChartFillBorder border, XlsChart chart, bool useDefault) => WriteChartFillBorder(writer, border, chart, useDefault);

    internal static void WriteShapeProperties(XmlWriter writer, IChartFillBorder border, XlsChart chart, bool useDefault) => WriteChartFillBorder(writer, border, chart, useDefault);

    internal static void awqz(XmlWriter writer, IChartFillBorder border, XlsChart chart, bool useDefault, bool lineOption) => WriteChartFillBorderWithOptions(writer, border, chart, useDefault, lineOption);

    internal static void WriteFrameFormat(XmlWriter writer, IChartFillBorder border, XlsChart chart, bool useDefault, bool lineOption, bool extendedOption) => WriteChartFillBorderForChart(writer, border, chart, useDefault, lineOption, extendedOption);
}
