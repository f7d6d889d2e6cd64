/*
 * Writes the XML element for one chart group of a spreadsheet chart, choosing the writer from the
 * type of a series in that group. WriteSeriesByType finds the first series whose ChartGroup equals
 * the requested index and dispatches on its SerieType to a per-type writer. It returns that
 * writer's integer result, or 0 when no series matches or the type has no case. Most writers here
 * open an element, write the series through WriteSerieList with a SerieWriter delegate, write the
 * axes, then close the element. WriteChartSerie also copies any preserved band-format XML held in
 * a stream on the chart.
 */
using System;

internal partial class ChartXmlWriter
{
    /// <summary>
    /// Writes the bubble group in a fixed order: vary-colors, the series list through the
    /// WriteBubbleSeries delegate, optional scale and negative-bubble elements, the size element,
    /// and then the axes, all inside one element. It throws ArgumentNullException when writer or
    /// chart is null. The serie argument must be non-null, because its Format.Options is read after
    /// the series list is written. The method returns the value from WriteSerieList.
    /// </summary>
    private int WriteBubbleSerie(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        int result;
        if (writer == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66591));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66591));
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66591), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66591));
        WriteVaryColors(writer, serie);
        // The list is written before the bubble options, so those option elements follow the
        // series inside the enclosing element.
        result = this.WriteSerieList(writer, chart, serie, new ChartXmlWriter.SerieWriter(WriteBubbleSeries));
        MellaRio.Core.IChartFormat options = serie.Format.Options;
        int bubbleScale = options.BubbleScale;
        // A scale of 100 is left out entirely, so only other values are written; for example,
        // BubbleScale 150 is written as the text of its int.ToString().
        if (bubbleScale != 100)
        {
            ChartTextAreaWriter.WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66591), bubbleScale.ToString());
        }
        bool showNegativeBubbles = options.ShowNegativeBubbles;
        // This element is written only when the option is true, and nothing is written for false.
        if (showNegativeBubbles)
        {
            ChartTextAreaWriter.WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66591), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66591));
        }
        MellaRio.BubbleSizeType sizeRepresents = options.SizeRepresents;
        string sizeValue;
        // Only Area picks the first value, and every other BubbleSizeType value falls to the else
        // branch. The size element is therefore always written, unlike the two optional elements
        // above.
        if (sizeRepresents == MellaRio.BubbleSizeType.Area)
        {
            sizeValue = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66591);
        }
        else
        {
            sizeValue = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66591);
        }
        ChartTextAreaWriter.WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66591), sizeValue);
        // Axes are written before WriteEndElement so that they sit inside the bubble element
        // opened above.
        WriteAxes(writer, chart, serie);
        writer.WriteEndElement();
        return result;
    }
    /// <summary>
    /// Opens an element and, only when the chart's PivotChartType is Surface3DNoColor or
    /// SurfaceContourNoColor, writes one named child inside it. This test reads the chart-level
    /// PivotChartType, whereas WriteChartSerie tests the series' own SerieType. It throws
    /// ArgumentNullException when writer or chart is null.
    /// </summary>
    private void WriteSurfaceGroup(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66617));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66617));
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66617), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66617));
        MellaRio.ExcelChartType pivotChartType = chart.PivotChartType;
        bool flag;
        // The flag is true only for the two NoColor surface types, and every other chart type
        // writes no child.
        if (pivotChartType == MellaRio.ExcelChartType.Surface3DNoColor || pivotChartType == MellaRio.ExcelChartType.SurfaceContourNoColor)
        {
            flag = true;
        }
        else
        {
            flag = false;
        }
        if (flag)
        {
            ChartTextAreaWriter.WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66617), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66617));
        }
    }
    /// <summary>
    /// WriteSeriesByType uses this for SurfaceContour and SurfaceContourNoColor series. It wraps
    /// the output of WriteChartSerie and the axes in one element and returns the count from
    /// WriteChartSerie. It throws ArgumentNullException when writer or chart is null.
    /// </summary>
    private int WriteAreaSerie(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66643));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66643));
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66643), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66643));
        int num = WriteChartSerie(writer, chart, serie);
        WriteAxes(writer, chart, serie);
        writer.WriteEndElement();
        return num;
    }
    /// <summary>
    /// Uses the same logic as WriteSurfaceGroup: it opens an element and adds a named child only
    /// when chart.PivotChartType is Surface3DNoColor or SurfaceContourNoColor. It throws
    /// ArgumentNullException when writer or chart is null.
    /// </summary>
    private void WriteSurfaceContourGroup(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66669));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66669));
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66669), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66669));
        MellaRio.ExcelChartType pivotChartType = chart.PivotChartType;
        bool flag;
        if (pivotChartType == MellaRio.ExcelChartType.Surface3DNoColor || pivotChartType == MellaRio.ExcelChartType.SurfaceContourNoColor)
        {
            flag = true;
        }
        else
        {
            flag = false;
        }
        if (flag)
        {
            ChartTextAreaWriter.WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66669), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66669));
        }
    }
    /// <summary>
    /// WriteSeriesByType uses this for Surface3D and Surface3DNoColor series. Like WriteAreaSerie,
    /// it encloses the output of WriteChartSerie and then the axes in one element, and it returns
    /// the result of WriteChartSerie.
    /// </summary>
    private int WriteRadarSerie(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66695));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66695));
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66695), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66695));
        int num = WriteChartSerie(writer, chart, serie);
        WriteAxes(writer, chart, serie);
        writer.WriteEndElement();
        return num;
    }
    /// <summary>
    /// Writes the shared body used by the surface writers. First it writes an optional named
    /// element when the series type is a NoColor surface type, then the series list through the
    /// WriteSeries delegate, then any preserved band formats. It writes no element of its own, so
    /// the caller must already have opened the enclosing element. The serie argument must be
    /// non-null because its SerieType is read. The method returns the value from WriteSerieList.
    /// </summary>
    private int WriteChartSerie(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66721));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66721));
        }
        MellaRio.ExcelChartType serieType = serie.SerieType;
        bool flag;
        // The check uses this series' SerieType, so a NoColor series gets the element whatever the
        // chart-level pivot type is.
        if (serieType == MellaRio.ExcelChartType.Surface3DNoColor || serieType == MellaRio.ExcelChartType.SurfaceContourNoColor)
        {
            flag = true;
        }
        else
        {
            flag = false;
        }
        if (flag)
        {
            ChartTextAreaWriter.WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66721), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66721));
        }
        int result = this.WriteSerieList(writer, chart, serie, new ChartXmlWriter.SerieWriter(WriteSeries));
        // Preserved formats are written after the series list, so they follow the series elements
        // inside the caller's element.
        this.WritePreservedFormats(writer, chart);
        return result;
    }
    /// <summary>
    /// Copies stored XML from chart.PreservedBandFormats into the writer. It writes nothing when
    /// the stream is null or has zero length. The chart argument is used without a null check, so
    /// callers must pass a non-null chart.
    /// </summary>
    private void WritePreservedFormats(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        System.IO.Stream preservedBandFormats = chart.PreservedBandFormats;
        if (preservedBandFormats == null || preservedBandFormats.Length <= 0L)
        {
            return;
        }
        // Rewinding to the start means that each call copies the whole stream, even if an earlier
        // call left the position at the end.
        preservedBandFormats.Position = 0L;
        MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(writer, preservedBandFormats);
    }
    /// <summary>
    /// Writes the XML for the chart group numbered groupIndex and returns the selected writer's
    /// result. Only the first matching series decides which writer runs. For example, if the series
    /// groups are [1, 0, 0] and groupIndex is 0, the series at index 1 is chosen. It throws
    /// ArgumentNullException when writer or chart is null.
    /// </summary>
    private int WriteSeriesByType(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, int groupIndex)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66747));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4880.b(), 66747));
        }
        MellaRio.Core.Spreadsheet.Charts.XlsChartSerie result = null;
        MellaRio.Core.Spreadsheet.Charts.XlsChartSeries series = chart.Series;
        MellaRio.Core.Spreadsheet.Charts.XlsChartSerie xlsChartSerie = null;
        int num = 0;
        int count = series.Count;
        // This is a linear scan that stops at the first match, so later series in the same group
        // never influence the dispatch.
        while (num < count)
        {
            xlsChartSerie = series[num];
            if (xlsChartSerie.ChartGroup == groupIndex)
            {
                result = xlsChartSerie;
                break;
            }
            num++;
        }
        // An empty collection and a group with no series both end here and return 0 without
        // writing anything.
        if (result == null)
        {
            return 0;
        }
        // Each case list maps a family of chart types to one writer. Any type not listed reaches
        // default and returns 0 without writing anything.
        switch (result.SerieType)
        {
            case MellaRio.ExcelChartType.ColumnClustered:
            case MellaRio.ExcelChartType.ColumnStacked:
            case MellaRio.ExcelChartType.Column100PercentStacked:
            case MellaRio.ExcelChartType.BarClustered:
            case MellaRio.ExcelChartType.BarStacked:
            case MellaRio.ExcelChartType.Bar100PercentStacked:
                return this.WriteBarGroup(writer, chart, result);
            // All 3-D column and bar types, including the cylinder, cone and pyramid shapes, share
            // WriteChartGroup.
            case MellaRio.ExcelChartType.Column3DClustered:
            case MellaRio.ExcelChartType.Column3DStacked:
            case MellaRio.ExcelChartType.Column3D100PercentStacked:
            case MellaRio.ExcelChartType.Column3D:
            case MellaRio.ExcelChartType.Bar3DClustered:
            case MellaRio.ExcelChartType.Bar3DStacked:
            case MellaRio.ExcelChartType.Bar3D100PercentStacked:
            case MellaRio.ExcelChartType.CylinderClustered:
            case MellaRio.ExcelChartType.CylinderStacked:
            case MellaRio.ExcelChartType.Cylinder100PercentStacked:
            case MellaRio.ExcelChartType.CylinderBarClustered:
            case MellaRio.ExcelChartType.CylinderBarStacked:
            case MellaRio.ExcelChartType.CylinderBar100PercentStacked:
            case MellaRio.ExcelChartType.Cylinder3DClustered:
            case MellaRio.ExcelChartType.ConeClustered:
            case MellaRio.ExcelChartType.ConeStacked:
            case MellaRio.ExcelChartType.Cone100PercentStacked:
            case MellaRio.ExcelChartType.ConeBarClustered:
            case MellaRio.ExcelChartType.ConeBarStacked:
            case MellaRio.ExcelChartType.ConeBar100PercentStacked:
            case MellaRio.ExcelChartType.Cone3DClustered:
            case MellaRio.ExcelChartType.PyramidClustered:
            case MellaRio.ExcelChartType.PyramidStacked:
            case MellaRio.ExcelChartType.Pyramid100PercentStacked:
            case MellaRio.ExcelChartType.PyramidBarClustered:
            case MellaRio.ExcelChartType.PyramidBarStacked:
            case MellaRio.ExcelChartType.PyramidBar100PercentStacked:
            case MellaRio.ExcelChartType.Pyramid3DClustered:
                return this.WriteChartGroup(writer, chart, result);
            case MellaRio.ExcelChartType.Line:
            case MellaRio.ExcelChartType.LineStacked:
            case MellaRio.ExcelChartType.Line100PercentStacked:
            case MellaRio.ExcelChartType.LineMarkers:
            case MellaRio.ExcelChartType.LineMarkersStacked:
            case MellaRio.ExcelChartType.LineMarkers100PercentStacked:
                return this.WriteSerieDataFormat(writer, chart, result);
            // Line3D is kept apart from the 2-D line types and goes to its own writer.
            case MellaRio.ExcelChartType.Line3D:
                return this.WriteSerieEntry(writer, chart, result);
            case MellaRio.ExcelChartType.Pie:
            case MellaRio.ExcelChartType.PieExploded:
                return this.WritePieSeriesWithAngle(writer, chart, result);
            case MellaRio.ExcelChartType.Pie3D:
            case MellaRio.ExcelChartType.Pie3DExploded:
                return this.WriteSeriesElement(writer, chart, result);
            case MellaRio.ExcelChartType.PieOfPie:
            case MellaRio.ExcelChartType.PieBar:
                return this.WritePieSerie(writer, chart, result);
            case MellaRio.ExcelChartType.ScatterMarkers:
            case MellaRio.ExcelChartType.ScatterSmoothedLineMarkers:
            case MellaRio.ExcelChartType.ScatterSmoothedLine:
            case MellaRio.ExcelChartType.ScatterLineMarkers:
            case MellaRio.ExcelChartType.ScatterLine:
                return this.WriteScatterSeries(writer, chart, result);
            case MellaRio.ExcelChartType.Area:
            case MellaRio.ExcelChartType.AreaStacked:
            case MellaRio.ExcelChartType.Area100PercentStacked:
                return this.WriteSerieContainer(writer, chart, result);
            case MellaRio.ExcelChartType.Area3D:
            case MellaRio.ExcelChartType.Area3DStacked:
            case MellaRio.ExcelChartType.Area3D100PercentStacked:
                return this.WriteSerieBlock(writer, chart, result);
            case MellaRio.ExcelChartType.Doughnut:
            case MellaRio.ExcelChartType.DoughnutExploded:
                return this.WriteDoughnutSerie(writer, chart, result);
            case MellaRio.ExcelChartType.Radar:
            case MellaRio.ExcelChartType.RadarMarkers:
            case MellaRio.ExcelChartType.RadarFilled:
                return this.WriteRadarSeries(writer, chart, result);
            // Both surface 3-D variants go to WriteRadarSerie, which writes the surface body
            // through WriteChartSerie.
            case MellaRio.ExcelChartType.Surface3D:
            case MellaRio.ExcelChartType.Surface3DNoColor:
                return this.WriteRadarSerie(writer, chart, result);
            // Both contour variants go to WriteAreaSerie, which also writes through
            // WriteChartSerie.
            case MellaRio.ExcelChartType.SurfaceContour:
            case MellaRio.ExcelChartType.SurfaceContourNoColor:
                return this.WriteAreaSerie(writer, chart, result);
            case MellaRio.ExcelChartType.Bubble:
            case MellaRio.ExcelChartType.Bubble3D:
                return this.WriteBubbleSerie(writer, chart, result);
            case MellaRio.ExcelChartType.StockHighLowClose:
            case MellaRio.ExcelChartType.StockOpenHighLowClose:
            case MellaRio.ExcelChartType.StockVolumeHighLowClose:
            case MellaRio.ExcelChartType.StockVolumeOpenHighLowClose:
                return this.WriteSeriesGroup(writer, chart, result);
            default:
                return 0;
        }
    }
}
