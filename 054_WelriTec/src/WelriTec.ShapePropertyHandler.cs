/*
 * Reads shape settings from document input and stores them on a ShapeBase, mostly through
 * SetShapeAttribute with numeric keys and otherwise through Top, Left, size setters and ZOrder.
 * Each dispatcher maps a property name to a small index through a dictionary that is built on
 * first use and then kept in LookupTables for later calls; names that are not in the table are
 * skipped or ignored. ApplyNestedProperties splits a text into name/value items and passes each
 * one to ApplyShapeValue. ApplyBase64Property walks a fresh reader obtained from the context. The
 * two remaining helpers convert text into coordinate pairs or an integer attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System.Text.RegularExpressions;
using System.Web;

internal partial class ShapeAttributeMapper
{
	private static void ApplyShapeProperties(WelriTec.Fields.Shape.ShapeBase shape, DocumentReader reader)
	{
		// Attribute 1980 is set to true before the loop, so it stays true unless an index-6 entry
		// in the input later overwrites it with the reader's flag.
		shape.SetShapeAttribute(1980, true);
		// The loop runs until Read returns false; each pass either applies one recognised entry or
		// skips it.
		while (reader.Read())
		{
			string name = reader.GetName();
			int index;
			// Entries without a name are skipped so the reader moves past them instead of stopping
			// the loop.
			if (name == null)
			{
				reader.Skip();
				continue;
			}
			// The lookup table is built only when the cached reference is still null, so later
			// calls reuse the same dictionary.
			if (LookupTables.ShapePropertyIndex == null)
			{
				Dictionary<string, int> map = new Dictionary<string, int>(13);
				map.Add(WelriTec.BookmarkStart.DecodeText("", 1), 0);
				map.Add(WelriTec.BookmarkStart.DecodeText("", 1), 1);
				map.Add(WelriTec.BookmarkStart.DecodeText("", 1), 2);
				map.Add(WelriTec.BookmarkStart.DecodeText("", 1), 3);
				map.Add(WelriTec.BookmarkStart.DecodeText("", 1), 4);
				map.Add(WelriTec.BookmarkStart.DecodeText("", 1), 5);
				map.Add(WelriTec.BookmarkStart.DecodeText("", 1), 6);
				map.Add(WelriTec.BookmarkStart.DecodeText("", 1), 7);
				map.Add(WelriTec.BookmarkStart.DecodeText("", 1), 8);
				map.Add(WelriTec.BookmarkStart.DecodeText("", 1), 9);
				map.Add(WelriTec.BookmarkStart.DecodeText("", 1), 10);
				map.Add(WelriTec.BookmarkStart.DecodeText("", 1), 11);
				map.Add(WelriTec.BookmarkStart.DecodeText("", 1), 12);
				LookupTables.ShapePropertyIndex = map;
			}
			// Names missing from the table are skipped rather than rejected, so unknown input does
			// not end processing.
			if (!LookupTables.ShapePropertyIndex.TryGetValue(name, out index))
			{
				reader.Skip();
				continue;
			}
			switch (index)
			{
				case 0:
					shape.SetShapeAttribute(1927, reader.GetValue());
					break;
				case 1:
					shape.SetShapeAttribute(1981, reader.ReadShadowFlag());
					break;
				// Index 2 is recognised but writes no attribute.
				case 2:
					break;
				case 3:
					shape.SetShapeAttribute(1921, reader.GetValue());
					break;
				case 4:
					shape.SetShapeAttribute(1983, reader.ReadShadowFlag());
					break;
				case 5:
					shape.SetShapeAttribute(1922, reader.GetValue());
					break;
				case 6:
					shape.SetShapeAttribute(1980, reader.ReadShadowFlag());
					break;
				case 7:
					shape.SetShapeAttribute(1926, reader.GetValue());
					break;
				case 8:
					shape.SetShapeAttribute(1982, reader.ReadShadowFlag());
					break;
				case 9:
					shape.SetShapeAttribute(1928, reader.GetValue());
					break;
				case 10:
					shape.SetShapeAttribute(1923, reader.GetValue());
					break;
				case 11:
					shape.SetShapeAttribute(1924, reader.GetValue());
					break;
				case 12:
					shape.SetShapeAttribute(1925, reader.GetValue());
					break;
				default:
					reader.Skip();
					break;
			}
		}
	}

	private static CoordinatePair[] ParseRegexPairs(string text)
	{
		// Each regex match becomes one numeric token, and consecutive tokens are paired as the two
		// coordinates.
		Regex regex = new Regex(WelriTec.BookmarkStart.DecodeText("", 18));
		MatchCollection matches = regex.Matches(text);
		string[] values = new string[matches.Count];
		for (int i = 0; i < matches.Count; i++)
		{
			values[i] = matches[i].Value;
		}
		// Integer division drops a trailing unpaired token. For example, 5 matches give 2 pairs
		// and the fifth value is ignored.
		CoordinatePair[] pairs = new CoordinatePair[values.Length / 2];
		for (int i = 0; i < values.Length / 2; i++)
		{
			pairs[i] = new CoordinatePair(BookmarkNameParser.ParseValue(values[2 * i]), BookmarkNameParser.ParseValue(values[2 * i + 1]));
		}
		// Zero or one match produces an empty array, and the caller receives null instead of an
		// empty array.
		if (pairs.Length != 0)
		{
			return pairs;
		}
		return null;
	}

	private static void ApplyIntegerProperty(WelriTec.Fields.Shape.ShapeBase shape, int key, string text)
	{
		int value = HtmlColorCodec.ParseTrailingNumber(text);
		// int.MinValue is the parser's no-number result, so on failure the attribute is left as it
		// was rather than being overwritten.
		if (value == int.MinValue)
		{
			return;
		}
		shape.SetShapeAttribute(key, value);
	}

	private static void ApplyNestedProperties(WelriTec.Fields.Shape.ShapeBase shape, string text, DocumentContext context, DocumentReader reader, bool applyPosition)
	{
		FilterItem[] items = ParseFilterList(text);
		// The shape is treated as inline unless the item list contains the one name/value pair
		// checked below.
		bool inline = true;
		for (int i = 0; i < items.Length; i++)
		{
			string name = items[i].GetName();
			string value = items[i].GetValue();
			if (name == WelriTec.BookmarkStart.DecodeText("", 14) && value == WelriTec.BookmarkStart.DecodeText("", 14))
			{
				inline = false;
			}
			// Items are applied in list order, so a name that appears twice ends with its later
			// value.
			ApplyShapeValue(shape, name, value, context, reader, applyPosition);
		}
		// The inline wrapping style is written only after every item has been applied.
		if (inline)
		{
			shape.SetShapeAttribute(4097, WelriTec.Documents.TextWrappingStyle.Inline);
		}
	}

	private static void ApplyShapeValue(WelriTec.Fields.Shape.ShapeBase shape, string name, string value, DocumentContext context, DocumentReader reader, bool applyPosition)
	{
		int index;
		// A null name can't be looked up, so the method returns before touching the table.
		if (name == null)
		{
			return;
		}
		if (LookupTables.ShapeValueIndex == null)
		{
			Dictionary<string, int> map = new Dictionary<string, int>(29);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 0);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 1);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 2);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 3);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 4);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 5);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 6);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 7);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 8);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 9);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 10);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 11);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 12);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 13);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 14);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 15);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 16);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 17);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 18);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 19);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 20);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 21);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 22);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 23);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 24);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 25);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 26);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 27);
			map.Add(WelriTec.BookmarkStart.DecodeText("", 17), 28);
			LookupTables.ShapeValueIndex = map;
		}
		// Unknown names are ignored silently. Indices 0 and 21 are in the table but have no case
		// below, so those names change nothing.
		if (!LookupTables.ShapeValueIndex.TryGetValue(name, out index))
		{
			return;
		}
		switch (index)
		{
			// Indices 1 and 3 set Top or Left only when applyPosition is true, while indices 2 and
			// 4 set them unconditionally.
			case 1:
				if (applyPosition)
				{
					shape.Top = ParseDouble(value, 0d);
				}
				break;
			case 2:
				shape.Top = ParseDouble(value, 0d);
				break;
			case 3:
				if (applyPosition)
				{
					shape.Left = ParseDouble(value, 0d);
				}
				break;
			case 4:
				shape.Left = ParseDouble(value, 0d);
				break;
			case 5:
				// Width and height pass 50.25 as ParseDouble's second argument, where the position
				// cases pass 0.
				shape.SetWidthValue(ParseDouble(value, 50.25));
				break;
			case 6:
				shape.SetHeightValue(ParseDouble(value, 50.25));
				break;
			case 7:
				shape.SetShapeAttribute(4, ParseInt(value));
				break;
			case 8:
				shape.SetShapeAttribute(4096, EnumFormatter.ParseWrapType(value));
				break;
			case 9:
				ApplyToggleByValue(shape, 958, WelriTec.BookmarkStart.DecodeText("", 17), WelriTec.BookmarkStart.DecodeText("", 17), value);
				break;
			case 10:
				// A negative z-order, such as -5, also sets attribute 954 and forces the Behind
				// wrapping style. Any z-order is then stored, and the shape is registered with the
				// context.
				int zOrder = ValueConverter2.ParseIntegerStrict(value);
				if (zOrder < 0)
				{
					shape.SetShapeAttribute(954, true);
					shape.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Behind;
				}
				shape.ZOrder = zOrder;
				context.RegisterShape(shape);
				break;
			case 11:
				SetBooleanAttribute(shape, 953, value);
				break;
			case 12:
				ApplyEntry(shape, 900, value);
				break;
			case 13:
				ApplyEntry(shape, 901, value);
				break;
			case 14:
				ApplyEntry(shape, 902, value);
				break;
			case 15:
				ApplyEntry(shape, 903, value);
				break;
			case 16:
				shape.SetShapeAttribute(911, ColorFormatter.ParseHorizontalPosition(value));
				break;
			case 17:
				shape.SetShapeAttribute(912, ColorFormatter.ParseHorizontalRelation(value));
				break;
			case 18:
				shape.SetShapeAttribute(913, ColorFormatter.ParseVerticalPosition(value));
				break;
			case 19:
				shape.SetShapeAttribute(914, ColorFormatter.ParseVerticalRelation(value, WelriTec.RelativeVerticalPosition.Paragraph));
				break;
			case 20:
				shape.SetShapeAttribute(133, EnumFormatter.ParseAnchor(value));
				break;
			case 22:
				shape.SetShapeAttribute(135, EnumFormatter.ParseTextDirection(value));
				break;
			case 23:
				shape.SetShapeAttribute(1986, ValueConverter2.ParseSingleOrZero(value));
				break;
			case 24:
				shape.SetShapeAttribute(1987, ValueConverter2.ParseSingleOrZero(value));
				break;
			case 25:
				shape.SetShapeAttribute(1984, ValueConverter2.ParseSingleOrZero(value));
				break;
			case 26:
				shape.SetShapeAttribute(1985, ValueConverter2.ParseSingleOrZero(value));
				break;
			case 27:
				shape.SetShapeAttribute(1988, ColorFormatter.ParseWidthRelation(value));
				break;
			case 28:
				shape.SetShapeAttribute(1989, ColorFormatter.ParseHeightRelation(value));
				break;
		}
	}

	private static void ApplyBase64Property(WelriTec.Fields.Shape.ShapeBase shape, DocumentContext context)
	{
		// The reader comes from the context, not from a caller, so this walks its own input from
		// the start.
		DocumentReader reader = context.CreateReader();
		while (reader.Read())
		{
			// The value is read before the name is checked, so it is fetched even for entries that
			// are then skipped.
			string value = reader.GetValue();
			string name = reader.GetName();
			if (name == null)
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.DecodeText("", 8))
			{
				// Convert.FromBase64String throws FormatException on malformed input, and nothing
				// here catches it.
				shape.SetShapeAttribute(1792, Convert.FromBase64String(value));
			}
			else if (name == WelriTec.BookmarkStart.DecodeText("", 8))
			{
				shape.SetShapeAttribute(1855, value == WelriTec.BookmarkStart.DecodeText("", 8));
			}
		}
	}
}
