/*
 * Serializes chart settings to XML: two alternative 3D view blocks, the error bars of a series and
 * a series' trend lines. WriteTrendLines hands each trend line in turn to WriteTrendLine.
 * WriteErrorBars passes custom plus and minus values to WriteArray or WriteErrorBarRange. Borders
 * in both error bars and trend lines go through ChartXmlHelper.WriteBorder inside a wrapping
 * element. Each method that writes opens its own element and closes it before returning, so the
 * caller must place the writer where that element belongs.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;

internal partial class ChartSeriesXmlWriter
{
    private void WritePivotChartFormat(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
            throw new ArgumentNullException("");
        if (chart == null)
            throw new ArgumentNullException("");
        // A chart that is not a pivot 3D chart gets no view element at all from this method.
        if (!chart.IsPivot3DChart)
            return;

        // Both surface types share one set of view values, and every other pivot chart type gets
        // the other set.
        bool isSurface = chart.PivotChartType == ExcelChartType.Surface3D
            || chart.PivotChartType == ExcelChartType.Surface3DNoColor;

        string rotationX = isSurface ? "" : "";
        string rotationY = isSurface ? "" : "";
        string perspective = isSurface ? "" : "";

        writer.WriteStartElement("c", "view3D");
        ChartXmlHelper.WriteValueElement(writer, "", rotationX);
        ChartXmlHelper.WriteValueElement(writer, "", rotationY);
        // The third child value is written as false whatever the chart's settings are.
        ChartXmlHelper.WriteValueElement(writer, "", false);
        ChartXmlHelper.WriteValueElement(writer, "", perspective);
        writer.WriteEndElement();
    }

    private void Write3DViewSettings(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
            throw new ArgumentNullException("");
        if (chart == null)
            throw new ArgumentNullException("");
        // A chart that is not 3D gets no view element from this method.
        if (!chart.IsChart3D)
            return;

        writer.WriteStartElement("c", "view3D");
        XlsChartFormat format = chart.XlsChartFormat;

        // Elevation and rotation are written only when the format marks them as non-default, and
        // height only when auto scaling is off, so left-out values fall back to the reader's
        // defaults.
        if (!format.IsDefaultElevation)
            ChartXmlHelper.WriteValueElement(writer, "", chart.Elevation.ToString());
        if (!chart.AutoScaling)
            ChartXmlHelper.WriteValueElement(writer, "", chart.HeightPercent.ToString());
        if (!format.IsDefaultRotation)
            ChartXmlHelper.WriteValueElement(writer, "", chart.Rotation.ToString());

        // Depth and the right-angle flag are always written.
        ChartXmlHelper.WriteValueElement(writer, "", chart.DepthPercent.ToString());
        ChartXmlHelper.WriteValueElement(writer, "", chart.RightAngleAxes);
        // The stored perspective is doubled before writing, for example 15 becomes 30.
        int perspective = chart.Perspective * 2;
        ChartXmlHelper.WriteValueElement(writer, "", perspective.ToString());
        writer.WriteEndElement();
    }

    private void WriteErrorBars(XmlWriter writer, IChartErrorBars errorBars, string direction, IWorkbook workbook, XlsChartSerie serie)
    {
        if (writer == null)
            throw new ArgumentNullException("");
        // Null error bars are skipped without output, unlike a null writer, which throws.
        if (errorBars == null)
            return;
        if (direction == null || direction.Length == 0)
            throw new ArgumentOutOfRangeException("");

        writer.WriteStartElement("", "");
        ChartXmlHelper.WriteValueElement(writer, "", direction);
        ErrorBarIncludeType include = errorBars.Include;
        // The enum member name is lowercased, for example Both becomes "both".
        string includeText = include.ToString().ToLower();
        ChartXmlHelper.WriteValueElement(writer, "", includeText);
        ErrorBarsAdapter adapter = errorBars as ErrorBarsAdapter;
        // The cast keeps the numeric Type value, and ToString writes the name of the
        // XLSXErrorBarType member with that number, or the bare number if no member has it.
        XLSXErrorBarType barType = (XLSXErrorBarType)errorBars.Type;
        ChartXmlHelper.WriteValueElement(writer, "", barType.ToString());
        // The cap flag is inverted, so bars with a cap write false.
        ChartXmlHelper.WriteValueElement(writer, "", !errorBars.HasCap);

        // Custom values are written only for the cust type. Plus is written for Plus or Both and
        // minus for Minus or Both, so Both produces two blocks, plus first.
        if (barType == XLSXErrorBarType.cust)
        {
            if (include == ErrorBarIncludeType.Plus || include == ErrorBarIncludeType.Both)
            {
                writer.WriteStartElement("", "");
                // Values held as an array are written inline. Otherwise the range is written
                // through WriteErrorBarRange, together with the current values.
                if (adapter.IsPlusArray())
                    WriteArray(writer, adapter.GetPlusValues(), false);
                else
                    WriteErrorBarRange(writer, errorBars.PlusRange, adapter.GetPlusValues(), serie);
                writer.WriteEndElement();
            }

            if (include == ErrorBarIncludeType.Minus || include == ErrorBarIncludeType.Both)
            {
                writer.WriteStartElement("", "");
                if (adapter.IsMinusArray())
                    WriteArray(writer, adapter.GetMinusValues(), false);
                else
                    WriteErrorBarRange(writer, errorBars.MinusRange, adapter.GetMinusValues(), serie);
                writer.WriteEndElement();
            }
        }

        // XmlConvert produces culture-invariant text, so 5.5 stays "5.5" under any locale.
        ChartXmlHelper.WriteValueElement(writer, "", XmlConvert.ToString(errorBars.NumberValue));
        IChartBorder border = errorBars.Border;
        // A border is written only when it exists and does not use the default format.
        if (border != null && !border.UseDefaultFormat)
        {
            writer.WriteStartElement("", "");
            ChartXmlHelper.WriteBorder(writer, border, workbook);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private void WriteTrendLines(XmlWriter writer, IChartTrendLines trendLines, IWorkbook workbook)
    {
        if (writer == null)
            throw new ArgumentNullException("");
        if (trendLines == null)
            return;

        // The count is read once, and the lines are written in index order.
        int count = trendLines.Count;
        for (int index = 0; index < count; index++)
        {
            WriteTrendLine(writer, trendLines[index], workbook);
        }
    }

    private void WriteTrendLine(XmlWriter writer, IChartTrendLine trendLine, IWorkbook workbook)
    {
        if (writer == null)
            throw new ArgumentNullException("");
        if (trendLine == null)
            throw new ArgumentNullException("");

        writer.WriteStartElement("", "");
        string name = trendLine.Name;
        // The name is written only when it is set and not automatic.
        if (name != null && !trendLine.NameIsAuto)
            writer.WriteElementString("", "", name);

        IChartBorder border = trendLine.Border;
        if (border != null && !border.UseDefaultFormat)
        {
            writer.WriteStartElement("", "");
            ChartXmlHelper.WriteBorder(writer, trendLine.Border, workbook);
            writer.WriteEndElement();
        }

        XLSXTrendlineType lineType = (XLSXTrendlineType)trendLine.Type;
        ChartXmlHelper.WriteValueElement(writer, "", lineType.ToString());

        // Only polynomial and moving-average lines choose an order element. Other types write no
        // order.
        string orderElement = null;
        if (trendLine.Type == TrendLineType.Polynomial)
            orderElement = "";
        else if (trendLine.Type == TrendLineType.Moving_Average)
            orderElement = "";

        if (orderElement != null)
            ChartXmlHelper.WriteValueElement(writer, orderElement, trendLine.Order.ToString());

        ChartXmlHelper.WriteValueElement(writer, "", XmlConvert.ToString(trendLine.Forward));
        ChartXmlHelper.WriteValueElement(writer, "", XmlConvert.ToString(trendLine.Backward));
        // The intercept is written only when it was set explicitly.
        if (!trendLine.InterceptIsAuto)
            ChartXmlHelper.WriteValueElement(writer, "", XmlConvert.ToString(trendLine.Intercept));

        ChartXmlHelper.WriteValueElement(writer, "", trendLine.DisplayRSquared);
        ChartXmlHelper.WriteValueElement(writer, "", trendLine.DisplayEquation);

        // The label text area is written only when the R-squared value or the equation is shown.
        if (trendLine.DisplayRSquared || trendLine.DisplayEquation)
            WriteTextArea(writer, trendLine.DataLabel);

        writer.WriteEndElement();
    }
}
