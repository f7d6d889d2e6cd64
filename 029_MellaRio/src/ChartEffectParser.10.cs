/*
 * Converts chart shadow and gradient markup into model values. The XmlReader-driven methods
 * convert DrawingML units (12700 per point, 60000 per degree, alpha in thousandths of a percent)
 * and write them straight into a ChartShadow. ReadInnerShadowType matches blur, distance and
 * direction strings against a table and hands off to ReadShadowEffect. ReadShadowEffect walks the
 * color children and calls ReadShadowTransparency for nested alpha. The gradient helpers are pure:
 * GetGradientColorType classifies the stops, and GetGradientVariants combines that with
 * HasUniformStops, the IsDoubled flag and the style to pick a shading variant.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class ChartEffectParser
{
	/// <summary>
	/// Expects the reader on a color element whose name passes the check below, otherwise it throws
	/// XmlException. It leaves the reader past that element, so callers can keep looping over
	/// siblings.
	/// </summary>
	internal static void ReadShadowTransparency(XmlReader reader, ChartShadow shadow)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}

		if (reader.LocalName != RecordTableEnumerator.b("", 14) && reader.LocalName != RecordTableEnumerator.b("", 14))
		{
			throw new XmlException(RecordTableEnumerator.b("", 14));
		}

		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}

				string localName = reader.LocalName;
				if (localName == "alpha")
				{
					if (reader.MoveToAttribute(RecordTableEnumerator.b("", 14)))
					{
						// Alpha is in thousandths of a percent of opacity, so 40000 becomes 100 -
						// 40 = 60 percent transparency; integer division drops any fraction.
						shadow.Transparency = 100 - XmlConvert.ToInt32(reader.Value) / 1000;
					}
				}
				else
				{
					reader.Skip();
				}
			}
		}

		// Consumes the end tag, or the whole element when it is empty.
		reader.Read();
	}

	/// <summary>
	/// Returns null when the attribute is absent. When it is present, the reader is left on that
	/// attribute, not on the element.
	/// </summary>
	internal static string ReadValueAttribute(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}

		string value = null;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
		{
			value = reader.Value;
		}

		return value;
	}

	/// <summary>
	/// Returns the index of the first table row whose eight cells all equal the arguments, as an
	/// enum value, or None when no row matches. The argument-to-column mapping is not in order:
	/// value1 is checked against column 4, value2 against 3, value3 against 5, value4 against 2 and
	/// value5 against 1. A null argument throws on Equals.
	/// </summary>
	internal static XLSXChartPrespectiveType ParsePerspectiveType(string value0, string value1, string value2, string value3, string value4, string value5, string value6, string value7)
	{
		XLSXChartPrespectiveType result = XLSXChartPrespectiveType.None;
		for (int i = 0; i < ChartXmlHelper.awqv.GetLength(0); i++)
		{
			if (!value0.Equals(ChartXmlHelper.awqv[i][0]) || !value1.Equals(ChartXmlHelper.awqv[i][4]) || !value2.Equals(ChartXmlHelper.awqv[i][3]) || !value4.Equals(ChartXmlHelper.awqv[i][2]) || !value5.Equals(ChartXmlHelper.awqv[i][1]) || !value3.Equals(ChartXmlHelper.awqv[i][5]) || !value6.Equals(ChartXmlHelper.awqv[i][6]) || !value7.Equals(ChartXmlHelper.awqv[i][7]))
			{
				continue;
			}

			result = (XLSXChartPrespectiveType)i;
			break;
		}

		return result;
	}

	internal static XLSXChartShadowInnerType ReadInnerShadowType(string blur, string distance, string direction, XmlReader reader, ChartShadow shadow, ChartColorContext colorContext)
	{
		int checkedCount = 0;
		XLSXChartShadowInnerType result = XLSXChartShadowInnerType.None;
		// When all three strings equal the same constant, the result is None and no table lookup
		// happens.
		if (blur.Equals(RecordTableEnumerator.b("", 19)) && distance.Equals(RecordTableEnumerator.b("", 19)) && direction.Equals(RecordTableEnumerator.b("", 19)))
		{
			result = XLSXChartShadowInnerType.None;
		}
		else
		{
			for (int i = 0; i < ChartXmlHelper.awqu.GetLength(0); i++)
			{
				checkedCount++;
				if (!blur.Equals(ChartXmlHelper.awqu[i][0]) || !distance.Equals(ChartXmlHelper.awqu[i][1]) || !direction.Equals(ChartXmlHelper.awqu[i][2]))
				{
					continue;
				}

				// Table rows are offset by one, so row 0 maps to enum value 1, leaving 0 for None.
				int num = i + 1;
				result = (XLSXChartShadowInnerType)num;
				break;
			}

			// checkedCount equals the row count whenever the loop reaches the last row. In that
			// case the result is replaced by ReadShadowEffect, which also reads the child color
			// elements and sets HasCustomStyle.
			if (checkedCount == ChartXmlHelper.awqu.GetLength(0))
			{
				result = ReadShadowEffect(blur, distance, direction, shadow, reader, true, colorContext);
			}
		}

		return result;
	}

	/// <summary>
	/// Overwrites Blur, Distance and Angle from the strings: for example, blur "50800" gives 4
	/// points and direction "5400000" gives 90 degrees. It then consumes the element's children and
	/// end tag. The returned value is InsideBottom regardless of input.
	/// </summary>
	internal static XLSXChartShadowInnerType ReadShadowEffect(string blur, string distance, string direction, ChartShadow shadow, XmlReader reader, bool hasCustomStyle, ChartColorContext colorContext)
	{
		XLSXChartShadowInnerType result = XLSXChartShadowInnerType.InsideBottom;
		shadow.HasCustomStyle = hasCustomStyle;
		shadow.Blur = Convert.ToInt32(blur) / 12700;
		shadow.Distance = Convert.ToInt32(distance) / 12700;
		shadow.Angle = Convert.ToInt32(direction) / 60000;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}

			string localName = reader.LocalName;
			if (localName == RecordTableEnumerator.b("", 6))
			{
				if (reader.MoveToAttribute(RecordTableEnumerator.b("", 6)))
				{
					shadow.Color = colorContext.appv(reader.Value);
				}

				// Returns from the attribute to the element so ReadShadowTransparency sees the
				// element name and can advance past it.
				reader.MoveToElement();
				ReadShadowTransparency(reader, shadow);
			}
			else if (localName == RecordTableEnumerator.b("", 6))
			{
				if (reader.MoveToAttribute(RecordTableEnumerator.b("", 6)))
				{
					shadow.Color = colorContext.appv(reader.Value);
				}

				reader.MoveToElement();
				ReadShadowTransparency(reader, shadow);
			}
			else if (localName == "srgbClr")
			{
				if (reader.MoveToAttribute(RecordTableEnumerator.b("", 6)))
				{
					// The hex value is parsed as-is, so a six-digit RGB string yields an int with
					// a zero alpha byte.
					int argb = int.Parse(reader.Value, NumberStyles.HexNumber, null);
					shadow.Color = PresetColors.FromArgb(argb);
				}

				reader.MoveToElement();
				if (!reader.IsEmptyElement)
				{
					reader.Read();
					while (reader.NodeType != XmlNodeType.EndElement)
					{
						if (reader.NodeType != XmlNodeType.Element)
						{
							reader.Skip();
							continue;
						}

						if (reader.LocalName == "alpha")
						{
							if (reader.MoveToAttribute(RecordTableEnumerator.b("", 6)))
							{
								shadow.Transparency = 100 - Convert.ToInt32(reader.Value) / 1000;
							}
							else
							{
								shadow.Transparency = 100000;
							}
						}
						else
						{
							reader.Skip();
						}
					}
				}

				// Moves past the srgbClr end tag, or past the element itself when it had no
				// children.
				reader.Read();
			}
			else
			{
				reader.Skip();
			}
		}

		reader.Read();
		return result;
	}

	private static GradientColorType GetGradientColorType(GradientStops stops)
	{
		if (stops == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		}

		// Counts other than 2 or 3, or three stops whose ends differ, fall through with this
		// out-of-range -1 value.
		GradientColorType result = (GradientColorType)(-1);
		int count = stops.Count;
		if (count == 2)
		{
			XlsGradientStop first = stops[0];
			XlsGradientStop second = stops[1];
			// Colors are compared with ==, so two stops with the same color give OneColor even if
			// their other properties differ.
			if (first.OColor == second.OColor)
			{
				result = GradientColorType.OneColor;
			}
			else
			{
				result = GradientColorType.TwoColor;
			}
		}
		else if (count == 3)
		{
			XlsGradientStop first = stops[0];
			XlsGradientStop middle = stops[1];
			XlsGradientStop last = stops[2];
			if (first.OColor == last.OColor)
			{
				if (first.OColor == middle.OColor)
				{
					result = GradientColorType.OneColor;
				}
				else
				{
					result = GradientColorType.TwoColor;
				}
			}
		}

		return result;
	}

	private static GradientVariantsType GetGradientVariants(GradientStops stops, GradientStyleType style, GradientColorType colorType, bool presetUniform)
	{
		if (stops == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}

		GradientVariantsType result = GradientVariantsType.ShadingVariants1;
		// For From_Corner the uniform and doubled flags are computed but unused; only FillToRect
		// decides the variant.
		bool isUniform = HasUniformStops(stops, colorType, presetUniform);
		bool isDoubled = stops.IsDoubled;
		switch (style)
		{
			case GradientStyleType.Horizontal:
			case GradientStyleType.Vertical:
			case GradientStyleType.Diagonl_Up:
				result = ResolveShadingVariant(isUniform, isDoubled);
				break;
			case GradientStyleType.Diagonl_Down:
				result = ResolveShadingVariantPair(isUniform, isDoubled);
				break;
			case GradientStyleType.From_Corner:
				result = GetVariantFromRectangle(stops.FillToRect);
				break;
			case GradientStyleType.From_Center:
				if (isUniform)
				{
					result = GradientVariantsType.ShadingVariants2;
				}
				else
				{
					result = GradientVariantsType.ShadingVariants3;
				}
				break;
		}

		return result;
	}

	/// <summary>
	/// Differs from ResolveShadingVariant only when exactly one of the flags is false: here
	/// uniform-only gives Variants1 and neither gives Variants2, which is the reverse mapping.
	/// </summary>
	private static GradientVariantsType ResolveShadingVariantPair(bool isUniform, bool isDoubled)
	{
		GradientVariantsType result;
		if (isUniform && isDoubled)
		{
			result = GradientVariantsType.ShadingVariants4;
		}
		else if (isDoubled)
		{
			result = GradientVariantsType.ShadingVariants3;
		}
		else if (isUniform)
		{
			result = GradientVariantsType.ShadingVariants1;
		}
		else
		{
			result = GradientVariantsType.ShadingVariants2;
		}

		return result;
	}

	private static GradientVariantsType ResolveShadingVariant(bool isUniform, bool isDoubled)
	{
		GradientVariantsType result;
		if (isUniform && isDoubled)
		{
			result = GradientVariantsType.ShadingVariants4;
		}
		else if (isDoubled)
		{
			result = GradientVariantsType.ShadingVariants3;
		}
		else if (isUniform)
		{
			result = GradientVariantsType.ShadingVariants2;
		}
		else
		{
			result = GradientVariantsType.ShadingVariants1;
		}

		return result;
	}

	/// <summary>
	/// The position of the first equal rectangle in XlsShapeFill.dad becomes the variant value.
	/// With no match, the result stays ShadingVariants1.
	/// </summary>
	private static GradientVariantsType GetVariantFromRectangle(Rectangle rectangle)
	{
		Rectangle[] rectangles = XlsShapeFill.dad;
		GradientVariantsType result = GradientVariantsType.ShadingVariants1;
		for (int i = 0; i < rectangles.Length; i++)
		{
			if (!(rectangles[i] == rectangle))
			{
				continue;
			}

			result = (GradientVariantsType)i;
			break;
		}

		return result;
	}

	private static bool HasUniformStops(GradientStops stops, GradientColorType colorType, bool presetUniform)
	{
		if (stops == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}

		bool result = false;
		switch (colorType)
		{
			case GradientColorType.OneColor:
				// Only the first stop is inspected; a positive shade or tint on it marks a
				// one-color gradient as uniform.
				if (stops[0].Shade > 0 || stops[0].Tint > 0)
				{
					result = true;
				}
				break;
			case GradientColorType.TwoColor:
				result = false;
				break;
			case GradientColorType.Preset:
				// Preset gradients take the caller's flag unchanged, and any other color type,
				// including -1, yields false.
				result = presetUniform;
				break;
		}

		return result;
	}
}
