/*
 * Reads a text box's shape attributes and its inline style declarations from an XmlReader
 * positioned on the shape element, and writes the results into the text box's Format.
 * ReadStyleProperties is the entry point: it splits the style attribute into name/value pairs,
 * hands each to ApplyStyleProperty, then calls ReadTextBoxAttributes for the separate shape
 * attributes. The Parse helpers turn attribute text into enums, lengths or angles, falling back to
 * a default value when the text is missing or unmatched. Two lookup dictionaries in LookupTables
 * are built on first use and reused by later calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using Spire.Layouting;

internal partial class DocumentXmlReader : IDisposable
{
	/// <summary>
	/// Each attribute is applied only when present, so an absent attribute leaves the existing
	/// Format value untouched.
	/// </summary>
	private void ReadLineFormat(XmlReader reader, TextBox textBox)
	{
		string dashStyle = reader.GetAttribute(ClipboardData.b("", 1));
		if (dashStyle != null)
		{
			textBox.Format.LineDashing = ParseLineDashing(dashStyle);
		}
		string lineStyle = reader.GetAttribute(ClipboardData.b("", 1));
		if (lineStyle != null)
		{
			textBox.Format.LineStyle = ParseLineStyle(lineStyle);
		}
	}

	/// <summary>
	/// Returns Solid for null input and for any text not in the table; keys 0 and 1 both map to
	/// Dot.
	/// </summary>
	private LineDashing ParseLineDashing(string value)
	{
		if (value == null)
		{
			return LineDashing.Solid;
		}
		// The table is created on the first call and then reused, so later calls only pay for the
		// lookup.
		if (LookupTables.LineDashingIndices == null)
		{
			LookupTables.LineDashingIndices = new Dictionary<string, int>(7)
			{
				{ ClipboardData.b("", 12), 0 },
				{ ClipboardData.b("", 12), 1 },
				{ ClipboardData.b("", 12), 2 },
				{ ClipboardData.b("", 12), 3 },
				{ ClipboardData.b("", 12), 4 },
				{ ClipboardData.b("", 12), 5 },
				{ ClipboardData.b("", 12), 6 }
			};
		}
		int index;
		if (!LookupTables.LineDashingIndices.TryGetValue(value, out index))
		{
			return LineDashing.Solid;
		}
		switch (index)
		{
		case 0:
		case 1:
			return LineDashing.Dot;
		case 2:
			return LineDashing.DashGEL;
		case 3:
			return LineDashing.DashDot;
		case 4:
			return LineDashing.LongDashGEL;
		case 5:
			return LineDashing.LongDashDotGEL;
		case 6:
			return LineDashing.LongDashDotDotGEL;
		default:
			return LineDashing.Solid;
		}
	}

	/// <summary>
	/// Comparisons run in order and the first match wins; null or unmatched text gives Simple.
	/// </summary>
	private TextBoxLineStyle ParseLineStyle(string value)
	{
		string text = value;
		if (text == null)
		{
			return TextBoxLineStyle.Simple;
		}
		if (text == ClipboardData.b("", 11))
		{
			return TextBoxLineStyle.Double;
		}
		if (text == ClipboardData.b("", 11))
		{
			return TextBoxLineStyle.ThinThick;
		}
		if (text == ClipboardData.b("", 11))
		{
			return TextBoxLineStyle.ThickThin;
		}
		if (text == ClipboardData.b("", 11))
		{
			return TextBoxLineStyle.Triple;
		}
		return TextBoxLineStyle.Simple;
	}

	/// <summary>
	/// The owner is used as a TextBox throughout.
	/// </summary>
	private void ReadStyleProperties(XmlReader reader, IDocumentObject owner)
	{
		TextBox textBox = owner as TextBox;
		string style = reader.GetAttribute(ClipboardData.b("", 4));
		// Returning here also skips ReadTextBoxAttributes, so the shape attributes are read only
		// when the style attribute exists.
		if (style == null)
		{
			return;
		}
		// Each declaration becomes a pair via SplitKeyValue, and a null pair (for example an empty
		// piece after a trailing ';') is skipped.
		style = style.Trim();
		string[] declarations = style.Split(new char[]
		{
			';'
		});
		for (int i = 0; i < declarations.Length; i++)
		{
			string[] pair = SplitKeyValue(declarations[i]);
			if (pair != null)
			{
				ApplyStyleProperty(textBox, pair[0], pair[1]);
			}
		}
		ReadTextBoxAttributes(reader, textBox);
	}

	/// <summary>
	/// Each attribute is applied only when it is non-empty, and the order matters only for the
	/// fill, where the first match suppresses the second read.
	/// </summary>
	private void ReadTextBoxAttributes(XmlReader reader, TextBox textBox)
	{
		string value = reader.GetAttribute(ClipboardData.b("", 17));
		if (!string.IsNullOrEmpty(value))
		{
			textBox.Format.ShapeTypeId = ParseIntValue(value);
		}
		value = reader.GetAttribute(ClipboardData.b("", 17));
		if (!string.IsNullOrEmpty(value))
		{
			textBox.Format.LineColor = ParseColor(value);
		}
		value = reader.GetAttribute(ClipboardData.b("", 17));
		if (!string.IsNullOrEmpty(value))
		{
			textBox.Format.LineWidth = ParseLength3(value);
		}
		value = reader.GetAttribute(ClipboardData.b("", 17));
		// When the fill attribute equals this marker, FillColor is cleared and the fill-color
		// attribute is never read; otherwise a present fill color also sets the fill type to
		// Color.
		if (!string.IsNullOrEmpty(value) && value == ClipboardData.b("", 17))
		{
			textBox.Format.FillColor = Color.Empty;
		}
		else
		{
			value = reader.GetAttribute(ClipboardData.b("", 17));
			if (!string.IsNullOrEmpty(value))
			{
				textBox.Format.FillEfects.Color = ParseColor(value);
				textBox.Format.FillEfects.Type = BackgroundType.Color;
			}
		}
		value = reader.GetAttribute(ClipboardData.b("", 17));
		if (!string.IsNullOrEmpty(value))
		{
			// NoLine becomes true only when the value equals one of three accepted strings; any
			// other non-empty value sets it to false.
			textBox.Format.NoLine = (value == ClipboardData.b("", 17) || value == ClipboardData.b("", 17) || value == ClipboardData.b("", 17));
		}
		// This overload looks the attribute up by local name and namespace URI, and any of the
		// three matched values turns IsAllowInCell off.
		value = reader.GetAttribute(ClipboardData.b("", 17), ClipboardData.b("", 17));
		if (!string.IsNullOrEmpty(value))
		{
			textBox.Format.IsAllowInCell = !(value == ClipboardData.b("", 17) || value == ClipboardData.b("", 17) || value == ClipboardData.b("", 17));
		}
		value = reader.GetAttribute(ClipboardData.b("", 17));
		if (!string.IsNullOrEmpty(value))
		{
			textBox.Format.WrapPolygon = ParsePoints(value);
		}
		value = reader.GetAttribute(ClipboardData.b("", 17));
		if (!string.IsNullOrEmpty(value))
		{
			textBox.Format.Adjustment = ParseIntegerList(value);
		}
		value = reader.GetAttribute(ClipboardData.b("", 17), ClipboardData.b("", 17));
		if (!string.IsNullOrEmpty(value))
		{
			textBox.Format.AllowOverlap = !(value == ClipboardData.b("", 17) || value == ClipboardData.b("", 17) || value == ClipboardData.b("", 17));
		}
	}

	/// <summary>
	/// Converts a length with a unit suffix to points; Replace strips the suffix text wherever it
	/// occurs before float.Parse, which throws on text that is still not a number.
	/// </summary>
	private float ParseLength3(string value)
	{
		float number;
		if (value.EndsWith(ClipboardData.b("", 9)))
		{
			value = value.Replace(ClipboardData.b("", 9), string.Empty);
			return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
		}
		if (value.EndsWith(ClipboardData.b("", 9)))
		{
			value = value.Replace(ClipboardData.b("", 9), string.Empty);
			number = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
			return (float)UnitConverter.GetInstance().Convert((double)number, PrintUnits.Millimeter, PrintUnits.Point);
		}
		if (value.EndsWith(ClipboardData.b("", 9)))
		{
			value = value.Replace(ClipboardData.b("", 9), string.Empty);
			number = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
			return (float)UnitConverter.GetInstance().Convert((double)number, PrintUnits.Pixel, PrintUnits.Point);
		}
		if (value.EndsWith(ClipboardData.b("", 9)))
		{
			value = value.Replace(ClipboardData.b("", 9), string.Empty);
			number = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
			return (float)UnitConverter.GetInstance().Convert((double)number, PrintUnits.Inch, PrintUnits.Point);
		}
		if (value.EndsWith(ClipboardData.b("", 9)))
		{
			value = value.Replace(ClipboardData.b("", 9), string.Empty);
			number = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
			return (float)UnitConverter.GetInstance().Convert((double)number, PrintUnits.Centimeter, PrintUnits.Point);
		}
		// A bare number is taken as English Metric Units, 12700 per point, so "25400" gives 2.
		number = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
		return number / 12700f;
	}

	/// <summary>
	/// Known names set one Format property each and return; a null name or one not in the table
	/// falls through to the final line.
	/// </summary>
	private void ApplyStyleProperty(TextBox textBox, string name, string value)
	{
		string key = name;
		if (key != null)
		{
			if (LookupTables.StylePropertyIndices == null)
			{
				LookupTables.StylePropertyIndices = new Dictionary<string, int>(22)
				{
					{ ClipboardData.b("", 14), 0 },
					{ ClipboardData.b("", 14), 1 },
					{ ClipboardData.b("", 14), 2 },
					{ ClipboardData.b("", 14), 3 },
					{ ClipboardData.b("", 14), 4 },
					{ ClipboardData.b("", 14), 5 },
					{ ClipboardData.b("", 14), 6 },
					{ ClipboardData.b("", 14), 7 },
					{ ClipboardData.b("", 14), 8 },
					{ ClipboardData.b("", 14), 9 },
					{ ClipboardData.b("", 14), 10 },
					{ ClipboardData.b("", 14), 11 },
					{ ClipboardData.b("", 14), 12 },
					{ ClipboardData.b("", 14), 13 },
					{ ClipboardData.b("", 14), 14 },
					{ ClipboardData.b("", 14), 15 },
					{ ClipboardData.b("", 14), 16 },
					{ ClipboardData.b("", 14), 17 },
					{ ClipboardData.b("", 14), 18 },
					{ ClipboardData.b("", 14), 19 },
					{ ClipboardData.b("", 14), 20 },
					{ ClipboardData.b("", 14), 21 }
				};
			}
			int index;
			if (LookupTables.StylePropertyIndices.TryGetValue(key, out index))
			{
				switch (index)
				{
				case 0:
					textBox.Format.HorizontalPosition = ParseLength2(value);
					return;
				case 1:
					textBox.Format.VerticalPosition = ParseLength2(value);
					return;
				case 2:
					textBox.Format.Width = ParseLength2(value);
					return;
				case 3:
					textBox.Format.Height = ParseLength2(value);
					return;
				case 4:
				{
					// int.Parse throws on non-integer text; a value of 0 or below places the box
					// behind text, so "-5" gives Behind and "3" gives InFrontOfText.
					int order = int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
					textBox.Format.OrderIndex = (long)order;
					textBox.Format.IsBelowText = order <= 0;
					if (!textBox.Format.IsBelowText)
					{
						textBox.Format.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
					}
					else
					{
						textBox.Format.TextWrappingStyle = TextWrappingStyle.Behind;
					}
					return;
				}
				case 5:
					textBox.Format.HorizontalAlignment = ParseHorizontalAlignment(value);
					return;
				case 6:
					textBox.Format.VerticalAlignment = ParseVerticalAlignment2(value);
					return;
				case 7:
					textBox.Format.VerticalOrigin = ParseVerticalOrigin(value);
					return;
				case 8:
					textBox.Format.HorizontalOrigin = ParseHorizontalOrigin(value);
					return;
				case 9:
					// The parsed value is divided by 10, so a parsed 500 becomes 50.
					textBox.Format.LeftPercent = ParseLength2(value) / 10f;
					return;
				case 10:
					textBox.Format.TopPercent = ParseLength2(value) / 10f;
					return;
				case 11:
					textBox.Format.WidthPercent = ParseLength2(value) / 10f;
					return;
				case 12:
					textBox.Format.HeightPercent = ParseLength2(value) / 10f;
					return;
				case 13:
					textBox.Format.RelationWidth = ParseHorizontalOrigin(value);
					return;
				case 14:
					textBox.Format.RelationHeight = ParseVerticalOrigin(value);
					return;
				case 15:
					textBox.Format.TextAnchor = ParseVerticalAlignment(value);
					return;
				case 16:
				{
					// Math.Round uses banker's rounding, so 2.5 gives 2; negatives get 360 added,
					// so -90 becomes 270, but -400 only reaches -40.
					int rotation = (int)Math.Round((double)ParseLength2(value));
					if (rotation >= 0)
					{
						textBox.Format.Rotation = (float)rotation;
					}
					else
					{
						textBox.Format.Rotation = (float)(360 + rotation);
					}
					return;
				}
				case 17:
					textBox.Format.WrapDistanceLeft = ParseLength2(value);
					return;
				case 18:
					textBox.Format.WrapDistanceRight = ParseLength2(value);
					return;
				case 19:
					textBox.Format.WrapDistanceTop = ParseLength2(value);
					return;
				case 20:
					textBox.Format.WrapDistanceBottom = ParseLength2(value);
					return;
				case 21:
					textBox.Format.TextBoxWrapMode = ParseWrapMode(value);
					return;
				}
			}
		}
		// Unrecognised declarations are kept as text, name and value joined by a separator, in
		// DocxStyleProps rather than dropped.
		textBox.Format.DocxStyleProps.Add(name + ClipboardData.b("", 14) + value);
	}

	/// <summary>
	/// Only an exact match gives None; null or any other text gives Square.
	/// </summary>
	private TextBoxWrapMode ParseWrapMode(string value)
	{
		string text = value;
		if (text != null && text == ClipboardData.b("", 6))
		{
			return TextBoxWrapMode.None;
		}
		return TextBoxWrapMode.Square;
	}
}
