/*
 * Converts between FunctionId values and text. ParseToken turns a scope, kind, flag and value
 * string into a FunctionId, and ResolveNamePair and the other getters turn FunctionId values back
 * into strings returned by RecordTableEnumerator.b. ParseToken keeps its value-to-index
 * dictionaries in static LookupTables fields, builds each one on its first use and reuses it
 * afterwards. Every id ParseToken can return (6–11, 14–34, 50–56) has a case in ResolveNamePair,
 * so its output can go straight into that method without reaching the throwing default. ParseKind
 * returns only ids 0–5, and GetKindName accepts exactly those.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class EnumTextConverter2
{
    /// <summary>
    /// Sorts the id into one of seven case groups and sets both out values from that group. Each
    /// group gathers the ids that ParseToken produces for one kind and scope result. For example,
    /// ids 18, 21, 28 and 50 (the scope-matched results of the second extended kind) share a group
    /// with 14, the scope-matched result of the first non-extended kind.
    /// </summary>
    internal static void ResolveNamePair(FunctionId id, out string first, out string second)
    {
        // Every RecordTableEnumerator.b call in this method passes this same key as its second
        // argument.
        const int key = 7;
        switch (id)
        {
            // This group holds 6, which ParseToken uses as its fallback, together with 9, 24, 31
            // and 53, the unmatched-scope results of the second extended kind.
            case (FunctionId)6:
            case (FunctionId)9:
            case (FunctionId)24:
            case (FunctionId)31:
            case (FunctionId)53:
                first = RecordTableEnumerator.b("", key);
                second = RecordTableEnumerator.b("", key);
                return;

            case (FunctionId)7:
            case (FunctionId)10:
            case (FunctionId)25:
            case (FunctionId)32:
            case (FunctionId)54:
                first = RecordTableEnumerator.b("", key);
                second = RecordTableEnumerator.b("", key);
                return;

            case (FunctionId)8:
            case (FunctionId)11:
            case (FunctionId)26:
            case (FunctionId)33:
            case (FunctionId)55:
                first = RecordTableEnumerator.b("", key);
                second = RecordTableEnumerator.b("", key);
                return;

            case (FunctionId)14:
            case (FunctionId)18:
            case (FunctionId)21:
            case (FunctionId)28:
            case (FunctionId)50:
                first = RecordTableEnumerator.b("", key);
                second = RecordTableEnumerator.b("", key);
                return;

            case (FunctionId)15:
            case (FunctionId)19:
            case (FunctionId)22:
            case (FunctionId)29:
            case (FunctionId)51:
                first = RecordTableEnumerator.b("", key);
                second = RecordTableEnumerator.b("", key);
                return;

            case (FunctionId)16:
            case (FunctionId)20:
            case (FunctionId)23:
            case (FunctionId)30:
            case (FunctionId)52:
                first = RecordTableEnumerator.b("", key);
                second = RecordTableEnumerator.b("", key);
                return;

            // This group holds the four results of the first extended kind, which do not depend on
            // the scope test.
            case (FunctionId)17:
            case (FunctionId)27:
            case (FunctionId)34:
            case (FunctionId)56:
                first = RecordTableEnumerator.b("", key);
                second = RecordTableEnumerator.b("", key);
                return;

            // Any id outside the listed groups, for example 0–5 or 12, throws CriteriaException
            // with status 6 rather than leaving the out values unset.
            default:
                throw new CriteriaException((StatusCode)6, RecordTableEnumerator.b("", key));
        }
    }

    /// <summary>
    /// With extended false, only kind and scope count. With extended true, kind selects one of four
    /// lookup tables, value is mapped to an index from 0 to 7, and the index range chooses the id.
    /// The returned value is always a FunctionId, never an exception, and 6 means the input was not
    /// recognized.
    /// </summary>
    internal static FunctionId ParseToken(string scope, string kind, bool extended, string value)
    {
        const int key = 17;
        // The scope comparison is made once, up front, and picks between the two ids offered by
        // most branches below. The first extended kind ignores it.
        bool matched = scope == RecordTableEnumerator.b("", key);

        if (extended)
        {
            if (kind == RecordTableEnumerator.b("", key))
            {
                // Dictionary.TryGetValue throws on a null key, so a null value is turned into the
                // fallback id 6 before any lookup.
                if (value == null)
                {
                    return (FunctionId)6;
                }
                // The table is built lazily on the first call that reaches this kind, and later
                // calls reuse the cached dictionary. Dictionary.Add throws if two keys are equal,
                // so the eight keys must stay distinct.
                if (LookupTables.LookupTable155 == null)
                {
                    // The capacity of 8 matches the eight entries added below.
                    Dictionary<string, int> table = new Dictionary<string, int>(8);
                    table.Add(RecordTableEnumerator.b("", key), 0);
                    table.Add(RecordTableEnumerator.b("", key), 1);
                    table.Add(RecordTableEnumerator.b("", key), 2);
                    table.Add(RecordTableEnumerator.b("", key), 3);
                    table.Add(RecordTableEnumerator.b("", key), 4);
                    table.Add(RecordTableEnumerator.b("", key), 5);
                    table.Add(RecordTableEnumerator.b("", key), 6);
                    table.Add(RecordTableEnumerator.b("", key), 7);
                    LookupTables.LookupTable155 = table;
                }
                int index;
                // A value that is not in the table gives 6, the same id returned for a null value
                // or an unknown kind.
                if (!LookupTables.LookupTable155.TryGetValue(value, out index))
                {
                    return (FunctionId)6;
                }
                // The eight indexes fall into four buckets: 0, 1–3, 4 and 5–7. For example, a
                // value stored at index 2 returns 27.
                switch (index)
                {
                    case 0:
                        return (FunctionId)17;
                    case 1:
                    case 2:
                    case 3:
                        return (FunctionId)27;
                    case 4:
                        return (FunctionId)34;
                    case 5:
                    case 6:
                    case 7:
                        return (FunctionId)56;
                    default:
                        return (FunctionId)6;
                }
            }

            if (kind == RecordTableEnumerator.b("", key))
            {
                if (value == null)
                {
                    return (FunctionId)6;
                }
                if (LookupTables.LookupTable156 == null)
                {
                    Dictionary<string, int> table = new Dictionary<string, int>(8);
                    table.Add(RecordTableEnumerator.b("", key), 0);
                    table.Add(RecordTableEnumerator.b("", key), 1);
                    table.Add(RecordTableEnumerator.b("", key), 2);
                    table.Add(RecordTableEnumerator.b("", key), 3);
                    table.Add(RecordTableEnumerator.b("", key), 4);
                    table.Add(RecordTableEnumerator.b("", key), 5);
                    table.Add(RecordTableEnumerator.b("", key), 6);
                    table.Add(RecordTableEnumerator.b("", key), 7);
                    LookupTables.LookupTable156 = table;
                }
                int index;
                if (!LookupTables.LookupTable156.TryGetValue(value, out index))
                {
                    return (FunctionId)6;
                }
                // Same bucket layout as the first table, but each bucket returns one of two ids
                // depending on the scope test. For example, index 4 gives 28 when the scope
                // matched and 31 when it did not.
                switch (index)
                {
                    case 0:
                        return matched ? (FunctionId)18 : (FunctionId)9;
                    case 1:
                    case 2:
                    case 3:
                        return matched ? (FunctionId)21 : (FunctionId)24;
                    case 4:
                        return matched ? (FunctionId)28 : (FunctionId)31;
                    case 5:
                    case 6:
                    case 7:
                        return matched ? (FunctionId)50 : (FunctionId)53;
                    default:
                        return (FunctionId)6;
                }
            }

            if (kind == RecordTableEnumerator.b("", key))
            {
                if (value == null)
                {
                    return (FunctionId)6;
                }
                if (LookupTables.LookupTable157 == null)
                {
                    Dictionary<string, int> table = new Dictionary<string, int>(8);
                    table.Add(RecordTableEnumerator.b("", key), 0);
                    table.Add(RecordTableEnumerator.b("", key), 1);
                    table.Add(RecordTableEnumerator.b("", key), 2);
                    table.Add(RecordTableEnumerator.b("", key), 3);
                    table.Add(RecordTableEnumerator.b("", key), 4);
                    table.Add(RecordTableEnumerator.b("", key), 5);
                    table.Add(RecordTableEnumerator.b("", key), 6);
                    table.Add(RecordTableEnumerator.b("", key), 7);
                    LookupTables.LookupTable157 = table;
                }
                int index;
                if (!LookupTables.LookupTable157.TryGetValue(value, out index))
                {
                    return (FunctionId)6;
                }
                // For this kind, a matched scope gives ids 20, 23, 30 and 52, and an unmatched
                // scope gives 11, 26, 33 and 55.
                switch (index)
                {
                    case 0:
                        return matched ? (FunctionId)20 : (FunctionId)11;
                    case 1:
                    case 2:
                    case 3:
                        return matched ? (FunctionId)23 : (FunctionId)26;
                    case 4:
                        return matched ? (FunctionId)30 : (FunctionId)33;
                    case 5:
                    case 6:
                    case 7:
                        return matched ? (FunctionId)52 : (FunctionId)55;
                    default:
                        return (FunctionId)6;
                }
            }

            if (kind == RecordTableEnumerator.b("", key))
            {
                if (value == null)
                {
                    return (FunctionId)6;
                }
                if (LookupTables.LookupTable158 == null)
                {
                    Dictionary<string, int> table = new Dictionary<string, int>(8);
                    table.Add(RecordTableEnumerator.b("", key), 0);
                    table.Add(RecordTableEnumerator.b("", key), 1);
                    table.Add(RecordTableEnumerator.b("", key), 2);
                    table.Add(RecordTableEnumerator.b("", key), 3);
                    table.Add(RecordTableEnumerator.b("", key), 4);
                    table.Add(RecordTableEnumerator.b("", key), 5);
                    table.Add(RecordTableEnumerator.b("", key), 6);
                    table.Add(RecordTableEnumerator.b("", key), 7);
                    LookupTables.LookupTable158 = table;
                }
                int index;
                if (!LookupTables.LookupTable158.TryGetValue(value, out index))
                {
                    return (FunctionId)6;
                }
                // For this kind, a matched scope gives ids 19, 22, 29 and 51, and an unmatched
                // scope gives 10, 25, 32 and 54.
                switch (index)
                {
                    case 0:
                        return matched ? (FunctionId)19 : (FunctionId)10;
                    case 1:
                    case 2:
                    case 3:
                        return matched ? (FunctionId)22 : (FunctionId)25;
                    case 4:
                        return matched ? (FunctionId)29 : (FunctionId)32;
                    case 5:
                    case 6:
                    case 7:
                        return matched ? (FunctionId)51 : (FunctionId)54;
                    default:
                        return (FunctionId)6;
                }
            }

            // An extended kind that matches none of the four comparisons falls through to the
            // fallback id.
            return (FunctionId)6;
        }

        // The non-extended path never reads value or the lookup tables. It tests kind against
        // three strings in order, and the first equal one decides the result.
        if (kind == null)
        {
            return (FunctionId)6;
        }
        if (kind == RecordTableEnumerator.b("", key))
        {
            // When the scope does not match, this branch returns 6, the same id used for
            // unrecognized input, so a caller cannot tell the two cases apart from the result.
            return matched ? (FunctionId)14 : (FunctionId)6;
        }
        if (kind == RecordTableEnumerator.b("", key))
        {
            return matched ? (FunctionId)16 : (FunctionId)8;
        }
        if (kind == RecordTableEnumerator.b("", key))
        {
            return matched ? (FunctionId)15 : (FunctionId)7;
        }
        return (FunctionId)6;
    }

    /// <summary>
    /// Maps ids 0–5 in pairs, {0,3}, {1,4} and {2,5}, to one string per pair. The pairs match
    /// ParseKind, where text number i returns id i, or i+3 when alternate is set.
    /// </summary>
    internal static string GetKindName(FunctionId id)
    {
        const int key = 4;
        switch (id)
        {
            case 0:
            case (FunctionId)3:
                return RecordTableEnumerator.b("", key);

            case (FunctionId)1:
            case (FunctionId)4:
                return RecordTableEnumerator.b("", key);

            case (FunctionId)2:
            case (FunctionId)5:
                return RecordTableEnumerator.b("", key);

            // Ids outside 0–5 throw CriteriaException with status 6.
            default:
                throw new CriteriaException((StatusCode)6, RecordTableEnumerator.b("", key));
        }
    }

    /// <summary>
    /// Unlike ParseToken, this method throws on null or unknown text instead of returning a
    /// fallback id.
    /// </summary>
    internal static FunctionId ParseKind(string text, bool alternate)
    {
        const int key = 18;
        if (text == null)
        {
            throw new CriteriaException((StatusCode)6, RecordTableEnumerator.b("", key));
        }
        if (text == RecordTableEnumerator.b("", key))
        {
            // The alternate flag shifts the result by three. Here it gives 3 instead of 0, and
            // both ids fall in the same GetKindName case.
            return alternate ? (FunctionId)3 : 0;
        }
        if (text == RecordTableEnumerator.b("", key))
        {
            return alternate ? (FunctionId)4 : (FunctionId)1;
        }
        if (text == RecordTableEnumerator.b("", key))
        {
            return alternate ? (FunctionId)5 : (FunctionId)2;
        }
        // Text that matches none of the three comparisons throws CriteriaException with status 6.
        throw new CriteriaException((StatusCode)6, RecordTableEnumerator.b("", key));
    }

    /// <summary>
    /// Maps ids 37–43 to one of three strings, grouped as {37,40,43}, {38,41} and {39,42}. Any
    /// other id throws CriteriaException with status 6.
    /// </summary>
    internal static string GetFormatName(FunctionId id)
    {
        const int key = 12;
        switch (id)
        {
            case (FunctionId)37:
            case (FunctionId)40:
            case (FunctionId)43:
                return RecordTableEnumerator.b("", key);

            case (FunctionId)38:
            case (FunctionId)41:
                return RecordTableEnumerator.b("", key);

            case (FunctionId)39:
            case (FunctionId)42:
                return RecordTableEnumerator.b("", key);

            default:
                throw new CriteriaException((StatusCode)6, RecordTableEnumerator.b("", key));
        }
    }
}
