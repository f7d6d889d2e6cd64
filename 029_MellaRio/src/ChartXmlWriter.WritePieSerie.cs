/*
 * Writes pie, pie-of-pie and doughnut series groups and their data labels as XML elements through
 * an XmlWriter. WritePieSerie and WriteDoughnutSerie each open an element, hand vary-colors and
 * series-list output to WriteSerieBase, append settings read from serie.Format.Options, then close
 * the element and return WriteSerieBase's result. WriteSeriesGroup writes every series of the
 * chart in index order, followed by drop bars and axes. WriteDataLabels takes labels either from
 * explicitly defined data points or, by value index, from the default data point when that point
 * has a manual layout. Each method writes into whatever element is currently open, so the order of
 * calls decides the order of the output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections;
using MellaRio;

internal partial class ChartXmlWriter {

        /// <summary>
        /// Returns the value produced by WriteSerieBase. Only writer and chart are null-checked;
        /// serie is dereferenced immediately at SerieType.
        /// </summary>
        private int WritePieSerie(System.Xml.XmlWriter writer, XlsChart chart, XlsChartSerie serie)
        {
            if (writer == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
            if (chart == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
            writer.WriteStartElement(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
            string val;
            // The element name depends on the series type: PieOfPie gets one name and every other
            // type falls through to the default.
            switch (serie.SerieType)
            {
                case ExcelChartType.PieOfPie:
                    val = RecordTableEnumerator.b("", 15);
                    break;
                default:
                    val = RecordTableEnumerator.b("", 15);
                    break;
            }
            string name = val;
            // This is written before WriteSerieBase, so it comes ahead of the vary-colors and
            // series-list output inside the element.
            ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 15), name);

            int delete = WriteSerieBase(writer, chart, serie);

            IChartFormat format = serie.Format.Options;

            System.Xml.XmlWriter wri = writer;
            string xml = RecordTableEnumerator.b("", 15);
            // The gap width is written as its integer string, so a GapWidth of 150 becomes "150".
            int num = format.GapWidth;
            ChartTextAreaWriter.WriteNamedElement(wri, xml, num.ToString());
            #region split
            int split = format.SplitValue;

            // A split value of zero suppresses both the split-type and split-value elements; any
            // other value writes both of them.
            if (split != 0)
            {
                // The integer split type is cast to SplitType2007 and written through ToString.
                // That gives the member name, or plain digits if the integer matches no named
                // member.
                SplitType2007 type = (SplitType2007)(format.SplitType);
                ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 15), type.ToString());
                ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 15), split.ToString());
            }
            #endregion

            System.Xml.XmlWriter wri1 = writer;
            string xml1 = RecordTableEnumerator.b("", 15);
            // The second-plot size is written as its integer string, in the same way as the gap
            // width.
            int num1 = format.PieSecondSize;
            ChartTextAreaWriter.WriteNamedElement(wri1, xml1, num1.ToString());
            // This element is written with no text content.
            writer.WriteElementString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), string.Empty);
            // Closes the element opened at the start of the method.
            writer.WriteEndElement();

            return delete;
        }
        /// <summary>
        /// Every series of the chart passes through WriteLineSeries regardless of chartSerie.
        /// chartSerie itself is used only for drop bars and axes. The return value is the series
        /// count.
        /// </summary>
        private int WriteSeriesGroup(System.Xml.XmlWriter writer, XlsChart chart, XlsChartSerie chartSerie)
        {
            if (writer == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
            if (chart == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 3));

            writer.WriteStartElement(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));

            XlsChartSeries series = chart.Series;
            int i = 0, count = series.Count;
            while (i < count)
            {
                XlsChartSerie serie = series[i];
                WriteLineSeries(writer, serie);
                ++i;

            }

            // Only the first primary format is consulted. The extra element is written only when
            // that format is a line chart whose line style is HiLow.
            XlsChartFormat format = chart.PrimaryFormats[0];
            if (format.IsChartChartLine)
            {
                if (format.LineStyle == DropLineStyleType.HiLow)
                    writer.WriteElementString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), string.Empty);
            }
            // Drop bars and then axes follow the series entries before the group element is
            // closed.
            this.WriteDropBars(writer, chart, chartSerie);
            WriteAxes(writer, chart, chartSerie);
            writer.WriteEndElement();
            return series.Count;
        }

        private void WriteChartFlags(System.Xml.XmlWriter writer, XlsChart chart)
        {
            if (writer == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
            if (chart == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
            writer.WriteStartElement(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
            // The boolean element is always written as true; no chart property is read for it.
            bool val = true;
            ChartTextAreaWriter.WriteBooleanElement(writer, RecordTableEnumerator.b("", 0), val);
            string name = RecordTableEnumerator.b("", 0);
            ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 0), name);

            return;
        }
        private int WriteDoughnutSerie(System.Xml.XmlWriter writer, XlsChart chart, XlsChartSerie serie)
        {
            if (writer == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
            if (chart == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
            // After the shared base output come the first slice angle and then the hole size, each
            // as an integer string.
            writer.WriteStartElement(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
            int num1 = WriteSerieBase(writer, chart, serie);
            IChartFormat chartFormat = serie.Format.Options;
            ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 5), chartFormat.FirstSliceAngle.ToString());
            ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", 5), chartFormat.DoughnutHoleSize.ToString());
            writer.WriteEndElement();
            return num1;
        }

        private int WriteSerieBase(System.Xml.XmlWriter writer, XlsChart chart, XlsChartSerie serie)
        {
            if (writer == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
            if (chart == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
            // Vary-colors is written first, then the series list through WriteSerieList with
            // WritePieSeries as the per-series writer. Its return value flows back to the pie and
            // doughnut writers.
            WriteVaryColors(writer, serie);
            return this.WriteSerieList(writer, chart, serie, new SerieWriter(WritePieSeries));
        }
        private void WriteDataLabels(System.Xml.XmlWriter writer, IChartDataLabels dataLabels, XlsChartSerie serie)
        {
            if (writer == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
            if (dataLabels == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
            if (serie == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
            writer.WriteStartElement(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
            XlsChart parentChart = serie.ParentChart;
            XlsChartDataPointsCollection dataPoints = (XlsChartDataPointsCollection)serie.DataPoints;
            // With no defined data points, per-index labels come only from the default point, and
            // only when it has a manual layout. One entry is written per value, so 3 values give
            // indexes 0, 1 and 2.
            if (dataPoints.DeninedDPCount <= 0)
            {
                if (((XlsChartDataLabels)serie.DataPoints.DefaultDataPoint.DataLabels).HasManualLayout && serie.Values.Count > 0)
                {
                    for (int index = 0; index < serie.Values.Count; ++index)
                        this.WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, index, parentChart);
                }
            }
            else
            {
                IEnumerator enumerator = dataPoints.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        XlsChartDataPoint current = (XlsChartDataPoint)enumerator.Current;
                        // A non-default point that has labels writes its own. Any other point
                        // falls back to the default point's labels at its own index, but only if
                        // those labels have a manual layout.
                        if (!current.IsDefault && current.HasDataLabels)
                        {
                            this.WriteDataLabels(writer, current.DataLabels, current.Index, parentChart);
                            continue;
                        }
                        if (((XlsChartDataLabels)serie.DataPoints.DefaultDataPoint.DataLabels).HasManualLayout)
                            this.WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, current.Index, parentChart);
                    }
                }
                finally
                {
                    // Disposes the enumerator when it implements IDisposable, matching what
                    // foreach would do.
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                }

            }
            // The number-format element appears only when the default point's labels carry a
            // non-null NumberFormat.
            if (((XlsChartDataLabels)serie.DataPoints.DefaultDataPoint.DataLabels).NumberFormat != null)
                WriteDataLabelNumberFormat(writer, serie);
            // The labels passed in as dataLabels are written after all per-point entries and the
            // number format, and then the element is closed.
            this.WriteDataLabels(writer, dataLabels, parentChart);
            writer.WriteEndElement();
        }

        private void WriteDataLabelNumberFormat(System.Xml.XmlWriter writer, XlsChartSerie serie)
        {
            if (writer == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
            if (serie == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
            writer.WriteStartElement(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
            // The attribute value comes from the series' default data point labels, not from any
            // labels object passed elsewhere.
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), ((XlsChartDataLabels)serie.DataPoints.DefaultDataPoint.DataLabels).NumberFormat);
            writer.WriteEndElement();
        }
}
