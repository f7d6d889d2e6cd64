/*
 * Translates between string names and the enum values used for paragraph, frame, line-spacing and
 * tab settings. Each Parse method maps a string to an enum value and falls back to a fixed default
 * when the input is null or unrecognised. Each Format method maps an enum value (or, for frame
 * anchors, a byte code) back to a string, and returns "" for values its switch does not list. Five
 * Parse methods build a string-to-index dictionary on their first call, store it in a field of
 * sprᷮ, and reuse it on later calls. The others test the candidate names one by one. Several
 * methods take an alternate flag that picks between two names or two results for particular
 * values.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

internal class ParagraphFormatNames
{
	/// <summary>
	/// The constructor is private and every member is static, so the class is never instantiated
	/// and is used only through its static methods.
	/// </summary>
	private ParagraphFormatNames()
	{
	}
	/// <summary>
	/// Compares the value against each name in turn, and the first match wins. One name maps
	/// explicitly to Auto, which is also the result for null or any unmatched string.
	/// </summary>
	internal static TextAlignment ParseTextAlignment(string value)
	{
		string name;
		if ((name = value) != null)
		{
			if (name == BookmarkStart.b("纉", 8))
			{
				return TextAlignment.Top;
			}
			if (name == BookmarkStart.b("纋", 8))
			{
				return TextAlignment.Center;
			}
			if (name == BookmarkStart.b("纫", 8))
			{
				return TextAlignment.Baseline;
			}
			if (name == BookmarkStart.b("纏", 8))
			{
				return TextAlignment.Bottom;
			}
			if (name == BookmarkStart.b("纭", 8))
			{
				return TextAlignment.Auto;
			}
		}
		return TextAlignment.Auto;
	}
	/// <summary>
	/// Any TextAlignment value the switch does not list, such as a cast integer outside the enum,
	/// yields an empty string rather than an exception.
	/// </summary>
	internal static string FormatTextAlignment(TextAlignment alignment)
	{
		switch (alignment)
		{
		case TextAlignment.Auto:
			return BookmarkStart.b("纉", 4);
		case TextAlignment.Top:
			return BookmarkStart.b("纉", 4);
		case TextAlignment.Center:
			return BookmarkStart.b("纉", 4);
		case TextAlignment.Baseline:
			return BookmarkStart.b("纫", 4);
		case TextAlignment.Bottom:
			return BookmarkStart.b("纭", 4);
		default:
			return "";
		}
	}
	/// <summary>
	/// Only two names are recognised. Null and every other string produce None.
	/// </summary>
	internal static DropCapPosition ParseDropCapPosition(string value)
	{
		string name;
		if ((name = value) != null)
		{
			if (name == BookmarkStart.b("绉", 14))
			{
				return DropCapPosition.Normal;
			}
			if (name == BookmarkStart.b("绋", 14))
			{
				return DropCapPosition.Margin;
			}
		}
		return DropCapPosition.None;
	}
	/// <summary>
	/// The string returned for None comes from the same kind of call as the other cases, so
	/// formatting None does not produce an empty result. Only values outside the three listed cases
	/// give "".
	/// </summary>
	internal static string FormatDropCapPosition(DropCapPosition position)
	{
		switch (position)
		{
		case DropCapPosition.None:
			return BookmarkStart.b("纋", 4);
		case DropCapPosition.Normal:
			return BookmarkStart.b("纉", 4);
		case DropCapPosition.Margin:
			return BookmarkStart.b("纋", 4);
		default:
			return "";
		}
	}
	/// <summary>
	/// The lookup table is built only while sprᷮ.lyb is null, and later calls reuse it.
	/// Dictionary.Add throws on a duplicate key, so the six names must stay distinct or the first
	/// call fails.
	/// </summary>
	internal static VerticalPosition ParseVerticalPosition(string value)
	{
		if (sprᷮ.lyb == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
			dictionary.Add(BookmarkStart.b("繙", 0), 0);
            dictionary.Add(BookmarkStart.b("縃", 0), 1);
            dictionary.Add(BookmarkStart.b("縇", 0), 2);
            dictionary.Add(BookmarkStart.b("縋", 0), 3);
            dictionary.Add(BookmarkStart.b("縏", 0), 4);
            dictionary.Add(BookmarkStart.b("縓", 0), 5);
			sprᷮ.lyb = dictionary;
		}
		int num;
		// The null check must come before TryGetValue, because Dictionary.TryGetValue throws
		// ArgumentNullException for a null key. Both null and an unknown name end up as None.
		if (value == null || !sprᷮ.lyb.TryGetValue(value, out num))
		{
			return VerticalPosition.None;
		}
		// The dictionary holds indices 0 to 5 rather than enum values, and this switch converts
		// them. For example, a name stored with index 3 returns Inside. Any new name needs both a
		// dictionary entry and a case here.
		switch (num)
		{
		case 0:
			return VerticalPosition.Top;
		case 1:
			return VerticalPosition.Center;
		case 2:
			return VerticalPosition.Bottom;
		case 3:
			return VerticalPosition.Inside;
		case 4:
			return VerticalPosition.Outside;
		case 5:
			return VerticalPosition.Inline;
		default:
			return VerticalPosition.None;
		}
	}
	/// <summary>
	/// None returns "" explicitly, which matches the default branch. Callers therefore cannot tell
	/// None apart from an unlisted value by the result.
	/// </summary>
	internal static string FormatVerticalPosition(VerticalPosition position)
	{
		switch (position)
		{
		case VerticalPosition.Inline:
			return BookmarkStart.b("纉", 8);
		case VerticalPosition.None:
			return "";
		case VerticalPosition.Top:
			return BookmarkStart.b("纉", 8);
		case VerticalPosition.Center:
			return BookmarkStart.b("纉", 8);
		case VerticalPosition.Bottom:
			return BookmarkStart.b("纉", 8);
		case VerticalPosition.Inside:
			return BookmarkStart.b("纉", 8);
		case VerticalPosition.Outside:
			return BookmarkStart.b("纉", 8);
		default:
			return "";
		}
	}
	/// <summary>
	/// Each comparison is checked in order, and null or any unmatched name gives None.
	/// </summary>
	internal static HorizontalPosition ParseHorizontalPosition(string value)
	{
		string name;
		if ((name = value) != null)
		{
			if (name == BookmarkStart.b("絉", 2))
			{
				return HorizontalPosition.Inside;
			}
			if (name == BookmarkStart.b("絋", 2))
			{
				return HorizontalPosition.Outside;
			}
			if (name == BookmarkStart.b("絍", 2))
			{
                return HorizontalPosition.Left;
			}
			if (name == BookmarkStart.b("絏", 2))
			{
				return HorizontalPosition.Center;
			}
			if (name == BookmarkStart.b("絑", 2))
			{
				return HorizontalPosition.Right;
			}
		}
		return HorizontalPosition.None;
	}
	internal static string FormatHorizontalPosition(HorizontalPosition position)
	{
		switch (position)
		{
		case HorizontalPosition.Inside:
			return BookmarkStart.b("纋", 5);
		case HorizontalPosition.Outside:
			return BookmarkStart.b("纋", 5);
		case HorizontalPosition.Left:
			return BookmarkStart.b("纋", 5);
		case HorizontalPosition.Center:
			return BookmarkStart.b("纋", 5);
		case HorizontalPosition.Right:
			return BookmarkStart.b("纋", 5);
		default:
			return "";
		}
	}
	/// <summary>
	/// The fallback is Page, the same value the first name maps to. So an unrecognised or null
	/// string cannot be told apart from an explicit Page.
	/// </summary>
	internal static FrameHorzAnchor ParseFrameHorzAnchor(string value)
	{
		string name;
		if ((name = value) != null)
		{
			if (name == BookmarkStart.b("絓", 0))
			{
				return FrameHorzAnchor.Page;
			}
			if (name == BookmarkStart.b("絑", 0))
			{
				return FrameHorzAnchor.Column;
			}
			if (name == BookmarkStart.b("絏", 0))
			{
				return FrameHorzAnchor.Margin;
			}
		}
		return FrameHorzAnchor.Page;
	}
	/// <summary>
	/// Takes a raw byte instead of a FrameHorzAnchor. Only codes 0, 1 and 2 produce a name, and
	/// every other byte, for example 3 or 255, returns "".
	/// </summary>
	internal static string FormatFrameHorzCode(byte code)
	{
		switch (code)
		{
		case 0:
			return BookmarkStart.b("纓", 19);
		case 1:
			return BookmarkStart.b("纋", 19);
		case 2:
			return BookmarkStart.b("纋", 19);
		default:
			return "";
		}
	}
	/// <summary>
	/// Unmatched or null input falls back to Page, the same value the third name yields.
	/// </summary>
	internal static FrameVertAnchor ParseFrameVertAnchor(string value)
	{
		string name;
		if ((name = value) != null)
		{
			if (name == BookmarkStart.b("絑", 1))
			{
				return FrameVertAnchor.Text;
			}
			if (name == BookmarkStart.b("結", 1))
			{
				return FrameVertAnchor.Margin;
			}
			if (name == BookmarkStart.b("絁", 1))
			{
				return FrameVertAnchor.Page;
			}
		}
		return FrameVertAnchor.Page;
	}
	/// <summary>
	/// Like FormatFrameHorzCode, this works on a byte, and only codes 0 to 2 are mapped. Any other
	/// code returns "".
	/// </summary>
	internal static string FormatFrameVertCode(byte code)
	{
		switch (code)
		{
		case 0:
			return BookmarkStart.b("纉", 13);
		case 1:
			return BookmarkStart.b("纉", 13);
		case 2:
			return BookmarkStart.b("纋", 13);
		default:
			return "";
		}
	}
	/// <summary>
	/// The seven names are cached lazily in sprᷮ.lyc on the first call, and their keys must be
	/// distinct for the Add calls to succeed.
	/// </summary>
	internal static FrameTextWrap ParseFrameTextWrap(string value)
	{
		if (sprᷮ.lyc == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
            dictionary.Add(BookmarkStart.b("繃", 1), 0);
			dictionary.Add(BookmarkStart.b("繅", 1), 1);
			dictionary.Add(BookmarkStart.b("繉", 1), 2);
			dictionary.Add(BookmarkStart.b("繇", 1), 3);
			dictionary.Add(BookmarkStart.b("繎", 1), 4);
			dictionary.Add(BookmarkStart.b("繒", 1), 5);
			dictionary.Add(BookmarkStart.b("繑", 1), 6);
			sprᷮ.lyc = dictionary;
		}
		int num;
		if (value == null || !sprᷮ.lyc.TryGetValue(value, out num))
		{
			return FrameTextWrap.None;
		}
		// Indices 1 and 2 both give NotBeside. Index 6 and any unknown or null string both give
		// None.
		switch (num)
		{
		case 0:
			return FrameTextWrap.Auto;
		case 1:
			return FrameTextWrap.NotBeside;
		case 2:
			return FrameTextWrap.NotBeside;
		case 3:
			return FrameTextWrap.Around;
		case 4:
			return FrameTextWrap.Tight;
		case 5:
			return FrameTextWrap.Through;
		case 6:
			return FrameTextWrap.None;
		default:
			return FrameTextWrap.None;
		}
	}
	/// <summary>
	/// The alternate flag only matters for NotBeside, where it chooses between two names. Every
	/// other wrap value ignores it.
	/// </summary>
	internal static string FormatFrameTextWrap(FrameTextWrap wrap, bool alternate)
	{
		switch (wrap)
		{
		case FrameTextWrap.Around:
			return BookmarkStart.b("纉", 3);
		case FrameTextWrap.None:
			return BookmarkStart.b("纫", 3);
		case FrameTextWrap.NotBeside:
		{
			string result;
			if (alternate)
			{
				result = BookmarkStart.b("纉", 3);
			}
			else
			{
				result = BookmarkStart.b("纊", 3);
			}
			return result;
		}
		case FrameTextWrap.Tight:
			return BookmarkStart.b("纋", 3);
		case FrameTextWrap.Through:
			return BookmarkStart.b("纋", 3);
		case FrameTextWrap.Auto:
			return BookmarkStart.b("纋", 3);
		default:
			return "";
		}
	}
	/// <summary>
	/// Two different names both map to AtLeast. Null and unmatched strings give Auto.
	/// </summary>
	internal static FrameSizeRule ParseFrameSizeRule(string value)
	{
		string name;
		if ((name = value) != null)
		{
			if (name == BookmarkStart.b("綋", 7))
			{
				return FrameSizeRule.Auto;
			}
			if (name == BookmarkStart.b("綉", 7))
			{
				return FrameSizeRule.Exact;
			}
			if (name == BookmarkStart.b("綏", 7))
			{
				return FrameSizeRule.AtLeast;
			}
			if (name == BookmarkStart.b("綍", 7))
			{
				return FrameSizeRule.AtLeast;
			}
		}
		return FrameSizeRule.Auto;
	}
	/// <summary>
	/// The alternate flag only changes the result for AtLeast. Exact and Auto return the same name
	/// whatever the flag is.
	/// </summary>
	internal static string FormatFrameSizeRule(FrameSizeRule rule, bool alternate)
	{
		switch (rule)
		{
		case FrameSizeRule.Exact:
			return BookmarkStart.b("纉", 11);
		case FrameSizeRule.Auto:
			return BookmarkStart.b("纉", 11);
		case FrameSizeRule.AtLeast:
		{
			string result;
			if (alternate)
			{
				result = BookmarkStart.b("纉", 11);
			}
			else
			{
				result = BookmarkStart.b("纋", 11);
			}
			return result;
		}
		default:
			return "";
		}
	}
	/// <summary>
	/// Unmatched or null input defaults to AtLeast, the same value the first name produces.
	/// </summary>
	internal static LineSpacingRule ParseLineSpacingRule(string value)
	{
		string name;
		if ((name = value) != null)
		{
			if (name == BookmarkStart.b("綕", 5))
			{
				return LineSpacingRule.AtLeast;
			}
			if (name == BookmarkStart.b("綅", 5))
			{
				return LineSpacingRule.Exactly;
			}
			if (name == BookmarkStart.b("綇", 5))
			{
				return LineSpacingRule.Multiple;
			}
		}
		return LineSpacingRule.AtLeast;
	}
	/// <summary>
	/// The alternate flag selects one of two names only for AtLeast. Exactly and Multiple ignore
	/// it.
	/// </summary>
	internal static string FormatLineSpacingRule(LineSpacingRule rule, bool alternate)
	{
		switch (rule)
		{
		case LineSpacingRule.AtLeast:
		{
			string result;
			if (alternate)
			{
				result = BookmarkStart.b("纋", 12);
			}
			else
			{
				result = BookmarkStart.b("纫", 12);
			}
			return result;
		}
		case LineSpacingRule.Exactly:
			return BookmarkStart.b("纉", 12);
		case LineSpacingRule.Multiple:
			return BookmarkStart.b("纉", 12);
		default:
			return "";
		}
	}
	/// <summary>
	/// The table for sprᷮ.lyd uses a collection initializer, which calls Add for each pair, so a
	/// duplicate name throws on the first call just as in the other cached tables.
	/// </summary>
	internal static HorizontalAlignment ParseHorizontalAlignment(string value, bool alternate)
	{
		if (sprᷮ.lyd == null)
		{
			sprᷮ.lyd = new Dictionary<string, int>(7)
			{
				{
					BookmarkStart.b("經", 2),
					0
				},
				{
					BookmarkStart.b("絑", 2),
					1
				},
				{
					BookmarkStart.b("絒", 2),
					2
				},
				{
					BookmarkStart.b("絓", 2),
					3
				},
				{
					BookmarkStart.b("絔", 2),
					4
				},
				{
					BookmarkStart.b("絕", 2),
					5
				},
				{
					BookmarkStart.b("絖", 2),
					6
				}
			};
		}
		int num;
		// If the value is null, not found, or maps to an index without a case, control falls
		// through to the final return Left.
		if (value != null && sprᷮ.lyd.TryGetValue(value, out num))
		{
			// Indices 1 and 3 depend on alternate and mirror each other. For example, index 1
			// gives Right when alternate is true and Left when it is false, while index 3 gives
			// Left and Right respectively. Index 4 always gives Right, whatever the flag is.
			switch (num)
			{
			case 0:
				return HorizontalAlignment.Left;
			case 1:
			{
				HorizontalAlignment result;
				if (alternate)
				{
					result = HorizontalAlignment.Right;
				}
				else
				{
					result = HorizontalAlignment.Left;
				}
				return result;
			}
			case 2:
				return HorizontalAlignment.Center;
			case 3:
			{
				HorizontalAlignment result;
				if (alternate)
				{
					result = HorizontalAlignment.Left;
				}
				else
				{
					result = HorizontalAlignment.Right;
				}
				return result;
			}
			case 4:
				return HorizontalAlignment.Right;
			case 5:
				return HorizontalAlignment.Justify;
			case 6:
				return HorizontalAlignment.Distribute;
			}
		}
		return HorizontalAlignment.Left;
	}
	/// <summary>
	/// The alternate flag affects Left and Right, choosing between two names for each. Center,
	/// Justify and Distribute ignore it.
	/// </summary>
	internal static string FormatHorizontalAlignment(HorizontalAlignment alignment, bool alternate)
	{
		switch (alignment)
		{
		case HorizontalAlignment.Left:
		{
			string result;
			if (alternate)
			{
				result = BookmarkStart.b("締", 17);
			}
			else
			{
				result = BookmarkStart.b("緔", 17);
			}
			return result;
		}
		case HorizontalAlignment.Center:
			return BookmarkStart.b("締", 17);
		case HorizontalAlignment.Right:
		{
			string result;
			if (alternate)
			{
				result = BookmarkStart.b("緒", 17);
			}
			else
			{
				result = BookmarkStart.b("締", 17);
			}
			return result;
		}
		case HorizontalAlignment.Justify:
			return BookmarkStart.b("締", 17);
		case HorizontalAlignment.Distribute:
			return BookmarkStart.b("締", 17);
		default:
			return "";
		}
	}
	/// <summary>
	/// Seven names are cached in sprᷮ.lye on first use. Null and unknown strings return NoLeader,
	/// which index 0 also produces.
	/// </summary>
	internal static TabLeader ParseTabLeader(string value)
	{
		if (sprᷮ.lye == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			dictionary.Add(BookmarkStart.b("緕", 4), 0);
			dictionary.Add(BookmarkStart.b("緓", 4), 1);
			dictionary.Add(BookmarkStart.b("緑", 4), 2);
			dictionary.Add(BookmarkStart.b("総", 4), 3);
			dictionary.Add(BookmarkStart.b("緍", 4), 4);
			dictionary.Add(BookmarkStart.b("緙", 4), 5);
			dictionary.Add(BookmarkStart.b("緗", 4), 6);
			sprᷮ.lye = dictionary;
		}
		int num;
		if (value == null || !sprᷮ.lye.TryGetValue(value, out num))
		{
			return TabLeader.NoLeader;
		}
		// Indices 5 and 6 both give MiddleDot, so two different names parse to the same leader.
		switch (num)
		{
		case 0:
			return TabLeader.NoLeader;
		case 1:
			return TabLeader.Dotted;
		case 2:
			return TabLeader.Hyphenated;
		case 3:
			return TabLeader.Single;
		case 4:
			return TabLeader.Heavy;
		case 5:
			return TabLeader.MiddleDot;
		case 6:
			return TabLeader.MiddleDot;
		default:
			return TabLeader.NoLeader;
		}
	}
	/// <summary>
	/// The alternate flag only changes the name chosen for MiddleDot. The other leaders ignore it.
	/// </summary>
	internal static string FormatTabLeader(TabLeader leader, bool alternate)
	{
		switch (leader)
		{
		case TabLeader.NoLeader:
			return BookmarkStart.b("纉", 16);
		case TabLeader.Dotted:
			return BookmarkStart.b("纉", 16);
		case TabLeader.Hyphenated:
			return BookmarkStart.b("纉", 16);
		case TabLeader.Single:
			return BookmarkStart.b("纉", 16);
		case TabLeader.Heavy:
			return BookmarkStart.b("纉", 16);
		case TabLeader.MiddleDot:
		{
			string result;
			if (alternate)
			{
				result = BookmarkStart.b("纉", 16);
			}
			else
			{
				result = BookmarkStart.b("纫", 16);
			}
			return result;
		}
		default:
			return "";
		}
	}
	/// <summary>
	/// Ten names are cached in sprᷮ.lyf on the first call, and the later TryGetValue calls rely on
	/// that table being present.
	/// </summary>
	internal static TabJustification ParseTabJustification(string value)
	{
		if (sprᷮ.lyf == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
			dictionary.Add(BookmarkStart.b("綗", 16), 0);
			dictionary.Add(BookmarkStart.b("継", 16), 1);
			dictionary.Add(BookmarkStart.b("綛", 16), 2);
			dictionary.Add(BookmarkStart.b("綝", 16), 3);
			dictionary.Add(BookmarkStart.b("綟", 16), 4);
			dictionary.Add(BookmarkStart.b("綡", 16), 5);
			dictionary.Add(BookmarkStart.b("綣", 16), 6);
			dictionary.Add(BookmarkStart.b("綥", 16), 7);
			dictionary.Add(BookmarkStart.b("綧", 16), 8);
			dictionary.Add(BookmarkStart.b("綩", 16), 9);
			sprᷮ.lyf = dictionary;
		}
		int num;
		if (value == null || !sprᷮ.lyf.TryGetValue(value, out num))
		{
			return TabJustification.Clear;
		}
		// Several pairs of indices collapse to one value: 1 and 2 give Left, 4 and 5 give Right,
		// and 8 and 9 give List. Index 0, null and unknown names give Clear.
		switch (num)
		{
		case 0:
			return TabJustification.Clear;
		case 1:
			return TabJustification.Left;
		case 2:
			return TabJustification.Left;
		case 3:
			return TabJustification.Centered;
		case 4:
			return TabJustification.Right;
		case 5:
			return TabJustification.Right;
		case 6:
			return TabJustification.Decimal;
		case 7:
			return TabJustification.Bar;
		case 8:
			return TabJustification.List;
		case 9:
			return TabJustification.List;
		default:
			return TabJustification.Clear;
		}
	}
	/// <summary>
	/// Only List uses the alternate flag to choose between two names. The other justifications
	/// ignore it, and values outside the listed cases return "".
	/// </summary>
	internal static string FormatTabJustification(TabJustification justification, bool alternate)
	{
		switch (justification)
		{
		case TabJustification.Left:
			return BookmarkStart.b("締", 10);
		case TabJustification.Centered:
			return BookmarkStart.b("締", 10);
		case TabJustification.Right:
			return BookmarkStart.b("締", 10);
		case TabJustification.Decimal:
			return BookmarkStart.b("締", 10);
		case TabJustification.Bar:
			return BookmarkStart.b("締", 10);
		case TabJustification.List:
		{
			string result;
			if (alternate)
			{
				result = BookmarkStart.b("績", 10);
			}
			else
			{
				result = BookmarkStart.b("緔", 10);
			}
			return result;
		}
		case TabJustification.Clear:
			return BookmarkStart.b("締", 10);
		default:
			return "";
		}
	}
}
