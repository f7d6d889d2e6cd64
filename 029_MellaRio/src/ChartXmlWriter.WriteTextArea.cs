/*
 * Writes pieces of a chart's XML: a text area, a wall or floor, the main chart content with its
 * series groups, a pivot-chart variant, a chart type element and a bar group. WriteChartContent
 * drives the main path. It writes the plot area's manual layout, then calls WriteSeriesByType
 * group index by group index until the summed series counts reach the chart's series total. After
 * that it writes axes, the data table and the plot-area fill and border, and closes its element.
 * For a pivot chart with no series it hands off to WriteChartAxes2, which performs that final
 * close itself. Axis ids written for an empty non-pivot chart are added to
 * chart.SerializedAxisIds.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartXmlWriter
{
    /// <summary>
    /// Writes a fixed nested structure: an outer element, an empty child element, and an inner
    /// element carrying two attributes, then closes both open elements.
    /// </summary>
    private void WriteTextArea(XmlWriter writer, IChartTextArea textArea)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        if (textArea == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));

        writer.WriteStartElement(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        writer.WriteElementString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), string.Empty);
        writer.WriteStartElement(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Throws ArgumentOutOfRangeException for a null or empty tagName. The cast below throws
    /// InvalidCastException for any IChartWallOrFloor that is not an XlsChartWallOrFloor.
    /// </summary>
    private void WriteWallOrFloor(XmlWriter writer, IChartWallOrFloor wallOrFloor, string tagName, XlsChart chart)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        if (wallOrFloor == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        if (tagName == null || tagName.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 6));

        XlsChartWallOrFloor wall = (XlsChartWallOrFloor)wallOrFloor;
        writer.WriteStartElement(tagName, RecordTableEnumerator.b("", 6));

        if (wall.HasShapeProperties)
            ChartTextAreaWriter.WriteChartFillBorder(writer, wall, chart, false);

        // A thickness of -1 means no value is set, so the named element is written only for other
        // thickness values.
        if (wall.Thickness != -1)
            ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 6), wall.Thickness.ToString());

        writer.WriteEndElement();
    }

    private void WriteChartContent(XmlWriter writer, XlsChart chart, RelationsCollection relations)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        if (chart == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));

        writer.WriteStartElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));

        if (chart.HasPlotArea)
        {
            XlsChartPlotArea plotArea = chart.PlotArea as XlsChartPlotArea;
            if (plotArea.HasManualLayout)
                ChartTextAreaWriter.WriteTextAttributes(writer, plotArea.ManualLayout);
        }

        int seriesCount = chart.Series.Count;
        int written = 0;
        int index = 0;
        XlsChartSeries series = chart.Series;
        int secondaryPieGroup = 0;
        bool hasSecondaryPie = false;

        // Finds the first pie series that is not on the primary axis and remembers its chart
        // group. The break means only that first match counts.
        for (int i = 0; i < series.Count; i++)
        {
            XlsChartSerie serie = series[i];
            if (serie.SerieType == ExcelChartType.Pie && !serie.UsePrimaryAxis)
            {
                secondaryPieGroup = serie.ChartGroup;
                hasSecondaryPie = true;
                break;
            }
        }

        int doughnutCount = 0;
        int pieCount = 0;
        for (int i = 0; i < series.Count; i++)
        {
            if (series[i].SerieType == ExcelChartType.Doughnut)
                doughnutCount++;
            if (series[i].SerieType == ExcelChartType.Pie)
                pieCount++;
        }

        // When a secondary pie exists and every series is pie or doughnut, groups are written in
        // index order with the secondary group skipped, and that group is written last. Example
        // with three one-series groups and secondaryPieGroup 0: index 0 is skipped, groups 1 and 2
        // bring written to 2 (seriesCount - 1), then group 0 writes the last series.
        if (hasSecondaryPie && doughnutCount + pieCount == series.Count)
        {
            while (written != seriesCount - 1)
            {
                if (index == secondaryPieGroup)
                    index++;
                written += WriteSeriesByType(writer, chart, index);
                index++;
            }
            written += WriteSeriesByType(writer, chart, secondaryPieGroup);
        }
        else
        {
            // WriteSeriesByType returns how many series it wrote for that group index, so indices
            // advance until every series is counted. With zero series the loop body never runs.
            while (written != seriesCount)
            {
                written += WriteSeriesByType(writer, chart, index);
                index++;
            }
        }

        // With no series written and no pivot table, writes a placeholder group holding two named
        // elements and the primary category and value axis ids. Each id is recorded in
        // SerializedAxisIds.
        if (written == 0 && !chart.HasPivotTable)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
            ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
            ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));

            XlsChartAxis axis = (XlsChartAxis)chart.PrimaryCategoryAxis;
            ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 1), axis.AxisId.ToString());
            chart.SerializedAxisIds.Add(axis.AxisId);

            axis = (XlsChartAxis)chart.PrimaryValueAxis;
            ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 1), axis.AxisId.ToString());
            chart.SerializedAxisIds.Add(axis.AxisId);

            writer.WriteEndElement();
        }
        else if (seriesCount == 0 && chart.HasPivotTable)
        {
            // Returns early because WriteChartAxes2 writes its own axes, data table and plot-area
            // formatting and ends the element opened above.
            WriteChartAxes2(writer, chart, relations);
            return;
        }

        // Axes, data table and plot-area fill and border follow the series groups, and the element
        // opened at the start is closed last.
        WriteChartAxes(writer, chart, relations);
        WriteDataTable(writer, chart);

        if (chart.HasPlotArea)
        {
            IChartFrameFormat plotArea = chart.PlotArea;
            ChartTextAreaWriter.WriteChartFillBorder(writer, plotArea, chart, plotArea.IsBorderCornersRound);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// If the pivot chart type's name contains either of two substrings, no axis ids, primary axes
    /// or data table are written. Otherwise the category and value axis ids are written, plus the
    /// series axis id when the name contains a third substring.
    /// </summary>
    private void WriteChartAxes2(XmlWriter writer, XlsChart chart, RelationsCollection relations)
    {
        WriteChartByType(writer, chart);

        string typeName = chart.PivotChartType.ToString();
        bool hasNoAxes = typeName.Contains(RecordTableEnumerator.b("", 16));
        bool hasNoAxesAlt = typeName.Contains(RecordTableEnumerator.b("", 16));

        if (!hasNoAxes && !hasNoAxesAlt)
        {
            XlsChartAxis axis = (XlsChartAxis)chart.PrimaryCategoryAxis;
            ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 16), axis.AxisId.ToString());

            axis = (XlsChartAxis)chart.PrimaryValueAxis;
            ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 16), axis.AxisId.ToString());

            if (typeName.Contains(RecordTableEnumerator.b("", 16)))
            {
                axis = (XlsChartAxis)chart.PrimarySerieAxis;
                ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 16), axis.AxisId.ToString());
            }
        }

        // Ends the group element opened through WriteChartByType, before the axes are written at
        // the plot-area level.
        writer.WriteEndElement();

        if (!hasNoAxes && !hasNoAxesAlt)
        {
            WritePrimaryAxes(writer, chart, relations);
            WriteDataTable(writer, chart);
        }

        if (chart.HasPlotArea)
        {
            IChartFrameFormat plotArea = chart.PlotArea;
            ChartTextAreaWriter.WriteChartFillBorder(writer, plotArea, chart, plotArea.IsBorderCornersRound);
        }

        // Ends the element opened in WriteChartContent before it delegated here.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Picks one of two values depending on whether the pivot chart type's name contains a
    /// substring, then continues in WriteChartType3. The element opened here is not closed in this
    /// method.
    /// </summary>
    private void WriteChartType(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        if (chart == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));

        writer.WriteStartElement(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));

        string typeName = chart.PivotChartType.ToString();
        string value = typeName.Contains(RecordTableEnumerator.b("", 12))
            ? RecordTableEnumerator.b("", 12)
            : RecordTableEnumerator.b("", 12);

        ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 12), value);
        WriteChartType3(writer, chart);
    }

    /// <summary>
    /// Returns the count reported by WriteSerieHeader, which callers add to their running total of
    /// written series.
    /// </summary>
    private int WriteBarGroup(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        if (chart == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));

        writer.WriteStartElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        int result = WriteSerieHeader(writer, chart, serie);

        IChartFormat format = serie.Format.Options;
        // Gap width is always written, whatever its value.
        ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 17), format.GapWidth.ToString());

        int overlap = format.Overlap;
        // The value -65436 is written as 100. An overlap of 0, including after this mapping,
        // produces no element.
        if (overlap == -65436)
            overlap = 100;
        if (overlap != 0)
            ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 17), overlap.ToString());

        WriteAxes(writer, chart, serie);
        writer.WriteEndElement();
        return result;
    }
}
