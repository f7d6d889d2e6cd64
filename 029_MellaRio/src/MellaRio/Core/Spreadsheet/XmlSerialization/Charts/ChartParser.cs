/*
 * Reads a chart part's XML, starting at its root element, into an XlsChart object. ParseChart
 * walks the root's children, maps each element name to an index through a lookup table built on
 * first use, and then either sets a chart property itself or calls one of the reader methods. The
 * loop only moves forward when the reader moves, so each branch must advance it. The default-text
 * branch stores an element as a stream on the chart and reads that stream again with a second
 * reader to find a font, which it applies to the chart and to axes that still use default text
 * settings. The button readers go down two levels of nesting, and after the loop the chart runs
 * its row-detection step.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.Interface;

namespace MellaRio.Core.Spreadsheet.XmlSerialization.Charts

{
    /// <summary>
    /// Chart xml reader.
    /// </summary>
    public partial class ChartParser
    {
        #region Fields
        #region m_index
        private long m_index;
        #endregion
        #region DefaultFontSize
        internal const float DefaultFontSize = 18f;
        #endregion
        #region m_intValues
        private int[] m_intValues;
        #endregion
        #region m_longValues
        private long[] m_longValues;
        #endregion
        #region m_flag
        private bool m_flag;
        #endregion
        #region m_names
        private string[] m_names;
        #endregion
        #region m_book
        private XlsWorkbook m_book;
        #endregion
        #endregion
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ChartParser"/> class.
        /// </summary>
        /// <param name="book">The book.</param>
        public ChartParser(XlsWorkbook book)
        {
            // Stores the workbook as given; no null check is made here.
            this.m_book = book;
        }
        #endregion

        /// <summary>
        /// Parses the chart.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="chart">The chart.</param>
        internal void ParseChart(XmlReader reader, XlsChart chart, RelationsCollection relations)
        {
            // Validates its arguments, requires the root element to be chartSpace, and dispatches
            // on each child element of that root. It returns with the reader moved one node past
            // where the loop stopped.
            IChartFrameFormat chartArea;
            string elementName;
            int elementIndex;
            IChartFormat2 frameFormat;
            if (reader == null)
                throw new ArgumentNullException("");
            if (chart == null)
                throw new ArgumentNullException("");

            // Moves past the XML declaration, whitespace and comments to the first element, which
            // must be the root.
            while (reader.NodeType != XmlNodeType.Element)
                reader.Read();

            if (reader.LocalName != "chartSpace")
                throw new XmlException("chartSpace");

            // Moves off the root start tag onto its first child node.
            reader.Read();
            chartArea = chart.ChartArea;
            // The chart area's interior and border are marked as default before any child is read;
            // they stay that way unless a later element, such as the one handled in case 2,
            // changes them.
            chartArea.Interior.UseDefaultFormat = true;
            chartArea.Border.UseDefaultFormat = true;
            // Because of the &&, the loop stops at any end element or at any node named
            // chartSpace, not only at the root's closing tag.
            while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != "chartSpace")
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                if ((elementName = reader.LocalName) == null)
                {
                    reader.Read();
                    continue;
                }

                // The table is stored in a shared static field, so it is built once and then
                // reused by every parser instance. Its ten values, 0 to 9, match the cases of the
                // switch below.
                if (LookupTables.ElementIndexMap == null)
                {
                    Dictionary<string, int> elementMap = new Dictionary<string, int>(10);
                    elementMap.Add("", 0);
                    elementMap.Add("", 1);
                    elementMap.Add("", 2);
                    elementMap.Add("", 3);
                    elementMap.Add("", 4);
                    elementMap.Add("", 5);
                    elementMap.Add("", 6);
                    elementMap.Add("", 7);
                    elementMap.Add("", 8);
                    elementMap.Add("", 9);
                    LookupTables.ElementIndexMap = elementMap;
                }

                // For an unknown name, Read steps into the element rather than past it, so the
                // same loop then visits its children as if they were direct children of the root.
                if (!LookupTables.ElementIndexMap.TryGetValue(elementName, out elementIndex))
                {
                    reader.Read();
                    continue;
                }

                switch (elementIndex)
                {
                    case 0:
                        ReadChartContent(reader, chart, relations);
                        break;

                    case 1:
                        // The element's presence alone turns the plot area on; its boolean value
                        // then goes into the plot area's rounded-corners flag.
                        chart.HasPlotArea = true;
                        chart.PlotArea.IsBorderCornersRound = ShapeXmlReader.ReadBooleanValue(reader);
                        break;

                    case 2:
                        // Bundles the chart area's border, interior, fill, shadow and 3D format
                        // into one IChartFormat2 for the shape reader. A cast that fails yields
                        // null in its slot.
                        frameFormat = new ChartFormatSnapshot(chartArea.Border as XlsChartBorder, chartArea.Interior as XlsChartInterior, chartArea.Fill as FillFormat4, chartArea.Shadow, chartArea.Format3D);
                        ShapeXmlReader.ReadRelatedContent(reader, frameFormat, chart.ParentWorkbook.DataHolder, relations);
                        break;

                    case 3:
                        chart.Style = ShapeXmlReader.ReadIntValue(reader);
                        break;

                    case 4:
                        ReadChartDataHolder(reader, chart, relations);
                        break;

                    case 5:
                        ReadPivotTableSource(reader, chart);
                        break;

                    case 6:
                        ReadChartPageSetup(reader, chart, relations);
                        break;

                    case 7:
                        ReadChartButtonsContainer(reader, chart);
                        break;

                    case 8:
                        // The whole element is kept as a raw stream and is not interpreted here.
                        chart.AlternateContent = ShapeParser.ReadNodeAsStream(reader);
                        break;

                    case 9:
                        ReadDefaultTextProperty(reader, chart);
                        break;

                    default:
                        reader.Read();
                        continue;
                }
            }

            // Runs only after the loop, once every child element has been applied to the chart.
            chart.DetectIsInRowOnParsing();

            // Steps past the node that ended the loop, normally the root's closing tag.
            reader.Read();
        }

        /// <summary>
        /// Validates the reader's current element and stores the whole element as a stream in
        /// chart.DefaultTextProperty. It then reads that stream again with a separate reader and,
        /// for each child, skips it or reads the default font from it.
        /// </summary>
        private void ReadDefaultTextProperty(XmlReader reader, XlsChart chart)
        {
            XmlReader textReader;
            string elementName;
            if (reader == null)
                throw new ArgumentNullException("");

            if (reader.LocalName != "autoTitleDeleted")
                throw new XmlException("");

            if (chart == null)
                throw new ArgumentNullException("txPr");
            chart.DefaultTextProperty = ShapeParser.ReadNodeAsStream(reader);
            // The stream is rewound so that the new reader starts at its beginning; the stream
            // stays on the chart after this method returns.
            chart.DefaultTextProperty.Position = 0;
            textReader = UtilityMethods.CreateReader(chart.DefaultTextProperty);

            if (textReader.LocalName != "")
                throw new XmlException();

            // A self-closing element has no children to look at, so control goes straight to the
            // final Read.
            if (!textReader.IsEmptyElement)
            {
                textReader.Read();
                while (textReader.NodeType != XmlNodeType.EndElement)
                {
                    if (textReader.NodeType != XmlNodeType.Element)
                    {
                        textReader.Skip();
                        continue;
                    }

                    if ((elementName = textReader.LocalName) == null)
                    {
                        textReader.Skip();
                        continue;
                    }

                    if (elementName == "autoTitleDeleted")
                    {
                        SkipElement(textReader, chart);
                    }
                    else if (elementName == "")
                    {
                        ReadDefaultFont(textReader, chart);
                    }
                    else
                    {
                        textReader.Skip();
                    }
                }
            }

            // Advances only the separate reader, which is a local and is not used again.
            textReader.Read();
        }

        /// <summary>
        /// Checks the arguments and the element name, then discards the current element.
        /// MoveToElement returns the reader from any attribute to the element itself, so that Skip
        /// removes the element together with all of its children.
        /// </summary>
        private void SkipElement(XmlReader reader, XlsChart chart)
        {
            if (reader == null)
                throw new ArgumentNullException("suppressTitle");

            if (chart == null)
                throw new ArgumentNullException("suppressTitle");

            if (reader.LocalName != "")
                throw new XmlException();

            reader.MoveToElement();
            reader.Skip();
        }

        /// <summary>
        /// Reads forward until the closing tag of a chart element. Each txPr element found on the
        /// way is read as default run properties, using the worksheet reader from the workbook data
        /// holder, and applied to the chart font and then to the axes. The continue after a match
        /// depends on ReadDefaultRunProperties moving the reader; any other node is passed with
        /// Read.
        /// </summary>
        private void ReadDefaultFont(XmlReader reader, XlsChart chart)
        {
            WorksheetPartWriter dataHolder = chart.DataHolder;
            WorkbookDataHolder holder = dataHolder.GetContext();
            while (reader.LocalName != "chart" || reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "txPr")
                {
                    MellaRio.Core.Spreadsheet.XmlReaders.TextSettings settings = ShapeXmlReader.ReadDefaultRunProperties(reader, holder.GetWorksheetReader());
                    ShapeXmlReader.ApplyFontSettings(chart.Font, settings);

                    SetAxesFont(chart);

                    continue;
                }

                reader.Read();
            }
        }
        /// <summary>
        /// Sets the inner charts chartFont.
        /// </summary>
        /// <param name="chart"></param>
        private void SetAxesFont(XlsChart chart)
        {
            // Covers the primary and secondary category and value axes. A null axis passes through
            // the cast and is filtered out below, while a non-null axis of another type makes the
            // cast throw.
            List<XlsChartAxis> axes = new List<XlsChartAxis>()
            {
                (XlsChartAxis)chart.PrimaryCategoryAxis,
                (XlsChartAxis)chart.PrimaryValueAxis,
                (XlsChartAxis)chart.SecondaryValueAxis,
                (XlsChartAxis)chart.SecondaryCategoryAxis
            };
            foreach (XlsChartAxis axis in axes)
            {
                if (axis != null)
                {
                    // Only axes that still use default text settings take the chart font, so axes
                    // with their own text settings keep them.
                    if (axis.IsDefaultTextSettings)
                    {
                        // IsChartFont is true only while the font is assigned and is reset
                        // straight after. Each axis gets the result of its own Clone call.
                        axis.IsChartFont = true;
                        axis.Font = (IFont)chart.Font.Clone(chart);
                        axis.IsChartFont = false;
                    }
                }
            }
        }
        /// <summary>
        /// Reads the element that holds the chart buttons groups.
        /// </summary>
        /// <param name="reader">The reader to read from.</param>
        /// <param name="chart">The chart to write to.</param>
        private void ReadChartButtonsContainer(XmlReader reader, XlsChart chart)
        {
            // Checks the arguments and returns at once, moving past the tag, when the element is
            // self-closing. Otherwise it sends each roundedCorners child to ReadChartButtonsGroup
            // and skips every other child with its whole subtree.
            if (reader == null)
                throw new ArgumentNullException("chartRoundedCorners");
            if (chart == null)
                throw new ArgumentNullException("chartRoundedCorners");
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            reader.Read();
            string elementName;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    // Non-element nodes such as whitespace are passed one at a time, not skipped
                    // as subtrees.
                    reader.Read();
                    continue;
                }

                if ((elementName = reader.LocalName) == null)
                {
                    reader.Skip();
                    continue;
                }
                switch (elementName)
                {
                    case "roundedCorners":
                        ReadChartButtonsGroup(reader, chart);
                        break;

                    default:
                        reader.Skip();
                        continue;
                }
            }

            // Consumes the container's closing tag so that the caller's loop continues after it.
            reader.Read();
        }
        /// <summary>
        /// Reads a group of chart buttons.
        /// </summary>
        /// <param name="reader">The reader to read from.</param>
        /// <param name="chart">The chart to write to.</param>
        private void ReadChartButtonsGroup(XmlReader reader, XlsChart chart)
        {
            // Works like ReadChartButtonsContainer one level deeper, sending roundedCorners
            // children to ReadChartButtons. It has no check for a self-closing element, so it
            // always steps into the element first.
            if (reader == null)
                throw new ArgumentNullException("roundedCorners");
            if (chart == null)
                throw new ArgumentNullException("roundedCorners");
            reader.Read();

            string elementName;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }

                if ((elementName = reader.LocalName) == null)
                {
                    reader.Skip();
                    continue;
                }
                switch (elementName)
                {
                    case "roundedCorners":
                        ReadChartButtons(reader, chart);
                        break;

                    default:
                        reader.Skip();
                        continue;
                }
            }

            // Consumes the group's closing tag, which leaves the container loop on the group's
            // next sibling.
            reader.Read();
        }
    }
}
