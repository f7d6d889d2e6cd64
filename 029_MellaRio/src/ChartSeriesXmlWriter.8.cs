/*
 * Writes chart series XML parts. WriteSeries2 emits one wrapping element holding either a
 * data-label cell range or a background fill colour, and returns early when neither applies.
 * WriteDataLabels writes a dLbls element with its index, layout and delete flag, then text
 * properties, before handing off to a three-argument overload. Each method closes every element it
 * opens, so the caller's writer stays balanced.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Drawing;
using System.Xml;
internal partial class ChartSeriesXmlWriter
{
    private void WriteSeries2(XmlWriter writer, XlsChartSerie serie)
    {
        int key = 2;
        bool? invertNegative;
        bool hasLabelRange;
        XlsChartDataPointsCollection dataPoints;

        dataPoints = (XlsChartDataPointsCollection)serie.DataPoints;
        // The null check on DataLabels comes before the cast's ValueFromCell read, and
        // short-circuit evaluation stops the read whenever the version is not 2013 or there are no
        // labels.
        hasLabelRange = serie.ParentChart.ParentWorkbook.Version == ExcelVersion.Version2013
            && dataPoints.DefaultDataPoint.DataLabels != null
            && (dataPoints.DefaultDataPoint.DataLabels as XlsChartDataLabels).ValueFromCell != null;
        if (!hasLabelRange)
        {
            invertNegative = serie.InvertNegaColor;
            // A null InvertNegaColor is treated like false, so nothing is written.
            if (!invertNegative.HasValue || !invertNegative.Value)
                return;
            // An opaque black background, ARGB (255, 0, 0, 0), also ends the method with no
            // output.
            if (serie.Format.AreaProperties.BackgroundColor == Color.FromArgb(255, 0, 0, 0))
                return;
        }
        // This outer element is closed by the final WriteEndElement on both branches.
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        if (hasLabelRange)
        {
            // Three nested elements wrap the global address of the label cell range; the three
            // WriteEndElement calls below close them in reverse order.
            writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteValue((dataPoints.DefaultDataPoint.DataLabels as XlsChartDataLabels).ValueFromCell.RangeGlobalAddress2007);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        else
        {
            // Four nested elements wrap the background colour; the four WriteEndElement calls
            // below close them.
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            ChartXmlHelper.awqz(writer, serie.Format.AreaProperties.BackgroundColor);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
    private void WriteDataLabels(XmlWriter writer, IChartDataLabels dataLabels, int index, XlsChart chart)
    {
        int key = 1;
        MellaRio.Charts.ChartTextArea textArea;
        XlsChartDataLabels labels;

        if (writer == null)
            throw new ArgumentNullException("writer");
        if (dataLabels == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        writer.WriteStartElement("dLbls", RecordTableEnumerator.b("", key));
        ChartXmlHelper.awqz(writer, "idx", index.ToString());
        labels = dataLabels as XlsChartDataLabels;
        // A manual layout is written if present. Otherwise, a stored position record with
        // StreamPos above zero closes dLbls right after idx and skips everything else.
        if (labels.HasManualLayout)
            ChartXmlHelper.awqz(writer, labels.ManualLayout);
        else if (labels.TextArea.PosRecord != null && labels.TextArea.PosRecord.StreamPos > 0L)
        {
            writer.WriteEndElement();
            return;
        }
        if (labels.IsDelete)
            ChartXmlHelper.awqz(writer, "delete", true);
        textArea = dataLabels as MellaRio.Charts.ChartTextArea;
        ChartXmlHelper.awrb(writer, textArea);
        // Text is written only when non-empty, with 10 passed to the helper.
        if (!string.IsNullOrEmpty(textArea.Text))
        {
            XlsWorkbook workbook = chart.ParentWorkbook;

            ChartXmlHelper.awra(writer, textArea, workbook, 10d);
        }
        // The overload writes the remaining label settings while dLbls is still open.
        this.WriteDataLabels(writer, dataLabels, chart);
        writer.WriteEndElement();
    }
}
