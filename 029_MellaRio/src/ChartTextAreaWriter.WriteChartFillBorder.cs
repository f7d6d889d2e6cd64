/*
 * Serializes a chart element's fill, border line, shadow and 3D formatting as a DrawingML spPr
 * element. The public entry points pass default flags or pull the workbook context and relations
 * from a chart, and all of them end in WriteFillBorderDetails. That method writes the parts in a
 * fixed order: fill, line, shadow effects, then 3D. WriteShadow picks one shadow kind and hands a
 * preset row index to the effect writers.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartTextAreaWriter
{
	/// <summary>
	/// Same as WriteChartFillBorderWithOptions with lineOption set to false.
	/// </summary>
	public static void WriteChartFillBorder(XmlWriter writer, IChartFillBorder border, XlsChart chart, bool useDefault)
	{
		ChartTextAreaWriter.WriteChartFillBorderWithOptions(writer, border, chart, useDefault, false);
	}

	public static void WriteChartFillBorderWithOptions(XmlWriter writer, IChartFillBorder border, XlsChart chart, bool useDefault, bool lineOption)
	{
		ChartTextAreaWriter.WriteChartFillBorderForChart(writer, border, chart, useDefault, lineOption, false);
	}

	public static void WriteChartFillBorderForChart(XmlWriter writer, IChartFillBorder border, XlsChart chart, bool useDefault, bool lineOption, bool extendedOption)
	{
		// The writer and chart are checked before the border, so a null chart throws even when
		// there is nothing to write.
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (chart == null)
		{
			throw new ArgumentNullException("chart");
		}
		if (border == null)
		{
			return;
		}
		// The chart supplies the workbook context and its own relations, which fill writing may
		// need for parts such as images.
		WorksheetPartWriter partWriter = chart.DataHolder;
		WorkbookDataHolder dataHolder = partWriter.GetContext();
		RelationsCollection relations = chart.Relations;
		ChartTextAreaWriter.WriteFillBorderDetails(writer, border, dataHolder, relations, useDefault, lineOption, extendedOption);
	}

	public static void WriteFillBorderForSheet(XmlWriter writer, IChartFillBorder border, WorkbookDataHolder dataHolder, RelationsCollection relations, bool useDefault, bool lineOption)
	{
		ChartTextAreaWriter.WriteFillBorderDetails(writer, border, dataHolder, relations, useDefault, lineOption, false);
	}

	/// <summary>
	/// A null border returns before spPr is opened, so no element is written at all.
	/// </summary>
	public static void WriteFillBorderDetails(XmlWriter writer, IChartFillBorder border, WorkbookDataHolder dataHolder, RelationsCollection relations, bool useDefault, bool lineOption, bool extendedOption)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (border == null)
		{
			return;
		}
		// The children follow the spPr sequence that DrawingML expects (fill, ln, effects, 3D), so
		// the order of the blocks below must stay as it is.
		writer.WriteStartElement("spPr", "c");
		if (border.HasInterior)
		{
			// A default interior with a pattern writes no fill element. An interior with no
			// pattern under a pattern or solid fill writes noFill.
			if (border.Interior.UseDefaultFormat
				|| (border.Interior.Pattern == ExcelPatternType.None
					&& (border.Fill.FillType == ShapeFillType.Pattern || border.Fill.FillType == ShapeFillType.SolidColor)))
			{
				if (border.Interior.Pattern == ExcelPatternType.None)
				{
					writer.WriteElementString("noFill", "a", string.Empty);
				}
			}
			else
			{
				try
				{
					// Only FillFormat4 fills are written. Any exception here is discarded, so the
					// line, shadow and 3D parts are still emitted.
					FillFormat4 fill = border.Fill as FillFormat4;
					if (fill != null)
					{
						ChartTextAreaWriter.WriteFillElement(writer, fill, dataHolder, relations);
					}
				}
				catch (Exception)
				{
				}
			}
		}
		if (border.HasLineProperties)
		{
			try
			{
				XlsChartBorder lineProperties = border.LineProperties;
				// Line properties in default format are skipped and left to the consumer's
				// defaults.
				if (!lineProperties.UseDefaultFormat)
				{
					ChartTextAreaWriter.WriteChartBorderDetails(writer, lineProperties, useDefault, dataHolder.GetWorkbook(), lineOption, extendedOption);
				}
			}
			catch (Exception)
			{
			}
		}
		// The shadow is always written and falls back to an empty none element when no shadow kind
		// is set.
		ChartTextAreaWriter.WriteShadow(writer, border.Shadow, border.Shadow.HasCustomStyle);
		if (border.HasFormat3D)
		{
			ChartTextAreaWriter.Write3D(writer, border.Format3D);
		}
		writer.WriteEndElement();
	}

	internal static void WriteShadow(XmlWriter writer, IShadow shadow, bool hasCustomStyle)
	{
		// Inner shadows take precedence over outer ones, and outer over perspective. Inner and
		// outer subtract one from the enum value to get the preset row, but perspective passes its
		// value unchanged.
		if (shadow.ShadowInnerType != XLSXChartShadowInnerType.NoShadow)
		{
			ChartTextAreaWriter.WriteShadowEffects(writer, (int)shadow.ShadowInnerType - 1, hasCustomStyle, shadow);
			return;
		}
		if (shadow.ShadowOuterType != XLSXChartShadowOuterType.NoShadow)
		{
			ChartTextAreaWriter.WriteShadow(writer, (int)shadow.ShadowOuterType - 1, hasCustomStyle, shadow);
			return;
		}
		if (shadow.ShadowPrespectiveType != XLSXChartPrespectiveType.NoShadow)
		{
			ChartTextAreaWriter.WriteEffect(writer, (int)shadow.ShadowPrespectiveType, hasCustomStyle, shadow);
			return;
		}
		writer.WriteElementString("none", "a", string.Empty);
	}

	internal static void WriteShadowEffects(XmlWriter writer, int presetIndex, bool hasCustomStyle, IShadow shadow)
	{
		// A custom style writes the shadow's own blur, distance and angle. Otherwise those
		// attributes come from the preset row for presetIndex.
		writer.WriteStartElement("effectLst", "a");
		writer.WriteStartElement(ChartTextAreaWriter.LinePatternLabelsC[presetIndex][1], "a");
		if (hasCustomStyle)
		{
			writer.WriteAttributeString("blurRad", shadow.Blur.ToString());
		}
		else
		{
			writer.WriteAttributeString("blurRad", ChartTextAreaWriter.LinePatternLabelsC[presetIndex][0].ToString());
		}
		if (hasCustomStyle)
		{
			writer.WriteAttributeString("dist", shadow.Distance.ToString());
		}
		else if (!ChartTextAreaWriter.LinePatternLabelsC[presetIndex][1].Equals("outerShdw"))
		{
			writer.WriteAttributeString("dist", ChartTextAreaWriter.LinePatternLabelsC[presetIndex][1].ToString());
		}
		if (hasCustomStyle)
		{
			writer.WriteAttributeString("dir", shadow.Angle.ToString());
		}
		else if (!ChartTextAreaWriter.LinePatternLabelsC[presetIndex][2].Equals("outerShdw"))
		{
			writer.WriteAttributeString("dir", ChartTextAreaWriter.LinePatternLabelsC[presetIndex][2].ToString());
		}
		writer.WriteStartElement("srgbClr", "a");
		// The mask keeps only the RGB bits, so ARGB 0xFF336699 is written as "336699".
		int num = shadow.Color.ToArgb() & 16777215;
		writer.WriteAttributeString("val", num.ToString("X"));
		// Custom styles add alpha only for a nonzero transparency. Presets add 40000, which is 40%
		// in DrawingML thousandths of a percent, except for row 6.
		if (hasCustomStyle)
		{
			if (shadow.Transparency != 0)
			{
				writer.WriteStartElement("alpha", "a");
				writer.WriteAttributeString("val", shadow.Transparency.ToString());
				writer.WriteEndElement();
			}
		}
		else if (presetIndex != 6)
		{
			writer.WriteStartElement("alpha", "a");
			writer.WriteAttributeString("val", "40000");
			writer.WriteEndElement();
		}
		// These close srgbClr, the shadow element and effectLst, in that order.
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}
}
