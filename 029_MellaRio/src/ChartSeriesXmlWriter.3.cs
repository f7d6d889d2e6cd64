/*
 * Writes the plot-area portion of a chart as DrawingML chart XML through an XmlWriter.
 * WriteChartContent opens c:plotArea and writes any manual layout. It then writes chart groups one
 * after another, advancing a running total by the series count each group call returns, and
 * finishes with axes, data table and plot-area shape properties. A pivot chart with no series goes
 * through WriteChartAxes2 instead, which closes c:plotArea itself. The gap/overlap and pivot
 * helpers each open a c:barChart element; only WriteSerieGapAndOverlap closes it.
 */
using System;
using System.Xml;

internal partial class ChartSeriesXmlWriter
{
    private void WriteTextArea(XmlWriter writer, MellaRio.Core.IChartTextArea textArea)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (textArea == null)
        {
            throw new ArgumentNullException("textArea");
        }

        writer.WriteStartElement("txPr", "http://schemas.openxmlformats.org/drawingml/2006/chart");
        // With an empty string, WriteElementString produces a bodyPr element with no content.
        writer.WriteElementString("bodyPr", "http://schemas.openxmlformats.org/drawingml/2006/main", string.Empty);

        // The alignment and direction are fixed values here, not read from the text area.
        writer.WriteStartElement("lstStyle", "http://schemas.openxmlformats.org/drawingml/2006/main");
        writer.WriteAttributeString("algn", "ctr");
        writer.WriteAttributeString("rtl", "0");
        writer.WriteEndElement();

        writer.WriteEndElement();
    }

    private void WriteWallOrFloor(XmlWriter writer, MellaRio.Core.IChartWallOrFloor wallOrFloor, string baseTagName, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (wallOrFloor == null)
        {
            throw new ArgumentNullException("floor");
        }
        if (baseTagName == null || baseTagName.Length == 0)
        {
            throw new ArgumentOutOfRangeException("baseTagName");
        }

        // The cast requires the concrete wall/floor type; any other IChartWallOrFloor
        // implementation throws InvalidCastException here.
        MellaRio.Core.Spreadsheet.Charts.XlsChartWallOrFloor floor = (MellaRio.Core.Spreadsheet.Charts.XlsChartWallOrFloor)wallOrFloor;
        writer.WriteStartElement(baseTagName, "http://schemas.openxmlformats.org/drawingml/2006/chart");

        if (floor.HasShapeProperties)
        {
            // Passes false for the rounded-corner flag, where the plot area below passes its own
            // IsBorderCornersRound.
            ChartXmlHelper.WriteShapeProperties(writer, (MellaRio.Core.IChartFillBorder)wallOrFloor, chart, false);
        }

        // -1 marks an unset thickness, so it is skipped; 0 or any other value is written, for
        // example thickness "0".
        if (floor.Thickness != -1)
        {
            ChartXmlHelper.WriteValueElement(writer, "thickness", floor.Thickness.ToString());
        }

        writer.WriteEndElement();
    }

    private void WriteChartContent(XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (chart == null)
        {
            throw new ArgumentNullException("chart");
        }

        writer.WriteStartElement("c:plotArea", "http://schemas.openxmlformats.org/drawingml/2006/chart");

        // The && short-circuits, so PlotArea is only cast and read when the chart has one.
        if (chart.HasPlotArea && (chart.PlotArea as MellaRio.Core.Spreadsheet.Charts.XlsChartPlotArea).HasManualLayout)
        {
            ChartXmlHelper.WriteTextAttributes(writer, (chart.PlotArea as MellaRio.Core.Spreadsheet.Charts.XlsChartPlotArea).ManualLayout);
        }

        int serieCount = chart.Series.Count;
        int curIndex = 0;
        int startGroup = 0;
        MellaRio.Core.Spreadsheet.Charts.XlsChartSeries series = chart.Series;
        int group = 0;
        bool isPrimaryAxis = false;
        // Finds the first pie series not on the primary axis and remembers its chart group so that
        // group can be written last.
        for (int i = 0; i < series.Count; i++)
        {
            MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie = (MellaRio.Core.Spreadsheet.Charts.XlsChartSerie)series[i];
            if (serie.SerieType == MellaRio.ExcelChartType.Pie && !serie.UsePrimaryAxis)
            {
                isPrimaryAxis = true;
                group = serie.ChartGroup;
                break;
            }
        }

        int doughnutCount = 0;
        int pieCount = 0;
        // Counts pie and doughnut series, so the deferred ordering is used only when every series
        // is one of those two types.
        for (int i = 0; i < series.Count; i++)
        {
            if (series[i].SerieType == MellaRio.ExcelChartType.Doughnut)
            {
                doughnutCount++;
            }
            if (series[i].SerieType == MellaRio.ExcelChartType.Pie)
            {
                pieCount++;
            }
        }

        if (isPrimaryAxis && doughnutCount + pieCount == series.Count)
        {
            // Writes every group except the remembered one, stepping startGroup past it. Example:
            // three one-series groups with the pie on group 1 write group 0, then group 2, then
            // group 1, giving curIndex 1, 2, 3. The exit test at serieCount - 1 expects the
            // deferred group to hold exactly one series.
            while (curIndex != serieCount - 1)
            {
                if (startGroup == group)
                {
                    startGroup++;
                }
                curIndex += WriteChartGroup(writer, chart, startGroup);
                startGroup++;
            }
            curIndex += WriteChartGroup(writer, chart, group);
        }
        else
        {
            // Each WriteChartGroup call returns how many series it wrote. The loop ends only when
            // that running total lands exactly on serieCount.
            while (curIndex != serieCount)
            {
                curIndex += WriteChartGroup(writer, chart, startGroup);
                startGroup++;
            }
        }

        // A zero total means no series were written. Without a pivot table, a bare layout naming
        // the primary category and value axis ids is written instead.
        if (curIndex == 0 && !chart.HasPivotTable)
        {
            writer.WriteStartElement("c:layout", "http://schemas.openxmlformats.org/drawingml/2006/chart");
            ChartXmlHelper.WriteValueElement(writer, "c:layoutTarget", "inner");
            ChartXmlHelper.WriteValueElement(writer, "c:xMode", "edge");

            MellaRio.Core.Spreadsheet.Charts.XlsChartAxis axis = (MellaRio.Core.Spreadsheet.Charts.XlsChartAxis)chart.PrimaryCategoryAxis;
            ChartXmlHelper.WriteValueElement(writer, "c:axId", "" + axis.AxisId);
            // Records each written axis id in SerializedAxisIds on the chart.
            chart.SerializedAxisIds.Add(axis.AxisId);
            axis = (MellaRio.Core.Spreadsheet.Charts.XlsChartAxis)chart.PrimaryValueAxis;
            ChartXmlHelper.WriteValueElement(writer, "c:axId", "" + axis.AxisId);
            chart.SerializedAxisIds.Add(axis.AxisId);

            writer.WriteEndElement();
        }
        else if (serieCount == 0 && chart.HasPivotTable)
        {
            WriteChartAxes2(writer, chart, relations);
            return;
        }

        WriteChartAxes(writer, chart, relations);
        WriteDataTable(writer, chart);

        if (chart.HasPlotArea)
        {
            MellaRio.Core.IChartFrameFormat plotArea = chart.PlotArea;
            ChartXmlHelper.WriteShapeProperties(writer, (MellaRio.Core.IChartFillBorder)plotArea, chart, plotArea.IsBorderCornersRound);
        }

        writer.WriteEndElement();
    }

    private void WriteChartAxes2(XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
    {
        WriteChartByType(writer, chart);
        // Chooses the layout from substrings of the pivot chart type's enum name, not from its
        // value.
        string pivotChartType = chart.PivotChartType.ToString();
        bool isBarChart = pivotChartType.Contains("Bar");
        bool isColumn = pivotChartType.Contains("Column");

        // Only non-bar, non-column types get axis ids here. A name containing "3D" adds the series
        // axis as a third id.
        if (!isBarChart && !isColumn)
        {
            MellaRio.Core.Spreadsheet.Charts.XlsChartAxis axis = (MellaRio.Core.Spreadsheet.Charts.XlsChartAxis)chart.PrimaryCategoryAxis;
            ChartXmlHelper.WriteValueElement(writer, "c:axId", "" + axis.AxisId);
            axis = (MellaRio.Core.Spreadsheet.Charts.XlsChartAxis)chart.PrimaryValueAxis;
            ChartXmlHelper.WriteValueElement(writer, "c:axId", "" + axis.AxisId);

            if (pivotChartType.Contains("3D"))
            {
                axis = (MellaRio.Core.Spreadsheet.Charts.XlsChartAxis)chart.PrimarySerieAxis;
                ChartXmlHelper.WriteValueElement(writer, "c:axId", "" + axis.AxisId);
            }
        }
        // Closes the element left open by WriteChartByType; the last WriteEndElement below closes
        // the c:plotArea opened by WriteChartContent.
        writer.WriteEndElement();

        // Bar and column pivot charts skip the primary axes and data table.
        if (!isBarChart && !isColumn)
        {
            this.WritePrimaryAxes(writer, chart, relations);
            this.WriteDataTable(writer, chart);
        }

        if (chart.HasPlotArea)
        {
            MellaRio.Core.IChartFrameFormat plotArea = chart.PlotArea;
            ChartXmlHelper.WriteShapeProperties(writer, (MellaRio.Core.IChartFillBorder)plotArea, chart, plotArea.IsBorderCornersRound);
        }
        writer.WriteEndElement();
    }

    private void WritePivotChartType(XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (chart == null)
        {
            throw new ArgumentNullException("chart");
        }

        writer.WriteStartElement("c:barChart", "http://schemas.openxmlformats.org/drawingml/2006/chart");
        string type = chart.PivotChartType.ToString();

        string barDir = null;
        // Any type name containing "Bar" becomes a horizontal "bar" direction; every other name
        // becomes "col".
        if (type.Contains("Bar"))
        {
            barDir = "bar";
        }
        else
        {
            barDir = "col";
        }

        ChartXmlHelper.WriteValueElement(writer, "c:barDir", barDir);

        // c:barChart stays open here; it is not closed within this method.
        WriteChartTypeElement(writer, chart);
    }

    private int WriteSerieGapAndOverlap(XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (chart == null)
        {
            throw new ArgumentNullException("chart");
        }

        writer.WriteStartElement("c:barChart", "http://schemas.openxmlformats.org/drawingml/2006/chart");
        // The series count from WriteSeriesGroup is returned, so callers can add it to their
        // running total as WriteChartContent does.
        int count = WriteSeriesGroup(writer, chart, serie);
        MellaRio.Core.IChartFormat options = serie.Format.Options;
        int gapWidth = options.GapWidth;

        ChartXmlHelper.WriteValueElement(writer, "c:gapWidth", gapWidth.ToString());
        int overlap = options.Overlap;

        // This stored value is replaced with 100 before writing, so an Overlap of -65436 is
        // written as "100".
        if (overlap == -65436)
        {
            overlap = 100;
        }

        // A zero overlap is left out, while a value such as -20 is written as "-20".
        if (overlap != 0)
        {
            ChartXmlHelper.WriteValueElement(writer, "c:overlap", overlap.ToString());
        }

        WriteSeriesAxes(writer, chart, serie);
        writer.WriteEndElement();
        return count;
    }
}
