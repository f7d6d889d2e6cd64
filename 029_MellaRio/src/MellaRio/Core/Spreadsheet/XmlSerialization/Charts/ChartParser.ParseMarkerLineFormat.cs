/*
 * Reads parts of a chart's XML into the chart model: marker line colour and transparency, drop
 * bars, the data table, series shape properties, text properties and cached value lists. Most
 * methods expect the reader on their start element, loop over its children until the matching end
 * element while skipping unknown ones, and then read once more so the caller continues at the next
 * sibling. Shape, colour and run details go to ShapeXmlReader. ParseDropBars hands each bar to
 * ParseDropBar, ParseChartDataTable hands its text to ParseTextProperties, and ParseValueArray
 * hands each point to ParseValueItems, which calls ParseCellValue per value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Globalization;

using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core.Spreadsheet.XmlSerialization.Charts
{
    public partial class ChartParser
    {
        /// <summary>
        /// Returns true only when an srgbClr child is found; the colour goes into color and the
        /// transparency into format. The copied markup stays on format.MarkerLineStream.
        /// </summary>
        private bool ParseMarkerLineFormat(XmlReader reader, OColor color, WorksheetXmlReader parser, MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat format)
        {
            bool result = false;
            int alpha = 100000;

            System.IO.Stream stream = ShapeParser.ReadNodeAsStream(reader);
            // Rewinding lets the new reader start at the copied element instead of the end of the
            // stream.
            stream.Position = 0;
            reader = UtilityMethods.CreateReader(stream);
            // The format keeps the same stream the local reader reads from, so the raw marker line
            // markup is held on the format.
            format.MarkerLineStream = stream;

            if (!reader.IsEmptyElement)
            {
                reader.Read();

                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "srgbClr")
                    {
                        // ReadColorInto fills color and returns the alpha through the out
                        // parameter, replacing the 100000 default.
                        ShapeXmlReader.ReadColorInto(reader, parser, color, out alpha);
                        // Alpha is stored as a fraction of 100000, so an alpha of 75000 gives 0.75
                        // and the default of 100000 gives 1.0.
                        format.MarkerTransparencyValue = alpha / (float)100000;
                        result = true;
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
            }

            // Moves past the copied element's end tag, or past the element itself when it was
            // empty.
            reader.Read();
            return result;
        }

        /// <summary>
        /// Reads a dropBars element into the first and second drop bars of the series' chart format
        /// options. Only gapWidth, firstBar and secondBar are read.
        /// </summary>
        private void ParseDropBars(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie chartSerie, RelationsCollection relations)
        {
            if (reader == null)
                throw new System.ArgumentNullException("reader");

            if (chartSerie == null)
                throw new System.ArgumentNullException("chartSerie");

            if (reader.LocalName != "dropBars")
                throw new System.Xml.XmlException(XmlReaderStrings.XmlCorrupted);

            // This cast throws InvalidCastException if the series options are not an
            // XlsChartFormat.
            MellaRio.Core.Spreadsheet.Charts.XlsChartFormat format = (MellaRio.Core.Spreadsheet.Charts.XlsChartFormat)chartSerie.Format.Options;
            WorkbookDataHolder holder = chartSerie.ParentBook.DataHolder;
            reader.Read();
            // Gap width defaults to 150 when the markup gives none. The second bar receives
            // whatever value is current when secondBar is read.
            int gapWidth = 150;

            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                if (reader.NodeType != System.Xml.XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                switch (reader.LocalName)
                {
                    case "gapWidth":
                        // The first bar takes the gap width as soon as it is read. If gapWidth
                        // comes after secondBar in the markup, only the first bar gets the new
                        // value.
                        gapWidth = ShapeXmlReader.ReadIntValue(reader);
                        if (format.FirstDropBar != null)
                        {
                            format.FirstDropBar.GapWidth = gapWidth;
                        }
                        break;

                    case "firstBar":
                        IChartDropBar firstBar = format.FirstDropBar;
                        // ParseDropBar throws ArgumentNullException when the format has no first
                        // drop bar, so that bar must exist before parsing.
                        this.ParseDropBar(reader, firstBar, holder, relations);
                        break;

                    case "secondBar":
                        IChartDropBar secondBar = format.SecondDropBar;
                        this.ParseDropBar(reader, secondBar, holder, relations);
                        if (format.SecondDropBar != null)
                        {
                            format.SecondDropBar.GapWidth = gapWidth;
                        }
                        break;

                    default:
                        reader.Skip();
                        break;
                }
            }

            reader.Read();
        }

        /// <summary>
        /// Applies a firstBar or secondBar element's spPr child to the bar's formatting objects.
        /// Every other child is skipped.
        /// </summary>
        private void ParseDropBar(System.Xml.XmlReader reader, IChartDropBar dropBar, WorkbookDataHolder holder, RelationsCollection relations)
        {
            if (reader == null)
                throw new System.ArgumentNullException("reader");

            if (dropBar == null)
                throw new System.ArgumentNullException("format");

            // An empty bar element leaves the bar's formatting unchanged and only moves the reader
            // past it.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.Read();

            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == "spPr")
                {
                    // The snapshot wraps the bar's own line, interior, fill, shadow and 3-D
                    // objects, so ReadRelatedContent writes straight into the bar. The as casts
                    // give null when the interior or fill is not of the expected type.
                    ChartFormatSnapshot snapshot = new ChartFormatSnapshot(dropBar.LineProperties, dropBar.Interior as MellaRio.Core.Spreadsheet.Charts.XlsChartInterior, (dropBar.Fill as FillFormat4), dropBar.Shadow, dropBar.Format3D);
                    ShapeXmlReader.ReadRelatedContent(reader, snapshot, holder, relations);
                }
                else
                {
                    reader.Skip();
                }
            }

            reader.Read();
        }

        /// <summary>
        /// Turns on the chart's data table and copies its border, key and text settings from a
        /// dTable element.
        /// </summary>
        private void ParseChartDataTable(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
        {
            if (reader == null)
                throw new System.ArgumentNullException(XmlReaderStrings.XmlReaderCannotBeNull);

            if (chart == null)
                throw new System.ArgumentNullException("chart");

            if (reader.LocalName != "dTable")
                throw new System.Xml.XmlException(XmlReaderStrings.XmlCorrupted);

            WorksheetXmlReader parser = chart.ParentWorkbook.DataHolder.GetWorksheetReader();
            // This is set before the children are checked, so even an empty dTable element turns
            // the data table on.
            chart.HasDataTable = true;

            if (!reader.IsEmptyElement)
            {
                reader.Read();
                IChartDataTable dataTable = chart.DataTable;

                while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
                {
                    if (reader.NodeType != System.Xml.XmlNodeType.Element)
                    {
                        reader.Skip();
                        continue;
                    }

                    switch (reader.LocalName)
                    {
                        case "showHorzBorder":
                            dataTable.HasHorzBorder = ShapeXmlReader.ReadBooleanValue(reader);
                            break;
                        case "showVertBorder":
                            dataTable.HasVertBorder = ShapeXmlReader.ReadBooleanValue(reader);
                            break;
                        case "showOutline":
                            // showOutline maps to HasBorders, the outer frame of the table, while
                            // the two other flags control the inner grid lines.
                            dataTable.HasBorders = ShapeXmlReader.ReadBooleanValue(reader);
                            break;
                        case "showKeys":
                            dataTable.ShowSeriesKeys = ShapeXmlReader.ReadBooleanValue(reader);
                            break;
                        case "txPr":
                            IChartTextAreaExtended textArea = (IChartTextAreaExtended)dataTable.TextArea;
                            this.ParseTextProperties(reader, textArea, parser);
                            break;
                        default:
                            reader.Skip();
                            break;
                    }
                }
            }

            // Consumes either the dTable end tag or the empty element itself.
            reader.Read();
        }

        /// <summary>
        /// Reads the series' spPr element by giving ShapeXmlReader an adapter over the series data
        /// format. Moving the reader through the element is left to ReadRelatedContent.
        /// </summary>
        private void ParseSeriesDataFormat(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie chartSerie, RelationsCollection relations)
        {
            if (reader == null)
                throw new System.ArgumentNullException(XmlReaderStrings.XmlReaderCannotBeNull);

            if (chartSerie == null)
                throw new System.ArgumentNullException("chartSerie");

            if (reader.LocalName != "spPr")
                throw new System.Xml.XmlException(XmlReaderStrings.XmlCorrupted);

            MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat dataFormat = (MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat)chartSerie.Format;
            WorkbookDataHolder holder = chartSerie.ParentChart.DataHolder.GetContext();
            ChartSerieFormatAdapter adapter = new ChartSerieFormatAdapter(dataFormat);

            ShapeXmlReader.ReadRelatedContent(reader, adapter, holder, relations);
        }

        /// <summary>
        /// Reads the default run properties from a txPr element into the text area. ParagraphType
        /// is reset to Default first, so it is reset even when no defRPr is found.
        /// </summary>
        private void ParseTextProperties(System.Xml.XmlReader reader, IChartTextAreaExtended textArea, WorksheetXmlReader parser)
        {
            if (reader == null)
                throw new System.ArgumentNullException("reader");

            if (textArea == null)
                throw new System.ArgumentNullException("textFormat");

            if (reader.LocalName != "txPr")
                throw new System.Xml.XmlException(XmlReaderStrings.XmlCorrupted);

            reader.Read();
            textArea.ParagraphType = ChartParagraphType.Default;

            // Walks forward node by node, skipping whole bodyPr and lstStyle subtrees and stepping
            // into other elements such as paragraphs. It stops at the first defRPr or rPr, or at
            // an end element.
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                if (reader.LocalName == "defRPr" || reader.LocalName == "rPr")
                    break;

                if (reader.LocalName == "bodyPr" || reader.LocalName == "lstStyle")
                    reader.Skip();
                else
                    reader.Read();
            }

            // Only defRPr is read. An rPr stops the scan but its content is not applied.
            if (reader.LocalName == "defRPr")
            {
                ShapeXmlReader.ReadRunProperties(reader, textArea, parser, null);

                // After the run properties, reads forward to the txPr end tag so that the Read
                // below leaves the whole element.
                while (reader.LocalName != "txPr")
                    reader.Read();
            }

            reader.Read();
        }

        /// <summary>
        /// Collects the values of the pt children, in document order, into an object array. Each
        /// value is a double when it parses as one, otherwise a string. An empty element gives an
        /// empty array.
        /// </summary>
        private object[] ParseValueArray(System.Xml.XmlReader reader)
        {
            if (reader == null)
                throw new System.ArgumentNullException("reader");

            List<object> values = new List<object>();

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return values.ToArray();
            }

            reader.Read();

            if (reader.NodeType == XmlNodeType.EndElement)
                return values.ToArray();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "pt")
                {
                    this.ParseValueItems(reader, values);
                }
                else
                {
                    reader.Skip();
                }
            }

            reader.Read();
            return values.ToArray();
        }

        /// <summary>
        /// ReadElementContentAsString consumes the whole v element, so the caller's loop continues
        /// after its end tag.
        /// </summary>
        private object ParseCellValue(System.Xml.XmlReader reader)
        {
            if (reader == null)
                throw new System.ArgumentNullException("reader");

            string text = reader.ReadElementContentAsString();
            // NumberStyles.Number allows a sign, a decimal point, thousands separators and
            // surrounding white space, but not exponents. So "1,234.5" becomes 1234.5, while "1E3"
            // and "N/A" stay strings.
            NumberStyles styles = System.Globalization.NumberStyles.Number;
            double value;

            if (double.TryParse(text, styles, CultureInfo.InvariantCulture, out value))
                return value;

            return text;
        }

        /// <summary>
        /// Adds one entry to values for each v child of a pt element, so an empty pt adds nothing.
        /// Other children are skipped.
        /// </summary>
        private void ParseValueItems(System.Xml.XmlReader reader, List<object> values)
        {
            if (reader == null)
                throw new System.ArgumentNullException("reader");

            if (values == null)
                throw new System.ArgumentNullException("list");

            if (reader.LocalName != "pt")
                throw new System.Xml.XmlException();

            if (reader.MoveToAttribute("idx"))
            {
                XmlConvert.ToInt32(reader.Value);
            }

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.Read();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "v")
                {
                    values.Add(this.ParseCellValue(reader));
                }
                else
                {
                    reader.Skip();
                }
            }

            reader.Read();
        }
    }
}
