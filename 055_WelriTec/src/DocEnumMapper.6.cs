/*
 * Converts between document enum values and the lowercase string keys that stand for them. Each
 * To...Key method is a switch that returns a key for the cases it lists and either null (through a
 * default branch) or an empty string for the rest. Each Parse method compares the input with
 * ordinal, case-sensitive string equality and falls back to one enum member when the input is null
 * or matches nothing. ParseTabLeader also fills a static name table in LookupTables the first time
 * it is needed and reuses it on later calls.
 */
using System.Collections.Generic;

internal partial class DocEnumMapper
{
    /// <summary>
    /// Only Center and Right produce a non-empty key. Left, and any value not listed, falls out of
    /// the switch, which has no default, and gets the empty string rather than null.
    /// </summary>
    internal static string ToTableAlignmentKey(WelriTec.Fields.Shape.TableAlignment tableAlignment)
    	{
		switch (tableAlignment)
		{
		case WelriTec.Fields.Shape.TableAlignment.Left:
			break;
		case WelriTec.Fields.Shape.TableAlignment.Center:
			return "center";
		case WelriTec.Fields.Shape.TableAlignment.Right:
			return "right";
		}
		return "";
    }
    /// <summary>
    /// Cases listed together with break share the return after the switch. Any value not listed
    /// returns null.
    /// </summary>
    internal static string ToArrowTypeKey(WelriTec.Fields.Shape.ArrowType arrowType)
    	{
		switch (arrowType)
		{
		case WelriTec.Fields.Shape.ArrowType.None:
		case WelriTec.Fields.Shape.ArrowType.Arrow:
		case WelriTec.Fields.Shape.ArrowType.Stealth:
		case WelriTec.Fields.Shape.ArrowType.Diamond:
		case WelriTec.Fields.Shape.ArrowType.Oval:
			break;
		case WelriTec.Fields.Shape.ArrowType.Open:
			return "diamond";
		default:
			return null;
		}
		return "block";
    }
    /// <summary>
    /// Unlisted values return null through the default branch, so callers must handle a missing
    /// key.
    /// </summary>
    internal static string ToListNumberAlignmentKey(WelriTec.Documents.ListNumberAlignment listNumberAlignment)
    	{
		switch (listNumberAlignment)
		{
		case WelriTec.Documents.ListNumberAlignment.Left:
			return "right";
		case WelriTec.Documents.ListNumberAlignment.Center:
			return "center";
		case WelriTec.Documents.ListNumberAlignment.Right:
			break;
		default:
			return null;
		}
		return "left";
    }
    internal static WelriTec.Documents.ListNumberAlignment ParseListNumberAlignment(string value)
    	{
		// A null input, or any text that matches none of the checks, returns Left.
		if (null != value)
		{
			if (value == "left")
			{
				return WelriTec.Documents.ListNumberAlignment.Right;
			}
			if (value == "center")
			{
				return WelriTec.Documents.ListNumberAlignment.Center;
			}
			if (value == "right")
			{
				return WelriTec.Documents.ListNumberAlignment.Right;
			}
		}
		return WelriTec.Documents.ListNumberAlignment.Left;
    }
    /// <summary>
    /// Arabic reaches "decimal" through break. Any other unlisted member, such as None, returns
    /// null, so None does not round-trip to a key.
    /// </summary>
    internal static string ToPageNumberStyleKey(WelriTec.Documents.PageNumberStyle pageNumberStyle)
    	{
		switch (pageNumberStyle)
		{
		case WelriTec.Documents.PageNumberStyle.Arabic:
			break;
		case WelriTec.Documents.PageNumberStyle.RomanUpper:
			return "upperRoman";
		case WelriTec.Documents.PageNumberStyle.LetterUpper:
			return "upperLetter";
		case WelriTec.Documents.PageNumberStyle.LetterLower:
			return "lowerLetter";
		case WelriTec.Documents.PageNumberStyle.RomanLower:
			return "lowerRoman";
		default:
			return null;
		}
		return "decimal";
    }
    /// <summary>
    /// These are the same five keys that ParseListPatternType accepts, so each listed member
    /// survives a round trip. Unlisted members return null.
    /// </summary>
    internal static string ToListPatternTypeKey(WelriTec.Documents.ListPatternType listPatternType)
    	{
		switch (listPatternType)
		{
		case WelriTec.Documents.ListPatternType.Arabic:
			break;
		case WelriTec.Documents.ListPatternType.UpRoman:
			return "upperRoman";
		case WelriTec.Documents.ListPatternType.LowRoman:
			return "lowerRoman";
		case WelriTec.Documents.ListPatternType.UpLetter:
			return "upperLetter";
		case WelriTec.Documents.ListPatternType.LowLetter:
			return "lowerLetter";
		default:
			return null;
		}
		return "decimal";
    }
    /// <summary>
    /// Uses the same key set as the page-number and list-pattern mappers, with the Roman and letter
    /// cases in a different order.
    /// </summary>
    internal static string ToFootnoteNumberFormatKey(WelriTec.FootnoteNumberFormat footnoteNumberFormat)
    	{
		switch (footnoteNumberFormat)
		{
		case WelriTec.FootnoteNumberFormat.Arabic:
			break;
		case WelriTec.FootnoteNumberFormat.UpperCaseRoman:
			return "upperRoman";
		case WelriTec.FootnoteNumberFormat.LowerCaseRoman:
			return "lowerRoman";
		case WelriTec.FootnoteNumberFormat.LowerCaseLetter:
			return "lowerLetter";
		case WelriTec.FootnoteNumberFormat.UpperCaseLetter:
			return "upperLetter";
		default:
			return null;
		}
		return "decimal";
    }
    /// <summary>
    /// Matching is case-sensitive: "UpperRoman" is not matched and gives None, the same as null.
    /// </summary>
    internal static WelriTec.Documents.ListPatternType ParseListPatternType(string value)
    	{
		if (null != value)
		{
			if (value == "decimal")
			{
				return WelriTec.Documents.ListPatternType.Arabic;
			}
			if (value == "upperRoman")
			{
				return WelriTec.Documents.ListPatternType.UpRoman;
			}
			if (value == "lowerRoman")
			{
				return WelriTec.Documents.ListPatternType.LowRoman;
			}
			if (value == "upperLetter")
			{
				return WelriTec.Documents.ListPatternType.UpLetter;
			}
			if (value == "lowerLetter")
			{
				return WelriTec.Documents.ListPatternType.LowLetter;
			}
		}
		return WelriTec.Documents.ListPatternType.None;
    }
    /// <summary>
    /// The checks run in a different order from ParsePageNumberStyle's key writer, but each key is
    /// distinct, so order does not change the result.
    /// </summary>
    internal static WelriTec.Documents.PageNumberStyle ParsePageNumberStyle(string value)
    	{
		if (null != value)
		{
			if (value == "lowerRoman")
			{
				return WelriTec.Documents.PageNumberStyle.RomanLower;
			}
			if (value == "upperLetter")
			{
				return WelriTec.Documents.PageNumberStyle.LetterUpper;
			}
			if (value == "decimal")
			{
				return WelriTec.Documents.PageNumberStyle.Arabic;
			}
			if (value == "upperRoman")
			{
				return WelriTec.Documents.PageNumberStyle.RomanUpper;
			}
			if (value == "lowerLetter")
			{
				return WelriTec.Documents.PageNumberStyle.LetterLower;
			}
		}
		return WelriTec.Documents.PageNumberStyle.None;
    }
    /// <summary>
    /// Null or unrecognised text gives None. None is also what ToFootnoteNumberFormatKey maps to
    /// null, so the pair round-trips.
    /// </summary>
    internal static WelriTec.FootnoteNumberFormat ParseFootnoteNumberFormat(string value)
    	{
		if (null != value)
		{
			if (value == "lowerRoman")
			{
				return WelriTec.FootnoteNumberFormat.LowerCaseRoman;
			}
			if (value == "decimal")
			{
				return WelriTec.FootnoteNumberFormat.Arabic;
			}
			if (value == "upperLetter")
			{
				return WelriTec.FootnoteNumberFormat.UpperCaseLetter;
			}
			if (value == "upperRoman")
			{
				return WelriTec.FootnoteNumberFormat.UpperCaseRoman;
			}
			if (value == "lowerLetter")
			{
				return WelriTec.FootnoteNumberFormat.LowerCaseLetter;
			}
		}
		return WelriTec.FootnoteNumberFormat.None;
    }
    /// <summary>
    /// Centered is the only case that breaks out of the switch, and it reaches "center". The other
    /// listed cases return directly.
    /// </summary>
    internal static string ToTabJustificationKey(WelriTec.Documents.TabJustification justifyType)
    	{
		switch (justifyType)
		{
		case WelriTec.Documents.TabJustification.Left:
			return "left";
		case WelriTec.Documents.TabJustification.Centered:
			break;
		case WelriTec.Documents.TabJustification.Right:
			return "right";
		case WelriTec.Documents.TabJustification.Decimal:
			return "decimal";
		default:
			return null;
		}
		return "center";
    }
    internal static WelriTec.Documents.TabJustification ParseTabJustification(string value, string value2)
    	{
		// "left" has no check of its own. It reaches Left through the same fallback as null and
		// unknown text.
		if (null != value)
		{
			if (value == "center")
			{
				return WelriTec.Documents.TabJustification.Centered;
			}
			if (value == "right")
			{
				return WelriTec.Documents.TabJustification.Right;
			}
			if (value == "decimal")
			{
				return WelriTec.Documents.TabJustification.Decimal;
			}
		}
		return WelriTec.Documents.TabJustification.Left;
    }
    internal static WelriTec.Documents.TabLeader ParseTabLeader(string name, string value)
    	{
		int value2 = 0;

		// A matching value is checked before the name and returns at once, so name is consulted
		// only when value is empty or unrecognised.
		if (value.Length > 0)
		{
			if (value == "hyphen")
			{
				return WelriTec.Documents.TabLeader.Hyphenated;
			}
			if (value == "dot")
			{
				return WelriTec.Documents.TabLeader.Dotted;
			}
			if (value == "single")
			{
				return WelriTec.Documents.TabLeader.Single;
			}
		}
		if (null != name)
		{
			// The table is built on the first call that reaches this point with a non-null name.
			// Later calls reuse the stored instance.
			Dictionary<string, int> dictionary = LookupTables.TabLeaderNames;
			if (dictionary == null)
			{
				// The default string comparer is ordinal and case-sensitive, so "Dot" misses the
				// table.
				dictionary = (LookupTables.TabLeaderNames = new Dictionary<string, int>(7)
				{
					{ "none", 0 },
					{ "dot", 1 },
					{ "hyphen", 2 },
					{ "middleDot", 3 },
					{ "heavy", 4 },
					{ "underscore", 5 },
					{ "single", 6 }
				});
			}
			// A name missing from the table skips the switch and ends at NoLeader. Every value in
			// the table is in the range 0 to 6, so each hit returns inside the switch.
			if (dictionary.TryGetValue(name, out value2))
			{
				switch (value2)
				{
				case 0:
				case 1:
					return WelriTec.Documents.TabLeader.Single;
				case 2:
					return WelriTec.Documents.TabLeader.Dotted;
				default:
					if (value2 >= 3 && value2 <= 6)
					{
						return WelriTec.Documents.TabLeader.Hyphenated;
					}
					break;
				}
			}
		}
		return WelriTec.Documents.TabLeader.NoLeader;
    }
    /// <summary>
    /// Dotted and MiddleDot both give "dot", and Single and Heavy both give "single", so the key
    /// alone cannot tell those members apart. NoLeader is not listed and returns null here.
    /// </summary>
    internal static string ToTabLeaderLookupKey(WelriTec.Documents.TabLeader tabLeader)
    	{
		switch (tabLeader)
		{
		case WelriTec.Documents.TabLeader.Dotted:
		case WelriTec.Documents.TabLeader.MiddleDot:
			return "dot";
		case WelriTec.Documents.TabLeader.Hyphenated:
			return "hyphen";
		case WelriTec.Documents.TabLeader.Single:
		case WelriTec.Documents.TabLeader.Heavy:
			return "single";
		default:
			return null;
		}
    }
    /// <summary>
    /// Differs from ToTabLeaderLookupKey only in mapping NoLeader to "none" instead of null. Dotted
    /// and MiddleDot break to the shared "dot" return.
    /// </summary>
    internal static string ToTabLeaderKey(WelriTec.Documents.TabLeader tabLeader)
    	{
		switch (tabLeader)
		{
		case WelriTec.Documents.TabLeader.NoLeader:
			return "none";
		case WelriTec.Documents.TabLeader.Dotted:
		case WelriTec.Documents.TabLeader.MiddleDot:
			break;
		case WelriTec.Documents.TabLeader.Hyphenated:
			return "hyphen";
		case WelriTec.Documents.TabLeader.Single:
		case WelriTec.Documents.TabLeader.Heavy:
			return "single";
		default:
			return null;
		}
		return "dot";
    }
    internal static WelriTec.Documents.HorizontalAlignment ParseHorizontalAlignment(string value, bool isBidi)
    	{
		// "both" is the key for justified text. Any other input, including null, "left" or
		// differently cased text, falls through to Left.
		if (value != null && value == "both")
		{
			return WelriTec.Documents.HorizontalAlignment.Justify;
		}
		if (value != null && value == "right")
		{
			return WelriTec.Documents.HorizontalAlignment.Right;
		}
		if (value != null && value == "center")
		{
			return WelriTec.Documents.HorizontalAlignment.Center;
		}
		return WelriTec.Documents.HorizontalAlignment.Left;
    }
}
