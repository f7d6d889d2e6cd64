/*
 * Defines a table that maps string keys to integer codes and integer codes back to strings, plus
 * NameEntry, which pairs a name with two of those codes. KeyCodes and KeyNames are filled lazily,
 * but only when Version is exactly 3 and SetInitialized(true) has been called; otherwise they stay
 * empty. NameTable is built once from the sorted keys of KeyCodes and then cached. Reading it
 * before initialization therefore caches an empty table. GetEntry and GetName return a default
 * entry or an empty string for keys they don't know.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

/// <summary>
/// Result of a NameTable lookup. A default value has a null Name, so HasName is false, and that is
/// how GetEntry reports a miss.
/// </summary>
internal struct NameEntry
{
    public string Name;

    public int StartNumber;

    public int ObjectNumber;

    public bool HasName
    {
        get
        {
            return !string.IsNullOrEmpty(Name);
        }
    }
}
internal struct NamedActionTable
{
    public float Version;

    public float Height;

    public short Rotation;

    public short Padding;

    public uint Left;

    public uint Top;

    public uint Right;

    public uint Bottom;

    public uint Flags;

    private Hashtable keyCodes;

    private Hashtable keyNames;

    private Hashtable nameTable;

    /// <summary>
    /// Gates the lazy filling of KeyCodes and KeyNames; it changes only through SetInitialized.
    /// </summary>
    private bool initialized;

    public bool IsInitialized
    {
        get
        {
            return initialized;
        }
    }

    /// <summary>
    /// Call this with true before the first read of NameTable. KeyCodes and KeyNames retry their
    /// fill on every read while empty, but NameTable keeps whatever it built first.
    /// </summary>
    public void SetInitialized(bool value)
    {
        initialized = value;
    }

    public Hashtable KeyCodes
    {
        get
        {
            // This value is passed unchanged to every PdfNamedAction.b call in this getter;
            // KeyNames passes 16 instead.
            int count = 15;
            if (keyCodes == null)
            {
                keyCodes = new Hashtable();
            }
            // The fill runs only while the table is empty, so repeated reads add no duplicates
            // that would make Hashtable.Add throw. Version is compared with exact float equality,
            // so 3.0 matches and 3.1 does not.
            if (Version == 3f && IsInitialized && keyCodes.Count <= 0)
            {
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(165866), count), 360);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(165932), count), 359);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(165846), count), 358);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(165902), count), 357);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(165790), count), 356);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(165694), count), 355);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(165730), count), 354);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(165752), count), 353);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(165854), count), 352);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(165814), count), 351);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(165864), count), 350);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(165894), count), 349);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(165918), count), 348);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(165938), count), 347);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(165822), count), 346);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(165782), count), 345);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(165812), count), 344);
                // The integers from here down (206, 110 to 114, 200, and 19 to 28) are also keys
                // in KeyNames. Codes 344 to 360 have no KeyNames entry, so GetName returns an
                // empty string for them.
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(129510), count), 206);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(161112), count), 114);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(161170), count), 113);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(161218), count), 112);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(161250), count), 111);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(161290), count), 110);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(161351), count), 200);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(161396), count), 28);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(161454), count), 27);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(161478), count), 26);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(161532), count), 25);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(161570), count), 24);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(161604), count), 23);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(161646), count), 22);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(161680), count), 21);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(161716), count), 20);
                keyCodes.Add(PdfNamedAction.b(spr2938.afsg(161748), count), 19);
            }
            return keyCodes;
        }
    }

    public Hashtable KeyNames
    {
        get
        {
            int count = 16;
            if (keyNames == null)
            {
                keyNames = new Hashtable();
            }
            // Uses the same gate and empty-table check as KeyCodes. Keys are boxed ints, which
            // match the boxed int that GetName looks up.
            if (Version == 3f && IsInitialized && keyNames.Count <= 0)
            {
                keyNames.Add(206, PdfNamedAction.b(spr2938.afsg(128602), count));
                keyNames.Add(114, PdfNamedAction.b(spr2938.afsg(128756), count));
                keyNames.Add(113, PdfNamedAction.b(spr2938.afsg(128770), count));
                keyNames.Add(112, PdfNamedAction.b(spr2938.afsg(128800), count));
                keyNames.Add(111, PdfNamedAction.b(spr2938.afsg(128836), count));
                keyNames.Add(110, PdfNamedAction.b(spr2938.afsg(128870), count));
                keyNames.Add(200, PdfNamedAction.b(spr2938.afsg(128896), count));
                keyNames.Add(28, PdfNamedAction.b(spr2938.afsg(128924), count));
                keyNames.Add(27, PdfNamedAction.b(spr2938.afsg(128940), count));
                keyNames.Add(26, PdfNamedAction.b(spr2938.afsg(128968), count));
                keyNames.Add(25, PdfNamedAction.b(spr2938.afsg(128998), count));
                keyNames.Add(24, PdfNamedAction.b(spr2938.afsg(129028), count));
                keyNames.Add(23, PdfNamedAction.b(spr2938.afsg(129050), count));
                keyNames.Add(22, PdfNamedAction.b(spr2938.afsg(129076), count));
                keyNames.Add(21, PdfNamedAction.b(spr2938.afsg(129098), count));
                keyNames.Add(20, PdfNamedAction.b(spr2938.afsg(129124), count));
                keyNames.Add(19, PdfNamedAction.b(spr2938.afsg(129148), count));
            }
            return keyNames;
        }
    }

    public Hashtable NameTable
    {
        get
        {
            if (nameTable == null)
            {
                nameTable = BuildNameTable();
            }
            return nameTable;
        }
    }

    private Hashtable BuildNameTable()
    {
        // Works on a sorted copy of the KeyCodes keys, so keys that share the text before their
        // first '.' end up next to each other. Array.Sort on strings uses the current culture's
        // comparison.
        string[] array = new string[KeyCodes.Keys.Count];
        KeyCodes.Keys.CopyTo(array, 0);
        Array.Sort<string>(array);
        Hashtable hashtable = new Hashtable();
        // Each key is compared with the one after it, so the loop stops one short of the end. With
        // zero or one key it does nothing and returns an empty table.
        int num2 = array.Length - 1;
        for (int i = 0; i < num2; i++)
        {
            string text = array[i];
            string text2 = array[i + 1];
            string[] array2 = text.Split(new char[] { '.' });
            string[] array3 = text2.Split(new char[] { '.' });
            if (array2.Length <= 0 || array3.Length <= 0)
            {
                continue;
            }
            // Only neighbouring keys with the same first segment produce an entry; a prefix that
            // appears on a single key gets none.
            if (array2[0] != array3[0])
            {
                continue;
            }
            // Only the first matching pair for a prefix is kept. With three keys sharing a prefix,
            // the pair formed by the second and third is skipped.
            if (hashtable.ContainsKey(array2[0]))
            {
                continue;
            }
            NameEntry value = default(NameEntry);
            value.Name = array2[0];
            // When the first key has no '.', it is the bare prefix and supplies StartNumber;
            // otherwise the roles swap. Example: "A"→5 and "A.x"→9 give StartNumber 5 and
            // ObjectNumber 9, while "A.x"→9 and "A.y"→4 give ObjectNumber 9 and StartNumber 4.
            if (array2.Length <= 1)
            {
                value.StartNumber = (int)KeyCodes[text];
                value.ObjectNumber = (int)KeyCodes[text2];
            }
            else
            {
                value.ObjectNumber = (int)KeyCodes[text];
                value.StartNumber = (int)KeyCodes[text2];
            }
            hashtable.Add(array2[0], value);
        }
        return hashtable;
    }

    /// <summary>
    /// The first read of NameTable here builds and caches it. An unknown name yields
    /// default(NameEntry), so callers should check HasName. A null name makes Hashtable.ContainsKey
    /// throw ArgumentNullException.
    /// </summary>
    public NameEntry GetEntry(string name)
    {
        if (NameTable == null)
        {
            return default(NameEntry);
        }
        if (!NameTable.ContainsKey(name))
        {
            return default(NameEntry);
        }
        return (NameEntry)NameTable[name];
    }

    /// <summary>
    /// Returns string.Empty for any code without an entry, which covers every code when KeyNames
    /// was never filled.
    /// </summary>
    public string GetName(int code)
    {
        if (KeyNames == null)
        {
            return string.Empty;
        }
        if (!KeyNames.ContainsKey(code))
        {
            return string.Empty;
        }
        return (string)KeyNames[code];
    }
}
