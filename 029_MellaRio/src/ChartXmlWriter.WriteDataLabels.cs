/*
 * Writes the data-label, vary-colors and series parts of a chart as XML through an XmlWriter.
 * WriteSeries and WritePieSeries emit a series' children in a fixed order, calling WriteDataLabels
 * for the default data point only when it has labels. WriteDataLabels in turn calls WriteTextArea
 * to emit text formatting before the individual label flags. All state comes from the passed
 * chart, series and label objects, so nothing is shared between calls.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartXmlWriter
{
    private void WriteDataLabels(XmlWriter writer, IChartDataLabels dataLabels, XlsChart chart)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (dataLabels == null)
        {
            throw new ArgumentNullException("dataLabel");
        }

        bool isDefaultChart;
        DataLabelPositionType labelPosition;
        string str;

        // Fill and border come first, taken from the label frame, with the chart's wedge-callout
        // flag passed through. The casts to XlsChartDataLabels here and below assume that concrete
        // type.
        ChartTextAreaWriter.WriteChartFillBorderForChart(writer, (IChartFillBorder)(dataLabels as XlsChartDataLabels).FrameFormat, chart, false, false, chart.XlsChartFormat.HasWedgeCallout);
        // Whether the owning data point is the default one also decides, further down, whether the
        // extension block can be written.
        isDefaultChart = (dataLabels.Parent as IChartDataPoint).IsDefault;
        // Text formatting is written with a 10-point fallback font size when the point is the
        // default or the paragraph type is Default.
        if (isDefaultChart || (dataLabels as XlsChartDataLabels).ParagraphType == ChartParagraphType.Default)
        {
            this.WriteTextArea(writer, dataLabels, chart.Workbook, 10.0);
        }

        labelPosition = dataLabels.Position;
        // A zero position writes nothing. Any other value is cast to XLSXDataLabelPos by number,
        // and its enum name becomes the element value.
        if (labelPosition != 0)
        {
            XLSXDataLabelPos xLSXDataLabelPos = (XLSXDataLabelPos)labelPosition;
            ChartTextAreaWriter.WriteNamedElement(writer, "dLblPos", xLSXDataLabelPos.ToString());
        }

        // Each show flag below follows one rule: it is written when it was explicitly set, when it
        // is true, or when the chart's destination type is ScatterLineMarkers. The written value
        // is the flag itself, so an unset label on such a scatter chart still gets showLegendKey
        // with false.
        if ((dataLabels as XlsChartDataLabels).IsLegendKeySet || dataLabels.HasLegendKey || chart.DestinationType == ExcelChartType.ScatterLineMarkers)
        {
            ChartTextAreaWriter.WriteBooleanElement(writer, "showLegendKey", dataLabels.HasLegendKey);
        }

        if ((dataLabels as XlsChartDataLabels).IsValueSet || dataLabels.HasValue || chart.DestinationType == ExcelChartType.ScatterLineMarkers)
        {
            ChartTextAreaWriter.WriteBooleanElement(writer, "showVal", dataLabels.HasValue);
        }

        if ((dataLabels as XlsChartDataLabels).IsCategoryNameSet || dataLabels.HasCategoryName || chart.DestinationType == ExcelChartType.ScatterLineMarkers)
        {
            ChartTextAreaWriter.WriteBooleanElement(writer, "showCatName", dataLabels.HasCategoryName);
        }

        if ((dataLabels as XlsChartDataLabels).IsPercentageSet || dataLabels.HasPercentage || chart.DestinationType == ExcelChartType.ScatterLineMarkers)
        {
            // With percentage on and a text area present, the c15 range element is written
            // carrying the text area's own percentage flag, and showPercent is skipped. Otherwise
            // showPercent is written.
            if (dataLabels.HasPercentage && (dataLabels as XlsChartDataLabels).TextArea != null)
            {
                ChartTextAreaWriter.WriteBooleanElement(writer, "c15:showDataLabelsRange", (dataLabels as XlsChartDataLabels).TextArea.HasPercentage);
            }
            else
            {
                ChartTextAreaWriter.WriteBooleanElement(writer, "showPercent", dataLabels.HasPercentage);
            }
        }

        if ((dataLabels as XlsChartDataLabels).IsBubbleSizeSet || dataLabels.HasBubbleSize || chart.DestinationType == ExcelChartType.ScatterLineMarkers)
        {
            ChartTextAreaWriter.WriteBooleanElement(writer, "showBubbleSize", dataLabels.HasBubbleSize);
        }

        if ((dataLabels as XlsChartDataLabels).IsSeriesNameSet || dataLabels.HasSeriesName || chart.DestinationType == ExcelChartType.ScatterLineMarkers)
        {
            ChartTextAreaWriter.WriteBooleanElement(writer, "showSerName", dataLabels.HasSeriesName);
        }

        // Leader lines are written for pie charts except PieOfPie.
        if (chart.IsChartPie && chart.ChartType != ExcelChartType.PieOfPie)
        {
            ChartTextAreaWriter.WriteBooleanElement(writer, "c15:showLeaderLines", chart.XlsChartFormat.IsShowLeaderLines);
        }

        // The extension block is only considered for workbooks whose version is 2013 or 2016.
        if (chart.ParentWorkbook.Version == ExcelVersion.Version2013 ||
            chart.ParentWorkbook.Version == ExcelVersion.Version2016)
        {
            // It also requires the default data point plus at least one of three features: leader
            // lines, a value taken from a cell, or a wedge callout.
            if ((chart.XlsChartFormat.IsShowLeaderLines || (dataLabels as XlsChartDataLabels).ValueFromCell != null || chart.XlsChartFormat.HasWedgeCallout) && isDefaultChart)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
                writer.WriteStartElement(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
                // This inner element is closed before the optional children, so they become
                // siblings of it inside the two outer elements.
                writer.WriteStartElement(RecordTableEnumerator.b("", 18));
                string extensionUri;
                // The attribute value depends only on the leader-line flag, whether or not callout
                // or cell-value children follow.
                if (chart.XlsChartFormat.IsShowLeaderLines)
                {
                    extensionUri = RecordTableEnumerator.b("", 18);
                }
                else
                {
                    extensionUri = RecordTableEnumerator.b("", 18);
                }
                writer.WriteAttributeString(RecordTableEnumerator.b("", 18), extensionUri);
                writer.WriteEndElement();

                // The callout child nests two elements, and both are closed here.
                if (chart.XlsChartFormat.HasWedgeCallout)
                {
                    writer.WriteStartElement(RecordTableEnumerator.b("", 18));
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
                    writer.WriteStartElement(RecordTableEnumerator.b("", 18));
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }

                if ((dataLabels as XlsChartDataLabels).ValueFromCell != null)
                {
                    writer.WriteStartElement(RecordTableEnumerator.b("", 18));
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
                    writer.WriteEndElement();
                }

                // These two calls close the two elements opened at the start of the block, keeping
                // the writer balanced.
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        str = dataLabels.Delimiter;
        // A null delimiter writes no separator. An empty string still produces an empty separator
        // element.
        if (str != null)
        {
            writer.WriteElementString("separator", RecordTableEnumerator.b("", 2735).ToString(), str);
        }
    }
    private void WriteTextArea(XmlWriter writer, IChartTextArea textArea, IWorkbook book, double fontSize)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (book == null)
        {
            throw new ArgumentNullException("book");
        }

        // A null text area is not an error here. The method returns without writing anything,
        // while a null writer or book throws.
        if (textArea == null)
        {
            return;
        }

        // The nesting is spPr, then rotation, an empty bodyPr, and lstStyle containing p, which
        // holds the font element. The three trailing end calls close p, lstStyle and spPr in that
        // order.
        writer.WriteStartElement("spPr", "http://schemas.openxmlformats.org/drawingml/2006/main");
        ChartTextAreaWriter.WriteTextRotation(writer, textArea);
        writer.WriteStartElement("bodyPr", "http://schemas.openxmlformats.org/drawingml/2006/main");
        writer.WriteEndElement();
        writer.WriteStartElement("lstStyle", "http://schemas.openxmlformats.org/drawingml/2006/main");
        writer.WriteStartElement("p", "http://schemas.openxmlformats.org/drawingml/2006/main");
        ChartTextAreaWriter.WriteFontElement(writer, textArea, "a", book, fontSize);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
    private void WriteVaryColors(XmlWriter writer, XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (serie == null)
        {
            throw new ArgumentNullException("serie");
        }

        // The varyColors value is read directly from the series format options.
        bool isDiagram = serie.Format.Options.IsVaryColor;
        ChartTextAreaWriter.WriteBooleanElement(writer, "varyColors", isDiagram);
    }
    private void WriteSeries(XmlWriter writer, XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (serie == null)
        {
            throw new ArgumentNullException("serie");
        }

        // The children are written in a fixed order: name, default-point labels, trend lines,
        // error bars, category references, values, and then per-point data.
        this.WriteSeriesName(writer, serie);

        if ((serie.DataPoints.DefaultDataPoint as XlsChartDataPoint).HasDataLabels)
        {
            this.WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, serie);
        }

        this.WriteTrendLines(writer, serie.TrendLines, serie.ParentBook);

        this.WriteErrorBars(writer, serie);
        this.WriteCategoryLabelReferences(writer, serie);
        this.WriteValueReferences(writer, serie);
        this.WriteSeriesDataPoints(writer, serie);

        // This call ends an element the method never opens, so the caller must have started the
        // series element before calling.
        writer.WriteEndElement();
    }
    private void WritePieSeries(XmlWriter writer, XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (serie == null)
        {
            throw new ArgumentNullException("serie");
        }
        int explosion;
        this.WriteSeriesName(writer, serie);
        // A nonzero Percent from the series format is written as an idx element. Zero writes
        // nothing.
        explosion = serie.Format.Percent;

        if (explosion != 0)
        {
            ChartTextAreaWriter.WriteNamedElement(writer, "idx", explosion.ToString());
        }

        // From here on the sequence matches WriteSeries, including closing the element the caller
        // opened.
        if ((serie.DataPoints.DefaultDataPoint as XlsChartDataPoint).HasDataLabels)
        {
            this.WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, serie);
        }

        this.WriteTrendLines(writer, serie.TrendLines, serie.ParentBook);

        this.WriteErrorBars(writer, serie);
        this.WriteCategoryLabelReferences(writer, serie);
        this.WriteValueReferences(writer, serie);
        this.WriteSeriesDataPoints(writer, serie);

        writer.WriteEndElement();
    }
}
