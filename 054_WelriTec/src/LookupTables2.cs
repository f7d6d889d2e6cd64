/*
 * Converts between text names and several enum types (ValueFlags, Kind, FieldKind, CodeValue,
 * ColumnMode, LookupCode), with one parse and one format method per type. ParseFlags, ParseMode,
 * ParseCode and ParseSize map a name to a small integer through a Dictionary that is built on
 * first use and cached in a static field of LookupTables, then switch that integer to an enum
 * member. ParseKind compares the string directly instead. The parsers for flags, kinds, field
 * kinds and column modes return a default member for null or unknown names, while ParseCode falls
 * back to a numeric parse. The LookupCode pair instead reads two Hashtables that the static
 * constructor fills once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;

internal class LookupTables2
{
	/// <summary>
	/// Keyed by name and read by LookupCode; it is a separate table from the Dictionary of the same
	/// name on LookupTables that ParseCode uses.
	/// </summary>
	private static readonly Hashtable CodesByName;

	/// <summary>
	/// Keyed by LookupCode and read by LookupName; both tables are filled together in the static
	/// constructor.
	/// </summary>
	private static readonly Hashtable NamesByCode;

	/// <summary>
	/// Private, so the class is used only through its static members.
	/// </summary>
	private LookupTables2()
	{
	}

	/// <summary>
	/// Null input and names missing from the table both yield Flag1.
	/// </summary>
	internal static ValueFlags ParseFlags(string A_0)
	{
		string text;
		if ((text = A_0) == null)
		{
			return ValueFlags.Flag1;
		}
		if (LookupTables.FlagsByName == null)
		{
			// Built the first time a non-null name reaches this point and kept on LookupTables, so
			// later calls reuse it; the values are positions for the switch below, not flag bits.
			LookupTables.FlagsByName = new Dictionary<string, int>(8)
			{
				{
					BookmarkStart.b("", 5),
					0
				},
				{
					BookmarkStart.b("", 5),
					1
				},
				{
					BookmarkStart.b("", 5),
					2
				},
				{
					BookmarkStart.b("", 5),
					3
				},
				{
					BookmarkStart.b("", 5),
					4
				},
				{
					BookmarkStart.b("", 5),
					5
				},
				{
					BookmarkStart.b("", 5),
					6
				},
				{
					BookmarkStart.b("", 5),
					7
				}
			};
		}
		int value;
		if (LookupTables.FlagsByName.TryGetValue(text, out value))
		{
			// Several positions share a result: 4 and 5 both give Flag1, and 6 and 7 both give
			// Flag2. A name stored at position 2 returns Flag4.
			switch (value)
			{
			case 0:
				return ValueFlags.Flag8;
			case 1:
				return ValueFlags.Flag16;
			case 2:
				return ValueFlags.Flag4;
			case 3:
				return ValueFlags.Flag32;
			case 4:
				return ValueFlags.Flag1;
			case 5:
				return ValueFlags.Flag1;
			case 6:
				return ValueFlags.Flag2;
			case 7:
				return ValueFlags.Flag2;
			}
		}
		return ValueFlags.Flag1;
	}

	/// <summary>
	/// A_1 chooses between two strings only for Flag1 and Flag2; any value without a case throws
	/// instead of returning text.
	/// </summary>
	internal static string FormatFlags(ValueFlags A_0, bool A_1)
	{
		switch (A_0)
		{
		case ValueFlags.Flag1:
			if (A_1)
			{
				return BookmarkStart.b("", 0);
			}
			return BookmarkStart.b("", 0);
		case ValueFlags.Flag2:
			if (A_1)
			{
				return BookmarkStart.b("", 0);
			}
			return BookmarkStart.b("", 0);
		case ValueFlags.Flag4:
			return BookmarkStart.b("", 0);
		case ValueFlags.Flag8:
			return BookmarkStart.b("", 0);
		case ValueFlags.Flag16:
			return BookmarkStart.b("", 0);
		case ValueFlags.Flag32:
			return BookmarkStart.b("", 0);
		}
		throw new InvalidOperationException(BookmarkStart.b("", 0));
	}

	/// <summary>
	/// Candidates are tested in order and the first match returns; null or no match gives None.
	/// </summary>
	internal static Kind ParseKind(string A_0)
	{
		string s;
		if ((s = A_0) != null)
		{
			if (s == BookmarkStart.b("", 15))
			{
				return Kind.None;
			}
			if (s == BookmarkStart.b("", 15))
			{
				return Kind.None;
			}
			if (s == BookmarkStart.b("", 15))
			{
				return Kind.Kind1;
			}
			if (s == BookmarkStart.b("", 15))
			{
				return Kind.Kind2;
			}
			if (s == BookmarkStart.b("", 15))
			{
				return Kind.Kind4;
			}
		}
		return Kind.None;
	}

	/// <summary>
	/// None and any member without a case give an empty string rather than an exception.
	/// </summary>
	internal static string FormatKind(Kind A_0, bool A_1)
	{
		if (A_0 == Kind.None)
		{
			return "";
		}
		switch (A_0)
		{
		case Kind.Kind1:
			return BookmarkStart.b("", 2);
		case Kind.Kind2:
			return BookmarkStart.b("", 2);
		case Kind.Kind4:
			return BookmarkStart.b("", 2);
		}
		return "";
	}

	/// <summary>
	/// Null input and names missing from the table both give FieldKind.Unknown.
	/// </summary>
	internal static FieldKind ParseMode(string A_0)
	{
		string text;
		if ((text = A_0) == null)
		{
			return FieldKind.Unknown;
		}
		if (LookupTables.FieldKindsByName == null)
		{
			LookupTables.FieldKindsByName = new Dictionary<string, int>(12)
			{
				{
					BookmarkStart.b("", 8),
					0
				},
				{
					BookmarkStart.b("", 8),
					1
				},
				{
					BookmarkStart.b("", 8),
					2
				},
				{
					BookmarkStart.b("", 8),
					3
				},
				{
					BookmarkStart.b("", 8),
					4
				},
				{
					BookmarkStart.b("", 8),
					5
				},
				{
					BookmarkStart.b("", 8),
					6
				},
				{
					BookmarkStart.b("", 8),
					7
				},
				{
					BookmarkStart.b("", 8),
					8
				},
				{
					BookmarkStart.b("", 8),
					9
				},
				{
					BookmarkStart.b("", 8),
					10
				},
				{
					BookmarkStart.b("", 8),
					11
				}
			};
		}
		int value;
		if (LookupTables.FieldKindsByName.TryGetValue(text, out value))
		{
			// Positions come in pairs, with two names for each member: 0 and 1 give Kind1, and so
			// on up to 10 and 11, which give Kind0. A name at position 5, for example, returns
			// Kind4.
			switch (value)
			{
			case 0:
				return FieldKind.Kind1;
			case 1:
				return FieldKind.Kind1;
			case 2:
				return FieldKind.Kind5;
			case 3:
				return FieldKind.Kind5;
			case 4:
				return FieldKind.Kind4;
			case 5:
				return FieldKind.Kind4;
			case 6:
				return FieldKind.Kind3;
			case 7:
				return FieldKind.Kind3;
			case 8:
				return FieldKind.Kind2;
			case 9:
				return FieldKind.Kind2;
			case 10:
				return FieldKind.Kind0;
			case 11:
				return FieldKind.Kind0;
			}
		}
		return FieldKind.Unknown;
	}

	/// <summary>
	/// Unknown and other members without a case throw, so only members that ParseMode can produce
	/// from a known name are formatted.
	/// </summary>
	internal static string FormatMode(FieldKind A_0, bool A_1)
	{
		switch (A_0)
		{
		case FieldKind.Kind0:
			if (A_1)
			{
				return BookmarkStart.b("", 8);
			}
			return BookmarkStart.b("", 8);
		case FieldKind.Kind1:
			if (A_1)
			{
				return BookmarkStart.b("", 8);
			}
			return BookmarkStart.b("", 8);
		case FieldKind.Kind2:
			if (A_1)
			{
				return BookmarkStart.b("", 8);
			}
			return BookmarkStart.b("", 8);
		case FieldKind.Kind3:
			if (A_1)
			{
				return BookmarkStart.b("", 8);
			}
			return BookmarkStart.b("", 8);
		case FieldKind.Kind4:
			if (A_1)
			{
				return BookmarkStart.b("", 8);
			}
			return BookmarkStart.b("", 8);
		case FieldKind.Kind5:
			if (A_1)
			{
				return BookmarkStart.b("", 8);
			}
			return BookmarkStart.b("", 8);
		}
		throw new InvalidOperationException(BookmarkStart.b("", 8));
	}

	/// <summary>
	/// A name lookup is tried first, and the numeric fallback below runs when it does not return.
	/// </summary>
	internal static CodeValue ParseCode(string A_0, bool A_1)
	{
		string s;
		if ((s = A_0) != null)
		{
			// Uses the same lazy caching, but the table is filled in a local and assigned to the
			// shared field only once it is fully populated.
			if (LookupTables.CodesByName == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(9)
				{
					{
						BookmarkStart.b("", 16),
						0
					},
					{
						BookmarkStart.b("", 16),
						1
					},
					{
						BookmarkStart.b("", 16),
						2
					},
					{
						BookmarkStart.b("", 16),
						3
					},
					{
						BookmarkStart.b("", 16),
						4
					},
					{
						BookmarkStart.b("", 16),
						5
					},
					{
						BookmarkStart.b("", 16),
						6
					},
					{
						BookmarkStart.b("", 16),
						7
					},
					{
						BookmarkStart.b("", 16),
						8
					}
				};
				LookupTables.CodesByName = dictionary;
			}
			int result;
			if (LookupTables.CodesByName.TryGetValue(s, out result))
			{
				switch (result)
				{
				case 0:
					return CodeValue.Code2;
				case 1:
					return CodeValue.Code1;
				case 2:
					return CodeValue.Code3;
				case 3:
					return CodeValue.Code4;
				case 4:
					return CodeValue.Code6;
				case 5:
					return CodeValue.Code8;
				case 6:
					return CodeValue.Code9;
				case 7:
					return CodeValue.Code5;
				case 8:
					return CodeValue.Code0;
				}
			}
		}
		// Reached when A_0 is null or when no name in the table matched.
		int number = NumberParser.ParseInt(A_0);
		// int.MinValue is taken as the parser's failure result and mapped to Invalid. Any other
		// number is cast directly, so 42 becomes (CodeValue)42 even if no member has that value.
		if (number == int.MinValue)
		{
			return CodeValue.Invalid;
		}
		return (CodeValue)number;
	}

	internal static string FormatCode(CodeValue A_0, bool A_1)
	{
		if (A_0 == CodeValue.Invalid)
		{
			return "";
		}
		// With A_1 false, every value except Invalid is written as its integer text, whether or
		// not it has a name.
		if (!A_1)
		{
			return ((int)A_0).ToString();
		}
		switch (A_0)
		{
		case CodeValue.Code0:
			return BookmarkStart.b("", 0);
		case CodeValue.Code1:
			return BookmarkStart.b("", 0);
		case CodeValue.Code2:
			return BookmarkStart.b("", 0);
		case CodeValue.Code3:
			return BookmarkStart.b("", 0);
		case CodeValue.Code4:
			return BookmarkStart.b("", 0);
		case CodeValue.Code5:
			return BookmarkStart.b("", 0);
		case CodeValue.Code6:
			return BookmarkStart.b("", 0);
		case CodeValue.Code8:
			return BookmarkStart.b("", 0);
		case CodeValue.Code9:
			return BookmarkStart.b("", 0);
		}
		// Values that reach this point have no case, such as a number cast in ParseCode, and give
		// an empty string.
		return "";
	}

	/// <summary>
	/// Null input gives Mode1.
	/// </summary>
	internal static ColumnMode ParseSize(string A_0)
	{
		string text;
		if ((text = A_0) == null)
		{
			return ColumnMode.Mode1;
		}
		if (LookupTables.ColumnModesByName == null)
		{
			LookupTables.ColumnModesByName = new Dictionary<string, int>(7)
			{
				{
					BookmarkStart.b("", 19),
					0
				},
				{
					BookmarkStart.b("", 19),
					1
				},
				{
					BookmarkStart.b("", 19),
					2
				},
				{
					BookmarkStart.b("", 19),
					3
				},
				{
					BookmarkStart.b("", 19),
					4
				},
				{
					BookmarkStart.b("", 19),
					5
				},
				{
					BookmarkStart.b("", 19),
					6
				}
			};
		}
		int value;
		if (LookupTables.ColumnModesByName.TryGetValue(text, out value))
		{
			// Only positions 0 and 1 map to a member (Mode0); names at positions 2 to 6 are found
			// in the table but still end at the Mode1 default below.
			switch (value)
			{
			case 0:
				return ColumnMode.Mode0;
			case 1:
				return ColumnMode.Mode0;
			}
		}
		return ColumnMode.Mode1;
	}

	/// <summary>
	/// Mode1 and any unlisted value give an empty string, so only Mode0 produces text.
	/// </summary>
	internal static string FormatSize(ColumnMode A_0, bool A_1)
	{
		if (A_0 == ColumnMode.Mode1)
		{
			return "";
		}
		if (A_0 == ColumnMode.Mode0)
		{
			if (A_1)
			{
				return BookmarkStart.b("", 17);
			}
			return BookmarkStart.b("", 17);
		}
		return "";
	}

	/// <summary>
	/// Passes LookupCode.None as the default to use when the name is absent.
	/// </summary>
	internal static LookupCode LookupCode(string A_0)
	{
		return (LookupCode)DictionaryHelper.GetValue(CodesByName, A_0, global::LookupCode.None);
	}

	/// <summary>
	/// Passes an empty string as the default to use when the code is absent.
	/// </summary>
	internal static string LookupName(LookupCode A_0)
	{
		return (string)DictionaryHelper.GetValue(NamesByCode, A_0, "");
	}

	/// <summary>
	/// The runtime runs this once before the class is first used, so both tables are filled before
	/// LookupCode or LookupName read them.
	/// </summary>
	static LookupTables2()
	{
		CodesByName = new Hashtable();
		NamesByCode = new Hashtable();
		// The 60 entries alternate a name with a LookupCode, giving 30 pairs from Code0 through
		// Code29.
		object[] array = new object[60]
		{
			BookmarkStart.b("", 9),
			global::LookupCode.Code0,
			BookmarkStart.b("", 9),
			global::LookupCode.Code1,
			BookmarkStart.b("", 9),
			global::LookupCode.Code2,
			BookmarkStart.b("", 9),
			global::LookupCode.Code3,
			BookmarkStart.b("", 9),
			global::LookupCode.Code4,
			BookmarkStart.b("", 9),
			global::LookupCode.Code5,
			BookmarkStart.b("", 9),
			global::LookupCode.Code6,
			BookmarkStart.b("", 9),
			global::LookupCode.Code7,
			BookmarkStart.b("", 9),
			global::LookupCode.Code8,
			BookmarkStart.b("", 9),
			global::LookupCode.Code9,
			BookmarkStart.b("", 9),
			global::LookupCode.Code10,
			BookmarkStart.b("", 9),
			global::LookupCode.Code11,
			BookmarkStart.b("", 9),
			global::LookupCode.Code12,
			BookmarkStart.b("", 9),
			global::LookupCode.Code13,
			BookmarkStart.b("", 9),
			global::LookupCode.Code14,
			BookmarkStart.b("", 9),
			global::LookupCode.Code15,
			BookmarkStart.b("", 9),
			global::LookupCode.Code16,
			BookmarkStart.b("", 9),
			global::LookupCode.Code17,
			BookmarkStart.b("", 9),
			global::LookupCode.Code18,
			BookmarkStart.b("", 9),
			global::LookupCode.Code19,
			BookmarkStart.b("", 9),
			global::LookupCode.Code20,
			BookmarkStart.b("", 9),
			global::LookupCode.Code21,
			BookmarkStart.b("", 9),
			global::LookupCode.Code22,
			BookmarkStart.b("", 9),
			global::LookupCode.Code23,
			BookmarkStart.b("", 9),
			global::LookupCode.Code24,
			BookmarkStart.b("", 9),
			global::LookupCode.Code25,
			BookmarkStart.b("", 9),
			global::LookupCode.Code26,
			BookmarkStart.b("", 9),
			global::LookupCode.Code27,
			BookmarkStart.b("", 9),
			global::LookupCode.Code28,
			BookmarkStart.b("", 9),
			global::LookupCode.Code29
		};
		// Hands the pair array and both tables to DictionaryHelper.Fill together.
		DictionaryHelper.Fill(array, CodesByName, NamesByCode);
	}
}
