/*
 * Applies one named shape property to the shape being read. A name is first turned into a small
 * integer through a string-to-index table, which is built on the first call and kept in
 * LookupTables.ShapePropertyIndex for later calls. A switch on that index then parses the text
 * value and writes it either onto currentShape, through SetAttribute or a typed property, or into
 * the reader fields anchorX, anchorY, scaleX and scaleY. Some cases read state left by earlier
 * calls (the coordinate origin, group.NumLevel, picture), so the order in which properties arrive
 * can change the stored result.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System.Collections.Generic;

internal partial class RtfDocumentReader : IDisposable
{
	/// <summary>
	/// Takes a property name and its raw text value. currentShape must already be assigned, because
	/// most cases dereference it without checking.
	/// </summary>
	private void ApplyProperty(string name, string value)
	{
		// A null name returns before the table is touched, so TryGetValue below is never given a
		// null key.
		if (name == null)
		{
			return;
		}
		// The table is built only when the shared slot is still null, and is reused on every later
		// call.
		if (LookupTables.ShapePropertyIndex == null)
		{
			// The capacity of 92 matches the index range 0 to 91 that the switch below handles.
			Dictionary<string, int> map = new Dictionary<string, int>(92);
			map.Add("shapelayout", 0);
			map.Add("shapetype", 1);
			map.Add("group", 2);
			map.Add("rect", 3);
			map.Add("roundrect", 4);
			map.Add("oval", 5);
			map.Add("shape", 6);
			map.Add("curve", 7);
			map.Add("path", 8);
			map.Add("lock", 9);
			map.Add("fill", 10);
			map.Add("formulas", 11);
			map.Add("f", 12);
			map.Add("handles", 13);
			map.Add("h", 14);
			map.Add("shadow", 15);
			map.Add("textbox", 16);
			map.Add("complex", 17);
			map.Add("textpath", 18);
			map.Add("stroke", 19);
			map.Add("imagedata", 20);
			map.Add("arc", 21);
			map.Add("ovalconnector", 22);
			map.Add("connector", 23);
			map.Add("diamond", 24);
			map.Add("polyline", 25);
			map.Add("line", 26);
			map.Add("roundrect", 27);
			map.Add("wrap", 28);
			map.Add("textbox", 29);
			map.Add("oval", 30);
			map.Add("path", 31);
			map.Add("line", 32);
			map.Add("rect", 33);
			map.Add("txbxcontent", 34);
			map.Add("extrusion", 35);
			map.Add("extrusionclr", 36);
			map.Add("textdatahash", 37);
			map.Add("hr", 38);
			map.Add("hrstd", 39);
			map.Add("hrpct", 40);
			map.Add("hralign", 41);
			map.Add("hrnoshade", 42);
			map.Add("hrfstrd", 43);
			map.Add("hrhr", 44);
			map.Add("insetmode", 45);
			map.Add("dxua", 46);
			map.Add("dxa", 47);
			map.Add("dyra", 48);
			map.Add("dya", 49);
			map.Add("z-index", 50);
			map.Add("alt", 51);
			map.Add("alt", 52);
			map.Add("lpid", 53);
			map.Add("verticalalignment", 54);
			map.Add("verticaloriginrelation", 55);
			map.Add("horizontalalignment", 56);
			map.Add("horizonationaloriginrelation", 57);
			map.Add("editedwrap", 58);
			map.Add("isAutoHeight", 59);
			map.Add("colvalue", 60);
			map.Add("textdatahash", 61);
			map.Add("textdatahash", 62);
			map.Add("allowincell", 63);
			map.Add("allowhorizontalpositionoverlap", 64);
			map.Add("mvLayout", 65);
			map.Add("mvLayout", 66);
			map.Add("layoutInCell", 67);
			map.Add("allowVerticalPositionOverlap", 68);
			map.Add("verticalOrigin", 69);
			map.Add("horizonationalOrigin", 70);
			map.Add("strokeweight", 71);
			map.Add("imageLeft", 72);
			map.Add("imageTop", 73);
			map.Add("insetleft", 74);
			map.Add("inserttop", 75);
			map.Add("insetright", 76);
			map.Add("insetbottom", 77);
			map.Add("leftlocation", 78);
			map.Add("toplocation", 79);
			map.Add("altid", 80);
			map.Add("editid", 81);
			map.Add("rotation", 82);
			map.Add("layoutinfo", 83);
			map.Add("preferrelative", 84);
			map.Add("visualtransid", 85);
			map.Add("visualeffects", 86);
			map.Add("visualeffectsC2", 87);
			map.Add("visualeffectsC3", 88);
			map.Add("visualeffectsC4", 89);
			map.Add("visualeffectsC6", 90);
			map.Add("layoutMedium", 91);
			// The slot is assigned only after every Add has run, so later calls skip the whole
			// block.
			LookupTables.ShapePropertyIndex = map;
		}
		int index;
		// Names not in the table are ignored and leave the shape unchanged. The lookup uses the
		// dictionary's default comparer, so "mvLayout" and "mvlayout" are different keys.
		if (!LookupTables.ShapePropertyIndex.TryGetValue(name, out index))
		{
			return;
		}
		switch (index)
		{
			case 0:
				// int.Parse throws on a null or non-numeric value, and so does every other
				// int.Parse, uint.Parse or double.Parse case, so the exception reaches the caller
				// and no partial value is stored.
				currentShape.SetAttribute(136, int.Parse(value));
				break;
			case 1:
				currentShape.SetAttribute(129, int.Parse(value));
				break;
			case 2:
				currentShape.SetAttribute(130, int.Parse(value));
				break;
			case 3:
				currentShape.SetAttribute(131, int.Parse(value));
				break;
			case 4:
				currentShape.SetAttribute(132, int.Parse(value));
				break;
			case 5:
				// This pattern stores true for every value except the exact string "t", including
				// null and "f". It is the same in each boolean case below, such as 140 and 154.
				currentShape.SetAttribute(248, ((!(value == "t")) ? true : false));
				break;
			case 6:
				currentShape.SetAttribute(381, ((!(value == "t")) ? true : false));
				break;
			case 7:
				// The early return leaves both attribute 954 and attribute 4097 untouched. It
				// happens only when the wrapping style is none of Inline, InFrontOfText or Behind
				// and attribute 4097 is already present.
				if (currentShape.TextWrappingStyle != TextWrappingStyle.Inline && currentShape.TextWrappingStyle != TextWrappingStyle.InFrontOfText && currentShape.TextWrappingStyle != TextWrappingStyle.Behind && currentShape.ShapePr.HasKey(4097))
				{
					return;
				}
				// For any value other than "t", the wrapping style is forced to Behind before 954
				// is stored. With "t", only 954 is written, as false.
				if (value != "t")
				{
					currentShape.SetAttribute(4097, TextWrappingStyle.Behind);
				}
				// This runs for both values that reach this point, so 954 is always written once
				// the early return has been passed.
				currentShape.SetAttribute(954, ((!(value == "t")) ? true : false));
				break;
			case 8:
				currentShape.SetAttribute(1343, ((!(value == "t")) ? true : false));
				break;
			case 9:
				currentShape.SetAttribute(386, int.Parse(value));
				break;
			case 10:
				currentShape.SetAttribute(240, ((!(value == "t")) ? true : false));
				break;
			case 11:
				currentShape.SetAttribute(197, value);
				break;
			case 12:
				currentShape.SetAttribute(195, int.Parse(value));
				break;
			case 13:
				currentShape.SetAttribute(192, value);
				break;
			case 14:
				// These four cases send the raw string to ShapeValueParser and assign its result
				// to a typed property instead of an attribute slot.
				currentShape.HorizontalAlignment = ShapeValueParser.ParseHorizontalAlignment(value);
				break;
			case 15:
				currentShape.HorizontalOrigin = ShapeValueParser.ParseHorizontalOrigin(value);
				break;
			case 16:
				currentShape.VerticalAlignment = ShapeValueParser.ParseVerticalAlignment(value);
				break;
			case 17:
				currentShape.VerticalOrigin = ShapeValueParser.ParseVerticalOrigin(value);
				break;
			case 18:
				currentShape.SetAttribute(129, int.Parse(value));
				break;
			case 19:
				currentShape.SetAttribute(130, int.Parse(value));
				break;
			case 20:
				currentShape.SetAttribute(131, int.Parse(value));
				break;
			case 21:
				currentShape.SetAttribute(132, int.Parse(value));
				break;
			case 22:
				// The origin set here, or in cases 48 and 49, is read by cases 24 and 25. It must
				// arrive before them to affect their offsets.
				currentShape.CoordOriginX = int.Parse(value);
				break;
			case 23:
				currentShape.CoordOriginY = int.Parse(value);
				break;
			case 24:
				// The stored value is relative to the current origin. For example, with
				// CoordOriginX at 100, a value of "350" stores 250. With no origin set yet, the
				// raw number minus the default origin is stored.
				currentShape.SetAttribute(4127, int.Parse(value) - currentShape.CoordOriginX);
				break;
			case 25:
				currentShape.SetAttribute(4128, int.Parse(value) - currentShape.CoordOriginY);
				break;
			case 26:
				// The value string is passed whole to ParseRanges, and whatever it returns is
				// stored. Case 89 does the same for attribute 899.
				currentShape.SetAttribute(325, ParseRanges(value));
				break;
			case 27:
				currentShape.SetAttribute(326, ParseTabStops(value));
				break;
			case 28:
				currentShape.SetAttribute(507, ((!(value == "t")) ? true : false));
				break;
			case 29:
				currentShape.SetAttribute(327, int.Parse(value));
				break;
			case 30:
				currentShape.SetAttribute(328, int.Parse(value));
				break;
			case 31:
				currentShape.SetAttribute(329, int.Parse(value));
				break;
			case 32:
				currentShape.SetAttribute(330, int.Parse(value));
				break;
			case 33:
				currentShape.SetAttribute(331, int.Parse(value));
				break;
			case 34:
				currentShape.SetAttribute(332, int.Parse(value));
				break;
			case 35:
				currentShape.SetAttribute(333, int.Parse(value));
				break;
			case 36:
				currentShape.SetAttribute(334, int.Parse(value));
				break;
			case 37:
				currentShape.SetAttribute(335, int.Parse(value));
				break;
			case 38:
				currentShape.SetAttribute(336, int.Parse(value));
				break;
			case 39:
				currentShape.SetAttribute(464, ShapeValueParser.ParseArrowhead(value));
				break;
			case 40:
				currentShape.SetAttribute(465, ShapeValueParser.ParseArrowhead(value));
				break;
			case 41:
				currentShape.SetAttribute(771, ShapeValueParser.ParseConnectorStyle(value));
				break;
			case 42:
				currentShape.SetAttribute(344, ShapeValueParser.ParseConnectionSiteType(value));
				break;
			case 43:
				currentShape.SetAttribute(466, ShapeValueParser.ParseArrowWidth(value));
				break;
			case 44:
				currentShape.SetAttribute(467, ShapeValueParser.ParseArrowLength(value));
				break;
			case 45:
				currentShape.SetAttribute(468, ShapeValueParser.ParseArrowWidth(value));
				break;
			case 46:
				currentShape.SetAttribute(469, ShapeValueParser.ParseArrowLength(value));
				break;
			case 47:
				currentShape.SetAttribute(459, int.Parse(value));
				break;
			case 48:
				currentShape.CoordOriginX = int.Parse(value);
				break;
			case 49:
				currentShape.CoordOriginY = int.Parse(value);
				break;
			case 50:
				// These four cases write reader fields rather than the shape, so the values
				// persist across calls until overwritten.
				anchorX = int.Parse(value);
				break;
			case 51:
				anchorY = int.Parse(value);
				break;
			case 52:
				// This uses integer division by group.NumLevel, so remainders are dropped. For
				// example, a value of 901 with NumLevel 2 sets Left to 450.
				currentShape.Left = int.Parse(value) / group.NumLevel;
				break;
			case 53:
				currentShape.Top = int.Parse(value) / group.NumLevel;
				break;
			case 54:
				// double.Parse uses the current culture, so the decimal separator it accepts
				// depends on the thread's culture. The same applies to case 70.
				scaleX = double.Parse(value);
				break;
			case 55:
				scaleY = double.Parse(value);
				break;
			case 56:
				currentShape.SetAttribute(135, ShapeValueParser.ParseWrapText(value));
				break;
			case 57:
				// LimoX and LimoY are assigned the parsed integers as they stand.
				currentShape.LimoX = int.Parse(value);
				break;
			case 58:
				currentShape.LimoY = int.Parse(value);
				break;
			case 59:
				// Cases 59, 60 and 61 all pass their parsed value to the same BlackWhiteMode call,
				// so whichever arrives last wins.
				currentShape.BlackWhiteMode(ShapeValueParser.ParseBlackWhiteMode(value));
				break;
			case 60:
				currentShape.BlackWhiteMode(ShapeValueParser.ParseBlackWhiteMode(value));
				break;
			case 61:
				currentShape.BlackWhiteMode(ShapeValueParser.ParseBlackWhiteMode(value));
				break;
			case 62:
				currentShape.SetAttribute(644, int.Parse(value));
				break;
			case 63:
				currentShape.SetAttribute(645, int.Parse(value));
				break;
			case 64:
				// The ExtrusionOn, Filled and AllowInCell cases and the IsAllowOverlap call use
				// the same rule as the attributes above: anything but "t" gives true.
				currentShape.ExtrusionOn = ((value != "t") ? true : false);
				break;
			case 65:
				currentShape.SetAttribute(720, int.Parse(value));
				break;
			case 66:
				currentShape.Fill.FillType = ShapeValueParser.ParseFillType(value);
				break;
			case 67:
				// The value text is ignored here. The image bytes come from the picture field,
				// which must already hold the current image when this property arrives.
				currentShape.Fill.SetImageData(picture.ImageBytes);
				break;
			case 68:
				// The text is parsed as an unsigned 32-bit number before NamedColor.UnpackColor
				// turns it into a color. Negative text therefore throws.
				currentShape.FillColor = NamedColor.UnpackColor(uint.Parse(value));
				break;
			case 69:
				currentShape.Fill.Color2 = NamedColor.UnpackColor(uint.Parse(value));
				break;
			case 70:
				// The value is read in units of 1/65536. For example, "5898240" divided by 65536.0
				// gives an angle of 90.0.
				currentShape.Fill.Angle = double.Parse(value) / 65536.0;
				break;
			case 71:
				currentShape.Fill.Focus = int.Parse(value);
				break;
			case 72:
				currentShape.Filled = ((value != "t") ? true : false);
				break;
			case 73:
				currentShape.SetAttribute(442, ((!(value == "t")) ? true : false));
				break;
			case 74:
				currentShape.SetAttribute(503, ((!(value == "t")) ? true : false));
				break;
			case 75:
				currentShape.SetAttribute(448, NamedColor.UnpackColor(uint.Parse(value)));
				break;
			case 76:
				currentShape.SetAttribute(508, ((!(value == "t")) ? true : false));
				break;
			case 77:
				// long.Parse accepts numbers beyond the int range, which then pass through the int
				// cast instead of throwing during parsing.
				currentShape.ZOrder = (int)long.Parse(value);
				break;
			case 78:
				currentShape.AllowInCell = ((value != "t") ? true : false);
				break;
			case 79:
				currentShape.IsAllowOverlap((value != "t") ? true : false);
				break;
			case 80:
				currentShape.SetAttribute(4155, int.Parse(value));
				break;
			case 81:
			// Each paired case shares one attribute slot. Any nonzero integer stores true, and "0"
			// stores false.
			case 82:
				currentShape.SetAttribute(824, int.Parse(value) != 0);
				break;
			case 83:
			case 84:
				currentShape.SetAttribute(825, int.Parse(value) != 0);
				break;
			case 85:
				currentShape.SetAttribute(945, int.Parse(value) != 0);
				break;
			case 86:
			case 87:
				// Indices 86 and 87 both write attribute 4, so the later of the two properties
				// overwrites the earlier one.
				currentShape.SetAttribute(4, int.Parse(value));
				break;
			case 88:
				// The raw string is stored unparsed, so no parse exception can come from this case
				// or from cases 11 and 13.
				currentShape.SetAttribute(896, value);
				break;
			case 89:
				currentShape.SetAttribute(899, ParseRanges(value));
				break;
			case 90:
				currentShape.SetAttribute(190, int.Parse(value) != 0);
				break;
			case 91:
				currentShape.SetAttribute(191, int.Parse(value) != 0);
				break;
		}
	}
}
