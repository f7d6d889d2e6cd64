/*
 * Converts between text codes and CommentKind values, and adjusts path strings. ParseCode2 builds
 * a shared table of 28 strings on first use, looks the input up in it, and turns the table's index
 * into a CommentKind through a fixed switch. FormatCode works the other way, picking one string
 * per CommentKind value from 0 to 27. The strings come from RecordTableEnumerator.getString. The
 * two methods use different arguments to it, so the code alone does not show that formatting a
 * value and parsing the result gives back the same value. NormalizePath does not use the table.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class EnumTextConverter2
{
    internal static CommentKind ParseCode2(string A_0)
    {
        string text;
        int value;
        // A null argument fails with the same CriteriaException (status 6) as text that is not in
        // the table, so callers cannot tell the two cases apart by exception type.
        if ((text = A_0) == null)
        {
            throw new CriteriaException((StatusCode)6, RecordTableEnumerator.getString(1223, 6));
        }
        // The table is built once and kept in LookupTables.LookupTable177, so later calls share it
        // and only pay for a dictionary lookup. The capacity of 28 matches the number of entries
        // added, so the dictionary never needs to grow.
        if (LookupTables.LookupTable177 == null)
        {
            // Dictionary.Add throws ArgumentException on a duplicate key, so all 28 strings
            // returned here must be distinct, or the first call fails before the table is stored.
            Dictionary<string, int> dic = new Dictionary<string, int>(28);
            dic.Add(RecordTableEnumerator.getString(504, 6), 0);
            dic.Add(RecordTableEnumerator.getString(530, 6), 1);
            dic.Add(RecordTableEnumerator.getString(556, 6), 2);
            dic.Add(RecordTableEnumerator.getString(583, 6), 3);
            dic.Add(RecordTableEnumerator.getString(603, 6), 4);
            dic.Add(RecordTableEnumerator.getString(632, 6), 5);
            dic.Add(RecordTableEnumerator.getString(656, 6), 6);
            dic.Add(RecordTableEnumerator.getString(672, 6), 7);
            dic.Add(RecordTableEnumerator.getString(699, 6), 8);
            dic.Add(RecordTableEnumerator.getString(725, 6), 9);
            dic.Add(RecordTableEnumerator.getString(743, 6), 10);
            dic.Add(RecordTableEnumerator.getString(772, 6), 11);
            dic.Add(RecordTableEnumerator.getString(800, 6), 12);
            dic.Add(RecordTableEnumerator.getString(832, 6), 13);
            dic.Add(RecordTableEnumerator.getString(838, 6), 14);
            dic.Add(RecordTableEnumerator.getString(863, 6), 15);
            dic.Add(RecordTableEnumerator.getString(890, 6), 16);
            dic.Add(RecordTableEnumerator.getString(918, 6), 17);
            dic.Add(RecordTableEnumerator.getString(947, 6), 18);
            dic.Add(RecordTableEnumerator.getString(976, 6), 19);
            dic.Add(RecordTableEnumerator.getString(1000, 6), 20);
            dic.Add(RecordTableEnumerator.getString(1025, 6), 21);
            dic.Add(RecordTableEnumerator.getString(1053, 6), 22);
            dic.Add(RecordTableEnumerator.getString(1084, 6), 23);
            dic.Add(RecordTableEnumerator.getString(1112, 6), 24);
            dic.Add(RecordTableEnumerator.getString(1138, 6), 25);
            dic.Add(RecordTableEnumerator.getString(1172, 6), 26);
            dic.Add(RecordTableEnumerator.getString(1195, 6), 27);
            LookupTables.LookupTable177 = dic;
        }
        // The dictionary uses the default string comparer, so matching is ordinal and
        // case-sensitive. Text that differs only in letter case is not found and reaches the throw
        // at the end.
        if (LookupTables.LookupTable177.TryGetValue(text, out value))
        {
            // The stored number is only a row index; the switch maps it to the CommentKind value.
            // For example, the string stored with index 0 gives CommentKind 18, index 14 gives 1,
            // and index 27 gives 0. Each CommentKind value from 0 to 27 appears once across the
            // cases.
            switch (value)
            {
                case 0:
                    return (CommentKind)18;
                case 1:
                    return (CommentKind)8;
                case 2:
                    return (CommentKind)3;
                case 3:
                    return (CommentKind)22;
                case 4:
                    return (CommentKind)11;
                case 5:
                    return (CommentKind)5;
                case 6:
                    return (CommentKind)25;
                case 7:
                    return (CommentKind)15;
                case 8:
                    return (CommentKind)19;
                case 9:
                    return (CommentKind)13;
                case 10:
                    return (CommentKind)9;
                case 11:
                    return (CommentKind)7;
                case 12:
                    return (CommentKind)12;
                case 13:
                    return (CommentKind)14;
                case 14:
                    return (CommentKind)1;
                case 15:
                    return (CommentKind)2;
                case 16:
                    return (CommentKind)4;
                case 17:
                    return (CommentKind)23;
                case 18:
                    return (CommentKind)6;
                case 19:
                    return (CommentKind)26;
                case 20:
                    return (CommentKind)16;
                case 21:
                    return (CommentKind)20;
                case 22:
                    return (CommentKind)24;
                case 23:
                    return (CommentKind)27;
                case 24:
                    return (CommentKind)17;
                case 25:
                    return (CommentKind)21;
                case 26:
                    return (CommentKind)10;
                case 27:
                    return 0;
            }
        }
        // Reached by any text missing from the table, and by a table value outside 0 to 27, which
        // the switch has no case for.
        throw new CriteriaException((StatusCode)6, RecordTableEnumerator.getString(1223, 6));
    }

    /// <summary>
    /// Casts the enum to int and returns one string per value from 0 to 27. Any other number, which
    /// a cast can put into a CommentKind, raises CriteriaException with status 6 and the literal
    /// message "&lt;Undefined&gt;".
    /// </summary>
    internal static string FormatCode(CommentKind A_0)
    {
        switch ((int)A_0)
        {
            case 0:
                return RecordTableEnumerator.getString(1259, 17);
            case 1:
                return RecordTableEnumerator.getString(1276, 17);
            case 2:
                return RecordTableEnumerator.getString(1293, 17);
            case 3:
                return RecordTableEnumerator.getString(1310, 17);
            case 4:
                return RecordTableEnumerator.getString(1327, 17);
            case 5:
                return RecordTableEnumerator.getString(1345, 17);
            case 6:
                return RecordTableEnumerator.getString(1362, 17);
            case 7:
                return RecordTableEnumerator.getString(1379, 17);
            case 8:
                return RecordTableEnumerator.getString(1396, 17);
            case 9:
                return RecordTableEnumerator.getString(1413, 17);
            case 10:
                return RecordTableEnumerator.getString(1430, 17);
            case 11:
                return RecordTableEnumerator.getString(1447, 17);
            case 12:
                return RecordTableEnumerator.getString(1465, 17);
            case 13:
                return RecordTableEnumerator.getString(1483, 17);
            case 14:
                return RecordTableEnumerator.getString(1500, 17);
            case 15:
                return RecordTableEnumerator.getString(1517, 17);
            case 16:
                return RecordTableEnumerator.getString(1535, 17);
            case 17:
                return RecordTableEnumerator.getString(1553, 17);
            case 18:
                return RecordTableEnumerator.getString(1572, 17);
            case 19:
                return RecordTableEnumerator.getString(1589, 17);
            case 20:
                return RecordTableEnumerator.getString(1607, 17);
            case 21:
                return RecordTableEnumerator.getString(1625, 17);
            case 22:
                return RecordTableEnumerator.getString(1643, 17);
            case 23:
                return RecordTableEnumerator.getString(1661, 17);
            case 24:
                return RecordTableEnumerator.getString(1679, 17);
            case 25:
                return RecordTableEnumerator.getString(1696, 17);
            case 26:
                return RecordTableEnumerator.getString(1272, 17);
            case 27:
                return RecordTableEnumerator.getString(1715, 17);
        }
        throw new CriteriaException((StatusCode)6, "<Undefined>");
    }

    /// <summary>
    /// Needs a non-null, non-empty string, because A_0[0] is read first: null throws
    /// NullReferenceException and an empty string throws IndexOutOfRangeException. With a leading
    /// '/', only that character is dropped, so "/a/b" becomes "a/b".
    /// </summary>
    internal static string NormalizePath(string A_0)
    {
        if (A_0[0] == '/')
        {
            return A_0.Substring(1);
        }
        // Without a leading slash, the first three characters are replaced by the string from
        // getString(1694, 16). Substring(3) throws ArgumentOutOfRangeException for inputs shorter
        // than three characters, and an input of exactly three characters leaves only that prefix.
        return RecordTableEnumerator.getString(1694, 16) + A_0.Substring(3);
    }
}
