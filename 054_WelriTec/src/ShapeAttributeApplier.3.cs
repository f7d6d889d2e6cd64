using System;
using System.Collections.Generic;

internal partial class ShapeAttributeApplier
{
	/// <summary>
	/// Sets attribute 1980 to true, then walks the reader's attributes in order. Each non-null name
	/// is looked up in the shared ShapeAttributeKeys table, and the switch writes the matching
	/// attribute id, either from the raw string value or from the reader's bool value. Every
	/// matched case uses continue, so only null or unmatched names reach SkipAttribute at the
	/// bottom of the loop.
	/// </summary>
	private static void WriteShapeAttributes(WelriTec.Fields.Shape.ShapeBase shape, ShapeAttributeReader reader)
	{
		int stringKey = 16;
		// Written before the loop so attribute 1980 is true unless an attribute with index 6 later
		// replaces it with the value the reader returns.
		shape.SetShapeAttr(1980, true);
		while (reader.ReadNextAttribute())
		{
			string name = reader.GetAttributeName();
			if (name != null)
			{
				// The table is built on the first call and kept in LookupTables, so later calls
				// only do the lookup. Capacity 13 covers indices 0 through 12, one per case below.
				if (LookupTables.ShapeAttributeKeys == null)
				{
					System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(13);
					dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 0);
					dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 1);
					dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 2);
					dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 3);
					dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 4);
					dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 5);
					dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 6);
					dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 7);
					dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 8);
					dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 9);
					dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 10);
					dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 11);
					dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 12);
					LookupTables.ShapeAttributeKeys = dictionary;
				}
				int index;
				if (LookupTables.ShapeAttributeKeys.TryGetValue(name, out index))
				{
					switch (index)
					{
					case 0:
						shape.SetShapeAttr(1927, reader.GetAttributeValue());
						continue;
					case 1:
						shape.SetShapeAttr(1981, reader.GetBoolValue());
						continue;
					// Index 2 is recognized but writes nothing. Because it continues, it also
					// bypasses SkipAttribute.
					case 2:
						continue;
					case 3:
						shape.SetShapeAttr(1921, reader.GetAttributeValue());
						continue;
					case 4:
						shape.SetShapeAttr(1983, reader.GetBoolValue());
						continue;
					case 5:
						shape.SetShapeAttr(1922, reader.GetAttributeValue());
						continue;
					case 6:
						shape.SetShapeAttr(1980, reader.GetBoolValue());
						continue;
					case 7:
						shape.SetShapeAttr(1926, reader.GetAttributeValue());
						continue;
					case 8:
						shape.SetShapeAttr(1982, reader.GetBoolValue());
						continue;
					case 9:
						shape.SetShapeAttr(1928, reader.GetAttributeValue());
						continue;
					case 10:
						shape.SetShapeAttr(1923, reader.GetAttributeValue());
						continue;
					case 11:
						shape.SetShapeAttr(1924, reader.GetAttributeValue());
						continue;
					case 12:
						shape.SetShapeAttr(1925, reader.GetAttributeValue());
						continue;
					}
				}
			}
			// Reached only for a null name or a name absent from the table.
			reader.SkipAttribute();
		}
	}

	/// <summary>
	/// Collects every regex match as a string and pairs neighbours into points, with even matches
	/// as the first argument and odd matches as the second. The integer division drops an unpaired
	/// last match. For example, five matches give two points from matches 0–3, and match 4 is
	/// ignored. Fewer than two matches give null rather than an empty array.
	/// </summary>
	private static PointValue[] ParseKeyValuePairs(string text)
	{
		System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(WelriTec.Collections.ColumnCollection.GetString("", 2));
		System.Text.RegularExpressions.MatchCollection matchCollection = regex.Matches(text);
		string[] parts = new string[matchCollection.Count];
		for (int i = 0; i < matchCollection.Count; i++)
		{
			parts[i] = matchCollection[i].Value;
		}
		PointValue[] points = new PointValue[parts.Length / 2];
		for (int i = 0; i < parts.Length / 2; i++)
		{
			points[i] = new PointValue(PathDataParser.ParseValue(parts[2 * i]), PathDataParser.ParseValue(parts[2 * i + 1]));
		}
		// Callers get null, not a zero-length array, when no pair was found.
		if (points.Length != 0)
		{
			return points;
		}
		return null;
	}

	/// <summary>
	/// Writes the attribute only when ParseTrailingNumber returns something other than
	/// int.MinValue. Otherwise the shape keeps its current value for that id.
	/// </summary>
	private static void WriteParsedInt(WelriTec.Fields.Shape.ShapeBase shape, int attributeId, string text)
	{
		int value = HexConverter.ParseTrailingNumber(text);
		if (value != int.MinValue)
		{
			shape.SetShapeAttr(attributeId, value);
		}
	}

	/// <summary>
	/// Splits the style string into name/value entries and applies each in order through
	/// ApplyNamedShapeProperty, so for plain setters a repeated name ends with the later value.
	/// Attribute 4097 is set to Inline after all entries unless one entry matches the name/value
	/// pair tested below.
	/// </summary>
	private static void ApplyShapeProperties(WelriTec.Fields.Shape.ShapeBase shape, string style, ConversionContext context, ShapeAttributeReader reader, bool isAnchored)
	{
		EntryItem[] items = ParseItemList(style);
		// Cleared only by an entry whose name and value both equal the compared strings. It is
		// never set back to true by a later entry.
		bool setInline = true;
		for (int i = 0; i < items.Length; i++)
		{
			string name = items[i].GetName();
			string value = items[i].GetValue();
			if (name == WelriTec.Collections.ColumnCollection.GetString("", 2) && value == WelriTec.Collections.ColumnCollection.GetString("", 2))
			{
				setInline = false;
			}
			ApplyNamedShapeProperty(shape, name, value, context, reader, isAnchored);
		}
		if (setInline)
		{
			shape.SetShapeAttr(4097, WelriTec.Documents.TextWrappingStyle.Inline);
		}
	}

	/// <summary>
	/// Ignores null names and names missing from the ShapePropertyKeys table, which is built once
	/// with 29 entries for indices 0–28. Each index maps to one case below, which writes a
	/// position, a size, a property or an attribute id.
	/// </summary>
	private static void ApplyNamedShapeProperty(WelriTec.Fields.Shape.ShapeBase shape, string name, string value, ConversionContext context, ShapeAttributeReader reader, bool isAnchored)
	{
		int stringKey = 3;
		if (name == null)
		{
			return;
		}
		if (LookupTables.ShapePropertyKeys == null)
		{
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(29);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 0);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 1);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 2);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 3);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 4);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 5);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 6);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 7);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 8);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 9);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 10);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 11);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 12);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 13);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 14);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 15);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 16);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 17);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 18);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 19);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 20);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 21);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 22);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 23);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 24);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 25);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 26);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 27);
			dictionary.Add(WelriTec.Collections.ColumnCollection.GetString("", stringKey), 28);
			LookupTables.ShapePropertyKeys = dictionary;
		}
		int index;
		if (!LookupTables.ShapePropertyKeys.TryGetValue(name, out index))
		{
			return;
		}
		switch (index)
		{
		case 0:
			return;
		case 1:
			// Indices 1 and 3 only apply to anchored shapes, while 2 and 4 write Top and Left
			// regardless. When both kinds appear, the later entry's value is kept.
			if (!isAnchored)
			{
				return;
			}
			shape.Top = ParseDoubleOrDefault(value, 0.0);
			return;
		case 2:
			shape.Top = ParseDoubleOrDefault(value, 0.0);
			return;
		case 3:
			if (!isAnchored)
			{
				return;
			}
			shape.Left = ParseDoubleOrDefault(value, 0.0);
			return;
		case 4:
			shape.Left = ParseDoubleOrDefault(value, 0.0);
			return;
		case 5:
			// Width and height pass 50.25 as the second argument to ParseDoubleOrDefault, where
			// the position cases pass 0.0.
			shape.SetWidth(ParseDoubleOrDefault(value, 50.25));
			return;
		case 6:
			shape.SetHeight(ParseDoubleOrDefault(value, 50.25));
			return;
		case 7:
			shape.SetShapeAttr(4, ParseIntOrDefault(value));
			return;
		case 8:
			shape.SetShapeAttr(4096, ValueConverter.ConvertToMode(value));
			return;
		case 9:
			ApplyFlagByMatch(shape, 958, WelriTec.Collections.ColumnCollection.GetString("", stringKey), WelriTec.Collections.ColumnCollection.GetString("", stringKey), value);
			return;
		case 10:
		{
			// A negative z-order sets attribute 954 to true and puts the shape behind text. For
			// example, "-5" gives attribute 954 true, Behind wrapping and ZOrder -5. Zero or
			// positive values only store ZOrder. The shape is registered with the context in every
			// case.
			int zOrder = NumberParser.ParseInt(value);
			if (zOrder < 0)
			{
				shape.SetShapeAttr(954, true);
				shape.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Behind;
			}
			shape.ZOrder = zOrder;
			// Runs for each z-order entry, so a style naming it twice registers the same shape
			// twice.
			context.RegisterShape(shape);
			return;
		}
		case 11:
			ApplyBoolFlag(shape, 953, value);
			return;
		case 12:
			// Indices 12 through 15 write ids 900 through 903 in the same order, all through
			// SetPropertyFromString.
			SetPropertyFromString(shape, 900, value);
			return;
		case 13:
			SetPropertyFromString(shape, 901, value);
			return;
		case 14:
			SetPropertyFromString(shape, 902, value);
			return;
		case 15:
			SetPropertyFromString(shape, 903, value);
			return;
		case 16:
			// Indices 16 through 19 map to ids 911 through 914, each parsed by its own
			// ScreenSizeConverter method.
			shape.SetShapeAttr(911, ScreenSizeConverter.ParseHorizontalAlignment(value));
			return;
		case 17:
			shape.SetShapeAttr(912, ScreenSizeConverter.ParseHorizontalPosition(value));
			return;
		case 18:
			shape.SetShapeAttr(913, ScreenSizeConverter.ParseVerticalAlignment(value));
			return;
		case 19:
			// Paragraph is passed to ParseVerticalPosition as an extra argument here. The other
			// three calls take only the value.
			shape.SetShapeAttr(914, ScreenSizeConverter.ParseVerticalPosition(value, WelriTec.RelativeVerticalPosition.Paragraph));
			return;
		case 20:
			shape.SetShapeAttr(133, ValueConverter.ConvertToMeasure(value));
			return;
		// Index 21 is recognized and ignored, as index 0 is, so it never reaches any setter.
		case 21:
			return;
		case 22:
			shape.SetShapeAttr(135, ValueConverter.ConvertToState(value));
			return;
		case 23:
			// Indices 23 to 26 all use NumberParser.ParseValue but target ids 1986, 1987, 1984 and
			// 1985 in that order.
			shape.SetShapeAttr(1986, NumberParser.ParseValue(value));
			return;
		case 24:
			shape.SetShapeAttr(1987, NumberParser.ParseValue(value));
			return;
		case 25:
			shape.SetShapeAttr(1984, NumberParser.ParseValue(value));
			return;
		case 26:
			shape.SetShapeAttr(1985, NumberParser.ParseValue(value));
			return;
		case 27:
			shape.SetShapeAttr(1988, ScreenSizeConverter.ParseAnchorValue(value));
			return;
		case 28:
			shape.SetShapeAttr(1989, ScreenSizeConverter.ParseLayoutValue(value));
			return;
		}
	}

	/// <summary>
	/// Reads attributes from the context's reader rather than a passed-in reader. An attribute
	/// whose name matches has its value base64-decoded, and the bytes are stored under id 1792.
	/// Null names are passed over with continue, and other names write nothing.
	/// </summary>
	private static void WriteEmbeddedImage(WelriTec.Fields.Shape.ShapeBase shape, ConversionContext context)
	{
		ShapeAttributeReader reader = context.GetAttributeReader();
		while (reader.ReadNextAttribute())
		{
			// The value is read before the name for every attribute, including those whose name
			// turns out to be null.
			string value = reader.GetAttributeValue();
			string name = reader.GetAttributeName();
			if (name == null)
			{
				continue;
			}
			if (name == WelriTec.Collections.ColumnCollection.GetString("", 9))
			{
				// Convert.FromBase64String throws FormatException for text that is not valid
				// base64. That exception leaves the loop, and attributes written on earlier
				// iterations stay set.
				shape.SetShapeAttr(1792, System.Convert.FromBase64String(value));
			}
			else if (name == WelriTec.Collections.ColumnCollection.GetString("", 9))
			{
				shape.SetShapeAttr(1855, value == WelriTec.Collections.ColumnCollection.GetString("", 9));
			}
		}
	}
}
