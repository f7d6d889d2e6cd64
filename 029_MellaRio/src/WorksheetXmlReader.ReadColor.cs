internal partial class WorksheetXmlReader
{
	/// <summary>
	/// Reads one color element's attributes into color, in a fixed order of precedence: "indexed"
	/// wins and ignores any tint, then "rgb", then "theme", each using the tint read just before
	/// them, and "val" is used only when none of those is present. If no attribute matches, color
	/// is left unchanged.
	/// </summary>
	private void ReadColor(System.Xml.XmlReader reader, MellaRio.OColor color)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("node");
		}
		if (reader.MoveToAttribute("indexed"))
		{
			// The indexed number is cast straight to the enum with no range check, and a
			// non-numeric value makes Convert.ToInt32 throw FormatException.
			MellaRio.ExcelColors knownColor = (MellaRio.ExcelColors)System.Convert.ToInt32(reader.Value);
			color.ApplyKnownColorToBook(knownColor, true, aprt);
			return;
		}
		// Tint stays 0.0 when the attribute is absent, so rgb and theme colors are then used
		// untinted.
		double tint = 0.0;
		if (reader.MoveToAttribute("tint"))
		{
			tint = System.Xml.XmlConvert.ToDouble(reader.Value);
		}
		if (reader.MoveToAttribute("rgb"))
		{
			// With NumberStyles.HexNumber an eight-digit value whose top bit is set, such as
			// "FFFF0000", parses to a negative int (-65536) rather than overflowing, so ARGB
			// strings with full alpha are accepted.
			System.Drawing.Color rgb = PresetColors.ColorFromArgb(int.Parse(reader.Value, System.Globalization.NumberStyles.HexNumber));
			color.SetRGB(rgb, aprt, tint);
			return;
		}
		if (reader.MoveToAttribute("theme"))
		{
			int themeIndex = System.Convert.ToInt32(reader.Value);
			color.SetTheme(themeIndex, aprt, tint);
			return;
		}
		if (reader.MoveToAttribute("val"))
		{
			int autoValue = System.Convert.ToInt32(reader.Value);
			// Only the exact value 1 sets the auto flag; any other number, including 0, clears it.
			if (autoValue == 1)
			{
				color.IsAuto = true;
				return;
			}
			color.IsAuto = false;
		}
	}

	/// <summary>
	/// Adjusts only the luminance on the 0..255 HSL scale of ToHsl and keeps hue and saturation. A
	/// negative tint scales luminance down: luminance 200 and tint -0.25 give 150. A positive tint
	/// blends toward 255: luminance 100 and tint 0.4 give 40 + 153 = 193.
	/// </summary>
	internal static System.Drawing.Color ApplyTint(System.Drawing.Color color, double tint)
	{
		double hue;
		double luminance;
		double saturation;
		ToHsl(color, out hue, out luminance, out saturation);
		if (tint < 0.0)
		{
			luminance *= 1.0 + tint;
		}
		else if (tint > 0.0)
		{
			luminance = luminance * tint + 255.0 * (1.0 - tint);
		}
		return FromHsl(hue, luminance, saturation);
	}

	/// <summary>
	/// Converts RGB to hue, luminance and saturation, each on a 0..255 scale where 42, 85 and 170
	/// mark a sixth, a third and two thirds of the hue circle. The +255, +sum/2 and +delta/2 terms
	/// round the integer-style divisions. Pure red (255,0,0) gives luminance 128, saturation 255.5
	/// clamped to 255, and hue 42.5 - 42.5 = 0.
	/// </summary>
	internal static void ToHsl(System.Drawing.Color color, out double hue, out double luminance, out double saturation)
	{
		hue = 0.0;
		luminance = 0.0;
		saturation = 0.0;
		byte red = color.R;
		byte green = color.G;
		byte blue = color.B;
		byte min = System.Math.Min(red, System.Math.Min(green, blue));
		byte max = System.Math.Max(red, System.Math.Max(green, blue));
		double delta = max - min;
		double sum = max + min;
		// Equals (max + min + 1) / 2, the midpoint of the extreme channels rounded up, so black
		// gives 0.5 and white gives 255.5, which is clamped to 255 below.
		luminance = (sum * 255.0 + 255.0) / 510.0;
		if (max == min)
		{
			saturation = 0.0;
			// A gray has no defined hue, so the hue is fixed at 170 with saturation 0.
			hue = 170.0;
		}
		else
		{
			if (luminance <= 127.0)
			{
				saturation = (delta * 255.0 + sum / 2.0) / sum;
			}
			else
			{
				saturation = (delta * 255.0 + (510.0 - sum) / 2.0) / (510.0 - sum);
			}
			// Each delta measures how far a channel is below the maximum in sixths of the circle.
			// Because max differs from min in this branch, delta is never zero here.
			double redDelta = ((max - red) * 42 + delta / 2.0) / delta;
			double greenDelta = ((max - green) * 42 + delta / 2.0) / delta;
			double blueDelta = ((max - blue) * 42 + delta / 2.0) / delta;
			if (red == max)
			{
				hue = blueDelta - greenDelta;
			}
			else if (green == max)
			{
				hue = 85.0 + redDelta - blueDelta;
			}
			else
			{
				hue = 170.0 + greenDelta - redDelta;
			}
			// Subtracting deltas can step one turn outside 0..255, and one wrap brings the hue
			// back into range.
			if (hue < 0.0)
			{
				hue = hue + 255.0;
			}
			if (hue > 255.0)
			{
				hue = hue - 255.0;
			}
		}
		if (saturation < 0.0)
		{
			saturation = 0.0;
		}
		if (saturation > 255.0)
		{
			saturation = 255.0;
		}
		if (luminance < 0.0)
		{
			luminance = 0.0;
		}
		if (luminance > 255.0)
		{
			luminance = 255.0;
		}
	}

	/// <summary>
	/// Inverts ToHsl. Upper and lower are the brightest and darkest channel levels, and each
	/// channel samples HueToChannel a third of the circle (85) apart. Red traced from hue 0,
	/// luminance 128, saturation 255 gives upper about 254.5 and lower about 1.5, so the channels
	/// come out as (255, 2, 1).
	/// </summary>
	internal static System.Drawing.Color FromHsl(double hue, double luminance, double saturation)
	{
		int red = 0;
		int green = 0;
		int blue = 0;
		if (saturation == 0.0)
		{
			// With zero saturation all three channels equal the luminance, truncated to an int.
			blue = (int)(luminance * 255.0 / 255.0);
			red = blue;
			green = blue;
		}
		else
		{
			double upper;
			if (luminance <= 127.0)
			{
				upper = (luminance * (255.0 + saturation) + 127.0) / 255.0;
			}
			else
			{
				upper = luminance + saturation - (luminance * saturation + 127.0) / 255.0;
			}
			double lower = 2.0 * luminance - upper;
			red = (int)((HueToChannel(lower, upper, hue + 85.0) * 255.0 + 127.0) / 255.0);
			green = (int)((HueToChannel(lower, upper, hue) * 255.0 + 127.0) / 255.0);
			blue = (int)((HueToChannel(lower, upper, hue - 85.0) * 255.0 + 127.0) / 255.0);
		}
		if (red < 0)
		{
			red = 0;
		}
		if (green < 0)
		{
			green = 0;
		}
		if (blue < 0)
		{
			blue = 0;
		}
		if (green > 255)
		{
			red = 255;
		}
		if (green > 255)
		{
			green = 255;
		}
		if (blue > 255)
		{
			blue = 255;
		}
		// The color is built with alpha 0 from the three channel values.
		return System.Drawing.Color.FromArgb(0, (byte)red, (byte)green, (byte)blue);
	}

	/// <summary>
	/// A piecewise-linear ramp over the 0..255 hue circle: it rises from lower to upper over
	/// [0,42), stays at upper until 127, falls back to lower by 170, and stays at lower after that.
	/// The +21 rounds the division by 42. Only one wrap is applied, so hue must lie within one turn
	/// of the range.
	/// </summary>
	internal static double HueToChannel(double lower, double upper, double hue)
	{
		if (hue < 0.0)
		{
			hue += 255.0;
		}
		if (hue > 255.0)
		{
			hue -= 255.0;
		}
		if (hue < 42.0)
		{
			return lower + ((upper - lower) * hue + 21.0) / 42.0;
		}
		if (hue < 127.0)
		{
			return upper;
		}
		if (hue < 170.0)
		{
			return lower + ((upper - lower) * (170.0 - hue) + 21.0) / 42.0;
		}
		return lower;
	}

	private bool ReadBoolAttribute(System.Xml.XmlReader reader, string attributeName, bool defaultValue)
	{
		bool result = defaultValue;
		if (reader.MoveToAttribute(attributeName))
		{
			// XmlConvert.ToBoolean accepts only "true", "false", "1" or "0" and throws
			// FormatException on anything else. When the attribute is found, the reader is left on
			// the attribute node.
			result = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		return result;
	}

	private string ReadStringAttribute(System.Xml.XmlReader reader, string attributeName)
	{
		// Returns null when the attribute is absent and an empty string when it is present but
		// empty.
		string result = null;
		if (reader.MoveToAttribute(attributeName))
		{
			result = reader.Value;
		}
		return result;
	}

	private System.Collections.Generic.List<MellaRio.Core.Spreadsheet.XlsFill> ReadFills(System.Xml.XmlReader reader)
	{
		int key = 7;
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		System.Collections.Generic.List<MellaRio.Core.Spreadsheet.XlsFill> result = new System.Collections.Generic.List<MellaRio.Core.Spreadsheet.XlsFill>();
		// When the reader is not on an element with the expected name, an empty list is returned
		// and the reader does not move.
		if (reader.NodeType != System.Xml.XmlNodeType.Element || !(reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
		{
			return result;
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.NodeType == System.Xml.XmlNodeType.Element)
			{
				MellaRio.Core.Spreadsheet.XlsFill item = this.ReadFill(reader, true);
				result.Add(item);
			}
			// ReadFill returns with the reader on an end tag. If that tag carries the list's own
			// name the list is complete; otherwise Skip steps past it, and past any whitespace or
			// comment nodes, to the next sibling.
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == System.Xml.XmlNodeType.EndElement)
			{
				return result;
			}
			reader.Skip();
		}
		return result;
	}

	private MellaRio.Core.Spreadsheet.XlsFill ReadFill(System.Xml.XmlReader reader, bool copyPattern)
	{
		int key = 10;
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + reader.LocalName);
		}
		reader.Read();
		MellaRio.Core.Spreadsheet.XlsFill result = null;
		// Each parser dispatched from this loop must move the reader past its element, or the loop
		// would not advance. When several children match, the last one overwrites the result, and
		// null is returned when none do.
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == null)
			{
				throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + reader.LocalName);
			}
			if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				result = this.ParseFill(reader, copyPattern);
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				result = this.ReadFillContent(reader);
			}
			else
			{
				throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + reader.LocalName);
			}
		}
		return result;
	}

	private MellaRio.Core.Spreadsheet.XlsFill ReadFillContent(System.Xml.XmlReader reader)
	{
		int key = 10;
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + reader.LocalName);
		}
		MellaRio.Core.Spreadsheet.XlsFill result;
		// When the attribute is missing, MoveToAttribute returns false and leaves the reader on
		// the element for ParseGradientFill.
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) && reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
		{
			result = this.ReadGradientFill(reader);
		}
		else
		{
			result = ParseGradientFill(reader);
		}
		reader.Skip();
		return result;
	}

	private MellaRio.Core.Spreadsheet.XlsFill ReadGradientFill(System.Xml.XmlReader reader)
	{
		int key = 17;
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		MellaRio.Core.Spreadsheet.XlsFill result = new MellaRio.Core.Spreadsheet.XlsFill();
		result.FillType = MellaRio.ShapeFillType.Gradient;
		double left = this.ParseDegree(reader, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		double right = this.ParseDegree(reader, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		double top = this.ParseDegree(reader, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		double bottom = this.ParseDegree(reader, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		// The order matters: the all-ones test must come before the left/right and top/bottom pair
		// tests, or it would be caught as variant 3. For example, left = right = 1 with top 0
		// gives From_Corner variant 3, and values matching no case leave the gradient style unset.
		if (left == 0.5 && right == 0.5 && top == 0.5 && bottom == 0.5)
		{
			result.GradientStyle = MellaRio.GradientStyleType.From_Center;
			result.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants1;
		}
		else if (left == 1.0 && right == 1.0 && top == 1.0 && bottom == 1.0)
		{
			result.GradientStyle = MellaRio.GradientStyleType.From_Corner;
			result.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants4;
		}
		else if (left == 1.0 && right == 1.0)
		{
			result.GradientStyle = MellaRio.GradientStyleType.From_Corner;
			result.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants3;
		}
		else if (top == 1.0 && bottom == 1.0)
		{
			result.GradientStyle = MellaRio.GradientStyleType.From_Corner;
			result.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants2;
		}
		else if (double.IsNaN(left) && double.IsNaN(right) && double.IsNaN(top) && double.IsNaN(bottom))
		{
			result.GradientStyle = MellaRio.GradientStyleType.From_Corner;
			result.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants1;
		}
		reader.Read();
		System.Collections.Generic.List<MellaRio.OColor> list = this.ParseColorList(reader);
		// The color list must hold at least two entries, or indexing throws
		// ArgumentOutOfRangeException. The first entry goes to the pattern color and the second to
		// the main color.
		result.PatternColorObject.CopyFrom(list[0], true);
		result.OColor.CopyFrom(list[1], true);
		return result;
	}
}
