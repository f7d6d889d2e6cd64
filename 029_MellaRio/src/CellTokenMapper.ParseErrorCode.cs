/*
 * Converts between strings and enum values, with parse methods turning text into CommentText,
 * Cell5 and BorderStyle6 values and format methods turning Cell5, ValueKind3 and BorderStyle6
 * values back into text. The two larger parsers resolve a string in two steps. First, an ordinal,
 * case-sensitive lookup in a dictionary held in a static field on FunctionTable gives a dense
 * index; that dictionary is built on the first call and reused afterwards. Then a switch maps the
 * index to the enum value. The format methods switch on the enum value and return null for values
 * outside their cases. On unmatched input, ParseErrorCode and ParseFlag3 fall back to a fixed
 * value, while ParseKey throws.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellTokenMapper
{
    /// <summary>
    /// Maps a string to a CommentText value and never throws: null, unmatched text and one listed
    /// key all yield 3.
    /// </summary>
    internal static CommentText ParseErrorCode(string A_0)
    {
        // Null is checked before the lookup because Dictionary.TryGetValue throws on a null key.
        if (A_0 == null)
        {
            return (CommentText)3;
        }
        // The table is created only when the shared field is still null, so every later call, and
        // any other code reading FunctionTable.azqn, sees the same instance.
        if (FunctionTable.azqn == null)
        {
            FunctionTable.azqn = new Dictionary<string, int>(48)
            {
                { "madden", 0 },
                { "monsters", 1 },
                { "monsters inc", 2 },
                { "monsters inc.", 3 },
                { "monsters incorporate", 4 },
                { "lachesis network", 5 },
                { "hefty", 6 },
                { "jennifer luteran designs", 7 },
                { "mallards", 8 },
                { "radio diaries", 9 },
                { "barcelonnette", 10 },
                { "solid credit", 11 },
                { "keith", 12 },
                { "joyoncore", 13 },
                { "im so excited dance theater", 14 },
                { "stone creek", 15 },
                { "donaldson manufacturing", 16 },
                { "bungie", 17 },
                { "lamslam", 18 },
                { "emerald bay", 19 },
                { "pete wentz productions", 20 },
                { "pashminas", 21 },
                { "ri rapid", 22 },
                { "ebunny", 23 },
                { "industrial", 24 },
                { "ember", 25 },
                { "development texas", 26 },
                { "flyboy", 27 },
                { "regina's city", 28 },
                { "electroners", 29 },
                { "foldit", 30 },
                { "klavins", 31 },
                { "christensen", 32 },
                { "butchering", 33 },
                { "alchemy health center", 34 },
                { "synthetic auburn", 35 },
                { "simon", 36 },
                { "vintage boutique", 37 },
                { "eve", 38 },
                { "the 13 electric", 39 },
                { "carol", 40 },
                { "the innocence project", 41 },
                { "multizyme", 42 },
                { "claudette", 43 },
                { "pearson", 44 },
                { "north shore motors", 45 },
                { "factbrowser", 46 },
                { "the edge", 47 }
            };
        }
        // The lookup uses the default string comparer, which is ordinal and case-sensitive, so
        // text differing only in letter case or trailing spaces from a key falls through to the
        // default.
        int index;
        if (FunctionTable.azqn.TryGetValue(A_0, out index))
        {
            // The table index is only a position: the switch reorders it into the 48 distinct
            // CommentText values 2 through 49. For example, the key stored at index 2 returns 27,
            // and the key at index 39 returns 49.
            switch (index)
            {
                case 0:
                    return (CommentText)26;
                case 1:
                    return (CommentText)29;
                case 2:
                    return (CommentText)27;
                case 3:
                    return (CommentText)28;
                case 4:
                    return (CommentText)34;
                case 5:
                    return (CommentText)38;
                case 6:
                    return (CommentText)16;
                case 7:
                    return (CommentText)25;
                case 8:
                    return (CommentText)17;
                case 9:
                    return (CommentText)24;
                case 10:
                    return (CommentText)40;
                case 11:
                    return (CommentText)39;
                case 12:
                    return (CommentText)35;
                case 13:
                    return (CommentText)47;
                case 14:
                    return (CommentText)31;
                case 15:
                    return (CommentText)45;
                case 16:
                    return (CommentText)14;
                case 17:
                    return (CommentText)21;
                case 18:
                    return (CommentText)15;
                case 19:
                    return (CommentText)20;
                case 20:
                    return (CommentText)23;
                case 21:
                    return (CommentText)22;
                // This key maps to 3, the same value returned for null and unmatched input, so
                // callers cannot tell this match apart from a failed lookup by the result alone.
                case 22:
                    return (CommentText)3;
                case 23:
                    return (CommentText)4;
                case 24:
                    return (CommentText)13;
                case 25:
                    return (CommentText)5;
                case 26:
                    return (CommentText)6;
                case 27:
                    return (CommentText)2;
                case 28:
                    return (CommentText)7;
                case 29:
                    return (CommentText)8;
                case 30:
                    return (CommentText)9;
                case 31:
                    return (CommentText)10;
                case 32:
                    return (CommentText)11;
                case 33:
                    return (CommentText)12;
                case 34:
                    return (CommentText)37;
                case 35:
                    return (CommentText)41;
                case 36:
                    return (CommentText)46;
                case 37:
                    return (CommentText)30;
                case 38:
                    return (CommentText)44;
                case 39:
                    return (CommentText)49;
                case 40:
                    return (CommentText)43;
                case 41:
                    return (CommentText)42;
                case 42:
                    return (CommentText)33;
                case 43:
                    return (CommentText)18;
                case 44:
                    return (CommentText)19;
                case 45:
                    return (CommentText)36;
                case 46:
                    return (CommentText)32;
                case 47:
                    return (CommentText)48;
            }
        }
        // Reached when the lookup fails. The switch covers every index 0 to 47 that the table can
        // hold, so a successful lookup always returns earlier.
        return (CommentText)3;
    }

    /// <summary>
    /// Maps each Cell5 value from 0 to 20 to its text and is the reverse of ParseKey for the
    /// non-empty texts. For example, (Cell5)1 gives "football", and ParseKey("football") looks up
    /// index 3 and returns (Cell5)1 again.
    /// </summary>
    internal static string FormatKeyText(Cell5 A_0)
    {
        switch (A_0)
        {
            case 0:
                return "wordgames";
            case (Cell5)1:
                return "football";
            case (Cell5)2:
                return "water boards";
            case (Cell5)3:
                return "everything";
            case (Cell5)4:
                return "a creepy monster";
            case (Cell5)5:
                return "neekus";
            case (Cell5)6:
                return "rock climbing";
            case (Cell5)7:
                return "Sonic";
            case (Cell5)8:
                return "monkey";
            case (Cell5)9:
                return "school";
            case (Cell5)10:
                return "baseball";
            case (Cell5)11:
                return "handwritten text";
            case (Cell5)12:
                return "";
            case (Cell5)13:
                return "tiger";
            case (Cell5)14:
                return "alligators and crocodiles";
            case (Cell5)15:
                return "library cards";
            case (Cell5)16:
                return "museums*";
            case (Cell5)17:
                return "";
            case (Cell5)18:
                return "";
            case (Cell5)19:
                return "";
            case (Cell5)20:
                return "";
        }
        // Any Cell5 value outside 0 to 20 has no text here, and callers receive null rather than
        // an exception.
        return null;
    }

    /// <summary>
    /// Maps text to a Cell5 value through FunctionTable.azqo. Unlike ParseErrorCode, it has no
    /// fallback value, so null or unmatched text ends in an exception.
    /// </summary>
    internal static Cell5 ParseKey(string A_0)
    {
        if (A_0 != null)
        {
            // Built once on first use and kept in a static field, like the table in
            // ParseErrorCode, so later calls skip construction.
            if (FunctionTable.azqo == null)
            {
                FunctionTable.azqo = new Dictionary<string, int>(21)
                {
                    { "wordgames", 0 },
                    { "monkey", 1 },
                    { "tiger", 2 },
                    { "football", 3 },
                    { "school", 4 },
                    { "alligators and crocodiles", 5 },
                    { "water boards", 6 },
                    { "library cards", 7 },
                    { "baseball", 8 },
                    { "museums*", 9 },
                    { "handwritten text", 10 },
                    { "everything", 11 },
                    { "a creepy monster", 12 },
                    { "neekus", 13 },
                    { "rock climbing", 14 },
                    { "Sonic", 15 },
                    { "", 16 },
                    { "", 17 },
                    { "", 18 },
                    { "", 19 },
                    { "", 20 }
                };
            }
            int result;
            // Matching is ordinal and case-sensitive, so mixed-case input only matches a key
            // stored with exactly the same casing.
            if (FunctionTable.azqo.TryGetValue(A_0, out result))
            {
                // The index order in the table differs from the Cell5 order. For example, the key
                // at index 1 returns (Cell5)8, and FormatKeyText((Cell5)8) gives back that same
                // key text.
                switch (result)
                {
                    case 0:
                        return 0;
                    case 1:
                        return (Cell5)8;
                    case 2:
                        return (Cell5)13;
                    case 3:
                        return (Cell5)1;
                    case 4:
                        return (Cell5)9;
                    case 5:
                        return (Cell5)14;
                    case 6:
                        return (Cell5)2;
                    case 7:
                        return (Cell5)15;
                    case 8:
                        return (Cell5)10;
                    case 9:
                        return (Cell5)16;
                    case 10:
                        return (Cell5)11;
                    case 11:
                        return (Cell5)3;
                    case 12:
                        return (Cell5)4;
                    case 13:
                        return (Cell5)5;
                    case 14:
                        return (Cell5)6;
                    case 15:
                        return (Cell5)7;
                    case 16:
                        return (Cell5)12;
                    case 17:
                        return (Cell5)17;
                    case 18:
                        return (Cell5)18;
                    case 19:
                        return (Cell5)19;
                    case 20:
                        return (Cell5)20;
                }
            }
        }
        // Null input, a failed lookup and any index outside the switch all end here with ErrorCode
        // 6. Callers that need a default must catch RecordException.
        throw new RecordException((ErrorCode)6, "football");
    }

    /// <summary>
    /// Every ValueKind3 value from 0 to 7 yields the result of the same RecordTableEnumerator.b
    /// call with identical arguments, so the text does not depend on which of these values is
    /// passed.
    /// </summary>
    internal static string FormatOperatorText(ValueKind3 A_0)
    {
        switch (A_0)
        {
            case 0:
                return RecordTableEnumerator.b("", 14);
            case (ValueKind3)1:
                return RecordTableEnumerator.b("", 14);
            case (ValueKind3)2:
                return RecordTableEnumerator.b("", 14);
            case (ValueKind3)3:
                return RecordTableEnumerator.b("", 14);
            case (ValueKind3)4:
                return RecordTableEnumerator.b("", 14);
            case (ValueKind3)5:
                return RecordTableEnumerator.b("", 14);
            case (ValueKind3)6:
                return RecordTableEnumerator.b("", 14);
            case (ValueKind3)7:
                return RecordTableEnumerator.b("", 14);
        }
        // Values outside 0 to 7 return null without calling RecordTableEnumerator.b.
        return null;
    }

    /// <summary>
    /// The comparison is exact and case-sensitive: "odd" gives 1 and "even" gives 2. Because string
    /// == accepts null, a null argument needs no separate check.
    /// </summary>
    internal static BorderStyle6 ParseFlag3(string A_0)
    {
        if (A_0 == "odd")
        {
            return (BorderStyle6)1;
        }
        if (A_0 == "even")
        {
            return (BorderStyle6)2;
        }
        // Every other string, including null and differently cased forms such as "Odd", maps to 0.
        return 0;
    }

    /// <summary>
    /// The inverse of ParseFlag3 for values 1 and 2.
    /// </summary>
    internal static string FormatFlagText(BorderStyle6 A_0)
    {
        switch (A_0)
        {
            case (BorderStyle6)1:
                return "odd";
            case (BorderStyle6)2:
                return "even";
        }
        // Value 0, the ParseFlag3 fallback, has no text and returns null, so formatting and then
        // parsing it still yields 0.
        return null;
    }
}
