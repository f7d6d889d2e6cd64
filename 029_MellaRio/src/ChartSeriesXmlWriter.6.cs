/*
 * Writes the chart-group XML for bubble, surface and other chart types. WriteAxisGroupChart finds
 * the first series in an axis group and picks a writer from that series' type. Most writers open
 * an element, write group settings, write each series through WriteSeriesEach with a per-series
 * callback, then write axis references, close the element and return the index from
 * WriteSeriesEach. Both surface writers share WriteSurfaceSeriesData, which also replays any
 * preserved band-format XML. The two Start methods open an element and leave it open, so their
 * caller must close it.
 */
using System;
using System.IO;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class ChartSeriesXmlWriter
{
	/// <summary>
	/// Children appear in the order they are written: vary-colors, every series through
	/// WriteBubbleSeries, then the scale, negative and size options from serie.Format.Options, then
	/// the axes. Moving a step moves its tag in the output.
	/// </summary>
	private int WriteBubbleChart(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
			throw new ArgumentNullException(nameof(writer));
		if (chart == null)
			throw new ArgumentNullException(nameof(chart));
		int index = 0;
		writer.WriteStartElement("", "");
		WriteVaryColors(writer, serie);
		index = WriteSeriesEach(writer, chart, serie, WriteBubbleSeries);
		IChartFormat format = serie.Format.Options;
		int scale = format.BubbleScale;

		// A scale of exactly 100 writes no tag; any other value, for example 150, is written as
		// the text "150".
		if (scale != 100)
			ChartXmlHelper.WriteValTag(writer, "", scale.ToString());

		// When ShowNegativeBubbles is false, no tag is written.
		if (format.ShowNegativeBubbles)
			ChartXmlHelper.WriteValTag(writer, "", "");

		string sizeRepresents;
		// Only Area takes the first branch and every other SizeRepresents value takes the second.
		// Unlike the two options above, this tag is always written.
		if (format.SizeRepresents == BubbleSizeType.Area)
			sizeRepresents = "";
		else
			sizeRepresents = "";
		ChartXmlHelper.WriteValTag(writer, "", sizeRepresents);

		// The axes are written inside the group element, after all options, before it is closed.
		WriteSeriesAxes(writer, chart, serie);
		writer.WriteEndElement();
		return index;
	}

	/// <summary>
	/// Leaves the element open, so the caller must write the matching end element. The wireframe
	/// choice here reads chart.PivotChartType, not the series type.
	/// </summary>
	private void WriteSurfaceChartStart(XmlWriter writer, XlsChart chart)
	{
		if (writer == null)
			throw new ArgumentNullException(nameof(writer));
		if (chart == null)
			throw new ArgumentNullException(nameof(chart));
		writer.WriteStartElement("", "");

		ExcelChartType type = chart.PivotChartType;
		bool wireframe = false;

		// Only the two NoColor types set wireframe, so Surface3D or SurfaceContour write no flag
		// tag.
		if (type == ExcelChartType.SurfaceContourNoColor || type == ExcelChartType.Surface3DNoColor)
			wireframe = true;

		if (wireframe)
			ChartXmlHelper.WriteValTag(writer, "", "");
	}

	/// <summary>
	/// Wraps the shared surface series data and the axes in one element and returns the index from
	/// WriteSurfaceSeriesData.
	/// </summary>
	private int WriteContourSurfaceChart(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
			throw new ArgumentNullException(nameof(writer));
		if (chart == null)
			throw new ArgumentNullException(nameof(chart));
		int index = 0;
		writer.WriteStartElement("", "");

		index = WriteSurfaceSeriesData(writer, chart, serie);
		WriteSeriesAxes(writer, chart, serie);

		writer.WriteEndElement();
		return index;
	}

	/// <summary>
	/// In the code shown, this does the same as WriteSurfaceChartStart, and the element it opens is
	/// likewise left open.
	/// </summary>
	private void WriteSurface3DChartStart(XmlWriter writer, XlsChart chart)
	{
		if (writer == null)
			throw new ArgumentNullException(nameof(writer));
		if (chart == null)
			throw new ArgumentNullException(nameof(chart));
		writer.WriteStartElement("", "");

		ExcelChartType type = chart.PivotChartType;
		bool wireframe = false;

		if (type == ExcelChartType.SurfaceContourNoColor || type == ExcelChartType.Surface3DNoColor)
			wireframe = true;

		if (wireframe)
			ChartXmlHelper.WriteValTag(writer, "", "");
	}

	private int WriteSurface3DChart(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
			throw new ArgumentNullException(nameof(writer));
		if (chart == null)
			throw new ArgumentNullException(nameof(chart));
		writer.WriteStartElement("", "");
		int index = WriteSurfaceSeriesData(writer, chart, serie);
		WriteSeriesAxes(writer, chart, serie);
		writer.WriteEndElement();
		return index;
	}

	private int WriteSurfaceSeriesData(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
			throw new ArgumentNullException(nameof(writer));
		if (chart == null)
			throw new ArgumentNullException(nameof(chart));

		// Here the wireframe choice reads serie.SerieType, not chart.PivotChartType as the Start
		// methods do.
		ExcelChartType type = serie.SerieType;
		bool wireframe = false;

		if (type == ExcelChartType.SurfaceContourNoColor || type == ExcelChartType.Surface3DNoColor)
			wireframe = true;

		if (wireframe)
			ChartXmlHelper.WriteValTag(writer, "", "");

		int index = WriteSeriesEach(writer, chart, serie, WriteSeries3);
		// Band formats are written after all series, inside the element the caller has open.
		WritePreservedBandFormats(writer, chart);
		return index;
	}

	/// <summary>
	/// Copies the preserved band-format XML into the output; a null or zero-length stream writes
	/// nothing.
	/// </summary>
	private void WritePreservedBandFormats(XmlWriter writer, XlsChart serie)
	{
		Stream bandFormatStream = serie.PreservedBandFormats;
		if (bandFormatStream != null && bandFormatStream.Length > 0)
		{
			// The position is reset so the node is read from the start even if the stream was read
			// before; Length and Position need a seekable stream.
			bandFormatStream.Position = 0;
			ShapeParser.WriteNodeFromStream(writer, bandFormatStream);
		}
	}

	/// <summary>
	/// Only the first series whose ChartGroup equals axisGroup chooses the writer. Returns 0 and
	/// writes nothing when no series matches or its type has no case below.
	/// </summary>
	private int WriteAxisGroupChart(XmlWriter writer, XlsChart chart, int axisGroup)
	{
		if (writer == null)
			throw new ArgumentNullException(nameof(writer));
		if (chart == null)
			throw new ArgumentNullException(nameof(chart));

		XlsChartSeries series = chart.Series;
		XlsChartSerie serie = null;
		int index = 0;
		int count = series.Count;
		// The loop stops at the first match, so a later series in the same group never affects
		// which writer is chosen.
		while (index < count)
		{
			XlsChartSerie current = (XlsChartSerie)series[index];
			if (current.ChartGroup == axisGroup)
			{
				serie = current;
				break;
			}
			index++;
		}

		// When no series has this ChartGroup, nothing is written for the group.
		if (serie == null)
			return 0;

		// Each case list sends a family of types to one writer. For example, Surface3DNoColor goes
		// to WriteSurface3DChart, and Bubble3D goes to WriteBubbleChart.
		switch (serie.SerieType)
		{
			case ExcelChartType.ColumnClustered:
			case ExcelChartType.ColumnStacked:
			case ExcelChartType.Column100PercentStacked:
			case ExcelChartType.BarClustered:
			case ExcelChartType.BarStacked:
			case ExcelChartType.Bar100PercentStacked:
				return WriteSerieGapAndOverlap(writer, chart, serie);
			case ExcelChartType.Column3DClustered:
			case ExcelChartType.Column3DStacked:
			case ExcelChartType.Column3D100PercentStacked:
			case ExcelChartType.Column3D:
			case ExcelChartType.Bar3DClustered:
			case ExcelChartType.Bar3DStacked:
			case ExcelChartType.Bar3D100PercentStacked:
			case ExcelChartType.CylinderClustered:
			case ExcelChartType.CylinderStacked:
			case ExcelChartType.Cylinder100PercentStacked:
			case ExcelChartType.CylinderBarClustered:
			case ExcelChartType.CylinderBarStacked:
			case ExcelChartType.CylinderBar100PercentStacked:
			case ExcelChartType.Cylinder3DClustered:
			case ExcelChartType.ConeClustered:
			case ExcelChartType.ConeStacked:
			case ExcelChartType.Cone100PercentStacked:
			case ExcelChartType.ConeBarClustered:
			case ExcelChartType.ConeBarStacked:
			case ExcelChartType.ConeBar100PercentStacked:
			case ExcelChartType.Cone3DClustered:
			case ExcelChartType.PyramidClustered:
			case ExcelChartType.PyramidStacked:
			case ExcelChartType.Pyramid100PercentStacked:
			case ExcelChartType.PyramidBarClustered:
			case ExcelChartType.PyramidBarStacked:
			case ExcelChartType.PyramidBar100PercentStacked:
			case ExcelChartType.Pyramid3DClustered:
				return WriteBarChart(writer, chart, serie);
			case ExcelChartType.Line:
			case ExcelChartType.LineStacked:
			case ExcelChartType.Line100PercentStacked:
			case ExcelChartType.LineMarkers:
			case ExcelChartType.LineMarkersStacked:
			case ExcelChartType.LineMarkers100PercentStacked:
				return WriteSerieDetails(writer, chart, serie);
			case ExcelChartType.Line3D:
				return WriteSerieWithStructure(writer, chart, serie);
			case ExcelChartType.Pie:
			case ExcelChartType.PieExploded:
				return WritePieSeries(writer, chart, serie);
			case ExcelChartType.Pie3D:
			case ExcelChartType.Pie3DExploded:
				return WriteDoughnutSeries(writer, chart, serie);
			case ExcelChartType.PieOfPie:
			case ExcelChartType.PieBar:
				return WritePieOfPieSeries(writer, chart, serie);
			case ExcelChartType.ScatterMarkers:
			case ExcelChartType.ScatterSmoothedLineMarkers:
			case ExcelChartType.ScatterSmoothedLine:
			case ExcelChartType.ScatterLineMarkers:
			case ExcelChartType.ScatterLine:
				return WriteScatterSeries(writer, chart, serie);
			case ExcelChartType.Area:
			case ExcelChartType.AreaStacked:
			case ExcelChartType.Area100PercentStacked:
				return WriteSerieSection(writer, chart, serie);
			case ExcelChartType.Area3D:
			case ExcelChartType.Area3DStacked:
			case ExcelChartType.Area3D100PercentStacked:
				return WriteSerieBlock(writer, chart, serie);
			case ExcelChartType.Doughnut:
			case ExcelChartType.DoughnutExploded:
				return WriteDoughnutChart(writer, chart, serie);
			case ExcelChartType.Radar:
			case ExcelChartType.RadarMarkers:
			case ExcelChartType.RadarFilled:
				return WriteRadarSeries(writer, chart, serie);
			case ExcelChartType.Surface3D:
			case ExcelChartType.Surface3DNoColor:
				return WriteSurface3DChart(writer, chart, serie);
			case ExcelChartType.SurfaceContour:
			case ExcelChartType.SurfaceContourNoColor:
				return WriteContourSurfaceChart(writer, chart, serie);
			case ExcelChartType.Bubble:
			case ExcelChartType.Bubble3D:
				return WriteBubbleChart(writer, chart, serie);
			case ExcelChartType.StockHighLowClose:
			case ExcelChartType.StockOpenHighLowClose:
			case ExcelChartType.StockVolumeHighLowClose:
			case ExcelChartType.StockVolumeOpenHighLowClose:
				return WriteSeriesCollection(writer, chart, serie);
		}
		// A type with no case above falls through to here, writes nothing and returns 0.
		return 0;
	}
}
