/*
 * Writes the XML for chart series content: data labels, the text area of the labels, the
 * vary-colors flag and the body of a series. The two series methods write the series text, the
 * default data point's labels when it has any, then trend lines, error bars, categories, values
 * and further series content in a fixed order, and finally close an element that the caller must
 * already have opened. WriteDataLabels writes the frame format and, in some cases, the text area.
 * It then writes the position, one flag per show option, leader lines for pie charts, an extra
 * block for 2013 workbooks, and the separator.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Xml;

internal partial class ChartSeriesXmlWriter
{
	/// <summary>
	/// The dataLabels argument must be an XlsChartDataLabels whose Parent is a data point, because
	/// the method casts to both of these types directly.
	/// </summary>
	private void WriteDataLabels(XmlWriter destination, IChartDataLabels dataLabels, XlsChart chart)
	{
		int key = 1;
		if (destination == null)
		{
			throw new ArgumentNullException("destination");
		}
		if (dataLabels == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		// The frame is written before any other child, and it carries the chart format's
		// wedge-callout flag.
		ChartXmlHelper.WriteFrameFormat(destination, (IChartFillBorder)(dataLabels as XlsChartDataLabels).FrameFormat, chart, false, false, chart.XlsChartFormat.HasWedgeCallout);
		bool isDefault = (dataLabels.Parent as IChartDataPoint).IsDefault;
		// The label text properties are written with a 10 point default font, either for the
		// series default point or when the paragraph type is Default.
		if (isDefault || (dataLabels as XlsChartDataLabels).ParagraphType == ChartParagraphType.Default)
		{
			WriteTextArea(destination, (IChartTextArea)dataLabels, chart.Workbook, 10.0);
		}
		DataLabelPositionType dataLabelPositionType = dataLabels.Position;
		// The zero value of the position enum means no position is written. Any other value is
		// cast by number to XLSXDataLabelPos, and its member name is used as the attribute text.
		if (dataLabelPositionType != default(DataLabelPositionType))
		{
			XLSXDataLabelPos xlsxDataLabelPos = (XLSXDataLabelPos)dataLabelPositionType;
			ChartXmlHelper.WriteAttributes(destination, RecordTableEnumerator.b("", key), xlsxDataLabelPos.ToString());
		}
		// The same rule holds for each show flag below: it is written when it was set explicitly
		// or is true. For ScatterLineMarkers charts it is always written. For example, with
		// HasValue false and IsValueSet false, a column chart writes no showVal, but a
		// ScatterLineMarkers chart writes showVal as false.
		if ((dataLabels as XlsChartDataLabels).IsLegendKeySet || dataLabels.HasLegendKey || chart.DestinationType == ExcelChartType.ScatterLineMarkers)
		{
			ChartXmlHelper.WriteAttributes(destination, "showLegendKey", dataLabels.HasLegendKey);
		}
		if ((dataLabels as XlsChartDataLabels).IsValueSet || dataLabels.HasValue || chart.DestinationType == ExcelChartType.ScatterLineMarkers)
		{
			ChartXmlHelper.WriteAttributes(destination, "showVal", dataLabels.HasValue);
		}
		if ((dataLabels as XlsChartDataLabels).IsCategoryNameSet || dataLabels.HasCategoryName || chart.DestinationType == ExcelChartType.ScatterLineMarkers)
		{
			ChartXmlHelper.WriteAttributes(destination, "showCatName", dataLabels.HasCategoryName);
		}
		if ((dataLabels as XlsChartDataLabels).IsPercentageSet || dataLabels.HasPercentage || chart.DestinationType == ExcelChartType.ScatterLineMarkers)
		{
			// When percentage is on and a text area exists, the value written comes from the text
			// area's own HasPercentage, not from the labels' flag.
			if (dataLabels.HasPercentage && (dataLabels as XlsChartDataLabels).TextArea != null)
			{
				ChartXmlHelper.WriteAttributes(destination, "showPercent", (dataLabels as XlsChartDataLabels).TextArea.HasPercentage);
			}
			else
			{
				ChartXmlHelper.WriteAttributes(destination, "showPercent", dataLabels.HasPercentage);
			}
		}
		if ((dataLabels as XlsChartDataLabels).IsBubbleSizeSet || dataLabels.HasBubbleSize || chart.DestinationType == ExcelChartType.ScatterLineMarkers)
		{
			ChartXmlHelper.WriteAttributes(destination, "showBubbleSize", dataLabels.HasBubbleSize);
		}
		if ((dataLabels as XlsChartDataLabels).IsSeriesNameSet || dataLabels.HasSeriesName || chart.DestinationType == ExcelChartType.ScatterLineMarkers)
		{
			ChartXmlHelper.WriteAttributes(destination, "showSerName", dataLabels.HasSeriesName);
		}
		// Leader lines are written for pie charts except PieOfPie.
		if (chart.IsChartPie && chart.ChartType != ExcelChartType.PieOfPie)
		{
			ChartXmlHelper.WriteAttributes(destination, "showLeaderLines", chart.XlsChartFormat.IsShowLeaderLines);
		}
		// The extension block is written only for 2013 workbooks and only for the default data
		// point. It also needs at least one of these: leader lines shown, a value taken from a
		// cell, or a wedge callout.
		if (chart.ParentWorkbook.Version == ExcelVersion.Version2013
			&& (chart.XlsChartFormat.IsShowLeaderLines || (dataLabels as XlsChartDataLabels).ValueFromCell != null || chart.XlsChartFormat.HasWedgeCallout)
			&& isDefault)
		{
			destination.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			destination.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			destination.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			destination.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			destination.WriteStartElement(RecordTableEnumerator.b("", key));
			// Which of the two strings becomes the attribute value depends on whether leader lines
			// are shown.
			string leaderLinesValue = chart.XlsChartFormat.IsShowLeaderLines ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key);
			destination.WriteAttributeString(RecordTableEnumerator.b("", key), leaderLinesValue);
			destination.WriteEndElement();
			// The nested element opened here is closed by the second of the two end calls below,
			// so its start and end calls stay balanced.
			if (chart.XlsChartFormat.HasWedgeCallout)
			{
				destination.WriteStartElement(RecordTableEnumerator.b("", key));
				destination.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
				destination.WriteStartElement(RecordTableEnumerator.b("", key));
				destination.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
				destination.WriteEndElement();
				destination.WriteEndElement();
			}
			if ((dataLabels as XlsChartDataLabels).ValueFromCell != null)
			{
				destination.WriteStartElement(RecordTableEnumerator.b("", key));
				destination.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
				destination.WriteEndElement();
			}
			// These two end calls close the two elements opened at the start of the block. The one
			// opened after the attributes was already closed after the leader-lines value.
			destination.WriteEndElement();
			destination.WriteEndElement();
		}
		string delimiter = dataLabels.Delimiter;
		// A null delimiter writes no separator, but an empty string is still written as an empty
		// element.
		if (delimiter != null)
		{
			destination.WriteElementString("separator", RecordTableEnumerator.b("", key), delimiter);
		}
	}

	/// <summary>
	/// A null textArea writes nothing. The destination and workbook are still checked first, so
	/// they must not be null even then. A non-null textArea must also implement IFont, because it
	/// is cast directly for the font.
	/// </summary>
	private void WriteTextArea(XmlWriter destination, IChartTextArea textArea, IWorkbook workbook, double defaultFontSize)
	{
		int key = 11;
		if (destination == null)
		{
			throw new ArgumentNullException("destination");
		}
		if (workbook == null)
		{
			throw new ArgumentNullException("workbook");
		}
		if (textArea == null)
		{
			return;
		}
		destination.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		// Body properties go inside the outer element, followed by an empty element. The font is
		// written two levels deeper, and the three end calls close those levels and the outer
		// element.
		ChartXmlHelper.WriteBodyProperties(destination, textArea);
		destination.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		destination.WriteEndElement();
		destination.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		destination.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		ChartXmlHelper.WriteFont(destination, (IFont)textArea, RecordTableEnumerator.b("", key), workbook, defaultFontSize);
		destination.WriteEndElement();
		destination.WriteEndElement();
		destination.WriteEndElement();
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
		// The flag comes from the series format options and is always written, even when false.
		bool isVaryColor = serie.Format.Options.IsVaryColor;
		ChartXmlHelper.WriteAttributes(writer, "varyColors", isVaryColor);
	}

	/// <summary>
	/// The final end call closes an element that the caller opened before calling this method. The
	/// caller must not close it again.
	/// </summary>
	private void WriteSeries3(XmlWriter destination, XlsChartSerie serie)
	{
		if (destination == null)
		{
			throw new ArgumentNullException("destination");
		}
		if (serie == null)
		{
			throw new ArgumentNullException("serie");
		}
		WriteSeriesText(destination, serie);
		if ((serie.DataPoints.DefaultDataPoint as XlsChartDataPoint).HasDataLabels)
		{
			WriteDataLabels(destination, serie.DataPoints.DefaultDataPoint.DataLabels, serie);
		}
		WriteTrendLines(destination, serie.TrendLines, (IWorkbook)serie.ParentBook);
		WriteErrorBars(destination, serie);
		WriteCategories(destination, serie);
		WriteValues(destination, serie);
		WriteSeries2(destination, serie);
		destination.WriteEndElement();
	}

	private void WriteSeriesDataLabels(XmlWriter destination, XlsChartSerie serie)
	{
		int key = 18;
		if (destination == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (serie == null)
		{
			throw new ArgumentNullException("serie");
		}
		WriteSeriesText(destination, serie);
		// The percent attribute is written only when it is nonzero. It is placed after the series
		// text and before the data labels, which is the only step that differs from WriteSeries3.
		int percent = serie.Format.Percent;
		if (percent != 0)
		{
			ChartXmlHelper.WriteAttributes(destination, RecordTableEnumerator.b("", key), percent.ToString());
		}
		if ((serie.DataPoints.DefaultDataPoint as XlsChartDataPoint).HasDataLabels)
		{
			WriteDataLabels(destination, serie.DataPoints.DefaultDataPoint.DataLabels, serie);
		}
		WriteTrendLines(destination, serie.TrendLines, (IWorkbook)serie.ParentBook);
		WriteErrorBars(destination, serie);
		WriteCategories(destination, serie);
		WriteValues(destination, serie);
		WriteSeries2(destination, serie);
		destination.WriteEndElement();
	}
}
