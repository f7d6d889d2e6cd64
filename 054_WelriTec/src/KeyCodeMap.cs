/*
 * Turns a name into one of a fixed set of strings, each produced by ClipboardData.b with key 13.
 * On first use it builds a 16-entry table from name to index and caches it in the static
 * AlignmentLookup.wbq, so later calls reuse that table. The index found for the name then picks
 * the returned string through a switch, while a null name and a name missing from the table each
 * get their own fallback string.
 */
using System.Collections.Generic;

internal class KeyCodeMap
{
    internal static string LookupCode(string name)
    {
        // TryGetValue fills this, and the method returns early when that call fails, so the
        // default 0 is never read as a real index.
        int index = default(int);
        int cipherKey = 13;
        // Null is handled before the table lookup because Dictionary.TryGetValue throws
        // ArgumentNullException for a null key.
        if (name == null)
        {
            return Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey);
        }
        // The table is built only while AlignmentLookup.wbq is null; since that field is static,
        // the first caller's table serves every later call, and it is published only after all 16
        // entries are in place.
        if (AlignmentLookup.wbq == null)
        {
            // The capacity of 16 matches the 16 Add calls, so no resize happens; Add throws
            // ArgumentException on a repeated key, so every decoded key here must be distinct.
            Dictionary<string, int> dictionary = new Dictionary<string, int>(0x10);
            dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey), 0);
            dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey), 1);
            dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey), 2);
            dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey), 3);
            dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey), 4);
            dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey), 5);
            dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey), 6);
            dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey), 7);
            dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey), 8);
            dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey), 9);
            dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey), 10);
            dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey), 11);
            dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey), 12);
            dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey), 13);
            dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey), 14);
            dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey), 15);
            AlignmentLookup.wbq = dictionary;
        }
        // The default string comparer is ordinal and case-sensitive, so a name differing from a
        // key only in letter case also falls back here.
        if (!AlignmentLookup.wbq.TryGetValue(name, out index))
        {
            return Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey);
        }
        // Each index from 0 to 15 has its own case, so the name added with value 3, for example,
        // returns the string decoded in case 3.
        switch (index)
        {
            case 0:
                return Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey);

            case 1:
                return Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey);

            case 2:
                return Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey);

            case 3:
                return Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey);

            case 4:
                return Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey);

            case 5:
                return Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey);

            case 6:
                return Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey);

            case 7:
                return Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey);

            case 8:
                return Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey);

            case 9:
                return Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey);

            case 10:
                return Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey);

            case 11:
                return Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey);

            case 12:
                return Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey);

            case 13:
                return Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey);

            case 14:
                return Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey);

            case 15:
                return Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey);
        }
        // Reached only when the cached table yields a value outside 0 to 15, which the table built
        // above never contains.
        return Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey);
    }
}
