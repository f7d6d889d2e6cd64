/*
 * Writes chart-group XML for pie-of-pie, doughnut and multi-series charts, and the data-label
 * blocks of a series, into a forward-only XmlWriter, so the order of calls fixes the order of
 * elements. WritePieOfPieSeries and WriteDoughnutChart both go through WriteSeriesBody, which
 * calls WriteVaryColors and then WriteSeriesEach with WriteSeriesDataLabels as its callback. The
 * series count it yields is passed back up. Format values come from serie.Format.Options and are
 * written after the series body.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartSeriesXmlWriter
{
	/// <summary>
	/// Opens the group element, writes the pie-type value, the series body, then gap width,
	/// optional split settings and second-pie size, and closes the element; returns the count from
	/// WriteSeriesBody.
	/// </summary>
	private int WritePieOfPieSeries(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 4));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 4));
		}
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, 4), RecordTableEnumerator.b(string.Empty, 4));
		// Only ExcelChartType.PieOfPie selects the first string; any other series type gets the
		// second.
		string ofPieType = serie.SerieType == ExcelChartType.PieOfPie ? RecordTableEnumerator.b(string.Empty, 4) : RecordTableEnumerator.b(string.Empty, 4);
		ChartXmlHelper.awqz(writer, RecordTableEnumerator.b(string.Empty, 4), ofPieType);
		// The series body must come after the type value and before the format values, because the
		// writer cannot reorder elements.
		int result = WriteSeriesBody(writer, chart, serie);
		IChartFormat format = serie.Format.Options;
		int gapWidth = format.GapWidth;
		ChartXmlHelper.awqz(writer, RecordTableEnumerator.b(string.Empty, 4), gapWidth.ToString());
		int splitValue = format.SplitValue;
		// A SplitValue of zero leaves out both the split type and the split value.
		if (splitValue != 0)
		{
			// The enum is written by its member name through ToString; an int with no matching
			// member would print as its number.
			XLSXSplitType splitType = (XLSXSplitType)format.SplitType;
			ChartXmlHelper.awqz(writer, RecordTableEnumerator.b(string.Empty, 4), splitType.ToString());
			ChartXmlHelper.awqz(writer, RecordTableEnumerator.b(string.Empty, 4), splitValue.ToString());
		}
		int secondSize = format.PieSecondSize;
		// The second size is written even when it is zero.
		ChartXmlHelper.awqz(writer, RecordTableEnumerator.b(string.Empty, 4), secondSize.ToString());
		writer.WriteElementString(RecordTableEnumerator.b(string.Empty, 4), RecordTableEnumerator.b(string.Empty, 4), string.Empty);
		writer.WriteEndElement();
		return result;
	}

	/// <summary>
	/// Writes every series in chart.Series with WriteLineSeries, not only the one passed in; serie
	/// is used only for drop bars and axes. Returns the series count.
	/// </summary>
	private int WriteSeriesCollection(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 5));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 5));
		}
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, 5), RecordTableEnumerator.b(string.Empty, 5));
		XlsChartSeries xlsChartSeries = chart.Series;
		int count = xlsChartSeries.Count;
		for (int index = 0; index < count; index++)
		{
			XlsChartSerie current = (XlsChartSerie)xlsChartSeries[index];
			WriteLineSeries(writer, current);
		}
		// Only the first primary format decides whether the extra empty element is written, and
		// only when it is a chart line with the HiLow style.
		XlsChartFormat format = chart.PrimaryFormats[0];
		if (format.IsChartChartLine && format.LineStyle == DropLineStyleType.HiLow)
		{
			writer.WriteElementString(RecordTableEnumerator.b(string.Empty, 5), RecordTableEnumerator.b(string.Empty, 5), string.Empty);
		}
		// Drop bars are written before axes, and both come after all series, inside the same
		// element.
		WriteChartDropBars(writer, chart, serie);
		WriteSeriesAxes(writer, chart, serie);
		writer.WriteEndElement();
		return xlsChartSeries.Count;
	}

	private void WriteVaryColors(XmlWriter writer, XlsChart chart)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 12));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 12));
		}
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, 12), RecordTableEnumerator.b(string.Empty, 12));
		ChartXmlHelper.awqz(writer, RecordTableEnumerator.b(string.Empty, 12), true);
		ChartXmlHelper.awqz(writer, RecordTableEnumerator.b(string.Empty, 12), RecordTableEnumerator.b(string.Empty, 12));
	}

	private int WriteDoughnutChart(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 19));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 19));
		}
		// Writes the series body, then the first slice angle and hole size, both unconditionally;
		// for example, an angle of 0 and a hole of 50 are written as "0" and "50".
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, 19), RecordTableEnumerator.b(string.Empty, 19));
		int result = WriteSeriesBody(writer, chart, serie);
		IChartFormat format = serie.Format.Options;
		int firstSliceAngle = format.FirstSliceAngle;
		ChartXmlHelper.awqz(writer, RecordTableEnumerator.b(string.Empty, 19), firstSliceAngle.ToString());
		int holeSize = format.DoughnutHoleSize;
		ChartXmlHelper.awqz(writer, RecordTableEnumerator.b(string.Empty, 19), holeSize.ToString());
		writer.WriteEndElement();
		return result;
	}

	/// <summary>
	/// Shared by the pie-of-pie and doughnut writers; returns whatever count WriteSeriesEach
	/// reports.
	/// </summary>
	private int WriteSeriesBody(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 4));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 4));
		}
		WriteVaryColors(writer, serie);
		return WriteSeriesEach(writer, chart, serie, new SeriesWriteCallback(WriteSeriesDataLabels));
	}

	/// <summary>
	/// Writes per-point label entries first, then an optional number format, then the series-wide
	/// labels, all inside one element.
	/// </summary>
	private void WriteDataLabels(XmlWriter writer, IChartDataLabels dataLabels, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 12));
		}
		if (dataLabels == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 12));
		}
		if (serie == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 12));
		}
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, 12), RecordTableEnumerator.b(string.Empty, 12));
		XlsChart xlsChart = serie.ParentChart;
		XlsChartDataPointsCollection xlsChartDataPointsCollection = (XlsChartDataPointsCollection)serie.DataPoints;
		// A data point with its own labels uses them; any other point falls back to the default
		// point's labels, but only if those have a manual layout.
		if (xlsChartDataPointsCollection.DeninedDPCount > 0)
		{
			foreach (XlsChartDataPoint dataPoint in xlsChartDataPointsCollection)
			{
				if (!dataPoint.IsDefault && dataPoint.HasDataLabels)
				{
					WriteDataLabels(writer, dataPoint.DataLabels, dataPoint.Index, xlsChart);
				}
				else if (((XlsChartDataLabels)serie.DataPoints.DefaultDataPoint.DataLabels).HasManualLayout)
				{
					WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, dataPoint.Index, xlsChart);
				}
			}
		}
		else if (((XlsChartDataLabels)serie.DataPoints.DefaultDataPoint.DataLabels).HasManualLayout && serie.Values.Count > 0)
		{
			// With no defined points but a manual default layout, one entry is written per value
			// index; for example, three values give indices 0, 1 and 2.
			for (int index = 0; index < serie.Values.Count; index++)
			{
				WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, index, xlsChart);
			}
		}
		// Written only when the default point's labels have a number format.
		if (((XlsChartDataLabels)serie.DataPoints.DefaultDataPoint.DataLabels).NumberFormat != null)
		{
			WriteDataLabelNumberFormat(writer, serie);
		}
		WriteDataLabels(writer, dataLabels, xlsChart);
		writer.WriteEndElement();
	}

	private void WriteDataLabelNumberFormat(XmlWriter writer, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 5));
		}
		if (serie == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 5));
		}
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, 5), RecordTableEnumerator.b(string.Empty, 5));
		// The format text comes from the default data point's labels.
		writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, 5), ((XlsChartDataLabels)serie.DataPoints.DefaultDataPoint.DataLabels).NumberFormat);
		writer.WriteEndElement();
	}
}
