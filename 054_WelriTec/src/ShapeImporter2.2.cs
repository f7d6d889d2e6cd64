/*
 * Copies shape markup onto a ShapeBase by mapping attribute names and style entries to numbered
 * shape attributes, position and size. WriteShapeProperties reads attributes from an
 * AttributeReader. WriteShapeChildren splits a style string into entries and passes each name and
 * value to WriteShapeProperty, which registers the shape with the IDocumentHost when a z-order
 * entry arrives. WriteShapeData reads attributes from the host's document state instead of a given
 * reader. The two name-to-index tables in LookupTables are built on first use and then shared by
 * every later call.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal partial class ShapeImporter2
{
	private static void WriteShapeProperties(WelriTec.Fields.Shape.ShapeBase shape, AttributeReader reader)
	{
		int stringKey = 15;
		// Attribute 1980 starts as true and stays true unless a matching attribute reads false
		// through index 6.
		shape.SetShapeAttr(1980, true);
		while (reader.MoveToNextAttribute())
		{
			string name = reader.GetLocalName();
			// Attributes without a local name are skipped so the reader still moves forward.
			if (name == null)
			{
				reader.Skip();
				continue;
			}
			// The table is built only while the shared field is null; later calls reuse the stored
			// dictionary.
			if (LookupTables.PropertyKeyMap == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
				dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 0);
				dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 1);
				dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 2);
				dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 3);
				dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 4);
				dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 5);
				dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 6);
				dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 7);
				dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 8);
				dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 9);
				dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 10);
				dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 11);
				dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 12);
				LookupTables.PropertyKeyMap = dictionary;
			}
			int index;
			// Names that are not in the table are skipped instead of raising an error.
			if (!LookupTables.PropertyKeyMap.TryGetValue(name, out index))
			{
				reader.Skip();
				continue;
			}
			// Each table index selects one shape attribute id. Text-valued entries go through
			// ReadString and flag entries through ReadBool.
			switch (index)
			{
			case 0:
				shape.SetShapeAttr(1927, reader.ReadString());
				break;
			case 1:
				shape.SetShapeAttr(1981, reader.ReadBool());
				break;
			case 2:
				break;
			case 3:
				shape.SetShapeAttr(1921, reader.ReadString());
				break;
			case 4:
				shape.SetShapeAttr(1983, reader.ReadBool());
				break;
			case 5:
				shape.SetShapeAttr(1922, reader.ReadString());
				break;
			case 6:
				shape.SetShapeAttr(1980, reader.ReadBool());
				break;
			case 7:
				shape.SetShapeAttr(1926, reader.ReadString());
				break;
			case 8:
				shape.SetShapeAttr(1982, reader.ReadBool());
				break;
			case 9:
				shape.SetShapeAttr(1928, reader.ReadString());
				break;
			case 10:
				shape.SetShapeAttr(1923, reader.ReadString());
				break;
			case 11:
				shape.SetShapeAttr(1924, reader.ReadString());
				break;
			case 12:
				shape.SetShapeAttr(1925, reader.ReadString());
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// Pairs up the regex matches in order and runs each token through PathParser.ParseToken.
	/// </summary>
	private static AttributePair[] ParseKeyValuePairs(string text)
	{
		int num = 11;
		Regex regex = new Regex(WelriTec.BookmarkStart.b("", num));
		MatchCollection matchCollection = regex.Matches(text);
		string[] array = new string[matchCollection.Count];
		for (int i = 0; i < matchCollection.Count; i++)
		{
			array[i] = matchCollection[i].Value;
		}
		// Matches are paired in order: 0 with 1, then 2 with 3. With an odd count such as 5
		// matches, integer division gives 2 pairs and the last match is dropped.
		AttributePair[] result = new AttributePair[array.Length / 2];
		for (int i = 0; i < array.Length / 2; i++)
		{
			result[i] = new AttributePair(PathParser.ParseToken(array[2 * i]), PathParser.ParseToken(array[2 * i + 1]));
		}
		// When there are fewer than two matches, the method returns null rather than an empty
		// array.
		if (result.Length == 0)
		{
			return null;
		}
		return result;
	}

	/// <summary>
	/// Stores the parsed number as an attribute, treating int.MinValue from ParseInt as the failure
	/// marker.
	/// </summary>
	private static void SetIntAttribute(WelriTec.Fields.Shape.ShapeBase shape, int attribute, string value)
	{
		int num = ByteReader2.ParseInt(value);
		// When the text does not parse, the existing attribute value is left unchanged.
		if (num != int.MinValue)
		{
			shape.SetShapeAttr(attribute, num);
		}
	}

	/// <summary>
	/// Applies each style entry in list order, then decides the wrapping style.
	/// </summary>
	private static void WriteShapeChildren(WelriTec.Fields.Shape.ShapeBase shape, string style, IDocumentHost host, AttributeReader reader, bool allowPosition)
	{
		int stringKey = 4;
		NameValue[] options = ParseItemList(style);
		// The shape counts as inline unless one specific name/value pair appears among the
		// entries.
		bool isInline = true;
		for (int i = 0; i < options.Length; i++)
		{
			string name = options[i].GetName();
			string value = options[i].GetValue();
			if (name == WelriTec.BookmarkStart.b("", stringKey) && value == WelriTec.BookmarkStart.b("", stringKey))
			{
				isInline = false;
			}
			WriteShapeProperty(shape, name, value, host, reader, allowPosition);
		}
		// This runs after all entries have been applied, so attribute 4097 is set to Inline last,
		// following whatever the entries wrote.
		if (isInline)
		{
			shape.SetShapeAttr(4097, WelriTec.Documents.TextWrappingStyle.Inline);
		}
	}

	/// <summary>
	/// Applies one named style value to the shape; null names and unknown names return without
	/// changes.
	/// </summary>
	private static void WriteShapeProperty(WelriTec.Fields.Shape.ShapeBase shape, string name, string value, IDocumentHost host, AttributeReader reader, bool allowPosition)
	{
		int stringKey = 14;
		if (name == null)
		{
			return;
		}
		if (LookupTables.AttributeKeyMap == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(29);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 0);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 1);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 2);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 3);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 4);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 5);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 6);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 7);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 8);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 9);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 10);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 11);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 12);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 13);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 14);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 15);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 16);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 17);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 18);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 19);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 20);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 21);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 22);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 23);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 24);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 25);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 26);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 27);
			dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 28);
			LookupTables.AttributeKeyMap = dictionary;
		}
		int index;
		if (!LookupTables.AttributeKeyMap.TryGetValue(name, out index))
		{
			return;
		}
		// Indexes 1 and 3 set Top and Left only when allowPosition is true, while indexes 2 and 4
		// always set them.
		switch (index)
		{
		case 0:
			break;
		case 1:
			if (allowPosition)
			{
				shape.Top = ParseLength(value, 0.0);
			}
			break;
		case 2:
			shape.Top = ParseLength(value, 0.0);
			break;
		case 3:
			if (allowPosition)
			{
				shape.Left = ParseLength(value, 0.0);
			}
			break;
		case 4:
			shape.Left = ParseLength(value, 0.0);
			break;
		case 5:
			// Width and height pass 50.25 as the second ParseLength argument, while positions pass
			// 0.0.
			shape.SetWidthValue(ParseLength(value, 50.25));
			break;
		case 6:
			shape.SetHeightValue(ParseLength(value, 50.25));
			break;
		case 7:
			shape.SetShapeAttr(4, ParseRotation(value));
			break;
		case 8:
			shape.SetShapeAttr(4096, ShapeEnumConverter.ParseFlipOrientation(value));
			break;
		case 9:
			SetFlagAttribute(shape, 958, WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), value);
			break;
		case 10:
		{
			// A negative z-order sets attribute 954 and the Behind wrap style. For example, -5
			// gives Behind with ZOrder -5, while 3 only sets ZOrder. Either way the value is
			// stored and the shape is registered with the host.
			int zOrder = ValueConverter.ParseInteger(value);
			if (zOrder < 0)
			{
				shape.SetShapeAttr(954, true);
				shape.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Behind;
			}
			shape.ZOrder = zOrder;
			// Registration happens each time this entry is seen, so a style list with two z-order
			// entries registers the shape twice.
			host.RegisterShape(shape);
			break;
		}
		case 11:
			SetColorAttribute(shape, 953, value);
			break;
		case 12:
			SetLengthAttribute(shape, 900, value);
			break;
		case 13:
			SetLengthAttribute(shape, 901, value);
			break;
		case 14:
			SetLengthAttribute(shape, 902, value);
			break;
		case 15:
			SetLengthAttribute(shape, 903, value);
			break;
		case 16:
			shape.SetShapeAttr(911, EnumStringMaps.ShapeHorizontalAlignmentFromName(value));
			break;
		case 17:
			shape.SetShapeAttr(912, EmptyMarker.ParseRelativeHorizontalPosition(value));
			break;
		case 18:
			shape.SetShapeAttr(913, EnumStringMaps.ShapeVerticalAlignmentFromName(value));
			break;
		case 19:
			// The vertical relative position is parsed with Paragraph as its fallback value.
			shape.SetShapeAttr(914, EmptyMarker.ParseRelativeVerticalPositionWithDefault(value, WelriTec.Fields.Shape.RelativeVerticalPosition.Paragraph));
			break;
		case 20:
			shape.SetShapeAttr(133, ShapeEnumConverter.ParseTextBoxWrapMode(value));
			break;
		case 21:
			break;
		case 22:
			shape.SetShapeAttr(135, ShapeEnumConverter.ParseTextBoxAnchor(value));
			break;
		case 23:
			shape.SetShapeAttr(1986, ValueConverter.ParsePercent(value));
			break;
		case 24:
			shape.SetShapeAttr(1987, ValueConverter.ParsePercent(value));
			break;
		case 25:
			shape.SetShapeAttr(1984, ValueConverter.ParsePercent(value));
			break;
		case 26:
			shape.SetShapeAttr(1985, ValueConverter.ParsePercent(value));
			break;
		case 27:
			shape.SetShapeAttr(1988, EmptyMarker.ParseRelativeWidth(value));
			break;
		case 28:
			shape.SetShapeAttr(1989, EmptyMarker.ParseRelativeHeight(value));
			break;
		}
	}

	/// <summary>
	/// Reads attributes from the host's document state, reading each value before its name.
	/// </summary>
	private static void WriteShapeData(WelriTec.Fields.Shape.ShapeBase shape, IDocumentHost host)
	{
		int stringKey = 9;
		// The reader comes from the host instead of a parameter, so this method depends on the
		// host's current state.
		AttributeReader reader = host.GetDocumentState();
		while (reader.MoveToNextAttribute())
		{
			string value = reader.ReadString();
			string name = reader.GetLocalName();
			if (name == null)
			{
				// Nameless attributes are passed over, since the value has already been read.
				continue;
			}
			if (name == WelriTec.BookmarkStart.b("", stringKey))
			{
				// Convert.FromBase64String throws FormatException on text that is not valid
				// Base64, which ends the whole loop.
				shape.SetShapeAttr(1792, Convert.FromBase64String(value));
			}
			else if (name == WelriTec.BookmarkStart.b("", stringKey))
			{
				// The flag is true only when the value equals the expected text exactly, as an
				// ordinal and case-sensitive comparison.
				shape.SetShapeAttr(1855, value == WelriTec.BookmarkStart.b("", stringKey));
			}
		}
	}
}
