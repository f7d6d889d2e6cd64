/*
 * Writes the XML for one bar-style chart group and its axis references. WriteBarChart opens the
 * group element and calls WriteSeriesGroup, which writes a direction value, the series type,
 * vary-colors and then, through WriteSeriesEach, every series sharing the given series'
 * ChartGroup. WriteBarChart then adds gap width, gap depth, a bar shape and the axis ids before
 * closing the element. WriteSeriesAxes adds each category and value axis id it writes to
 * chart.SerializedAxisIds, so that list grows with every call.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class ChartSeriesXmlWriter
{
	/// <summary>
	/// The category and value axes are both taken from the primary side or both from the secondary
	/// side, chosen by UsePrimaryAxis. Each id goes out as its own value element, in the order
	/// category, value, then the optional series axis.
	/// </summary>
	private void WriteSeriesAxes(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("丗临不丄丆丌丏丑业丗临不丄", 12));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("丗临不丄丆丌丏丑业丗临不丄", 12));
		}
		if (serie == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("丗临不丄丆丌丏丑业丗临不丄", 12));
		}
		bool usePrimaryAxis = serie.UsePrimaryAxis;
		IChartCategoryAxis categoryAxis;
		if (usePrimaryAxis)
		{
			categoryAxis = chart.PrimaryCategoryAxis;
		}
		else
		{
			categoryAxis = chart.SecondaryCategoryAxis;
		}
		// A null category axis casts to null and is caught just below; an axis of another concrete
		// type fails the cast with InvalidCastException instead.
		XlsChartAxis axis = (XlsChartAxis)categoryAxis;
		if (axis == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("丗临不丄丆丌丏丑业丗临不丄", 12));
		}
		ChartXmlHelper.WriteValueElement(writer, RecordTableEnumerator.DecodeString("", 12), axis.AxisId.ToString());
		// Only the category and value ids are recorded here; the series axis id written below is
		// not added to SerializedAxisIds.
		chart.SerializedAxisIds.Add(axis.AxisId);
		IChartValueAxis valueAxis;
		if (usePrimaryAxis)
		{
			valueAxis = chart.PrimaryValueAxis;
		}
		else
		{
			valueAxis = chart.SecondaryValueAxis;
		}
		axis = (XlsChartAxis)valueAxis;
		ChartXmlHelper.WriteValueElement(writer, RecordTableEnumerator.DecodeString("", 12), axis.AxisId.ToString());
		chart.SerializedAxisIds.Add(axis.AxisId);
		// The series axis always comes from PrimarySerieAxis, even when this series uses the
		// secondary axes.
		if (chart.IsSeriesAxisAvail)
		{
			axis = (XlsChartAxis)chart.PrimarySerieAxis;
			ChartXmlHelper.WriteValueElement(writer, RecordTableEnumerator.DecodeString("", 12), axis.AxisId.ToString());
		}
	}

	/// <summary>
	/// The start element opened here is not ended in this method, so the values written below land
	/// inside it until a caller closes it.
	/// </summary>
	private void WriteChartType(XmlWriter writer, XlsChart chart)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 12));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 12));
		}
		writer.WriteStartElement(RecordTableEnumerator.DecodeString("", 12), RecordTableEnumerator.DecodeString("", 12));
		// The enum member's name is tested with substring checks, so the choice depends on how the
		// member is spelled rather than on its numeric value.
		string chartTypeName = chart.PivotChartType.ToString();
		string direction;
		if (chartTypeName.Contains(RecordTableEnumerator.DecodeString("", 12)))
		{
			direction = RecordTableEnumerator.DecodeString("", 12);
		}
		else
		{
			direction = RecordTableEnumerator.DecodeString("", 12);
		}
		ChartXmlHelper.WriteValueElement(writer, RecordTableEnumerator.DecodeString("", 12), direction);
		WriteChartTypeElement(writer, chart);
		// No marker shape is written unless the type name contains at least one of the three
		// substrings.
		if (!chartTypeName.Contains(RecordTableEnumerator.DecodeString("", 12))
			&& !chartTypeName.Contains(RecordTableEnumerator.DecodeString("", 12))
			&& !chartTypeName.Contains(RecordTableEnumerator.DecodeString("", 12)))
		{
			return;
		}
		BaseFormatType baseType;
		TopFormatType topType;
		// Cylinder types give Circle with Straight, cone types give Circle with Sharp, and pyramid
		// types give Rectangle with Sharp. For example, ConeBarStacked yields Circle and Sharp,
		// which sends WriteMarkerShape to its circle branch under Sharp. A name that passes the
		// substring test but is not listed here throws ArgumentException.
		switch (chart.PivotChartType)
		{
			case ExcelChartType.CylinderClustered:
			case ExcelChartType.CylinderStacked:
			case ExcelChartType.Cylinder100PercentStacked:
			case ExcelChartType.CylinderBarClustered:
			case ExcelChartType.CylinderBarStacked:
			case ExcelChartType.CylinderBar100PercentStacked:
			case ExcelChartType.Cylinder3DClustered:
				baseType = BaseFormatType.Circle;
				topType = TopFormatType.Straight;
				break;
			case ExcelChartType.ConeClustered:
			case ExcelChartType.ConeStacked:
			case ExcelChartType.Cone100PercentStacked:
			case ExcelChartType.ConeBarClustered:
			case ExcelChartType.ConeBarStacked:
			case ExcelChartType.ConeBar100PercentStacked:
			case ExcelChartType.Cone3DClustered:
				baseType = BaseFormatType.Circle;
				topType = TopFormatType.Sharp;
				break;
			case ExcelChartType.PyramidClustered:
			case ExcelChartType.PyramidStacked:
			case ExcelChartType.Pyramid100PercentStacked:
			case ExcelChartType.PyramidBarClustered:
			case ExcelChartType.PyramidBarStacked:
			case ExcelChartType.PyramidBar100PercentStacked:
			case ExcelChartType.Pyramid3DClustered:
				baseType = BaseFormatType.Rectangle;
				topType = TopFormatType.Sharp;
				break;
			default:
				throw new ArgumentException(RecordTableEnumerator.DecodeString("", 12));
		}
		WriteMarkerShape(writer, baseType, topType);
	}

	/// <summary>
	/// The return value is the number of series WriteSeriesGroup wrote for this group. Child
	/// elements follow a fixed order: group contents, gap width, gap depth, bar shape, then axis
	/// ids.
	/// </summary>
	private int WriteBarChart(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("郇耐舒耔耕耖耘耙耚耜耞耠耢耤耦耨耪耬", 4));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("郇耐舒耔耕耖耘耙耚耜耞耠耢耤耦耨耪耬", 4));
		}
		writer.WriteStartElement(RecordTableEnumerator.DecodeString("耮耰耲耴耶耸耺指耾聀聂聄莆", 4), RecordTableEnumerator.DecodeString("耮耰耲耴耶耸耺指耾聀聂聄莆", 4));
		int group = WriteSeriesGroup(writer, chart, serie);
		// Gap width comes from the series' format options, while gap depth below comes from the
		// chart itself.
		IChartFormat options = serie.Format.Options;
		int gapWidth = options.GapWidth;
		ChartXmlHelper.WriteValueElement(writer, RecordTableEnumerator.DecodeString("茾聆聈转聊职聎聐聒联", 4), gapWidth.ToString());
		WriteGapDepth(writer, chart);
		WriteDataFormat(writer, chart, serie);
		WriteSeriesAxes(writer, chart, serie);
		writer.WriteEndElement();
		return group;
	}

	/// <summary>
	/// Writes the chart's GapDepth as a single value element, converted with int.ToString().
	/// </summary>
	private void WriteGapDepth(XmlWriter writer, XlsChart chart)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("僴僶像僨僲債僰働僴僶像僨僲債僰", 19));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("僴僶像僨僲債僰働僴僶像僨僲債僰", 19));
		}
		int gapDepth = chart.GapDepth;
		ChartXmlHelper.WriteValueElement(writer, RecordTableEnumerator.DecodeString("僴僶像僨僲債", 19), gapDepth.ToString());
	}

	/// <summary>
	/// Any base type other than Circle takes the first branch of each case. If topType matches none
	/// of the three cases, shape stays null and is passed on as is.
	/// </summary>
	private void WriteMarkerShape(XmlWriter writer, BaseFormatType baseType, TopFormatType topType)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 4));
		}
		string shape = null;
		switch (topType)
		{
			case TopFormatType.Straight:
				if (baseType != BaseFormatType.Circle)
				{
					shape = RecordTableEnumerator.DecodeString("儈儔僼僾条", 4);
				}
				else
				{
					shape = RecordTableEnumerator.DecodeString("儚儚儜儕", 4);
				}
				break;
			case TopFormatType.Sharp:
				if (baseType != BaseFormatType.Circle)
				{
					shape = RecordTableEnumerator.DecodeString("儞儞億億億儊儉儘儔甾儴儶儴儵儩冒", 4);
				}
				else
				{
					shape = RecordTableEnumerator.DecodeString("儜儈傿傽兜僒僬僫僬僼僽僾僥僶僰僷僰僱僯唅兤党刵凁凃凇鰧鰬槦滆漒瀚潰激", 4);
				}
				break;
			case TopFormatType.Trunc:
				if (baseType != BaseFormatType.Circle)
				{
					shape = RecordTableEnumerator.DecodeString("兪儺冂凰俴俶俴侄侄俹冒兜俭俲俷俩俸俷兙滅激澸鰧鰬槦滆漒瀚潰激", 4);
				}
				else
				{
					shape = RecordTableEnumerator.DecodeString("兪儺儻児兌儻儺兝傴僾僶僽僺僮滅漌溟", 4);
				}
				break;
		}
		ChartXmlHelper.WriteValueElement(writer, RecordTableEnumerator.DecodeString("兇冃冇冏冎冕冒", 4), shape);
	}

	/// <summary>
	/// Uses the same top and base pairing as WriteMarkerShape, but reads it from the series'
	/// BarTopType and BarType, and tests for Circle first. The result is written as one value
	/// element.
	/// </summary>
	private void WriteDataFormat(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 13));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 13));
		}
		XlsChartSerieDataFormat dataFormat = serie.Format as XlsChartSerieDataFormat;
		TopFormatType topType = dataFormat.BarTopType;
		BaseFormatType baseType = dataFormat.BarType;
		string shape = null;
		switch (topType)
		{
			case TopFormatType.Straight:
				if (baseType == BaseFormatType.Circle)
				{
					shape = RecordTableEnumerator.DecodeString("", 13);
				}
				else
				{
					shape = RecordTableEnumerator.DecodeString("", 13);
				}
				break;
			case TopFormatType.Sharp:
				if (baseType == BaseFormatType.Circle)
				{
					shape = RecordTableEnumerator.DecodeString("", 13);
				}
				else
				{
					shape = RecordTableEnumerator.DecodeString("", 13);
				}
				break;
			case TopFormatType.Trunc:
				if (baseType == BaseFormatType.Circle)
				{
					shape = RecordTableEnumerator.DecodeString("", 13);
				}
				else
				{
					shape = RecordTableEnumerator.DecodeString("", 13);
				}
				break;
		}
		ChartXmlHelper.WriteValueElement(writer, RecordTableEnumerator.DecodeString("", 13), shape);
	}

	/// <summary>
	/// Writes a direction value picked by a substring test on the series type name, then the series
	/// type and vary-colors elements. Finally it passes WriteSeries3 to WriteSeriesEach and returns
	/// the count that call reports.
	/// </summary>
	private int WriteSeriesGroup(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 12));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 12));
		}
		string serieTypeName = serie.SerieType.ToString();
		string direction;
		if (serieTypeName.Contains(RecordTableEnumerator.DecodeString("", 12)))
		{
			direction = RecordTableEnumerator.DecodeString("", 12);
		}
		else
		{
			direction = RecordTableEnumerator.DecodeString("", 12);
		}
		ChartXmlHelper.WriteValueElement(writer, RecordTableEnumerator.DecodeString("", 12), direction);
		WriteSerieTypeElement(writer, serie);
		WriteVaryColors(writer, serie);
		return WriteSeriesEach(writer, chart, serie, new SeriesWriteCallback(WriteSeries3));
	}

	private int WriteSeriesEach(XmlWriter writer, XlsChart chart, XlsChartSerie serie, SeriesWriteCallback serializationHelper)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("厷原厹友名及叏厷原厹友名及叏", 6));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("厷原厹友名及叏厷原厹友名及叏", 6));
		}
		if (serie == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("厷原厹友名及叏厷原厹友名及叏", 6));
		}
		if (serializationHelper == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("厷原厹友名及叏厷原厹友名及叏", 6));
		}
		// The group number is read from the series passed in, before that variable is replaced
		// below.
		int chartGroup = serie.ChartGroup;
		IList<IChartSerie> additionOrder = chart.Series.AdditionOrder;
		IChartSeries series = chart.Series;
		IList<IChartSerie> orderedSeries;
		// AdditionOrder is used only when it holds as many series as the collection. For example,
		// with 3 series and 2 in AdditionOrder, the plain collection order is used.
		if (additionOrder.Count == chart.Series.Count)
		{
			orderedSeries = additionOrder;
		}
		else
		{
			orderedSeries = chart.Series;
		}
		// The series at the returned index is written first without its ChartGroup being checked
		// here, and it replaces the passed-in series.
		int firstIndex = FindSerieIndexInGroup(serie, orderedSeries, series);
		serie = orderedSeries[firstIndex] as XlsChartSerie;
		serializationHelper(writer, serie);
		int writtenCount = 1;
		int count = orderedSeries.Count;
		// Only series after the first index are scanned, and each one whose ChartGroup matches is
		// written. For example, with groups [1,0,1,1], a group of 1 and a start index of 0,
		// indexes 0, 2 and 3 are written and 3 is returned.
		for (int index = firstIndex + 1; index < count; index++)
		{
			XlsChartSerie chartSerie = (XlsChartSerie)orderedSeries[index];
			if (chartSerie.ChartGroup == chartGroup)
			{
				serializationHelper(writer, chartSerie);
				writtenCount++;
			}
		}
		return writtenCount;
	}
}
