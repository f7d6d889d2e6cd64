/*
 * Writes the chart-group parts of a chart's XML: each method checks its writer and chart, opens an
 * element and writes its children in a fixed order. Chart-type names are picked by sorting an
 * ExcelChartType into circular, category, scatter or other, taken from one series
 * (WriteSerieChartType) or from the chart's PivotChartType (WriteChartType3). Methods that carry
 * series go through WriteSerieDetails or LocateSerieIndex. These hand WriteSerieList a SerieWriter
 * delegate for bar or line series and pass its int result back up. Several chart-level methods
 * open an element without closing it, leaving the caller to end it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class ChartXmlWriter
{
    /// <summary>
    /// Returns serie.Index unchanged when chartSeries is the very same object as series. Otherwise
    /// it scans series for the first entry whose ChartGroup equals serie.ChartGroup and returns
    /// that position, or -1 when nothing matches or the list is empty. Example: groups [0, 1, 1]
    /// with serie in group 1 give 1.
    /// </summary>
    private int FindSerieIndex(XlsChartSerie serie, IList<IChartSerie> series, IChartSeries chartSeries)
    {
        // This compares references, not contents, so an equal but distinct list falls through to
        // the scan.
        if (ReferenceEquals(chartSeries, series))
        {
            return serie.Index;
        }
        int count = series.Count;
        for (int i = 0; i < count; i++)
        {
            if ((series[i] as XlsChartSerie).ChartGroup == serie.ChartGroup)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Writes one named element whose value is one of four names, picked from the series' own
    /// SerieType; throws ArgumentNullException on a null writer or serie.
    /// </summary>
    private void WriteSerieChartType(XmlWriter writer, XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        if (serie == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        ExcelChartType serieType = serie.SerieType;
        string chartTypeName;
        // The tests run in this order, so a type that more than one classifier accepts takes the
        // first matching name; anything unmatched gets the last name.
        if (XlsChart.IsCircularChartType(serieType))
        {
            chartTypeName = RecordTableEnumerator.b("", 7);
        }
        else if (XlsChart.IsCategoryChartType(serieType))
        {
            chartTypeName = RecordTableEnumerator.b("", 7);
        }
        else if (XlsChart.IsScatterChartType(serieType))
        {
            chartTypeName = RecordTableEnumerator.b("", 7);
        }
        else
        {
            chartTypeName = RecordTableEnumerator.b("", 7);
        }
        ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 7), chartTypeName);
    }

    /// <summary>
    /// Same four-way choice as WriteSerieChartType, but driven by the chart's PivotChartType, so
    /// one name covers the whole chart rather than a single series.
    /// </summary>
    private void WriteChartType3(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        ExcelChartType pivotChartType = chart.PivotChartType;
        string chartTypeName;
        if (XlsChart.IsCircularChartType(pivotChartType))
        {
            chartTypeName = RecordTableEnumerator.b("", 17);
        }
        else if (XlsChart.IsCategoryChartType(pivotChartType))
        {
            chartTypeName = RecordTableEnumerator.b("", 17);
        }
        else if (XlsChart.IsScatterChartType(pivotChartType))
        {
            chartTypeName = RecordTableEnumerator.b("", 17);
        }
        else
        {
            chartTypeName = RecordTableEnumerator.b("", 17);
        }
        ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 17), chartTypeName);
    }

    /// <summary>
    /// Opens an element and writes the chart-level type into it; no end element is written here, so
    /// the element is still open on return.
    /// </summary>
    private void WriteChartElement(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
        WriteChartType3(writer, chart);
    }

    /// <summary>
    /// Wraps WriteSerieDetails and WriteAxes in one element, closes it and returns the
    /// WriteSerieList result. WriteSerieContainer does the same with a different argument to
    /// RecordTableEnumerator.b for the element name.
    /// </summary>
    private int WriteSerieBlock(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
        int result = WriteSerieDetails(writer, chart, serie);
        // Axes are written after the series content, so they follow it inside the element.
        WriteAxes(writer, chart, serie);
        writer.WriteEndElement();
        return result;
    }

    private void WriteChartBody(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        WriteChartType3(writer, chart);
    }

    private int WriteSerieContainer(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
        int result = WriteSerieDetails(writer, chart, serie);
        WriteAxes(writer, chart, serie);
        writer.WriteEndElement();
        return result;
    }

    /// <summary>
    /// Writes the type, then vary-colors, then the series list through WriteBarSeries. A null serie
    /// is rejected by WriteSerieChartType before any element is written.
    /// </summary>
    private int WriteSerieDetails(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        WriteSerieChartType(writer, serie);
        WriteVaryColors(writer, serie);
        return WriteSerieList(writer, chart, serie, new SerieWriter(WriteBarSeries));
    }

    /// <summary>
    /// Line-series counterpart of WriteSerieDetails: it hands WriteLineSeries to WriteSerieList and
    /// returns that result.
    /// </summary>
    private int LocateSerieIndex(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        // Stock charts skip the type and vary-colors elements and go straight to the series list.
        if (!chart.IsChartStock)
        {
            WriteSerieChartType(writer, serie);
            WriteVaryColors(writer, serie);
        }
        return WriteSerieList(writer, chart, serie, new SerieWriter(WriteLineSeries));
    }

    /// <summary>
    /// Opens an element, writes the chart-level type and then one more named element, and leaves
    /// the opened element for the caller to close.
    /// </summary>
    private void WriteChartGroup(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
        WriteChartType3(writer, chart);
        ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
    }

    /// <summary>
    /// Line-based variant of WriteSerieBlock: the series content comes from LocateSerieIndex, so
    /// for stock charts the type and vary-colors elements are left out.
    /// </summary>
    private int WriteSerieEntry(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        int result = LocateSerieIndex(writer, chart, serie);
        WriteAxes(writer, chart, serie);
        writer.WriteEndElement();
        return result;
    }

    /// <summary>
    /// Same shape as WriteChartGroup, with a different key passed to RecordTableEnumerator.b for
    /// the names.
    /// </summary>
    private void WriteChartAxis(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        string elementName = RecordTableEnumerator.b("", 5);
        writer.WriteStartElement(elementName, RecordTableEnumerator.b("", 5));
        WriteChartType3(writer, chart);
        ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
    }

    /// <summary>
    /// Writes a line-style group. The element name depends on IsChartStock. Inside it come the
    /// series, drop bars, an optional marker element, optional high-low lines, any stored
    /// drop-lines XML and then the axes, in that order, before the element closes. Returns the
    /// result of LocateSerieIndex.
    /// </summary>
    private int WriteSerieDataFormat(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        string elementName;
        if (chart.IsChartStock)
        {
            elementName = RecordTableEnumerator.b("", 19);
        }
        else
        {
            elementName = RecordTableEnumerator.b("", 19);
        }
        writer.WriteStartElement(elementName, RecordTableEnumerator.b("", 19));
        int result = LocateSerieIndex(writer, chart, serie);
        WriteDropBars(writer, chart, serie);
        XlsChartSerieDataFormat dataFormat = (XlsChartSerieDataFormat)serie.Format;
        // The marker element is written only when the series' data format has IsMarker set.
        if (dataFormat.IsMarker)
        {
            ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        }
        XlsChartFormat chartFormat = (XlsChartFormat)serie.Format.Options;
        // The empty element is written only when both hold: the format is a chart line and its
        // LineStyle is HiLow.
        if (chartFormat.IsChartChartLine && chartFormat.LineStyle == DropLineStyleType.HiLow)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), string.Empty);
        }
        if (chart.DropLinesStream != null)
        {
            // Rewinds the stored stream before copying it. An earlier read would leave Position at
            // the end, and the copy would then start there.
            chart.DropLinesStream.Position = 0L;
            ShapeParser.WriteNodeFromStream(writer, chart.DropLinesStream, true);
        }
        WriteAxes(writer, chart, serie);
        writer.WriteEndElement();
        return result;
    }
}
