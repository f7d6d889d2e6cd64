/*
 * Serializes an XlsChart as a DrawingML chartSpace element. WriteChart opens the root with the a
 * and r namespace declarations, then writes child elements in a fixed order, handing text, fill,
 * legend, wall and pivot pieces to helpers. Stored XML fragments (alternate content, pivot
 * formats, default text properties) are replayed straight from streams, and each replay shown
 * first rewinds its stream to position 0. The c:chart element is closed before the chart area
 * fill, text properties, relation, field buttons and page setup are written, and chartSpace is
 * closed last. A null writer or chart throws ArgumentNullException.
 */
using System;
using System.Xml;
using System.IO;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core;

internal partial class ChartXmlWriter
{
    /// <summary>
    /// The writer is checked before the chart, so when both are null the writer is the one
    /// reported. The order of the calls below sets the order of elements in the output, so moving a
    /// call moves its element.
    /// </summary>
    public void WriteChart(XmlWriter writer, XlsChart chart, string relationId)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(nameof (writer));
        }
        if (chart != null)
        {
            writer.WriteStartElement("c", "chartSpace", "http://schemas.openxmlformats.org/drawingml/2006/chart");
            writer.WriteAttributeString("xmlns", "a", null, "http://schemas.openxmlformats.org/drawingml/2006/main");
            writer.WriteAttributeString("xmlns", "r", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            // True only when a plot area exists and its border corners are round; a chart without
            // a plot area writes false.
            bool roundedCorners = chart.HasPlotArea && chart.PlotArea.IsBorderCornersRound;
            ChartTextAreaWriter.WriteBooleanElement(writer, "roundedCorners", roundedCorners);
            if (chart.AlternateContent != null)
            {
                // Rewinding lets the stored fragment be copied from its start even when the stream
                // has already been read.
                chart.AlternateContent.Position = 0L;
                ShapeParser.WriteNodeFromStream(writer, chart.AlternateContent);
            }
            // A style of 0 or below leaves the style element out.
            if (chart.Style > 0)
            {
                ChartTextAreaWriter.WriteNamedElement(writer, "style", chart.Style.ToString());
            }
            WritePivotTableSource(writer, chart);
            // Any nonzero InnerProtection produces the same empty protection element; the
            // individual flag values are not written.
            if (chart.InnerProtection != 0)
            {
                writer.WriteElementString("protection", "http://schemas.openxmlformats.org/drawingml/2006/chart", string.Empty);
            }
            writer.WriteStartElement("chart", "http://schemas.openxmlformats.org/drawingml/2006/chart");
            chart.DataHolder.GetContext();
            RelationsCollection relations = chart.Relations;
            if (chart.HasChartTitle)
            {
                ChartTextAreaWriter.WriteTextAreaElement(writer, chart.ChartTitleArea, chart.ParentWorkbook, relations, 18d);
            }
            bool? nullable = chart.HasAutoTitle;
            // A null HasAutoTitle writes no autoTitleDeleted element; true writes val "1" and
            // false writes val "0".
            if (nullable.HasValue)
            {
                writer.WriteStartElement("autoTitleDeleted", "http://schemas.openxmlformats.org/drawingml/2006/chart");
                writer.WriteAttributeString("val", chart.HasAutoTitle.Value ? "1" : "0");
                writer.WriteEndElement();
            }
            WritePivotFormats(writer, chart);
            // The pivot chart path is taken only when there are no series and a pivot table
            // exists. A pivot-backed chart that has series goes through WriteView3D instead.
            if (chart.Series.Count <= 0 && chart.HasPivotTable)
            {
                WritePivotChart(writer, chart);
            }
            else
            {
                WriteView3D(writer, chart);
            }
            if (chart.SupportWallsAndFloor)
            {
                // This is checked only when SupportWallsAndFloor is true, so the floor and walls
                // flags are ignored for charts that don't support them.
                if (chart.HasFloor)
                {
                    this.WriteWallOrFloor(writer, chart.Floor, "floor", chart);
                }
                if (chart.HasWalls)
                {
                    // One Walls format is written twice, once as the back wall and once as the
                    // side wall, so both get identical formatting.
                    this.WriteWallOrFloor(writer, chart.Walls, "backWall", chart);
                    this.WriteWallOrFloor(writer, chart.Walls, "sideWall", chart);
                }
            }
            WriteChartContent(writer, chart, relations);
            if (chart.HasLegend)
            {
                this.WriteLegend(writer, chart.Legend, chart);
            }
            ChartTextAreaWriter.WriteBooleanElement(writer, "plotVisibleOnly", chart.PlotVisibleOnly);
            // The enum member name is written as the element value, so the names in
            // XLSXChartPlotEmpty must match the expected dispBlanksAs text.
            XLSXChartPlotEmpty xlsxChartPlotEmpty = (XLSXChartPlotEmpty) chart.DisplayBlanksAs;
            string localName4 = xlsxChartPlotEmpty.ToString();
            ChartTextAreaWriter.WriteNamedElement(writer, "dispBlanksAs", localName4);
            // Closes c:chart; everything written after this is a direct child of chartSpace.
            writer.WriteEndElement();
            if (chart.HasChartArea)
            {
                IChartFrameFormat chartArea = chart.ChartArea;
                if (chartArea != null)
                {
                    ChartTextAreaWriter.WriteChartFillBorder(writer, chartArea, chart, chartArea.IsBorderCornersRound);
                }
            }
            WriteDefaultTextProperties(writer, chart);
            this.WriteChartRelation(writer, chart, relationId);
            WriteFieldButtons(writer, chart);
            // Page setup is written only for embedded charts.
            if (chart.IsEmbeded)
            {
                WritePageSetup(writer, chart, relations);
            }
            // Closes the c:chartSpace element opened at the start.
            writer.WriteEndElement();
        }
        else
            throw new ArgumentNullException(nameof (chart));
    }

    /// <summary>
    /// Replays the stored default text properties fragment. When there is no stream, nothing is
    /// written.
    /// </summary>
    private void WriteDefaultTextProperties(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(nameof (writer));
        }
        if (chart != null)
        {
            Stream defaultTextProperty = chart.DefaultTextProperty;
            if (defaultTextProperty != null)
            {
                defaultTextProperty.Position = 0L;
                ShapeParser.WriteNodeFromStream(writer, defaultTextProperty);
            }
        }
        else
            throw new ArgumentNullException(nameof (chart));
    }

    /// <summary>
    /// Writes nothing unless the chart has a pivot table. Otherwise it nests References inside
    /// DisplayHiddenItems inside ShowPivotChartFilter, with the Row and Column attributes fixed to
    /// False. It then adds one PivotFieldButtons child for each display flag that is set, each with
    /// its own fixed attribute and value.
    /// </summary>
    private void WriteFieldButtons(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(nameof (writer));
        }
        if (chart != null)
        {
            if (!chart.HasPivotTable)
            {
                return;
            }
            writer.WriteStartElement("c", "ShowPivotChartFilter", "http://schemas.openxmlformats.org/drawingml/2006/chart");
            writer.WriteStartElement("c", "DisplayHiddenItems", "http://schemas.openxmlformats.org/drawingml/2006/chart");
            writer.WriteAttributeString("Row", "False");
            writer.WriteAttributeString((string) null, "Column", (string) null, "False");
            writer.WriteStartElement("c", "References", "http://schemas.openxmlformats.org/drawingml/2006/chart");
            if (chart.ShowReportFilterFieldButtons)
            {
                writer.WriteStartElement("c", "PivotFieldButtons", "http://schemas.openxmlformats.org/drawingml/2006/chart");
                writer.WriteAttributeString("Report", "True");
                writer.WriteEndElement();
            }
            if (chart.DisplayAxisFieldButtons)
            {
                writer.WriteStartElement("c", "PivotFieldButtons", "http://schemas.openxmlformats.org/drawingml/2006/chart");
                writer.WriteAttributeString("Axis", "True");
                writer.WriteEndElement();
            }
            if (chart.DisplayValueFieldButtons)
            {
                writer.WriteStartElement("c", "PivotFieldButtons", "http://schemas.openxmlformats.org/drawingml/2006/chart");
                writer.WriteAttributeString("Value", "True");
                writer.WriteEndElement();
            }
            if (chart.DisplayLegendFieldButtons)
            {
                writer.WriteStartElement("c", "PivotFieldButtons", "http://schemas.openxmlformats.org/drawingml/2006/chart");
                writer.WriteAttributeString("LegendKey", "False");
                writer.WriteEndElement();
            }
            if (chart.DisplayEntireFieldButtons)
            {
                writer.WriteStartElement("c", "PivotFieldButtons", "http://schemas.openxmlformats.org/drawingml/2006/chart");
                writer.WriteAttributeString("Enable", "False");
                writer.WriteEndElement();
            }
            // Closes References, DisplayHiddenItems and ShowPivotChartFilter, in that order,
            // matching the three elements opened above.
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        else
            throw new ArgumentNullException(nameof (chart));
    }

    /// <summary>
    /// The chart is checked before the writer here, which is the reverse of the other methods. A
    /// missing PivotFormatsStream writes nothing.
    /// </summary>
    private void WritePivotFormats(XmlWriter writer, XlsChart chart)
    {
        if (chart == null)
        {
            throw new ArgumentNullException(nameof (chart));
        }
        if (writer != null)
        {
            Stream pivotFormatsStream = chart.PivotFormatsStream;
            if (pivotFormatsStream != null)
            {
                // Rewound so that repeated saves copy the whole fragment.
                pivotFormatsStream.Position = 0L;
                ShapeParser.WriteNodeFromStream(writer, pivotFormatsStream);
            }
        }
        else
            throw new ArgumentNullException(nameof (writer));
    }

    public const int ChartMarkerCodeA = 8666049;
    public const int ChartMarkerCodeB = 6293304;
}
