/*
 * Turns one chart series into its XML series element, with a separate writer for each chart
 * family: line, scatter, category, bubble and bar. Each family writer first calls WriteSeriesName,
 * which opens the series element and writes its index, order, invert flag, name, fill and border,
 * format and per-point formats. The family writer then appends its own children in a fixed order
 * (data labels, trend lines, error bars, category and value data, data points) and closes the
 * element itself with WriteEndElement, so WriteSeriesName must never be used without a matching
 * close. The four small helpers at the end route category labels, values and bubble sizes through
 * WriteSeriesCell, choosing the collection, its entered-directly flag and the element name.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

using MellaRio;

partial class ChartXmlWriter
{
    #region Instance Methods

    /// <summary>
    /// Writes the error bars of a serie
    /// </summary>
    private void WriteErrorBars( XmlWriter writer, XlsChartSerie records)
    {
        // The writer is tested before the series, so when both are null the exception names
        // "writer".
        if(writer != null)
        {
            if(records == null)
            {
                throw new ArgumentNullException("records");
            }

            // The book is read once and passed to both the X and the Y call.
            IWorkbook book = records.ParentBook;

            // X error bars are always written before Y error bars, each only when its flag is set;
            // a series with neither writes nothing here.
            if(records.HasErrorBarsX)
            {
                WriteErrorBars(writer, records.ErrorBarsX, Excel9Ns.ErrorBarDirectionX, book, records);
            }

            if(records.HasErrorBarsY)
            {
                WriteErrorBars(writer, records.ErrorBarsY, Excel9Ns.ErrorBarDirectionY, book, records);
            }
        }
        else
        {
            throw new ArgumentNullException("writer");
        }
    }

    /// <summary>
    /// Writes Series
    /// </summary>
    private void WriteLineSeries(XmlWriter writer, XlsChartSerie records)
    {
        if(writer != null)
        {
            if(records == null)
            {
                throw new ArgumentNullException("records");
            }

            // This opens the series element that the WriteEndElement at the end of this method
            // closes.
            WriteSeriesName(writer, records);

            // The default point is cast to read HasDataLabels; labels are written only when the
            // default point has them.
            if(((XlsChartDataPoint)records.DataPoints.DefaultDataPoint).HasDataLabels)
            {
                WriteDataLabels(writer, records.DataPoints.DefaultDataPoint.DataLabels, records);
            }

            WriteTrendLines(writer, records.TrendLines, records.ParentBook);
            WriteErrorBars(writer, records);
            WriteCategoryLabelReferences(writer, records);
            WriteValueReferences(writer, records);
            WriteSeriesDataPoints(writer, records);

            XlsChartSerieDataFormat format = (XlsChartSerieDataFormat)records.Format;
            // The smooth flag comes after the data points, as the last child before the series
            // element is closed.
            ChartTextAreaWriter.WriteBooleanElement(writer, Excel9Ns.AnalyticsExcel9v1Smooth, format.IsSmoothed);

            writer.WriteEndElement();
        }
        else
        {
            throw new ArgumentNullException("writer");
        }
    }

    /// <summary>
    /// Writes Series
    /// </summary>
    private void WriteScatterSeries( XmlWriter writer, XlsChartSerie records)
    {
        if(writer != null)
        {
            if(records == null)
            {
                throw new ArgumentNullException("records");
            }

            WriteSeriesName(writer, records);
            
            // Unlike the other family writers, the scatter writer writes the default point's data
            // labels without testing HasDataLabels first.
            WriteDataLabels(writer, records.DataPoints.DefaultDataPoint.DataLabels, records);
            WriteTrendLines(writer, records.TrendLines, records.ParentBook);
            WriteErrorBars(writer, records);
            // Scatter series put category labels under the X-values element and values under the
            // Y-values element, not under the reference elements the line and bar writers use.
            WriteCategoryLabels(writer, records, Excel9Ns.SerieXValues);
            WriteValues(writer, records, Excel9Ns.SerieYValues);
            WriteSeriesDataPoints(writer, records);

            XlsChartSerieDataFormat format = (XlsChartSerieDataFormat)records.Format;
            ChartTextAreaWriter.WriteBooleanElement(writer, Excel9Ns.AnalyticsExcel9v1Smooth, format.IsSmoothed);

            writer.WriteEndElement();
        }
        else
        {
            throw new ArgumentNullException("writer");
        }
    }

    /// <summary>
    /// Writes Series
    /// </summary>
    private void WriteCategorySeries(XmlWriter writer, XlsChartSerie records)
    {
        if(writer != null)
        {
            if(records == null)
            {
                throw new ArgumentNullException("records");
            }

            WriteSeriesName(writer, records);

            if(((XlsChartDataPoint) records.DataPoints.DefaultDataPoint).HasDataLabels)
            {
                WriteDataLabels(writer, records.DataPoints.DefaultDataPoint.DataLabels, records);
            }

            // Category series write no trend lines and no error bars, only the name, labels,
            // category and value references and points.
            WriteCategoryLabelReferences(writer, records);
            WriteValueReferences(writer, records);
            WriteSeriesDataPoints(writer, records);

            writer.WriteEndElement();
        }
        else
        {
            throw new ArgumentNullException("writer");
        }
    }

    /// <summary>
    /// Writes Series
    /// </summary>
    private void WriteBubbleSeries(XmlWriter writer, XlsChartSerie records)
    {
        if(writer != null)
        {
            if(records == null)
            {
                throw new ArgumentNullException("records");
            }

            WriteSeriesName(writer, records);

            if(((XlsChartDataPoint)records.DataPoints.DefaultDataPoint).HasDataLabels)
            {
                WriteDataLabels(writer, records.DataPoints.DefaultDataPoint.DataLabels, records);
            }

            WriteTrendLines(writer, records.TrendLines, records.ParentBook);
            WriteErrorBars(writer, records);
            WriteCategoryLabels(writer, records, Excel9Ns.SerieXValues);
            WriteValues(writer, records, Excel9Ns.SerieYValues);

            // Bubble sizes and their entered-directly flag go through the same cell writer as
            // values, under the SerieClosing element name, before the data points.
            WriteSeriesCell(writer, records.Bubbles, records.EnteredDirectlyBubbles, Excel9Ns.SerieClosing, records);
            WriteSeriesDataPoints(writer, records);

            // The 3D element is added only for the Bubble3D type; flat bubbles omit it rather than
            // writing false.
            if(records.SerieType == ExcelChartType.Bubble3D)
            {
                ChartTextAreaWriter.WriteNamedElement(writer, Excel2007Ns.XlSerieName3D, Excel9Ns.True);
            }

            writer.WriteEndElement();
        }
        else
        {
            throw new ArgumentNullException("writer");
        }
    }

    /// <summary>
    /// Writes Series
    /// </summary>
    private void WriteBarSeries(XmlWriter writer, XlsChartSerie records )
    {
        if(writer != null)
        {
            if(records == null)
            {
                throw new ArgumentNullException("records");
            }

            WriteSeriesName(writer, records);

            if(((XlsChartDataPoint)records.DataPoints.DefaultDataPoint).HasDataLabels)
            {
                WriteDataLabels(writer, records.DataPoints.DefaultDataPoint.DataLabels, records);
            }

            WriteTrendLines(writer, records.TrendLines, records.ParentBook);
            WriteErrorBars(writer, records);
            // Bar series use the same child order as line series but write no smooth flag.
            WriteCategoryLabelReferences(writer, records);
            WriteValueReferences(writer, records);
            WriteSeriesDataPoints(writer, records);

            writer.WriteEndElement();
        }
        else
        {
            throw new ArgumentNullException("writer");
        }
    }

    /// <summary>
    /// Writes the serie start, its index, order, name and format
    /// </summary>
    private void WriteSeriesName(XmlWriter writer, XlsChartSerie serie)
    {
        String value;

        if(writer != null)
        {
            if(serie == null)
            {
                throw new ArgumentNullException("serie");
            }

            writer.WriteStartElement(Excel9Ns.AnalyticsExcel9v1Serie, Excel2007Ns.chartNamespace);
            ChartTextAreaWriter.WriteNamedElement(writer, Excel9Ns.AnalyticsExcel9v1Idx, serie.Number.ToString());

            // A negative Order means none was set, so the series Index is written instead; for
            // example Order -1 with Index 3 writes order 3.
            if(serie.Order > -1)
            {
                ChartTextAreaWriter.WriteNamedElement(writer, Excel9Ns.AnalyticsExcel9v1Order, serie.Order.ToString());
            }
            else
            {
                ChartTextAreaWriter.WriteNamedElement(writer, Excel9Ns.AnalyticsExcel9v1Order, serie.Index.ToString());
            }

            // The invert-if-negative element appears only when the nullable flag holds a value,
            // written as the true or false constant.
            bool hasInvert = serie.InvertNegaColor.HasValue;
            if(hasInvert)
            {
                bool invert = serie.InvertNegaColor.GetValueOrDefault();
                value = invert ? Excel9Ns.True : Excel9Ns.False;
                ChartTextAreaWriter.WriteNamedElement(writer, Excel9Ns.AnalyticsExcel9v1InvertIfNegative, value);
            }

            // Record counts are updated before the name, fill and data points are read.
            serie.UpdateRecordCounts();

            // A series that still has its default name gets no tx element at all.
            if(!serie.IsDefaultName)
            {
                string serieName = serie.NameOrFormula;
                writer.WriteStartElement(Excel9Ns.AnalyticsExcel9v1Tx, Excel2007Ns.chartNamespace);

                // A leading '=' marks a formula, for example "=Sheet1!$A$1", which goes to
                // WriteFormulaString; any other text, such as "Sales" or the empty string, is
                // written literally inside a v element.
                if(serieName.Length > 0 && serieName[0] == '=')
                {
                    WriteFormulaString(writer, serieName, serie);
                }
                else
                {
                    writer.WriteStartElement(Excel9Ns.AnalyticsExcel9v1V, Excel2007Ns.chartNamespace);
                    writer.WriteString(serieName);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }

            XlsChartDataPoint point = (XlsChartDataPoint)serie.DataPoints.DefaultDataPoint;
            XlsChartSerieDataFormat format = point.DataFormatOrNull;

            if(format != null)
            {
                ChartTextAreaWriter.WriteChartFillBorderWithOptions(writer, format, serie.ParentChart, false, true);
            }

            WriteSeriesFormat(writer, serie);

            XlsChartDataPointsCollection points = (XlsChartDataPointsCollection)serie.DataPoints;
            // The enumerator is walked by hand and disposed in the finally block only if it
            // implements IDisposable, which matches what foreach does.
            IEnumerator enumerator = points.GetEnumerator();
            try
            {
                while(enumerator.MoveNext())
                {
                    XlsChartDataPoint record = (XlsChartDataPoint)enumerator.Current;

                    // Only points that differ from the default get a dPt element.
                    if(!record.IsDefault)
                    {
                        // When the series default format has IsUserTaiend set on its line
                        // properties, each non-default point's line properties are written before
                        // its dPt element.
                        if(format != null && format.LineProperties.IsUserTaiend)
                        {
                            record.DataFormat.LineProperties.Write();
                        }

                        WriteDataPointFormat(writer, record);
                        // After the point is written, its flag is cleared, so writing the series
                        // changes the point's state; the flag is read inside WriteDataPointFormat
                        // before this reset.
                        record.DataFormat.LineProperties.IsUserTaiend = false;
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if(disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
        else
        {
            throw new ArgumentNullException("writer");
        }
    }

    /// <summary>
    /// Writes DataPoint
    /// </summary>
    private void WriteDataPointFormat(XmlWriter writer, XlsChartDataPoint record)
    {
        XlsChartSerieDataFormat format = null;
        if(writer != null)
        {
            if(record == null)
            {
                throw new ArgumentNullException("record");
            }

            format = record.DataFormatOrNull;
            // A point with no format, or a format not marked as formatted, writes nothing and
            // returns early.
            if(format == null || !format.IsFormatted)
            {
                return;
            }

            writer.WriteStartElement(Excel9Ns.AnalyticsExcel9v1DPt, Excel9Ns.AnalyticsExcel9v1DPt);
            ChartTextAreaWriter.WriteNamedElement(writer, Excel9Ns.AnalyticsExcel9v1Idx, record.Index.ToString());
            // The explosion percent is written only when the format carries a pie explosion.
            if(format.Has_dPtPieExplosion)
            {
                ChartTextAreaWriter.WriteNamedElement(writer, Excel9Ns.AnalyticsExcel9v1Expl, format.Percent.ToString());
            }

            // Fill and border are skipped when the point's own line properties have IsUserTaiend
            // set; WriteSeriesName clears that flag after this call.
            if(!format.LineProperties.IsUserTaiend)
            {
                ChartTextAreaWriter.WriteChartFillBorder(writer, format, format.ParentXlsChart, false);
            }

            // The marker follows the fill and border, and the end element closes dPt.
            WriteSeriesMarker(writer, format);
            writer.WriteEndElement();
        }
        else
        {
            throw new ArgumentNullException("writer");
        }
    }

    /// <summary>
    /// Writes the category labels of a serie under the given element name
    /// </summary>
    private void WriteCategoryLabels(XmlWriter writer, XlsChartSerie records, string elementName)
    {
        // The element name comes from the caller; scatter and bubble writers pass the X-values
        // name.
        WriteSeriesCell(writer, records.CategoryLabels, records.EnteredDirectlyCategoryLabels, elementName, records);
    }

    /// <summary>
    /// Writes SerieCatLab
    /// </summary>
    private void WriteCategoryLabelReferences(XmlWriter writer, XlsChartSerie records)
    {
        // Category labels go under the fixed SerieCatLab element, used by line, category and bar
        // series.
        WriteSeriesCell(writer, records.CategoryLabels, records.EnteredDirectlyCategoryLabels, Excel9Ns.SerieCatLab, records);
    }

    /// <summary>
    /// Writes SerieSerName
    /// </summary>
    private void WriteValueReferences(XmlWriter writer, XlsChartSerie records)
    {
        // Values go under the fixed SerieSerName element, used by line, category and bar series.
        WriteSeriesCell(writer, records.Values, records.EnteredDirectlyValues, Excel9Ns.SerieSerName, records);
    }

    /// <summary>
    /// Writes the values of a serie under the given element name
    /// </summary>
    private void WriteValues(XmlWriter writer, XlsChartSerie records, string elementName)
    {
        // The element name comes from the caller; scatter and bubble writers pass the Y-values
        // name.
        WriteSeriesCell(writer, records.Values, records.EnteredDirectlyValues, elementName, records);
    }
    #endregion
}
