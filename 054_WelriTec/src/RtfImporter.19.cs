/*
 * Applies one named shape setting, given as a name and a text value, to the importer's current
 * ShapeProperties object. On the first call it builds a shared static table that maps each
 * accepted name to a case number, and every later call reuses that table. A null or unknown name
 * is ignored. Otherwise the matching case parses the text as an integer, short, long, unsigned
 * colour, double, enum member or "0"-means-false flag, then stores it under a numeric property id
 * through SetProperty or passes it to a typed setter. Nothing catches parse errors, so malformed
 * values reach the caller as exceptions.
 */
using Spire.CompoundFile.Doc;
using WelriTec.Fields.Shape;
using System;
using System.Collections.Generic;

internal partial class RtfImporter : IDisposable
{
	private void ApplyShapeProperty(string id, string value)
	{
		// key is used only as the second argument to each ClipboardData.b call while the table is
		// built.
		int key = 2;
		// Returning here also keeps a null name away from TryGetValue, which throws
		// ArgumentNullException for a null key.
		if (id == null)
		{
			return;
		}
		// The table is built once and stored in a static field, so every RtfImporter instance
		// shares it. The capacity of 88 matches the 88 entries added below, numbered 0 to 87.
		if (AlignmentLookup.ShapePropertyMap == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(88);
			dictionary.Add(ClipboardData.b("鸜讞谠赢袤諮诨贪袬多蕦虸蠹", key), 0);
			dictionary.Add(ClipboardData.b("鸜讞谠赢袤諮诨贪袬多蕦虸苹蠰", key), 1);
			dictionary.Add(ClipboardData.b("鸜讞谠赢袤諮诨贪袬多蕦虸苹蠨", key), 2);
			dictionary.Add(ClipboardData.b("鸜讞谠赢袤諮诨贪袬多蕦虸苹蠨", key), 3);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮諪诬赨袪諬诬贰袪藮", key), 4);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮諪诬赨袪諬诬贰袪藮", key), 5);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮諪诬赨袪諬诬贰袪藮", key), 6);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮諪诬赨袪諬诬贰袪藮", key), 7);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮诮誦贮袬誮誦贮袲謲虸", key), 8);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮诮誦贮袬誮誦贮袲謲虸苹蠪", key), 9);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮诮誦贮袬誮誦贮袲謲虸苹蠪", key), 10);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮诶諦诨袰诮誦贮袬誮誦贮袲謲虸苹蠰", key), 11);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮诶諦诨袰诮誦贮袬誮誦贮袲謲虸苹蠰", key), 12);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮诶諦诨袰诮誦贮袬誮誦贮袲謲多蕦", key), 13);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮诶諦诨袰诮誦贮袬誮誦贮袲謲多蕦虸", key), 14);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮诶諦诨袰诮誦贮袬誮誦贮袲謲多蕦虸", key), 15);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮诶諦诨袰诮誦贮袬誮誦贮袲謲多蕦", key), 16);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮诶諦诨袰誦课袩誦课袩誦贪", key), 17);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮诶諦诨袰袪誦诨袮誦质袬袪誦贪袮誇", key), 18);
			dictionary.Add(ClipboardData.b("鸜讞谠赢袤誦赠袤諮诨贪赨袬多蕦虸蠪", key), 19);
			dictionary.Add(ClipboardData.b("鸜讞谠赢袤諮诨贪袬多", key), 20);
			dictionary.Add(ClipboardData.b("鸜讞谠赢袤諮诨贪袬多", key), 21);
			dictionary.Add(ClipboardData.b("鸜讞谠赢袤諮诨贪袬多蕦虸", key), 22);
			dictionary.Add(ClipboardData.b("鸜讞谠赢袤諮诨贪袬多蕦虸贪臰", key), 23);
			dictionary.Add(ClipboardData.b("", key), 24);
			dictionary.Add(ClipboardData.b("顜諮诬", key), 25);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮誦袤诮论袮诨袰诮訰谀贪贰袮謰", key), 26);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮誦袤诮论袮诨袰诮訰谀贪贰袮謰", key), 27);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮誦袤诮论袮诨袰诮諸记谀贪贰袮謰", key), 28);
			dictionary.Add(ClipboardData.b("", key), 29);
			dictionary.Add(ClipboardData.b("謜诶袮諴诶诰袩誦课袩誦贪誦课袩誦贪", key), 30);
			dictionary.Add(ClipboardData.b("謜诶袮諴诶诰袩誦课袩誦贪誦课袩誦贪", key), 31);
			dictionary.Add(ClipboardData.b("謜诶袮諴诶诰袩誦课袩誦贪誦课袩誦贪", key), 32);
			dictionary.Add(ClipboardData.b("謜诶袮諴诶诰袩誦课袩誦贪誦课袩誦贪", key), 33);
			dictionary.Add(ClipboardData.b("謜诶袮諴誦袬诰袩誦课袩誦贪誦课袩誦贪贲", key), 34);
			dictionary.Add(ClipboardData.b("謜诶袮諴誦袬诰袩誦课袩誦贪誦课袩誦贪贲", key), 35);
			dictionary.Add(ClipboardData.b("謜诶袮諴誦袬诰袩誦课袩誦贪誦课袩誦贪贲", key), 36);
			dictionary.Add(ClipboardData.b("謜诶袮諴誦袬诰袩誦课袩誦贪誦课袩誦贪贲", key), 37);
			dictionary.Add(ClipboardData.b("鸜讞谠赢袤誦袬多蕦", key), 38);
			dictionary.Add(ClipboardData.b("", key), 39);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮誦诮訮依贮袪諮走蠂蚪", key), 40);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮誦诮訮依贮袪諮走蠂蚪", key), 41);
			dictionary.Add(ClipboardData.b("鸜讞谠赢袤依袤赨袤讦讦誦誩訮诨蠤袰諤論袪袤", key), 42);
			dictionary.Add(ClipboardData.b("鸜讞谠赢袤依袤赨袤讦讦誦誩訮诨蠤袰諤論袪袤", key), 43);
			dictionary.Add(ClipboardData.b("鸜讞谠赢袤依袤赨袤讦讦誦誩訮诨蠤袰諤論袪袤賨袮誦袤", key), 44);
			dictionary.Add(ClipboardData.b("鸜讞谠赢袤依袤赨袤讦讦誦誩訮诨蠤袰諤論袪袤賨袮誦袤", key), 45);
			dictionary.Add(ClipboardData.b("鸜讞谠赢袤依袤赨袤讦讦誦誩訮诨蠤袰諤論袪袤誨袮誦袤", key), 46);
			dictionary.Add(ClipboardData.b("鸜讞谠赢袤依袤赨袤讦讦誦誩訮诨蠤袰諤論袪袤誨袮誦袤", key), 47);
			dictionary.Add(ClipboardData.b("鸜讞谠赢袤依袤赨袤讦讦誦誩訮诨蠤袰諤論袪袤諨袮誦袤", key), 48);
			dictionary.Add(ClipboardData.b("鸜讞谠赢袤依袤赨袤讦讦誦誩訮诨蠤袰諤論袪袤諨袮誦袤", key), 49);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮誦诮訮依贮袪諮走蠂虪", key), 50);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮誦诮訮依贮袪諮走蠂虪", key), 51);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮诰袮訩誮論袪袤", key), 52);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮誦袤诮訮依贮袪諮走蠂蚪", key), 53);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮谠袮", key), 54);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮諮质袮誦袤", key), 55);
			dictionary.Add(ClipboardData.b("鸜讞谠赢袤琨誦袰袪誦袤讠訯诬諮诨袮赮从", key), 56);
			dictionary.Add(ClipboardData.b("鸜讞谠赢袤琨誦袰袪誦袤讠訯诬諮诨袮赮从", key), 57);
			dictionary.Add(ClipboardData.b("鸜讞谠赢袤琨誦袰袪誦袤依", key), 58);
			dictionary.Add(ClipboardData.b("鸜讞谠赢袤琨誦袰袪誦袤蛏虎", key), 59);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮誦彤誦袰袪誦袤", key), 60);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮彤誦袰袪誦袤", key), 61);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮誦彤誦袰袪誦袤", key), 62);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮彤誦袰袪誦袤", key), 63);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮装袰赠袩誦课袩誦贪赨袬多蕦虸", key), 64);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮装袰赠袩誦课袩誦贪赨袬多蕦虸", key), 65);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮装袰赠袩誦课袩誦贪赨袬多蕦虸", key), 66);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮装袰赠袩誦课袩誦贪赨袬多蕦虸", key), 67);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮装袰赠袩誦课袩誦贪赨袬多蕦虸", key), 68);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮装袰赠袩誦课袩誦贪赨袬多蕦虸", key), 69);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮诲诬袬袤謮賨蠰", key), 70);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮诲诬袬袤謮賨蠰", key), 71);
			dictionary.Add(ClipboardData.b("鸜讞谠赢袤袰诲諮诰袩誦课袩誦贪袰诲诶贪依", key), 72);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮惩依讨訮譮調蚪諮袪", key), 73);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮拠依袤訮譮調蚪諮袪", key), 74);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮拠依袤訮譮調", key), 75);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮拠依袤誦贪", key), 76);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮惩依讨諮走依袰诲訮谬讠依蠨虸", key), 77);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮惩依讨諮走依袰诲訮谬讠依蠨虸", key), 78);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮惩依讨謮贪", key), 79);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮惩依讨謮贪", key), 80);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮惩依讨諮走依袰诲訮谬讠依蠨虸", key), 81);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮惩依讨諮走依袰诲訮谬讠依蠨虸", key), 82);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮諰袰诨袮赮从", key), 83);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮誦论依袰依讨訮诬赨袮走", key), 84);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮誦论依袰依讨訮诬赨袮走", key), 85);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮论依袰依讨贤袪谨袤", key), 86);
			dictionary.Add(ClipboardData.b("鸜讞谠賢袮论依袰依讨谴谸袰诨蠬", key), 87);
			// The field is assigned only after every entry is added, so later calls skip
			// construction.
			AlignmentLookup.ShapePropertyMap = dictionary;
		}
		int index;
		// Names missing from the table are dropped without error, and the shape keeps its earlier
		// value.
		if (!AlignmentLookup.ShapePropertyMap.TryGetValue(id, out index))
		{
			return;
		}
		// Each case returns as soon as it has stored its value. Cases 79/80, 81/82 and 84/85 share
		// one body. Other pairs, such as 0 and 17, write the same property id under different
		// names.
		switch (index)
		{
		case 0:
			// int.Parse throws FormatException on non-numeric text and ArgumentNullException on a
			// null value, and the exception ends the call.
			ShapeProperties.SetProperty(129, int.Parse(value));
			return;
		case 1:
			ShapeProperties.SetProperty(130, int.Parse(value));
			return;
		case 2:
			ShapeProperties.SetProperty(131, int.Parse(value));
			return;
		case 3:
			ShapeProperties.SetProperty(132, int.Parse(value));
			return;
		case 4:
			// Only the exact text "0" gives false. "1", "-1", "00" and a null value all give true.
			ShapeProperties.SetProperty(248, value != "0");
			return;
		case 5:
			ShapeProperties.SetProperty(381, value != "0");
			return;
		case 6:
			ShapeProperties.SetProperty(954, value != "0");
			return;
		case 7:
			ShapeProperties.SetProperty(1343, value != "0");
			return;
		case 8:
			ShapeProperties.SetProperty(386, int.Parse(value));
			return;
		case 9:
			ShapeProperties.SetProperty(240, value != "0");
			return;
		case 10:
			// The raw text is stored unchanged, with no parsing.
			ShapeProperties.SetProperty(197, value);
			return;
		case 11:
			ShapeProperties.SetProperty(195, int.Parse(value));
			return;
		case 12:
			ShapeProperties.SetProperty(192, value);
			return;
		case 13:
			// Enum.Parse accepts a case-sensitive member name or numeric text. Numeric text can
			// yield a value that matches no named member. Unmatched names throw ArgumentException.
			ShapeProperties.SetHorizontalAlignment((HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), value));
			return;
		case 14:
			ShapeProperties.SetHorizontalOrigin((RelativeHorizontalPosition)Enum.Parse(typeof(RelativeHorizontalPosition), value));
			return;
		case 15:
			ShapeProperties.SetVerticalAlignment((VerticalAlignment)Enum.Parse(typeof(VerticalAlignment), value));
			return;
		case 16:
			ShapeProperties.SetVerticalOrigin((RelativeVerticalPosition)Enum.Parse(typeof(RelativeVerticalPosition), value));
			return;
		case 17:
			ShapeProperties.SetProperty(129, int.Parse(value));
			return;
		case 18:
			ShapeProperties.SetProperty(130, int.Parse(value));
			return;
		case 19:
			ShapeProperties.SetProperty(131, int.Parse(value));
			return;
		case 20:
			ShapeProperties.SetProperty(132, int.Parse(value));
			return;
		case 21:
			ShapeProperties.SetWidth(int.Parse(value));
			return;
		case 22:
			ShapeProperties.SetHeight(int.Parse(value));
			return;
		case 23:
			// The stored value is relative to the current left position. For example, a value of
			// 500 with GetLeft() returning 200 stores 300. The left position must already be set
			// for the offset to be meaningful.
			ShapeProperties.SetProperty(4127, int.Parse(value) - ShapeProperties.GetLeft());
			return;
		case 24:
			// This case works like case 23 but measures from GetTop(). A value of 400 with a top
			// of 150 stores 250.
			ShapeProperties.SetProperty(4128, int.Parse(value) - ShapeProperties.GetTop());
			return;
		case 25:
			// The text goes through this class's ParseArray, and its result is stored under id
			// 325.
			ShapeProperties.SetProperty(325, this.ParseArray(value));
			return;
		case 26:
			// ParseSegments turns the text into the value stored under id 326.
			ShapeProperties.SetProperty(326, this.ParseSegments(value));
			return;
		case 27:
			ShapeProperties.SetProperty(507, value != "0");
			return;
		case 28:
			ShapeProperties.SetProperty(327, int.Parse(value));
			return;
		case 29:
			ShapeProperties.SetProperty(328, int.Parse(value));
			return;
		case 30:
			ShapeProperties.SetProperty(329, int.Parse(value));
			return;
		case 31:
			ShapeProperties.SetProperty(330, int.Parse(value));
			return;
		case 32:
			ShapeProperties.SetProperty(331, int.Parse(value));
			return;
		case 33:
			ShapeProperties.SetProperty(332, int.Parse(value));
			return;
		case 34:
			ShapeProperties.SetProperty(333, int.Parse(value));
			return;
		case 35:
			ShapeProperties.SetProperty(334, int.Parse(value));
			return;
		case 36:
			ShapeProperties.SetProperty(335, int.Parse(value));
			return;
		case 37:
			ShapeProperties.SetProperty(336, int.Parse(value));
			return;
		case 38:
			// The boxed enum is stored as returned by Enum.Parse, without a cast to ArrowType.
			ShapeProperties.SetProperty(464, Enum.Parse(typeof(ArrowType), value));
			return;
		case 39:
			ShapeProperties.SetProperty(465, Enum.Parse(typeof(ArrowType), value));
			return;
		case 40:
			ShapeProperties.SetProperty(771, Enum.Parse(typeof(ConnectorType), value));
			return;
		case 41:
			ShapeProperties.SetProperty(344, Enum.Parse(typeof(ConnectionSiteType), value));
			return;
		case 42:
			// short.Parse throws OverflowException for values outside -32768..32767.
			ShapeProperties.SetProperty(466, short.Parse(value));
			return;
		case 43:
			ShapeProperties.SetProperty(467, short.Parse(value));
			return;
		case 44:
			ShapeProperties.SetProperty(468, short.Parse(value));
			return;
		case 45:
			ShapeProperties.SetProperty(469, short.Parse(value));
			return;
		case 46:
			ShapeProperties.SetProperty(459, int.Parse(value));
			return;
		case 47:
			ShapeProperties.SetWidth(int.Parse(value));
			return;
		case 48:
			ShapeProperties.SetHeight(int.Parse(value));
			return;
		case 49:
			// The stored value is relative to the current left position, as in case 23. This case
			// also recalculates the text size from the font size.
			ShapeProperties.SetProperty(4127, int.Parse(value) - ShapeProperties.GetLeft());
			// The zero check avoids dividing by a zero vertical scale.
			if (ShapeProperties.GetVerticalScale() != 0.0)
			{
				// Divides the font size by twenty times the vertical scale and rounds. A font size
				// of 240 with scale 1.0 gives 12. Math.Round rounds halves to even, so 2.5 becomes
				// 2.
				int size = (int)Math.Round(ShapeProperties.GetFontSize() / (ShapeProperties.GetVerticalScale() * 20.0));
				// A result of 0 or less is raised to 1. For example, a font size of 5 at scale 1.0
				// gives 0.25, which rounds to 0 and is stored as 1.
				ShapeProperties.SetTextSize(size > 0 ? size : 1);
			}
			return;
		case 50:
			ShapeProperties.SetProperty(4128, int.Parse(value) - ShapeProperties.GetTop());
			return;
		case 51:
			// The parsed value is divided by the factor from UnitConverter.GetEmuPerPoint() before
			// it becomes the left position.
			ShapeProperties.SetLeft((double)(int.Parse(value) / UnitConverter.GetEmuPerPoint()));
			return;
		case 52:
			ShapeProperties.SetTop((double)(int.Parse(value) / UnitConverter.GetEmuPerPoint()));
			return;
		case 53:
			// The scaled value minus the current left wrap margin becomes the new margin, so the
			// result depends on the margin already set.
			ShapeProperties.SetWrapMarginLeft(int.Parse(value) / UnitConverter.GetEmuPerPoint() - ShapeProperties.GetWrapMarginLeft());
			return;
		case 54:
			// This case works like case 53 for the top wrap margin.
			ShapeProperties.SetWrapMarginTop(int.Parse(value) / UnitConverter.GetEmuPerPoint() - ShapeProperties.GetWrapMarginTop());
			return;
		case 55:
			ShapeProperties.SetProperty(135, Enum.Parse(typeof(TextBoxAnchor), value));
			return;
		case 56:
			ShapeProperties.SetBlackWhiteMode(int.Parse(value));
			return;
		case 57:
			((DefaultDocumentItem)ShapeProperties).SetPureBlackWhiteMode(int.Parse(value));
			return;
		case 58:
			// This calls the same setter as case 56, but with an enum value instead of an integer.
			ShapeProperties.SetBlackWhiteMode((BWMode)Enum.Parse(typeof(BWMode), value));
			return;
		case 59:
			((DefaultDocumentItem)ShapeProperties).SetPureBlackWhiteMode((BWMode)Enum.Parse(typeof(BWMode), value));
			return;
		case 60:
			ShapeProperties.SetNormalBlackWhiteMode((BWMode)Enum.Parse(typeof(BWMode), value));
			return;
		case 61:
			ShapeProperties.SetProperty(644, int.Parse(value));
			return;
		case 62:
			ShapeProperties.SetProperty(645, int.Parse(value));
			return;
		case 63:
			// Only the exact text "0" clears the filled flag.
			ShapeProperties.SetFilled(value != "0");
			return;
		case 64:
			ShapeProperties.SetProperty(720, int.Parse(value));
			return;
		case 65:
			// GetFill() returns the fill object, and the setter changes it in place. Cases 67 to
			// 69 follow the same pattern.
			ShapeProperties.GetFill().SetFillType((FillType)Enum.Parse(typeof(FillType), value));
			return;
		case 66:
			// uint.Parse rejects negative text with OverflowException. The full unsigned range is
			// accepted before IndexedColor.FromUint converts it.
			ShapeProperties.SetFillColor(IndexedColor.FromUint(uint.Parse(value)));
			return;
		case 67:
			ShapeProperties.GetFill().SetColor2(IndexedColor.FromUint(uint.Parse(value)));
			return;
		case 68:
			// The value is read as a fraction of 65536. "32768" gives 0.5 and "65536" gives 1.0.
			// Larger inputs give results above 1, and they are not clamped.
			ShapeProperties.GetFill().SetOpacity((double)(double.Parse(value) / 65536.0));
			return;
		case 69:
			ShapeProperties.GetFill().SetAngle(int.Parse(value));
			return;
		case 70:
			ShapeProperties.SetStroked(value != "0");
			return;
		case 71:
			ShapeProperties.SetProperty(442, value != "0");
			return;
		case 72:
			ShapeProperties.SetProperty(503, value != "0");
			return;
		case 73:
			ShapeProperties.SetProperty(448, IndexedColor.FromUint(uint.Parse(value)));
			return;
		case 74:
			ShapeProperties.SetProperty(508, value != "0");
			return;
		case 75:
			// long.Parse accepts ids beyond the int range.
			ShapeProperties.SetShapeId(long.Parse(value));
			return;
		case 76:
			ShapeProperties.SetShadowed(value != "0");
			return;
		case 77:
			ShapeProperties.SetExtruded(value != "0");
			return;
		case 78:
			// This case stores under id 4155. Case 23 uses 4127 and case 24 uses 4128.
			ShapeProperties.SetProperty(4155, int.Parse(value));
			return;
		case 79:
		case 80:
			// This flag is parsed as a number, unlike the "0" text comparison used elsewhere. "00"
			// gives false here, and non-numeric text throws instead of counting as true.
			ShapeProperties.SetProperty(824, int.Parse(value) != 0);
			return;
		case 81:
		case 82:
			ShapeProperties.SetProperty(825, int.Parse(value) != 0);
			return;
		case 83:
			// The flag under id 945 follows the same numeric rule as cases 79 to 82.
			ShapeProperties.SetProperty(945, int.Parse(value) != 0);
			return;
		case 84:
		case 85:
			// Both names store the parsed integer under id 4.
			ShapeProperties.SetProperty(4, int.Parse(value));
			return;
		case 86:
			// The raw text is stored as-is under id 896.
			ShapeProperties.SetProperty(896, value);
			return;
		case 87:
			// This uses the same ParseArray conversion as case 25 but stores the result under id
			// 899.
			ShapeProperties.SetProperty(899, this.ParseArray(value));
			return;
		}
	}
}
