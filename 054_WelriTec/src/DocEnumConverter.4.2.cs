/*
 * Converts document enum values to and from their string names in both directions: property value
 * types, fill and shade types, footnote settings, font family and pitch, text wrapping and border
 * styles. Every parse method falls back to a fixed default when the name is null or matches
 * nothing, so a parse never fails. Each ToName method either returns null or a fixed string for
 * values it does not handle. The shade and border parsers build a name-to-index dictionary on
 * first use, keep it in LookupTables, and then switch on the index. The font and footnote-position
 * conversions look values up through DictionaryHelper.GetValue with a fallback.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using System;
using System.Collections.Generic;

internal partial class DocEnumConverter
{
	/// <summary>
	/// Double and Int share one result. Any other value, such as an unlisted type, returns null, so
	/// callers must handle null.
	/// </summary>
	internal static string PropertyValueTypeToString(PropertyValueType valueType)
	{
		switch (valueType)
		{
		case PropertyValueType.Boolean:
			return ColumnCollection.b("", 17);
		case PropertyValueType.Date:
			return ColumnCollection.b("", 17);
		case PropertyValueType.Double:
		case PropertyValueType.Int:
			return ColumnCollection.b("", 17);
		default:
			return null;
		}
	}

	/// <summary>
	/// A null or unmatched name yields Solid. Only the second comparison depends on the
	/// FillProvider, which ResolveFillType uses to pick a shade variant.
	/// </summary>
	internal static FillType ParseFillType(string name, FillProvider fill)
	{
		if (name != null)
		{
			if (name == ColumnCollection.b("", 15))
			{
				return FillType.Picture;
			}
			if (name == ColumnCollection.b("", 15))
			{
				return ResolveFillType(fill);
			}
			if (name == ColumnCollection.b("", 15))
			{
				return FillType.Solid;
			}
			if (name == ColumnCollection.b("", 15))
			{
				return FillType.Solid;
			}
		}
		return FillType.Solid;
	}

	/// <summary>
	/// A null provider, a null shade name or an unknown shade name all give plain Shade. Otherwise
	/// the index picks the variant. For example, a name stored with index 4 falls into the 3–5
	/// group and yields ShadeCenter.
	/// </summary>
	private static FillType ResolveFillType(FillProvider fill)
	{
		if (fill == null)
		{
			return FillType.Shade;
		}
		string text = fill.GetShadeTypeName();
		if (text != null)
		{
			// The six-entry table is built on the first call that reaches this point, stored in
			// LookupTables.ShadeTypeIndex and reused by later calls.
			if (LookupTables.ShadeTypeIndex == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add(ColumnCollection.b("", 10), 0);
				dictionary.Add(ColumnCollection.b("", 10), 1);
				dictionary.Add(ColumnCollection.b("", 10), 2);
				dictionary.Add(ColumnCollection.b("", 10), 3);
				dictionary.Add(ColumnCollection.b("", 10), 4);
				dictionary.Add(ColumnCollection.b("", 10), 5);
				LookupTables.ShadeTypeIndex = dictionary;
			}
			if (LookupTables.ShadeTypeIndex.TryGetValue(text, out int value))
			{
				switch (value)
				{
				case 0:
				case 1:
					return FillType.ShadeScale;
				case 2:
					return FillType.ShadeShape;
				case 3:
				case 4:
				case 5:
					return FillType.ShadeCenter;
				}
			}
		}
		return FillType.Shade;
	}

	/// <summary>
	/// All five shade variants collapse to one name, so the variant is lost here.
	/// ShadeFillTypeToName carries that detail separately. Unlisted values return null.
	/// </summary>
	internal static string FillTypeToName(FillType fillType)
	{
		switch (fillType)
		{
		case FillType.Solid:
			return ColumnCollection.b("", 9);
		case FillType.Picture:
			return ColumnCollection.b("", 9);
		case FillType.Shade:
		case FillType.ShadeCenter:
		case FillType.ShadeShape:
		case FillType.ShadeScale:
		case FillType.ShadeTitle:
			return ColumnCollection.b("", 9);
		}
		return null;
	}

	/// <summary>
	/// Shade and ShadeShape share a name, and so do ShadeScale and ShadeTitle. Solid, Picture and
	/// unlisted values return null.
	/// </summary>
	internal static string ShadeFillTypeToName(FillType fillType)
	{
		switch (fillType)
		{
		case FillType.Shade:
		case FillType.ShadeShape:
			return ColumnCollection.b("", 19);
		case FillType.ShadeCenter:
			return ColumnCollection.b("", 19);
		case FillType.ShadeScale:
		case FillType.ShadeTitle:
			return ColumnCollection.b("", 19);
		default:
			return null;
		}
	}

	/// <summary>
	/// RestartPage is the only rule given a name. Every other rule returns null.
	/// </summary>
	internal static string FootnoteRestartRuleToString(FootnoteRestartRule rule)
	{
		if (rule == FootnoteRestartRule.RestartPage)
		{
			return ColumnCollection.b("", 19);
		}
		return null;
	}

	/// <summary>
	/// Any string that differs from the single compared name, null included, gives DoNotRestart.
	/// </summary>
	internal static FootnoteRestartRule ParseFootnoteRestartRule(string name)
	{
		if (!(name == ColumnCollection.b("", 7)))
		{
			return FootnoteRestartRule.DoNotRestart;
		}
		return FootnoteRestartRule.RestartPage;
	}

	/// <summary>
	/// An enum value missing from the table maps to an empty string rather than null. The matching
	/// parse below falls back to FontFamily.Auto.
	/// </summary>
	internal static string FontFamilyToName(FontFamily family)
	{
		return (string)DictionaryHelper.GetValue(fontFamilyNames, family, "");
	}

	internal static FontFamily ParseFontFamily(string name)
	{
		return (FontFamily)DictionaryHelper.GetValue(fontFamilyByName, name, FontFamily.Auto);
	}

	internal static string FontPitchToName(FontPitch pitch)
	{
		return (string)DictionaryHelper.GetValue(fontPitchNames, pitch, "");
	}

	/// <summary>
	/// An unknown or absent name falls back to FontPitch.Default.
	/// </summary>
	internal static FontPitch ParseFontPitch(string name)
	{
		return (FontPitch)DictionaryHelper.GetValue(fontPitchByName, name, FontPitch.Default);
	}

	/// <summary>
	/// An unknown name falls back to PrintAtBottomOfPage. The reverse lookup below gives an empty
	/// string for unknown positions.
	/// </summary>
	internal static FootnotePosition ParseFootnotePosition(string name)
	{
		return (FootnotePosition)DictionaryHelper.GetValue(footnotePositionByName, name, FootnotePosition.PrintAtBottomOfPage);
	}

	internal static string FootnotePositionToName(FootnotePosition position)
	{
		return (string)DictionaryHelper.GetValue(footnotePositionNames, position, "");
	}

	/// <summary>
	/// The order of checks decides the result. TopAndBottom and Through win over any wrapping type.
	/// Behind or InFrontOfText get their own name only when the type is Both. Otherwise a Left,
	/// Right or Largest type decides. For example, Behind with Left fails the second check and
	/// returns the Left name.
	/// </summary>
	internal static string TextWrappingToName(TextWrappingStyle style, TextWrappingType type)
	{
		if (style == TextWrappingStyle.TopAndBottom)
		{
			return ColumnCollection.b("", 13);
		}
		if ((style == TextWrappingStyle.Behind || style == TextWrappingStyle.InFrontOfText) && type == TextWrappingType.Both)
		{
			return ColumnCollection.b("", 13);
		}
		if (style == TextWrappingStyle.Through)
		{
			return ColumnCollection.b("", 13);
		}
		switch (type)
		{
		case TextWrappingType.Left:
			return ColumnCollection.b("", 13);
		case TextWrappingType.Right:
			return ColumnCollection.b("", 13);
		case TextWrappingType.Largest:
			return ColumnCollection.b("", 13);
		}
		// This is reached only when the type is not Left, Right or Largest. Other styles that get
		// this far return null.
		if (style == TextWrappingStyle.Square || style == TextWrappingStyle.Tight)
		{
			return ColumnCollection.b("", 13);
		}
		return null;
	}

	/// <summary>
	/// The first two comparisons both yield Square. A null or unmatched name gives Behind.
	/// </summary>
	internal static TextWrappingStyle ParseTextWrappingStyle(string name)
	{
		string text = name;
		if (text != null)
		{
			if (text == ColumnCollection.b("", 6))
			{
				return TextWrappingStyle.Square;
			}
			if (text == ColumnCollection.b("", 6))
			{
				return TextWrappingStyle.Square;
			}
			if (text == ColumnCollection.b("", 6))
			{
				return TextWrappingStyle.TopAndBottom;
			}
		}
		return TextWrappingStyle.Behind;
	}

	/// <summary>
	/// A null or unmatched name gives Both.
	/// </summary>
	internal static TextWrappingType ParseTextWrappingType(string name)
	{
		string text = name;
		if (text != null)
		{
			if (text == ColumnCollection.b("", 3))
			{
				return TextWrappingType.Left;
			}
			if (text == ColumnCollection.b("", 3))
			{
				return TextWrappingType.Right;
			}
			if (text == ColumnCollection.b("", 3))
			{
				return TextWrappingType.Largest;
			}
		}
		return TextWrappingType.Both;
	}

	/// <summary>
	/// Dashed variants share one name, and the double-line, multi-line and DoubleWave styles share
	/// another. Single, Thick, Hairline, Triple, Wave, DashDotStroker and any unlisted value fall
	/// to the default, so this method never returns null.
	/// </summary>
	internal static string BorderStyleToName(BorderStyle borderStyle)
	{
		switch (borderStyle)
		{
		case BorderStyle.None:
			return ColumnCollection.b("", 2);
		case BorderStyle.Dot:
			return ColumnCollection.b("", 2);
		case BorderStyle.DashLargeGap:
		case BorderStyle.DotDash:
		case BorderStyle.DotDotDash:
		case BorderStyle.DashSmallGap:
			return ColumnCollection.b("", 2);
		case BorderStyle.Double:
		case BorderStyle.ThinThickSmallGap:
		case BorderStyle.ThickThinSmallGap:
		case BorderStyle.ThinThickThinSmallGap:
		case BorderStyle.ThinThickMediumGap:
		case BorderStyle.ThickThinMediumGap:
		case BorderStyle.ThinThickThinMediumGap:
		case BorderStyle.ThinThickLargeGap:
		case BorderStyle.ThickThinLargeGap:
		case BorderStyle.ThinThickThinLargeGap:
		case BorderStyle.DoubleWave:
			return ColumnCollection.b("", 2);
		case BorderStyle.Emboss3D:
			return ColumnCollection.b("", 2);
		case BorderStyle.Engrave3D:
			return ColumnCollection.b("", 2);
		case BorderStyle.Outset:
			return ColumnCollection.b("", 2);
		case BorderStyle.Inset:
			return ColumnCollection.b("", 2);
		case BorderStyle.Single:
		case BorderStyle.Thick:
		case BorderStyle.Hairline:
		case BorderStyle.Triple:
		case BorderStyle.Wave:
		case BorderStyle.DashDotStroker:
		default:
			return ColumnCollection.b("", 2);
		}
	}

	/// <summary>
	/// The nine-entry table is built once and stored in LookupTables.BorderStyleIndex. Each index
	/// returns a single style, so a grouped style written by BorderStyleToName reads back as that
	/// group's representative. A null or unknown name gives Single.
	/// </summary>
	internal static BorderStyle ParseBorderStyle(string name)
	{
		string text = name;
		if (text != null)
		{
			if (LookupTables.BorderStyleIndex == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
				dictionary.Add(ColumnCollection.b("", 2), 0);
				dictionary.Add(ColumnCollection.b("", 2), 1);
				dictionary.Add(ColumnCollection.b("", 2), 2);
				dictionary.Add(ColumnCollection.b("", 2), 3);
				dictionary.Add(ColumnCollection.b("", 2), 4);
				dictionary.Add(ColumnCollection.b("", 2), 5);
				dictionary.Add(ColumnCollection.b("", 2), 6);
				dictionary.Add(ColumnCollection.b("", 2), 7);
				dictionary.Add(ColumnCollection.b("", 2), 8);
				LookupTables.BorderStyleIndex = dictionary;
			}
			if (LookupTables.BorderStyleIndex.TryGetValue(text, out int value))
			{
				switch (value)
				{
				case 0:
					return BorderStyle.Dot;
				case 1:
					return BorderStyle.DashLargeGap;
				case 2:
					return BorderStyle.Double;
				case 3:
					return BorderStyle.Emboss3D;
				case 4:
					return BorderStyle.Engrave3D;
				case 5:
					return BorderStyle.Outset;
				case 6:
					return BorderStyle.Inset;
				case 7:
					return BorderStyle.None;
				case 8:
					return BorderStyle.Single;
				}
			}
		}
		return BorderStyle.Single;
	}
}
