/*
 * Reads chart XML into an XlsChart, filling its series list and related chart settings. The series
 * loops record the latest pivotSource type name and roundedCorners flag. At each "ser" element
 * they build an XlsChartSerie whose vary-color option follows that flag. ParseChartElement and
 * ParseSeriesFormat step into their element, hand series reading to ParseSingleSeries, then handle
 * the remaining children and consume the closing tag. CompareAxisIdsAndWrite copies a group into
 * memory and replaces the caller's reader with one over that copy, so the caller must keep reading
 * from the reader returned through the ref parameter.
 */
namespace MellaRio.Core.Spreadsheet.XmlSerialization.Charts;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System;

using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;

public partial class ChartParser
{
    /// <summary>
    /// Copies the current children into a new "ax" wrapper in a memory stream. Returns whether an
    /// "ax" child's integer value matches neither the primary value axis id nor the primary
    /// category axis id. Example: with value id 10 and category id 20, a child value of 30 gives
    /// true and 20 gives false. Each "ax" child overwrites flag3, so only the last one decides the
    /// result.
    /// </summary>
    private bool CompareAxisIdsAndWrite(XlsChart xlsChart, ref XmlReader reader)
    {
        bool flag3 = false;
        MemoryStream memoryStream = new MemoryStream();
        XmlWriter writer = XmlWriter.Create(memoryStream, new XmlWriterSettings()
        {
            Encoding = Encoding.UTF8
        });
        writer.WriteStartElement("ax");
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "ax")
            {
                string name = reader.LocalName;
                int num1 = ShapeXmlReader.ReadIntValue(reader);
                int valueAxisId = ((XlsChartAxis)xlsChart.PrimaryValueAxis).AxisId;
                int categoryAxisId = ((XlsChartAxis)xlsChart.PrimaryCategoryAxis).AxisId;
                flag3 = num1 != valueAxisId && num1 != categoryAxisId;
                ChartTextAreaWriter.WriteNamedElement(writer, name, num1.ToString());
            }
            else if (reader.NodeType == XmlNodeType.Element)
                writer.WriteNode(reader, false);
            else
                reader.Skip();
        }
        // Closing and flushing the wrapper must come before the stream is rewound and read back,
        // or the copy would be incomplete.
        writer.WriteEndElement();
        writer.Flush();
        // Moves the original reader past its end tag before it is replaced by a reader over the
        // copy.
        reader.Read();
        memoryStream.Position = 0L;
        reader = XmlReader.Create(memoryStream);
        // Positions the new reader on the "ax" wrapper element, where the caller resumes.
        reader.Read();
        return flag3;
    }

    /// <summary>
    /// Scans sibling elements until an end tag or an unrecognised element, leaving that element
    /// unread for the caller.
    /// </summary>
    private void ParseChartSeries(
      XmlReader reader,
      XlsChart xlsChart,
      bool declared,
      RelationsCollection ownerWorkBook,
      List<XlsChartSerie> series,
      bool isPrimary)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (xlsChart == null)
            throw new ArgumentNullException("chart");
        bool readNext = true;
        bool flag = false;
        string typeName = null;
        XlsChartSerie ser = null;
        while (reader.NodeType != XmlNodeType.EndElement && readNext)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                if (reader.NodeType == XmlNodeType.Whitespace)
                    reader.Skip();
                continue;
            }
            string localName = reader.LocalName;
            if (localName == "pivotSource")
            {
                typeName = ShapeXmlReader.ReadStringValue(reader);
            }
            else if (localName == "roundedCorners")
            {
                flag = ShapeXmlReader.ReadBooleanValue(reader);
            }
            else if (localName == "ser")
            {
                // The type comes from the most recent pivotSource, so a pivotSource after a "ser"
                // does not change series already read.
                ExcelChartType chartType = ParseChartTypeFromName(typeName, declared);
                ser = ParseSeriesWithAxis(reader, xlsChart, chartType, ownerWorkBook, isPrimary);
                // roundedCorners only affects series that follow it in the document.
                if (flag && ser != null)
                    ser.Format.Options.IsVaryColor = true;
                series.Add(ser);
            }
            else if (localName == "")
            {
                reader.Skip();
            }
            else if (localName == "")
            {
                reader.Skip();
            }
            else
            {
                readNext = false;
            }
        }
        // A pivot chart with no series still gets its chart type stored on the chart.
        if (xlsChart.HasPivotTable && series.Count == 0)
            xlsChart.PivotChartType = ParseChartTypeFromName(typeName, declared);
    }

    /// <summary>
    /// Works like ParseChartSeries but resolves the type with ParseChartTypeOrDefault and reads
    /// with ParseSeries. All series are added to the series list, and the first one (or null if
    /// there are none) is returned.
    /// </summary>
    private XlsChartSerie ParseSingleSeries(
      XmlReader reader,
      XlsChart xlsChart,
      bool declared,
      RelationsCollection ownerWorkBook,
      List<XlsChartSerie> series,
      WorksheetXmlReader worksheetReader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (xlsChart == null)
            throw new ArgumentNullException("chart");
        bool readNext = true;
        bool flag = false;
        string typeName = null;
        XlsChartSerie xlsChartSerie = null;
        while (reader.NodeType != XmlNodeType.EndElement && readNext)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                // Non-element nodes such as whitespace and comments are skipped here.
                reader.Skip();
                continue;
            }
            string localName = reader.LocalName;
            if (localName == "pivotSource")
            {
                typeName = ShapeXmlReader.ReadStringValue(reader);
            }
            else if (localName == "roundedCorners")
            {
                flag = ShapeXmlReader.ReadBooleanValue(reader);
            }
            else if (localName == "ser")
            {
                ExcelChartType chartType = ParseChartTypeOrDefault(typeName, declared);
                XlsChartSerie ser = ParseSeries(reader, xlsChart, chartType, ownerWorkBook, worksheetReader);
                if (flag && ser != null)
                    ser.Format.Options.IsVaryColor = true;
                series.Add(ser);
                // Only the first parsed series is kept as the return value.
                if (xlsChartSerie == null)
                    xlsChartSerie = ser;
            }
            else if (localName == "")
            {
                reader.Skip();
            }
            else if (localName == "dropLines")
            {
                // dropLines is stored as a raw stream on the chart instead of being parsed.
                xlsChart.DropLinesStream = ShapeParser.ReadNodeAsStream(reader, true);
            }
            else
            {
                readNext = false;
            }
        }
        if (xlsChart.HasPivotTable && series.Count == 0)
            xlsChart.PivotChartType = ParseChartTypeOrDefault(typeName, declared);
        return xlsChartSerie;
    }

    /// <summary>
    /// Requires the reader to be on an areaChart element; any other name throws XmlException.
    /// Series are read with declared set to true.
    /// </summary>
    private void ParseChartElement(
      XmlReader reader,
      XlsChart xlsChart,
      RelationsCollection ownerWorkBook,
      Dictionary<int, int> originals,
      WorksheetXmlReader worksheetReader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (xlsChart == null)
            throw new ArgumentNullException("chart");
        if (reader.LocalName != "areaChart")
            throw new XmlException("");
        reader.Read();
        List<XlsChartSerie> series = new List<XlsChartSerie>();
        ParseSingleSeries(reader, xlsChart, true, ownerWorkBook, series, worksheetReader);
        // After the series, the remaining children up to the end tag are either mapped to axes
        // through the originals dictionary or skipped.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "")
                ReadAxisMapping(reader, series, originals);
            else
                reader.Skip();
        }
        // Consumes the end tag so the caller resumes at the next sibling.
        reader.Read();
    }

    /// <summary>
    /// Does not check the element name and reads series with declared set to false. The later
    /// children apply to the first series that ParseSingleSeries returns.
    /// </summary>
    private void ParseSeriesFormat(
      XmlReader reader,
      XlsChart xlsChart,
      RelationsCollection ownerWorkBook,
      Dictionary<int, int> originals,
      WorksheetXmlReader worksheetReader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (xlsChart == null)
            throw new ArgumentNullException("reader");
        reader.Read();
        List<XlsChartSerie> series = new List<XlsChartSerie>();
        XlsChartSerie ser = ParseSingleSeries(reader, xlsChart, false, ownerWorkBook, series, worksheetReader);
        bool roundedCorners = false;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // When no series was read, every remaining child is skipped.
            if (reader.NodeType != XmlNodeType.Element || ser == null)
            {
                reader.Skip();
                continue;
            }
            string localName = reader.LocalName;
            if (localName == "")
            {
                ParseDropBars(reader, ser, ownerWorkBook);
            }
            else if (localName == "roundedCorners")
            {
                roundedCorners = ShapeXmlReader.ReadBooleanValue(reader);
                if (roundedCorners)
                {
                    XlsChartSerieDataFormat dataFormat = (XlsChartSerieDataFormat)ser.Format;
                    _ = dataFormat.MarkerFormat;
                }
            }
            else if (localName == "")
            {
                ParseHiLowLines(reader, ser);
            }
            else if (localName == "")
            {
                ReadAxisMapping(reader, series, originals);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the end tag so the caller resumes at the next sibling.
        reader.Read();
    }
}
