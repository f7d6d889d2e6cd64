/*
 * Converts document-model enums (underline, text orientation, page orientation, sub/superscript,
 * style type) to and from their string forms, and resolves style names for output. Most lookups go
 * through DictionaryHelper.ujd with a fallback value, so unknown input gives a default rather than
 * an exception. ParseUnderlineStyle fills the shared static LookupTables.aian table on its first
 * call with a non-null kind and reuses it afterwards. GetStyleName does its first lookup itself
 * and passes the result to ResolveStyleName for the built-in/user check and escaping.
 */
using System;
using System.Collections.Generic;
using WelriTec.Documents;
using BookmarkStart = WelriTec.BookmarkStart;

internal partial class DocEnumConverter2
{
	/// <summary>
	/// Returns the same string for Thick and every Heavy style, and null for every other style.
	/// </summary>
	internal static string GetUnderlineName(UnderlineStyle style)
	{
		switch (style)
		{
		case UnderlineStyle.Thick:
		case UnderlineStyle.DottedHeavy:
		case UnderlineStyle.DashHeavy:
		case UnderlineStyle.DotDashHeavy:
		case UnderlineStyle.DotDotDashHeavy:
		case UnderlineStyle.WavyHeavy:
		case UnderlineStyle.DashLongHeavy:
			return BookmarkStart.b("", 9);
		default:
			return null;
		}
	}

	/// <summary>
	/// Heavy styles share a branch with their light counterpart, so the weight has to come from
	/// GetUnderlineName. Styles not listed, such as WavyDouble's relatives outside these groups,
	/// return null.
	/// </summary>
	internal static string GetUnderlineValue(UnderlineStyle style)
	{
		switch (style)
		{
		case UnderlineStyle.None:
			return BookmarkStart.b("", 1);
		case UnderlineStyle.Single:
		case UnderlineStyle.Words:
		case UnderlineStyle.Double:
		case UnderlineStyle.Thick:
			return BookmarkStart.b("", 1);
		case UnderlineStyle.Dotted:
		case UnderlineStyle.DottedHeavy:
			return BookmarkStart.b("", 1);
		case UnderlineStyle.Dash:
		case UnderlineStyle.DashHeavy:
			return BookmarkStart.b("", 1);
		case UnderlineStyle.DotDash:
		case UnderlineStyle.DotDashHeavy:
			return BookmarkStart.b("", 1);
		case UnderlineStyle.DotDotDash:
		case UnderlineStyle.DotDotDashHeavy:
			return BookmarkStart.b("", 1);
		case UnderlineStyle.Wavy:
		case UnderlineStyle.WavyHeavy:
		case UnderlineStyle.WavyDouble:
			return BookmarkStart.b("", 1);
		case UnderlineStyle.DashLong:
		case UnderlineStyle.DashLongHeavy:
			return BookmarkStart.b("", 1);
		default:
			return null;
		}
	}

	/// <summary>
	/// The order of checks matters: an empty weight, or a lowercased variant that matches, returns
	/// None before kind is looked at.
	/// </summary>
	internal static UnderlineStyle ParseUnderlineStyle(string kind, string weight, string scope, string variant)
	{
		if (string.IsNullOrEmpty(weight))
		{
			return UnderlineStyle.None;
		}
		if (!string.IsNullOrEmpty(variant) && variant.ToLower() == BookmarkStart.b("", 18))
		{
			return UnderlineStyle.None;
		}
		bool isHeavy = weight == BookmarkStart.b("", 18);
		if (kind != null)
		{
			// Built only once and then shared by every later call.
			if (LookupTables.aian == null)
			{
				LookupTables.aian = new Dictionary<string, int>(6)
				{
					{
						BookmarkStart.b("", 18),
						0
					},
					{
						BookmarkStart.b("", 18),
						1
					},
					{
						BookmarkStart.b("", 18),
						2
					},
					{
						BookmarkStart.b("", 18),
						3
					},
					{
						BookmarkStart.b("", 18),
						4
					},
					{
						BookmarkStart.b("", 18),
						5
					}
				};
			}
			int index;
			// A kind missing from the table skips the switch and falls through to the scope,
			// weight and variant checks below.
			if (LookupTables.aian.TryGetValue(kind, out index))
			{
				switch (index)
				{
				case 0:
					if (isHeavy)
					{
						return UnderlineStyle.DashHeavy;
					}
					return UnderlineStyle.Dash;
				case 1:
					if (isHeavy)
					{
						return UnderlineStyle.DashLongHeavy;
					}
					return UnderlineStyle.DashLong;
				case 2:
					if (isHeavy)
					{
						return UnderlineStyle.DotDashHeavy;
					}
					return UnderlineStyle.DotDash;
				case 3:
					if (isHeavy)
					{
						return UnderlineStyle.DotDotDashHeavy;
					}
					return UnderlineStyle.DotDotDash;
				case 4:
					if (isHeavy)
					{
						return UnderlineStyle.DottedHeavy;
					}
					return UnderlineStyle.Dotted;
				// Index 5 is the one case where the result also depends on variant (when light) or
				// on kind (when heavy), not on weight alone.
				case 5:
					if (!isHeavy)
					{
						if (variant == BookmarkStart.b("", 18))
						{
							return UnderlineStyle.WavyDouble;
						}
						return UnderlineStyle.Wavy;
					}
					if (kind == BookmarkStart.b("", 18))
					{
						return UnderlineStyle.Double;
					}
					return UnderlineStyle.WavyHeavy;
				}
			}
		}
		// These fallbacks run in a fixed order and the first match wins. For example, a matching
		// scope returns Words even when the weight or variant would also match.
		if (scope == BookmarkStart.b("", 18))
		{
			return UnderlineStyle.Words;
		}
		if (weight == BookmarkStart.b("", 18))
		{
			return UnderlineStyle.Thick;
		}
		if (weight == BookmarkStart.b("", 18))
		{
			return UnderlineStyle.Thick;
		}
		if (variant == BookmarkStart.b("", 18))
		{
			return UnderlineStyle.Double;
		}
		if (kind == BookmarkStart.b("", 18))
		{
			return UnderlineStyle.Single;
		}
		if (variant == BookmarkStart.b("", 18))
		{
			return UnderlineStyle.Single;
		}
		return UnderlineStyle.None;
	}

	internal static string GetTextOrientationName(Shape.TextOrientation orientation)
	{
		switch (orientation)
		{
		case Shape.TextOrientation.Upward:
			return BookmarkStart.b("", 5);
		case Shape.TextOrientation.HorizontalRotatedFarEast:
			return BookmarkStart.b("", 5);
		case Shape.TextOrientation.VerticalFarEast:
			return BookmarkStart.b("", 5);
		default:
			return null;
		}
	}

	/// <summary>
	/// C# % keeps the sign of the left operand. So 400 becomes 40 (HorizontalRotatedFarEast), -90
	/// stays -90 (Horizontal), 90 gives Upward and 200 gives VerticalFarEast.
	/// </summary>
	internal static Shape.TextOrientation ParseTextOrientation(string value)
	{
		int angle = NumberParser.adfw(value) % 360;
		if (angle < 0)
		{
			return Shape.TextOrientation.Horizontal;
		}
		if (angle < 45 || angle >= 315)
		{
			return Shape.TextOrientation.HorizontalRotatedFarEast;
		}
		if (angle < 135)
		{
			return Shape.TextOrientation.Upward;
		}
		return Shape.TextOrientation.VerticalFarEast;
	}

	internal static string GetSegmentBefore(string text, int count)
	{
		int index = 0;
		int code = 0;
		while (code <= count)
		{
			index = text.IndexOf((char)code);
			if (index != -1)
			{
				return text.Substring(0, index);
			}
			code++;
		}
		if (index == -1)
		{
			return null;
		}
		return text.Substring(0, index);
	}

	internal static string GetSegmentAfter(string text, int code)
	{
		int index = text.IndexOf((char)code);
		if (index != -1)
		{
			bool flag = index < text.Length - 1;
			if (flag)
			{
				return text.Substring(index + 1);
			}
		}
		return null;
	}

	/// <summary>
	/// Works out 1 plus the number of codes 0..count-1 present in text. With count 3 and codes 0
	/// and 2 present, result goes 4 to 3, giving "3". If no code is present, result is 1 and null
	/// is returned.
	/// </summary>
	internal static string GetCharIndexString(string text, int count)
	{
		int result = count + 1;
		int code = 0;
		while (code < count)
		{
			if (text.IndexOf((char)code) == -1)
			{
				result--;
			}
			code++;
		}
		if (result == 1)
		{
			return null;
		}
		return result.ToString();
	}

	internal static string GetStyleTypeName(StyleType type)
	{
		return (string)DictionaryHelper.ujd(styleTypeNames, (object)type, (object)BookmarkStart.b("", 6));
	}

	/// <summary>
	/// A built-in identifier is mapped through styleKeyNames and title-cased. Otherwise a user
	/// style with an empty Name first has style.iww called with a name formatted from Istd, and
	/// then style.Name is resolved.
	/// </summary>
	internal static string GetStyleName(Style style)
	{
		int num = 8;
		bool flag = style == null;
		if (flag)
		{
			return BookmarkStart.b("", num);
		}
		string text = AttributeParser.jqt(style.StyleIdentifier, "");
		bool flag2 = Utilities.IsNonEmptyString(text);
		if (flag2)
		{
			string text2 = (string)DictionaryHelper.ujd(styleKeyNames, text, text);
			text2 = TextConversion.ToTitleCase(text2);
			return ResolveStyleName(text2, style.StyleIdentifier);
		}
		if (style.StyleIdentifier == BuiltInStyleId.User && !Utilities.IsNonEmptyString(style.Name))
		{
			style.iww(string.Format(BookmarkStart.b("", num), style.Istd));
		}
		return ResolveStyleName(style.Name, style.StyleIdentifier);
	}

	/// <summary>
	/// The alias is used only to find the built-in id. It is the original name that gets the extra
	/// format and is escaped.
	/// </summary>
	private static string ResolveStyleName(string name, BuiltInStyleId styleId)
	{
		string text = (string)DictionaryHelper.ujd(nameAliases, name, name);
		BuiltInStyleId builtInId = AttributeParser.jrd(text);
		if (styleId == BuiltInStyleId.User)
		{
			bool flag = builtInId != BuiltInStyleId.User;
			if (flag)
			{
				// This happens only for a user style whose name resolves to a built-in id.
				name = string.Format(BookmarkStart.b("", 10), name, BookmarkStart.b("", 10));
			}
		}
		return DocumentFormatHelper.EscapeSpecialChars(name);
	}

	/// <summary>
	/// Unlike ResolveStyleName, this sanitizes the name before the alias lookup.
	/// </summary>
	internal static string ResolveAlias(string name)
	{
		name = DocumentFormatHelper.SanitizeIdentifier(name);
		return (string)DictionaryHelper.ujd(nameAliases, name, name);
	}

	internal static string GetBuiltinStyleName(int styleId)
	{
		// An empty string serves as the "not found" sentinel that sends the lookup on to
		// LocaleParser.wyq.
		string text = (string)DictionaryHelper.ujd(styleNameById, (BuiltinStyleId)styleId, "");
		bool flag = text == "";
		string result;
		if (flag)
		{
			result = LocaleParser.wyq(styleId, true);
		}
		else
		{
			result = text;
		}
		return result;
	}

	internal static int GetStyleIndex(string name)
	{
		// -1 marks a missing name, so a stored index of -1 also triggers the LocaleParser.wyq
		// fallback.
		int index = (int)DictionaryHelper.ujd(styleIndexByName, name, -1);
		bool flag = index == -1;
		int result;
		if (flag)
		{
			result = LocaleParser.wyq(name, true);
		}
		else
		{
			result = index;
		}
		return result;
	}

	internal static string GetFirstSegment(string value)
	{
		return DocEnumConverter2.GetDashSegment(value, 0);
	}

	internal static string GetSecondSegment(string value)
	{
		return DocEnumConverter2.GetDashSegment(value, 1);
	}

	/// <summary>
	/// A segment is returned only when value has exactly one dash. "a-b" gives "a" or "b", "-b"
	/// gives "" for index 0, and "a-b-c" or "ab" give null.
	/// </summary>
	private static string GetDashSegment(string value, int index)
	{
		bool flag = !Utilities.IsNonEmptyString(value);
		if (flag)
		{
			return null;
		}
		string text = value;
		char[] separators = new char[1];
		separators[0] = '-';
		string[] parts = text.Split(separators);
		bool flag2 = parts.Length == 2;
		if (flag2)
		{
			return parts[index];
		}
		return null;
	}

	internal static string GetPageOrientationName(PageOrientation orientation)
	{
		int num = 8;
		// An orientation not in the table gets a fixed fallback string.
		return (string)DictionaryHelper.ujd(pageOrientationNames, orientation, BookmarkStart.b("", num));
	}

	internal static PageOrientation ParsePageOrientation(string value)
	{
		// Unknown or null-free unmatched input defaults to Portrait.
		return (PageOrientation)DictionaryHelper.ujd(pageOrientations, value, PageOrientation.Portrait);
	}

	internal static string GetSubSuperScriptName(SubSuperScript value)
	{
		// Values missing from the table map to the empty string, and ParseSubSuperScript maps
		// unknown strings to None.
		return (string)DictionaryHelper.ujd(subSuperScriptNames, value, "");
	}

	internal static SubSuperScript ParseSubSuperScript(string value)
	{
		return (SubSuperScript)DictionaryHelper.ujd(subSuperScripts, value, SubSuperScript.None);
	}
}
