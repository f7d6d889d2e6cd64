/*
 * Writes optional XML for a chart series' data points and its data labels. WriteSeriesDataPoints
 * emits a block only when the default data point's labels take values from a cell range (in
 * Version2013 or Version2016 workbooks), or when the series inverts negative values and has a
 * non-black fill. WriteDataLabels opens a label element, writes the index, then either the manual
 * layout or an early close, and hands the remaining content to a three-argument overload.
 */
using System;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartXmlWriter
{
    private void WriteSeriesDataPoints(XmlWriter writer, XlsChartSerie serie)
    {
        var item = serie.DataPoints as XlsChartDataPointsCollection;
        bool hasValueFromCell = false;
        // Only Version2013 and Version2016 workbooks check for cell-sourced labels; every other
        // version leaves hasValueFromCell false.
        if (serie.ParentChart.ParentWorkbook.Version == ExcelVersion.Version2013 ||
            serie.ParentChart.ParentWorkbook.Version == ExcelVersion.Version2016)
        {
            if (item.DefaultDataPoint.DataLabels != null)
            {
                if ((item.DefaultDataPoint.DataLabels as XlsChartDataLabels).ValueFromCell != null)
                {
                    hasValueFromCell = true;
                }
            }
        }

        bool invertIfNegative = false;
        // The inversion check is skipped when a cell range was found, so the cell-range branch
        // takes precedence over the fill colour.
        if (!hasValueFromCell)
        {
            Boolean? invertNegaColor = serie.InvertNegaColor;
            if (invertNegaColor != null && invertNegaColor == true)
            {
                // The inverted fill is written only when the background is not opaque black (ARGB
                // 255,0,0,0). For example, a black fill with InvertNegaColor true still writes
                // nothing.
                invertIfNegative = serie.Format.AreaProperties.BackgroundColor != Color.FromArgb(255, 0, 0, 0);
            }
        }

        // Neither case applies, so nothing is written at all, not even the outer element.
        if (!hasValueFromCell && !invertIfNegative)
        {
            return;
        }

        // This outer element wraps both branches and is closed after them.
        writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
        if (hasValueFromCell)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("ôöøðûæýú", 13), RecordTableEnumerator.b("", 13));
            writer.WriteAttributeString(RecordTableEnumerator.b("üþöûôúÿ", 13), RecordTableEnumerator.b("øþðûôùû÷ôüø", 13));
            writer.WriteAttributeString(RecordTableEnumerator.b("öøðûæðùæôû", 13), RecordTableEnumerator.b("øþðûôùû÷ôüø/øþðûôùû÷ôüø/ûæòùôøðôøóüæûû", 13));
            writer.WriteStartElement(RecordTableEnumerator.b("ûæðûûæóêë", 13));
            writer.WriteStartElement(RecordTableEnumerator.b("øûðôôüô", 13));
            // The value is the range address from RangeGlobalAddress2007 on the default data
            // point's labels.
            writer.WriteValue((item.DefaultDataPoint.DataLabels as XlsChartDataLabels).ValueFromCell.RangeGlobalAddress2007);
            // These three closes match the three elements opened since the attributes were
            // written.
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("ùþøûôýúùûûð", 13));
            writer.WriteAttributeString(RecordTableEnumerator.b("üþöûôúÿ", 13), RecordTableEnumerator.b("øþðûôùû÷ôüø", 13));
            writer.WriteAttributeString(RecordTableEnumerator.b("öøðûæðùæôû", 13), RecordTableEnumerator.b("øþðûôùû÷ôüø/øþðûôùû÷ôüø/ûæòùôøðôøóüæûû", 13));
            writer.WriteStartElement(RecordTableEnumerator.b("ôõæóêðîæðÿ", 13));
            writer.WriteStartElement(RecordTableEnumerator.b("ûæðûûæóêë", 13));
            writer.WriteStartElement(RecordTableEnumerator.b("óôýúþöðýþôÿðùûþðö", 13));
            // The series background colour goes through ChartTextAreaWriter. The four closes that
            // follow match the four elements opened in this branch.
            ChartTextAreaWriter.WriteSystemColorElement(writer, serie.Format.AreaProperties.BackgroundColor);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private void WriteDataLabels(XmlWriter writer, IChartDataLabels dataLabels, int index, XlsChart chart)
    {
        IChartTextAreaExtended textArea;
        int key = 10;
        // Both arguments are checked before anything is written, so a null throws with no partial
        // output.
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        else if (dataLabels == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", key), index.ToString());
        // A manual layout is written first. Otherwise, a text area whose position record has a
        // StreamPos above zero closes the element right after the index and skips all remaining
        // content.
        if ((dataLabels as XlsChartDataLabels).HasManualLayout == true)
        {
            ChartTextAreaWriter.WriteTextAttributes(writer, (dataLabels as XlsChartDataLabels).ManualLayout);
        }
        else if ((dataLabels as XlsChartDataLabels).TextArea.PosRecord != null &&
            (dataLabels as XlsChartDataLabels).TextArea.PosRecord.StreamPos > 0)
        {
            writer.WriteEndElement();
            return;
        }

        if ((dataLabels as XlsChartDataLabels).IsDelete == true)
        {
            // The delete flag is written only when IsDelete is true, and then as true.
            ChartTextAreaWriter.WriteBooleanElement(writer, RecordTableEnumerator.b("", key), true);
        }

        textArea = dataLabels as IChartTextAreaExtended;
        ChartTextAreaWriter.WriteChartLayout(writer, textArea);
        // Custom text is written only when it is non-empty, using the chart's workbook and 10d.
        if (string.IsNullOrEmpty(textArea.Text) == false)
        {
            XlsWorkbook workbook = chart.ParentWorkbook;
            ChartTextAreaWriter.WriteDataLabels(writer, textArea, workbook, 10d);
        }
        // The three-argument overload writes the remaining label content before the element opened
        // above is closed.
        WriteDataLabels(writer, dataLabels, chart);
        writer.WriteEndElement();
    }
}
