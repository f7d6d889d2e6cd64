/*
 * Converts between code strings and values of several enum types, plus between code names and
 * CodeIndex values. Each Parse method turns a string into an int index, either through a
 * dictionary or through direct string comparisons, and then maps that index to an enum member. A
 * null or unknown string gives a fixed default member. The dictionaries live in static
 * LookupTables fields, so each is built on its first call and reused afterwards. The two CodeIndex
 * Hashtables are filled once by the static constructor from a 30-name array, where each name's
 * position is its CodeIndex value.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Converts between code strings and their enumerated values.
/// </summary>
internal class CodeTable
{
	/// <summary>
	/// Maps code names to code indexes.
	/// </summary>
	private static readonly Hashtable indexByName;

	/// <summary>
	/// Maps code indexes to code names.
	/// </summary>
	private static readonly Hashtable nameByIndex;

	/// <summary>
	/// The private constructor stops instances from being made, so callers reach every member
	/// through the type.
	/// </summary>
	private CodeTable()
	{
	}

	/// <summary>
	/// Returns the lookup flag for a code string.
	/// </summary>
	internal static ParagraphAlignment ParseLookupFlag(string value)
	{
		// Null returns before the table is touched and gives the same flag as an unknown string.
		if (value == null)
		{
			return ParagraphAlignment.ToNormalCN;
		}
		// The table is built only when the shared LookupTables.ahre field is still null, so every
		// later call reuses the first instance.
		if (LookupTables.ahre == null)
		{
			LookupTables.ahre = new Dictionary<string, int>(8)
			{
				{ "", 0 },
				{ "", 1 },
				{ "", 2 },
				{ "", 3 },
				{ "", 4 },
				{ "", 5 },
				{ "", 6 },
				{ "", 7 }
			};
		}
		int index;
		if (!LookupTables.ahre.TryGetValue(value, out index))
		{
			return ParagraphAlignment.ToNormalCN;
		}
		// Some indexes share a result: 4 and 5 both give ToNormalCN, and 6 and 7 both give
		// ToChineseCN1. Two different strings can therefore parse to the same flag.
		switch (index)
		{
			case 0:
				return ParagraphAlignment.ToFistUpperCN;
			case 1:
				return ParagraphAlignment.ToZodiacCN1;
			case 2:
				return ParagraphAlignment.ToTraditionalCN1;
			case 3:
				return ParagraphAlignment.ToDbNumSimpleChnese;
			case 4:
			case 5:
				return ParagraphAlignment.ToNormalCN;
			case 6:
			case 7:
				return ParagraphAlignment.ToChineseCN1;
			default:
				return ParagraphAlignment.ToNormalCN;
		}
	}

	/// <summary>
	/// Returns the code string for a lookup flag.
	/// </summary>
	internal static string FormatLookupFlag(ParagraphAlignment flag, bool useAlternate)
	{
		// Only ToNormalCN and ToChineseCN1 have two spellings chosen by useAlternate; the other
		// flags ignore it.
		switch (flag)
		{
			case ParagraphAlignment.ToNormalCN:
				if (useAlternate)
				{
					return "";
				}
				return "";
			case ParagraphAlignment.ToChineseCN1:
				if (useAlternate)
				{
					return "";
				}
				return "";
			case ParagraphAlignment.ToTraditionalCN1:
				return "";
			case ParagraphAlignment.ToFistUpperCN:
				return "";
			case ParagraphAlignment.ToZodiacCN1:
				return "";
			case ParagraphAlignment.ToDbNumSimpleChnese:
				return "";
		}
		// Any flag not listed, for example an integer cast to ParagraphAlignment that has no case,
		// throws here.
		throw new InvalidOperationException("");
	}

	/// <summary>
	/// Returns the result code for a code string.
	/// </summary>
	internal static ResultCode2 ParseResultCode(string value)
	{
		// The comparisons run top to bottom and the first match wins; null and unmatched strings
		// both give ToSBCHAR_ANIMAL.
		if (value == null)
		{
			return ResultCode2.ToSBCHAR_ANIMAL;
		}
		if (value == "")
		{
			return ResultCode2.ToSBCHAR_ANIMAL;
		}
		if (value == "")
		{
			return ResultCode2.ToSBCHAR_ANIMAL;
		}
		if (value == "")
		{
			return ResultCode2.ToDBCHAR_CALLING;
		}
		if (value == "")
		{
			return ResultCode2.ToSB_EQUOID;
		}
		if (value == "")
		{
			return ResultCode2.ToChTrad;
		}
		return ResultCode2.ToSBCHAR_ANIMAL;
	}

	/// <summary>
	/// Returns the code string for a result code.
	/// </summary>
	internal static string FormatResultCode(ResultCode2 code, bool useAlternate)
	{
		// useAlternate is not read here; ToSBCHAR_ANIMAL and any other unlisted code fall through
		// to the string at the end.
		switch (code)
		{
			case ResultCode2.ToDBCHAR_CALLING:
				return "";
			case ResultCode2.ToSB_EQUOID:
				return "";
			case ResultCode2.ToChTrad:
				return "";
		}
		return "";
	}

	/// <summary>
	/// Returns the item kind for a code string.
	/// </summary>
	internal static Anchor ParseItemKind(string value)
	{
		// Null gives Anchor.None, the same result as a string missing from the table.
		if (value == null)
		{
			return Anchor.None;
		}
		if (LookupTables.ahrf == null)
		{
			LookupTables.ahrf = new Dictionary<string, int>(12)
			{
				{ "", 0 },
				{ "", 1 },
				{ "", 2 },
				{ "", 3 },
				{ "", 4 },
				{ "", 5 },
				{ "", 6 },
				{ "", 7 },
				{ "", 8 },
				{ "", 9 },
				{ "", 10 },
				{ "", 11 }
			};
		}
		int index;
		if (!LookupTables.ahrf.TryGetValue(value, out index))
		{
			return Anchor.None;
		}
		// Indexes come in pairs, so 2k and 2k+1 give the same kind; for example, index 5 gives
		// ARABIC. A successful match never yields Anchor.None.
		switch (index)
		{
			case 0:
			case 1:
				return Anchor.DECLETTERPARTH;
			case 2:
			case 3:
				return Anchor.DECIGIT;
			case 4:
			case 5:
				return Anchor.ARABIC;
			case 6:
			case 7:
				return Anchor.BLACLETTER;
			case 8:
			case 9:
				return Anchor.ROMAN_LOWER;
			case 10:
			case 11:
				return Anchor.DECIMAL;
			default:
				return Anchor.None;
		}
	}

	/// <summary>
	/// Returns the code string for an item kind.
	/// </summary>
	internal static string FormatItemKind(Anchor kind, bool useAlternate)
	{
		// Every listed kind has two spellings chosen by useAlternate; Anchor.None and any unlisted
		// value throw at the end.
		switch (kind)
		{
			case Anchor.DECIMAL:
				if (useAlternate)
				{
					return "";
				}
				return "";
			case Anchor.DECLETTERPARTH:
				if (useAlternate)
				{
					return "";
				}
				return "";
			case Anchor.ROMAN_LOWER:
				if (useAlternate)
				{
					return "";
				}
				return "";
			case Anchor.BLACLETTER:
				if (useAlternate)
				{
					return "";
				}
				return "";
			case Anchor.ARABIC:
				if (useAlternate)
				{
					return "";
				}
				return "";
			case Anchor.DECIGIT:
				if (useAlternate)
				{
					return "";
				}
				return "";
		}
		throw new InvalidOperationException("");
	}

	/// <summary>
	/// Returns the dimension for a code string, or the numeric value it holds.
	/// </summary>
	internal static Dimension ParseDimension(string value, bool useAlternate)
	{
		// Named strings are tried first; a null, unknown or unswitched string falls through to the
		// numeric path below.
		if (value != null)
		{
			if (LookupTables.ahrg == null)
			{
				LookupTables.ahrg = new Dictionary<string, int>(9)
				{
					{ "", 0 },
					{ "", 1 },
					{ "", 2 },
					{ "", 3 },
					{ "", 4 },
					{ "", 5 },
					{ "", 6 },
					{ "", 7 },
					{ "", 8 }
				};
			}
			int index;
			if (LookupTables.ahrg.TryGetValue(value, out index))
			{
				switch (index)
				{
					case 0:
						return Dimension.ToChTrad;
					case 1:
						return Dimension.ToBlocklCircleCN;
					case 2:
						return Dimension.ToBlackFlowerCN;
					case 3:
						return Dimension.ToChCombined;
					case 4:
						return Dimension.ToSbChar2nd;
					case 5:
						return Dimension.ToChSimple;
					case 6:
						return Dimension.ToDbChar2nd;
					case 7:
						return Dimension.ToDbChar1st;
					case 8:
						return Dimension.ToWhiteFlowerCN;
				}
			}
		}
		// A result of int.MinValue from ValueConverter.adey is treated as having no usable number.
		int number = ValueConverter.adey(value);
		if (number == int.MinValue)
		{
			return Dimension.ToDBCHAR3rd;
		}
		// Any other integer is cast straight to Dimension, even one with no named member; for
		// example, 12 becomes (Dimension)12.
		return (Dimension)number;
	}

	/// <summary>
	/// Returns the code string for a dimension.
	/// </summary>
	internal static string FormatDimension(Dimension dimension, bool useAlternate)
	{
		// ToDBCHAR3rd is checked before useAlternate, so its string is the same in both modes.
		if (dimension == Dimension.ToDBCHAR3rd)
		{
			return "";
		}
		// Without useAlternate, the underlying integer is written; for example, a Dimension whose
		// value is 7 formats as "7".
		if (!useAlternate)
		{
			int num = (int)dimension;
			return num.ToString();
		}
		switch (dimension)
		{
			case Dimension.ToWhiteFlowerCN:
				return "";
			case Dimension.ToBlocklCircleCN:
				return "";
			case Dimension.ToChTrad:
				return "";
			case Dimension.ToBlackFlowerCN:
				return "";
			case Dimension.ToChCombined:
				return "";
			case Dimension.ToDbChar1st:
				return "";
			case Dimension.ToSbChar2nd:
				return "";
			case Dimension.ToChSimple:
				return "";
			case Dimension.ToDbChar2nd:
				return "";
		}
		// Values with no case here, including numeric-only ones, get this string in alternate
		// mode.
		return "";
	}

	/// <summary>
	/// Returns the toggle state for a code string.
	/// </summary>
	internal static LayoutMode4 ParseToggleState(string value)
	{
		if (value == null)
		{
			return LayoutMode4.ToSBCHAR4th;
		}
		if (LookupTables.ahrh == null)
		{
			LookupTables.ahrh = new Dictionary<string, int>(7)
			{
				{ "", 0 },
				{ "", 1 },
				{ "", 2 },
				{ "", 3 },
				{ "", 4 },
				{ "", 5 },
				{ "", 6 }
			};
		}
		int index;
		if (!LookupTables.ahrh.TryGetValue(value, out index))
		{
			return LayoutMode4.ToSBCHAR4th;
		}
		// Only indexes 0 and 1 give CHARTYPE_SBCHAR4th; indexes 2 to 6, like unknown strings, give
		// ToSBCHAR4th.
		switch (index)
		{
			case 0:
			case 1:
				return LayoutMode4.CHARTYPE_SBCHAR4th;
			default:
				return LayoutMode4.ToSBCHAR4th;
		}
	}

	/// <summary>
	/// Returns the code string for a toggle state.
	/// </summary>
	internal static string FormatToggleState(LayoutMode4 state, bool useAlternate)
	{
		// useAlternate matters only for CHARTYPE_SBCHAR4th; any other value gets the final string.
		if (state == LayoutMode4.ToSBCHAR4th)
		{
			return "";
		}
		if (state == LayoutMode4.CHARTYPE_SBCHAR4th)
		{
			if (!useAlternate)
			{
				return "";
			}
			return "";
		}
		return "";
	}

	/// <summary>
	/// Returns the code index for a code name.
	/// </summary>
	internal static CodeIndex ParseCodeIndex(string name)
	{
		// Looks the name up in indexByName through DictionaryHelper.uii, passing CodeIndex.None as
		// the third argument, and casts the result to CodeIndex.
		return (CodeIndex)DictionaryHelper.uii((IDictionary)indexByName, name, CodeIndex.None);
	}

	/// <summary>
	/// Returns the code name for a code index.
	/// </summary>
	internal static string FormatCodeIndex(CodeIndex index)
	{
		// The reverse lookup uses nameByIndex keyed by the boxed CodeIndex, and the result is cast
		// to string.
		return (string)DictionaryHelper.uii((IDictionary)nameByIndex, index, "");
	}

	/// <summary>
	/// The runtime runs this before the first use of CodeTable, so both Hashtables are filled
	/// before ParseCodeIndex or FormatCodeIndex can read them.
	/// </summary>
	static CodeTable()
	{
		indexByName = new Hashtable();
		nameByIndex = new Hashtable();
		// Order matters: a name's array position becomes its CodeIndex, so inserting or moving a
		// name renumbers every code after it.
		string[] names = new string[30]
		{
			"锟斤拷锟斤拷锟斤拷锟斤拷锟斤拷锟斤拷", "锟斤拷锟斤拷锟斤拷锟斤拷", "锟斤拷锟斤拷锟斤拷", "锟斤拷锟斤拷", "锟斤拷锟斤拷锟斤拷锟斤拷锟斤拷", "锟角ｏ拷锟斤拷锟斤拷", "锟斤拷锟斤拷锟斤拷", "锟斤拷锟斤拷锟斤拷锟斤拷", "一,", "一",
			"锟斤拷", "锟斤拷", "一", "锟斤拷", "锟斤拷", "锟斤拷", "一", "抓", "抗", "锟斤拷",
			"锟斤拷", "锟斤拷", "锟斤拷", "锟斤拷", "垄", "锟侥", "锟斤拷", "锟斤拷", "锟斤拷", "锟斤拷"
		};
		// The 60 slots are two per name: an even slot holds the name and the next odd slot holds
		// its index. For example, i = 3 fills pairs[6] with names[3] and pairs[7] with
		// (CodeIndex)3.
		object[] pairs = new object[60];
		for (int i = 0; i < names.Length; i++)
		{
			pairs[2 * i] = names[i];
			pairs[2 * i + 1] = (CodeIndex)i;
		}
		// Both tables are handed the same flat pair array, and the two CodeIndex lookup methods
		// later read them.
		DictionaryHelper.uih(pairs, indexByName, nameByIndex);
	}
}
