/*
 * Translates one named shape option at a time, given as a tag string and its text value, into
 * settings on the formatter's current shape. ApplyShapeOption looks the tag up in a shared
 * tag-to-index table that is built on first use, and a switch on that index picks how the value is
 * parsed and where it lands. Most branches write through shape.__n5feceb66ffc86f38d952786c with a
 * numeric key. Others set shape properties directly, set the fill, or set pending fields on the
 * formatter. ParsePointList turns a semicolon-separated list into AttributePair arrays for the two
 * point-list options.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields.Shapes;
using WelriTec.Interface;


#pragma warning disable 1591
internal partial class ListFormatter : IDisposable
{
	/// <summary>
	/// Null or unknown tags are ignored without error. A value that does not parse as its branch
	/// expects throws from int.Parse, uint.Parse, long.Parse or double.Parse, and nothing is
	/// written for that tag. Some options depend on earlier ones: cases 24 and 25 subtract the
	/// current coordinate origin, so the origin tags must be applied first.
	/// </summary>
	private void ApplyShapeOption(string tag, string v)
	{
		if (tag == null)
		{
			return;
		}
		// The table lives on LookupTables and is shared by every call, so it is filled only once.
		// Its capacity of 92 matches the indices 0 to 91 added below. Keys must be distinct, since
		// Dictionary.Add throws ArgumentException on a repeated key.
		if (LookupTables.ShapePropertyIndex == null)
		{
			Dictionary<string, int> dictionary2 = new Dictionary<string, int>(92);
			dictionary2.Add(BookmarkStart.b("", 19), 0);
			dictionary2.Add(BookmarkStart.b("", 19), 1);
			dictionary2.Add(BookmarkStart.b("", 19), 2);
			dictionary2.Add(BookmarkStart.b("", 19), 3);
			dictionary2.Add(BookmarkStart.b("", 19), 4);
			dictionary2.Add(BookmarkStart.b("", 19), 5);
			dictionary2.Add(BookmarkStart.b("", 19), 6);
			dictionary2.Add(BookmarkStart.b("", 19), 7);
			dictionary2.Add(BookmarkStart.b("", 19), 8);
			dictionary2.Add(BookmarkStart.b("", 19), 9);
			dictionary2.Add(BookmarkStart.b("", 19), 10);
			dictionary2.Add(BookmarkStart.b("", 19), 11);
			dictionary2.Add(BookmarkStart.b("", 19), 12);
			dictionary2.Add(BookmarkStart.b("", 19), 13);
			dictionary2.Add(BookmarkStart.b("", 19), 14);
			dictionary2.Add(BookmarkStart.b("", 19), 15);
			dictionary2.Add(BookmarkStart.b("", 19), 16);
			dictionary2.Add(BookmarkStart.b("", 19), 17);
			dictionary2.Add(BookmarkStart.b("", 19), 18);
			dictionary2.Add(BookmarkStart.b("", 19), 19);
			dictionary2.Add(BookmarkStart.b("", 19), 20);
			dictionary2.Add(BookmarkStart.b("", 19), 21);
			dictionary2.Add(BookmarkStart.b("", 19), 22);
			dictionary2.Add(BookmarkStart.b("", 19), 23);
			dictionary2.Add(BookmarkStart.b("", 19), 24);
			dictionary2.Add(BookmarkStart.b("", 19), 25);
			dictionary2.Add(BookmarkStart.b("", 19), 26);
			dictionary2.Add(BookmarkStart.b("", 19), 27);
			dictionary2.Add(BookmarkStart.b("", 19), 28);
			dictionary2.Add(BookmarkStart.b("", 19), 29);
			dictionary2.Add(BookmarkStart.b("", 19), 30);
			dictionary2.Add(BookmarkStart.b("", 19), 31);
			dictionary2.Add(BookmarkStart.b("", 19), 32);
			dictionary2.Add(BookmarkStart.b("", 19), 33);
			dictionary2.Add(BookmarkStart.b("", 19), 34);
			dictionary2.Add(BookmarkStart.b("", 19), 35);
			dictionary2.Add(BookmarkStart.b("", 19), 36);
			dictionary2.Add(BookmarkStart.b("", 19), 37);
			dictionary2.Add(BookmarkStart.b("", 19), 38);
			dictionary2.Add(BookmarkStart.b("", 19), 39);
			dictionary2.Add(BookmarkStart.b("", 19), 40);
			dictionary2.Add(BookmarkStart.b("", 19), 41);
			dictionary2.Add(BookmarkStart.b("", 19), 42);
			dictionary2.Add(BookmarkStart.b("", 19), 43);
			dictionary2.Add(BookmarkStart.b("", 19), 44);
			dictionary2.Add(BookmarkStart.b("", 19), 45);
			dictionary2.Add(BookmarkStart.b("", 19), 46);
			dictionary2.Add(BookmarkStart.b("", 19), 47);
			dictionary2.Add(BookmarkStart.b("", 19), 48);
			dictionary2.Add(BookmarkStart.b("", 19), 49);
			dictionary2.Add(BookmarkStart.b("", 19), 50);
			dictionary2.Add(BookmarkStart.b("", 19), 51);
			dictionary2.Add(BookmarkStart.b("", 19), 52);
			dictionary2.Add(BookmarkStart.b("", 19), 53);
			dictionary2.Add(BookmarkStart.b("", 19), 54);
			dictionary2.Add(BookmarkStart.b("", 19), 55);
			dictionary2.Add(BookmarkStart.b("", 19), 56);
			dictionary2.Add(BookmarkStart.b("", 19), 57);
			dictionary2.Add(BookmarkStart.b("", 19), 58);
			dictionary2.Add(BookmarkStart.b("", 19), 59);
			dictionary2.Add(BookmarkStart.b("", 19), 60);
			dictionary2.Add(BookmarkStart.b("", 19), 61);
			dictionary2.Add(BookmarkStart.b("", 19), 62);
			dictionary2.Add(BookmarkStart.b("", 19), 63);
			dictionary2.Add(BookmarkStart.b("", 19), 64);
			dictionary2.Add(BookmarkStart.b("", 19), 65);
			dictionary2.Add(BookmarkStart.b("", 19), 66);
			dictionary2.Add(BookmarkStart.b("", 19), 67);
			dictionary2.Add(BookmarkStart.b("", 19), 68);
			dictionary2.Add(BookmarkStart.b("", 19), 69);
			dictionary2.Add(BookmarkStart.b("", 19), 70);
			dictionary2.Add(BookmarkStart.b("", 19), 71);
			dictionary2.Add(BookmarkStart.b("", 19), 72);
			dictionary2.Add(BookmarkStart.b("", 19), 73);
			dictionary2.Add(BookmarkStart.b("", 19), 74);
			dictionary2.Add(BookmarkStart.b("", 19), 75);
			dictionary2.Add(BookmarkStart.b("", 19), 76);
			dictionary2.Add(BookmarkStart.b("", 19), 77);
			dictionary2.Add(BookmarkStart.b("", 19), 78);
			dictionary2.Add(BookmarkStart.b("", 19), 79);
			dictionary2.Add(BookmarkStart.b("", 19), 80);
			dictionary2.Add(BookmarkStart.b("", 19), 81);
			dictionary2.Add(BookmarkStart.b("", 19), 82);
			dictionary2.Add(BookmarkStart.b("", 19), 83);
			dictionary2.Add(BookmarkStart.b("", 19), 84);
			dictionary2.Add(BookmarkStart.b("", 19), 85);
			dictionary2.Add(BookmarkStart.b("", 19), 86);
			dictionary2.Add(BookmarkStart.b("", 19), 87);
			dictionary2.Add(BookmarkStart.b("", 19), 88);
			dictionary2.Add(BookmarkStart.b("", 19), 89);
			dictionary2.Add(BookmarkStart.b("", 19), 90);
			dictionary2.Add(BookmarkStart.b("", 19), 91);
			// The table is assigned only after every entry is added, so later calls skip the build
			// and find the complete table.
			LookupTables.ShapePropertyIndex = dictionary2;
		}
		int num;
		// A tag absent from the table falls through to a plain return, so options this formatter
		// does not map are dropped without error.
		if (!LookupTables.ShapePropertyIndex.TryGetValue(tag, out num))
		{
			return;
		}
		switch (num)
		{
		// Integer options are parsed with int.Parse and handed to the shape under the numeric key
		// shown; the key, not the case number, decides which setting changes.
		case 0:
			this.shape.__n5feceb66ffc86f38d952786c(136, int.Parse(v));
			return;
		case 1:
			this.shape.__n5feceb66ffc86f38d952786c(129, int.Parse(v));
			return;
		case 2:
			this.shape.__n5feceb66ffc86f38d952786c(130, int.Parse(v));
			return;
		case 3:
			this.shape.__n5feceb66ffc86f38d952786c(131, int.Parse(v));
			return;
		case 4:
			this.shape.__n5feceb66ffc86f38d952786c(132, int.Parse(v));
			return;
		case 5:
			// Boolean options become true whenever the value differs from the string
			// BookmarkStart.b returns here, and false only on an exact match.
			this.shape.__n5feceb66ffc86f38d952786c(248, v != BookmarkStart.b("", 19));
			return;
		case 6:
			this.shape.__n5feceb66ffc86f38d952786c(381, v != BookmarkStart.b("", 19));
			return;
		case 7:
			// If key 4097 is already set and the wrap style is anything other than Inline,
			// InFrontOfText or Behind, that existing style wins and the whole option is skipped.
			// Otherwise a true value also forces the wrap style to Behind before key 954 records
			// the flag.
			if (this.shape.TextWrappingStyle != TextWrappingStyle.Inline && this.shape.TextWrappingStyle != TextWrappingStyle.InFrontOfText && this.shape.TextWrappingStyle != TextWrappingStyle.Behind && this.shape.ShapePr.HasKey(4097))
			{
				return;
			}
			if (v != BookmarkStart.b("", 19))
			{
				this.shape.__n5feceb66ffc86f38d952786c(4097, TextWrappingStyle.Behind);
			}
			this.shape.__n5feceb66ffc86f38d952786c(954, v != BookmarkStart.b("", 19));
			return;
		case 8:
			this.shape.__n5feceb66ffc86f38d952786c(1343, v != BookmarkStart.b("", 19));
			return;
		case 9:
			this.shape.__n5feceb66ffc86f38d952786c(386, int.Parse(v));
			return;
		case 10:
			this.shape.__n5feceb66ffc86f38d952786c(240, v != BookmarkStart.b("", 19));
			return;
		case 11:
			this.shape.__n5feceb66ffc86f38d952786c(197, v);
			return;
		case 12:
			this.shape.__n5feceb66ffc86f38d952786c(195, int.Parse(v));
			return;
		case 13:
			this.shape.__n5feceb66ffc86f38d952786c(192, v);
			return;
		case 14:
			this.shape.HorizontalAlignment = ShapeValueParser.ParseHorizontalAlignment(v);
			return;
		case 15:
			this.shape.HorizontalOrigin = ShapeValueParser.ParseHorizontalOrigin(v);
			return;
		case 16:
			this.shape.VerticalAlignment = ShapeValueParser.ParseVerticalAlignment(v);
			return;
		case 17:
			this.shape.VerticalOrigin = ShapeValueParser.ParseVerticalOrigin(v);
			return;
		case 18:
			// Tags 18 to 21 write the same keys 129 to 132 as tags 1 to 4, so whichever tag
			// arrives later sets the final value.
			this.shape.__n5feceb66ffc86f38d952786c(129, int.Parse(v));
			return;
		case 19:
			this.shape.__n5feceb66ffc86f38d952786c(130, int.Parse(v));
			return;
		case 20:
			this.shape.__n5feceb66ffc86f38d952786c(131, int.Parse(v));
			return;
		case 21:
			this.shape.__n5feceb66ffc86f38d952786c(132, int.Parse(v));
			return;
		case 22:
			// The origin is kept on the shape because cases 24 and 25 read it back.
			this.shape.CoordOriginX = int.Parse(v);
			return;
		case 23:
			this.shape.CoordOriginY = int.Parse(v);
			return;
		case 24:
			// The value is stored relative to the origin: with CoordOriginX 100 and a value of
			// "500", key 4127 receives 400. If no origin tag has been applied yet, the subtraction
			// uses whatever CoordOriginX currently holds.
			this.shape.__n5feceb66ffc86f38d952786c(4127, int.Parse(v) - this.shape.CoordOriginX);
			return;
		case 25:
			this.shape.__n5feceb66ffc86f38d952786c(4128, int.Parse(v) - this.shape.CoordOriginY);
			return;
		case 26:
			// The point list is parsed by ParsePointList and stored as an AttributePair array.
			this.shape.__n5feceb66ffc86f38d952786c(325, this.ParsePointList(v));
			return;
		case 27:
			this.shape.__n5feceb66ffc86f38d952786c(326, this.ParseColumns(v));
			return;
		case 28:
			this.shape.__n5feceb66ffc86f38d952786c(507, v != BookmarkStart.b("", 19));
			return;
		case 29:
			this.shape.__n5feceb66ffc86f38d952786c(327, int.Parse(v));
			return;
		case 30:
			this.shape.__n5feceb66ffc86f38d952786c(328, int.Parse(v));
			return;
		case 31:
			this.shape.__n5feceb66ffc86f38d952786c(329, int.Parse(v));
			return;
		case 32:
			this.shape.__n5feceb66ffc86f38d952786c(330, int.Parse(v));
			return;
		case 33:
			this.shape.__n5feceb66ffc86f38d952786c(331, int.Parse(v));
			return;
		case 34:
			this.shape.__n5feceb66ffc86f38d952786c(332, int.Parse(v));
			return;
		case 35:
			this.shape.__n5feceb66ffc86f38d952786c(333, int.Parse(v));
			return;
		case 36:
			this.shape.__n5feceb66ffc86f38d952786c(334, int.Parse(v));
			return;
		case 37:
			this.shape.__n5feceb66ffc86f38d952786c(335, int.Parse(v));
			return;
		case 38:
			this.shape.__n5feceb66ffc86f38d952786c(336, int.Parse(v));
			return;
		case 39:
			// Enum-valued options go through ShapeValueParser, which maps the text to the value
			// stored under the key.
			this.shape.__n5feceb66ffc86f38d952786c(464, ShapeValueParser.ParseArrowhead(v));
			return;
		case 40:
			this.shape.__n5feceb66ffc86f38d952786c(465, ShapeValueParser.ParseArrowhead(v));
			return;
		case 41:
			this.shape.__n5feceb66ffc86f38d952786c(771, ShapeValueParser.ParseConnectorStyle(v));
			return;
		case 42:
			this.shape.__n5feceb66ffc86f38d952786c(344, ShapeValueParser.ParseConnectionSiteType(v));
			return;
		case 43:
			this.shape.__n5feceb66ffc86f38d952786c(466, ShapeValueParser.ParseArrowWidth(v));
			return;
		case 44:
			this.shape.__n5feceb66ffc86f38d952786c(467, ShapeValueParser.ParseArrowLength(v));
			return;
		case 45:
			this.shape.__n5feceb66ffc86f38d952786c(468, ShapeValueParser.ParseArrowWidth(v));
			return;
		case 46:
			this.shape.__n5feceb66ffc86f38d952786c(469, ShapeValueParser.ParseArrowLength(v));
			return;
		case 47:
			this.shape.__n5feceb66ffc86f38d952786c(459, int.Parse(v));
			return;
		case 48:
			this.shape.CoordOriginX = int.Parse(v);
			return;
		case 49:
			this.shape.CoordOriginY = int.Parse(v);
			return;
		case 50:
			// These values are held on the formatter rather than applied to the shape, so a later
			// step can use them.
			this.pendingX = int.Parse(v);
			return;
		case 51:
			this.pendingY = int.Parse(v);
			return;
		case 52:
			// The parsed integer is divided by the parent group's NumLevel before the cast to
			// double. With "1440" and NumLevel 20, Left becomes 72. The parentGroup field must be
			// set before this tag arrives.
			this.shape.Left = (double)(int.Parse(v) / this.parentGroup.NumLevel);
			return;
		case 53:
			this.shape.Top = (double)(int.Parse(v) / this.parentGroup.NumLevel);
			return;
		case 54:
			this.pendingLeft = double.Parse(v);
			return;
		case 55:
			this.pendingTop = double.Parse(v);
			return;
		case 56:
			this.shape.__n5feceb66ffc86f38d952786c(135, ShapeValueParser.ParseWrapText(v));
			return;
		case 57:
			this.shape.LimoX = int.Parse(v);
			return;
		case 58:
			this.shape.LimoY = int.Parse(v);
			return;
		case 59:
			// Three tags share this parser and property, so the last of them applied decides
			// BWMode.
			this.shape.BWMode = ShapeValueParser.ParseBlackWhiteMode(v);
			return;
		case 60:
			this.shape.BWMode = ShapeValueParser.ParseBlackWhiteMode(v);
			return;
		case 61:
			this.shape.BWMode = ShapeValueParser.ParseBlackWhiteMode(v);
			return;
		case 62:
			this.shape.__n5feceb66ffc86f38d952786c(644, int.Parse(v));
			return;
		case 63:
			this.shape.__n5feceb66ffc86f38d952786c(645, int.Parse(v));
			return;
		case 64:
			this.shape.ExtrusionOn = (v != BookmarkStart.b("", 19));
			return;
		case 65:
			this.shape.__n5feceb66ffc86f38d952786c(720, int.Parse(v));
			return;
		case 66:
			this.shape.Fill.FillType = ShapeValueParser.ParseFillType(v);
			return;
		case 67:
			// The value text is not read here. The fill takes its bytes from this formatter's
			// picture, which must already be loaded.
			this.shape.Fill.SetImageData(this.picture.ImageBytes);
			return;
		case 68:
			// Colors arrive as unsigned decimal integers and are converted by
			// NamedColor.UnpackColor, so a negative value fails in uint.Parse.
			this.shape.FillColor = NamedColor.UnpackColor(uint.Parse(v));
			return;
		case 69:
			this.shape.Fill.Color2 = NamedColor.UnpackColor(uint.Parse(v));
			return;
		case 70:
			// The angle is stored in units of 1/65536, so "5898240" gives 90.0.
			this.shape.Fill.Angle = (double)(double.Parse(v) / 65536.0);
			return;
		case 71:
			this.shape.Fill.Focus = int.Parse(v);
			return;
		case 72:
			this.shape.Filled = (v != BookmarkStart.b("", 19));
			return;
		case 73:
			this.shape.__n5feceb66ffc86f38d952786c(442, v != BookmarkStart.b("", 19));
			return;
		case 74:
			this.shape.__n5feceb66ffc86f38d952786c(503, v != BookmarkStart.b("", 19));
			return;
		case 75:
			this.shape.__n5feceb66ffc86f38d952786c(448, NamedColor.UnpackColor(uint.Parse(v)));
			return;
		case 76:
			this.shape.__n5feceb66ffc86f38d952786c(508, v != BookmarkStart.b("", 19));
			return;
		case 77:
			// The value is parsed as a long so that values beyond int range do not throw at parse.
			// The cast to int then keeps only the low 32 bits in an unchecked context.
			this.shape.ZOrder = (int)long.Parse(v);
			return;
		case 78:
			this.shape.AllowInCell = (v != BookmarkStart.b("", 19));
			return;
		case 79:
			this.shape.AllowOverlap = (v != BookmarkStart.b("", 19));
			return;
		case 80:
			this.shape.__n5feceb66ffc86f38d952786c(4155, int.Parse(v));
			return;
		case 81:
		case 82:
			// Numeric flags treat "0" as false and any other integer, such as "1" or "-1", as
			// true.
			this.shape.__n5feceb66ffc86f38d952786c(824, int.Parse(v) != 0);
			return;
		case 83:
		case 84:
			this.shape.__n5feceb66ffc86f38d952786c(825, int.Parse(v) != 0);
			return;
		case 85:
			this.shape.__n5feceb66ffc86f38d952786c(945, int.Parse(v) != 0);
			return;
		case 86:
		case 87:
			this.shape.__n5feceb66ffc86f38d952786c(4, int.Parse(v));
			return;
		case 88:
			this.shape.__n5feceb66ffc86f38d952786c(896, v);
			return;
		case 89:
			this.shape.__n5feceb66ffc86f38d952786c(899, this.ParsePointList(v));
			return;
		case 90:
			this.shape.__n5feceb66ffc86f38d952786c(190, int.Parse(v) != 0);
			return;
		case 91:
			this.shape.__n5feceb66ffc86f38d952786c(191, int.Parse(v) != 0);
			return;
		}
	}

	/// <summary>
	/// Expects two header fields followed by one field per point, all separated by semicolons. The
	/// first field is ignored and the second is the declared point count. For "8;3;0,0;10,0;10,10"
	/// there are five parts, count 3 fits the three available points, and the result is (0,0),
	/// (10,0), (10,10), provided the strings removed below do not occur in the point text.
	/// </summary>
	private AttributePair[] ParsePointList(string value)
	{
		string[] parts = value.Trim().Split(new char[]
		{
			';'
		});
		// Fewer than two parts makes parts[1] throw IndexOutOfRangeException, and a non-numeric
		// count throws FormatException.
		int count = int.Parse(parts[1]);
		int available = Math.Max(parts.Length - 2, 0);
		// A declared count that is negative or larger than the points present is cut to the number
		// present: "8;5;0,0;10,0" yields two pairs, not five.
		if (count < 0 || count > available)
		{
			count = available;
		}
		AttributePair[] array = new AttributePair[count];
		// The loop stops when either the parts or the array run out, so points beyond a smaller
		// declared count are ignored: "8;1;0,0;10,0" yields one pair.
		for (int i = 2; i < parts.Length && i - 2 < array.Length; i++)
		{
			// Strings returned by BookmarkStart.b are removed from the point text before it is
			// split. What remains must be two comma-separated integers, or int.Parse or the index
			// into array2 throws.
			string text = parts[i].Replace(BookmarkStart.b("", 14), string.Empty).Replace(BookmarkStart.b("", 14), string.Empty);
			string[] array2 = text.Split(new char[]
			{
				','
			});
			array[i - 2] = new AttributePair(int.Parse(array2[0]), int.Parse(array2[1]));
		}
		return array;
	}
}
