/*
 * Chart content is written to an XmlWriter according to the chart's pivot chart type.
 * WriteChartByType returns early for charts without a pivot table, reads PivotChartType, and
 * routes each family of types to one helper, while scatter, bubble and stock types write nothing
 * at that point. The series writers (radar, scatter, pie with angle and the plain series element)
 * each open an element, fill it through shared helpers such as WriteSerieBase or WriteSerieList,
 * and return the integer those helpers produce. Each method rejects a null writer or chart with
 * ArgumentNullException before writing anything.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartXmlWriter
{
    /// <summary>
    /// Picks the type-specific chart writer for a chart; it produces output only for charts that
    /// report a pivot table, and types with no matching case leave the writer untouched.
    /// </summary>
    private void WriteChartByType(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        const int key = 13;
        if (writer == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        if (chart == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        // Charts without a pivot table return here, so none of the helpers below runs for them and
        // the writer's position does not change.
        if (!chart.HasPivotTable)
        {
            return;
        }

        // The switch reads PivotChartType, so the chosen helper follows the pivot chart's type.
        // Any enum value not listed in a case falls out of the switch without writing.
        MellaRio.ExcelChartType chartType = chart.PivotChartType;
        switch (chartType)
        {
            // Clustered, stacked and 100% stacked columns share WriteChartType with the matching
            // bar types below, while their 3D forms go to WriteChartType2.
            case MellaRio.ExcelChartType.ColumnClustered:
            case MellaRio.ExcelChartType.ColumnStacked:
            case MellaRio.ExcelChartType.Column100PercentStacked:
                WriteChartType(writer, chart);
                break;

            case MellaRio.ExcelChartType.Column3DClustered:
            case MellaRio.ExcelChartType.Column3DStacked:
            case MellaRio.ExcelChartType.Column3D100PercentStacked:
            case MellaRio.ExcelChartType.Column3D:
                WriteChartType2(writer, chart);
                break;

            case MellaRio.ExcelChartType.BarClustered:
            case MellaRio.ExcelChartType.BarStacked:
            case MellaRio.ExcelChartType.Bar100PercentStacked:
                WriteChartType(writer, chart);
                break;

            case MellaRio.ExcelChartType.Bar3DClustered:
            case MellaRio.ExcelChartType.Bar3DStacked:
            case MellaRio.ExcelChartType.Bar3D100PercentStacked:
                WriteChartType2(writer, chart);
                break;

            // All six line variants, with or without markers and stacked or not, share
            // WriteChartAxis; only Line3D takes the separate WriteChartGroup path.
            case MellaRio.ExcelChartType.Line:
            case MellaRio.ExcelChartType.LineStacked:
            case MellaRio.ExcelChartType.Line100PercentStacked:
            case MellaRio.ExcelChartType.LineMarkers:
            case MellaRio.ExcelChartType.LineMarkersStacked:
            case MellaRio.ExcelChartType.LineMarkers100PercentStacked:
                WriteChartAxis(writer, chart);
                break;

            case MellaRio.ExcelChartType.Line3D:
                WriteChartGroup(writer, chart);
                break;

            // Flat pies and 3D pies call different helpers, but both helpers open an element and
            // write a boolean child set to true.
            case MellaRio.ExcelChartType.Pie:
            case MellaRio.ExcelChartType.PieExploded:
                WriteVaryColorsFlag(writer, chart);
                break;

            case MellaRio.ExcelChartType.Pie3D:
            case MellaRio.ExcelChartType.Pie3DExploded:
                WriteEnabledFlag(writer, chart);
                break;

            // PieOfPie and PieBar share one helper, which picks the type text itself by comparing
            // PivotChartType with PieOfPie.
            case MellaRio.ExcelChartType.PieOfPie:
            case MellaRio.ExcelChartType.PieBar:
                WritePieOfPieSettings(writer, chart);
                break;

            // Scatter types break without writing anything here, as do the bubble and stock types
            // further down.
            case MellaRio.ExcelChartType.ScatterMarkers:
            case MellaRio.ExcelChartType.ScatterSmoothedLineMarkers:
            case MellaRio.ExcelChartType.ScatterSmoothedLine:
            case MellaRio.ExcelChartType.ScatterLineMarkers:
            case MellaRio.ExcelChartType.ScatterLine:
                break;

            case MellaRio.ExcelChartType.Area:
            case MellaRio.ExcelChartType.AreaStacked:
            case MellaRio.ExcelChartType.Area100PercentStacked:
                WriteChartBody(writer, chart);
                break;

            case MellaRio.ExcelChartType.Area3D:
            case MellaRio.ExcelChartType.Area3DStacked:
            case MellaRio.ExcelChartType.Area3D100PercentStacked:
                WriteChartElement(writer, chart);
                break;

            case MellaRio.ExcelChartType.Doughnut:
            case MellaRio.ExcelChartType.DoughnutExploded:
                WriteChartFlags(writer, chart);
                break;

            case MellaRio.ExcelChartType.Radar:
            case MellaRio.ExcelChartType.RadarMarkers:
            case MellaRio.ExcelChartType.RadarFilled:
                WriteRadarChart(writer, chart);
                break;

            // The routing is kept exactly as written: Surface3D types call
            // WriteSurfaceContourGroup and SurfaceContour types call WriteSurfaceGroup, so any
            // change must keep each type on its current helper.
            case MellaRio.ExcelChartType.Surface3D:
            case MellaRio.ExcelChartType.Surface3DNoColor:
                WriteSurfaceContourGroup(writer, chart);
                break;

            case MellaRio.ExcelChartType.SurfaceContour:
            case MellaRio.ExcelChartType.SurfaceContourNoColor:
                WriteSurfaceGroup(writer, chart);
                break;

            case MellaRio.ExcelChartType.Bubble:
            case MellaRio.ExcelChartType.Bubble3D:
            case MellaRio.ExcelChartType.StockHighLowClose:
            case MellaRio.ExcelChartType.StockOpenHighLowClose:
            case MellaRio.ExcelChartType.StockVolumeHighLowClose:
            case MellaRio.ExcelChartType.StockVolumeOpenHighLowClose:
                break;

            // Cylinder, cone and pyramid shapes, whether column, bar or 3D, all go to
            // WriteChartType2, the same helper as 3D columns and bars.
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
                WriteChartType2(writer, chart);
                break;
        }
    }

    /// <summary>
    /// Opens an element and writes the pivot chart type, reinterpreted as a radar style, as a named
    /// child.
    /// </summary>
    private void WriteRadarChart(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        const int key = 7;
        if (writer == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        if (chart == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        // The cast keeps the numeric value of PivotChartType. ToString then gives the
        // XLSXRadarStyle member name for that number, or the number in digits when no member has
        // it, so the two enums' values decide the text written.
        MellaRio.XLSXRadarStyle style = (MellaRio.XLSXRadarStyle)chart.PivotChartType;
        ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", key), style.ToString());
    }

    /// <summary>
    /// Writes one radar series group and returns the count-like integer from WriteSerieList.
    /// </summary>
    private int WriteRadarSeries(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        const int key = 4;
        if (writer == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        if (chart == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        // Children go into this element in a fixed order: style, vary-colors, series list, axes.
        // The element is closed at the end, so moving a call changes where its XML lands.
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        // The style comes from the series' own SerieType, not from the chart's PivotChartType, so
        // series in one chart can yield different style text.
        MellaRio.XLSXRadarStyle style = (MellaRio.XLSXRadarStyle)serie.SerieType;
        ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", key), style.ToString());
        WriteVaryColors(writer, serie);
        // WriteCategorySeries is passed as the callback that WriteSerieList uses for the series it
        // writes; its return value becomes this method's result.
        int result = WriteSerieList(writer, chart, serie, new ChartXmlWriter.SerieWriter(WriteCategorySeries));
        WriteAxes(writer, chart, serie);
        writer.WriteEndElement();
        return result;
    }

    /// <summary>
    /// Writes one scatter series group; it follows the same order as the radar writer, with drop
    /// bars written between the series list and the axes.
    /// </summary>
    private int WriteScatterSeries(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        const int key = 3;
        if (writer == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        if (chart == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        // The same numeric reinterpretation as in the radar writers applies: the XLSXScatterStyle
        // member whose value equals SerieType gives the text.
        MellaRio.XLSXScatterStyle style = (MellaRio.XLSXScatterStyle)serie.SerieType;
        ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", key), style.ToString());
        WriteVaryColors(writer, serie);
        // This method itself is handed to WriteSerieList as the SerieWriter callback.
        int result = WriteSerieList(writer, chart, serie, new ChartXmlWriter.SerieWriter(WriteScatterSeries));
        WriteDropBars(writer, chart, serie);
        WriteAxes(writer, chart, serie);
        writer.WriteEndElement();
        return result;
    }

    /// <summary>
    /// Used for Pie and PieExploded; it opens an element and writes a boolean child that is always
    /// true, whatever the chart holds.
    /// </summary>
    private void WriteVaryColorsFlag(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        const int key = 8;
        if (writer == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        if (chart == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        ChartTextAreaWriter.WriteBooleanElement(writer, RecordTableEnumerator.b("", key), true);
    }

    /// <summary>
    /// Wraps the base series content in an element and then adds the first slice angle taken from
    /// the series format options.
    /// </summary>
    private int WritePieSeriesWithAngle(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        const int key = 3;
        if (writer == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        if (chart == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        // WriteSerieBase runs before the angle is written, so the angle element follows the base
        // series content inside the wrapper.
        int result = WriteSerieBase(writer, chart, serie);
        MellaRio.Core.IChartFormat options = serie.Format.Options;
        int firstSliceAngle = options.FirstSliceAngle;
        // The angle is written as a plain integer string; an angle of 90 becomes "90".
        ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", key), firstSliceAngle.ToString());
        writer.WriteEndElement();
        return result;
    }

    /// <summary>
    /// Used for Pie3D and Pie3DExploded; it follows the same pattern as WriteVaryColorsFlag,
    /// opening an element and writing a boolean child fixed at true.
    /// </summary>
    private void WriteEnabledFlag(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        const int key = 2;
        if (writer == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        if (chart == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        ChartTextAreaWriter.WriteBooleanElement(writer, RecordTableEnumerator.b("", key), true);
    }

    /// <summary>
    /// Wraps WriteSerieBase output in a single element, closes it, and returns WriteSerieBase's
    /// integer unchanged.
    /// </summary>
    private int WriteSeriesElement(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        const int key = 13;
        if (writer == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        if (chart == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        int result = WriteSerieBase(writer, chart, serie);
        writer.WriteEndElement();
        return result;
    }

    /// <summary>
    /// Used for PieOfPie and PieBar; it opens an element, writes a type string chosen from the
    /// pivot chart type, then writes a boolean child set to true.
    /// </summary>
    private void WritePieOfPieSettings(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        const int key = 6;
        if (writer == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        if (chart == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        string pieType;
        // Only PieOfPie takes the first branch. PieBar, and any other type that reaches this
        // method, gets the second string.
        if (chart.PivotChartType == MellaRio.ExcelChartType.PieOfPie)
        {
            pieType = RecordTableEnumerator.b("", key);
        }
        else
        {
            pieType = RecordTableEnumerator.b("", key);
        }

        ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", key), pieType);
        ChartTextAreaWriter.WriteBooleanElement(writer, RecordTableEnumerator.b("", key), true);
    }
}
