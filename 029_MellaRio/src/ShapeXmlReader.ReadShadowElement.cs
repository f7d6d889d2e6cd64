using System;
using System.Drawing;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class ShapeXmlReader
{
	/// <summary>
	/// Reads the element the reader is positioned on and leaves the reader on the node after it, so
	/// callers like ReadOuterShadow can continue their own sibling loops without reading further.
	/// </summary>
	internal static void ReadShadowElement(XmlReader reader, ChartShadow shadow)
	{
		string localName;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("龽便䵁䕃", 15));
		}
		// Guards the precondition that the reader sits on the expected element; any other element
		// raises XmlException before anything is consumed.
		if (reader.LocalName != RecordTableEnumerator.b("較䛿", 15) && reader.LocalName != RecordTableEnumerator.b("較䛿", 15))
		{
			throw new XmlException(RecordTableEnumerator.b("較䛿", 15));
		}
		// An empty element has no children, so the loop is skipped and the single Read below moves
		// past the element itself.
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
				if ((localName = reader.LocalName) == null || localName != RecordTableEnumerator.b("較䛿", 15))
				{
					reader.Skip();
					continue;
				}
				if (reader.MoveToAttribute(RecordTableEnumerator.b("龽便䵁䕃䭅ꕇ冉䑋", 15)))
				{
					// The attribute is an integer in thousandths, and integer division truncates
					// before the subtraction, e.g. 25000 becomes 25 and the stored transparency
					// becomes 75.
					shadow.Transparency = 100 - XmlConvert.ToInt32(reader.Value) / 1000;
				}
			}
		}
		// Consumes the end tag, or the empty element when there were no children.
		reader.Read();
	}

	/// <summary>
	/// Returns null when the attribute is absent; when it is found, the reader is left on that
	/// attribute, so callers must call MoveToElement before reading further.
	/// </summary>
	internal static string ReadAttributeValueOrNull(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("較䛿", 19));
		}
		string result = null;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("較䛿", 19)))
		{
			result = reader.Value;
		}
		return result;
	}

	/// <summary>
	/// Looks up the row of EffectValues whose eight columns all equal the arguments, and returns
	/// that row index as the enum value, or None when no row matches. The arguments map to columns
	/// in the order 0, 4, 3, 5, 2, 1, 6, 7, not in sequence.
	/// </summary>
	internal static XLSXChartPrespectiveType FindPerspectiveType(string value0, string value1, string value2, string value3, string value4, string value5, string value6, string value7)
	{
		XLSXChartPrespectiveType result = XLSXChartPrespectiveType.None;
		for (int i = 0; i < ChartTextAreaWriter.EffectValues.GetLength(0); i++)
		{
			// Calls Equals on the argument, so a null argument raises NullReferenceException
			// rather than failing to match.
			if (value0.Equals(ChartTextAreaWriter.EffectValues[i][0]) && value1.Equals(ChartTextAreaWriter.EffectValues[i][4]) && value2.Equals(ChartTextAreaWriter.EffectValues[i][3]) && value3.Equals(ChartTextAreaWriter.EffectValues[i][5]) && value4.Equals(ChartTextAreaWriter.EffectValues[i][2]) && value5.Equals(ChartTextAreaWriter.EffectValues[i][1]) && value6.Equals(ChartTextAreaWriter.EffectValues[i][6]) && value7.Equals(ChartTextAreaWriter.EffectValues[i][7]))
			{
				return (XLSXChartPrespectiveType)i;
			}
		}
		return result;
	}

	internal static XLSXChartShadowInnerType ReadInnerShadowType(string blurRadius, string distance, string direction, XmlReader reader, ChartShadow shadow, WorksheetXmlReader worksheetReader)
	{
		int visited = 0;
		XLSXChartShadowInnerType result = XLSXChartShadowInnerType.None;
		if (blurRadius.Equals(RecordTableEnumerator.b("較䛿", 8)) && distance.Equals(RecordTableEnumerator.b("較䛿", 8)) && direction.Equals(RecordTableEnumerator.b("較䛿", 8)))
		{
			return XLSXChartShadowInnerType.None;
		}
		for (int i = 0; i < ChartTextAreaWriter.LinePatternLabelsC.GetLength(0); i++)
		{
			visited++;
			if (blurRadius.Equals(ChartTextAreaWriter.LinePatternLabelsC[i][0]) && distance.Equals(ChartTextAreaWriter.LinePatternLabelsC[i][1]) && direction.Equals(ChartTextAreaWriter.LinePatternLabelsC[i][2]))
			{
				// The row index is shifted by one so that row 0 maps to enum value 1, leaving
				// value 0 for None.
				result = (XLSXChartShadowInnerType)(i + 1);
				break;
			}
		}
		// visited equals the table length when no row broke the loop early, and also when the
		// match was on the final row, so in both cases the outer-shadow path runs and its result
		// replaces any match.
		if (visited == ChartTextAreaWriter.LinePatternLabelsC.GetLength(0))
		{
			result = ReadOuterShadow(blurRadius, distance, direction, shadow, reader, true, worksheetReader);
		}
		return result;
	}

	/// <summary>
	/// Applies the raw attribute strings to the shadow, then walks the child elements of the
	/// current element, takes a colour from one of three child forms, and consumes through the
	/// closing tag. The result is always InsideBottom.
	/// </summary>
	internal static XLSXChartShadowInnerType ReadOuterShadow(string blurRadius, string distance, string direction, ChartShadow shadow, XmlReader reader, bool hasCustomStyle, WorksheetXmlReader worksheetReader)
	{
		XLSXChartShadowInnerType result = XLSXChartShadowInnerType.InsideBottom;
		shadow.HasCustomStyle = hasCustomStyle;
		// Converts OOXML EMUs to points, 12700 per point, and 60000ths of a degree to degrees,
		// with truncating division, e.g. 38100 gives a blur of 3 and 2700000 gives an angle of 45.
		shadow.Blur = Convert.ToInt32(blurRadius) / 12700;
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
			string localName;
			if ((localName = reader.LocalName) == null)
			{
				reader.Skip();
				continue;
			}
			if (localName == RecordTableEnumerator.b("較䛿", 7))
			{
				if (reader.MoveToAttribute(RecordTableEnumerator.b("較䛿", 7)))
				{
					string value = reader.Value;
					shadow.Color = worksheetReader.GetNamedColor(value);
				}
				// Returns from the attribute to the element so that ReadShadowElement sees the
				// element name and consumes the whole element.
				reader.MoveToElement();
				ReadShadowElement(reader, shadow);
				continue;
			}
			if (localName == RecordTableEnumerator.b("較䛿", 7))
			{
				if (reader.MoveToAttribute(RecordTableEnumerator.b("較䛿", 7)))
				{
					string value = reader.Value;
					shadow.Color = worksheetReader.GetNamedColor(value);
				}
				reader.MoveToElement();
				ReadShadowElement(reader, shadow);
				continue;
			}
			if (localName != RecordTableEnumerator.b("較䛿", 7))
			{
				reader.Skip();
				continue;
			}
			if (reader.MoveToAttribute(RecordTableEnumerator.b("較䛿", 7)))
			{
				string value = reader.Value;
				// Parses the value as hexadecimal into an int, e.g. "FF0000" gives 16711680, and
				// eight digits above 7FFFFFFF give a negative two's-complement value.
				int argb = int.Parse(value, NumberStyles.HexNumber, null);
				shadow.Color = PresetColors.ColorFromArgb(argb);
			}
			reader.MoveToElement();
			if (reader.IsEmptyElement)
			{
				reader.Read();
				continue;
			}
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				string childName;
				if ((childName = reader.LocalName) == null || childName != RecordTableEnumerator.b("較䛿", 7))
				{
					reader.Skip();
					continue;
				}
				if (reader.MoveToAttribute(RecordTableEnumerator.b("較䛿", 7)))
				{
					shadow.Transparency = 100 - Convert.ToInt32(reader.Value) / 1000;
				}
				else
				{
					shadow.Transparency = 100000;
				}
			}
			// Consumes the end tag of the colour element after its children have been read.
			reader.Read();
		}
		reader.Read();
		return result;
	}

	/// <summary>
	/// Classifies the stops by comparing their colours. With three stops, different first and last
	/// colours give -1, all equal gives OneColor, and a different middle gives TwoColor. With two
	/// stops, equal colours give TwoColor and different colours give OneColor. Any other count
	/// gives the -1 cast.
	/// </summary>
	private static GradientColorType GetGradientColorType(GradientStops stops)
	{
		if (stops == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("較䛿", 19));
		}
		GradientColorType result = (GradientColorType)(-1);
		int count = stops.Count;
		if (count == 3)
		{
			XlsGradientStop firstStop = stops[0];
			XlsGradientStop middleStop = stops[1];
			XlsGradientStop lastStop = stops[2];
			if (firstStop.OColor != lastStop.OColor)
			{
				return result;
			}
			if (firstStop.OColor == middleStop.OColor)
			{
				return GradientColorType.OneColor;
			}
			return GradientColorType.TwoColor;
		}
		if (count == 2)
		{
			XlsGradientStop firstStop = stops[0];
			XlsGradientStop secondStop = stops[1];
			if (firstStop.OColor == secondStop.OColor)
			{
				return GradientColorType.TwoColor;
			}
			return GradientColorType.OneColor;
		}
		return result;
	}

	/// <summary>
	/// Maps the gradient style to a variant from two flags: whether the first stop is shaded or
	/// tinted, or the preset choice, and whether the stops are doubled. Styles other than those
	/// listed fall through to ShadingVariants1.
	/// </summary>
	private static GradientVariantsType GetGradientVariants(GradientStops stops, GradientStyleType styleType, GradientColorType colorType, bool presetValue)
	{
		if (stops == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("較䛿", 18));
		}
		GradientVariantsType result = GradientVariantsType.ShadingVariants1;
		bool flag = ShouldUseSolidFill(stops, colorType, presetValue);
		bool isDoubled = stops.IsDoubled;
		GradientStyleType gradientStyleType = styleType;
		switch (gradientStyleType)
		{
		case GradientStyleType.Horizontal:
		case GradientStyleType.Vertical:
		case GradientStyleType.Diagonl_Up:
			return ResolveMirroredVariant(flag, isDoubled);
		case GradientStyleType.Diagonl_Down:
			return ResolveShadingVariant(flag, isDoubled);
		case GradientStyleType.From_Corner:
			return FindFillRectVariant(stops.FillToRect);
		default:
			if (gradientStyleType == GradientStyleType.From_Center)
			{
				return (flag ? GradientVariantsType.ShadingVariants1 : GradientVariantsType.ShadingVariants2);
			}
			return result;
		}
	}

	/// <summary>
	/// Without either flag this gives ShadingVariants2; with only the first flag, 1; with only the
	/// second, 3; with both, 4.
	/// </summary>
	private static GradientVariantsType ResolveShadingVariant(bool first, bool second)
	{
		if (first)
		{
			if (second)
			{
				return GradientVariantsType.ShadingVariants4;
			}
			return GradientVariantsType.ShadingVariants1;
		}
		if (second)
		{
			return GradientVariantsType.ShadingVariants3;
		}
		return GradientVariantsType.ShadingVariants2;
	}

	/// <summary>
	/// Same as ResolveShadingVariant except that variants 1 and 2 are swapped: no flags gives 1,
	/// and only the first flag gives 2.
	/// </summary>
	private static GradientVariantsType ResolveMirroredVariant(bool first, bool second)
	{
		if (first)
		{
			if (second)
			{
				return GradientVariantsType.ShadingVariants4;
			}
			return GradientVariantsType.ShadingVariants2;
		}
		if (second)
		{
			return GradientVariantsType.ShadingVariants3;
		}
		return GradientVariantsType.ShadingVariants1;
	}

	/// <summary>
	/// Matches the fill rectangle against the XlsShapeFill.dcn table by X, Y, Width and Height,
	/// returning the index as the variant, or ShadingVariants1 when no entry is equal.
	/// </summary>
	private static GradientVariantsType FindFillRectVariant(Rectangle fillRect)
	{
		Rectangle[] rectangles = XlsShapeFill.dcn;
		GradientVariantsType result = GradientVariantsType.ShadingVariants1;
		for (int i = 0; i < rectangles.Length; i++)
		{
			if (rectangles[i] == fillRect)
			{
				return (GradientVariantsType)i;
			}
		}
		return result;
	}

	/// <summary>
	/// For OneColor, only the first stop is inspected, and any positive Shade or Tint returns true;
	/// TwoColor is always false, and Preset defers to presetValue.
	/// </summary>
	private static bool ShouldUseSolidFill(GradientStops stops, GradientColorType colorType, bool presetValue)
	{
		bool result = false;
		if (stops == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("較䛿", 4));
		}
		GradientColorType gradientColorType = colorType;
		if (gradientColorType == GradientColorType.OneColor)
		{
			if (stops[0].Shade > 0)
			{
				return true;
			}
			return stops[0].Tint > 0;
		}
		if (gradientColorType == GradientColorType.TwoColor)
		{
			return false;
		}
		if (gradientColorType == GradientColorType.Preset)
		{
			return presetValue;
		}
		return result;
	}
}
