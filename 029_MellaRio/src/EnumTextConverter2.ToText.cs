/*
 * Converts between four enum types and their text forms. Each ToText overload uses a switch to map
 * a value to the string from a RecordTableEnumerator.b call, or to null for some values. Each
 * Parse method builds a shared static Dictionary in LookupTables on its first call. It then looks
 * up the input string to get a small index and switches that index to an enum value. The index
 * order differs from the enum order, and null or unmatched input throws CriteriaException with
 * StatusCode.Value6.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class EnumTextConverter2
{
  /// <summary>
  /// Only the flags listed below get text; Value3 and any value without its own case return null,
  /// so callers must check the result before using it.
  /// </summary>
  internal static string ToText(Flag A_0)
  {
    switch (A_0)
    {
      case Flag.Value1: return RecordTableEnumerator.b("", 8);
      case Flag.Value2: return RecordTableEnumerator.b("", 8);
      // ParseFlags has no index that returns Value3, so this value cannot round-trip through text
      // in either direction.
      case Flag.Value3: return null;
      case Flag.Value4: return RecordTableEnumerator.b("", 8);
      case Flag.Value8: return RecordTableEnumerator.b("", 8);
      case Flag.Value16: return RecordTableEnumerator.b("", 8);
      case Flag.Value32: return RecordTableEnumerator.b("", 8);
      case Flag.Value64: return RecordTableEnumerator.b("", 8);
      case Flag.Value128: return RecordTableEnumerator.b("", 8);
      case Flag.Value256: return RecordTableEnumerator.b("", 8);
      case Flag.Value512: return RecordTableEnumerator.b("", 8);
      case Flag.Value1024: return RecordTableEnumerator.b("", 8);
      case Flag.Value2048: return RecordTableEnumerator.b("", 8);
      default: return null;
    }
  }

  internal static Flag ParseFlags(string A_0)
  {
    int num;
    // The table is built once, on the first call, and kept in the static LookupTables field, and
    // every later call reuses it. The collection initializer calls Add, which throws
    // ArgumentException if two entries yield the same key, so all fifteen key strings must differ.
    if (LookupTables.LookupTable168 == null)
    {
      LookupTables.LookupTable168 = new Dictionary<string, int>(15)
      {
        {
          RecordTableEnumerator.b("", 6),
          0
        },
        {
          RecordTableEnumerator.b("", 6),
          1
        },
        {
          RecordTableEnumerator.b("", 6),
          2
        },
        {
          RecordTableEnumerator.b("", 6),
          3
        },
        {
          RecordTableEnumerator.b("", 6),
          4
        },
        {
          RecordTableEnumerator.b("", 6),
          5
        },
        {
          RecordTableEnumerator.b("", 6),
          6
        },
        {
          RecordTableEnumerator.b("", 6),
          7
        },
        {
          RecordTableEnumerator.b("", 6),
          8
        },
        {
          RecordTableEnumerator.b("", 6),
          9
        },
        {
          RecordTableEnumerator.b("", 6),
          10
        },
        {
          RecordTableEnumerator.b("", 6),
          11
        },
        {
          RecordTableEnumerator.b("", 6),
          12
        },
        {
          RecordTableEnumerator.b("", 6),
          13
        },
        {
          RecordTableEnumerator.b("", 6),
          14
        }
      };
    }
    string key = A_0;
    // A null key skips the lookup, since TryGetValue throws on null, and falls through to the
    // CriteriaException below. The default string comparer makes the match exact and
    // case-sensitive.
    if (key != null && LookupTables.LookupTable168.TryGetValue(key, out num))
    {
      // The index only picks a branch and is not the enum's numeric value. For example, index 0
      // gives Value8 and index 8 gives Value2.
      switch (num)
      {
        case 0:
          return Flag.Value8;
        case 1:
          return Flag.Value4;
        case 2:
          return Flag.Value128;
        case 3:
          return Flag.Value16;
        case 4:
          return Flag.Value32;
        case 5:
          return Flag.Value64;
        case 6:
          return Flag.Value256;
        case 7:
          return Flag.Value512;
        case 8:
          return Flag.Value2;
        case 9:
          return Flag.Value1024;
        case 10:
          return Flag.Value2048;
        // Indices 11 through 14 all return Value1, so four different strings parse to the same
        // flag, while ToText(Flag.Value1) yields just one string.
        case 11:
        case 12:
        case 13:
        case 14:
          return Flag.Value1;
      }
    }
    // Reached for null input or a string that is not a key. The table only holds indices 0 to 14,
    // and each has a case, so a successful lookup always returns before this line.
    throw new CriteriaException(StatusCode.Value6, RecordTableEnumerator.b("", 6));
  }

  /// <summary>
  /// Each value from Value0 to Value10 has its own case, and any other value goes to the default
  /// branch, which also calls b instead of returning null.
  /// </summary>
  internal static string ToText(CellKind2 A_0)
  {
    switch (A_0)
    {
      case CellKind2.Value0: return RecordTableEnumerator.b("", 13);
      case CellKind2.Value1: return RecordTableEnumerator.b("", 13);
      case CellKind2.Value2: return RecordTableEnumerator.b("", 13);
      case CellKind2.Value3: return RecordTableEnumerator.b("", 13);
      case CellKind2.Value4: return RecordTableEnumerator.b("", 13);
      case CellKind2.Value5: return RecordTableEnumerator.b("", 13);
      case CellKind2.Value6: return RecordTableEnumerator.b("", 13);
      case CellKind2.Value7: return RecordTableEnumerator.b("", 13);
      case CellKind2.Value8: return RecordTableEnumerator.b("", 13);
      case CellKind2.Value9: return RecordTableEnumerator.b("", 13);
      case CellKind2.Value10: return RecordTableEnumerator.b("", 13);
      default: return RecordTableEnumerator.b("", 13);
    }
  }

  internal static CellKind2 ParseKind2(string A_0)
  {
    int num;
    // Built once, like the Flag table, with eleven entries, one for each index from 0 to 10.
    if (LookupTables.LookupTable169 == null)
    {
      LookupTables.LookupTable169 = new Dictionary<string, int>(11)
      {
        {
          RecordTableEnumerator.b("", 13),
          0
        },
        {
          RecordTableEnumerator.b("", 13),
          1
        },
        {
          RecordTableEnumerator.b("", 13),
          2
        },
        {
          RecordTableEnumerator.b("", 13),
          3
        },
        {
          RecordTableEnumerator.b("", 13),
          4
        },
        {
          RecordTableEnumerator.b("", 13),
          5
        },
        {
          RecordTableEnumerator.b("", 13),
          6
        },
        {
          RecordTableEnumerator.b("", 13),
          7
        },
        {
          RecordTableEnumerator.b("", 13),
          8
        },
        {
          RecordTableEnumerator.b("", 13),
          9
        },
        {
          RecordTableEnumerator.b("", 13),
          10
        }
      };
    }
    string key = A_0;
    if (key != null && LookupTables.LookupTable169.TryGetValue(key, out num))
    {
      // This mapping is one-to-one: the eleven indices hit each value from Value0 to Value10
      // exactly once. For example, index 10 gives Value0 and index 0 gives Value2.
      switch (num)
      {
        case 0:
          return CellKind2.Value2;
        case 1:
          return CellKind2.Value1;
        case 2:
          return CellKind2.Value6;
        case 3:
          return CellKind2.Value3;
        case 4:
          return CellKind2.Value4;
        case 5:
          return CellKind2.Value5;
        case 6:
          return CellKind2.Value7;
        case 7:
          return CellKind2.Value8;
        case 8:
          return CellKind2.Value9;
        case 9:
          return CellKind2.Value10;
        case 10:
          return CellKind2.Value0;
      }
    }
    // Null or unmatched input throws here, with the same status code as ParseFlags.
    throw new CriteriaException(StatusCode.Value6, RecordTableEnumerator.b("", 13));
  }

  /// <summary>
  /// Covers Value0 to Value14; a value outside that range takes the default branch, which also
  /// calls b instead of returning null.
  /// </summary>
  internal static string ToText(Alignment8 A_0)
  {
    switch (A_0)
    {
      case Alignment8.Value0: return RecordTableEnumerator.b("", 19);
      case Alignment8.Value1: return RecordTableEnumerator.b("", 19);
      case Alignment8.Value2: return RecordTableEnumerator.b("", 19);
      case Alignment8.Value3: return RecordTableEnumerator.b("", 19);
      case Alignment8.Value4: return RecordTableEnumerator.b("", 19);
      case Alignment8.Value5: return RecordTableEnumerator.b("", 19);
      case Alignment8.Value6: return RecordTableEnumerator.b("", 19);
      case Alignment8.Value7: return RecordTableEnumerator.b("", 19);
      case Alignment8.Value8: return RecordTableEnumerator.b("", 19);
      case Alignment8.Value9: return RecordTableEnumerator.b("", 19);
      case Alignment8.Value10: return RecordTableEnumerator.b("", 19);
      case Alignment8.Value11: return RecordTableEnumerator.b("", 19);
      case Alignment8.Value12: return RecordTableEnumerator.b("", 19);
      case Alignment8.Value13: return RecordTableEnumerator.b("", 19);
      case Alignment8.Value14: return RecordTableEnumerator.b("", 19);
      default: return RecordTableEnumerator.b("", 19);
    }
  }

  internal static Alignment8 ParseMode3(string A_0)
  {
    int num;
    // Fifteen entries, built on the first call and reused afterward; a duplicate key would make
    // the initializer throw, just as in ParseFlags.
    if (LookupTables.LookupTable170 == null)
    {
      LookupTables.LookupTable170 = new Dictionary<string, int>(15)
      {
        {
          RecordTableEnumerator.b("", 16),
          0
        },
        {
          RecordTableEnumerator.b("", 16),
          1
        },
        {
          RecordTableEnumerator.b("", 16),
          2
        },
        {
          RecordTableEnumerator.b("", 16),
          3
        },
        {
          RecordTableEnumerator.b("", 16),
          4
        },
        {
          RecordTableEnumerator.b("", 16),
          5
        },
        {
          RecordTableEnumerator.b("", 16),
          6
        },
        {
          RecordTableEnumerator.b("", 16),
          7
        },
        {
          RecordTableEnumerator.b("", 16),
          8
        },
        {
          RecordTableEnumerator.b("", 16),
          9
        },
        {
          RecordTableEnumerator.b("", 16),
          10
        },
        {
          RecordTableEnumerator.b("", 16),
          11
        },
        {
          RecordTableEnumerator.b("", 16),
          12
        },
        {
          RecordTableEnumerator.b("", 16),
          13
        },
        {
          RecordTableEnumerator.b("", 16),
          14
        }
      };
    }
    string key = A_0;
    if (key != null && LookupTables.LookupTable170.TryGetValue(key, out num))
    {
      // One-to-one over Value0 to Value14, but in a different order: index 2 gives Value0, index 0
      // gives Value1, and index 14 gives Value12.
      switch (num)
      {
        case 0:
          return Alignment8.Value1;
        case 1:
          return Alignment8.Value8;
        case 2:
          return Alignment8.Value0;
        case 3:
          return Alignment8.Value3;
        case 4:
          return Alignment8.Value2;
        case 5:
          return Alignment8.Value6;
        case 6:
          return Alignment8.Value5;
        case 7:
          return Alignment8.Value7;
        case 8:
          return Alignment8.Value4;
        case 9:
          return Alignment8.Value9;
        case 10:
          return Alignment8.Value10;
        case 11:
          return Alignment8.Value11;
        case 12:
          return Alignment8.Value13;
        case 13:
          return Alignment8.Value14;
        case 14:
          return Alignment8.Value12;
      }
    }
    // Null input or a string missing from the table ends here with StatusCode.Value6.
    throw new CriteriaException(StatusCode.Value6, RecordTableEnumerator.b("", 16));
  }

  /// <summary>
  /// Returns null for Value2, Value4, Value5 and any value not listed; the other seven listed
  /// values get text, so callers must handle a null result.
  /// </summary>
  internal static string ToText(ItemKind A_0)
  {
    switch (A_0)
    {
      case ItemKind.Value0: return RecordTableEnumerator.b("", 19);
      case ItemKind.Value1: return RecordTableEnumerator.b("", 19);
      case ItemKind.Value2: return null;
      case ItemKind.Value3: return RecordTableEnumerator.b("", 19);
      case ItemKind.Value4: return null;
      case ItemKind.Value5: return null;
      case ItemKind.Value6: return RecordTableEnumerator.b("", 19);
      case ItemKind.Value7: return RecordTableEnumerator.b("", 19);
      case ItemKind.Value8: return RecordTableEnumerator.b("", 19);
      case ItemKind.Value9: return RecordTableEnumerator.b("", 19);
      default: return null;
    }
  }
}
