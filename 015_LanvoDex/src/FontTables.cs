/*
 * Holds font table header values and lazily builds three lookup tables: a name-to-code map, a
 * code-to-name map, and a kerning table derived from the names. The two maps are filled with fixed
 * entries only when Version is 3 and IsLoaded is true at a moment the map is read while still
 * empty. KerningTable is built from NameToCodeMap on first access and then cached, so Version and
 * IsLoaded must be set before anything reads it. GetKerningPair and GetActionName look up these
 * tables and return defaults when a key is missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.Actions;

struct FontTables
{
    public float Version, Revision;
    public short Ascender, Descender;
    public uint Checksum, Offset, Length, Flags, Reserved;
    private Hashtable nameToCode, codeToName, kerningTable;
    private bool isLoaded;
    public bool IsLoaded { get { return isLoaded; } set { isLoaded = value; } }
    public Hashtable NameToCodeMap
    {
        get
        {
            // Created on demand, so a default struct still returns a usable empty map instead of
            // null.
            if (nameToCode == null) nameToCode = new Hashtable();
            // The Count check makes the fill happen once. A read before IsLoaded is set returns
            // the map empty, and a later read fills it once the conditions hold.
            if (Version == 3f && IsLoaded && nameToCode.Count <= 0)
            {
                // Keys come from PdfNamedAction.b calls and values are fixed codes.
                // BuildKerningTable later reads these keys as strings and splits them on '.'.
                nameToCode.Add(PdfNamedAction.b("", 8), 360);
                nameToCode.Add(PdfNamedAction.b("", 8), 359);
                nameToCode.Add(PdfNamedAction.b("", 8), 358);
                nameToCode.Add(PdfNamedAction.b("", 8), 357);
                nameToCode.Add(PdfNamedAction.b("", 8), 356);
                nameToCode.Add(PdfNamedAction.b("", 8), 355);
                nameToCode.Add(PdfNamedAction.b("", 8), 354);
                nameToCode.Add(PdfNamedAction.b("", 8), 353);
                nameToCode.Add(PdfNamedAction.b("", 8), 352);
                nameToCode.Add(PdfNamedAction.b("", 8), 351);
                nameToCode.Add(PdfNamedAction.b("", 8), 350);
                nameToCode.Add(PdfNamedAction.b("", 8), 349);
                nameToCode.Add(PdfNamedAction.b("", 8), 348);
                nameToCode.Add(PdfNamedAction.b("", 8), 347);
                nameToCode.Add(PdfNamedAction.b("", 8), 346);
                nameToCode.Add(PdfNamedAction.b("", 8), 345);
                nameToCode.Add(PdfNamedAction.b("", 8), 344);
                nameToCode.Add(PdfNamedAction.b("", 8), 206);
                nameToCode.Add(PdfNamedAction.b("", 8), 114);
                nameToCode.Add(PdfNamedAction.b("", 8), 113);
                nameToCode.Add(PdfNamedAction.b("", 8), 112);
                nameToCode.Add(PdfNamedAction.b("", 8), 111);
                nameToCode.Add(PdfNamedAction.b("", 8), 110);
                nameToCode.Add(PdfNamedAction.b("", 8), 200);
                nameToCode.Add(PdfNamedAction.b("", 8), 28);
                nameToCode.Add(PdfNamedAction.b("", 8), 27);
                nameToCode.Add(PdfNamedAction.b("", 8), 26);
                nameToCode.Add(PdfNamedAction.b("", 8), 25);
                nameToCode.Add(PdfNamedAction.b("", 8), 24);
                nameToCode.Add(PdfNamedAction.b("", 8), 23);
                nameToCode.Add(PdfNamedAction.b("", 8), 22);
                nameToCode.Add(PdfNamedAction.b("", 8), 21);
                nameToCode.Add(PdfNamedAction.b("", 8), 20);
                nameToCode.Add(PdfNamedAction.b("", 8), 19);
            }
            return nameToCode;
        }
    }
    public Hashtable CodeToNameMap
    {
        get
        {
            if (codeToName == null) codeToName = new Hashtable();
            // Follows the same once-only fill rule as NameToCodeMap but is filled on its own. Each
            // of its 17 codes also appears as a value in NameToCodeMap.
            if (Version == 3f && IsLoaded && codeToName.Count <= 0)
            {
                codeToName.Add(206, PdfNamedAction.b("", 12));
                codeToName.Add(114, PdfNamedAction.b("", 12));
                codeToName.Add(113, PdfNamedAction.b("", 12));
                codeToName.Add(112, PdfNamedAction.b("", 12));
                codeToName.Add(111, PdfNamedAction.b("", 12));
                codeToName.Add(110, PdfNamedAction.b("", 12));
                codeToName.Add(200, PdfNamedAction.b("", 12));
                codeToName.Add(28, PdfNamedAction.b("", 12));
                codeToName.Add(27, PdfNamedAction.b("", 12));
                codeToName.Add(26, PdfNamedAction.b("", 12));
                codeToName.Add(25, PdfNamedAction.b("", 12));
                codeToName.Add(24, PdfNamedAction.b("", 12));
                codeToName.Add(23, PdfNamedAction.b("", 12));
                codeToName.Add(22, PdfNamedAction.b("", 12));
                codeToName.Add(21, PdfNamedAction.b("", 12));
                codeToName.Add(20, PdfNamedAction.b("", 12));
                codeToName.Add(19, PdfNamedAction.b("", 12));
            }
            return codeToName;
        }
    }
    public Hashtable KerningTable
    {
        get
        {
            // Built only once: a table built while NameToCodeMap was still empty stays cached as
            // an empty table and is never rebuilt.
            if (kerningTable == null)
                kerningTable = BuildKerningTable();
            return kerningTable;
        }
    }
    /// <summary>
    /// Sorts the map's names, compares each adjacent pair by the part before the first '.', and
    /// records one KerningPair for the first neighbouring pair that shares that prefix.
    /// </summary>
    private Hashtable BuildKerningTable()
    {
        String[] array = new String[NameToCodeMap.Keys.Count];
        NameToCodeMap.Keys.CopyTo(array, 0);
        // Sorting places names with a common prefix next to each other, for example "x" before
        // "x.a", so only neighbours need comparing.
        Array.Sort(array);
        Hashtable hashtable = new Hashtable();
        int i = 0;
        // Stopping at Length - 1 keeps array[i + 1] in range. With zero or one name the loop never
        // runs, and the table is empty.
        int num = array.Length - 1;
        while (i < num)
        {
            String text = array[i];
            String text2 = array[i + 1];
            String[] array2 = text.Split(new Char[]
            {
                '.'
            });
            String[] array3 = text2.Split(new Char[]
            {
                '.'
            });
            // The ContainsKey check keeps only the first matching pair for each prefix and skips
            // later pairs with the same prefix.
            if (array2.Length > 0 && array3.Length > 0 && array2[0] == array3[0] && !hashtable.ContainsKey(array2[0]))
            {
                KerningPair pair = default(KerningPair);
                pair.Name = array2[0];
                // When the earlier name has a suffix, the codes are stored swapped: for "x.a" then
                // "x.b", Second gets the code of "x.a" and First the code of "x.b". For "x" then
                // "x.a", First gets the code of "x".
                if (array2.Length > 1)
                {
                    pair.Second = (Int32)NameToCodeMap[text];
                    pair.First = (Int32)NameToCodeMap[text2];
                }
                else
                {
                    pair.First = (Int32)NameToCodeMap[text];
                    pair.Second = (Int32)NameToCodeMap[text2];
                }
                hashtable.Add(array2[0], pair);
            }
            i++;
        }
        array = null;
        return hashtable;
    }
    /// <summary>
    /// On a miss this returns the default pair: Name is null, so HasName is false, and both codes
    /// are 0.
    /// </summary>
    public KerningPair GetKerningPair(String name)
    {
        if (KerningTable != null)
        {
            if (KerningTable.ContainsKey(name))
            {
                KerningPair result = (KerningPair)KerningTable[name];
                return result;
            }
        }
        return default(KerningPair);
    }
    /// <summary>
    /// Returns String.Empty rather than null for an unknown code, including when the map was never
    /// filled.
    /// </summary>
    public String GetActionName(int code)
    {
        if (CodeToNameMap != null)
        {
            if (CodeToNameMap.ContainsKey(code))
                return (String)CodeToNameMap[code];
        }
        return String.Empty;
    }
}
