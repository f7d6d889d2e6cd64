/*
 * Serializes one chart series into XML, with one method per chart type (line, smoothed line, bar,
 * bubble, area). Each type method first calls WriteSeriesText, which opens the series element and
 * writes its index, order, name, default format and formatted data points. The type method then
 * appends its own children in a fixed order, such as labels, trend lines, error bars, category and
 * value ranges and WriteSeries2, and closes the element with WriteEndElement. The range helpers at
 * the end all forward to WriteRangeElement with one of the serie's ranges and its directly entered
 * values.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using System;
using System.Xml;

internal partial class ChartSeriesXmlWriter
{
	/// <summary>
	/// Writes up to two error bar groups, X before Y, each only when its Has flag is set, and
	/// passes the serie's parent book to the overload.
	/// </summary>
	private void WriteErrorBars(XmlWriter writer, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (serie == null)
		{
			throw new ArgumentNullException("serie");
		}
		IWorkbook parentBook = serie.ParentBook;
		if (serie.HasErrorBarsX)
		{
			this.WriteErrorBars(writer, serie.ErrorBarsX, "xVal", parentBook, serie);
		}
		if (serie.HasErrorBarsY)
		{
			this.WriteErrorBars(writer, serie.ErrorBarsY, "yVal", parentBook, serie);
		}
	}

	private void WriteLineSeries(XmlWriter writer, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (serie == null)
		{
			throw new ArgumentNullException("serie");
		}
		WriteSeriesText(writer, serie);
		// Data labels are written only when the default data point reports HasDataLabels; the
		// smoothed variant writes them unconditionally.
		if ((serie.DataPoints.DefaultDataPoint as XlsChartDataPoint).HasDataLabels)
		{
			this.WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, serie);
		}
		this.WriteTrendLines(writer, serie.TrendLines, serie.ParentBook);
		WriteErrorBars(writer, serie);
		WriteCategories(writer, serie);
		WriteValues(writer, serie);
		WriteSeries2(writer, serie);
		// The smooth flag comes from the serie's format and is the last child before the series
		// element closes.
		ChartXmlHelper.awqz(writer, "smooth", (serie.Format as XlsChartSerieDataFormat).IsSmoothed);
		// Closes the series element that WriteSeriesText left open.
		writer.WriteEndElement();
	}

	/// <summary>
	/// Unlike WriteLineSeries, categories and values go out under the xVal and yVal element names
	/// instead of cat and val.
	/// </summary>
	private void WriteSmoothedLineSeries(XmlWriter writer, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (serie == null)
		{
			throw new ArgumentNullException("serie");
		}
		WriteSeriesText(writer, serie);
		this.WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, serie);
		this.WriteTrendLines(writer, serie.TrendLines, serie.ParentBook);
		WriteErrorBars(writer, serie);
		WriteCategoryReference(writer, serie, "xVal");
		this.WriteValueReference(writer, serie, "yVal");
		WriteSeries2(writer, serie);
		ChartXmlHelper.awqz(writer, "smooth", (serie.Format as XlsChartSerieDataFormat).IsSmoothed);
		writer.WriteEndElement();
	}

	private void WriteBarSeries(XmlWriter writer, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (serie == null)
		{
			throw new ArgumentNullException("serie");
		}
		// Bar series write no trend lines or error bars.
		WriteSeriesText(writer, serie);
		if ((serie.DataPoints.DefaultDataPoint as XlsChartDataPoint).HasDataLabels)
		{
			this.WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, serie);
		}
		WriteCategories(writer, serie);
		WriteValues(writer, serie);
		WriteSeries2(writer, serie);
		writer.WriteEndElement();
	}

	private void WriteBubbleSeries(XmlWriter writer, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (serie == null)
		{
			throw new ArgumentNullException("serie");
		}
		WriteSeriesText(writer, serie);
		if ((serie.DataPoints.DefaultDataPoint as XlsChartDataPoint).HasDataLabels)
		{
			this.WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, serie);
		}
		this.WriteTrendLines(writer, serie.TrendLines, serie.ParentBook);
		WriteErrorBars(writer, serie);
		WriteCategoryReference(writer, serie, "xVal");
		this.WriteValueReference(writer, serie, "yVal");
		// Bubble sizes come from the serie's Bubbles range or its directly entered bubble values,
		// placed after the Y values.
		WriteRangeElement(writer, serie.Bubbles, serie.EnteredDirectlyBubbles, "bubbleSize", serie);
		WriteSeries2(writer, serie);
		// Only the Bubble3D chart type adds bubble3D with value "1"; other bubble types omit the
		// element.
		if (serie.SerieType == ExcelChartType.Bubble3D)
		{
			ChartXmlHelper.awqz(writer, "bubble3D", "1");
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Same child sequence as WriteLineSeries except that no smooth flag is written.
	/// </summary>
	private void WriteAreaSeries(XmlWriter writer, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (serie == null)
		{
			throw new ArgumentNullException("serie");
		}
		WriteSeriesText(writer, serie);
		if ((serie.DataPoints.DefaultDataPoint as XlsChartDataPoint).HasDataLabels)
		{
			this.WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, serie);
		}
		this.WriteTrendLines(writer, serie.TrendLines, serie.ParentBook);
		WriteErrorBars(writer, serie);
		WriteCategories(writer, serie);
		WriteValues(writer, serie);
		WriteSeries2(writer, serie);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Leaves the series element open on return, so every caller must write its own children and
	/// then call WriteEndElement.
	/// </summary>
	private void WriteSeriesText(XmlWriter writer, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (serie == null)
		{
			throw new ArgumentNullException("serie");
		}
		writer.WriteStartElement("ser", "ser");
		ChartXmlHelper.awqz(writer, "idx", serie.Number.ToString());
		// For example, Order 0 writes order "0", while Order -1 takes the else branch.
		if (serie.Order > -1)
		{
			ChartXmlHelper.awqz(writer, "order", serie.Order.ToString());
		}
		else
		{
			ChartXmlHelper.awqz(writer, "idx", serie.Index.ToString());
		}
		// Nullable flag: null omits invertIfNegative, true writes "1" and false writes "0".
		bool? invertNegaColor = serie.InvertNegaColor;
		if (invertNegaColor.HasValue)
		{
			string invertValue = (serie.InvertNegaColor == true) ? "1" : "0";
			ChartXmlHelper.awqz(writer, "invertIfNegative", invertValue);
		}
		serie.UpdateRecordCounts();
		// A name beginning with '=' is written through WriteStringFormula; any other name,
		// including an empty one, which the length check keeps from being indexed, is written as
		// literal text.
		if (!serie.IsDefaultName)
		{
			string text = serie.NameOrFormula;
			writer.WriteStartElement("tx", "tx");
			if (text.Length > 0 && text[0] == '=')
			{
				this.WriteStringFormula(writer, text, serie);
			}
			else
			{
				writer.WriteStartElement("tx", "tx");
				writer.WriteString(text);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		// The default data point's format may be null; in that case no series-level format is
		// written, and the per-point check at 205 also fails.
		XlsChartSerieDataFormat xlsChartSerieDataFormat = ((XlsChartDataPoint)serie.DataPoints.DefaultDataPoint).DataFormatOrNull;
		if (xlsChartSerieDataFormat != null)
		{
			ChartXmlHelper.awqz(writer, xlsChartSerieDataFormat, serie.ParentChart, false, true);
		}
		this.WriteSeries(writer, serie);
		XlsChartDataPointsCollection dataPoints = (XlsChartDataPointsCollection)serie.DataPoints;
		foreach (XlsChartDataPoint dataPoint in dataPoints)
		{
			if (dataPoint.IsDefault)
			{
				continue;
			}
			// When the series-level line properties have IsUserTaiend set, each non-default
			// point's line properties get bsq before the point is written.
			if (xlsChartSerieDataFormat != null && xlsChartSerieDataFormat.LineProperties.IsUserTaiend)
			{
				dataPoint.DataFormat.LineProperties.bsq();
			}
			this.WriteDataPoint(writer, dataPoint);
			// Writing changes state: every non-default point's IsUserTaiend flag is reset to
			// false, so a later write of the same serie sees false here and in WriteDataPoint.
			dataPoint.DataFormat.LineProperties.IsUserTaiend = false;
		}
	}

	private void WriteDataPoint(XmlWriter writer, XlsChartDataPoint dataPoint)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (dataPoint == null)
		{
			throw new ArgumentNullException("dataPoint");
		}
		// Points with no format, or with an unformatted one, produce no dPt element.
		XlsChartSerieDataFormat dataFormatOrNull = dataPoint.DataFormatOrNull;
		if (dataFormatOrNull == null)
		{
			return;
		}
		if (dataFormatOrNull.IsFormatted)
		{
			writer.WriteStartElement("dPt", "dPt");
			ChartXmlHelper.awqz(writer, "idx", dataPoint.Index.ToString());
			if (dataFormatOrNull.Has_dPtPieExplosion)
			{
				ChartXmlHelper.awqz(writer, "explosion", dataFormatOrNull.Percent.ToString());
			}
			// The point's format is emitted only when its own IsUserTaiend flag is false at write
			// time, which depends on the reset done by WriteSeriesText.
			if (!dataFormatOrNull.LineProperties.IsUserTaiend)
			{
				ChartXmlHelper.awqz(writer, dataFormatOrNull, dataFormatOrNull.ParentXlsChart, false);
			}
			this.WriteSeriesMarker(writer, dataFormatOrNull);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// The four range helpers differ only in source and element name: categories or values, written
	/// under a fixed name (cat, val) or one chosen by the caller.
	/// </summary>
	private void WriteCategoryReference(XmlWriter writer, XlsChartSerie serie, string elementName)
	{
		WriteRangeElement(writer, serie.CategoryLabels, serie.EnteredDirectlyCategoryLabels, elementName, serie);
	}

	private void WriteCategories(XmlWriter writer, XlsChartSerie serie)
	{
		WriteRangeElement(writer, serie.CategoryLabels, serie.EnteredDirectlyCategoryLabels, "cat", serie);
	}

	private void WriteValues(XmlWriter writer, XlsChartSerie serie)
	{
		WriteRangeElement(writer, serie.Values, serie.EnteredDirectlyValues, "val", serie);
	}

	private void WriteValueReference(XmlWriter writer, XlsChartSerie serie, string elementName)
	{
		WriteRangeElement(writer, serie.Values, serie.EnteredDirectlyValues, elementName, serie);
	}
}
