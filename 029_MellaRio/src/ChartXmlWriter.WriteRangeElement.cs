/*
 * Writes chart pieces as XML: a source range with its cached values, the chart's axes, the marker
 * of a series, solid colours with opacity, and drop bars. Each method writes a complete element
 * into the writer it is given, so callers must invoke them at the point in the document where that
 * element belongs. The marker path has one shape-properties element into which fill, line and
 * effect content is written in that order. The colour helpers form a chain in which each overload
 * fixes one more argument of WriteColorWithTransparency.
 */
using System;
using MellaRio;
using MellaRio.Core;
using System.Xml;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using System.Linq;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartXmlWriter
{
	/// <summary>
	/// Writes a range reference followed by its values. A combined range supplies its 2007 global
	/// address, and any other range supplies its plain global address. When values is null, an
	/// empty element stands in for the array.
	/// </summary>
	private void WriteRangeElement(XmlWriter writer, IXLSRange range, object[] values)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b(9730));
		if (range == null)
			throw new ArgumentNullException(RecordTableEnumerator.b(9730));
		ICombinedRange combined = range as ICombinedRange;
		string strAddress;
		if (combined != null)
			strAddress = combined.RangeGlobalAddress2007;
		else
			strAddress = range.RangeGlobalAddress;

		writer.WriteStartElement(RecordTableEnumerator.b(9730), RecordTableEnumerator.b(9730));
		writer.WriteElementString(RecordTableEnumerator.b(9730), RecordTableEnumerator.b(9730), strAddress);
		if (values != null)
			WriteArray(writer, values, true);
		else
			writer.WriteElementString(RecordTableEnumerator.b(9730), RecordTableEnumerator.b(9730), string.Empty);
		writer.WriteEndElement();
	}

	/// <summary>
	/// A primary or secondary axis is written only when its AxisId is listed in SerializedAxisIds,
	/// which keeps unlisted axes out of the output. The series axis skips that check and is written
	/// whenever it is available. Axes come out in the order primary category, primary value,
	/// secondary category, secondary value, series.
	/// </summary>
	private void WriteChartAxes(XmlWriter writer, XlsChart chart, RelationsCollection rels)
	{
		ChartAxisWriter devWriter = new ChartAxisWriter();
		if (chart.IsCategoryAxisAvail)
			if (Array.IndexOf<int>(chart.SerializedAxisIds.ToArray(), (chart.PrimaryCategoryAxis as XlsChartAxis).AxisId) >= 0)
				devWriter.WriteAxis(writer, chart.PrimaryCategoryAxis, rels);
		if (chart.IsValueAxisAvail)
			if (Array.IndexOf<int>(chart.SerializedAxisIds.ToArray(), (chart.PrimaryValueAxis as XlsChartAxis).AxisId) >= 0)
				devWriter.WriteAxis(writer, chart.PrimaryValueAxis, rels);
		if (chart.IsSecondaryCategoryAxisAvail)
			if (Array.IndexOf<int>(chart.SerializedAxisIds.ToArray(), (chart.SecondaryCategoryAxis as XlsChartAxis).AxisId) >= 0)
				devWriter.WriteAxis(writer, chart.SecondaryCategoryAxis, rels);
		if (chart.IsSecondaryValueAxisAvail)
			if (Array.IndexOf<int>(chart.SerializedAxisIds.ToArray(), (chart.SecondaryValueAxis as XlsChartAxis).AxisId) >= 0)
				devWriter.WriteAxis(writer, chart.SecondaryValueAxis, rels);
		if (chart.IsSeriesAxisAvail)
			devWriter.WriteAxis(writer, chart.PrimarySerieAxis, rels);
	}

	/// <summary>
	/// Category and value axes are written when they are available, but the series axis is written
	/// only for a pivot 3D chart and never looks at SerializedAxisIds.
	/// </summary>
	private void WritePrimaryAxes(XmlWriter writer, XlsChart chart3d, RelationsCollection rels)
	{
		ChartAxisWriter devWriter = new ChartAxisWriter();

		if (chart3d.IsCategoryAxisAvail)
			devWriter.WriteAxis(writer, chart3d.PrimaryCategoryAxis, rels);
		if (chart3d.IsValueAxisAvail)
			devWriter.WriteAxis(writer, chart3d.PrimaryValueAxis, rels);
		if (chart3d.IsPivot3DChart)
			devWriter.WriteAxis(writer, chart3d.PrimarySerieAxis, rels);
	}

	/// <summary>
	/// The series format must be an XlsChartSerieDataFormat, because the cast throws on any other
	/// type before the marker is written.
	/// </summary>
	private void WriteSeriesFormat(XmlWriter writer, XlsChartSerie serie)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b(9730));
		if (serie == null)
			throw new ArgumentNullException(RecordTableEnumerator.b(9730));

		XlsChartSerieDataFormat format = (XlsChartSerieDataFormat)serie.Format;

		WriteSeriesMarker(writer, format);
	}

	/// <summary>
	/// Writes nothing when markers are unsupported. A series with markers turned off gets a marker
	/// element whose symbol is none. Otherwise the element holds the symbol and its size, and it
	/// has a shape-properties child only when the marker is not automatic.
	/// </summary>
	private void WriteSeriesMarker(XmlWriter writer, XlsChartSerieDataFormat format)
	{
		XLSXChartMarkerType markerStyle;

		if (!format.IsMarkerSupported)
			return;
		if (!format.IsMarker)
		{
			writer.WriteStartElement(RecordTableEnumerator.b(9730), RecordTableEnumerator.b(9730));
			ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b(9730), XLSXChartMarkerType.none.ToString());
			writer.WriteEndElement();
			return;
		}

		writer.WriteStartElement(RecordTableEnumerator.b(9730), RecordTableEnumerator.b(9730));
		markerStyle = (XLSXChartMarkerType)format.MarkerStyle;
		ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b(9730), markerStyle.ToString());
		// An auto symbol carries no explicit size.
		if (markerStyle != XLSXChartMarkerType.auto)
			ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b(9730), format.MarkerSize.ToString());

		// An automatic marker stops after the symbol and size, so it has no fill or line.
		if (format.MarkerFormat.IsAutoMarker)
		{
			writer.WriteEndElement();
			return;
		}

		writer.WriteStartElement(RecordTableEnumerator.b(9730), RecordTableEnumerator.b(9730));
		IWorkbook workbook = format.ParentXlsChart.ParentWorkbook;
		// Fill is chosen from the first branch that matches. If an effect list is present, or the
		// interior is hidden, only the no-interior case writes an empty fill element. Next comes a
		// picture fill, and last a gradient or solid fill. That last fill is used when the two
		// marker colours differ or the symbol is one of the five listed shapes.
		if (format.EffectListStream != null || format.MarkerFormat.IsNotShowInterior)
		{
			if (format.MarkerFormat.IsNotShowInterior)
				writer.WriteElementString(RecordTableEnumerator.b(9730), RecordTableEnumerator.b(9730), string.Empty);
		}
		else if (format.IsSupportFill && format.Fill != null && format.Fill.FillType == ShapeFillType.Picture)
		{
			ChartTextAreaWriter.WriteBlipFill(writer, format.Fill.Picture, format.ParentXlsChart.DataHolder.GetContext(), format.ParentXlsChart.Relations, format.Fill);
		}
		else if (format.MarkerBackgroundColor != format.MarkerForegroundColor
			|| markerStyle == XLSXChartMarkerType.square
			|| markerStyle == XLSXChartMarkerType.triangle
			|| markerStyle == XLSXChartMarkerType.diamond
			|| markerStyle == XLSXChartMarkerType.circle
			|| markerStyle == XLSXChartMarkerType.x)
		{
			if (format.MarkerGradient != null)
			{
				GradientStopsSerializer helper = new GradientStopsSerializer();
				helper.WriteGradientStops(writer, format.MarkerGradient, workbook);
			}
			else
			{
				// Opacity is 1 minus the fill transparency, so a transparency of 0.25 gives an
				// alpha of 0.75. If fill is unsupported, the marker is fully opaque.
				double transparency = 0;
				if (format.IsSupportFill)
				{
					transparency = format.Fill.Transparency;
				}
				ChartTextAreaWriter.WriteOpacityColorElement(writer, format.MarkerBackColorObject, false, workbook, 1 - transparency);
			}
		}

		if (format.MarkerLineStream != null)
		{
			// The stream is rewound first, so earlier reads of it cannot cut short the copied line
			// XML.
			format.MarkerLineStream.Position = 0;
			ShapeParser.WriteNodeFromStream(writer, format.MarkerLineStream);
		}
		else
		{
			WriteColorWithTransparency(writer, format.MarkerForegroundColor, workbook, format.MarkerFormat.IsNotShowBorder, format.MarkerTransparencyValue);
		}

		if (format.EffectListStream != null)
			ShapeParser.WriteNodeFromStream(writer, format.EffectListStream);
		// The first call closes shape properties and the second closes the marker element.
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	internal static void WriteColor(XmlWriter writer, System.Drawing.Color color, IWorkbook workbook)
	{
		WriteSolidColor(writer, color, workbook, false);
	}

	/// <summary>
	/// Same as WriteColorWithTransparency with alpha fixed at 1, meaning fully opaque.
	/// </summary>
	internal static void WriteSolidColor(XmlWriter writer, System.Drawing.Color color, IWorkbook workbook, bool isEmptyNoFill)
	{
		WriteColorWithTransparency(writer, color, workbook, isEmptyNoFill, 1);
	}
	/// <summary>
	/// Wraps the colour in an element. When isEmptyNoFill is true, an empty child is written in
	/// place of the colour, and alpha is ignored.
	/// </summary>
	internal static void WriteColorWithTransparency(XmlWriter writer, System.Drawing.Color color, IWorkbook workbook, bool isEmptyNoFill, double alpha)
	{
			writer.WriteStartElement(RecordTableEnumerator.b(9730), RecordTableEnumerator.b(9730));
			if (isEmptyNoFill)
			{
				writer.WriteElementString(RecordTableEnumerator.b(9730), RecordTableEnumerator.b(9730), string.Empty);
			}
			else
			{
				ChartTextAreaWriter.WriteOpacityColorElement(writer, (OColor)color, false, workbook, alpha);
			}
			writer.WriteEndElement();
	}

	/// <summary>
	/// Writes nothing unless the series' chart format has drop bars. Only the first bar supplies
	/// the shared gap width, and the first bar is written before the second.
	/// </summary>
	private void WriteDropBars(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b(9730));
		if (chart == null)
			throw new ArgumentNullException(RecordTableEnumerator.b(9730));

		XlsChartFormat chartFormat = (XlsChartFormat)serie.Format.Options;
		if (chartFormat.IsDropBar)
		{
			IChartDropBar firstBar = chartFormat.FirstDropBar;
			IChartDropBar lastBar = chartFormat.SecondDropBar;

			writer.WriteStartElement(RecordTableEnumerator.b(9730), RecordTableEnumerator.b(9730));
			ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b(9730), firstBar.GapWidth.ToString());

			WriteDropBar(writer, firstBar, RecordTableEnumerator.b(9730), chart);
			WriteDropBar(writer, lastBar, RecordTableEnumerator.b(9730), chart);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// The element name comes from the caller, and a null or empty name is rejected. Fill and
	/// border content comes from the bar itself through WriteChartFillBorder.
	/// </summary>
	private void WriteDropBar(XmlWriter writer, IChartDropBar bar3D, string name, XlsChart chart)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b(9730));
		if (bar3D == null)
			throw new ArgumentNullException(RecordTableEnumerator.b(9730));
		if (string.IsNullOrEmpty(name))
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b(9730));

		writer.WriteStartElement(name, RecordTableEnumerator.b(9730));

		ChartTextAreaWriter.WriteChartFillBorder(writer, bar3D, chart, false);

		writer.WriteEndElement();
	}
}
