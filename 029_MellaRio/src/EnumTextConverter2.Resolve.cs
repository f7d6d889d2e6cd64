/*
 * Converts a text value into a FontFamilyKind by looking it up in a string-to-index dictionary,
 * then mapping that index to an enum member through a switch. The dictionary is built on the first
 * call that passes a non-null value and is kept in the shared static LookupTables.LookupTable178,
 * so later calls only do the lookup. Null input, text that is not a key, and index 18 all produce
 * FontFamilyKind.Kind46, which makes that member the fallback result.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class EnumTextConverter2 {
    /// <summary>
    /// Returns the enum member for value in two steps: the dictionary turns the text into a
    /// position from 0 to 61, and the switch turns that position into a member. For example, text
    /// stored under index 0 yields Kind27, and text stored under index 61 yields Kind60.
    /// </summary>
    internal static FontFamilyKind Resolve(string value) {
        // key holds the same reference as value, and index receives the position found by
        // TryGetValue.
        string key;
        int index;

        // Null is handled before the dictionary is touched, because Dictionary.TryGetValue throws
        // ArgumentNullException for a null key. As a result, a null value returns Kind46 without
        // building the table.
        if ((key = value) == null) {
            return FontFamilyKind.Kind46;
        }
        // The table is created lazily, only while the shared field is still null, so the build
        // cost is paid once and not on every call.
        if (LookupTables.LookupTable178 == null) {
            // Capacity 62 matches the 62 entries added below, so the dictionary does not need to
            // grow while it is filled. It uses the default string comparer, so lookups are ordinal
            // and case-sensitive.
            Dictionary<string, int> dictionary = new Dictionary<string, int>(62);
            // Each key comes from a RecordTableEnumerator.b call and is paired with the next index
            // in sequence. The switch below relies on the index, not on the order of the keys, so
            // a key must keep its index to keep its result.
            dictionary.Add(RecordTableEnumerator.b("", 1), 0);
            dictionary.Add(RecordTableEnumerator.b("", 1), 1);
            dictionary.Add(RecordTableEnumerator.b("", 1), 2);
            dictionary.Add(RecordTableEnumerator.b("", 1), 3);
            dictionary.Add(RecordTableEnumerator.b("", 1), 4);
            dictionary.Add(RecordTableEnumerator.b("", 1), 5);
            dictionary.Add(RecordTableEnumerator.b("", 1), 6);
            dictionary.Add(RecordTableEnumerator.b("", 1), 7);
            dictionary.Add(RecordTableEnumerator.b("", 1), 8);
            dictionary.Add(RecordTableEnumerator.b("", 1), 9);
            dictionary.Add(RecordTableEnumerator.b("", 1), 10);
            dictionary.Add(RecordTableEnumerator.b("", 1), 11);
            dictionary.Add(RecordTableEnumerator.b("", 1), 12);
            dictionary.Add(RecordTableEnumerator.b("", 1), 13);
            dictionary.Add(RecordTableEnumerator.b("", 1), 14);
            dictionary.Add(RecordTableEnumerator.b("", 1), 15);
            dictionary.Add(RecordTableEnumerator.b("", 1), 16);
            dictionary.Add(RecordTableEnumerator.b("", 1), 17);
            dictionary.Add(RecordTableEnumerator.b("", 1), 18);
            dictionary.Add(RecordTableEnumerator.b("", 1), 19);
            dictionary.Add(RecordTableEnumerator.b("", 1), 20);
            dictionary.Add(RecordTableEnumerator.b("", 1), 21);
            dictionary.Add(RecordTableEnumerator.b("", 1), 22);
            dictionary.Add(RecordTableEnumerator.b("", 1), 23);
            dictionary.Add(RecordTableEnumerator.b("", 1), 24);
            dictionary.Add(RecordTableEnumerator.b("", 1), 25);
            dictionary.Add(RecordTableEnumerator.b("", 1), 26);
            dictionary.Add(RecordTableEnumerator.b("", 1), 27);
            dictionary.Add(RecordTableEnumerator.b("", 1), 28);
            dictionary.Add(RecordTableEnumerator.b("", 1), 29);
            dictionary.Add(RecordTableEnumerator.b("", 1), 30);
            dictionary.Add(RecordTableEnumerator.b("", 1), 31);
            dictionary.Add(RecordTableEnumerator.b("", 1), 32);
            dictionary.Add(RecordTableEnumerator.b("", 1), 33);
            dictionary.Add(RecordTableEnumerator.b("", 1), 34);
            dictionary.Add(RecordTableEnumerator.b("", 1), 35);
            dictionary.Add(RecordTableEnumerator.b("", 1), 36);
            dictionary.Add(RecordTableEnumerator.b("", 1), 37);
            dictionary.Add(RecordTableEnumerator.b("", 1), 38);
            dictionary.Add(RecordTableEnumerator.b("", 1), 39);
            dictionary.Add(RecordTableEnumerator.b("", 1), 40);
            dictionary.Add(RecordTableEnumerator.b("", 1), 41);
            dictionary.Add(RecordTableEnumerator.b("", 1), 42);
            dictionary.Add(RecordTableEnumerator.b("", 1), 43);
            dictionary.Add(RecordTableEnumerator.b("", 1), 44);
            dictionary.Add(RecordTableEnumerator.b("", 1), 45);
            dictionary.Add(RecordTableEnumerator.b("", 1), 46);
            dictionary.Add(RecordTableEnumerator.b("", 1), 47);
            dictionary.Add(RecordTableEnumerator.b("", 1), 48);
            dictionary.Add(RecordTableEnumerator.b("", 1), 49);
            dictionary.Add(RecordTableEnumerator.b("", 1), 50);
            dictionary.Add(RecordTableEnumerator.b("", 1), 51);
            dictionary.Add(RecordTableEnumerator.b("", 1), 52);
            dictionary.Add(RecordTableEnumerator.b("", 1), 53);
            dictionary.Add(RecordTableEnumerator.b("", 1), 54);
            dictionary.Add(RecordTableEnumerator.b("", 1), 55);
            dictionary.Add(RecordTableEnumerator.b("", 1), 56);
            dictionary.Add(RecordTableEnumerator.b("", 1), 57);
            dictionary.Add(RecordTableEnumerator.b("", 1), 58);
            dictionary.Add(RecordTableEnumerator.b("", 1), 59);
            dictionary.Add(RecordTableEnumerator.b("", 1), 60);
            dictionary.Add(RecordTableEnumerator.b("", 1), 61);
            // The field is assigned only after every entry has been added, so later calls find the
            // finished table and skip the build step.
            LookupTables.LookupTable178 = dictionary;
        }
        // An exact key match sets index. A miss skips the switch and falls through to the final
        // return.
        if (LookupTables.LookupTable178.TryGetValue(key, out index)) {
            // The switch maps each index to a member in a fixed, non-sequential order, so the
            // index and the Kind number usually differ. Changing an entry here changes what the
            // matching text resolves to.
            switch (index) {
            // Indexes 0 to 17 resolve to members numbered 20 to 37, in groups of three; for
            // example, indexes 0, 1 and 2 give Kind27, Kind26 and Kind28.
            case 0:
                return FontFamilyKind.Kind27;
            case 1:
                return FontFamilyKind.Kind26;
            case 2:
                return FontFamilyKind.Kind28;
            case 3:
                return FontFamilyKind.Kind24;
            case 4:
                return FontFamilyKind.Kind23;
            case 5:
                return FontFamilyKind.Kind25;
            case 6:
                return FontFamilyKind.Kind21;
            case 7:
                return FontFamilyKind.Kind20;
            case 8:
                return FontFamilyKind.Kind22;
            case 9:
                return FontFamilyKind.Kind36;
            case 10:
                return FontFamilyKind.Kind35;
            case 11:
                return FontFamilyKind.Kind37;
            case 12:
                return FontFamilyKind.Kind33;
            case 13:
                return FontFamilyKind.Kind32;
            case 14:
                return FontFamilyKind.Kind34;
            case 15:
                return FontFamilyKind.Kind30;
            case 16:
                return FontFamilyKind.Kind29;
            case 17:
                return FontFamilyKind.Kind31;
            // Index 18 returns the same member as the null and not-found paths, so callers cannot
            // tell this key apart from unrecognized text by the result alone.
            case 18:
                return FontFamilyKind.Kind46;
            case 19:
                return FontFamilyKind.Kind19;
            // Indexes 19 to 38 resolve to members numbered 0 to 19; for example, index 22 gives
            // Kind0 and index 21 gives Kind1.
            case 20:
                return FontFamilyKind.Kind18;
            case 21:
                return FontFamilyKind.Kind1;
            case 22:
                return FontFamilyKind.Kind0;
            case 23:
                return FontFamilyKind.Kind3;
            case 24:
                return FontFamilyKind.Kind2;
            case 25:
                return FontFamilyKind.Kind17;
            case 26:
                return FontFamilyKind.Kind16;
            case 27:
                return FontFamilyKind.Kind4;
            case 28:
                return FontFamilyKind.Kind5;
            case 29:
                return FontFamilyKind.Kind6;
            case 30:
                return FontFamilyKind.Kind7;
            case 31:
                return FontFamilyKind.Kind8;
            case 32:
                return FontFamilyKind.Kind9;
            case 33:
                return FontFamilyKind.Kind11;
            case 34:
                return FontFamilyKind.Kind12;
            case 35:
                return FontFamilyKind.Kind10;
            case 36:
                return FontFamilyKind.Kind14;
            case 37:
                return FontFamilyKind.Kind15;
            case 38:
                return FontFamilyKind.Kind13;
            // Indexes 39 to 46 resolve to members numbered 38 to 45; for example, index 45 gives
            // Kind38.
            case 39:
                return FontFamilyKind.Kind44;
            case 40:
                return FontFamilyKind.Kind43;
            case 41:
                return FontFamilyKind.Kind45;
            case 42:
                return FontFamilyKind.Kind41;
            case 43:
                return FontFamilyKind.Kind42;
            case 44:
                return FontFamilyKind.Kind39;
            case 45:
                return FontFamilyKind.Kind38;
            case 46:
                return FontFamilyKind.Kind40;
            // From index 47 onward the results are members numbered 47 and above; for example,
            // index 47 gives Kind53 and index 50 gives Kind47.
            case 47:
                return FontFamilyKind.Kind53;
            case 48:
                return FontFamilyKind.Kind58;
            case 49:
                return FontFamilyKind.Kind61;
            case 50:
                return FontFamilyKind.Kind47;
            case 51:
                return FontFamilyKind.Kind50;
            case 52:
                return FontFamilyKind.Kind48;
            case 53:
                return FontFamilyKind.Kind49;
            case 54:
                return FontFamilyKind.Kind51;
            case 55:
                return FontFamilyKind.Kind52;
            case 56:
                return FontFamilyKind.Kind56;
            case 57:
                return FontFamilyKind.Kind57;
            case 58:
                return FontFamilyKind.Kind54;
            case 59:
                return FontFamilyKind.Kind55;
            case 60:
                return FontFamilyKind.Kind59;
            case 61:
                return FontFamilyKind.Kind60;
            }
        }
        // Reached when the text is not a key. An index outside 0 to 61 cannot come back from the
        // lookup, because only those indexes are stored, so Kind46 here is the not-found default.
        return FontFamilyKind.Kind46;
    }
}
