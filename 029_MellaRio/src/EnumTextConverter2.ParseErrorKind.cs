/*
 * Converts between text and enum values: it parses text into ColorPalette6, BorderKind and
 * LockMode, and formats BorderKind, ValueKind3 and LockMode back into text. ParseErrorKind and
 * ParseValueKind2 build a string-to-index Dictionary on their first call and store it in a static
 * field on LookupTables, so later calls reuse it; a switch then turns the looked-up index into an
 * enum member. Every text these methods compare against or return comes from
 * RecordTableEnumerator.b, called with a fixed key chosen per method. Unknown input is handled
 * differently per method: ParseErrorKind and ParseResultState fall back to a default member,
 * ParseValueKind2 throws, and the format methods return null.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class EnumTextConverter2
{
    #region parse methods

    /// <summary>
    /// Never throws for unknown text; null, an unlisted string and the table entry at index 22 all
    /// yield ColorPalette6.Color3, so a Color3 result cannot tell a miss apart from a real match.
    /// </summary>
    internal static ColorPalette6 ParseErrorKind(string text)
    {
        // Every RecordTableEnumerator.b call in this method receives this same key; each other
        // method passes its own fixed value.
        int key = 14;
        int index;

        // Null is handled before the lookup because Dictionary.TryGetValue throws
        // ArgumentNullException for a null key.
        if (text == null)
        {
            return ColorPalette6.Color3;
        }

        // The table is built only once; after LookupTables.LookupTable164 is set, this block is
        // skipped and later calls go straight to the lookup.
        if (LookupTables.LookupTable164 == null)
        {
            // The capacity of 48 equals the number of entries added below, so filling the table
            // never triggers a resize; each added text must be distinct, because Dictionary.Add
            // throws ArgumentException on a repeated key.
            Dictionary<string, int> table = new Dictionary<string, int>(48);
            table.Add(RecordTableEnumerator.b("", key), 0);
            table.Add(RecordTableEnumerator.b("", key), 1);
            table.Add(RecordTableEnumerator.b("", key), 2);
            table.Add(RecordTableEnumerator.b("", key), 3);
            table.Add(RecordTableEnumerator.b("", key), 4);
            table.Add(RecordTableEnumerator.b("", key), 5);
            table.Add(RecordTableEnumerator.b("", key), 6);
            table.Add(RecordTableEnumerator.b("", key), 7);
            table.Add(RecordTableEnumerator.b("", key), 8);
            table.Add(RecordTableEnumerator.b("", key), 9);
            table.Add(RecordTableEnumerator.b("", key), 10);
            table.Add(RecordTableEnumerator.b("", key), 11);
            table.Add(RecordTableEnumerator.b("", key), 12);
            table.Add(RecordTableEnumerator.b("", key), 13);
            table.Add(RecordTableEnumerator.b("", key), 14);
            table.Add(RecordTableEnumerator.b("", key), 15);
            table.Add(RecordTableEnumerator.b("", key), 16);
            table.Add(RecordTableEnumerator.b("", key), 17);
            table.Add(RecordTableEnumerator.b("", key), 18);
            table.Add(RecordTableEnumerator.b("", key), 19);
            table.Add(RecordTableEnumerator.b("", key), 20);
            table.Add(RecordTableEnumerator.b("", key), 21);
            table.Add(RecordTableEnumerator.b("", key), 22);
            table.Add(RecordTableEnumerator.b("", key), 23);
            table.Add(RecordTableEnumerator.b("", key), 24);
            table.Add(RecordTableEnumerator.b("", key), 25);
            table.Add(RecordTableEnumerator.b("", key), 26);
            table.Add(RecordTableEnumerator.b("", key), 27);
            table.Add(RecordTableEnumerator.b("", key), 28);
            table.Add(RecordTableEnumerator.b("", key), 29);
            table.Add(RecordTableEnumerator.b("", key), 30);
            table.Add(RecordTableEnumerator.b("", key), 31);
            table.Add(RecordTableEnumerator.b("", key), 32);
            table.Add(RecordTableEnumerator.b("", key), 33);
            table.Add(RecordTableEnumerator.b("", key), 34);
            table.Add(RecordTableEnumerator.b("", key), 35);
            table.Add(RecordTableEnumerator.b("", key), 36);
            table.Add(RecordTableEnumerator.b("", key), 37);
            table.Add(RecordTableEnumerator.b("", key), 38);
            table.Add(RecordTableEnumerator.b("", key), 39);
            table.Add(RecordTableEnumerator.b("", key), 40);
            table.Add(RecordTableEnumerator.b("", key), 41);
            table.Add(RecordTableEnumerator.b("", key), 42);
            table.Add(RecordTableEnumerator.b("", key), 43);
            table.Add(RecordTableEnumerator.b("", key), 44);
            table.Add(RecordTableEnumerator.b("", key), 45);
            table.Add(RecordTableEnumerator.b("", key), 46);
            table.Add(RecordTableEnumerator.b("", key), 47);
            // The table is stored only after all 48 entries are added, so other code never sees a
            // partly filled table through this field.
            LookupTables.LookupTable164 = table;
        }

        // Uses the default string comparer, so matching is exact and case-sensitive, and text with
        // extra spaces or different casing misses and falls back to Color3.
        if (!LookupTables.LookupTable164.TryGetValue(text, out index))
        {
            return ColorPalette6.Color3;
        }

        // The index only fixes a position in this switch, and the enum members are not in index
        // order; for example, text stored under index 5 returns Color38 and text under index 22
        // returns Color3.
        switch (index)
        {
            case 0: return ColorPalette6.Color26;
            case 1: return ColorPalette6.Color29;
            case 2: return ColorPalette6.Color27;
            case 3: return ColorPalette6.Color28;
            case 4: return ColorPalette6.Color34;
            case 5: return ColorPalette6.Color38;
            case 6: return ColorPalette6.Color16;
            case 7: return ColorPalette6.Color25;
            case 8: return ColorPalette6.Color17;
            case 9: return ColorPalette6.Color24;
            case 10: return ColorPalette6.Color40;
            case 11: return ColorPalette6.Color39;
            case 12: return ColorPalette6.Color35;
            case 13: return ColorPalette6.Color47;
            case 14: return ColorPalette6.Color31;
            case 15: return ColorPalette6.Color45;
            case 16: return ColorPalette6.Color14;
            case 17: return ColorPalette6.Color21;
            case 18: return ColorPalette6.Color15;
            case 19: return ColorPalette6.Color20;
            case 20: return ColorPalette6.Color23;
            case 21: return ColorPalette6.Color22;
            case 22: return ColorPalette6.Color3;
            case 23: return ColorPalette6.Color4;
            case 24: return ColorPalette6.Color13;
            case 25: return ColorPalette6.Color5;
            case 26: return ColorPalette6.Color6;
            case 27: return ColorPalette6.Color2;
            case 28: return ColorPalette6.Color7;
            case 29: return ColorPalette6.Color8;
            case 30: return ColorPalette6.Color9;
            case 31: return ColorPalette6.Color10;
            case 32: return ColorPalette6.Color11;
            case 33: return ColorPalette6.Color12;
            case 34: return ColorPalette6.Color37;
            case 35: return ColorPalette6.Color41;
            case 36: return ColorPalette6.Color46;
            case 37: return ColorPalette6.Color30;
            case 38: return ColorPalette6.Color44;
            case 39: return ColorPalette6.Color49;
            case 40: return ColorPalette6.Color43;
            case 41: return ColorPalette6.Color42;
            case 42: return ColorPalette6.Color33;
            case 43: return ColorPalette6.Color18;
            case 44: return ColorPalette6.Color19;
            case 45: return ColorPalette6.Color36;
            case 46: return ColorPalette6.Color32;
            case 47: return ColorPalette6.Color48;
        }

        // Reached only if an index outside 0 to 47 were stored in the table; every index added
        // above has a case.
        return ColorPalette6.Color3;
    }

    /// <summary>
    /// Unlike ParseErrorKind, this parser has no fallback member: null or unlisted text ends in a
    /// CriteriaException instead of a default value.
    /// </summary>
    internal static BorderKind ParseValueKind2(string text)
    {
        // Shared by the table entries and by the exception message below.
        int key = 18;
        int index;

        // A null text skips both the table build and the lookup and goes straight to the throw at
        // the end.
        if (text != null)
        {
            // Built and cached the same way as LookupTable164, but with 21 entries whose indices 0
            // to 20 match the switch cases below.
            if (LookupTables.LookupTable165 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(21);
                table.Add(RecordTableEnumerator.b("", key), 0);
                table.Add(RecordTableEnumerator.b("", key), 1);
                table.Add(RecordTableEnumerator.b("", key), 2);
                table.Add(RecordTableEnumerator.b("", key), 3);
                table.Add(RecordTableEnumerator.b("", key), 4);
                table.Add(RecordTableEnumerator.b("", key), 5);
                table.Add(RecordTableEnumerator.b("", key), 6);
                table.Add(RecordTableEnumerator.b("", key), 7);
                table.Add(RecordTableEnumerator.b("", key), 8);
                table.Add(RecordTableEnumerator.b("", key), 9);
                table.Add(RecordTableEnumerator.b("", key), 10);
                table.Add(RecordTableEnumerator.b("", key), 11);
                table.Add(RecordTableEnumerator.b("", key), 12);
                table.Add(RecordTableEnumerator.b("", key), 13);
                table.Add(RecordTableEnumerator.b("", key), 14);
                table.Add(RecordTableEnumerator.b("", key), 15);
                table.Add(RecordTableEnumerator.b("", key), 16);
                table.Add(RecordTableEnumerator.b("", key), 17);
                table.Add(RecordTableEnumerator.b("", key), 18);
                table.Add(RecordTableEnumerator.b("", key), 19);
                table.Add(RecordTableEnumerator.b("", key), 20);
                LookupTables.LookupTable165 = table;
            }

            // A failed lookup leaves the switch unentered and falls through to the throw; a hit
            // maps its index through the switch, for example index 7 returns Border15.
            if (LookupTables.LookupTable165.TryGetValue(text, out index))
            {
                switch (index)
                {
                    case 0: return BorderKind.Border0;
                    case 1: return BorderKind.Border8;
                    case 2: return BorderKind.Border13;
                    case 3: return BorderKind.Border1;
                    case 4: return BorderKind.Border9;
                    case 5: return BorderKind.Border14;
                    case 6: return BorderKind.Border2;
                    case 7: return BorderKind.Border15;
                    case 8: return BorderKind.Border10;
                    case 9: return BorderKind.Border16;
                    case 10: return BorderKind.Border11;
                    case 11: return BorderKind.Border3;
                    case 12: return BorderKind.Border4;
                    case 13: return BorderKind.Border5;
                    case 14: return BorderKind.Border6;
                    case 15: return BorderKind.Border7;
                    case 16: return BorderKind.Border12;
                    case 17: return BorderKind.Border17;
                    case 18: return BorderKind.Border18;
                    case 19: return BorderKind.Border19;
                    case 20: return BorderKind.Border20;
                }
            }
        }

        // Reached for null text, unlisted text, or an index with no case; the exception carries
        // StatusCode.Code6 and a message taken from RecordTableEnumerator.b with this method's
        // key.
        throw new CriteriaException(StatusCode.Code6, RecordTableEnumerator.b("", key));
    }

    /// <summary>
    /// Compares the text directly against two candidates instead of using a cached table, so the
    /// candidate texts are fetched again on every call.
    /// </summary>
    internal static LockMode ParseResultState(string text)
    {
        // Used for both candidate texts compared below.
        int key = 11;

        // Null maps to Mode0, the same member as unrecognised text, so callers cannot tell the two
        // cases apart.
        if (text == null)
        {
            return LockMode.Mode0;
        }
        // String == compares values ordinally, so only an exact match with the first candidate
        // returns Mode1; the second candidate is checked only if this one fails.
        if (text == RecordTableEnumerator.b("", key))
        {
            return LockMode.Mode1;
        }
        if (text == RecordTableEnumerator.b("", key))
        {
            return LockMode.Mode2;
        }
        // Any text matching neither candidate falls back to Mode0 rather than throwing.
        return LockMode.Mode0;
    }

    #endregion

    #region format methods

    /// <summary>
    /// Returns text from RecordTableEnumerator.b with key 10 for each of the 21 BorderKind members
    /// Border0 to Border20; other values get null.
    /// </summary>
    internal static string FormatValueKind(BorderKind kind)
    {
        // Differs from the key 18 that ParseValueKind2 uses for the same enum, so each direction
        // fetches its texts with its own key.
        int key = 10;

        switch (kind)
        {
            case BorderKind.Border0:
                return RecordTableEnumerator.b("", key);
            case BorderKind.Border1:
                return RecordTableEnumerator.b("", key);
            case BorderKind.Border2:
                return RecordTableEnumerator.b("", key);
            case BorderKind.Border3:
                return RecordTableEnumerator.b("", key);
            case BorderKind.Border4:
                return RecordTableEnumerator.b("", key);
            case BorderKind.Border5:
                return RecordTableEnumerator.b("", key);
            case BorderKind.Border6:
                return RecordTableEnumerator.b("", key);
            case BorderKind.Border7:
                return RecordTableEnumerator.b("", key);
            case BorderKind.Border8:
                return RecordTableEnumerator.b("", key);
            case BorderKind.Border9:
                return RecordTableEnumerator.b("", key);
            case BorderKind.Border10:
                return RecordTableEnumerator.b("", key);
            case BorderKind.Border11:
                return RecordTableEnumerator.b("", key);
            case BorderKind.Border12:
                return RecordTableEnumerator.b("", key);
            case BorderKind.Border13:
                return RecordTableEnumerator.b("", key);
            case BorderKind.Border14:
                return RecordTableEnumerator.b("", key);
            case BorderKind.Border15:
                return RecordTableEnumerator.b("", key);
            case BorderKind.Border16:
                return RecordTableEnumerator.b("", key);
            case BorderKind.Border17:
                return RecordTableEnumerator.b("", key);
            case BorderKind.Border18:
                return RecordTableEnumerator.b("", key);
            case BorderKind.Border19:
                return RecordTableEnumerator.b("", key);
            case BorderKind.Border20:
                return RecordTableEnumerator.b("", key);
        }

        // Reached for any BorderKind value without a case, such as an integer cast to BorderKind
        // that matches no listed member.
        return null;
    }

    /// <summary>
    /// Maps the eight ValueKind3 members Kind0 to Kind7 to text fetched with key 13; any other
    /// value gets null.
    /// </summary>
    internal static string FormatOrientation(ValueKind3 kind)
    {
        int key = 13;

        switch (kind)
        {
            case ValueKind3.Kind0:
                return RecordTableEnumerator.b("", key);
            case ValueKind3.Kind1:
                return RecordTableEnumerator.b("", key);
            case ValueKind3.Kind2:
                return RecordTableEnumerator.b("", key);
            case ValueKind3.Kind3:
                return RecordTableEnumerator.b("", key);
            case ValueKind3.Kind4:
                return RecordTableEnumerator.b("", key);
            case ValueKind3.Kind5:
                return RecordTableEnumerator.b("", key);
            case ValueKind3.Kind6:
                return RecordTableEnumerator.b("", key);
            case ValueKind3.Kind7:
                return RecordTableEnumerator.b("", key);
        }

        // Callers must handle null here, because an unlisted ValueKind3 value produces no text and
        // no exception.
        return null;
    }

    /// <summary>
    /// Only Mode1 and Mode2 have text; Mode0 has no case, which matches ParseResultState, where
    /// null text parses to Mode0.
    /// </summary>
    internal static string FormatResultState(LockMode mode)
    {
        int key = 7;

        // For example, FormatResultState(Mode0) returns null, and ParseResultState(null) returns
        // Mode0 again.
        switch (mode)
        {
            case LockMode.Mode1:
                return RecordTableEnumerator.b("", key);
            case LockMode.Mode2:
                return RecordTableEnumerator.b("", key);
        }

        // Returned for Mode0 and for any other unlisted LockMode value.
        return null;
    }

    #endregion
}
