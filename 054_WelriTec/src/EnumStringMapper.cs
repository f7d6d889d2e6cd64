/*
 * Converts between text values and enumeration members for layout settings: baseline alignment,
 * drop-cap position, vertical and horizontal position, relative anchors, text wrapping, height
 * rule, line spacing, horizontal alignment, tab leader and tab justification. Each setting has a
 * Parse method that maps a string to a member and a Format overload that maps a member back to a
 * string, with ClipboardData.b supplying every string compared or returned. Some parsers test
 * equality in a chain, where the first match wins. Others build a string-to-index dictionary in a
 * LookupTables field on first use and then switch on the index. Unmatched input falls back to a
 * fixed default member, and unlisted enum values format to the empty string.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Documents;

/// <summary>
/// Static-only helper; the private constructor below keeps it from being instantiated, and every
/// member is an internal static method.
/// </summary>
internal class EnumStringMapper
{
	private EnumStringMapper()
	{
	}

	/// <summary>
	/// Tests the candidates in order and returns on the first match; input matching none of the
	/// five yields Auto, the same member the fifth test returns.
	/// </summary>
	internal static BaselineAlignment ParseBaselineAlignment(string value)
	{
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
		{
			return BaselineAlignment.Top;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
		{
			return BaselineAlignment.Center;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
		{
			return BaselineAlignment.Baseline;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
		{
			return BaselineAlignment.Bottom;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
		{
			return BaselineAlignment.Auto;
		}
		return BaselineAlignment.Auto;
	}

	/// <summary>
	/// Inverse of ParseBaselineAlignment; a value outside the five named members, such as an
	/// integer cast to BaselineAlignment, gives the empty string.
	/// </summary>
	internal static string Format(BaselineAlignment value)
	{
		switch (value)
		{
		case BaselineAlignment.Top:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 11);
		case BaselineAlignment.Center:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 11);
		case BaselineAlignment.Auto:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 11);
		case BaselineAlignment.Bottom:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 11);
		case BaselineAlignment.Baseline:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 11);
		default:
			return "";
		}
	}

	/// <summary>
	/// Three ordered equality tests; anything unmatched yields None, the same result as the first
	/// test.
	/// </summary>
	internal static PsopCapPosition ParsePsopCapPosition(string value)
	{
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 17))
		{
			return PsopCapPosition.None;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 17))
		{
			return PsopCapPosition.Normal;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 17))
		{
			return PsopCapPosition.Margin;
		}
		return PsopCapPosition.None;
	}

	/// <summary>
	/// Formats each of the three PsopCapPosition members; any other numeric value gives the empty
	/// string.
	/// </summary>
	internal static string Format(PsopCapPosition value)
	{
		switch (value)
		{
		case PsopCapPosition.None:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 7);
		case PsopCapPosition.Normal:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 7);
		case PsopCapPosition.Margin:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 7);
		default:
			return "";
		}
	}

	/// <summary>
	/// Null is rejected before lookup because Dictionary.TryGetValue throws ArgumentNullException
	/// on a null key; null input therefore returns None.
	/// </summary>
	internal static VerticalPosition ParseVerticalPosition(string value)
	{
		int index;
		if (value != null)
		{
			// Builds the shared table only on the first non-null call and reuses it on later
			// calls; the collection initializer uses Add, so the six keys must be distinct or
			// construction throws ArgumentException.
			if (LookupTables.wbk == null)
			{
				LookupTables.wbk = new Dictionary<string, int>(6)
				{
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 18),
						0
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 18),
						1
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 18),
						2
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 18),
						3
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 18),
						4
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 18),
						5
					}
				};
			}
			// Indices 0 to 5 map in order to Inline, Top, Center, Bottom, Inside and Outside; for
			// example a string registered with index 3 returns Bottom, and a missing key skips the
			// switch.
			if (LookupTables.wbk.TryGetValue(value, out index))
			{
				switch (index)
				{
				case 0:
					return VerticalPosition.Inline;
				case 1:
					return VerticalPosition.Top;
				case 2:
					return VerticalPosition.Center;
				case 3:
					return VerticalPosition.Bottom;
				case 4:
					return VerticalPosition.Inside;
				case 5:
					return VerticalPosition.Outside;
				}
			}
		}
		// No table entry leads to None; it is reached only for null or unknown input.
		return VerticalPosition.None;
	}

	/// <summary>
	/// None is listed explicitly with the empty string, so it formats the same as an out-of-range
	/// value.
	/// </summary>
	internal static string Format(VerticalPosition value)
	{
		switch (value)
		{
		case VerticalPosition.Inline:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
		case VerticalPosition.None:
			return "";
		case VerticalPosition.Top:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
		case VerticalPosition.Center:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
		case VerticalPosition.Bottom:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
		case VerticalPosition.Inside:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
		case VerticalPosition.Outside:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
		default:
			return "";
		}
	}

	/// <summary>
	/// Five ordered tests; None is the fallback and is not produced by any match.
	/// </summary>
	internal static HorizontalPosition ParseHorizontalPosition(string value)
	{
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 6))
		{
			return HorizontalPosition.Left;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 6))
		{
			return HorizontalPosition.Center;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 6))
		{
			return HorizontalPosition.Right;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 6))
		{
			return HorizontalPosition.Inside;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 6))
		{
			return HorizontalPosition.Outside;
		}
		return HorizontalPosition.None;
	}

	/// <summary>
	/// HorizontalPosition.None has no case here, so it falls to the default and gives the empty
	/// string.
	/// </summary>
	internal static string Format(HorizontalPosition value)
	{
		switch (value)
		{
		case HorizontalPosition.Left:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 13);
		case HorizontalPosition.Center:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 13);
		case HorizontalPosition.Right:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 13);
		case HorizontalPosition.Inside:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 13);
		case HorizontalPosition.Outside:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 13);
		default:
			return "";
		}
	}

	/// <summary>
	/// Unmatched input gives Column, the same member the first test returns.
	/// </summary>
	internal static RelativeHorizontalPosition ParseRelativeHorizontalPosition(string value)
	{
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 6))
		{
			return RelativeHorizontalPosition.Column;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 6))
		{
			return RelativeHorizontalPosition.Margin;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 6))
		{
			return RelativeHorizontalPosition.Page;
		}
		return RelativeHorizontalPosition.Column;
	}

	/// <summary>
	/// Formats Margin, Page and Column; other numeric values give the empty string.
	/// </summary>
	internal static string Format(RelativeHorizontalPosition value)
	{
		switch (value)
		{
		case RelativeHorizontalPosition.Margin:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
		case RelativeHorizontalPosition.Page:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
		case RelativeHorizontalPosition.Column:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
		default:
			return "";
		}
	}

	/// <summary>
	/// Unmatched input gives Margin, which is the second test's result, not the first test's
	/// Paragraph.
	/// </summary>
	internal static RelativeVerticalPosition ParseRelativeVerticalPosition(string value)
	{
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 13))
		{
			return RelativeVerticalPosition.Paragraph;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 13))
		{
			return RelativeVerticalPosition.Margin;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 13))
		{
			return RelativeVerticalPosition.Page;
		}
		return RelativeVerticalPosition.Margin;
	}

	/// <summary>
	/// Formats the three RelativeVerticalPosition members; anything else gives the empty string.
	/// </summary>
	internal static string Format(RelativeVerticalPosition value)
	{
		switch (value)
		{
		case RelativeVerticalPosition.Margin:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 18);
		case RelativeVerticalPosition.Page:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 18);
		case RelativeVerticalPosition.Paragraph:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 18);
		default:
			return "";
		}
	}

	/// <summary>
	/// Uses a lazily built seven-entry table in LookupTables.wbl; null and unknown strings return
	/// InFrontOfText, the same member as index 6.
	/// </summary>
	internal static TextWrappingStyle ParseTextWrappingStyle(string value)
	{
		int index;
		if (value != null)
		{
			if (LookupTables.wbl == null)
			{
				LookupTables.wbl = new Dictionary<string, int>(7)
				{
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 6),
						0
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 6),
						1
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 6),
						2
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 6),
						3
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 6),
						4
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 6),
						5
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 6),
						6
					}
				};
			}
			// Indices 1 and 2 both map to TopAndBottom, so two different input strings parse to
			// one member; for example a key registered as 2 returns TopAndBottom just as key 1
			// does.
			if (LookupTables.wbl.TryGetValue(value, out index))
			{
				switch (index)
				{
				case 0:
					return TextWrappingStyle.Inline;
				case 1:
					return TextWrappingStyle.TopAndBottom;
				case 2:
					return TextWrappingStyle.TopAndBottom;
				case 3:
					return TextWrappingStyle.Square;
				case 4:
					return TextWrappingStyle.Tight;
				case 5:
					return TextWrappingStyle.Through;
				case 6:
					return TextWrappingStyle.InFrontOfText;
				}
			}
		}
		return TextWrappingStyle.InFrontOfText;
	}

	/// <summary>
	/// The behindDoc flag matters only for TopAndBottom, where false and true pick between two
	/// different strings; every other member ignores it.
	/// </summary>
	internal static string Format(TextWrappingStyle value, bool behindDoc)
	{
		switch (value)
		{
		case TextWrappingStyle.Inline:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 11);
		case TextWrappingStyle.TopAndBottom:
			if (!behindDoc)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 11);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 11);
		case TextWrappingStyle.Square:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 11);
		case TextWrappingStyle.InFrontOfText:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 11);
		case TextWrappingStyle.Tight:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 11);
		case TextWrappingStyle.Through:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 11);
		default:
			return "";
		}
	}

	/// <summary>
	/// The third and fourth tests both return AtLeast, so two spellings map to it; unmatched input
	/// gives Auto, matching the first test.
	/// </summary>
	internal static HeightRule ParseHeightRule(string value)
	{
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
		{
			return HeightRule.Auto;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
		{
			return HeightRule.Exactly;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
		{
			return HeightRule.AtLeast;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
		{
			return HeightRule.AtLeast;
		}
		return HeightRule.Auto;
	}

	/// <summary>
	/// The Auto parameter affects only HeightRule.AtLeast, choosing the first string when false and
	/// the second when true; Exactly and Auto each have one string.
	/// </summary>
	internal static string Format(HeightRule value, bool Auto)
	{
		switch (value)
		{
		case HeightRule.AtLeast:
			if (!Auto)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 14);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 14);
		case HeightRule.Exactly:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 14);
		case HeightRule.Auto:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 14);
		default:
			return "";
		}
	}

	/// <summary>
	/// The third and fourth tests and the fallback all return AtLeast, so any unrecognized input,
	/// including a value no test matches, parses as AtLeast.
	/// </summary>
	internal static LineSpacingRule ParseLineSpacingRule(string value)
	{
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 0))
		{
			return LineSpacingRule.Multiple;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 0))
		{
			return LineSpacingRule.Exactly;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 0))
		{
			return LineSpacingRule.AtLeast;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 0))
		{
			return LineSpacingRule.AtLeast;
		}
		return LineSpacingRule.AtLeast;
	}

	/// <summary>
	/// The Auto flag only selects between two strings for LineSpacingRule.AtLeast; Exactly and
	/// Multiple have one string each.
	/// </summary>
	internal static string Format(LineSpacingRule value, bool Auto)
	{
		switch (value)
		{
		case LineSpacingRule.AtLeast:
			if (!Auto)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		case LineSpacingRule.Exactly:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		case LineSpacingRule.Multiple:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		default:
			return "";
		}
	}

	/// <summary>
	/// Seven-entry table in LookupTables.wbm, built on first non-null call; indices 0 and 1 both
	/// give Left and indices 3 and 4 both give Right.
	/// </summary>
	internal static HorizontalAlignment ParseHorizontalAlignment(string value)
	{
		int index;
		if (value != null)
		{
			if (LookupTables.wbm == null)
			{
				LookupTables.wbm = new Dictionary<string, int>(7)
				{
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 6),
						0
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 6),
						1
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 6),
						2
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 6),
						3
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 6),
						4
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 6),
						5
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 6),
						6
					}
				};
			}
			// Example: a key registered as 4 returns Right, the same as 3; a key not in the table,
			// or null input, falls through to Left.
			if (LookupTables.wbm.TryGetValue(value, out index))
			{
				switch (index)
				{
				case 0:
					return HorizontalAlignment.Left;
				case 1:
					return HorizontalAlignment.Left;
				case 2:
					return HorizontalAlignment.Center;
				case 3:
					return HorizontalAlignment.Right;
				case 4:
					return HorizontalAlignment.Right;
				case 5:
					return HorizontalAlignment.Justify;
				case 6:
					return HorizontalAlignment.Distribute;
				}
			}
		}
		return HorizontalAlignment.Left;
	}

	/// <summary>
	/// Each member formats to a single string, although the parser accepts two keys each for Left
	/// and Right.
	/// </summary>
	internal static string Format(HorizontalAlignment value)
	{
		switch (value)
		{
		case HorizontalAlignment.Left:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 18);
		case HorizontalAlignment.Center:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 18);
		case HorizontalAlignment.Right:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 18);
		case HorizontalAlignment.Justify:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 18);
		case HorizontalAlignment.Distribute:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 18);
		default:
			return "";
		}
	}

	/// <summary>
	/// Seven-entry table in LookupTables.wbn; indices 5 and 6 both give MiddleDot, and null or
	/// unknown input gives NoLeader, the same as index 0.
	/// </summary>
	internal static TabLeader ParseTabLeader(string value)
	{
		int index;
		if (value != null)
		{
			if (LookupTables.wbn == null)
			{
				LookupTables.wbn = new Dictionary<string, int>(7)
				{
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 19),
						0
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 19),
						1
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 19),
						2
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 19),
						3
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 19),
						4
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 19),
						5
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 19),
						6
					}
				};
			}
			if (LookupTables.wbn.TryGetValue(value, out index))
			{
				switch (index)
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
				}
			}
		}
		return TabLeader.NoLeader;
	}

	/// <summary>
	/// The Normal flag only affects MiddleDot, choosing between two strings; the other five leaders
	/// ignore it.
	/// </summary>
	internal static string Format(TabLeader value, bool Normal)
	{
		switch (value)
		{
		case TabLeader.NoLeader:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 7);
		case TabLeader.Dotted:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 7);
		case TabLeader.Hyphenated:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 7);
		case TabLeader.Single:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 7);
		case TabLeader.Heavy:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 7);
		case TabLeader.MiddleDot:
			if (!Normal)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 7);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 7);
		default:
			return "";
		}
	}

	/// <summary>
	/// Ten-entry table in LookupTables.wbo; indices pair up so that 1 and 2 give Left, 4 and 5 give
	/// Right and 8 and 9 give List.
	/// </summary>
	internal static TabJustification ParseTabJustification(string value)
	{
		int index;
		if (value != null)
		{
			if (LookupTables.wbo == null)
			{
				LookupTables.wbo = new Dictionary<string, int>(10)
				{
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 3),
						0
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 3),
						1
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 3),
						2
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 3),
						3
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 3),
						4
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 3),
						5
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 3),
						6
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 3),
						7
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 3),
						8
					},
					{
						Spire.CompoundFile.Doc.ClipboardData.b("", 3),
						9
					}
				};
			}
			// Example: a key registered as 9 returns List, as does 8; index 7 returns Bar and
			// index 6 returns Decimal.
			if (LookupTables.wbo.TryGetValue(value, out index))
			{
				switch (index)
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
				}
			}
		}
		// Null or an unknown key gives Clear, the same member as index 0.
		return TabJustification.Clear;
	}

	/// <summary>
	/// The Normal flag matters only for List, where it picks one of two strings; Left and Right
	/// format to one string each even though two keys parse to each of them.
	/// </summary>
	internal static string Format(TabJustification value, bool Normal)
	{
		switch (value)
		{
		case TabJustification.Left:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 18);
		case TabJustification.Centered:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 18);
		case TabJustification.Right:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 18);
		case TabJustification.Decimal:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 18);
		case TabJustification.Bar:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 18);
		case TabJustification.List:
			if (!Normal)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 18);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 18);
		case TabJustification.Clear:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 18);
		default:
			return "";
		}
	}
}
