/*
 * Writes chart-group XML for a chart's series through an XmlWriter. The section writers open an
 * element, write a series-type or chart-type child, pass each serie to WriteSeriesEach with an
 * area or line callback, write the axes, then close the element and return the value
 * WriteSeriesEach produced. Each type element takes its value from three tests on the chart type,
 * with a fallback when none matches. Several methods return with their element still open, so
 * whatever the caller writes next becomes its content.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class ChartSeriesXmlWriter
{
	#region Methods
	#region WriteXml
	/// <summary>
	/// Returns the position of the first entry in list whose ChartGroup equals serie's, or -1 when
	/// none matches. When series and list are the same object, the serie's own Index is returned
	/// without scanning. Example: groups [0, 1, 1] with serie.ChartGroup 1 gives 1.
	/// </summary>
	private int FindSerieIndexInGroup(XlsChartSerie serie, IList<IChartSerie> list, IChartSeries series)
	{
		int result = -1;

		if ((object)series == (object)list)
			return serie.Index;

		int count = list.Count;

		for (int index = 0; index < count; index++)
		{
			// Each entry must be an XlsChartSerie, because any other type makes the as-cast yield
			// null and the member access throw. The break keeps the first match, not the last.
			if ((list[index] as XlsChartSerie).ChartGroup == serie.ChartGroup)
			{
				result = index;
				break;
			}
		}

		return result;
	}

	private void WriteSerieTypeElement(XmlWriter writer, XlsChartSerie serie)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));

		if (serie == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));

		string typeName;
		ExcelChartType serieType = serie.SerieType;

		// The three tests run in order and the first true one decides. A type that matches none
		// falls through to the last name.
		if (XlsChart.ame(serieType))
			typeName = RecordTableEnumerator.b("", 7);
		else if (XlsChart.amf(serieType))
			typeName = RecordTableEnumerator.b("", 7);
		else if (XlsChart.amg(serieType))
			typeName = RecordTableEnumerator.b("", 7);
		else
			typeName = RecordTableEnumerator.b("", 7);

		ChartXmlHelper.awqz(writer, RecordTableEnumerator.b("", 7), typeName);
	}

	private void WriteChartTypeElement(XmlWriter writer, XlsChart chart)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));

		if (chart == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));

		string typeName;
		// This uses the chart's PivotChartType rather than a serie's own type, so it writes the
		// same value for every serie of the chart.
		ExcelChartType chartType = chart.PivotChartType;

		if (XlsChart.ame(chartType))
			typeName = RecordTableEnumerator.b("", 5);
		else if (XlsChart.amf(chartType))
			typeName = RecordTableEnumerator.b("", 5);
		else if (XlsChart.amg(chartType))
			typeName = RecordTableEnumerator.b("", 5);
		else
			typeName = RecordTableEnumerator.b("", 5);

		ChartXmlHelper.awqz(writer, RecordTableEnumerator.b("", 5), typeName);
	}

	private void WriteChartGroupElement(XmlWriter writer, XlsChart chart)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 19));

		if (chart == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 19));

		// The element stays open after return, so the type element below and whatever the caller
		// writes next become its children.
		writer.WriteStartElement(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
		WriteChartTypeElement(writer, chart);
	}

	private int WriteSerieBlock(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));

		if (chart == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));

		writer.WriteStartElement(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
		// Content is written before axes. The result comes from the content write and is returned
		// unchanged after the element closes.
		int result = WriteSerieContent(writer, chart, serie);
		WriteSeriesAxes(writer, chart, serie);
		writer.WriteEndElement();

		return result;
	}

	private void WriteChartTypeBlock(XmlWriter writer, XlsChart chart)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));

		if (chart == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));

		writer.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
		WriteChartTypeElement(writer, chart);
	}

	private int WriteSerieSection(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));

		if (chart == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));

		writer.WriteStartElement(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
		int result = WriteSerieContent(writer, chart, serie);
		WriteSeriesAxes(writer, chart, serie);
		writer.WriteEndElement();

		return result;
	}

	private int WriteSerieContent(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));

		if (chart == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));

		WriteSerieTypeElement(writer, serie);
		WriteVaryColors(writer, serie);

		// WriteAreaSeries is the callback applied to each serie, and the returned value is
		// whatever WriteSeriesEach reports.
		return this.WriteSeriesEach(writer, chart, serie, new SeriesWriteCallback(WriteAreaSeries));
	}

	private int WriteStockSeries(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));

		if (chart == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));

		// Stock charts skip the serie-type and vary-colors elements and go straight to the
		// per-serie line output.
		if (!chart.IsChartStock)
		{
			WriteSerieTypeElement(writer, serie);
			WriteVaryColors(writer, serie);
		}

		return this.WriteSeriesEach(writer, chart, serie, new SeriesWriteCallback(WriteLineSeries));
	}

	private void WriteChartTypeWithAttributes(XmlWriter writer, XlsChart chart)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));

		if (chart == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));

		writer.WriteStartElement(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
		WriteChartTypeElement(writer, chart);
		ChartXmlHelper.awqz(writer, RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
	}

	private int WriteSerieWithStructure(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));

		if (chart == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));

		writer.WriteStartElement(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
		int result = WriteStockSeries(writer, chart, serie);
		WriteSeriesAxes(writer, chart, serie);
		writer.WriteEndElement();

		return result;
	}

	private void WriteChartTypeAttributes(XmlWriter writer, XlsChart chart)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));

		if (chart == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));

		string elementName = RecordTableEnumerator.b("", 3);
		writer.WriteStartElement(elementName, RecordTableEnumerator.b("", 3));
		WriteChartTypeElement(writer, chart);
		ChartXmlHelper.awqz(writer, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
	}

	private int WriteSerieDetails(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));

		if (chart == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));

		string elementName;

		// Both the element name and the series path below depend on IsChartStock, which keeps the
		// two consistent with each other.
		if (chart.IsChartStock)
			elementName = RecordTableEnumerator.b("", 18);
		else
			elementName = RecordTableEnumerator.b("", 18);

		writer.WriteStartElement(elementName, RecordTableEnumerator.b("", 18));
		int result = WriteStockSeries(writer, chart, serie);
		this.WriteChartDropBars(writer, chart, serie);

		// These direct casts throw InvalidCastException if the format or its options are of
		// another type. The serie itself is not null-checked in this method.
		XlsChartSerieDataFormat dataFormat = (XlsChartSerieDataFormat)serie.Format;

		if (dataFormat.IsMarker)
			ChartXmlHelper.awqz(writer, RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));

		XlsChartFormat chartFormat = (XlsChartFormat)serie.Format.Options;

		// An empty element is written only for chart lines whose style is HiLow.
		if (chartFormat.IsChartChartLine && chartFormat.LineStyle == DropLineStyleType.HiLow)
			writer.WriteElementString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), string.Empty);

		if (chart.DropLinesStream != null)
		{
			// Rewinding to zero lets the stored drop-lines XML be copied in full, even if an
			// earlier read or write left the position at its end.
			chart.DropLinesStream.Position = 0L;
			ShapeParser.WriteNodeFromStream(writer, chart.DropLinesStream, true);
		}

		// Axes come last, after drop bars, markers and lines, just before the element is closed.
		WriteSeriesAxes(writer, chart, serie);
		writer.WriteEndElement();

		return result;
	}
	#endregion
	#endregion
}
