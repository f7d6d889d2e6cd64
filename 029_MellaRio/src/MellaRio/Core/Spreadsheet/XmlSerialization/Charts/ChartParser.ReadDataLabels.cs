/*
 * Reads the children of a chart data-labels XML element into an IChartDataLabels object, walking
 * sibling nodes until the enclosing end element and dispatching each element by local name through
 * a name-to-index table that is built once. The show-flag children are read only when the flag is
 * not already true and not already marked as set, so a value already on the object wins over the
 * file. Text properties read for a default data point are handed to the other points in its
 * collection whose labels have a non-default paragraph type. Unrecognised elements go to the
 * area-frame reader, sometimes first through ReadDataLabelsWithSize. ReadDataLabelsWithSize steps
 * down into ReadDataLabelsCore, which can turn on leader lines and raise the workbook version to
 * Excel 2013.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Charts;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

namespace MellaRio.Core.Spreadsheet.XmlSerialization.Charts
{
    //// ChartParser parses Xml chart object.
    public partial class ChartParser
    {
        #region Methods


        /// <summary>
        /// Starts on the reader's current node, so the caller must already have moved onto the
        /// first child, and loops until it meets an EndElement at that level; comments, whitespace
        /// and other non-element nodes are skipped.
        /// </summary>
        private void ReadDataLabels(XmlReader reader, IChartDataLabels dataLabels, WorksheetXmlReader worksheetReader, WorkbookDataHolder holder)
        {
            int num3 = 16;
            // Only reader and dataLabels are checked; worksheetReader and holder are passed on
            // unchecked to the text-property and area-frame readers.
            if (reader == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("", num3));
            }
            if (dataLabels == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("", num3));
            }
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }
                string localName = reader.LocalName;
                // Stays -1 when the local name is null, which sends the element to the default
                // branch.
                int index = -1;
                if (localName != null)
                {
                    // The table is built on first use and kept in a static field reused by every
                    // later call; its twelve names map to 0 through 11, matching the switch cases
                    // below.
                    if (LookupTables.LookupTable106 == null)
                    {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
                        dictionary.Add(RecordTableEnumerator.b("", num3), 0);
                        dictionary.Add(RecordTableEnumerator.b("", num3), 1);
                        dictionary.Add(RecordTableEnumerator.b("", num3), 2);
                        dictionary.Add(RecordTableEnumerator.b("", num3), 3);
                        dictionary.Add(RecordTableEnumerator.b("", num3), 4);
                        dictionary.Add(RecordTableEnumerator.b("", num3), 5);
                        dictionary.Add(RecordTableEnumerator.b("", num3), 6);
                        dictionary.Add(RecordTableEnumerator.b("", num3), 7);
                        dictionary.Add(RecordTableEnumerator.b("", num3), 8);
                        dictionary.Add(RecordTableEnumerator.b("", num3), 9);
                        dictionary.Add(RecordTableEnumerator.b("", num3), 10);
                        dictionary.Add(RecordTableEnumerator.b("", num3), 11);
                        LookupTables.LookupTable106 = dictionary;
                    }
                    // TryGetValue leaves 0 in index on a miss, so without this reset an unknown
                    // name would be handled as case 0 instead of reaching default.
                    if (!LookupTables.LookupTable106.TryGetValue(localName, out index))
                    {
                        index = -1;
                    }
                }
                switch (index)
                {
                    case 0:
                        string positionText = ShapeXmlReader.ReadStringValue(reader);
                        // Parsing ignores case, and an unknown value makes Enum.Parse throw
                        // ArgumentException; the result is cast to DataLabelPositionType by its
                        // underlying number, so both enums must use the same numbering.
                        XLSXDataLabelPos position = (XLSXDataLabelPos)Enum.Parse(typeof(XLSXDataLabelPos), positionText, true);
                        dataLabels.Position = (DataLabelPositionType)position;
                        break;
                    case 1:
                        // Cases 1 and 3 to 7 share this guard: if the flag is already true or was
                        // explicitly set, the element is skipped unread, so the stored value is
                        // never overwritten.
                        if (dataLabels.HasLegendKey || (dataLabels as XlsChartDataLabels).IsLegendKeySet)
                        {
                            reader.Skip();
                        }
                        else
                        {
                            dataLabels.HasLegendKey = ShapeXmlReader.ReadBooleanValue(reader);
                        }
                        break;
                    case 2:
                        // Leader lines have no such guard, so each occurrence overwrites the
                        // previous value.
                        bool showLeaderLines = ShapeXmlReader.ReadBooleanValue(reader);
                        dataLabels.ShowLeaderLines = showLeaderLines;
                        break;
                    case 3:
                        if (dataLabels.HasValue || (dataLabels as XlsChartDataLabels).IsValueSet)
                        {
                            reader.Skip();
                        }
                        else
                        {
                            dataLabels.HasValue = ShapeXmlReader.ReadBooleanValue(reader);
                        }
                        break;
                    case 4:
                        if (dataLabels.HasCategoryName || (dataLabels as XlsChartDataLabels).IsCategoryNameSet)
                        {
                            reader.Skip();
                        }
                        else
                        {
                            dataLabels.HasCategoryName = ShapeXmlReader.ReadBooleanValue(reader);
                        }
                        break;
                    case 5:
                        if (dataLabels.HasPercentage || (dataLabels as XlsChartDataLabels).IsPercentageSet)
                        {
                            reader.Skip();
                        }
                        else
                        {
                            dataLabels.HasPercentage = ShapeXmlReader.ReadBooleanValue(reader);
                        }
                        break;
                    case 6:
                        if (dataLabels.HasBubbleSize || (dataLabels as XlsChartDataLabels).IsBubbleSizeSet)
                        {
                            reader.Skip();
                        }
                        else
                        {
                            dataLabels.HasBubbleSize = ShapeXmlReader.ReadBooleanValue(reader);
                        }
                        break;
                    case 7:
                        if (dataLabels.HasSeriesName || (dataLabels as XlsChartDataLabels).IsSeriesNameSet)
                        {
                            reader.Skip();
                        }
                        else
                        {
                            dataLabels.HasSeriesName = ShapeXmlReader.ReadBooleanValue(reader);
                        }
                        break;
                    case 8:
                        // Taken before reading because ReadElementContentAsString moves the reader
                        // past the element.
                        bool isEmpty = reader.IsEmptyElement;
                        XmlTextReader textReader = reader as XmlTextReader;
                        // A delimiter can be only whitespace, such as a single space, which an
                        // XmlTextReader not set to report all whitespace could drop; the setting
                        // is switched to All for this one read and then restored.
                        if (textReader != null && textReader.WhitespaceHandling != WhitespaceHandling.All)
                        {
                            WhitespaceHandling whitespaceHandling = textReader.WhitespaceHandling;
                            textReader.WhitespaceHandling = WhitespaceHandling.All;
                            dataLabels.Delimiter = reader.ReadElementContentAsString();
                            textReader.WhitespaceHandling = whitespaceHandling;
                        }
                        else
                        {
                            dataLabels.Delimiter = reader.ReadElementContentAsString();
                        }
                        // An element with content that still reads as "" gets a fixed fallback
                        // delimiter, while an empty element such as <x/> keeps "".
                        if (!isEmpty && dataLabels.Delimiter == "")
                        {
                            dataLabels.Delimiter = RecordTableEnumerator.b("", num3);
                        }
                        break;
                    case 9:
                        // After the text properties are parsed, the labels' parent is treated as a
                        // data point; when it is the default point and its labels' text area has
                        // text, that text area is assigned to each point in the same collection
                        // that has data labels whose paragraph type is not Default.
                        this.ParseTextProperties(reader, dataLabels as IChartTextAreaExtended, worksheetReader);
                        IChartDataPoint chartDataPoint = (IChartDataPoint)(dataLabels as XlsChartDataLabels).Parent;
                        if (chartDataPoint.IsDefault && (chartDataPoint.DataLabels as XlsChartDataLabels).TextArea.Text != null)
                        {
                            XlsChartTextArea xlsChartTextArea = (chartDataPoint.DataLabels as XlsChartDataLabels).TextArea;
                            ChartDataPointsCollection dataPoints = (ChartDataPointsCollection)chartDataPoint.Parent;
                            foreach (XlsChartDataPoint current in dataPoints)
                            {
                                if (!current.HasDataLabels || (current.DataLabels as XlsChartDataLabels).ParagraphType == ChartParagraphType.Default)
                                    continue;
                                (current.DataLabels as XlsChartDataLabels).TextArea = xlsChartTextArea;
                            }
                        }
                        break;
                    case 10:
                        // An empty string leaves the current number format as it is; any other
                        // result, null included, is assigned.
                        string numberFormat = ShapeXmlReader.ReadAttributeValueOrNull(reader);
                        if (numberFormat != "")
                        {
                            (dataLabels as XlsChartDataLabels).NumberFormat = numberFormat;
                        }
                        break;
                    case 11:
                        // The element at index 11 is ignored, along with its whole subtree.
                        reader.Skip();
                        break;
                    default:
                        // A new, empty relations collection is made for each unrecognised element
                        // and passed to both readers below.
                        RelationsCollection relationsCollection = new RelationsCollection();
                        // The nested reader runs only for one particular element name, and only
                        // when the parent chart's start type differs from one particular value;
                        // the area-frame reader then runs for every unrecognised element, with the
                        // same 10f argument.
                        if (reader.LocalName == RecordTableEnumerator.b("", num3)
                            && (dataLabels as ChartDataLabels).Format.ParentChart.ChartStartType != RecordTableEnumerator.b("", num3))
                        {
                            ReadDataLabelsWithSize(reader, dataLabels as IChartTextAreaExtended, relationsCollection, holder, 10f);
                        }
                        ShapeXmlReader.ReadAreaFrame(reader, dataLabels as IChartTextAreaExtended, relationsCollection, holder, 10f);
                        break;
                }
            }
        }

        /// <summary>
        /// Steps into the current element and scans its children; for a child with one particular
        /// name whose named attribute has one particular value, it turns on leader lines through
        /// the IChartDataLabels cast and sets the workbook version to Excel 2013. Other children
        /// are skipped.
        /// </summary>
        private static void ReadDataLabelsCore(XmlReader reader, IChartTextAreaExtended textArea, RelationsCollection relations, WorkbookDataHolder holder)
        {
            int num = 17;
            if (reader == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("", num));
            }
            // Moves from the start tag onto its first child.
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string localName = reader.LocalName;
                    if (localName != null && localName == RecordTableEnumerator.b("", num))
                    {
                        if (reader.MoveToAttribute(RecordTableEnumerator.b("", num))
                            && reader.Value == RecordTableEnumerator.b("", num))
                        {
                            (textArea as IChartDataLabels).ShowLeaderLines = true;
                            holder.GetWorkbook().Version = ExcelVersion.Version2013;
                        }
                        // Read rather than Skip, so the reader moves from the matched element, or
                        // from its attribute, to the next node.
                        reader.Read();
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
            // Consumes the closing end element so the caller continues at the next sibling.
            reader.Read();
        }

        /// <summary>
        /// Uses the same descent one level higher: it steps into the element and hands each child
        /// with one particular name to ReadDataLabelsCore, skipping all others. It returns with the
        /// reader on the closing end element, without consuming it.
        /// </summary>
        private static void ReadDataLabelsWithSize(XmlReader reader, IChartTextAreaExtended textArea, RelationsCollection relations, WorkbookDataHolder holder, float? fontSize)
        {
            int num = 17;
            // Moves from the start tag onto its first child before the scan.
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string localName = reader.LocalName;
                    if (localName != null && localName == RecordTableEnumerator.b("", num))
                    {
                        ReadDataLabelsCore(reader, textArea, relations, holder);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
        }

        #endregion
    }
}
