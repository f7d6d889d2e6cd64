/*
 * Serializes parts of an XlsChart into chart XML through an XmlWriter: the pivot source, the 3D
 * view settings, error bars and trend lines. Each method first throws on a null writer, then
 * either returns early when the chart part does not apply or opens one element, fills it with
 * child elements through the ChartTextAreaWriter helpers and closes it. Every element these
 * methods open is closed before they return, so the caller's nesting stays balanced.
 * WriteTrendLines loops over a collection and hands each item to WriteTrendLine, which passes its
 * label to WriteTextArea, while WriteErrorBars passes custom values to WriteArray or
 * WriteSeriesReference.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartXmlWriter
{
    private void WritePivotChart(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (chart == null)
            throw new ArgumentNullException("chart");

        // Charts that are not pivot 3D charts produce no element at all, so the caller can call
        // this unconditionally.
        if (!chart.IsPivot3DChart)
            return;

        string name;
        string fmtId;
        string id;
        if (chart.PivotChartType == ExcelChartType.Surface3D || chart.PivotChartType == ExcelChartType.Surface3DNoColor)
            name = RecordTableEnumerator.b("", 17);
        else
            name = RecordTableEnumerator.b("", 17);

        if (chart.PivotChartType == ExcelChartType.Surface3D || chart.PivotChartType == ExcelChartType.Surface3DNoColor)
            fmtId = RecordTableEnumerator.b("", 17);
        else
            fmtId = RecordTableEnumerator.b("", 17);

        if (chart.PivotChartType == ExcelChartType.Surface3D || chart.PivotChartType == ExcelChartType.Surface3DNoColor)
            id = RecordTableEnumerator.b("", 17);
        else
            id = RecordTableEnumerator.b("", 17);

        writer.WriteStartElement("pivotSource", RecordTableEnumerator.b("", 17));

        // The four children are written in a fixed order inside the pivotSource element, with the
        // boolean child always written as false.
        ChartTextAreaWriter.WriteNamedElement(writer, "xmlns", name);
        ChartTextAreaWriter.WriteNamedElement(writer, "fmtId", fmtId);
        ChartTextAreaWriter.WriteBooleanElement(writer, "a", false);
        ChartTextAreaWriter.WriteNamedElement(writer, "r", id);

        writer.WriteEndElement();
    }

    private void WriteView3D(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (chart == null)
            throw new ArgumentNullException("chart");

        // Only 3D charts get a view3D element; for flat charts nothing is written.
        if (!chart.IsChart3D)
            return;

        writer.WriteStartElement("view3D", RecordTableEnumerator.b("", 13));

        XlsChartFormat format = chart.XlsChartFormat;

        // Elevation and rotation are emitted only when they differ from the format's defaults, so
        // a reader falls back to its own default values when they are absent.
        if (!format.IsDefaultElevation)
        {
            // elevation
            ChartTextAreaWriter.WriteNamedElement(writer, "rotX", Convert.ToString(chart.Elevation));
        }
        // The height percent is written only when auto scaling is off.
        if (!chart.AutoScaling)
        {
            int r;
            // height percent
            r = chart.HeightPercent;
            ChartTextAreaWriter.WriteNamedElement(writer, "hPercent", r.ToString());
        }
        if (!format.IsDefaultRotation)
        {
            int rotY;
            // rotation
            rotY = chart.Rotation;
            ChartTextAreaWriter.WriteNamedElement(writer, "rotY", rotY.ToString());
        }

        int depthPercent;
        int perspective;
        // depth Percent
        depthPercent = chart.DepthPercent;
        // Depth percent, right-angle axes and perspective are always written, whatever the
        // defaults.
        ChartTextAreaWriter.WriteNamedElement(writer, "depthPercent", depthPercent.ToString());

        ChartTextAreaWriter.WriteBooleanElement(writer, "rAngAx", chart.RightAngleAxes);

        // The stored perspective is doubled on output, for example a Perspective of 15 is written
        // as 30.
        perspective = chart.Perspective * 2;
        ChartTextAreaWriter.WriteNamedElement(writer, "perspective", perspective.ToString());

        writer.WriteEndElement();
    }

    private void WriteErrorBars(XmlWriter writer, IChartErrorBars errorBar, string elementName, IWorkbook book, XlsChartSerie aserie)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        // A null error bar is silently skipped, unlike a null writer or a missing element name,
        // which throw.
        if (errorBar == null)
            return;
        if (elementName == null || elementName.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 0));

        writer.WriteStartElement(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
        ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 0), elementName);

        ErrorBarIncludeType includeType = errorBar.Include;
        // The include setting is written as its lower-case enum name, for example Both becomes
        // "both".
        string val = includeType.ToString().ToLower();
        ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 0), val);

        ErrorBars errorBarImpl = errorBar as ErrorBars;
        // The error bar type is cast to XLSXErrorBarType, and that enum's member name is what gets
        // written.
        XLSXErrorBarType type = (XLSXErrorBarType)errorBar.Type;
        ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 0), type.ToString());

        // The written flag is the inverse of HasCap, so a bar with caps writes false.
        ChartTextAreaWriter.WriteBooleanElement(writer, RecordTableEnumerator.b("", 0), !errorBar.HasCap);

        // Explicit value lists are written only for the custom type; other types rely on
        // NumberValue alone.
        if (type == XLSXErrorBarType.cust)
        {
            // The plus block is written for Plus or Both, and the minus block below for Minus or
            // Both, so Both produces two blocks.
            if (includeType == ErrorBarIncludeType.Plus || includeType == ErrorBarIncludeType.Both)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
                // When the check is true the pending values go out as a literal array; otherwise
                // they are written as a reference to PlusRange together with the pending values.
                if (errorBarImpl.IsSeriesLinked())
                {
                    WriteArray(writer, errorBarImpl.GetPendingValues(), false);
                }
                else
                {
                    WriteSeriesReference(writer, errorBar.PlusRange, errorBarImpl.GetPendingValues(), aserie);
                }
                writer.WriteEndElement();
            }

            if (includeType == ErrorBarIncludeType.Minus || includeType == ErrorBarIncludeType.Both)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
                // The minus side uses IsFormatted to choose between a literal array of the pending
                // tokens and a reference to MinusRange.
                if (errorBarImpl.IsFormatted())
                {
                    WriteArray(writer, errorBarImpl.GetPendingTokens(), false);
                }
                else
                {
                    WriteSeriesReference(writer, errorBar.MinusRange, errorBarImpl.GetPendingTokens(), aserie);
                }
                writer.WriteEndElement();
            }
        }

        // XmlConvert formats the number independently of the current culture, so a decimal point
        // is always a dot.
        ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 0), XmlConvert.ToString(errorBar.NumberValue));

        IChartBorder border = errorBar.Border;
        // Shape properties are written only for a border that does not use the default format.
        if (border != null && !border.UseDefaultFormat)
        {
            writer.WriteStartElement("spPr", RecordTableEnumerator.b("", 0));
            ChartTextAreaWriter.WriteBorderElement(writer, border, book);
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    private void WriteTrendLines(XmlWriter writer, IChartTrendLines lines, IWorkbook book)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (lines == null)
            return;

        int startindex = 0;
        // The count is read once before the loop, and an empty collection writes nothing.
        int endindex = lines.Count;
        while (startindex < endindex)
        {
            WriteTrendLine(writer, lines[startindex], book);
            startindex++;
        }
    }

    private void WriteTrendLine(XmlWriter writer, IChartTrendLine line, IWorkbook book)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (line == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));

        string val = null;
        int ival;

        writer.WriteStartElement("trendline", RecordTableEnumerator.b("", 15));

        val = line.Name;
        // An explicit name is written only when it is set and not generated automatically.
        if (val != null && !line.NameIsAuto)
        {
            writer.WriteElementString("name", RecordTableEnumerator.b("", 15), val);
        }

        IChartBorder border = line.Border;
        if (border != null && !border.UseDefaultFormat)
        {
            writer.WriteStartElement("spPr", RecordTableEnumerator.b("", 15));
            ChartTextAreaWriter.WriteBorderElement(writer, line.Border, book);
            writer.WriteEndElement();
        }

        // The trend line type is cast to XLSXTrendlineType, and that enum's member name is
        // written.
        XLSXTrendlineType trendtype = (XLSXTrendlineType)line.Type;
        ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 15), trendtype.ToString());

        // The same Order value is written as "period" for a moving average and as "order" for a
        // polynomial; other types write neither.
        if (line.Type == TrendLineType.Moving_Average)
        {
            ival = line.Order;
            ChartTextAreaWriter.WriteNamedElement(writer, "period", ival.ToString());
        }
        else if (line.Type == TrendLineType.Polynomial)
        {
            ival = line.Order;
            ChartTextAreaWriter.WriteNamedElement(writer, "order", ival.ToString());
        }

        ChartTextAreaWriter.WriteNamedElement(writer, "forward", XmlConvert.ToString(line.Forward));
        ChartTextAreaWriter.WriteNamedElement(writer, "backward", XmlConvert.ToString(line.Backward));

        // The intercept is written only when it has been set explicitly rather than computed.
        if (!line.InterceptIsAuto)
        {
            ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 15), XmlConvert.ToString(line.Intercept));
        }

        ChartTextAreaWriter.WriteBooleanElement(writer, "dispRSqr", line.DisplayRSquared);
        ChartTextAreaWriter.WriteBooleanElement(writer, "dispEq", line.DisplayEquation);

        // The label text area is written only when the R-squared value or the equation is shown,
        // since otherwise there is nothing to display.
        if (line.DisplayRSquared || line.DisplayEquation)
        {
            WriteTextArea(writer, line.DataLabel);
        }

        writer.WriteEndElement();
    }
}
