/*
 * Converts between raw integers, bytes and '#'-prefixed strings and the program's enum types, in
 * both directions, through static switch tables. Most pairs are inverses for the values they list,
 * and anything unlisted falls to a fixed default. The string lookups build a dictionary on first
 * use and keep it in a static field of LookupTables, so later calls reuse it. Text keys and
 * outputs come from RecordTableEnumerator.b.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;


internal partial class CodeConverter
{

	/// <summary>
	/// Values 2, 4 and 8 come back as the same numbers. Value 1, value 3 and any unlisted value
	/// such as 5 all become 1.
	/// </summary>
	internal static SourceKind MapIntToFlag(int value)
	{
		switch (value)
		{
		case 1:
			return (SourceKind)1;
		case 2:
			return (SourceKind)2;
		case 3:
			return (SourceKind)1;
		case 4:
			return (SourceKind)4;
		case 8:
			return (SourceKind)8;
		default:
			return (SourceKind)1;
		}
	}

	internal static ResultKind IntToHandle(int value)
	{
		// A plain cast with no range check, so any int passes through, including values that name
		// no member.
		return (ResultKind)value;
	}

	internal static int HandleToInt(ResultKind value)
	{
		return (int)value;
	}

	internal static int GetCodeForKey(string key)
	{
		// Reads key.Length first, so key must not be null. An empty key or one not starting with
		// '#' returns -1 without building the table.
		if (key.Length == 0)
		{
			return -1;
		}
		if (key[0] != '#')
		{
			return -1;
		}
		// The table is built only the first time a '#'-prefixed key arrives, and is then shared by
		// all later calls.
		if (LookupTables.LookupTable065 == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			dictionary.Add(RecordTableEnumerator.b("", 0), 0);
			dictionary.Add(RecordTableEnumerator.b("", 0), 1);
			dictionary.Add(RecordTableEnumerator.b("", 0), 2);
			dictionary.Add(RecordTableEnumerator.b("", 0), 3);
			dictionary.Add(RecordTableEnumerator.b("", 0), 4);
			dictionary.Add(RecordTableEnumerator.b("", 0), 5);
			dictionary.Add(RecordTableEnumerator.b("", 0), 6);
			LookupTables.LookupTable065 = dictionary;
		}
		int index;
		if (!LookupTables.LookupTable065.TryGetValue(key, out index))
		{
			return -1;
		}
		// The dictionary's index is remapped to a code. For example, index 1 gives 42, and
		// ByteToToken turns 42 back into (ErrorValue2)2.
		switch (index)
		{
		case 0:
			return 7;
		case 1:
			return 42;
		case 2:
			return 29;
		case 3:
			return 0;
		case 4:
			return 36;
		case 5:
			return 23;
		case 6:
			return 15;
		default:
			return -1;
		}
	}

	internal static ErrorValue2 ParseToken(string token, out bool success)
	{
		// success starts true, and every failure path sets it back to false before returning
		// (ErrorValue2)1, so callers should check the flag rather than the returned value.
		success = true;
		if (token.Length == 0)
		{
			success = false;
			return (ErrorValue2)1;
		}
		if (token[0] != '#')
		{
			success = false;
			return (ErrorValue2)1;
		}
		if (LookupTables.LookupTable066 == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
			dictionary.Add(RecordTableEnumerator.b("", 16), 0);
			dictionary.Add(RecordTableEnumerator.b("", 16), 1);
			dictionary.Add(RecordTableEnumerator.b("", 16), 2);
			dictionary.Add(RecordTableEnumerator.b("", 16), 3);
			dictionary.Add(RecordTableEnumerator.b("", 16), 4);
			dictionary.Add(RecordTableEnumerator.b("", 16), 5);
			dictionary.Add(RecordTableEnumerator.b("", 16), 6);
			dictionary.Add(RecordTableEnumerator.b("", 16), 7);
			LookupTables.LookupTable066 = dictionary;
		}
		int index;
		if (!LookupTables.LookupTable066.TryGetValue(token, out index))
		{
			success = false;
			return (ErrorValue2)1;
		}
		// Indices 6 and 7 swap their results: index 6 gives 8 and index 7 gives 7.
		switch (index)
		{
		case 0:
			return 0;
		case 1:
			return (ErrorValue2)2;
		case 2:
			return (ErrorValue2)3;
		case 3:
			return (ErrorValue2)4;
		case 4:
			return (ErrorValue2)5;
		case 5:
			return (ErrorValue2)6;
		case 6:
			return (ErrorValue2)8;
		case 7:
			return (ErrorValue2)7;
		default:
			success = false;
			return (ErrorValue2)1;
		}
	}

	internal static string FormatToken(ErrorValue2 value)
	{
		// (ErrorValue2)1, the failure value of the parsers, and any unlisted value give null
		// instead of text.
		switch (value)
		{
		case 0:
			return RecordTableEnumerator.b("", 6);
		case (ErrorValue2)1:
			return null;
		case (ErrorValue2)2:
			return RecordTableEnumerator.b("", 6);
		case (ErrorValue2)3:
			return RecordTableEnumerator.b("", 6);
		case (ErrorValue2)4:
			return RecordTableEnumerator.b("", 6);
		case (ErrorValue2)5:
			return RecordTableEnumerator.b("", 6);
		case (ErrorValue2)6:
			return RecordTableEnumerator.b("", 6);
		case (ErrorValue2)7:
			return RecordTableEnumerator.b("", 6);
		case (ErrorValue2)8:
			return RecordTableEnumerator.b("", 6);
		default:
			return null;
		}
	}

	internal static ErrorValue2 ByteToToken(byte value)
	{
		// Inverts the codes that GetCodeForKey produces. For example, 29 gives (ErrorValue2)3. No
		// byte yields (ErrorValue2)7, and every other byte gives (ErrorValue2)1.
		switch (value)
		{
		case 0:
			return (ErrorValue2)4;
		case 7:
			return 0;
		case 15:
			return (ErrorValue2)8;
		case 23:
			return (ErrorValue2)6;
		case 29:
			return (ErrorValue2)3;
		case 36:
			return (ErrorValue2)5;
		case 42:
			return (ErrorValue2)2;
		default:
			return (ErrorValue2)1;
		}
	}

	internal static string ByteToText(byte value)
	{
		// Accepts the same seven byte codes as ByteToToken and returns null for any other byte.
		switch (value)
		{
		case 0:
			return RecordTableEnumerator.b("", 9);
		case 7:
			return RecordTableEnumerator.b("", 9);
		case 15:
			return RecordTableEnumerator.b("", 9);
		case 23:
			return RecordTableEnumerator.b("", 9);
		case 29:
			return RecordTableEnumerator.b("", 9);
		case 36:
			return RecordTableEnumerator.b("", 9);
		case 42:
			return RecordTableEnumerator.b("", 9);
		default:
			return null;
		}
	}

	internal static bool IsKnownKey(string key)
	{
		if (key.Length == 0)
		{
			return false;
		}
		if (key[0] != '#')
		{
			return false;
		}
		// Has the same structure as GetCodeForKey: it checks the prefix first and then lazily
		// builds its own cached table.
		if (LookupTables.LookupTable067 == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
			dictionary.Add(RecordTableEnumerator.b("", 9), 0);
			dictionary.Add(RecordTableEnumerator.b("", 9), 1);
			dictionary.Add(RecordTableEnumerator.b("", 9), 2);
			dictionary.Add(RecordTableEnumerator.b("", 9), 3);
			dictionary.Add(RecordTableEnumerator.b("", 9), 4);
			dictionary.Add(RecordTableEnumerator.b("", 9), 5);
			dictionary.Add(RecordTableEnumerator.b("", 9), 6);
			dictionary.Add(RecordTableEnumerator.b("", 9), 7);
			LookupTables.LookupTable067 = dictionary;
		}
		int index;
		if (!LookupTables.LookupTable067.TryGetValue(key, out index))
		{
			return false;
		}
		// A successful lookup already makes this true for this table, so the result is really
		// whether the key is present.
		return index >= 0 && index <= 7;
	}

	internal static bool IsValidIdentifier(string value)
	{
		// Delegates the whole check to SerialDateConverter.IsKnownKey.
		return SerialDateConverter.IsKnownKey(value);
	}

	internal static ErrorValue2 ParseKeyword(string keyword)
	{
		if (keyword.Length == 0)
		{
			return (ErrorValue2)1;
		}
		if (keyword[0] != '#')
		{
			return (ErrorValue2)1;
		}
		if (LookupTables.LookupTable068 == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			dictionary.Add(RecordTableEnumerator.b("", 13), 0);
			dictionary.Add(RecordTableEnumerator.b("", 13), 1);
			dictionary.Add(RecordTableEnumerator.b("", 13), 2);
			dictionary.Add(RecordTableEnumerator.b("", 13), 3);
			dictionary.Add(RecordTableEnumerator.b("", 13), 4);
			dictionary.Add(RecordTableEnumerator.b("", 13), 5);
			dictionary.Add(RecordTableEnumerator.b("", 13), 6);
			LookupTables.LookupTable068 = dictionary;
		}
		int index;
		if (!LookupTables.LookupTable068.TryGetValue(keyword, out index))
		{
			return (ErrorValue2)1;
		}
		// Has the same mapping as ParseToken for indices 0 to 6, but with no eighth entry and no
		// success flag. A miss or bad prefix returns (ErrorValue2)1.
		switch (index)
		{
		case 0:
			return 0;
		case 1:
			return (ErrorValue2)2;
		case 2:
			return (ErrorValue2)3;
		case 3:
			return (ErrorValue2)4;
		case 4:
			return (ErrorValue2)5;
		case 5:
			return (ErrorValue2)6;
		case 6:
			return (ErrorValue2)8;
		default:
			return (ErrorValue2)1;
		}
	}

	/// <summary>
	/// isLast is only ever set to true, on table index 7. It is never cleared, so the caller must
	/// reset it before each call.
	/// </summary>
	internal static bool TryMatchKey(string key, ref bool isLast)
	{
		if (key.Length == 0)
		{
			return false;
		}
		if (key[0] != '#')
		{
			return false;
		}
		if (LookupTables.LookupTable069 == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
			dictionary.Add(RecordTableEnumerator.b("", 18), 0);
			dictionary.Add(RecordTableEnumerator.b("", 18), 1);
			dictionary.Add(RecordTableEnumerator.b("", 18), 2);
			dictionary.Add(RecordTableEnumerator.b("", 18), 3);
			dictionary.Add(RecordTableEnumerator.b("", 18), 4);
			dictionary.Add(RecordTableEnumerator.b("", 18), 5);
			dictionary.Add(RecordTableEnumerator.b("", 18), 6);
			dictionary.Add(RecordTableEnumerator.b("", 18), 7);
			LookupTables.LookupTable069 = dictionary;
		}
		int index;
		if (!LookupTables.LookupTable069.TryGetValue(key, out index))
		{
			return false;
		}
		switch (index)
		{
		case 0:
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
			return true;
		case 7:
			isLast = true;
			return true;
		default:
			return false;
		}
	}

	internal static ItemKind ResolveSpecial(int value, bool special)
	{
		// The special flag selects between two tables. In special mode, inputs 0 to 4 map
		// one-to-one and any other input gives (ItemKind)5.
		if (special)
		{
			switch (value)
			{
			case 0:
				return (ItemKind)9;
			case 1:
				return (ItemKind)1;
			case 2:
				return 0;
			case 3:
				return (ItemKind)6;
			case 4:
				return (ItemKind)3;
			default:
				return (ItemKind)5;
			}
		}
		// In normal mode, inputs 0 to 7 map one-to-one. An out-of-range input gives (ItemKind)5,
		// the same as input 0.
		switch (value)
		{
		case 0:
			return (ItemKind)5;
		case 1:
			return (ItemKind)7;
		case 2:
			return (ItemKind)1;
		case 3:
			return (ItemKind)8;
		case 4:
			return (ItemKind)4;
		case 5:
			return (ItemKind)6;
		case 6:
			return (ItemKind)2;
		case 7:
			return (ItemKind)3;
		default:
			return (ItemKind)5;
		}
	}

	internal static int SpecialToInt(ItemKind value, bool special)
	{
		// Inverts the special table of ResolveSpecial. For example, 3 gives (ItemKind)6 and
		// (ItemKind)6 gives 3 again. (ItemKind)9 from input 0 falls to the default and still gives
		// 0.
		if (special)
		{
			switch (value)
			{
			case 0:
				return 2;
			case (ItemKind)1:
				return 1;
			case (ItemKind)3:
				return 4;
			case (ItemKind)6:
				return 3;
			default:
				return 0;
			}
		}
		// Inverts the normal table of ResolveSpecial, so (ItemKind)5 gives 0. Any value outside 1
		// to 8 also gives 0.
		switch (value)
		{
		case (ItemKind)1:
			return 2;
		case (ItemKind)2:
			return 6;
		case (ItemKind)3:
			return 7;
		case (ItemKind)4:
			return 4;
		case (ItemKind)5:
			return 0;
		case (ItemKind)6:
			return 5;
		case (ItemKind)7:
			return 1;
		case (ItemKind)8:
			return 3;
		default:
			return 0;
		}
	}

	internal static PhaseKind ByteToPalette(byte value)
	{
		// Bytes 1 to 8 each map to a distinct member, and byte 0 or any byte above 8 gives
		// (PhaseKind)6.
		switch (value)
		{
		case 1:
			return 0;
		case 2:
			return (PhaseKind)7;
		case 3:
			return (PhaseKind)1;
		case 4:
			return (PhaseKind)8;
		case 5:
			return (PhaseKind)2;
		case 6:
			return (PhaseKind)4;
		case 7:
			return (PhaseKind)3;
		case 8:
			return (PhaseKind)5;
		default:
			return (PhaseKind)6;
		}
	}

	internal static int PaletteToInt(PhaseKind value)
	{
		// Inverts ByteToPalette. For example, (PhaseKind)8 gives 4, and 4 maps back to
		// (PhaseKind)8. (PhaseKind)6 gives 0, so an out-of-range byte such as 20 returns as 0.
		switch (value)
		{
		case 0:
			return 1;
		case (PhaseKind)1:
			return 3;
		case (PhaseKind)2:
			return 5;
		case (PhaseKind)3:
			return 7;
		case (PhaseKind)4:
			return 6;
		case (PhaseKind)5:
			return 8;
		case (PhaseKind)6:
			return 0;
		case (PhaseKind)7:
			return 2;
		case (PhaseKind)8:
			return 4;
		default:
			return 0;
		}
	}

	internal static BorderKind IntToCategory(int value)
	{
		// Mostly the identity. Inputs 3 to 7 are rotated (3 to 6, 4 to 7, 5 to 3, 6 to 4, 7 to 5),
		// and 10 and 11, like 15 and 16, are swapped. Unlisted inputs give 0.
		switch (value)
		{
		case 0:
			return 0;
		case 1:
			return (BorderKind)1;
		case 2:
			return (BorderKind)2;
		case 3:
			return (BorderKind)6;
		case 4:
			return (BorderKind)7;
		case 5:
			return (BorderKind)3;
		case 6:
			return (BorderKind)4;
		case 7:
			return (BorderKind)5;
		case 8:
			return (BorderKind)8;
		case 9:
			return (BorderKind)9;
		case 10:
			return (BorderKind)11;
		case 11:
			return (BorderKind)10;
		case 12:
			return (BorderKind)12;
		case 13:
			return (BorderKind)13;
		case 14:
			return (BorderKind)14;
		case 15:
			return (BorderKind)16;
		case 16:
			return (BorderKind)15;
		default:
			return 0;
		}
	}

	internal static int CategoryToInt(BorderKind value)
	{
		// Exact inverse of IntToCategory for 0 to 16. For example, (BorderKind)6 gives 3. Unlisted
		// values give 0.
		switch (value)
		{
		case 0:
			return 0;
		case (BorderKind)1:
			return 1;
		case (BorderKind)2:
			return 2;
		case (BorderKind)3:
			return 5;
		case (BorderKind)4:
			return 6;
		case (BorderKind)5:
			return 7;
		case (BorderKind)6:
			return 3;
		case (BorderKind)7:
			return 4;
		case (BorderKind)8:
			return 8;
		case (BorderKind)9:
			return 9;
		case (BorderKind)10:
			return 11;
		case (BorderKind)11:
			return 10;
		case (BorderKind)12:
			return 12;
		case (BorderKind)13:
			return 13;
		case (BorderKind)14:
			return 14;
		case (BorderKind)15:
			return 16;
		case (BorderKind)16:
			return 15;
		default:
			return 0;
		}
	}

	internal static CategoryKind IntToShape(int value)
	{
		// Inputs 0 to 5 pass through unchanged. Anything else gives (CategoryKind)7.
		switch (value)
		{
		case 0:
			return 0;
		case 1:
			return (CategoryKind)1;
		case 2:
			return (CategoryKind)2;
		case 3:
			return (CategoryKind)3;
		case 4:
			return (CategoryKind)4;
		case 5:
			return (CategoryKind)5;
		default:
			return (CategoryKind)7;
		}
	}

	internal static int ShapeToInt(CategoryKind value)
	{
		// Does not invert the default of IntToShape: (CategoryKind)7 gives 5. So an input of 9
		// goes to 7 and comes back as 5.
		switch (value)
		{
		case 0:
			return 0;
		case (CategoryKind)1:
			return 1;
		case (CategoryKind)2:
			return 2;
		case (CategoryKind)3:
			return 3;
		case (CategoryKind)4:
			return 4;
		case (CategoryKind)5:
			return 5;
		default:
			return 5;
		}
	}

	internal static AlignmentKind2 StringToMode(string value)
	{
		// A null value gives the same result, (AlignmentKind2)5, as text that matches no literal.
		if (value == null)
		{
			return (AlignmentKind2)5;
		}
		// Compares by string value in order, and the first matching literal decides the result.
		if (value == RecordTableEnumerator.b("", 10))
		{
			return 0;
		}
		if (value == RecordTableEnumerator.b("", 10))
		{
			return (AlignmentKind2)1;
		}
		if (value == RecordTableEnumerator.b("", 10))
		{
			return (AlignmentKind2)2;
		}
		if (value == RecordTableEnumerator.b("", 10))
		{
			return (AlignmentKind2)3;
		}
		if (value == RecordTableEnumerator.b("", 10))
		{
			return (AlignmentKind2)4;
		}
		return (AlignmentKind2)5;
	}

	internal static string ModeToString(AlignmentKind2 value)
	{
		// text starts with a default literal, so values outside 0 to 4 return it unchanged instead
		// of null.
		string text = RecordTableEnumerator.b("", 14);
		switch (value)
		{
		case 0:
			text = RecordTableEnumerator.b("", 14);
			break;
		case (AlignmentKind2)1:
			text = RecordTableEnumerator.b("", 14);
			break;
		case (AlignmentKind2)2:
			text = RecordTableEnumerator.b("", 14);
			break;
		case (AlignmentKind2)3:
			text = RecordTableEnumerator.b("", 14);
			break;
		case (AlignmentKind2)4:
			text = RecordTableEnumerator.b("", 14);
			break;
		}
		return text;
	}

	public CodeConverter()
	{
	}
}
