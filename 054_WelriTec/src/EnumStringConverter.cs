/*
 * Converts between string tokens and library enum values, with one Parse and one Format method per
 * enum and two formatters for small byte values. Each token is the result of
 * WelriTec.BookmarkStart.b, called with a fixed numeric argument per method. Parse methods compare
 * the input with ordinal, case-sensitive equality, either token by token or through a static
 * dictionary that maps each token to a case index and is built lazily. Null or unknown input gives
 * a fixed default that differs from enum to enum. Format methods return an empty string for
 * members they do not list, and some take a flag that chooses between two tokens for a single
 * member.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Holds no instance state; the five static dictionaries are the only shared state, and each is
/// filled by its own Parse method the first time that method receives a non-null value.
/// </summary>
internal class EnumStringConverter
{
	/// <summary>
	/// Token-to-index table for ParseVerticalPosition; null until first needed, then reused by
	/// every later call.
	/// </summary>
	private static Dictionary<string, int> verticalPositionKeys;

	/// <summary>
	/// Token-to-index table for ParsePatternStyle, built lazily the same way.
	/// </summary>
	private static Dictionary<string, int> patternStyleKeys;

	/// <summary>
	/// Token-to-index table for ParseHorizontalAlignment, built lazily the same way.
	/// </summary>
	private static Dictionary<string, int> horizontalAlignmentKeys;

	/// <summary>
	/// Token-to-index table for ParseTabLeader, built lazily the same way.
	/// </summary>
	private static Dictionary<string, int> tabLeaderKeys;

	/// <summary>
	/// Token-to-index table for ParseTabJustification, built lazily the same way.
	/// </summary>
	private static Dictionary<string, int> tabJustificationKeys;

	/// <summary>
	/// Private so the class cannot be instantiated; callers use only the static members.
	/// </summary>
	private EnumStringConverter()
	{
	}

	/// <summary>
	/// Compares value with five tokens in order and returns the first match; the last token maps to
	/// Auto and the fallback is also Auto, so null or unmatched text gives the same result as that
	/// token.
	/// </summary>
	internal static WelriTec.Documents.TextAlignment ParseTextAlignment(string value)
	{
		if (value != null)
		{
			// String equality is ordinal and case-sensitive, so text that differs only in letter
			// case falls through to Auto.
			if (value == WelriTec.BookmarkStart.b("", 13))
			{
				return WelriTec.Documents.TextAlignment.Top;
			}
			if (value == WelriTec.BookmarkStart.b("", 13))
			{
				return WelriTec.Documents.TextAlignment.Center;
			}
			if (value == WelriTec.BookmarkStart.b("", 13))
			{
				return WelriTec.Documents.TextAlignment.Baseline;
			}
			if (value == WelriTec.BookmarkStart.b("", 13))
			{
				return WelriTec.Documents.TextAlignment.Bottom;
			}
			if (value == WelriTec.BookmarkStart.b("", 13))
			{
				return WelriTec.Documents.TextAlignment.Auto;
			}
		}
		return WelriTec.Documents.TextAlignment.Auto;
	}

	/// <summary>
	/// Writes one token for each of the five listed members; any other integer cast to the enum
	/// returns an empty string.
	/// </summary>
	internal static string FormatTextAlignment(WelriTec.Documents.TextAlignment value)
	{
		switch (value)
		{
		case WelriTec.Documents.TextAlignment.Top:
			return WelriTec.BookmarkStart.b("", 14);
		case WelriTec.Documents.TextAlignment.Center:
			return WelriTec.BookmarkStart.b("", 14);
		case WelriTec.Documents.TextAlignment.Baseline:
			return WelriTec.BookmarkStart.b("", 14);
		case WelriTec.Documents.TextAlignment.Bottom:
			return WelriTec.BookmarkStart.b("", 14);
		case WelriTec.Documents.TextAlignment.Auto:
			return WelriTec.BookmarkStart.b("", 14);
		default:
			return "";
		}
	}

	/// <summary>
	/// Maps three tokens onto RowHeightRule; null or unmatched input returns Auto, the same as the
	/// first token.
	/// </summary>
	internal static RowHeightRule ParseToggleState(string value)
	{
		if (value != null)
		{
			if (value == WelriTec.BookmarkStart.b("", 8))
			{
				return RowHeightRule.Auto;
			}
			if (value == WelriTec.BookmarkStart.b("", 8))
			{
				return RowHeightRule.AtLeast;
			}
			if (value == WelriTec.BookmarkStart.b("", 8))
			{
				return RowHeightRule.Exactly;
			}
		}
		return RowHeightRule.Auto;
	}

	/// <summary>
	/// Values outside Auto, AtLeast and Exactly, such as an out-of-range cast integer, yield an
	/// empty string.
	/// </summary>
	internal static string FormatToggleState(RowHeightRule value)
	{
		switch (value)
		{
		case RowHeightRule.Auto:
			return WelriTec.BookmarkStart.b("", 5);
		case RowHeightRule.AtLeast:
			return WelriTec.BookmarkStart.b("", 5);
		case RowHeightRule.Exactly:
			return WelriTec.BookmarkStart.b("", 5);
		default:
			return "";
		}
	}

	/// <summary>
	/// Looks the value up in verticalPositionKeys and maps the stored index 0 to 5 onto Top,
	/// Center, Bottom, Inside, Outside and Inline; for example, the token added with index 3
	/// returns Inside. Null or unknown text returns None.
	/// </summary>
	internal static WelriTec.VerticalPosition ParseVerticalPosition(string value)
	{
		int num;
		if (value != null)
		{
			// The table is built in a local and assigned to the field only after all six Adds
			// succeed; Add throws on a repeated key, so the tokens must stay distinct or the first
			// call throws and the field stays null for the next attempt.
			if (verticalPositionKeys == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add(WelriTec.BookmarkStart.b("", 12), 0);
				dictionary.Add(WelriTec.BookmarkStart.b("", 12), 1);
				dictionary.Add(WelriTec.BookmarkStart.b("", 12), 2);
				dictionary.Add(WelriTec.BookmarkStart.b("", 12), 3);
				dictionary.Add(WelriTec.BookmarkStart.b("", 12), 4);
				dictionary.Add(WelriTec.BookmarkStart.b("", 12), 5);
				verticalPositionKeys = dictionary;
			}
			// The dictionary uses the default ordinal string comparer, so lookup is
			// case-sensitive; a miss skips the switch and falls through to None.
			if (verticalPositionKeys.TryGetValue(value, out num))
			{
				switch (num)
				{
				case 0:
					return WelriTec.VerticalPosition.Top;
				case 1:
					return WelriTec.VerticalPosition.Center;
				case 2:
					return WelriTec.VerticalPosition.Bottom;
				case 3:
					return WelriTec.VerticalPosition.Inside;
				case 4:
					return WelriTec.VerticalPosition.Outside;
				case 5:
					return WelriTec.VerticalPosition.Inline;
				}
			}
		}
		return WelriTec.VerticalPosition.None;
	}

	/// <summary>
	/// Has no case for None, so None and any unlisted value produce an empty string.
	/// </summary>
	internal static string FormatVerticalPosition(WelriTec.VerticalPosition value)
	{
		switch (value)
		{
		case WelriTec.VerticalPosition.Top:
			return WelriTec.BookmarkStart.b("", 6);
		case WelriTec.VerticalPosition.Center:
			return WelriTec.BookmarkStart.b("", 6);
		case WelriTec.VerticalPosition.Bottom:
			return WelriTec.BookmarkStart.b("", 6);
		case WelriTec.VerticalPosition.Inside:
			return WelriTec.BookmarkStart.b("", 6);
		case WelriTec.VerticalPosition.Outside:
			return WelriTec.BookmarkStart.b("", 6);
		case WelriTec.VerticalPosition.Inline:
			return WelriTec.BookmarkStart.b("", 6);
		default:
			return "";
		}
	}

	/// <summary>
	/// Tests five tokens in order, with Left checked last; null or unmatched input returns None,
	/// which FormatHorizontalPosition renders as an empty string.
	/// </summary>
	internal static WelriTec.HorizontalPosition ParseHorizontalPosition(string value)
	{
		if (value != null)
		{
			if (value == WelriTec.BookmarkStart.b("", 16))
			{
				return WelriTec.HorizontalPosition.Center;
			}
			if (value == WelriTec.BookmarkStart.b("", 16))
			{
				return WelriTec.HorizontalPosition.Right;
			}
			if (value == WelriTec.BookmarkStart.b("", 16))
			{
				return WelriTec.HorizontalPosition.Inside;
			}
			if (value == WelriTec.BookmarkStart.b("", 16))
			{
				return WelriTec.HorizontalPosition.Outside;
			}
			if (value == WelriTec.BookmarkStart.b("", 16))
			{
				return WelriTec.HorizontalPosition.Left;
			}
		}
		return WelriTec.HorizontalPosition.None;
	}

	/// <summary>
	/// Covers Left through Outside; None and unlisted values return an empty string.
	/// </summary>
	internal static string FormatHorizontalPosition(WelriTec.HorizontalPosition value)
	{
		switch (value)
		{
		case WelriTec.HorizontalPosition.Left:
			return WelriTec.BookmarkStart.b("", 9);
		case WelriTec.HorizontalPosition.Center:
			return WelriTec.BookmarkStart.b("", 9);
		case WelriTec.HorizontalPosition.Right:
			return WelriTec.BookmarkStart.b("", 9);
		case WelriTec.HorizontalPosition.Inside:
			return WelriTec.BookmarkStart.b("", 9);
		case WelriTec.HorizontalPosition.Outside:
			return WelriTec.BookmarkStart.b("", 9);
		default:
			return "";
		}
	}

	/// <summary>
	/// Recognizes three tokens; null or unmatched text returns Page, so an unknown anchor cannot be
	/// told apart from the token that maps to Page.
	/// </summary>
	internal static WelriTec.Documents.FrameHorzAnchor ParseFrameHorzAnchor(string value)
	{
		if (value != null)
		{
			if (value == WelriTec.BookmarkStart.b("", 8))
			{
				return WelriTec.Documents.FrameHorzAnchor.Column;
			}
			if (value == WelriTec.BookmarkStart.b("", 8))
			{
				return WelriTec.Documents.FrameHorzAnchor.Margin;
			}
			if (value == WelriTec.BookmarkStart.b("", 8))
			{
				return WelriTec.Documents.FrameHorzAnchor.Page;
			}
		}
		return WelriTec.Documents.FrameHorzAnchor.Page;
	}

	/// <summary>
	/// Maps byte 0, 1 and 2 to tokens; any value from 3 to 255 yields an empty string.
	/// </summary>
	internal static string FormatByteSetting(byte value)
	{
		switch (value)
		{
		case 0:
			return WelriTec.BookmarkStart.b("", 18);
		case 1:
			return WelriTec.BookmarkStart.b("", 18);
		case 2:
			return WelriTec.BookmarkStart.b("", 18);
		default:
			return "";
		}
	}

	/// <summary>
	/// Recognizes three tokens for Text, Margin and Page; null or unmatched input also returns
	/// Page.
	/// </summary>
	internal static WelriTec.Documents.FrameVertAnchor ParseFrameVertAnchor(string value)
	{
		if (value != null)
		{
			if (value == WelriTec.BookmarkStart.b("", 19))
			{
				return WelriTec.Documents.FrameVertAnchor.Text;
			}
			if (value == WelriTec.BookmarkStart.b("", 19))
			{
				return WelriTec.Documents.FrameVertAnchor.Margin;
			}
			if (value == WelriTec.BookmarkStart.b("", 19))
			{
				return WelriTec.Documents.FrameVertAnchor.Page;
			}
		}
		return WelriTec.Documents.FrameVertAnchor.Page;
	}

	/// <summary>
	/// Same shape as FormatByteSetting, but its tokens come from BookmarkStart.b with argument 6
	/// instead of 18; bytes above 2 give an empty string.
	/// </summary>
	internal static string FormatByteOption(byte value)
	{
		switch (value)
		{
		case 0:
			return WelriTec.BookmarkStart.b("", 6);
		case 1:
			return WelriTec.BookmarkStart.b("", 6);
		case 2:
			return WelriTec.BookmarkStart.b("", 6);
		default:
			return "";
		}
	}

	/// <summary>
	/// Indices 1 and 2 both yield RepeatY, so two different tokens parse to the same member; null,
	/// unknown text and index 6 all return RepeatBoth.
	/// </summary>
	internal static Repeat ParsePatternStyle(string value)
	{
		int num;
		if (value != null)
		{
			// Seven keys for capacity 7; as with the other tables, a repeated key would make Add
			// throw and leave the field null.
			if (patternStyleKeys == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
				dictionary.Add(WelriTec.BookmarkStart.b("", 3), 0);
				dictionary.Add(WelriTec.BookmarkStart.b("", 3), 1);
				dictionary.Add(WelriTec.BookmarkStart.b("", 3), 2);
				dictionary.Add(WelriTec.BookmarkStart.b("", 3), 3);
				dictionary.Add(WelriTec.BookmarkStart.b("", 3), 4);
				dictionary.Add(WelriTec.BookmarkStart.b("", 3), 5);
				dictionary.Add(WelriTec.BookmarkStart.b("", 3), 6);
				patternStyleKeys = dictionary;
			}
			if (patternStyleKeys.TryGetValue(value, out num))
			{
				switch (num)
				{
				case 0:
					return Repeat.RepeatX;
				case 1:
					return Repeat.RepeatY;
				case 2:
					return Repeat.RepeatY;
				case 3:
					return Repeat.NoRepeat;
				case 4:
					return Repeat.Space;
				case 5:
					return Repeat.Round;
				case 6:
					return Repeat.RepeatBoth;
				}
			}
		}
		return Repeat.RepeatBoth;
	}

	/// <summary>
	/// Only RepeatY reads alternate, choosing between two tokens; every other listed member has one
	/// token, and unlisted values return an empty string.
	/// </summary>
	internal static string FormatPatternStyle(Repeat value, bool alternate)
	{
		switch (value)
		{
		case Repeat.RepeatX:
			return WelriTec.BookmarkStart.b("", 13);
		case Repeat.RepeatY:
			if (alternate)
			{
				return WelriTec.BookmarkStart.b("", 13);
			}
			return WelriTec.BookmarkStart.b("", 13);
		case Repeat.NoRepeat:
			return WelriTec.BookmarkStart.b("", 13);
		case Repeat.RepeatBoth:
			return WelriTec.BookmarkStart.b("", 13);
		case Repeat.Space:
			return WelriTec.BookmarkStart.b("", 13);
		case Repeat.Round:
			return WelriTec.BookmarkStart.b("", 13);
		default:
			return "";
		}
	}

	/// <summary>
	/// Four tokens map onto three ScanMode members, with the third and fourth both giving
	/// Progressive; null or unmatched input returns Auto.
	/// </summary>
	internal static ScanMode ParseUnderlineStyle(string value)
	{
		if (value != null)
		{
			if (value == WelriTec.BookmarkStart.b("", 11))
			{
				return ScanMode.Auto;
			}
			if (value == WelriTec.BookmarkStart.b("", 11))
			{
				return ScanMode.Interlaced;
			}
			if (value == WelriTec.BookmarkStart.b("", 11))
			{
				return ScanMode.Progressive;
			}
			if (value == WelriTec.BookmarkStart.b("", 11))
			{
				return ScanMode.Progressive;
			}
		}
		return ScanMode.Auto;
	}

	/// <summary>
	/// alternate changes the result only for Progressive; Auto and Interlaced each have a single
	/// token.
	/// </summary>
	internal static string FormatUnderlineStyle(ScanMode value, bool alternate)
	{
		switch (value)
		{
		case ScanMode.Auto:
			return WelriTec.BookmarkStart.b("", 4);
		case ScanMode.Progressive:
			if (alternate)
			{
				return WelriTec.BookmarkStart.b("", 4);
			}
			return WelriTec.BookmarkStart.b("", 4);
		case ScanMode.Interlaced:
			return WelriTec.BookmarkStart.b("", 4);
		default:
			return "";
		}
	}

	/// <summary>
	/// Four tokens map to Multiple, Exactly, AtLeast and AtLeast, and null or unmatched text also
	/// returns AtLeast, so AtLeast is both a parsed value and the fallback.
	/// </summary>
	internal static WelriTec.LineSpacingRule ParseLineSpacingRule(string value)
	{
		if (value != null)
		{
			if (value == WelriTec.BookmarkStart.b("", 6))
			{
				return WelriTec.LineSpacingRule.Multiple;
			}
			if (value == WelriTec.BookmarkStart.b("", 6))
			{
				return WelriTec.LineSpacingRule.Exactly;
			}
			if (value == WelriTec.BookmarkStart.b("", 6))
			{
				return WelriTec.LineSpacingRule.AtLeast;
			}
			if (value == WelriTec.BookmarkStart.b("", 6))
			{
				return WelriTec.LineSpacingRule.AtLeast;
			}
		}
		return WelriTec.LineSpacingRule.AtLeast;
	}

	/// <summary>
	/// Only AtLeast reads alternate; Exactly and Multiple each have one token, and unlisted values
	/// give an empty string.
	/// </summary>
	internal static string FormatLineSpacingRule(WelriTec.LineSpacingRule value, bool alternate)
	{
		switch (value)
		{
		case WelriTec.LineSpacingRule.Exactly:
			return WelriTec.BookmarkStart.b("", 15);
		case WelriTec.LineSpacingRule.Multiple:
			return WelriTec.BookmarkStart.b("", 15);
		case WelriTec.LineSpacingRule.AtLeast:
			if (alternate)
			{
				return WelriTec.BookmarkStart.b("", 15);
			}
			return WelriTec.BookmarkStart.b("", 15);
		default:
			return "";
		}
	}

	/// <summary>
	/// Maps seven tokens through horizontalAlignmentKeys; indices 1 and 3 depend on rightToLeft and
	/// swap Left and Right when it is true, while index 0 is always Left and index 4 always Right.
	/// For example, index 3 gives Right when rightToLeft is false and Left when it is true. Null or
	/// unmatched input returns Left whatever rightToLeft is.
	/// </summary>
	internal static WelriTec.Documents.HorizontalAlignment ParseHorizontalAlignment(string value, bool rightToLeft)
	{
		int num;
		if (value != null)
		{
			// Same build-then-assign pattern: all seven distinct keys are added before the field
			// is set.
			if (horizontalAlignmentKeys == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
				dictionary.Add(WelriTec.BookmarkStart.b("", 12), 0);
				dictionary.Add(WelriTec.BookmarkStart.b("", 12), 1);
				dictionary.Add(WelriTec.BookmarkStart.b("", 12), 2);
				dictionary.Add(WelriTec.BookmarkStart.b("", 12), 3);
				dictionary.Add(WelriTec.BookmarkStart.b("", 12), 4);
				dictionary.Add(WelriTec.BookmarkStart.b("", 12), 5);
				dictionary.Add(WelriTec.BookmarkStart.b("", 12), 6);
				horizontalAlignmentKeys = dictionary;
			}
			// A value that is not a key skips the switch and falls through to Left.
			if (horizontalAlignmentKeys.TryGetValue(value, out num))
			{
				switch (num)
				{
				case 0:
					return WelriTec.Documents.HorizontalAlignment.Left;
				case 1:
					if (rightToLeft)
					{
						return WelriTec.Documents.HorizontalAlignment.Right;
					}
					return WelriTec.Documents.HorizontalAlignment.Left;
				case 2:
					return WelriTec.Documents.HorizontalAlignment.Center;
				case 3:
					if (rightToLeft)
					{
						return WelriTec.Documents.HorizontalAlignment.Left;
					}
					return WelriTec.Documents.HorizontalAlignment.Right;
				case 4:
					return WelriTec.Documents.HorizontalAlignment.Right;
				case 5:
					return WelriTec.Documents.HorizontalAlignment.Justify;
				case 6:
					return WelriTec.Documents.HorizontalAlignment.Distribute;
				}
			}
		}
		return WelriTec.Documents.HorizontalAlignment.Left;
	}

	/// <summary>
	/// alternate chooses between two tokens for Left and for Right; Center, Justify and Distribute
	/// have one token each, and unlisted values give an empty string.
	/// </summary>
	internal static string FormatHorizontalAlignment(WelriTec.Documents.HorizontalAlignment value, bool alternate)
	{
		switch (value)
		{
		case WelriTec.Documents.HorizontalAlignment.Left:
			if (alternate)
			{
				return WelriTec.BookmarkStart.b("", 19);
			}
			return WelriTec.BookmarkStart.b("", 19);
		case WelriTec.Documents.HorizontalAlignment.Center:
			return WelriTec.BookmarkStart.b("", 19);
		case WelriTec.Documents.HorizontalAlignment.Right:
			if (alternate)
			{
				return WelriTec.BookmarkStart.b("", 19);
			}
			return WelriTec.BookmarkStart.b("", 19);
		case WelriTec.Documents.HorizontalAlignment.Justify:
			return WelriTec.BookmarkStart.b("", 19);
		case WelriTec.Documents.HorizontalAlignment.Distribute:
			return WelriTec.BookmarkStart.b("", 19);
		default:
			return "";
		}
	}

	/// <summary>
	/// Indices 5 and 6 both return MiddleDot; null or unmatched input returns NoLeader, the same as
	/// index 0.
	/// </summary>
	internal static WelriTec.Documents.TabLeader ParseTabLeader(string value)
	{
		int num;
		if (value != null)
		{
			// Seven keys for capacity 7, assigned to the field only once every Add has succeeded.
			if (tabLeaderKeys == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
				dictionary.Add(WelriTec.BookmarkStart.b("", 16), 0);
				dictionary.Add(WelriTec.BookmarkStart.b("", 16), 1);
				dictionary.Add(WelriTec.BookmarkStart.b("", 16), 2);
				dictionary.Add(WelriTec.BookmarkStart.b("", 16), 3);
				dictionary.Add(WelriTec.BookmarkStart.b("", 16), 4);
				dictionary.Add(WelriTec.BookmarkStart.b("", 16), 5);
				dictionary.Add(WelriTec.BookmarkStart.b("", 16), 6);
				tabLeaderKeys = dictionary;
			}
			if (tabLeaderKeys.TryGetValue(value, out num))
			{
				switch (num)
				{
				case 0:
					return WelriTec.Documents.TabLeader.NoLeader;
				case 1:
					return WelriTec.Documents.TabLeader.Dotted;
				case 2:
					return WelriTec.Documents.TabLeader.Hyphenated;
				case 3:
					return WelriTec.Documents.TabLeader.Single;
				case 4:
					return WelriTec.Documents.TabLeader.Heavy;
				case 5:
					return WelriTec.Documents.TabLeader.MiddleDot;
				case 6:
					return WelriTec.Documents.TabLeader.MiddleDot;
				}
			}
		}
		return WelriTec.Documents.TabLeader.NoLeader;
	}

	/// <summary>
	/// Only MiddleDot reads alternate, choosing between two tokens; unlisted values return an empty
	/// string.
	/// </summary>
	internal static string FormatTabLeader(WelriTec.Documents.TabLeader value, bool alternate)
	{
		switch (value)
		{
		case WelriTec.Documents.TabLeader.NoLeader:
			return WelriTec.BookmarkStart.b("", 12);
		case WelriTec.Documents.TabLeader.Dotted:
			return WelriTec.BookmarkStart.b("", 12);
		case WelriTec.Documents.TabLeader.Hyphenated:
			return WelriTec.BookmarkStart.b("", 12);
		case WelriTec.Documents.TabLeader.Single:
			return WelriTec.BookmarkStart.b("", 12);
		case WelriTec.Documents.TabLeader.Heavy:
			return WelriTec.BookmarkStart.b("", 12);
		case WelriTec.Documents.TabLeader.MiddleDot:
			if (alternate)
			{
				return WelriTec.BookmarkStart.b("", 12);
			}
			return WelriTec.BookmarkStart.b("", 12);
		default:
			return "";
		}
	}

	/// <summary>
	/// Ten tokens collapse onto seven members: indices 1 and 2 give Left, 4 and 5 give Right, and 8
	/// and 9 give List. Null or unknown text returns Clear, the same as index 0.
	/// </summary>
	internal static WelriTec.Documents.TabJustification ParseTabJustification(string value)
	{
		int num;
		if (value != null)
		{
			if (tabJustificationKeys == null)
			{
				// Capacity 10 matches the ten Adds; a repeated key would throw before the field is
				// assigned.
				Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
				dictionary.Add(WelriTec.BookmarkStart.b("", 17), 0);
				dictionary.Add(WelriTec.BookmarkStart.b("", 17), 1);
				dictionary.Add(WelriTec.BookmarkStart.b("", 17), 2);
				dictionary.Add(WelriTec.BookmarkStart.b("", 17), 3);
				dictionary.Add(WelriTec.BookmarkStart.b("", 17), 4);
				dictionary.Add(WelriTec.BookmarkStart.b("", 17), 5);
				dictionary.Add(WelriTec.BookmarkStart.b("", 17), 6);
				dictionary.Add(WelriTec.BookmarkStart.b("", 17), 7);
				dictionary.Add(WelriTec.BookmarkStart.b("", 17), 8);
				dictionary.Add(WelriTec.BookmarkStart.b("", 17), 9);
				tabJustificationKeys = dictionary;
			}
			if (tabJustificationKeys.TryGetValue(value, out num))
			{
				switch (num)
				{
				case 0:
					return WelriTec.Documents.TabJustification.Clear;
				case 1:
					return WelriTec.Documents.TabJustification.Left;
				case 2:
					return WelriTec.Documents.TabJustification.Left;
				case 3:
					return WelriTec.Documents.TabJustification.Centered;
				case 4:
					return WelriTec.Documents.TabJustification.Right;
				case 5:
					return WelriTec.Documents.TabJustification.Right;
				case 6:
					return WelriTec.Documents.TabJustification.Decimal;
				case 7:
					return WelriTec.Documents.TabJustification.Bar;
				case 8:
					return WelriTec.Documents.TabJustification.List;
				case 9:
					return WelriTec.Documents.TabJustification.List;
				}
			}
		}
		return WelriTec.Documents.TabJustification.Clear;
	}

	/// <summary>
	/// Clear has its own token here, and List reads alternate to choose between two tokens;
	/// unlisted values return an empty string.
	/// </summary>
	internal static string FormatTabJustification(WelriTec.Documents.TabJustification value, bool alternate)
	{
		switch (value)
		{
		case WelriTec.Documents.TabJustification.Left:
			return WelriTec.BookmarkStart.b("", 16);
		case WelriTec.Documents.TabJustification.Centered:
			return WelriTec.BookmarkStart.b("", 16);
		case WelriTec.Documents.TabJustification.Right:
			return WelriTec.BookmarkStart.b("", 16);
		case WelriTec.Documents.TabJustification.Decimal:
			return WelriTec.BookmarkStart.b("", 16);
		case WelriTec.Documents.TabJustification.Bar:
			return WelriTec.BookmarkStart.b("", 16);
		case WelriTec.Documents.TabJustification.List:
			if (alternate)
			{
				return WelriTec.BookmarkStart.b("", 16);
			}
			return WelriTec.BookmarkStart.b("", 16);
		case WelriTec.Documents.TabJustification.Clear:
			return WelriTec.BookmarkStart.b("", 16);
		default:
			return "";
		}
	}
}
