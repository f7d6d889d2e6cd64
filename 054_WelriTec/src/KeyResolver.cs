/*
 * Maps an input string to one of sixteen result strings, with a fallback for anything else. On the
 * first non-null call it builds a lookup from sixteen strings to the indexes 0 to 15 and caches it
 * in LookupTables.KeyIndexMap. Every call then finds the input's index and picks the matching
 * string in the switch. Every lookup key and every result comes from WelriTec.BookmarkStart.b with
 * key 3.
 */
using System.Collections.Generic;

internal class KeyResolver
{
    internal static string ResolveKey(string value)
    {
        // The same key 3 is passed to every WelriTec.BookmarkStart.b call here, both for building
        // the table and for choosing the result.
        int key = 3;
        string text = value;
        if (text != null)
        {
            // The table is built only when the shared field is still null, so later calls reuse
            // the cached instance. A null input returns before this point and never builds it.
            if (LookupTables.KeyIndexMap == null)
            {
                // Dictionary.Add throws ArgumentException on a duplicate key, so the sixteen
                // strings from b must all differ or this first call fails.
                Dictionary<string, int> dictionary = new Dictionary<string, int>(16);
                dictionary.Add(WelriTec.BookmarkStart.b("", key), 0);
                dictionary.Add(WelriTec.BookmarkStart.b("", key), 1);
                dictionary.Add(WelriTec.BookmarkStart.b("", key), 2);
                dictionary.Add(WelriTec.BookmarkStart.b("", key), 3);
                dictionary.Add(WelriTec.BookmarkStart.b("", key), 4);
                dictionary.Add(WelriTec.BookmarkStart.b("", key), 5);
                dictionary.Add(WelriTec.BookmarkStart.b("", key), 6);
                dictionary.Add(WelriTec.BookmarkStart.b("", key), 7);
                dictionary.Add(WelriTec.BookmarkStart.b("", key), 8);
                dictionary.Add(WelriTec.BookmarkStart.b("", key), 9);
                dictionary.Add(WelriTec.BookmarkStart.b("", key), 10);
                dictionary.Add(WelriTec.BookmarkStart.b("", key), 11);
                dictionary.Add(WelriTec.BookmarkStart.b("", key), 12);
                dictionary.Add(WelriTec.BookmarkStart.b("", key), 13);
                dictionary.Add(WelriTec.BookmarkStart.b("", key), 14);
                dictionary.Add(WelriTec.BookmarkStart.b("", key), 15);
                LookupTables.KeyIndexMap = dictionary;
            }

            int index;
            // The lookup is ordinal and case-sensitive, since the dictionary is created without a
            // comparer. A string that is not one of the sixteen keys skips the switch.
            if (LookupTables.KeyIndexMap.TryGetValue(text, out index))
            {
                // Each index from 0 to 15 has its own case, so every table hit returns inside the
                // switch.
                switch (index)
                {
                    case 0:
                        return WelriTec.BookmarkStart.b("", key);
                    case 1:
                        return WelriTec.BookmarkStart.b("", key);
                    case 2:
                        return WelriTec.BookmarkStart.b("", key);
                    case 3:
                        return WelriTec.BookmarkStart.b("", key);
                    case 4:
                        return WelriTec.BookmarkStart.b("", key);
                    case 5:
                        return WelriTec.BookmarkStart.b("", key);
                    case 6:
                        return WelriTec.BookmarkStart.b("", key);
                    case 7:
                        return WelriTec.BookmarkStart.b("", key);
                    case 8:
                        return WelriTec.BookmarkStart.b("", key);
                    case 9:
                        return WelriTec.BookmarkStart.b("", key);
                    case 10:
                        return WelriTec.BookmarkStart.b("", key);
                    case 11:
                        return WelriTec.BookmarkStart.b("", key);
                    case 12:
                        return WelriTec.BookmarkStart.b("", key);
                    case 13:
                        return WelriTec.BookmarkStart.b("", key);
                    case 14:
                        return WelriTec.BookmarkStart.b("", key);
                    case 15:
                        return WelriTec.BookmarkStart.b("", key);
                }
            }
        }

        // Both a null input and an input missing from the table end here.
        return WelriTec.BookmarkStart.b("", key);
    }
}
