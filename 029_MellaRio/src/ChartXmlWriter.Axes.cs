/*
 * Writes the XML for one chart group: a group element that holds a header, the series that share
 * the given series' chart group, the gap width and depth, a bar shape value and the ids of the
 * axes the group uses. WriteChartGroup sets the order. WriteSerieHeader writes a type element,
 * then calls WriteSerieChartType and WriteVaryColors, then WriteSerieList, which writes each
 * series through a SerieWriter delegate and returns how many it wrote. After that come the gap
 * values, WriteSerieFormat and WriteAxes. WriteAxes adds the category and value axis ids to
 * chart.SerializedAxisIds, a collection that lives on the chart and grows with every call for that
 * chart. WriteChartType2 is a separate path that starts an element, writes type elements and may
 * write a shape chosen from the pivot chart type.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartXmlWriter
{
    /// <summary>
    /// Writes one id element for each axis the series is drawn against: category first, then value,
    /// then optionally the series axis. The category and value ids are also appended to the chart's
    /// SerializedAxisIds.
    /// </summary>
    private void WriteAxes(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\u0015\f\u0001>\u0011\u000b\u0000;.\u000b", 7));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\u0015\f\u0001>\u0011\u000b\u0000;.\u000b", 7));
        }
        if (serie == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\u0015\f\u0001>\u0011\u000b\u0000;.\u000b", 7));
        }
        // The series' UsePrimaryAxis flag picks the primary or the secondary pair of axes for both
        // the category and the value lookups below.
        bool usePrimaryAxis = serie.UsePrimaryAxis;
        XlsChartAxis xlsChartAxis;
        if (usePrimaryAxis)
        {
            xlsChartAxis = (XlsChartAxis)chart.PrimaryCategoryAxis;
        }
        else
        {
            xlsChartAxis = (XlsChartAxis)chart.SecondaryCategoryAxis;
        }
        if (xlsChartAxis == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\u0015\f\u0001>\u0011\u000b\u0000;.\u000b", 7));
        }
        XmlWriter xmlWriter = writer;
        // The element carries only the numeric AxisId, written with the default ToString
        // formatting.
        string localName = RecordTableEnumerator.b("\u0015\f\u0001>\u0011\u000b\u0000;.\u000b", 7);
        int axisId = xlsChartAxis.AxisId;
        ChartTextAreaWriter.WriteNamedElement(xmlWriter, localName, axisId.ToString());
        // Nothing here checks for duplicates, so each call for the same chart appends again, even
        // when the axis id is already in the collection.
        chart.SerializedAxisIds.Add(xlsChartAxis.AxisId);
        // The same variable is reused for the value axis from the same primary or secondary side.
        if (usePrimaryAxis)
        {
            xlsChartAxis = (XlsChartAxis)chart.PrimaryValueAxis;
        }
        else
        {
            xlsChartAxis = (XlsChartAxis)chart.SecondaryValueAxis;
        }
        XmlWriter xmlWriter2 = writer;
        string localName2 = RecordTableEnumerator.b("\u0015\f\u0001>\u0011\u000b\u0000;.\u000b", 7);
        int axisId2 = xlsChartAxis.AxisId;
        ChartTextAreaWriter.WriteNamedElement(xmlWriter2, localName2, axisId2.ToString());
        chart.SerializedAxisIds.Add(xlsChartAxis.AxisId);
        // The series axis is written only when the chart reports it as available. It is always the
        // primary series axis, whatever UsePrimaryAxis says, and its id is not added to
        // SerializedAxisIds.
        if (chart.IsSeriesAxisAvail)
        {
            xlsChartAxis = (XlsChartAxis)chart.PrimarySerieAxis;
            XmlWriter xmlWriter3 = writer;
            string localName3 = RecordTableEnumerator.b("\u0015\f\u0001>\u0011\u000b\u0000;.\u000b", 7);
            int axisId3 = xlsChartAxis.AxisId;
            ChartTextAreaWriter.WriteNamedElement(xmlWriter3, localName3, axisId3.ToString());
        }
    }

    /// <summary>
    /// Starts an element and writes a type element whose value depends on the pivot chart type's
    /// enum name. It then calls WriteChartType3 and, for some types, writes a shape element.
    /// </summary>
    private void WriteChartType2(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\u0015\u000b\u000b>\f\u0011", 9));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\u0015\u000b\u000b>\f\u0011", 9));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("\u0013\u0010\u0001*\u001a\u000b!\u0006./R", 9), RecordTableEnumerator.b("\u0013\u0010\u0001*\u001a\u000b!\u0006./R", 9));
        // The enum member's name, such as "ConeBarStacked", is tested by substring below rather
        // than by comparing enum values.
        string pivotChartType = chart.PivotChartType.ToString();
        string value;
        if (pivotChartType.Contains(RecordTableEnumerator.b("", 9)))
        {
            value = RecordTableEnumerator.b("\u001e\n\f%", 9);
        }
        else
        {
            value = RecordTableEnumerator.b("", 9);
        }
        string localName = RecordTableEnumerator.b("\u0015\n\f*", 9);
        ChartTextAreaWriter.WriteNamedElement(writer, localName, value);
        // WriteChartType3 runs for every chart type before the check that may return early, so its
        // output always follows the type element.
        WriteChartType3(writer, chart);
        // Unless the type name matches one of the three substrings, the method returns here and
        // writes no shape.
        if (!pivotChartType.Contains(RecordTableEnumerator.b("", 9)) && !pivotChartType.Contains(RecordTableEnumerator.b("", 9)) && !pivotChartType.Contains(RecordTableEnumerator.b("", 9)))
        {
            return;
        }
        BaseFormatType shapeRenderType;
        TopFormatType topType;
        // Cylinder types map to a circular base with a straight top, cone types to a circular base
        // with a sharp top, and pyramid types to a rectangular base with a sharp top. A type that
        // passes the name test but is not listed reaches the default case and throws
        // ArgumentException.
        switch (chart.PivotChartType)
        {
            case ExcelChartType.CylinderClustered:
            case ExcelChartType.CylinderStacked:
            case ExcelChartType.Cylinder100PercentStacked:
            case ExcelChartType.CylinderBarClustered:
            case ExcelChartType.CylinderBarStacked:
            case ExcelChartType.CylinderBar100PercentStacked:
            case ExcelChartType.Cylinder3DClustered:
                shapeRenderType = BaseFormatType.Circle;
                topType = TopFormatType.Straight;
                break;
            case ExcelChartType.ConeClustered:
            case ExcelChartType.ConeStacked:
            case ExcelChartType.Cone100PercentStacked:
            case ExcelChartType.ConeBarClustered:
            case ExcelChartType.ConeBarStacked:
            case ExcelChartType.ConeBar100PercentStacked:
            case ExcelChartType.Cone3DClustered:
                shapeRenderType = BaseFormatType.Circle;
                topType = TopFormatType.Sharp;
                break;
            case ExcelChartType.PyramidClustered:
            case ExcelChartType.PyramidStacked:
            case ExcelChartType.Pyramid100PercentStacked:
            case ExcelChartType.PyramidBarClustered:
            case ExcelChartType.PyramidBarStacked:
            case ExcelChartType.PyramidBar100PercentStacked:
            case ExcelChartType.Pyramid3DClustered:
                shapeRenderType = BaseFormatType.Rectangle;
                topType = TopFormatType.Sharp;
                break;
            default:
                throw new ArgumentException(RecordTableEnumerator.b("", 9));
        }
        // For example, PyramidBarStacked reaches here as Rectangle with Sharp, and WriteShape
        // turns that pair into its rectangle-and-sharp value.
        WriteShape(writer, shapeRenderType, topType);
    }

    /// <summary>
    /// Writes a complete group element and returns the number of series written, as counted by
    /// WriteSerieList through WriteSerieHeader. The children follow a fixed order: header and
    /// series, gap width, gap depth, series format, then axis ids.
    /// </summary>
    private int WriteChartGroup(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\u0010\u0001\u0000*\u001a", 13));
        }
        if (chart != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("\u0010\u0001\u0000*\u001a", 13), RecordTableEnumerator.b("\u0010\u0001\u0000*\u001a", 13));
            // The series must be written before the gap and axis elements, because this call also
            // produces the return value.
            int result = WriteSerieHeader(writer, chart, serie);
            // Gap width comes from the passed series' format options, while gap depth below comes
            // from the chart itself.
            IChartFormat options = serie.Format.Options;
            int gapWidth = options.GapWidth;
            string localName = RecordTableEnumerator.b("\u0010\u0001\u0000*\u001a", 13);
            ChartTextAreaWriter.WriteNamedElement(writer, localName, gapWidth.ToString());
            WriteGapDepth(writer, chart);
            WriteSerieFormat(writer, chart, serie);
            WriteAxes(writer, chart, serie);
            // Closes the group element opened above, so every child written in between ends up
            // inside it.
            writer.WriteEndElement();
            return result;
        }
        throw new ArgumentNullException(RecordTableEnumerator.b("\u0010\u0001\u0000*\u001a", 13));
    }

    /// <summary>
    /// Writes the chart's GapDepth as a single numeric element.
    /// </summary>
    private void WriteGapDepth(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\u0010\u0007\t7\b\u0010 \t%", 16));
        }
        if (chart != null)
        {
            XmlWriter xmlWriter = writer;
            string localName = RecordTableEnumerator.b("\u0010\u0007\t7\b\u0010 \t%", 16);
            int gapDepth = chart.GapDepth;
            ChartTextAreaWriter.WriteNamedElement(xmlWriter, localName, gapDepth.ToString());
            return;
        }
        throw new ArgumentNullException(RecordTableEnumerator.b("\u0010\u0007\t7\b\u0010 \t%", 16));
    }

    /// <summary>
    /// Maps a top type and a base type to one string and writes it as a single element. A circular
    /// base gives the same value for all three top types, so only rectangular bases differ by top.
    /// If topType is none of the three listed cases, the value stays null.
    /// </summary>
    private void WriteShape(XmlWriter writer, BaseFormatType baseType, TopFormatType topType)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\u0018!-\u00147\u0012\u0019+\t", 10));
        }
        string value = null;
        switch (topType)
        {
            case TopFormatType.Straight:
                if (baseType == BaseFormatType.Circle)
                {
                    value = RecordTableEnumerator.b("!7 &", 10);
                }
                else
                {
                    value = RecordTableEnumerator.b("'6", 10);
                }
                break;
            case TopFormatType.Sharp:
                if (baseType == BaseFormatType.Circle)
                {
                    value = RecordTableEnumerator.b("!7 &", 10);
                }
                else
                {
                    value = RecordTableEnumerator.b("15./3", 10);
                }
                break;
            case TopFormatType.Trunc:
                if (baseType == BaseFormatType.Circle)
                {
                    value = RecordTableEnumerator.b("!7 &", 10);
                }
                else
                {
                    value = RecordTableEnumerator.b("57\u0015-.64-", 10);
                }
                break;
        }
        ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("\u0018!-\u00147\u0012\u0019+\t", 10), value);
    }

    /// <summary>
    /// Writes the shape of one series from its data format. Each of the six top and base
    /// combinations gets its own value, unlike WriteShape, where all circular combinations share
    /// one value.
    /// </summary>
    private void WriteSerieFormat(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\u0016*,7\f\u0005+\u0012\u0011", 11));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\u0016*,7\f\u0005+\u0012\u0011", 11));
        }
        // The format is read through an as-cast to XlsChartSerieDataFormat, so only that format
        // type supplies BarTopType and BarType here.
        XlsChartSerieDataFormat dataFormat = serie.Format as XlsChartSerieDataFormat;
        TopFormatType barTopType = dataFormat.BarTopType;
        BaseFormatType barType = dataFormat.BarType;
        // Stays null when the top type is none of Straight, Sharp or Trunc, and is written that
        // way by the last line.
        string obj = null;
        switch (barTopType)
        {
            case TopFormatType.Straight:
            {
                if (barType == BaseFormatType.Circle)
                {
                    obj = RecordTableEnumerator.b("\u001c\n\u0017\r\u001b%=", 11);
                    break;
                }
                obj = RecordTableEnumerator.b("\u0017.\u00142\u0006-", 11);
                break;
            }
            case TopFormatType.Sharp:
            {
                if (barType == BaseFormatType.Circle)
                {
                    obj = RecordTableEnumerator.b("\u0017*\u001c4\r%=", 11);
                    break;
                }
                obj = RecordTableEnumerator.b("\u0017*\u001c4\r", 11);
                break;
            }
            case TopFormatType.Trunc:
            {
                if (barType == BaseFormatType.Circle)
                {
                    obj = RecordTableEnumerator.b("\u001f7\b%=", 11);
                    break;
                }
                obj = RecordTableEnumerator.b("\u001f7\b", 11);
                break;
            }
        }
        ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("\u0017\u0012\u00177\u0005,66", 11), obj);
    }

    /// <summary>
    /// Writes the header part of a group: one type element, the chart type and vary-colors
    /// elements, then the series list. It returns the series count from WriteSerieList.
    /// </summary>
    private int WriteSerieHeader(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\b\u001d<7\u0004\"", 1));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\b\u001d<7\u0004\"", 1));
        }
        // As in WriteChartType2, the series type's enum name is tested by substring to choose
        // between the two header values.
        string serieType = serie.SerieType.ToString();
        string localName;
        if (serieType.Contains(RecordTableEnumerator.b("\b\u001d<7\u0004\"", 1)))
        {
            localName = RecordTableEnumerator.b("\b\u001d<7\u0004\"", 1);
        }
        else
        {
            localName = RecordTableEnumerator.b("\b!<7\u0004\"", 1);
        }
        string localName2 = RecordTableEnumerator.b("\n\u0013<7\u0004\"", 1);
        string value = localName;
        ChartTextAreaWriter.WriteNamedElement(writer, localName2, value);
        WriteSerieChartType(writer, serie);
        WriteVaryColors(writer, serie);
        // WriteSeries is passed as the delegate, so each series in the group is written by
        // WriteSeries.
        return WriteSerieList(writer, chart, serie, new SerieWriter(WriteSeries));
    }

    /// <summary>
    /// Writes the given series and every later series in the same chart group, then returns how
    /// many it wrote.
    /// </summary>
    private int WriteSerieList(XmlWriter writer, XlsChart chart, XlsChartSerie serie, SerieWriter serieWriter)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\u0003*0\u0004<!", 19));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\u0003*0\u0004<!", 19));
        }
        if (serie == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\u0003*0\u0004<!", 19));
        }
        if (serieWriter == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\u0003*0\u0004<!", 19));
        }
        int chartGroup = serie.ChartGroup;
        // The addition order is used only when its count equals the series collection's count.
        // Otherwise the collection itself gives the order, so a partly filled addition list is
        // ignored.
        IList<IChartSerie> additionOrder = chart.Series.AdditionOrder;
        IChartSeries chartSerie = chart.Series;
        if (additionOrder.Count != chart.Series.Count)
        {
            additionOrder = chart.Series;
        }
        // FindSerieIndex gives the position to start from. The entry at that position is written
        // unconditionally, and entries before it are never visited.
        int index = FindSerieIndex(serie, additionOrder, chartSerie);
        serie = additionOrder[index] as XlsChartSerie;
        serieWriter(writer, serie);
        // The count starts at 1 for the series already written. For example, with the order A
        // (group 0), B (group 1), C (group 0) and a start at A, the loop writes C, skips B and
        // returns 2.
        int count = 1;
        for (int i = index + 1; i < additionOrder.Count; i++)
        {
            XlsChartSerie nextSerie = (XlsChartSerie)additionOrder[i];
            // The group to match is the passed series' ChartGroup, read before the series was
            // replaced by the entry at the found index.
            if (nextSerie.ChartGroup == chartGroup)
            {
                serieWriter(writer, nextSerie);
                count++;
            }
        }
        return count;
    }
}
