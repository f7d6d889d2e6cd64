/*
 * Copies a text box's settings from DOCX markup onto its Format object. ReadTextBoxAttributes
 * reads single attributes from the current XmlReader element, and ApplyStyleProperty handles one
 * style name/value pair at a time. Both hand lengths, colors and lists to parse helpers. The two
 * length parsers pick a unit by the string's suffix and return either points or twips. Style names
 * are looked up in a dictionary that is built once and kept in LookupTables. Names with no match
 * are kept as raw "name, separator, value" text in DocxStyleProps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxReader : IDisposable
{
	private void ReadTextBoxAttributes(XmlReader reader, TextBox textBox)
	{
		// Each attribute is optional: when it is missing or empty, the matching Format property
		// keeps its current value, so defaults set before this call survive.
		string value = reader.GetAttribute(BookmarkStart.b("", 5));
		if (!string.IsNullOrEmpty(value))
		{
			textBox.Format.ShapeTypeId = ParseIntValue(value);
		}
		value = reader.GetAttribute(BookmarkStart.b("", 5));
		if (!string.IsNullOrEmpty(value))
		{
			textBox.Format.LineColor = ParseColor(value);
		}
		value = reader.GetAttribute(BookmarkStart.b("", 5));
		if (!string.IsNullOrEmpty(value))
		{
			textBox.Format.LineWidth = ParseLengthToPoints(value);
		}
		value = reader.GetAttribute(BookmarkStart.b("", 5));
		// When this attribute has the one matching value, the fill is cleared to Color.Empty and
		// the fill-color attribute in the else branch is never read; any other value, or no value,
		// falls through to it.
		if (!string.IsNullOrEmpty(value) && value == BookmarkStart.b("", 5))
		{
			textBox.Format.FillColor = Color.Empty;
		}
		else
		{
			value = reader.GetAttribute(BookmarkStart.b("", 5));
			if (!string.IsNullOrEmpty(value))
			{
				textBox.Format.FillEfects.Color = ParseColor(value);
				// Setting the color alone is not enough; the fill type is switched to a solid
				// color so the parsed color is the one used.
				textBox.Format.FillEfects.Type = BackgroundType.Color;
			}
		}
		value = reader.GetAttribute(BookmarkStart.b("", 5));
		if (!string.IsNullOrEmpty(value))
		{
			// NoLine becomes true for any of three values and false for any other non-empty value.
			textBox.Format.NoLine = value == BookmarkStart.b("", 5) || value == BookmarkStart.b("", 5) || value == BookmarkStart.b("", 5);
		}
		// This attribute and the one at the end are read in a namespace taken from namespaceUris.
		// Both flags are true unless the value is one of three listed strings.
		value = reader.GetAttribute(BookmarkStart.b("", 5), namespaceUris[BookmarkStart.b("", 5)]);
		if (!string.IsNullOrEmpty(value))
		{
			textBox.Format.IsAllowInCell = value != BookmarkStart.b("", 5) && value != BookmarkStart.b("", 5) && value != BookmarkStart.b("", 5);
		}
		value = reader.GetAttribute(BookmarkStart.b("", 5));
		if (!string.IsNullOrEmpty(value))
		{
			textBox.Format.WrapPolygon = ParsePairs(value);
		}
		value = reader.GetAttribute(BookmarkStart.b("", 5));
		if (!string.IsNullOrEmpty(value))
		{
			textBox.Format.Adjustment = ParseIntList(value);
		}
		value = reader.GetAttribute(BookmarkStart.b("", 5), namespaceUris[BookmarkStart.b("", 5)]);
		if (!string.IsNullOrEmpty(value))
		{
			textBox.Format.AllowOverlap = value != BookmarkStart.b("", 5) && value != BookmarkStart.b("", 5) && value != BookmarkStart.b("", 5);
		}
	}

	/// <summary>
	/// Returns points. Each suffix branch strips the suffix and converts from its unit. The first
	/// branch returns the number as it is. Parsing uses the invariant culture, so "1.5" reads the
	/// same under any locale. A bad number makes float.Parse throw.
	/// </summary>
	private float ParseLengthToPoints(string value)
	{
		float number;
		if (value.EndsWith(BookmarkStart.b("", 14)))
		{
			value = value.Replace(BookmarkStart.b("", 14), string.Empty);
			return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
		}
		if (value.EndsWith(BookmarkStart.b("", 14)))
		{
			value = value.Replace(BookmarkStart.b("", 14), string.Empty);
			number = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
			return (float)UnitConverter.GetInstance().ConvertUnits(number, Spire.Layouting.PrintUnits.Centimeter, Spire.Layouting.PrintUnits.Point);
		}
		if (value.EndsWith(BookmarkStart.b("", 14)))
		{
			value = value.Replace(BookmarkStart.b("", 14), string.Empty);
			number = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
			return (float)UnitConverter.PicasToPoints(number);
		}
		if (value.EndsWith(BookmarkStart.b("", 14)))
		{
			value = value.Replace(BookmarkStart.b("", 14), string.Empty);
			number = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
			return (float)UnitConverter.GetInstance().ConvertUnits(number, Spire.Layouting.PrintUnits.Inch, Spire.Layouting.PrintUnits.Point);
		}
		if (value.EndsWith(BookmarkStart.b("", 14)))
		{
			value = value.Replace(BookmarkStart.b("", 14), string.Empty);
			number = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
			return (float)UnitConverter.GetInstance().ConvertUnits(number, Spire.Layouting.PrintUnits.Millimeter, Spire.Layouting.PrintUnits.Point);
		}
		// With no known suffix, the plain number is divided by 12700; for example, "25400" gives
		// 2.
		number = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
		return number / 12700f;
	}

	/// <summary>
	/// Works like ParseLengthToPoints but multiplies points by 20 and truncates to int. For
	/// example, "1.5" with the first suffix gives 30, and a value giving 0.99 points gives 19.
	/// </summary>
	private int ParseLengthToTwips(string value)
	{
		float number;
		if (value.EndsWith(BookmarkStart.b("", 4)))
		{
			value = value.Replace(BookmarkStart.b("", 4), string.Empty);
			return (int)(float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) * 20f);
		}
		if (value.EndsWith(BookmarkStart.b("", 4)))
		{
			value = value.Replace(BookmarkStart.b("", 4), string.Empty);
			number = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
			return (int)((float)UnitConverter.GetInstance().ConvertUnits(number, Spire.Layouting.PrintUnits.Centimeter, Spire.Layouting.PrintUnits.Point) * 20f);
		}
		if (value.EndsWith(BookmarkStart.b("", 4)))
		{
			value = value.Replace(BookmarkStart.b("", 4), string.Empty);
			number = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
			return (int)((float)UnitConverter.PicasToPoints(number) * 20f);
		}
		if (value.EndsWith(BookmarkStart.b("", 4)))
		{
			value = value.Replace(BookmarkStart.b("", 4), string.Empty);
			number = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
			return (int)((float)UnitConverter.GetInstance().ConvertUnits(number, Spire.Layouting.PrintUnits.Inch, Spire.Layouting.PrintUnits.Point) * 20f);
		}
		if (value.EndsWith(BookmarkStart.b("", 4)))
		{
			value = value.Replace(BookmarkStart.b("", 4), string.Empty);
			number = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
			return (int)((float)UnitConverter.GetInstance().ConvertUnits(number, Spire.Layouting.PrintUnits.Millimeter, Spire.Layouting.PrintUnits.Point) * 20f);
		}
		// A plain number is only truncated, not scaled by 20, so "100.7" gives 100.
		return (int)float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A null name is stored raw and never reaches the lookup.
	/// </summary>
	private void ApplyStyleProperty(TextBox textBox, string name, string value)
	{
		string key = name;
		int index;
		if (key == null)
		{
			textBox.Format.DocxStyleProps.Add(name + BookmarkStart.b("", 10) + value);
			return;
		}
		// The table is shared through LookupTables and filled on the first call only. Each of the
		// 22 names maps to a case index in the switch below, so adding a name means adding both an
		// entry and a case.
		if (LookupTables.TextBoxStyleKeys == null)
		{
			Dictionary<string, int> id = new Dictionary<string, int>(22);
			id.Add(BookmarkStart.b("", 10), 0);
			id.Add(BookmarkStart.b("", 10), 1);
			id.Add(BookmarkStart.b("", 10), 2);
			id.Add(BookmarkStart.b("", 10), 3);
			id.Add(BookmarkStart.b("", 10), 4);
			id.Add(BookmarkStart.b("", 10), 5);
			id.Add(BookmarkStart.b("", 10), 6);
			id.Add(BookmarkStart.b("", 10), 7);
			id.Add(BookmarkStart.b("", 10), 8);
			id.Add(BookmarkStart.b("", 10), 9);
			id.Add(BookmarkStart.b("", 10), 10);
			id.Add(BookmarkStart.b("", 10), 11);
			id.Add(BookmarkStart.b("", 10), 12);
			id.Add(BookmarkStart.b("", 10), 13);
			id.Add(BookmarkStart.b("", 10), 14);
			id.Add(BookmarkStart.b("", 10), 15);
			id.Add(BookmarkStart.b("", 10), 16);
			id.Add(BookmarkStart.b("", 10), 17);
			id.Add(BookmarkStart.b("", 10), 18);
			id.Add(BookmarkStart.b("", 10), 19);
			id.Add(BookmarkStart.b("", 10), 20);
			id.Add(BookmarkStart.b("", 10), 21);
			LookupTables.TextBoxStyleKeys = id;
		}
		// Unknown names are not dropped; they are kept as text in DocxStyleProps.
		if (!LookupTables.TextBoxStyleKeys.TryGetValue(key, out index))
		{
			textBox.Format.DocxStyleProps.Add(name + BookmarkStart.b("", 10) + value);
			return;
		}
		switch (index)
		{
		case 0:
			textBox.Format.HorizontalPosition = ParseLength2(value);
			break;
		case 1:
			textBox.Format.VerticalPosition = ParseLength2(value);
			break;
		case 2:
			textBox.Format.Width = ParseLength2(value);
			break;
		case 3:
			textBox.Format.Height = ParseLength2(value);
			break;
		case 4:
		{
			// int.Parse throws on a non-integer. Zero or below puts the box behind text, so "-5"
			// sets OrderIndex -5 and Behind, and "3" gives InFrontOfText.
			int zIndex = int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
			textBox.Format.OrderIndex = zIndex;
			textBox.Format.IsBelowText = zIndex <= 0;
			if (textBox.Format.IsBelowText)
			{
				textBox.Format.TextWrappingStyle = TextWrappingStyle.Behind;
			}
			else
			{
				textBox.Format.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
			}
			break;
		}
		case 5:
			textBox.Format.HorizontalAlignment = ParseHorizontalAlignment(value);
			break;
		case 6:
			textBox.Format.VerticalAlignment = DocEnumConverter.ParseShapeVerticalAlignment(value);
			break;
		case 7:
			textBox.Format.VerticalOrigin = ParseVerticalOrigin(value);
			break;
		case 8:
			textBox.Format.HorizontalOrigin = ParseHorizontalOrigin(value);
			break;
		case 9:
			// The parsed value is divided by 10 for these four percent fields, so 500 becomes 50.
			textBox.Format.LeftPercent = ParseLength2(value) / 10f;
			break;
		case 10:
			textBox.Format.TopPercent = ParseLength2(value) / 10f;
			break;
		case 11:
			textBox.Format.WidthPercent = ParseLength2(value) / 10f;
			break;
		case 12:
			textBox.Format.HeightPercent = ParseLength2(value) / 10f;
			break;
		case 13:
			textBox.Format.RelationWidth = ParseHorizontalOrigin(value);
			break;
		case 14:
			textBox.Format.RelationHeight = ParseVerticalOrigin(value);
			break;
		case 15:
			textBox.Format.TextAnchor = ParseVerticalAlignment(value);
			break;
		case 16:
		{
			// Math.Round rounds halves to even, so 2.5 gives 2. A negative angle is wrapped once
			// by adding 360: -90 gives 270, but -450 gives -90.
			int rotation = (int)Math.Round(ParseLength2(value));
			if (rotation >= 0)
			{
				textBox.Format.Rotation = rotation;
			}
			else
			{
				textBox.Format.Rotation = 360 + rotation;
			}
			break;
		}
		case 17:
			textBox.Format.WrapDistanceLeft = ParseLength2(value);
			break;
		case 18:
			textBox.Format.WrapDistanceRight = ParseLength2(value);
			break;
		case 19:
			textBox.Format.WrapDistanceTop = ParseLength2(value);
			break;
		case 20:
			textBox.Format.WrapDistanceBottom = ParseLength2(value);
			break;
		case 21:
			textBox.Format.TextBoxWrapMode = ParseTextBoxWrapMode(value);
			break;
		default:
			textBox.Format.DocxStyleProps.Add(name + BookmarkStart.b("", 10) + value);
			break;
		}
	}

	/// <summary>
	/// A null value, or any value other than the single matching string, gives Square.
	/// </summary>
	private WelriTec.WrapMode ParseTextBoxWrapMode(string value)
	{
		if (value != null && value == BookmarkStart.b("", 10))
		{
			return WelriTec.WrapMode.None;
		}
		return WelriTec.WrapMode.Square;
	}

	/// <summary>
	/// The removal runs before the split, so the removed text never shows up in either part.
	/// Splitting on ':' must give exactly two parts: an input with one colon passes, while one with
	/// no colon or with two colons returns null.
	/// </summary>
	private string[] SplitKeyValuePair(string value)
	{
		string[] array = (value = value.Replace(BookmarkStart.b("", 3), string.Empty)).Split(new char[1]
		{
			':'
		});
		if (array.Length != 2)
		{
			return null;
		}
		return array;
	}
}
