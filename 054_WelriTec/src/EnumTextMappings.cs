/*
 * Converts between text and enum values for emphasis marks, combine brackets, theme font types,
 * character categories, line-break clearing, break types, text effects, underline styles, named
 * colors, sub/superscript and hyphen rules, and between locale names and LocaleIDs values. Each
 * Parse method returns a fixed default member for null or unmatched text, and each Format method
 * switches on the value, with the alternate flag choosing a second spelling for some members. The
 * larger parsers build a Dictionary<string,int> on first use, keep it in a LookupTables field, and
 * map the matched index to an enum member through a switch. Locale lookups read four Hashtables
 * that the static constructor fills once, so the runtime guarantees they exist before any method
 * here runs.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// Holds only static members, so all state lives in the four locale tables and the LookupTables
/// caches; the locale tables are filled only in the static constructor, and the shown methods only
/// pass them to DictionaryHelper.men afterwards.
/// </summary>
internal class EnumTextMappings
{
	/// <summary>
	/// Locale name-to-id table for the alternate spelling set; GetLocaleId reads it when alternate
	/// is true.
	/// </summary>
	private static readonly Hashtable alternateNamesToIds;

	/// <summary>
	/// Locale id-to-name table for the alternate set; GetLocaleName and GetLocaleNameWithFallback
	/// read it when alternate is true.
	/// </summary>
	private static readonly Hashtable alternateIdsToNames;

	/// <summary>
	/// Default locale name-to-id table, filled from localePairs in the static constructor.
	/// </summary>
	private static readonly Hashtable namesToIds;

	/// <summary>
	/// Default locale id-to-name table, filled from localePairs alongside namesToIds so the two
	/// stay built from the same pairs.
	/// </summary>
	private static readonly Hashtable idsToNames;

	/// <summary>
	/// Looks up a locale name in the default or alternate name table and returns its numeric id;
	/// LocaleIDs.x_none is handed to the lookup as its third argument.
	/// </summary>
	internal static int GetLocaleId(string name, bool alternate)
	{
		Hashtable table;
		// The alternate flag only selects the table; the name itself is passed to the lookup
		// unchanged, so any case or spacing differences are left to how the table keys were
		// stored.
		if (!alternate)
		{
			table = EnumTextMappings.namesToIds;
		}
		else
		{
			table = EnumTextMappings.alternateNamesToIds;
		}
		// The boxed result is cast straight to int, which works for a boxed LocaleIDs because
		// unboxing an enum to its underlying int type is allowed; a boxed value of any other type
		// would make this cast throw.
		return (int)DictionaryHelper.men(table, name, LocaleIDs.x_none);
	}

	/// <summary>
	/// Reverse of GetLocaleId: turns a numeric locale id back into its name from the default or
	/// alternate id table, with an empty string as the third lookup argument.
	/// </summary>
	internal static string GetLocaleName(int localeId, bool alternate)
	{
		Hashtable table;
		if (!alternate)
		{
			table = EnumTextMappings.idsToNames;
		}
		else
		{
			table = EnumTextMappings.alternateIdsToNames;
		}
		// The int is cast to LocaleIDs before the lookup because the pair arrays supply the ids as
		// boxed LocaleIDs, and a boxed int is not Equal to a boxed enum under Hashtable key
		// comparison, so an uncast int would not find those keys.
		return (string)DictionaryHelper.men(table, (LocaleIDs)localeId, "");
	}

	/// <summary>
	/// Same lookup as GetLocaleName, except that id 1024 with exact set to false returns one fixed
	/// string instead of reading any table.
	/// </summary>
	internal static string GetLocaleNameWithFallback(int localeId, bool exact, bool alternate)
	{
		Hashtable table;
		// Both conditions must hold: with exact true, id 1024 goes through the normal table lookup
		// like any other id; with any other id, exact has no effect.
		if (localeId == 1024 && !exact)
		{
			// This early return also bypasses the alternate flag, so both table choices give the
			// same text for id 1024 when exact is false.
			return ColumnCollection.b(spr5398.GMx, -16709);
		}
		// From here on the method matches GetLocaleName step for step, including the LocaleIDs
		// cast on the key.
		if (!alternate)
		{
			table = EnumTextMappings.idsToNames;
		}
		else
		{
			table = EnumTextMappings.alternateIdsToNames;
		}
		// An id not in the chosen table yields whatever DictionaryHelper.men returns for the
		// empty-string third argument.
		return (string)DictionaryHelper.men(table, (LocaleIDs)localeId, "");
	}

	/// <summary>
	/// Maps emphasis text to an Emphasis member by comparing against four texts in turn; null or
	/// any other text gives Emphasis.None.
	/// </summary>
	internal static Emphasis ParseEmphasis(string text)
	{
		string value;
		// The null test is the shape a C# string switch takes; string == would also handle null,
		// but this way null goes straight to the final None.
		if ((value = text) != null)
		{
			// Each comparison calls ColumnCollection.b again on every call, with no caching; the
			// == operator compares ordinally, so case and culture differences make the text
			// unmatched.
			if (value == ColumnCollection.b(spr1366.u17, -16688))
			{
				return Emphasis.CommaAbove;
			}
			if (value == ColumnCollection.b(spr1366.u17, 29858))
			{
				return Emphasis.Dot;
			}
			if (value == ColumnCollection.b(spr1366.u17, 29833))
			{
				return Emphasis.CircleAbove;
			}
			if (value == ColumnCollection.b(spr1366.u17, 8735))
			{
				return Emphasis.DotBelow;
			}
		}
		// Reached for null and for any text that matched none of the four comparisons.
		return Emphasis.None;
	}

	/// <summary>
	/// Writes an Emphasis member as text, using the same ColumnCollection.b arguments that
	/// ParseEmphasis compares against for each of the four marks.
	/// </summary>
	internal static string FormatEmphasis(Emphasis emphasis, bool alternate)
	{
		switch (emphasis)
		{
		case Emphasis.CircleAbove:
			return ColumnCollection.b(spr1366.u17, 29833);
		case Emphasis.DotBelow:
			return ColumnCollection.b(spr1366.u17, 8735);
		case Emphasis.Dot:
			return ColumnCollection.b(spr1366.u17, 29858);
		case Emphasis.CommaAbove:
			return ColumnCollection.b(spr1366.u17, -16688);
		}
		// Emphasis.None and any value outside the four cases give an empty string.
		return "";
	}

	/// <summary>
	/// Maps combine-bracket text to Round, Square, Angle or Curly by ordinal comparison; null or
	/// unmatched text gives CombineBrackets.None.
	/// </summary>
	internal static CombineBrackets ParseCombineBrackets(string text)
	{
		string value;
		if ((value = text) != null)
		{
			if (value == ColumnCollection.b(spr2073.u737, 15915))
			{
				return CombineBrackets.Round;
			}
			if (value == ColumnCollection.b(spr2073.u737, -13668))
			{
				return CombineBrackets.Square;
			}
			if (value == ColumnCollection.b(spr2073.u737, 18685))
			{
				return CombineBrackets.Angle;
			}
			if (value == ColumnCollection.b(spr2073.u737, 6585))
			{
				return CombineBrackets.Curly;
			}
		}
		// The default for null and unmatched text, so callers cannot tell an explicit None value
		// apart from unrecognised input.
		return CombineBrackets.None;
	}

	/// <summary>
	/// Writes a CombineBrackets member as text; the ColumnCollection.b arguments here differ from
	/// those ParseCombineBrackets compares against.
	/// </summary>
	internal static string FormatCombineBrackets(CombineBrackets brackets)
	{
		switch (brackets)
		{
		case CombineBrackets.Curly:
			return ColumnCollection.b(spr2073.u737, 6548);
		case CombineBrackets.Angle:
			return ColumnCollection.b(spr2073.u737, 18648);
		case CombineBrackets.Square:
			return ColumnCollection.b(spr2073.u737, -13631);
		case CombineBrackets.Round:
			return ColumnCollection.b(spr2073.u737, 15878);
		// None and any undefined value give an empty string.
		default:
			return "";
		}
	}

	/// <summary>
	/// Maps theme font text to one of eight ThemeFontTypes members through a cached dictionary;
	/// null or unmatched text gives ThemeFontTypes.None.
	/// </summary>
	internal static ThemeFontTypes ParseThemeFontType(string text)
	{
		// Checked first because Dictionary.TryGetValue throws ArgumentNullException on a null key.
		if (text != null)
		{
			// The dictionary is built on the first call that has non-null text and kept in
			// LookupTables.afwx, so later calls only do the TryGetValue lookup.
			if (LookupTables.afwx == null)
			{
				// Capacity 8 matches the eight entries; no comparer is given, so keys are matched
				// with the default ordinal, case-sensitive string comparison.
				Dictionary<string, int> table = new Dictionary<string, int>(8)
				{
					{ ColumnCollection.b(spr933.u9, 28636), 0 },
					{ ColumnCollection.b(spr933.u9, 28608), 1 },
					{ ColumnCollection.b(spr933.u9, 28580), 2 },
					{ ColumnCollection.b(spr933.u9, 28553), 3 },
					{ ColumnCollection.b(spr933.u9, 28588), 4 },
					{ ColumnCollection.b(spr933.u9, 28603), 5 },
					{ ColumnCollection.b(spr933.u9, 28639), 6 },
					{ ColumnCollection.b(spr933.u9, 28609), 7 }
				};
				// Assigned only after the initializer finishes, so afwx is either null or a fully
				// populated table.
				LookupTables.afwx = table;
			}
			// The initial 0 is overwritten by TryGetValue; it only matters on a miss, where the
			// method ignores it and falls to None.
			int num = 0;
			// The dictionary value is an index, not the enum itself; the switch below turns it
			// into the member, for example text keyed to index 4 gives MinorAscii.
			if (LookupTables.afwx.TryGetValue(text, out num))
			{
				// Indexes 0 to 3 give the Major members and 4 to 7 the Minor members, in the same
				// order as the dictionary entries.
				switch (num)
				{
				case 0:
				{
					return ThemeFontTypes.MajorAscii;
				}
				case 1:
				{
					return ThemeFontTypes.MajorBidi;
				}
				case 2:
				{
					return ThemeFontTypes.MajorEastAsia;
				}
				case 3:
				{
					return ThemeFontTypes.MajorHAnsi;
				}
				case 4:
				{
					return ThemeFontTypes.MinorAscii;
				}
				case 5:
				{
					return ThemeFontTypes.MinorBidi;
				}
				case 6:
				{
					return ThemeFontTypes.MinorEastAsia;
				}
				case 7:
				{
					return ThemeFontTypes.MinorHAnsi;
				}
				}
			}
		}
		// Reached for null text, unmatched text, and any index with no case.
		return ThemeFontTypes.None;
	}

	/// <summary>
	/// Writes a ThemeFontTypes member as text; each member uses the same ColumnCollection.b
	/// arguments that key it in the afwx table, so its text parses back to the same member.
	/// </summary>
	internal static string FormatThemeFontType(ThemeFontTypes fontType)
	{
		switch (fontType)
		{
		// For example MajorAscii uses argument 28636, the key of index 0, which ParseThemeFontType
		// maps back to MajorAscii.
		case ThemeFontTypes.MajorAscii:
		{
			return ColumnCollection.b(spr933.u9, 28636);
		}
		case ThemeFontTypes.MajorBidi:
		{
			return ColumnCollection.b(spr933.u9, 28608);
		}
		case ThemeFontTypes.MajorEastAsia:
		{
			return ColumnCollection.b(spr933.u9, 28580);
		}
		case ThemeFontTypes.MajorHAnsi:
		{
			return ColumnCollection.b(spr933.u9, 28553);
		}
		case ThemeFontTypes.MinorAscii:
		{
			return ColumnCollection.b(spr933.u9, 28588);
		}
		case ThemeFontTypes.MinorBidi:
		{
			return ColumnCollection.b(spr933.u9, 28603);
		}
		case ThemeFontTypes.MinorEastAsia:
		{
			return ColumnCollection.b(spr933.u9, 28639);
		}
		case ThemeFontTypes.MinorHAnsi:
		{
			return ColumnCollection.b(spr933.u9, 28609);
		}
		// ThemeFontTypes.None and any undefined value give an empty string.
		default:
		{
			return "";
		}
		}
	}

	/// <summary>
	/// Maps character-category text to FarEast or ComplexScript by ordinal comparison; null and
	/// everything else give CharacterCategory.Other.
	/// </summary>
	internal static CharacterCategory ParseCharacterCategory(string text)
	{
		string value;
		if ((value = text) != null)
		{
			if (value == ColumnCollection.b(spr4609.v273, 22625))
			{
				return CharacterCategory.FarEast;
			}
			if (value == ColumnCollection.b(spr4609.v273, 23531))
			{
				return CharacterCategory.ComplexScript;
			}
		}
		// Other is the default here rather than a None value, so unrecognised input is treated as
		// a real category.
		return CharacterCategory.Other;
	}

	/// <summary>
	/// Writes a CharacterCategory as text; only FarEast has a second spelling chosen by alternate,
	/// and the other cases ignore the flag.
	/// </summary>
	internal static string FormatCharacterCategory(CharacterCategory category, bool alternate)
	{
		switch (category)
		{
		case CharacterCategory.ComplexScript:
		{
			return ColumnCollection.b(spr4609.v273, 22600);
		}
		case CharacterCategory.FarEast:
		{
			// With alternate true FarEast uses argument 22591, otherwise 22596.
			if (alternate)
			{
				return ColumnCollection.b(spr4609.v273, 22591);
			}
			return ColumnCollection.b(spr4609.v273, 22596);
		}
		// Covers CharacterCategory.Other and any undefined value, so this method never returns an
		// empty string.
		default:
		{
			return ColumnCollection.b(spr4609.v273, 23539);
		}
		}
	}

	/// <summary>
	/// Maps line-break clear text to Left, Right or All by ordinal comparison; null or unmatched
	/// text gives LineBreakClear.None.
	/// </summary>
	internal static LineBreakClear ParseLineBreakClear(string text)
	{
		string value;
		if ((value = text) != null)
		{
			if (value == ColumnCollection.b(spr4916.v162, -17684))
			{
				return LineBreakClear.Left;
			}
			if (value == ColumnCollection.b(spr4916.v162, 15840))
			{
				return LineBreakClear.Right;
			}
			if (value == ColumnCollection.b(spr4916.v162, 28740))
			{
				return LineBreakClear.All;
			}
		}
		// The default for null and unmatched text.
		return LineBreakClear.None;
	}

	/// <summary>
	/// Writes a LineBreakClear member as text for Left, Right and All.
	/// </summary>
	internal static string FormatLineBreakClear(LineBreakClear clear)
	{
		switch (clear)
		{
		case LineBreakClear.Left:
		{
			return ColumnCollection.b(spr4916.v162, -17741);
		}
		case LineBreakClear.Right:
		{
			return ColumnCollection.b(spr4916.v162, 15797);
		}
		case LineBreakClear.All:
		{
			return ColumnCollection.b(spr4916.v162, 28700);
		}
		// LineBreakClear.None and any undefined value give an empty string.
		default:
		{
			return "";
		}
		}
	}

	/// <summary>
	/// Maps break-type text to PageBreak, ColumnBreak or LineBreak; there is no neutral member, so
	/// anything unrecognised is read as a line break.
	/// </summary>
	internal static BreakType ParseBreakType(string text)
	{
		string value;
		if ((value = text) != null)
		{
			if (value == ColumnCollection.b(spr347.v888, -17863))
			{
				return BreakType.PageBreak;
			}
			if (value == ColumnCollection.b(spr347.v888, 4029))
			{
				return BreakType.ColumnBreak;
			}
			// This explicit match returns the same member as the fallthrough below, so it only
			// shortens the path for that text.
			if (value == ColumnCollection.b(spr347.v888, -17892))
			{
				return BreakType.LineBreak;
			}
		}
		// Null, empty and unmatched text all give LineBreak, so callers cannot detect an unknown
		// break type from the result.
		return BreakType.LineBreak;
	}

	/// <summary>
	/// Writes a BreakType as text; only LineBreak has a second spelling chosen by alternate.
	/// </summary>
	internal static string FormatBreakType(BreakType breakType, bool alternate)
	{
		switch (breakType)
		{
		case BreakType.PageBreak:
		{
			return ColumnCollection.b(spr347.v888, -17836);
		}
		case BreakType.LineBreak:
		{
			// With alternate true LineBreak uses argument 4056, otherwise -17809.
			if (alternate)
			{
				return ColumnCollection.b(spr347.v888, 4056);
			}
			return ColumnCollection.b(spr347.v888, -17809);
		}
		case BreakType.ColumnBreak:
		{
			return ColumnCollection.b(spr347.v888, -17867);
		}
		// Any BreakType value outside the three cases gives an empty string.
		default:
		{
			return "";
		}
		}
	}

	/// <summary>
	/// Maps text-effect text to a TextEffect member through a cached ten-entry dictionary; several
	/// keys map to the same effect, and null, unmatched text or index 9 give TextEffect.None.
	/// </summary>
	internal static TextEffect ParseTextEffect(string text)
	{
		// Guards the TryGetValue below, which throws on a null key.
		if (text != null)
		{
			// Built once on the first non-null call and kept in LookupTables.afwy for later calls.
			if (LookupTables.afwy == null)
			{
				// Ten entries with capacity 10; keys use the default ordinal, case-sensitive
				// comparison, and the values are indexes into the switch below.
				Dictionary<string, int> table = new Dictionary<string, int>(10)
				{
					{ ColumnCollection.b(spr933.u9, 28644), 0 },
					{ ColumnCollection.b(spr933.u9, 28590), 1 },
					{ ColumnCollection.b(spr933.u9, 28599), 2 },
					{ ColumnCollection.b(spr933.u9, 28629), 3 },
					{ ColumnCollection.b(spr933.u9, 28560), 4 },
					{ ColumnCollection.b(spr933.u9, 28580), 5 },
					{ ColumnCollection.b(spr933.u9, 6901), 6 },
					{ ColumnCollection.b(spr933.u9, 15649), 7 },
					{ ColumnCollection.b(spr933.u9, -4), 8 },
					{ ColumnCollection.b(spr933.u9, 21324), 9 }
				};
				LookupTables.afwy = table;
			}
			int num = 0;
			if (LookupTables.afwy.TryGetValue(text, out num))
			{
				// Pairs of indexes share one effect: 0 and 1 give BlinkingBackground, 3 and 4
				// MarchingBlackAnts, 5 and 6 MarchingRedAnts.
				switch (num)
				{
				case 0:
				case 1:
				{
					return TextEffect.BlinkingBackground;
				}
				case 2:
				{
					return TextEffect.LasVegasLights;
				}
				case 3:
				case 4:
				{
					return TextEffect.MarchingBlackAnts;
				}
				case 5:
				case 6:
				{
					return TextEffect.MarchingRedAnts;
				}
				case 7:
				{
					return TextEffect.Shimmer;
				}
				// Index 8 is the last index with a case; index 9 has none and falls out of the
				// switch to the final None.
				case 8:
				{
					return TextEffect.SparkleText;
				}
				}
			}
		}
		// Reached for null text, unmatched text and index 9.
		return TextEffect.None;
	}

	/// <summary>
	/// Writes a TextEffect as text; BlinkingBackground, MarchingBlackAnts and MarchingRedAnts pick
	/// a second spelling when alternate is true.
	/// </summary>
	internal static string FormatTextEffect(TextEffect effect, bool alternate)
	{
		switch (effect)
		{
		case TextEffect.Shimmer:
		{
			return ColumnCollection.b(spr933.u9, 28644);
		}
		// With alternate true this returns the text keyed to index 1; with false it breaks out of
		// the switch to the return at the end of the method.
		case TextEffect.BlinkingBackground:
		{
			if (alternate)
			{
				return ColumnCollection.b(spr933.u9, 28590);
			}
			// The only break in this switch, so the final return after the switch is reached only
			// from BlinkingBackground with alternate false.
			break;
		}
		case TextEffect.LasVegasLights:
		{
			return ColumnCollection.b(spr933.u9, 28599);
		}
		case TextEffect.MarchingBlackAnts:
		{
			if (alternate)
			{
				return ColumnCollection.b(spr933.u9, 6901);
			}
			return ColumnCollection.b(spr933.u9, 28629);
		}
		case TextEffect.MarchingRedAnts:
		{
			if (alternate)
			{
				return ColumnCollection.b(spr933.u9, 15649);
			}
			return ColumnCollection.b(spr933.u9, 28560);
		}
		// SparkleText uses argument -4, the key of index 8, which ParseTextEffect maps back to
		// SparkleText.
		case TextEffect.SparkleText:
		{
			return ColumnCollection.b(spr933.u9, -4);
		}
		// TextEffect.None and any undefined value use argument 21324, the key of index 9, which
		// ParseTextEffect maps back to None.
		default:
		{
			return ColumnCollection.b(spr933.u9, 21324);
		}
		}
		// Only BlinkingBackground without the alternate flag arrives here, and it gets the text
		// for argument 28580.
		return ColumnCollection.b(spr933.u9, 28580);
	}

	/// <summary>
	/// Maps underline text to an UnderlineStyle member through a cached 28-entry dictionary; most
	/// styles accept two keys, and null, unmatched text or index 27 give UnderlineStyle.None.
	/// </summary>
	internal static UnderlineStyle ParseUnderlineStyle(string text)
	{
		// Guards the TryGetValue below, which throws on a null key.
		if (text != null)
		{
			// Built once on the first non-null call and kept in LookupTables.afwz; the Dictionary
			// collection initializer adds each entry in order with Add.
			if (LookupTables.afwz == null)
			{
				// Capacity 28 matches the entry count; the int values are switch indexes, not
				// UnderlineStyle values, and keys use ordinal, case-sensitive comparison.
				Dictionary<string, int> table = new Dictionary<string, int>(28)
				{
					{ ColumnCollection.b(spr933.u9, 28560), 0 },
					{ ColumnCollection.b(spr933.u9, 28578), 1 },
					{ ColumnCollection.b(spr933.u9, 28576), 2 },
					{ ColumnCollection.b(spr933.u9, 28586), 3 },
					{ ColumnCollection.b(spr933.u9, 28592), 4 },
					{ ColumnCollection.b(spr933.u9, 28610), 5 },
					{ ColumnCollection.b(spr933.u9, 28620), 6 },
					{ ColumnCollection.b(spr933.u9, 28634), 7 },
					{ ColumnCollection.b(spr933.u9, 28638), 8 },
					{ ColumnCollection.b(spr933.u9, 28580), 9 },
					{ ColumnCollection.b(spr933.u9, 28645), 10 },
					{ ColumnCollection.b(spr933.u9, 28651), 11 },
					{ ColumnCollection.b(spr933.u9, 28583), 12 },
					{ ColumnCollection.b(spr933.u9, 28595), 13 },
					{ ColumnCollection.b(spr933.u9, 28601), 14 },
					{ ColumnCollection.b(spr933.u9, 28634), 15 },
					{ ColumnCollection.b(spr933.u9, 28619), 16 },
					{ ColumnCollection.b(spr933.u9, 28627), 17 },
					{ ColumnCollection.b(spr933.u9, 28633), 18 },
					{ ColumnCollection.b(spr933.u9, 28553), 19 },
					{ ColumnCollection.b(spr933.u9, 28573), 20 },
					{ ColumnCollection.b(spr933.u9, 28615), 21 },
					{ ColumnCollection.b(spr933.u9, 28567), 22 },
					{ ColumnCollection.b(spr933.u9, 28567), 23 },
					{ ColumnCollection.b(spr933.u9, 28552), 24 },
					{ ColumnCollection.b(spr933.u9, 28583), 25 },
					{ ColumnCollection.b(spr933.u9, 28571), 26 },
					{ ColumnCollection.b(spr933.u9, 28616), 27 }
				};
				LookupTables.afwz = table;
			}
			int num = 0;
			if (LookupTables.afwz.TryGetValue(text, out num))
			{
				// Indexes 0 to 4 each give one style, and from 5 onward mostly pairs of indexes
				// share a style, for example 10 and 11 both give DashLong.
				switch (num)
				{
				case 0:
				{
					return UnderlineStyle.Single;
				}
				case 1:
				{
					return UnderlineStyle.Words;
				}
				case 2:
				{
					return UnderlineStyle.Double;
				}
				case 3:
				{
					return UnderlineStyle.Thick;
				}
				case 4:
				{
					return UnderlineStyle.Dotted;
				}
				// Indexes 5 and 6 both give DottedHeavy; indexes 7 and 22 are the other
				// single-index styles, Dash and Wavy.
				case 5:
				case 6:
				{
					return UnderlineStyle.DottedHeavy;
				}
				case 7:
				{
					return UnderlineStyle.Dash;
				}
				case 8:
				case 9:
				{
					return UnderlineStyle.DashHeavy;
				}
				case 10:
				case 11:
				{
					return UnderlineStyle.DashLong;
				}
				case 12:
				case 13:
				{
					return UnderlineStyle.DashLongHeavy;
				}
				case 14:
				case 15:
				{
					return UnderlineStyle.DotDash;
				}
				case 16:
				case 17:
				{
					return UnderlineStyle.DotDashHeavy;
				}
				case 18:
				case 19:
				{
					return UnderlineStyle.DotDotDash;
				}
				case 20:
				case 21:
				{
					return UnderlineStyle.DotDotDashHeavy;
				}
				case 22:
				{
					return UnderlineStyle.Wavy;
				}
				// Indexes 23 and 24 give WavyHeavy and 25 and 26 give WavyDouble; index 27 has no
				// case and falls through to None.
				case 23:
				case 24:
				{
					return UnderlineStyle.WavyHeavy;
				}
				case 25:
				case 26:
				{
					return UnderlineStyle.WavyDouble;
				}
				}
			}
		}
		// Reached for null text, unmatched text and index 27.
		return UnderlineStyle.None;
	}

	/// <summary>
	/// Writes an UnderlineStyle as text; the Heavy, dot-dash, DashLong, WavyHeavy and WavyDouble
	/// styles pick a second spelling when alternate is true.
	/// </summary>
	internal static string FormatUnderlineStyle(UnderlineStyle style, bool alternate)
	{
		switch (style)
		{
		case UnderlineStyle.Single:
		{
			return ColumnCollection.b(spr933.u9, 28581);
		}
		case UnderlineStyle.Words:
		{
			return ColumnCollection.b(spr933.u9, 28580);
		}
		case UnderlineStyle.Double:
		{
			return ColumnCollection.b(spr933.u9, 28621);
		}
		case UnderlineStyle.Dotted:
		{
			return ColumnCollection.b(spr933.u9, 28583);
		}
		// With alternate true DottedHeavy uses argument 28636, otherwise 28579.
		case UnderlineStyle.DottedHeavy:
		{
			if (alternate)
			{
				return ColumnCollection.b(spr933.u9, 28636);
			}
			return ColumnCollection.b(spr933.u9, 28579);
		}
		case UnderlineStyle.Dash:
		{
			return ColumnCollection.b(spr933.u9, 28580);
		}
		case UnderlineStyle.DashHeavy:
		{
			if (alternate)
			{
				return ColumnCollection.b(spr933.u9, 28638);
			}
			return ColumnCollection.b(spr933.u9, 28580);
		}
		case UnderlineStyle.DotDash:
		{
			if (alternate)
			{
				return ColumnCollection.b(spr933.u9, 28542);
			}
			return ColumnCollection.b(spr933.u9, 28637);
		}
		case UnderlineStyle.DotDotDash:
		{
			if (alternate)
			{
				return ColumnCollection.b(spr933.u9, 28633);
			}
			return ColumnCollection.b(spr933.u9, 28565);
		}
		// With alternate true DotDashHeavy uses argument 28619, the key of index 16, which
		// ParseUnderlineStyle maps back to DotDashHeavy.
		case UnderlineStyle.DotDashHeavy:
		{
			if (alternate)
			{
				return ColumnCollection.b(spr933.u9, 28619);
			}
			return ColumnCollection.b(spr933.u9, 28630);
		}
		case UnderlineStyle.DotDotDashHeavy:
		{
			if (alternate)
			{
				return ColumnCollection.b(spr933.u9, 28573);
			}
			return ColumnCollection.b(spr933.u9, 28640);
		}
		case UnderlineStyle.Wavy:
		{
			return ColumnCollection.b(spr933.u9, 28580);
		}
		// With alternate true WavyHeavy uses argument 28552, the key of index 24, which parses
		// back to WavyHeavy.
		case UnderlineStyle.WavyHeavy:
		{
			if (alternate)
			{
				return ColumnCollection.b(spr933.u9, 28552);
			}
			return ColumnCollection.b(spr933.u9, 28587);
		}
		case UnderlineStyle.DashLong:
		{
			if (alternate)
			{
				return ColumnCollection.b(spr933.u9, 28564);
			}
			return ColumnCollection.b(spr933.u9, 28580);
		}
		case UnderlineStyle.WavyDouble:
		{
			if (alternate)
			{
				return ColumnCollection.b(spr933.u9, 28587);
			}
			return ColumnCollection.b(spr933.u9, 28600);
		}
		case UnderlineStyle.DashLongHeavy:
		{
			if (alternate)
			{
				return ColumnCollection.b(spr933.u9, 28591);
			}
			return ColumnCollection.b(spr933.u9, 28574);
		}
		case UnderlineStyle.Thick:
		{
			return ColumnCollection.b(spr933.u9, 28571);
		}
		// UnderlineStyle.None and any undefined value use argument 28580 rather than an empty
		// string.
		default:
		{
			return ColumnCollection.b(spr933.u9, 28580);
		}
		}
	}

	/// <summary>
	/// Maps a color name to a System.Drawing.Color through a cached 25-entry dictionary; several
	/// names share one color, and null, unmatched text or an index with no case give Color.Empty.
	/// </summary>
	internal static Color ParseColorName(string text)
	{
		// Guards the TryGetValue below, which throws on a null key.
		if (text != null)
		{
			// Built once on the first non-null call and kept in LookupTables.afxa.
			if (LookupTables.afxa == null)
			{
				// Capacity 25 matches the entry count; keys use ordinal, case-sensitive comparison
				// and the values are switch indexes.
				Dictionary<string, int> table = new Dictionary<string, int>(25)
				{
					{ ColumnCollection.b(spr1889.u253, 29350), 0 },
					{ ColumnCollection.b(spr1889.u253, 9316), 1 },
					{ ColumnCollection.b(spr1889.u253, 9338), 2 },
					{ ColumnCollection.b(spr1889.u253, 9343), 3 },
					{ ColumnCollection.b(spr1889.u253, 9363), 4 },
					{ ColumnCollection.b(spr1889.u253, 9354), 5 },
					{ ColumnCollection.b(spr1889.u253, 9352), 6 },
					{ ColumnCollection.b(spr1889.u253, 9338), 7 },
					{ ColumnCollection.b(spr1889.u253, 9359), 8 },
					{ ColumnCollection.b(spr1889.u253, 9353), 9 },
					{ ColumnCollection.b(spr1889.u253, 9327), 10 },
					{ ColumnCollection.b(spr1889.u253, 9309), 11 },
					{ ColumnCollection.b(spr1889.u253, 9334), 12 },
					{ ColumnCollection.b(spr1889.u253, 9326), 13 },
					{ ColumnCollection.b(spr1889.u253, 9321), 14 },
					{ ColumnCollection.b(spr1889.u253, 9318), 15 },
					{ ColumnCollection.b(spr1889.u253, 9349), 16 },
					{ ColumnCollection.b(spr1889.u253, 9333), 17 },
					{ ColumnCollection.b(spr1889.u253, 9342), 18 },
					{ ColumnCollection.b(spr1889.u253, 9314), 19 },
					{ ColumnCollection.b(spr1889.u253, 9317), 20 },
					{ ColumnCollection.b(spr1889.u253, 9335), 21 },
					{ ColumnCollection.b(spr1889.u253, 9348), 22 },
					{ ColumnCollection.b(spr1889.u253, 9363), 23 },
					{ ColumnCollection.b(spr1889.u253, 9322), 24 }
				};
				LookupTables.afxa = table;
			}
			int num = 0;
			if (LookupTables.afxa.TryGetValue(text, out num))
			{
				// Indexes 1 to 7 each give one color, 8 to 21 give dark colors in pairs, and 24
				// gives Black.
				switch (num)
				{
				// Index 0 returns Color.Empty, the same value as the fallback, so a caller cannot
				// tell this name apart from unknown text.
				case 0:
				{
					return Color.Empty;
				}
				case 1:
				{
					return Color.White;
				}
				case 2:
				{
					return Color.Yellow;
				}
				case 3:
				{
					return Color.Green;
				}
				case 4:
				{
					return Color.Cyan;
				}
				case 5:
				{
					return Color.Magenta;
				}
				case 6:
				{
					return Color.Blue;
				}
				case 7:
				{
					return Color.Red;
				}
				// For example the text keyed to index 8 or index 9 gives Color.DarkBlue.
				case 8:
				case 9:
				{
					return Color.DarkBlue;
				}
				case 10:
				case 11:
				{
					return Color.DarkCyan;
				}
				case 12:
				case 13:
				{
					return Color.DarkGreen;
				}
				case 14:
				case 15:
				{
					return Color.DarkMagenta;
				}
				case 16:
				case 17:
				{
					return Color.DarkRed;
				}
				case 18:
				case 19:
				{
					return Color.YellowGreen;
				}
				case 20:
				case 21:
				{
					return Color.DarkGray;
				}
				// Indexes 22 and 23 have no case, so their names fall out of the switch and give
				// Color.Empty.
				case 24:
				{
					return Color.Black;
				}
				}
			}
		}
		// Reached for null text, unmatched text and indexes 22 and 23.
		return Color.Empty;
	}

	/// <summary>
	/// Writes a Color as a name by first converting it to a Word97Color and then switching on that,
	/// so the name depends on how ColorConverter.ToWord97Color maps the color.
	/// </summary>
	internal static string FormatColorName(Color color, bool alternate)
	{
		// Any color is accepted; the result depends on that conversion, and Word97Color values
		// without a case here fall to the final return.
		WelriTec.Fields.Shape.Word97Color officeColor = ColorConverter.ToWord97Color(color);
		switch (officeColor)
		{
		// Auto uses argument 29350, the key of index 0 in the parse table, which ParseColorName
		// maps to Color.Empty.
		case WelriTec.Fields.Shape.Word97Color.Auto:
		{
			return ColumnCollection.b(spr1889.u253, 29350);
		}
		case WelriTec.Fields.Shape.Word97Color.Black:
		{
			return ColumnCollection.b(spr1889.u253, 9371);
		}
		case WelriTec.Fields.Shape.Word97Color.Blue:
		{
			return ColumnCollection.b(spr1889.u253, 9320);
		}
		case WelriTec.Fields.Shape.Word97Color.Cyan:
		{
			return ColumnCollection.b(spr1889.u253, 9355);
		}
		// With alternate true DarkBlue uses argument 9359, the key of index 8, which
		// ParseColorName maps back to Color.DarkBlue; without it, 9344 is used.
		case WelriTec.Fields.Shape.Word97Color.DarkBlue:
		{
			if (alternate)
			{
				return ColumnCollection.b(spr1889.u253, 9359);
			}
			return ColumnCollection.b(spr1889.u253, 9344);
		}
		case WelriTec.Fields.Shape.Word97Color.DarkCyan:
		{
			if (alternate)
			{
				return ColumnCollection.b(spr1889.u253, 9327);
			}
			return ColumnCollection.b(spr1889.u253, 9336);
		}
		case WelriTec.Fields.Shape.Word97Color.DarkGreen:
		{
			if (alternate)
			{
				return ColumnCollection.b(spr1889.u253, 9334);
			}
			return ColumnCollection.b(spr1889.u253, 9326);
		}
		case WelriTec.Fields.Shape.Word97Color.DarkMagenta:
		{
			if (alternate)
			{
				return ColumnCollection.b(spr1889.u253, 9321);
			}
			return ColumnCollection.b(spr1889.u253, 9317);
		}
		case WelriTec.Fields.Shape.Word97Color.DarkRed:
		{
			if (alternate)
			{
				return ColumnCollection.b(spr1889.u253, 9349);
			}
			return ColumnCollection.b(spr1889.u253, 9331);
		}
		// DarkYellow, DarkGray and LightGray also switch spelling on alternate, like the other
		// dark colors above.
		case WelriTec.Fields.Shape.Word97Color.DarkYellow:
		{
			if (alternate)
			{
				return ColumnCollection.b(spr1889.u253, 9342);
			}
			return ColumnCollection.b(spr1889.u253, 9313);
		}
		case WelriTec.Fields.Shape.Word97Color.DarkGray:
		{
			if (alternate)
			{
				return ColumnCollection.b(spr1889.u253, 9317);
			}
			return ColumnCollection.b(spr1889.u253, 357);
		}
		case WelriTec.Fields.Shape.Word97Color.Green:
		{
			return ColumnCollection.b(spr1889.u253, 9365);
		}
		case WelriTec.Fields.Shape.Word97Color.LightGray:
		{
			if (alternate)
			{
				return ColumnCollection.b(spr1889.u253, 9348);
			}
			return ColumnCollection.b(spr1889.u253, 9310);
		}
		case WelriTec.Fields.Shape.Word97Color.Magenta:
		{
			return ColumnCollection.b(spr1889.u253, 9370);
		}
		case WelriTec.Fields.Shape.Word97Color.Red:
		{
			return ColumnCollection.b(spr1889.u253, 9312);
		}
		case WelriTec.Fields.Shape.Word97Color.White:
		{
			return ColumnCollection.b(spr1889.u253, 9362);
		}
		case WelriTec.Fields.Shape.Word97Color.Yellow:
		{
			return ColumnCollection.b(spr1889.u253, 9299);
		}
		}
		// Any Word97Color value without a case, and any value the conversion yields outside those
		// cases, use argument 358 here.
		return ColumnCollection.b(spr1889.u253, 358);
	}

	/// <summary>
	/// Maps script text to SubScript or SuperScript by ordinal comparison; null or unmatched text
	/// gives SubSuperScript.None.
	/// </summary>
	internal static SubSuperScript ParseSubSuperScript(string text)
	{
		string value;
		if ((value = text) != null)
		{
			if (value == ColumnCollection.b(spr3423.v662, 26198))
			{
				return SubSuperScript.SubScript;
			}
			if (value == ColumnCollection.b(spr3423.v662, 23535))
			{
				return SubSuperScript.SuperScript;
			}
		}
		// The default for null and unmatched text.
		return SubSuperScript.None;
	}

	/// <summary>
	/// Writes a SubSuperScript member as text; unlike most Format methods here, None has its own
	/// text.
	/// </summary>
	internal static string FormatSubSuperScript(SubSuperScript script)
	{
		switch (script)
		{
		// None uses argument 1776 and so gives non-empty text, not the empty string used for
		// undefined values.
		case SubSuperScript.None:
		{
			return ColumnCollection.b(spr3423.v662, 1776);
		}
		case SubSuperScript.SuperScript:
		{
			return ColumnCollection.b(spr3423.v662, 23487);
		}
		case SubSuperScript.SubScript:
		{
			return ColumnCollection.b(spr3423.v662, 26246);
		}
		// Only values outside None, SuperScript and SubScript give an empty string.
		default:
		{
			return "";
		}
		}
	}

	/// <summary>
	/// Maps hyphen-rule text to a HyphenRule member through a cached seven-entry dictionary, one
	/// key per member; null, unmatched text and the index-0 key all give HyphenRule.None.
	/// </summary>
	internal static HyphenRule ParseHyphenRule(string text)
	{
		// Guards the TryGetValue below, which throws on a null key.
		if (text != null)
		{
			// Built once on the first non-null call and kept in LookupTables.afxb.
			if (LookupTables.afxb == null)
			{
				// Capacity 7 matches the entry count; keys use ordinal, case-sensitive comparison
				// and each index maps to exactly one member.
				Dictionary<string, int> table = new Dictionary<string, int>(7)
				{
					{ ColumnCollection.b(spr933.u9, 3757), 0 },
					{ ColumnCollection.b(spr933.u9, 3777), 1 },
					{ ColumnCollection.b(spr933.u9, 3801), 2 },
					{ ColumnCollection.b(spr933.u9, 3789), 3 },
					{ ColumnCollection.b(spr933.u9, 3813), 4 },
					{ ColumnCollection.b(spr933.u9, 3807), 5 },
					{ ColumnCollection.b(spr933.u9, 3767), 6 }
				};
				LookupTables.afxb = table;
			}
			int num = 0;
			if (LookupTables.afxb.TryGetValue(text, out num))
			{
				// Indexes 0 to 6 map in order to None, Normal, AddBefore, ChangeBefore,
				// DeleteBefore, ChangeAfter and DeleteAndChange.
				switch (num)
				{
				// Index 0 returns the same None as the fallback, so explicit None text and unknown
				// text give the same result.
				case 0:
				{
					return HyphenRule.None;
				}
				case 1:
				{
					return HyphenRule.Normal;
				}
				case 2:
				{
					return HyphenRule.AddBefore;
				}
				case 3:
				{
					return HyphenRule.ChangeBefore;
				}
				case 4:
				{
					return HyphenRule.DeleteBefore;
				}
				case 5:
				{
					return HyphenRule.ChangeAfter;
				}
				case 6:
				{
					return HyphenRule.DeleteAndChange;
				}
				}
			}
		}
		// Reached for null and unmatched text.
		return HyphenRule.None;
	}

	/// <summary>
	/// Writes a HyphenRule member as text; AddBefore, for one, uses argument 3801, the key of index
	/// 2 in afxb, which parses back to AddBefore.
	/// </summary>
	internal static string FormatHyphenRule(HyphenRule rule)
	{
		switch (rule)
		{
		// None has its own text here, so only undefined values reach the empty-string default.
		case HyphenRule.None:
		{
			return ColumnCollection.b(spr933.u9, 3747);
		}
		case HyphenRule.Normal:
		{
			return ColumnCollection.b(spr933.u9, 3767);
		}
		case HyphenRule.AddBefore:
		{
			return ColumnCollection.b(spr933.u9, 3801);
		}
		case HyphenRule.ChangeBefore:
		{
			return ColumnCollection.b(spr933.u9, 3748);
		}
		case HyphenRule.DeleteBefore:
		{
			return ColumnCollection.b(spr933.u9, 3768);
		}
		case HyphenRule.ChangeAfter:
		{
			return ColumnCollection.b(spr933.u9, 3799);
		}
		case HyphenRule.DeleteAndChange:
		{
			return ColumnCollection.b(spr933.u9, 3765);
		}
		// Only values outside the seven defined members give an empty string.
		default:
		{
			return "";
		}
		}
	}

	/// <summary>
	/// Runs once before the first access to any member of the class, creating the four locale
	/// tables and filling each name/id pair of tables from one flat array.
	/// </summary>
	static EnumTextMappings()
	{
		// All four tables are created before either fill call, so DictionaryHelper.mem always
		// receives non-null targets.
		EnumTextMappings.alternateNamesToIds = new Hashtable();
		EnumTextMappings.alternateIdsToNames = new Hashtable();
		EnumTextMappings.namesToIds = new Hashtable();
		EnumTextMappings.idsToNames = new Hashtable();
		// Entries alternate name then LocaleIDs value, so even positions are names and odd
		// positions are ids; inserting or removing a single element would shift every later pair
		// out of step.
		object[] localePairs = new object[] { ColumnCollection.b(spr1139.u870, -11608), LocaleIDs.af_ZA, ColumnCollection.b(spr1139.u870, 53453), LocaleIDs.sq_AL, ColumnCollection.b(spr1139.u870, -11560), LocaleIDs.am_ET, ColumnCollection.b(spr1139.u870, 53419), LocaleIDs.ar_DZ, ColumnCollection.b(spr1139.u870, -11615), LocaleIDs.ar_BH, ColumnCollection.b(spr1139.u870, -11556), LocaleIDs.ar_EG, ColumnCollection.b(spr1139.u870, -11555), LocaleIDs.ar_IQ, ColumnCollection.b(spr1139.u870, -11529), LocaleIDs.ar_JO, ColumnCollection.b(spr1139.u870, -11541), LocaleIDs.ar_KW, ColumnCollection.b(spr1139.u870, -11511), LocaleIDs.ar_LB, ColumnCollection.b(spr1139.u870, -11559), LocaleIDs.ar_LY, ColumnCollection.b(spr1139.u870, -11543), LocaleIDs.ar_MA, ColumnCollection.b(spr1139.u870, -11522), LocaleIDs.ar_OM, ColumnCollection.b(spr1139.u870, -11546), LocaleIDs.ar_QA, ColumnCollection.b(spr1139.u870, -11532), LocaleIDs.ar_SA, ColumnCollection.b(spr1139.u870, -11530), LocaleIDs.ar_SY, ColumnCollection.b(spr1139.u870, -11548), LocaleIDs.ar_TN, ColumnCollection.b(spr1139.u870, -11552), LocaleIDs.ar_AE, ColumnCollection.b(spr1139.u870, -11599), LocaleIDs.ar_YE, ColumnCollection.b(spr1139.u870, 53388), LocaleIDs.hy_AM, ColumnCollection.b(spr1139.u870, -11622), LocaleIDs.as_IN, ColumnCollection.b(spr1139.u870, -11506), LocaleIDs.az_Cyrl_AZ, ColumnCollection.b(spr1139.u870, -11621), LocaleIDs.az_Latn_AZ, ColumnCollection.b(spr1139.u870, -11518),
			LocaleIDs.eu_ES, ColumnCollection.b(spr1139.u870, 53366), LocaleIDs.be_BY, ColumnCollection.b(spr1139.u870, -11524), LocaleIDs.bn_IN, ColumnCollection.b(spr1139.u870, 53430), LocaleIDs.bn_BD, ColumnCollection.b(spr1139.u870, 53365), LocaleIDs.bs_Cyrl_BA, ColumnCollection.b(spr1139.u870, 53338), LocaleIDs.bs_Latn_BA, ColumnCollection.b(spr1139.u870, 53348), LocaleIDs.bg_BG, ColumnCollection.b(spr1139.u870, 53374), LocaleIDs.my_MM, ColumnCollection.b(spr1139.u870, 53369), LocaleIDs.ca_ES, ColumnCollection.b(spr1139.u870, 53381), LocaleIDs.chr_US, ColumnCollection.b(spr1139.u870, -11589), LocaleIDs.zh_HK, ColumnCollection.b(spr1139.u870, -11591), LocaleIDs.zh_MO, ColumnCollection.b(spr1139.u870, -11590), LocaleIDs.zh_CN, ColumnCollection.b(spr1139.u870, -11588), LocaleIDs.zh_SG, ColumnCollection.b(spr1139.u870, -11586), LocaleIDs.zh_TW, ColumnCollection.b(spr1139.u870, 53427), LocaleIDs.hr_BA, ColumnCollection.b(spr1139.u870, 53351), LocaleIDs.hr_HR, ColumnCollection.b(spr1139.u870, 53409), LocaleIDs.cs_CZ, ColumnCollection.b(spr1139.u870, 53363), LocaleIDs.da_DK, ColumnCollection.b(spr1139.u870, 53371), LocaleIDs.dv_MV, ColumnCollection.b(spr1139.u870, 53368), LocaleIDs.nl_NL, ColumnCollection.b(spr1139.u870, 53364), LocaleIDs.nl_BE, ColumnCollection.b(spr1139.u870, 53360), LocaleIDs.bin_NG, ColumnCollection.b(spr1139.u870, -11526), LocaleIDs.en_AU, ColumnCollection.b(spr1139.u870, -11580), LocaleIDs.en_BZ, ColumnCollection.b(spr1139.u870, -11581), LocaleIDs.en_CA, ColumnCollection.b(spr1139.u870, -11593), LocaleIDs.en_029, ColumnCollection.b(spr1139.u870, -11582), LocaleIDs.en_HK, ColumnCollection.b(spr1139.u870, -11578), LocaleIDs.en_IN, ColumnCollection.b(spr1139.u870, -11583), LocaleIDs.en_ID, ColumnCollection.b(spr1139.u870, -11597), LocaleIDs.en_IE, ColumnCollection.b(spr1139.u870, -11592), LocaleIDs.en_JM, ColumnCollection.b(spr1139.u870, -11587), LocaleIDs.en_MY, ColumnCollection.b(spr1139.u870, -11596), LocaleIDs.en_NZ, ColumnCollection.b(spr1139.u870, -11595), LocaleIDs.en_PH, ColumnCollection.b(spr1139.u870, -11594), LocaleIDs.en_SG, ColumnCollection.b(spr1139.u870, -11569), LocaleIDs.en_ZA, ColumnCollection.b(spr1139.u870, -11598), LocaleIDs.en_TT, ColumnCollection.b(spr1139.u870, -11562),
			LocaleIDs.en_GB, ColumnCollection.b(spr1139.u870, 53361), LocaleIDs.en_US, ColumnCollection.b(spr1139.u870, -11598), LocaleIDs.en_ZW, ColumnCollection.b(spr1139.u870, -11807), LocaleIDs.et_EE, ColumnCollection.b(spr1139.u870, 53355), LocaleIDs.fo_FO, ColumnCollection.b(spr1139.u870, -11807), LocaleIDs.fil_PH, ColumnCollection.b(spr1139.u870, -11565), LocaleIDs.fi_FI, ColumnCollection.b(spr1139.u870, -11594), LocaleIDs.fr_BE, ColumnCollection.b(spr1139.u870, -11592), LocaleIDs.fr_CM, ColumnCollection.b(spr1139.u870, -11593), LocaleIDs.fr_CA, ColumnCollection.b(spr1139.u870, -11577), LocaleIDs.fr_CD, ColumnCollection.b(spr1139.u870, -11563), LocaleIDs.fr_CI, ColumnCollection.b(spr1139.u870, 53391), LocaleIDs.fr_FR, ColumnCollection.b(spr1139.u870, -11582), LocaleIDs.fr_HT, ColumnCollection.b(spr1139.u870, -11551), LocaleIDs.fr_LU, ColumnCollection.b(spr1139.u870, -11597), LocaleIDs.fr_ML, ColumnCollection.b(spr1139.u870, -11497), LocaleIDs.fr_MC, ColumnCollection.b(spr1139.u870, -11527), LocaleIDs.fr_MA, ColumnCollection.b(spr1139.u870, -11551), LocaleIDs.fr_RE, ColumnCollection.b(spr1139.u870, -11555), LocaleIDs.fr_SN, ColumnCollection.b(spr1139.u870, -11519), LocaleIDs.fr_CH, ColumnCollection.b(spr1139.u870, 53344), LocaleIDs.fr_fr_WINDIES, ColumnCollection.b(spr1139.u870, -11572), LocaleIDs.fy_NL, ColumnCollection.b(spr1139.u870, 53361), LocaleIDs.ff_NG, ColumnCollection.b(spr1139.u870, -11579),
			LocaleIDs.gd_GB, ColumnCollection.b(spr1139.u870, 13044), LocaleIDs.gl_ES, ColumnCollection.b(spr1139.u870, -11575), LocaleIDs.ka_GE, ColumnCollection.b(spr1139.u870, 53414), LocaleIDs.de_AT, ColumnCollection.b(spr1139.u870, 53348), LocaleIDs.de_DE, ColumnCollection.b(spr1139.u870, -11576), LocaleIDs.de_LI, ColumnCollection.b(spr1139.u870, -11609), LocaleIDs.de_LU, ColumnCollection.b(spr1139.u870, -11567), LocaleIDs.de_CH, ColumnCollection.b(spr1139.u870, 53370), LocaleIDs.el_GR, ColumnCollection.b(spr1139.u870, -11575), LocaleIDs.gn_PY, ColumnCollection.b(spr1139.u870, 53446), LocaleIDs.gu_IN, ColumnCollection.b(spr1139.u870, -11455), LocaleIDs.ha_Latn_NG, ColumnCollection.b(spr1139.u870, -11803), LocaleIDs.haw_US, ColumnCollection.b(spr1139.u870, -11565), LocaleIDs.he_IL, ColumnCollection.b(spr1139.u870, -11564), LocaleIDs.hi_IN, ColumnCollection.b(spr1139.u870, -11500), LocaleIDs.hu_HU, ColumnCollection.b(spr1139.u870, -11535), LocaleIDs.ibb_NG, ColumnCollection.b(spr1139.u870, -11549), LocaleIDs.is_IS, ColumnCollection.b(spr1139.u870, 53353), LocaleIDs.ig_NG, ColumnCollection.b(spr1139.u870, -11515), LocaleIDs.id_ID, ColumnCollection.b(spr1139.u870, 53441), LocaleIDs.iu_Cans_CA, ColumnCollection.b(spr1139.u870, -11562), LocaleIDs.iu_Latn_CA, ColumnCollection.b(spr1139.u870, 53345), LocaleIDs.ga_IE, ColumnCollection.b(spr1139.u870, 53417), LocaleIDs.it_IT, ColumnCollection.b(spr1139.u870, 53393), LocaleIDs.it_CH, ColumnCollection.b(spr1139.u870, 53397), LocaleIDs.ja_JP, ColumnCollection.b(spr1139.u870, -11578), LocaleIDs.kn_IN, ColumnCollection.b(spr1139.u870, 53389), LocaleIDs.kr_NG, ColumnCollection.b(spr1139.u870, -11577), LocaleIDs.ks_Deva, ColumnCollection.b(spr1139.u870, -11570), LocaleIDs.ks_Arab, ColumnCollection.b(spr1139.u870, -11605), LocaleIDs.kk_KZ, ColumnCollection.b(spr1139.u870, 53370), LocaleIDs.km_KH, ColumnCollection.b(spr1139.u870, 53369), LocaleIDs.sw_KE, ColumnCollection.b(spr1139.u870, -11606), LocaleIDs.kok_IN, ColumnCollection.b(spr1139.u870, 53410), LocaleIDs.ko_KR, ColumnCollection.b(spr1139.u870, -11556), LocaleIDs.ky_KG, ColumnCollection.b(spr1139.u870, -11614), LocaleIDs.lo_LA, ColumnCollection.b(spr1139.u870, -11585), LocaleIDs.la_Latn, ColumnCollection.b(spr1139.u870, 53371), LocaleIDs.lv_LV, ColumnCollection.b(spr1139.u870, -11489), LocaleIDs.lt_LT, ColumnCollection.b(spr1139.u870, 53361), LocaleIDs.lb_LU, ColumnCollection.b(spr1139.u870, 53337), LocaleIDs.mk_MK, ColumnCollection.b(spr1139.u870, -11603), LocaleIDs.ms_MY, ColumnCollection.b(spr1139.u870, 53360), LocaleIDs.ms_BN, ColumnCollection.b(spr1139.u870, -11600), LocaleIDs.ml_IN, ColumnCollection.b(spr1139.u870, 53372), LocaleIDs.mt_MT, ColumnCollection.b(spr1139.u870, -11514),
			LocaleIDs.mni_IN, ColumnCollection.b(spr1139.u870, -11611), LocaleIDs.mi_NZ, ColumnCollection.b(spr1139.u870, 53334), LocaleIDs.arn_CL, ColumnCollection.b(spr1139.u870, -11495), LocaleIDs.mr_IN, ColumnCollection.b(spr1139.u870, 53383), LocaleIDs.moh_CA, ColumnCollection.b(spr1139.u870, -11484), LocaleIDs.mn_MN, ColumnCollection.b(spr1139.u870, -11610), LocaleIDs.mn_Mong_CN, ColumnCollection.b(spr1139.u870, -11569), LocaleIDs.ne_NP, ColumnCollection.b(spr1139.u870, 53462), LocaleIDs.ne_IN, ColumnCollection.b(spr1139.u870, 53370), LocaleIDs.nb_NO, ColumnCollection.b(spr1139.u870, 53366), LocaleIDs.nn_NO, ColumnCollection.b(spr1139.u870, -11602), LocaleIDs.or_IN, ColumnCollection.b(spr1139.u870, -11802), LocaleIDs.om_Ethi_ET, ColumnCollection.b(spr1139.u870, -11493), LocaleIDs.pap_AN, ColumnCollection.b(spr1139.u870, -11492), LocaleIDs.ps_AF, ColumnCollection.b(spr1139.u870, 53455), LocaleIDs.fa_IR, ColumnCollection.b(spr1139.u870, -11577), LocaleIDs.pl_PL, ColumnCollection.b(spr1139.u870, -11490), LocaleIDs.pt_BR, ColumnCollection.b(spr1139.u870, 53365), LocaleIDs.pt_PT, ColumnCollection.b(spr1139.u870, 53429), LocaleIDs.pa_IN, ColumnCollection.b(spr1139.u870, -11495), LocaleIDs.pa_PK, ColumnCollection.b(spr1139.u870, -11570), LocaleIDs.quz_BO, ColumnCollection.b(spr1139.u870, -11509), LocaleIDs.guz_EC, ColumnCollection.b(spr1139.u870, -11492), LocaleIDs.guz_PE, ColumnCollection.b(spr1139.u870, -11538), LocaleIDs.ro_MO, ColumnCollection.b(spr1139.u870, -11594), LocaleIDs.ro_RO, ColumnCollection.b(spr1139.u870, -11593), LocaleIDs.rm_CH, ColumnCollection.b(spr1139.u870, -11528), LocaleIDs.ru_MO, ColumnCollection.b(spr1139.u870, 53379), LocaleIDs.ru_RU, ColumnCollection.b(spr1139.u870, 53411), LocaleIDs.smn_FI, ColumnCollection.b(spr1139.u870, -11601), LocaleIDs.smj_NO, ColumnCollection.b(spr1139.u870, 53444), LocaleIDs.smj_SE, ColumnCollection.b(spr1139.u870, -11471), LocaleIDs.se_FI, ColumnCollection.b(spr1139.u870, -11590), LocaleIDs.se_NO, ColumnCollection.b(spr1139.u870, -11581), LocaleIDs.se_SE, ColumnCollection.b(spr1139.u870, -11508), LocaleIDs.sms_FI, ColumnCollection.b(spr1139.u870, 53440), LocaleIDs.sma_NO, ColumnCollection.b(spr1139.u870, -11517), LocaleIDs.sma_SE, ColumnCollection.b(spr1139.u870, -11475), LocaleIDs.sa_IN, ColumnCollection.b(spr1139.u870, -11609), LocaleIDs.nso_ZA, ColumnCollection.b(spr1139.u870, 53409), LocaleIDs.sr_Cyrl_BA, ColumnCollection.b(spr1139.u870, -11568),
			LocaleIDs.sr_Cyrl_CS, ColumnCollection.b(spr1139.u870, 53449), LocaleIDs.sr_Latn_BA, ColumnCollection.b(spr1139.u870, -11525), LocaleIDs.sr_Latn_CS, ColumnCollection.b(spr1139.u870, 53348), LocaleIDs.sd_Arab_PK, ColumnCollection.b(spr1139.u870, -11563), LocaleIDs.sd_Deva_IN, ColumnCollection.b(spr1139.u870, 53462), LocaleIDs.si_LK, ColumnCollection.b(spr1139.u870, 53443), LocaleIDs.sk_SK, ColumnCollection.b(spr1139.u870, -11495), LocaleIDs.sl_SI, ColumnCollection.b(spr1139.u870, -11609), LocaleIDs.so_SO, ColumnCollection.b(spr1139.u870, 53457), LocaleIDs.hsb_DE, ColumnCollection.b(spr1139.u870, -11593), LocaleIDs.es_AR, ColumnCollection.b(spr1139.u870, 53387), LocaleIDs.es_BO, ColumnCollection.b(spr1139.u870, -11604), LocaleIDs.es_CL, ColumnCollection.b(spr1139.u870, -11557), LocaleIDs.es_CO, ColumnCollection.b(spr1139.u870, 53396), LocaleIDs.es_CR, ColumnCollection.b(spr1139.u870, 53432), LocaleIDs.es_DO, ColumnCollection.b(spr1139.u870, -11623), LocaleIDs.es_EC, ColumnCollection.b(spr1139.u870, -11523), LocaleIDs.es_SV, ColumnCollection.b(spr1139.u870, -11494), LocaleIDs.es_GT, ColumnCollection.b(spr1139.u870, -11574), LocaleIDs.es_HN, ColumnCollection.b(spr1139.u870, -11498), LocaleIDs.es_MX, ColumnCollection.b(spr1139.u870, -11588), LocaleIDs.es_NI, ColumnCollection.b(spr1139.u870, -11593), LocaleIDs.es_PA, ColumnCollection.b(spr1139.u870, -11591), LocaleIDs.es_PY, ColumnCollection.b(spr1139.u870, -11599), LocaleIDs.es_PE, ColumnCollection.b(spr1139.u870, -11562), LocaleIDs.es_PR, ColumnCollection.b(spr1139.u870, -11499), LocaleIDs.es_ES, ColumnCollection.b(spr1139.u870, 53409), LocaleIDs.es_ES_tradnl, ColumnCollection.b(spr1139.u870, 53393), LocaleIDs.es_UY, ColumnCollection.b(spr1139.u870, -11534), LocaleIDs.es_VE, ColumnCollection.b(spr1139.u870, 53344), LocaleIDs.sv_FI, ColumnCollection.b(spr1139.u870, 53450), LocaleIDs.sv_SE, ColumnCollection.b(spr1139.u870, -11590), LocaleIDs.syr_SY, ColumnCollection.b(spr1139.u870, 53450), LocaleIDs.tg_Cyrl_TJ, ColumnCollection.b(spr1139.u870, -11540),
			LocaleIDs.tzm_Arab_MA, ColumnCollection.b(spr1139.u870, 53409), LocaleIDs.tzm_Latn_DZ, ColumnCollection.b(spr1139.u870, -11611), LocaleIDs.ta_IN, ColumnCollection.b(spr1139.u870, 53384), LocaleIDs.tt_RU, ColumnCollection.b(spr1139.u870, 53413), LocaleIDs.te_IN, ColumnCollection.b(spr1139.u870, 53368), LocaleIDs.th_TH, ColumnCollection.b(spr1139.u870, -11611), LocaleIDs.bo_BT, ColumnCollection.b(spr1139.u870, -11611), LocaleIDs.bo_CN, ColumnCollection.b(spr1139.u870, 53400), LocaleIDs.ti_ER, ColumnCollection.b(spr1139.u870, -11481), LocaleIDs.ti_ET, ColumnCollection.b(spr1139.u870, -11480), LocaleIDs.ts_ZA, ColumnCollection.b(spr1139.u870, 53429), LocaleIDs.tn_ZA, ColumnCollection.b(spr1139.u870, -11581), LocaleIDs.tr_TR, ColumnCollection.b(spr1139.u870, -11492), LocaleIDs.tk_TM, ColumnCollection.b(spr1139.u870, -11533), LocaleIDs.uk_UA, ColumnCollection.b(spr1139.u870, 53433), LocaleIDs.ur_PK, ColumnCollection.b(spr1139.u870, -11623), LocaleIDs.uz_Cyrl_UZ, ColumnCollection.b(spr1139.u870, -11572), LocaleIDs.uz_Latn_UZ, ColumnCollection.b(spr1139.u870, 53334), LocaleIDs.ve_ZA, ColumnCollection.b(spr1139.u870, -11500), LocaleIDs.vi_VN, ColumnCollection.b(spr1139.u870, 53433), LocaleIDs.cy_GB, ColumnCollection.b(spr1139.u870, -11558), LocaleIDs.xh_ZA, ColumnCollection.b(spr1139.u870, 53364), LocaleIDs.ii_CN, ColumnCollection.b(spr1139.u870, -11607), LocaleIDs.yi_Hebr, ColumnCollection.b(spr1139.u870, -11594), LocaleIDs.yo_NG, ColumnCollection.b(spr1139.u870, 53341), LocaleIDs.zu_ZA };
		// Passes the default pairs together with the name-to-id and id-to-name tables that
		// GetLocaleId, GetLocaleName and GetLocaleNameWithFallback read when alternate is false.
		DictionaryHelper.mem(localePairs, EnumTextMappings.namesToIds, EnumTextMappings.idsToNames);
		// Same name-then-id layout as localePairs; these pairs feed the tables read when alternate
		// is true.
		object[] alternateLocalePairs = new object[] { ColumnCollection.b(spr1139.u870, -11608), LocaleIDs.af_ZA, ColumnCollection.b(spr1139.u870, 53453), LocaleIDs.sq_AL, ColumnCollection.b(spr1139.u870, -11560), LocaleIDs.am_ET, ColumnCollection.b(spr1139.u870, 53419), LocaleIDs.ar_DZ, ColumnCollection.b(spr1139.u870, -11615), LocaleIDs.ar_BH, ColumnCollection.b(spr1139.u870, -11556), LocaleIDs.ar_EG, ColumnCollection.b(spr1139.u870, -11555), LocaleIDs.ar_IQ, ColumnCollection.b(spr1139.u870, -11529), LocaleIDs.ar_JO, ColumnCollection.b(spr1139.u870, -11541), LocaleIDs.ar_KW, ColumnCollection.b(spr1139.u870, -11511), LocaleIDs.ar_LB, ColumnCollection.b(spr1139.u870, -11559), LocaleIDs.ar_LY, ColumnCollection.b(spr1139.u870, -11543), LocaleIDs.ar_MA, ColumnCollection.b(spr1139.u870, -11522), LocaleIDs.ar_OM, ColumnCollection.b(spr1139.u870, -11546), LocaleIDs.ar_QA, ColumnCollection.b(spr1139.u870, -11532), LocaleIDs.ar_SA, ColumnCollection.b(spr1139.u870, -11530), LocaleIDs.ar_SY, ColumnCollection.b(spr1139.u870, -11548), LocaleIDs.ar_TN, ColumnCollection.b(spr1139.u870, -11552), LocaleIDs.ar_AE, ColumnCollection.b(spr1139.u870, -11599), LocaleIDs.ar_YE, ColumnCollection.b(spr1139.u870, 53388), LocaleIDs.hy_AM, ColumnCollection.b(spr1139.u870, -11622), LocaleIDs.as_IN, ColumnCollection.b(spr1139.u870, -11506), LocaleIDs.az_Cyrl_AZ, ColumnCollection.b(spr1139.u870, -11621), LocaleIDs.az_Latn_AZ, ColumnCollection.b(spr1139.u870, -11518),
			LocaleIDs.eu_ES, ColumnCollection.b(spr1139.u870, 53366), LocaleIDs.be_BY, ColumnCollection.b(spr1139.u870, -11524), LocaleIDs.bn_IN, ColumnCollection.b(spr1139.u870, 53430), LocaleIDs.bn_BD, ColumnCollection.b(spr1139.u870, 53365), LocaleIDs.bs_Cyrl_BA, ColumnCollection.b(spr1139.u870, 53338), LocaleIDs.bs_Latn_BA, ColumnCollection.b(spr1139.u870, 53348), LocaleIDs.bg_BG, ColumnCollection.b(spr1139.u870, 53374), LocaleIDs.my_MM, ColumnCollection.b(spr1139.u870, 53369), LocaleIDs.ca_ES, ColumnCollection.b(spr1139.u870, 53381), LocaleIDs.chr_US, ColumnCollection.b(spr1139.u870, -11589), LocaleIDs.zh_HK, ColumnCollection.b(spr1139.u870, -11591), LocaleIDs.zh_MO, ColumnCollection.b(spr1139.u870, -11590), LocaleIDs.zh_CN, ColumnCollection.b(spr1139.u870, -11588), LocaleIDs.zh_SG, ColumnCollection.b(spr1139.u870, -11586), LocaleIDs.zh_TW, ColumnCollection.b(spr1139.u870, 53427), LocaleIDs.hr_BA, ColumnCollection.b(spr1139.u870, 53351), LocaleIDs.hr_HR, ColumnCollection.b(spr1139.u870, 53409), LocaleIDs.cs_CZ, ColumnCollection.b(spr1139.u870, 53363), LocaleIDs.da_DK, ColumnCollection.b(spr1139.u870, 53371), LocaleIDs.dv_MV, ColumnCollection.b(spr1139.u870, 53368), LocaleIDs.nl_NL, ColumnCollection.b(spr1139.u870, 53364), LocaleIDs.nl_BE, ColumnCollection.b(spr1139.u870, 53360), LocaleIDs.bin_NG, ColumnCollection.b(spr1139.u870, -11526), LocaleIDs.en_AU, ColumnCollection.b(spr1139.u870, -11580), LocaleIDs.en_BZ, ColumnCollection.b(spr1139.u870, -11581), LocaleIDs.en_CA, ColumnCollection.b(spr1139.u870, -11593), LocaleIDs.en_029, ColumnCollection.b(spr1139.u870, -11582), LocaleIDs.en_HK, ColumnCollection.b(spr1139.u870, -11578), LocaleIDs.en_IN, ColumnCollection.b(spr1139.u870, -11583), LocaleIDs.en_ID, ColumnCollection.b(spr1139.u870, -11597), LocaleIDs.en_IE, ColumnCollection.b(spr1139.u870, -11592), LocaleIDs.en_JM, ColumnCollection.b(spr1139.u870, -11587), LocaleIDs.en_MY, ColumnCollection.b(spr1139.u870, -11596), LocaleIDs.en_NZ, ColumnCollection.b(spr1139.u870, -11595), LocaleIDs.en_PH, ColumnCollection.b(spr1139.u870, -11594), LocaleIDs.en_SG, ColumnCollection.b(spr1139.u870, -11569), LocaleIDs.en_ZA, ColumnCollection.b(spr1139.u870, -11598), LocaleIDs.en_TT, ColumnCollection.b(spr1139.u870, -11562),
			LocaleIDs.en_GB, ColumnCollection.b(spr1139.u870, 53361), LocaleIDs.en_US, ColumnCollection.b(spr1139.u870, -11598), LocaleIDs.en_ZW, ColumnCollection.b(spr1139.u870, -11807), LocaleIDs.et_EE, ColumnCollection.b(spr1139.u870, 53355), LocaleIDs.fo_FO, ColumnCollection.b(spr1139.u870, -11807), LocaleIDs.fil_PH, ColumnCollection.b(spr1139.u870, -11565), LocaleIDs.fi_FI, ColumnCollection.b(spr1139.u870, -11594), LocaleIDs.fr_BE, ColumnCollection.b(spr1139.u870, -11592), LocaleIDs.fr_CM, ColumnCollection.b(spr1139.u870, -11593), LocaleIDs.fr_CA, ColumnCollection.b(spr1139.u870, -11577), LocaleIDs.fr_CD, ColumnCollection.b(spr1139.u870, -11563), LocaleIDs.fr_CI, ColumnCollection.b(spr1139.u870, 53391), LocaleIDs.fr_FR, ColumnCollection.b(spr1139.u870, -11582), LocaleIDs.fr_HT, ColumnCollection.b(spr1139.u870, -11551), LocaleIDs.fr_LU, ColumnCollection.b(spr1139.u870, -11597), LocaleIDs.fr_ML, ColumnCollection.b(spr1139.u870, -11497), LocaleIDs.fr_MC, ColumnCollection.b(spr1139.u870, -11527), LocaleIDs.fr_MA, ColumnCollection.b(spr1139.u870, -11551), LocaleIDs.fr_RE, ColumnCollection.b(spr1139.u870, -11555), LocaleIDs.fr_SN, ColumnCollection.b(spr1139.u870, -11519), LocaleIDs.fr_CH, ColumnCollection.b(spr1139.u870, 53344), LocaleIDs.fr_fr_WINDIES, ColumnCollection.b(spr1139.u870, -11572), LocaleIDs.fy_NL, ColumnCollection.b(spr1139.u870, 53361), LocaleIDs.ff_NG, ColumnCollection.b(spr1139.u870, -11579),
			LocaleIDs.gd_GB, ColumnCollection.b(spr1139.u870, 13044), LocaleIDs.gl_ES, ColumnCollection.b(spr1139.u870, -11575), LocaleIDs.ka_GE, ColumnCollection.b(spr1139.u870, 53414), LocaleIDs.de_AT, ColumnCollection.b(spr1139.u870, 53348), LocaleIDs.de_DE, ColumnCollection.b(spr1139.u870, -11576), LocaleIDs.de_LI, ColumnCollection.b(spr1139.u870, -11609), LocaleIDs.de_LU, ColumnCollection.b(spr1139.u870, -11567), LocaleIDs.de_CH, ColumnCollection.b(spr1139.u870, 53370), LocaleIDs.el_GR, ColumnCollection.b(spr1139.u870, -11575), LocaleIDs.gn_PY, ColumnCollection.b(spr1139.u870, 53446), LocaleIDs.gu_IN, ColumnCollection.b(spr1139.u870, -11455), LocaleIDs.ha_Latn_NG, ColumnCollection.b(spr1139.u870, -11803), LocaleIDs.haw_US, ColumnCollection.b(spr1139.u870, -11565), LocaleIDs.he_IL, ColumnCollection.b(spr1139.u870, -11564), LocaleIDs.hi_IN, ColumnCollection.b(spr1139.u870, -11500), LocaleIDs.hu_HU, ColumnCollection.b(spr1139.u870, -11535), LocaleIDs.ibb_NG, ColumnCollection.b(spr1139.u870, -11549), LocaleIDs.is_IS, ColumnCollection.b(spr1139.u870, 53353), LocaleIDs.ig_NG, ColumnCollection.b(spr1139.u870, -11515), LocaleIDs.id_ID, ColumnCollection.b(spr1139.u870, 53441), LocaleIDs.iu_Cans_CA, ColumnCollection.b(spr1139.u870, -11562), LocaleIDs.iu_Latn_CA, ColumnCollection.b(spr1139.u870, 53345), LocaleIDs.ga_IE, ColumnCollection.b(spr1139.u870, 53417), LocaleIDs.it_IT, ColumnCollection.b(spr1139.u870, 53393), LocaleIDs.it_CH, ColumnCollection.b(spr1139.u870, 53397), LocaleIDs.ja_JP, ColumnCollection.b(spr1139.u870, -11578), LocaleIDs.kn_IN, ColumnCollection.b(spr1139.u870, 53389), LocaleIDs.kr_NG, ColumnCollection.b(spr1139.u870, -11577), LocaleIDs.ks_Deva, ColumnCollection.b(spr1139.u870, -11570), LocaleIDs.ks_Arab, ColumnCollection.b(spr1139.u870, -11605), LocaleIDs.kk_KZ, ColumnCollection.b(spr1139.u870, 53370), LocaleIDs.km_KH, ColumnCollection.b(spr1139.u870, 53369), LocaleIDs.sw_KE, ColumnCollection.b(spr1139.u870, -11606), LocaleIDs.kok_IN, ColumnCollection.b(spr1139.u870, 53410), LocaleIDs.ko_KR, ColumnCollection.b(spr1139.u870, -11556), LocaleIDs.ky_KG, ColumnCollection.b(spr1139.u870, -11614), LocaleIDs.lo_LA, ColumnCollection.b(spr1139.u870, -11585), LocaleIDs.la_Latn, ColumnCollection.b(spr1139.u870, 53371), LocaleIDs.lv_LV, ColumnCollection.b(spr1139.u870, -11489), LocaleIDs.lt_LT, ColumnCollection.b(spr1139.u870, 53361), LocaleIDs.lb_LU, ColumnCollection.b(spr1139.u870, 53337), LocaleIDs.mk_MK, ColumnCollection.b(spr1139.u870, -11603), LocaleIDs.ms_MY, ColumnCollection.b(spr1139.u870, 53360), LocaleIDs.ms_BN, ColumnCollection.b(spr1139.u870, -11600), LocaleIDs.ml_IN, ColumnCollection.b(spr1139.u870, 53372), LocaleIDs.mt_MT, ColumnCollection.b(spr1139.u870, -11514),
			LocaleIDs.mni_IN, ColumnCollection.b(spr1139.u870, -11611), LocaleIDs.mi_NZ, ColumnCollection.b(spr1139.u870, 53334), LocaleIDs.arn_CL, ColumnCollection.b(spr1139.u870, -11495), LocaleIDs.mr_IN, ColumnCollection.b(spr1139.u870, 53383), LocaleIDs.moh_CA, ColumnCollection.b(spr1139.u870, -11484), LocaleIDs.mn_MN, ColumnCollection.b(spr1139.u870, -11610), LocaleIDs.mn_Mong_CN, ColumnCollection.b(spr1139.u870, -11569), LocaleIDs.ne_NP, ColumnCollection.b(spr1139.u870, 53462), LocaleIDs.ne_IN, ColumnCollection.b(spr1139.u870, 53370), LocaleIDs.nb_NO, ColumnCollection.b(spr1139.u870, 53366), LocaleIDs.nn_NO, ColumnCollection.b(spr1139.u870, -11602), LocaleIDs.or_IN, ColumnCollection.b(spr1139.u870, -11802), LocaleIDs.om_Ethi_ET, ColumnCollection.b(spr1139.u870, -11493), LocaleIDs.pap_AN, ColumnCollection.b(spr1139.u870, -11492), LocaleIDs.ps_AF, ColumnCollection.b(spr1139.u870, 53455), LocaleIDs.fa_IR, ColumnCollection.b(spr1139.u870, -11577), LocaleIDs.pl_PL, ColumnCollection.b(spr1139.u870, -11490), LocaleIDs.pt_BR, ColumnCollection.b(spr1139.u870, 53365), LocaleIDs.pt_PT, ColumnCollection.b(spr1139.u870, 53429), LocaleIDs.pa_IN, ColumnCollection.b(spr1139.u870, -11495), LocaleIDs.pa_PK, ColumnCollection.b(spr1139.u870, -11570), LocaleIDs.quz_BO, ColumnCollection.b(spr1139.u870, -11509), LocaleIDs.guz_EC, ColumnCollection.b(spr1139.u870, -11492), LocaleIDs.guz_PE, ColumnCollection.b(spr1139.u870, -11538), LocaleIDs.ro_MO, ColumnCollection.b(spr1139.u870, -11594), LocaleIDs.ro_RO, ColumnCollection.b(spr1139.u870, -11593), LocaleIDs.rm_CH, ColumnCollection.b(spr1139.u870, -11528), LocaleIDs.ru_MO, ColumnCollection.b(spr1139.u870, 53379), LocaleIDs.ru_RU, ColumnCollection.b(spr1139.u870, 53411), LocaleIDs.smn_FI, ColumnCollection.b(spr1139.u870, -11601), LocaleIDs.smj_NO, ColumnCollection.b(spr1139.u870, 53444), LocaleIDs.smj_SE, ColumnCollection.b(spr1139.u870, -11471), LocaleIDs.se_FI, ColumnCollection.b(spr1139.u870, -11590), LocaleIDs.se_NO, ColumnCollection.b(spr1139.u870, -11581), LocaleIDs.se_SE, ColumnCollection.b(spr1139.u870, -11508), LocaleIDs.sms_FI, ColumnCollection.b(spr1139.u870, 53440), LocaleIDs.sma_NO, ColumnCollection.b(spr1139.u870, -11517), LocaleIDs.sma_SE, ColumnCollection.b(spr1139.u870, -11475), LocaleIDs.sa_IN, ColumnCollection.b(spr1139.u870, -11609), LocaleIDs.nso_ZA, ColumnCollection.b(spr1139.u870, 53409), LocaleIDs.sr_Cyrl_BA, ColumnCollection.b(spr1139.u870, -11568),
			LocaleIDs.sr_Cyrl_CS, ColumnCollection.b(spr1139.u870, 53449), LocaleIDs.sr_Latn_BA, ColumnCollection.b(spr1139.u870, -11525), LocaleIDs.sr_Latn_CS, ColumnCollection.b(spr1139.u870, 53348), LocaleIDs.sd_Arab_PK, ColumnCollection.b(spr1139.u870, -11563), LocaleIDs.sd_Deva_IN, ColumnCollection.b(spr1139.u870, 53462), LocaleIDs.si_LK, ColumnCollection.b(spr1139.u870, 53443), LocaleIDs.sk_SK, ColumnCollection.b(spr1139.u870, -11495), LocaleIDs.sl_SI, ColumnCollection.b(spr1139.u870, -11609), LocaleIDs.so_SO, ColumnCollection.b(spr1139.u870, 53457), LocaleIDs.hsb_DE, ColumnCollection.b(spr1139.u870, -11593), LocaleIDs.es_AR, ColumnCollection.b(spr1139.u870, 53387), LocaleIDs.es_BO, ColumnCollection.b(spr1139.u870, -11604), LocaleIDs.es_CL, ColumnCollection.b(spr1139.u870, -11557), LocaleIDs.es_CO, ColumnCollection.b(spr1139.u870, 53396), LocaleIDs.es_CR, ColumnCollection.b(spr1139.u870, 53432), LocaleIDs.es_DO, ColumnCollection.b(spr1139.u870, -11623), LocaleIDs.es_EC, ColumnCollection.b(spr1139.u870, -11523), LocaleIDs.es_SV, ColumnCollection.b(spr1139.u870, -11494), LocaleIDs.es_GT, ColumnCollection.b(spr1139.u870, -11574), LocaleIDs.es_HN, ColumnCollection.b(spr1139.u870, -11498), LocaleIDs.es_MX, ColumnCollection.b(spr1139.u870, -11588), LocaleIDs.es_NI, ColumnCollection.b(spr1139.u870, -11593), LocaleIDs.es_PA, ColumnCollection.b(spr1139.u870, -11591), LocaleIDs.es_PY, ColumnCollection.b(spr1139.u870, -11599), LocaleIDs.es_PE, ColumnCollection.b(spr1139.u870, -11562), LocaleIDs.es_PR, ColumnCollection.b(spr1139.u870, -11499), LocaleIDs.es_ES, ColumnCollection.b(spr1139.u870, 53409), LocaleIDs.es_ES_tradnl, ColumnCollection.b(spr1139.u870, 53393), LocaleIDs.es_UY, ColumnCollection.b(spr1139.u870, -11534), LocaleIDs.es_VE, ColumnCollection.b(spr1139.u870, 53344), LocaleIDs.sv_FI, ColumnCollection.b(spr1139.u870, 53450), LocaleIDs.sv_SE, ColumnCollection.b(spr1139.u870, -11590), LocaleIDs.syr_SY, ColumnCollection.b(spr1139.u870, 53450), LocaleIDs.tg_Cyrl_TJ, ColumnCollection.b(spr1139.u870, -11540),
			LocaleIDs.tzm_Arab_MA, ColumnCollection.b(spr1139.u870, 53409), LocaleIDs.tzm_Latn_DZ, ColumnCollection.b(spr1139.u870, -11611), LocaleIDs.ta_IN, ColumnCollection.b(spr1139.u870, 53384), LocaleIDs.tt_RU, ColumnCollection.b(spr1139.u870, 53413), LocaleIDs.te_IN, ColumnCollection.b(spr1139.u870, 53368), LocaleIDs.th_TH, ColumnCollection.b(spr1139.u870, -11611), LocaleIDs.bo_BT, ColumnCollection.b(spr1139.u870, -11611), LocaleIDs.bo_CN, ColumnCollection.b(spr1139.u870, 53400), LocaleIDs.ti_ER, ColumnCollection.b(spr1139.u870, -11481), LocaleIDs.ti_ET, ColumnCollection.b(spr1139.u870, -11480), LocaleIDs.ts_ZA, ColumnCollection.b(spr1139.u870, 53429), LocaleIDs.tn_ZA, ColumnCollection.b(spr1139.u870, -11581), LocaleIDs.tr_TR, ColumnCollection.b(spr1139.u870, -11492), LocaleIDs.tk_TM, ColumnCollection.b(spr1139.u870, -11533), LocaleIDs.uk_UA, ColumnCollection.b(spr1139.u870, 53433), LocaleIDs.ur_PK, ColumnCollection.b(spr1139.u870, -11623), LocaleIDs.uz_Cyrl_UZ, ColumnCollection.b(spr1139.u870, -11572), LocaleIDs.uz_Latn_UZ, ColumnCollection.b(spr1139.u870, 53334), LocaleIDs.ve_ZA, ColumnCollection.b(spr1139.u870, -11500), LocaleIDs.vi_VN, ColumnCollection.b(spr1139.u870, 53433), LocaleIDs.cy_GB, ColumnCollection.b(spr1139.u870, -11558), LocaleIDs.xh_ZA, ColumnCollection.b(spr1139.u870, 53364), LocaleIDs.ii_CN, ColumnCollection.b(spr1139.u870, -11607), LocaleIDs.yi_Hebr, ColumnCollection.b(spr1139.u870, -11594), LocaleIDs.yo_NG, ColumnCollection.b(spr1139.u870, 53341), LocaleIDs.zu_ZA };
		// Fills the alternate name-to-id and id-to-name tables from alternateLocalePairs, after
		// which the shown code only reads the four tables.
		DictionaryHelper.mem(alternateLocalePairs, EnumTextMappings.alternateNamesToIds, EnumTextMappings.alternateIdsToNames);
	}
}
