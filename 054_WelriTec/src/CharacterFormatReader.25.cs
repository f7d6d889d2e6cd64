/*
 * Reads VML-style shape attributes from an XmlReader positioned on a text box element and copies
 * them onto the text box's Format: insets, outline dashing and line style, and values from a
 * semicolon-separated style string plus separate shape attributes. The attribute names, unit
 * suffixes and keyword values all come from BookmarkStart.b lookups rather than literals. The
 * length parsers convert each value to points, or to twips in ParseTwips2, by testing the value's
 * suffix and passing the number through UnitConverter. ParseLineDashing builds a shared lookup
 * table in LookupTables.ahtb the first time it is called and reuses it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class CharacterFormatReader : IDisposable
{
	/// <summary>
	/// Reads a comma-separated inset list whose positions 0 to 3 map to left, top, right and
	/// bottom. Empty entries are skipped, so "a,,b" sets left and right and leaves top unchanged. A
	/// missing attribute leaves all four margins as they were.
	/// </summary>
	private void ReadTextBoxInsets(global::System.Xml.XmlReader A_0, global::WelriTec.Fields.TextBox A_1)
	{
		int key = 9;
		string inset = A_0.GetAttribute(BookmarkStart.b("", key));
		if (inset == null)
		{
			return;
		}
		// Replace strips every occurrence of the looked-up text before splitting, not only a
		// trailing one.
		inset = inset.Replace(BookmarkStart.b("", key), string.Empty);
		string[] array = inset.Split(new char[] { ',' });
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] == string.Empty)
			{
				continue;
			}
			float value = ParseLengthToPoints(array[i]);
			if (i == 0)
			{
				A_1.Format.InternalMargin.Left = value;
			}
			else if (i == 1)
			{
				A_1.Format.InternalMargin.Top = value;
			}
			else if (i == 2)
			{
				A_1.Format.InternalMargin.Right = value;
			}
			else if (i == 3)
			{
				A_1.Format.InternalMargin.Bottom = value;
			}
		}
	}

	/// <summary>
	/// Converts a length string to points by testing its suffix; the first suffix that matches
	/// decides the unit. An empty string returns 0, and float.Parse throws FormatException on text
	/// that is not a number.
	/// </summary>
	private float ParseLengthToPoints(string A_0)
	{
		int key = 2;
		if (A_0 == string.Empty)
		{
			return 0f;
		}
		// This suffix returns 0 without parsing the number.
		if (A_0.EndsWith(BookmarkStart.b("", key)))
		{
			return 0f;
		}
		if (A_0.EndsWith(BookmarkStart.b("", key)))
		{
			A_0 = A_0.Replace(BookmarkStart.b("", key), string.Empty);
			return float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
		}
		if (A_0.EndsWith(BookmarkStart.b("", key)))
		{
			A_0 = A_0.Replace(BookmarkStart.b("", key), string.Empty);
			return (float)UnitConverter.adww().adwx(Convert.ToDouble(A_0, CultureInfo.InvariantCulture), MeasureUnit2.Inch, MeasureUnit2.Point);
		}
		// A value with none of the tested suffixes is treated as pixels.
		float num = float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
		return (float)UnitConverter.adww().adwx((double)num, MeasureUnit2.Pixel, MeasureUnit2.Point);
	}

	/// <summary>
	/// Gets outline of text box shape.
	/// </summary>
	private void ReadStrokeAttributes(global::System.Xml.XmlReader A_0, global::WelriTec.Fields.TextBox A_1)
	{
		// Both attributes are read independently; a missing one leaves the matching Format
		// property unchanged.
		int key = 19;
		string text = A_0.GetAttribute(BookmarkStart.b("", key));
		if (text != null)
		{
			A_1.Format.LineDashing = ParseLineDashing(text);
		}
		string lineStyle = A_0.GetAttribute(BookmarkStart.b("", key));
		if (lineStyle != null)
		{
			A_1.Format.LineStyle = ParseLineStyle(lineStyle);
		}
	}

	private global::WelriTec.LineDashing ParseLineDashing(string A_0)
	{
		int key = 9;
		if (A_0 == null)
		{
			return global::WelriTec.LineDashing.Solid;
		}
		// The table is created only once and stored statically, so every later call reuses the
		// same dictionary.
		if (LookupTables.ahtb == null)
		{
			global::System.Collections.Generic.Dictionary<string, int> dictionary = new global::System.Collections.Generic.Dictionary<string, int>(7);
			dictionary.Add(BookmarkStart.b("", key), 0);
			dictionary.Add(BookmarkStart.b("", key), 1);
			dictionary.Add(BookmarkStart.b("", key), 2);
			dictionary.Add(BookmarkStart.b("", key), 3);
			dictionary.Add(BookmarkStart.b("", key), 4);
			dictionary.Add(BookmarkStart.b("", key), 5);
			dictionary.Add(BookmarkStart.b("", key), 6);
			LookupTables.ahtb = dictionary;
		}
		int num;
		// Keys are matched exactly, so a value that differs only in case or has spaces falls back
		// to Solid.
		if (!LookupTables.ahtb.TryGetValue(A_0, out num))
		{
			return global::WelriTec.LineDashing.Solid;
		}
		switch (num)
		{
		// Codes 0 and 1 both produce Dot, so two different strings share one dashing.
		case 0:
		case 1:
			return global::WelriTec.LineDashing.Dot;
		case 2:
			return global::WelriTec.LineDashing.DashGEL;
		case 3:
			return global::WelriTec.LineDashing.DashDot;
		case 4:
			return global::WelriTec.LineDashing.LongDashGEL;
		case 5:
			return global::WelriTec.LineDashing.LongDashDotGEL;
		case 6:
			return global::WelriTec.LineDashing.LongDashDotDotGEL;
		default:
			return global::WelriTec.LineDashing.Solid;
		}
	}

	/// <summary>
	/// Compares the value with each keyword in turn; null or any unmatched text gives Simple.
	/// </summary>
	private global::WelriTec.Documents.TextBoxLineStyle ParseLineStyle(string A_0)
	{
		int key = 6;
		string text = A_0;
		if (text == null)
		{
			return global::WelriTec.Documents.TextBoxLineStyle.Simple;
		}
		if (text == BookmarkStart.b("", key))
		{
			return global::WelriTec.Documents.TextBoxLineStyle.Double;
		}
		if (text == BookmarkStart.b("", key))
		{
			return global::WelriTec.Documents.TextBoxLineStyle.ThinThick;
		}
		if (text == BookmarkStart.b("", key))
		{
			return global::WelriTec.Documents.TextBoxLineStyle.ThickThin;
		}
		if (text == BookmarkStart.b("", key))
		{
			return global::WelriTec.Documents.TextBoxLineStyle.Triple;
		}
		return global::WelriTec.Documents.TextBoxLineStyle.Simple;
	}

	private void ReadStyleAttribute(global::System.Xml.XmlReader A_0, global::WelriTec.Interface.IDocumentObject A_1)
	{
		// The cast yields null when A_1 is not a TextBox, and that null is passed on to both
		// helpers below.
		global::WelriTec.Fields.TextBox textBox = A_1 as global::WelriTec.Fields.TextBox;
		string attribute = A_0.GetAttribute(BookmarkStart.b("", 16));
		if (attribute == null)
		{
			return;
		}
		// Trim only removes whitespace around the whole string; each pair is handed to
		// SplitColonPair as it stands.
		attribute = attribute.Trim();
		string[] array = attribute.Split(new char[] { ';' });
		for (int num = 0; num < array.Length; num++)
		{
			string[] array2 = SplitColonPair(array[num]);
			// Entries that SplitColonPair cannot turn into a name and value give null and are
			// skipped, which covers the empty entry after a trailing ';'.
			if (array2 != null)
			{
				ApplyTextBoxAttribute(textBox, array2[0], array2[1]);
			}
		}
		// Runs after the style pairs, so values set here replace any the style string set for the
		// same properties.
		ReadShapeProperties(A_0, textBox);
	}

	/// <summary>
	/// Each attribute is applied only when present and non-empty; an absent one keeps the current
	/// Format value.
	/// </summary>
	private void ReadShapeProperties(global::System.Xml.XmlReader A_0, global::WelriTec.Fields.TextBox A_1)
	{
		int key = 7;
		string attribute = A_0.GetAttribute(BookmarkStart.b("", key));
		if (!string.IsNullOrEmpty(attribute))
		{
			A_1.Format.ShapeTypeId = ParseInt(attribute);
		}
		attribute = A_0.GetAttribute(BookmarkStart.b("", key));
		if (!string.IsNullOrEmpty(attribute))
		{
			A_1.Format.LineColor = ParseColor(attribute);
		}
		attribute = A_0.GetAttribute(BookmarkStart.b("", key));
		if (!string.IsNullOrEmpty(attribute))
		{
			A_1.Format.LineWidth = ParseLineWidth(attribute);
		}
		attribute = A_0.GetAttribute(BookmarkStart.b("", key));
		// When the fill attribute has this particular value, the fill colour is cleared and the
		// fill-colour attribute below is not read.
		if (!string.IsNullOrEmpty(attribute) && attribute == BookmarkStart.b("", key))
		{
			A_1.Format.FillColor = Color.Empty;
		}
		else
		{
			attribute = A_0.GetAttribute(BookmarkStart.b("", key));
			if (!string.IsNullOrEmpty(attribute))
			{
				// A fill colour also switches the fill effects to a solid colour background.
				A_1.Format.FillEfects.Color = ParseColor(attribute);
				A_1.Format.FillEfects.Type = BackgroundType.Color;
			}
		}
		attribute = A_0.GetAttribute(BookmarkStart.b("", key));
		if (!string.IsNullOrEmpty(attribute))
		{
			WelriTec.Formatting.TextBoxFormat format = A_1.Format;
			// NoLine becomes true when the value is any one of three keywords and false for any
			// other non-empty value.
			format.NoLine = attribute == BookmarkStart.b("", key) || attribute == BookmarkStart.b("", key) || attribute == BookmarkStart.b("", key);
		}
		// These two attributes are read in a namespace whose URI comes from the namespaceUris
		// lookup.
		attribute = A_0.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
		if (!string.IsNullOrEmpty(attribute))
		{
			// The result is negated: any one of the three keywords disallows placement in a cell,
			// and any other value allows it.
			A_1.Format.IsAllowInCell = !(attribute == BookmarkStart.b("", key) || attribute == BookmarkStart.b("", key) || attribute == BookmarkStart.b("", key));
		}
		attribute = A_0.GetAttribute(BookmarkStart.b("", key));
		if (!string.IsNullOrEmpty(attribute))
		{
			A_1.Format.WrapPolygon = ParseRangePairs(attribute);
		}
		attribute = A_0.GetAttribute(BookmarkStart.b("", key));
		if (!string.IsNullOrEmpty(attribute))
		{
			A_1.Format.Adjustment = ParseIntList(attribute);
		}
		attribute = A_0.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
		if (!string.IsNullOrEmpty(attribute))
		{
			A_1.Format.AllowOverlap = !(attribute == BookmarkStart.b("", key) || attribute == BookmarkStart.b("", key) || attribute == BookmarkStart.b("", key));
		}
	}

	/// <summary>
	/// Parse line width string and get its value.
	/// </summary>
	private float ParseLineWidth(string A_0)
	{
		int key = 2;
		float num;
		// Each branch removes a unit suffix and converts the number to points; the first branch's
		// unit is already points, so it is returned as parsed.
		if (A_0.EndsWith(BookmarkStart.b("", key)))
		{
			A_0 = A_0.Replace(BookmarkStart.b("", key), string.Empty);
			return float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
		}
		if (A_0.EndsWith(BookmarkStart.b("", key)))
		{
			A_0 = A_0.Replace(BookmarkStart.b("", key), string.Empty);
			num = float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
			return (float)UnitConverter.adww().adwx((double)num, MeasureUnit2.Pixel, MeasureUnit2.Point);
		}
		if (A_0.EndsWith(BookmarkStart.b("", key)))
		{
			A_0 = A_0.Replace(BookmarkStart.b("", key), string.Empty);
			num = float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
			return (float)UnitConverter.adww().adwx((double)num, MeasureUnit2.Millimeter, MeasureUnit2.Point);
		}
		if (A_0.EndsWith(BookmarkStart.b("", key)))
		{
			A_0 = A_0.Replace(BookmarkStart.b("", key), string.Empty);
			num = float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
			return (float)UnitConverter.adww().adwx((double)num, MeasureUnit2.Inch, MeasureUnit2.Point);
		}
		if (A_0.EndsWith(BookmarkStart.b("", key)))
		{
			A_0 = A_0.Replace(BookmarkStart.b("", key), string.Empty);
			num = float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
			return (float)UnitConverter.adww().adwx((double)num, MeasureUnit2.Centimeter, MeasureUnit2.Point);
		}
		// A bare number is read as EMUs: 12700 EMUs make one point (914400 per inch divided by
		// 72), so 25400 gives 2.
		num = float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
		return num / 12700f;
	}

	/// <summary>
	/// Converts a length to twips, 20 per point, by changing it to points first. The int cast
	/// truncates toward zero, so 0.76 points gives 15.2 and then 15 twips.
	/// </summary>
	private int ParseTwips2(string A_0)
	{
		int key = 16;
		float num;
		if (A_0.EndsWith(BookmarkStart.b("", key)))
		{
			A_0 = A_0.Replace(BookmarkStart.b("", key), string.Empty);
			return (int)(float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture) * 20f);
		}
		if (A_0.EndsWith(BookmarkStart.b("", key)))
		{
			A_0 = A_0.Replace(BookmarkStart.b("", key), string.Empty);
			num = float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
			return (int)((float)UnitConverter.adww().adwx((double)num, MeasureUnit2.Pixel, MeasureUnit2.Point) * 20f);
		}
		if (A_0.EndsWith(BookmarkStart.b("", key)))
		{
			A_0 = A_0.Replace(BookmarkStart.b("", key), string.Empty);
			num = float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
			return (int)((float)UnitConverter.adww().adwx((double)num, MeasureUnit2.Millimeter, MeasureUnit2.Point) * 20f);
		}
		if (A_0.EndsWith(BookmarkStart.b("", key)))
		{
			A_0 = A_0.Replace(BookmarkStart.b("", key), string.Empty);
			num = float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
			return (int)((float)UnitConverter.adww().adwx((double)num, MeasureUnit2.Inch, MeasureUnit2.Point) * 20f);
		}
		if (A_0.EndsWith(BookmarkStart.b("", key)))
		{
			A_0 = A_0.Replace(BookmarkStart.b("", key), string.Empty);
			num = float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
			return (int)((float)UnitConverter.adww().adwx((double)num, MeasureUnit2.Centimeter, MeasureUnit2.Point) * 20f);
		}
		// A value with none of the tested suffixes is taken as twips already, with any fraction
		// truncated.
		return (int)float.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
	}
}
