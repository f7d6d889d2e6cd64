internal partial class CellTokenMapper
{
	/// <summary>
	/// Returns the string for each of the fourteen layers Layer0 through Layer13, each produced by
	/// RecordTableEnumerator.b. ParseKind does the reverse lookup with its own separate set of
	/// strings, so nothing in this method ties the two together.
	/// </summary>
	internal static string KindToString(ImageLayer A_0)
	{
		switch (A_0)
		{
		case ImageLayer.Layer0:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
		case ImageLayer.Layer1:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
		case ImageLayer.Layer2:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
		case ImageLayer.Layer3:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
		case ImageLayer.Layer4:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
		case ImageLayer.Layer5:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
		case ImageLayer.Layer6:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
		case ImageLayer.Layer7:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
		case ImageLayer.Layer8:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
		case ImageLayer.Layer9:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
		case ImageLayer.Layer10:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
		case ImageLayer.Layer11:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
		case ImageLayer.Layer12:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
		case ImageLayer.Layer13:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
		}
		// Any value outside Layer0 to Layer13, such as an integer cast to ImageLayer, ends here as
		// a RecordException with ErrorCode.g rather than a default string.
		throw new RecordException(ErrorCode.g, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
	}

	/// <summary>
	/// Turns a string into an ImageLayer in two steps: a cached dictionary gives a position from 0
	/// to 13, and the switch below turns that position into the layer. A null string or a key not
	/// in the table throws RecordException with ErrorCode.g.
	/// </summary>
	internal static ImageLayer ParseKind(string A_0)
	{
		if (A_0 != null)
		{
			// The table is built on the first call and kept in the static field
			// FunctionTable.azpt, so later calls reuse the same instance instead of rebuilding it.
			if (global::FunctionTable.azpt == null)
			{
				// The capacity of 14 matches the fourteen entries added. Dictionary.Add throws
				// ArgumentException if two keys are equal, so each key must be distinct.
				global::System.Collections.Generic.Dictionary<string, int> dictionary = new global::System.Collections.Generic.Dictionary<string, int>(14);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 0);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 1);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 2);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 3);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 4);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 5);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 6);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 7);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 8);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 9);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 10);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 11);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 12);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 13);
				global::FunctionTable.azpt = dictionary;
			}
			int num;
			// TryGetValue uses the dictionary's default string comparer, so matching is ordinal
			// and case-sensitive. No lowercasing is done here, unlike in ParseFlag.
			if (global::FunctionTable.azpt.TryGetValue(A_0, out num))
			{
				// Positions do not follow layer numbers: position 0 gives Layer4, position 4 gives
				// Layer13 and position 10 gives Layer0. A new entry therefore needs both its Add
				// line and its matching case here.
				switch (num)
				{
				case 0:
					return ImageLayer.Layer4;
				case 1:
					return ImageLayer.Layer3;
				case 2:
					return ImageLayer.Layer5;
				case 3:
					return ImageLayer.Layer2;
				case 4:
					return ImageLayer.Layer13;
				case 5:
					return ImageLayer.Layer1;
				case 6:
					return ImageLayer.Layer11;
				case 7:
					return ImageLayer.Layer9;
				case 8:
					return ImageLayer.Layer7;
				case 9:
					return ImageLayer.Layer10;
				case 10:
					return ImageLayer.Layer0;
				case 11:
					return ImageLayer.Layer8;
				case 12:
					return ImageLayer.Layer12;
				case 13:
					return ImageLayer.Layer6;
				}
			}
		}
		// Reached for null input and for any string not found in the table.
		throw new RecordException(ErrorCode.g, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
	}

	/// <summary>
	/// Writes the string for the eight Alignment7 values b through i. The values a and j have no
	/// case here and, like any other value, throw RecordException, although FlagToCode does handle
	/// them.
	/// </summary>
	internal static string FlagToString(Alignment7 A_0)
	{
		switch (A_0)
		{
		case Alignment7.b:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		case Alignment7.c:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		case Alignment7.d:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		case Alignment7.e:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		case Alignment7.f:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		case Alignment7.g:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		case Alignment7.h:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		case Alignment7.i:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		}
		// Thrown for a, j and any value not listed above, all with ErrorCode.g.
		throw new RecordException(ErrorCode.g, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
	}

	/// <summary>
	/// Parses strings into the same eight values that FlagToString writes, using a second cached
	/// table stored in FunctionTable.azpu.
	/// </summary>
	internal static Alignment7 ParseFlag(string A_0)
	{
		// The input is lowercased with current-culture rules before the lookup, so keys not stored
		// in lowercase form would never be matched. A null argument throws NullReferenceException
		// on this call.
		string text = A_0.ToLower();
		if (text != null)
		{
			if (global::FunctionTable.azpu == null)
			{
				// The capacity of 8 matches the eight entries below, and duplicate keys would make
				// Add throw on the first call.
				global::System.Collections.Generic.Dictionary<string, int> dictionary = new global::System.Collections.Generic.Dictionary<string, int>(8);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 0);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 1);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 2);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 3);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 4);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 5);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 6);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 7);
				global::FunctionTable.azpu = dictionary;
			}
			int num;
			if (global::FunctionTable.azpu.TryGetValue(text, out num))
			{
				// Position 0 gives f, 2 gives b and 7 gives e. The switch order, not the letter
				// order, decides the result.
				switch (num)
				{
				case 0:
					return Alignment7.f;
				case 1:
					return Alignment7.h;
				case 2:
					return Alignment7.b;
				case 3:
					return Alignment7.i;
				case 4:
					return Alignment7.g;
				case 5:
					return Alignment7.c;
				case 6:
					return Alignment7.d;
				case 7:
					return Alignment7.e;
				}
			}
		}
		// Thrown for any string that is missing from the table after lowercasing.
		throw new RecordException(ErrorCode.g, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
	}

	/// <summary>
	/// Gives the code string for five values: a, b, d, g and j. The values c, e, f, h and i have no
	/// code and throw RecordException. ParseFlagCode performs the reverse mapping.
	/// </summary>
	internal static string FlagToCode(Alignment7 A_0)
	{
		switch (A_0)
		{
		case Alignment7.a:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
		case Alignment7.b:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
		case Alignment7.d:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
		case Alignment7.g:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
		case Alignment7.j:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
		}
		throw new RecordException(ErrorCode.g, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
	}

	/// <summary>
	/// Compares the string against five codes one after another, using ordinal, case-sensitive
	/// equality, and returns on the first match. If two codes were equal, the earlier branch would
	/// win, in the order j, b, a, g, d.
	/// </summary>
	internal static Alignment7 ParseFlagCode(string A_0)
	{
		if (A_0 != null)
		{
			if (A_0 == global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				return Alignment7.j;
			}
			if (A_0 == global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				return Alignment7.b;
			}
			if (A_0 == global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				return Alignment7.a;
			}
			if (A_0 == global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				return Alignment7.g;
			}
			if (A_0 == global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				return Alignment7.d;
			}
		}
		// Null and unmatched strings both end here.
		throw new RecordException(ErrorCode.g, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
	}

	/// <summary>
	/// Reads one named attribute of the reader's current element. A missing attribute yields 0, the
	/// same result as any attribute text that ParseInt32 turns into 0.
	/// </summary>
	internal static int ReadIntAttribute(global::System.Xml.XmlTextReader A_0)
	{
		string attribute = A_0.GetAttribute(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
		// GetAttribute returns null when the attribute is absent, and this is the only case that
		// skips parsing.
		if (attribute == null)
		{
			return 0;
		}
		return ParseInt32(attribute);
	}

	/// <summary>
	/// Maps one of three strings to CellScope Stop, Info or Warning, using ordinal comparisons in
	/// that order. Null and every other string throw RecordException with ErrorCode.g.
	/// </summary>
	internal static CellScope ParseMode(string A_0)
	{
		if (A_0 != null)
		{
			if (A_0 == global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
			{
				return CellScope.Stop;
			}
			if (A_0 == global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
			{
				return CellScope.Info;
			}
			if (A_0 == global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
			{
				return CellScope.Warning;
			}
		}
		throw new RecordException(ErrorCode.g, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
	}

	/// <summary>
	/// Uses the same cached-table approach as ParseKind, with eleven entries kept in
	/// FunctionTable.azpv and matched case-sensitively without lowercasing.
	/// </summary>
	internal static LevelKind ParseCategory(string A_0)
	{
		if (A_0 != null)
		{
			if (global::FunctionTable.azpv == null)
			{
				// The capacity of 11 matches the eleven Add calls, one for each LevelKind value a
				// through k.
				global::System.Collections.Generic.Dictionary<string, int> dictionary = new global::System.Collections.Generic.Dictionary<string, int>(11);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 0);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 1);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 2);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 3);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 4);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 5);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 6);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 7);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 8);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 9);
				dictionary.Add(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 10);
				global::FunctionTable.azpv = dictionary;
			}
			int num;
			if (global::FunctionTable.azpv.TryGetValue(A_0, out num))
			{
				// Position 2 gives LevelKind.a, position 0 gives c and position 8 gives e. A new
				// category therefore needs its position chosen here, not inferred from its letter.
				switch (num)
				{
				case 0:
					return LevelKind.c;
				case 1:
					return LevelKind.b;
				case 2:
					return LevelKind.a;
				case 3:
					return LevelKind.d;
				case 4:
					return LevelKind.f;
				case 5:
					return LevelKind.g;
				case 6:
					return LevelKind.h;
				case 7:
					return LevelKind.i;
				case 8:
					return LevelKind.e;
				case 9:
					return LevelKind.k;
				case 10:
					return LevelKind.j;
				}
			}
		}
		// Reached for null input and for any string without a table entry.
		throw new RecordException(ErrorCode.g, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
	}

	/// <summary>
	/// Writes the string for each of the eleven LevelKind values a through k. ParseCategory reads
	/// strings back through its own table, and any other LevelKind value throws RecordException
	/// with ErrorCode.g.
	/// </summary>
	internal static string CategoryToString(LevelKind A_0)
	{
		switch (A_0)
		{
		case LevelKind.a:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		case LevelKind.b:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		case LevelKind.c:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		case LevelKind.d:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		case LevelKind.e:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		case LevelKind.f:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		case LevelKind.g:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		case LevelKind.h:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		case LevelKind.i:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		case LevelKind.j:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		case LevelKind.k:
			return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		}
		throw new RecordException(ErrorCode.g, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
	}
}
