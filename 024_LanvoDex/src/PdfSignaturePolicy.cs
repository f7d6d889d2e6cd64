/*
 * Holds a font-style record, an action lookup table and a section table read from font data.
 * TextStyle is a plain record whose Flags bits give bold and italic. ActionTable lazily fills a
 * name-to-code table and a code-to-name table once Progress equals 3 and IsLoaded is set, and
 * groups the sorted names into entries by their prefix. SectionTable reads a header holding a
 * selected index, a count and a list of entry offsets, has each entry read itself, and reports the
 * data offset of the entry chosen by the one-based index.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Collections.Generic;

internal struct TextStyle
{
    public int Index;
    public bool IsEnabled;
    public bool IsHidden;
    public Extent Extent;
    public bool HasBorder;
    public float Left;
    public string Name;
    public string Title;
    internal string Label;
    public float Top;
    public float Bottom;
    public float Width;
    public float Height;
    public float OffsetX;
    public float OffsetY;
    public float Scale;
    public ushort Weight;
    public short Kind;
    public int[] Codes;
    public int Flags;
    public float Opacity;
    public float Zoom;

    public bool IsItalic
    {
        get
        {
            // Bit value 2 marks italic. For example, Flags = 3 makes both IsItalic and IsBold
            // true, while Flags = 2 gives italic only.
            return (((this.Flags & 2) != 0) ? true : false);
        }
    }
    public bool IsBold
    {
        get
        {
            // Bit value 1 marks bold, independent of the italic bit.
            return (((this.Flags & 1) != 0) ? true : false);
        }
    }
}

/// <summary>
/// Because this is a struct, the lazily built tables are stored in whatever copy the getter runs
/// on. Reading them through a copied value leaves the original's fields unset.
/// </summary>
internal struct ActionTable
{
    public float Progress;
    public float Ratio;
    public short Level;
    public short Column;
    public uint Position;
    public uint Size;
    public uint Length;
    public uint Capacity;
    public uint Checksum;
    private Hashtable _codesByName;
    private Hashtable _namesByCode;
    private Hashtable _entries;
    private bool _isLoaded;

    public bool IsLoaded
    {
        get
        {
            return this._isLoaded;
        }
        set
        {
            this._isLoaded = value;
        }
    }
    public Hashtable CodesByName
    {
        get
        {
            int keyIndex = 15;
            if((this._codesByName == null))
            {
                this._codesByName = new Hashtable();
            }
            // The table is filled only when Progress is exactly 3, IsLoaded is true and the table
            // is still empty. Otherwise the empty table is returned as is, and the fill happens on
            // a later read once those conditions hold.
            if(((this.Progress == 3f) && this.IsLoaded && (this._codesByName.Count == 0)))
            {
                // Each name is paired with a boxed int code, and BuildEntries later casts these
                // values back to int.
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 360);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 359);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 358);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 357);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 356);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 355);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 354);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 353);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 352);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 351);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 350);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 349);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 348);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 347);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 346);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 345);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 344);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 206);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 114);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 113);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 112);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 111);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 110);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 200);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 28);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 27);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 26);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 25);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 24);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 23);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 22);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 21);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 20);
                this._codesByName.Add(PdfNamedAction.b("", keyIndex), 19);
            }
            return this._codesByName;
        }
    }
    public Hashtable NamesByCode
    {
        get
        {
            int keyIndex = 8;
            if((this._namesByCode == null))
            {
                this._namesByCode = new Hashtable();
            }
            // This uses the same guard as CodesByName. The keys are boxed ints, so GetName's
            // lookup with an int code matches them.
            if(((this.Progress == 3f) && this.IsLoaded && (this._namesByCode.Count == 0)))
            {
                this._namesByCode.Add(206, PdfNamedAction.b("", keyIndex));
                this._namesByCode.Add(114, PdfNamedAction.b("", keyIndex));
                this._namesByCode.Add(113, PdfNamedAction.b("", keyIndex));
                this._namesByCode.Add(112, PdfNamedAction.b("", keyIndex));
                this._namesByCode.Add(111, PdfNamedAction.b("", keyIndex));
                this._namesByCode.Add(110, PdfNamedAction.b("", keyIndex));
                this._namesByCode.Add(200, PdfNamedAction.b("", keyIndex));
                this._namesByCode.Add(28, PdfNamedAction.b("", keyIndex));
                this._namesByCode.Add(27, PdfNamedAction.b("", keyIndex));
                this._namesByCode.Add(26, PdfNamedAction.b("", keyIndex));
                this._namesByCode.Add(25, PdfNamedAction.b("", keyIndex));
                this._namesByCode.Add(24, PdfNamedAction.b("", keyIndex));
                this._namesByCode.Add(23, PdfNamedAction.b("", keyIndex));
                this._namesByCode.Add(22, PdfNamedAction.b("", keyIndex));
                this._namesByCode.Add(21, PdfNamedAction.b("", keyIndex));
                this._namesByCode.Add(20, PdfNamedAction.b("", keyIndex));
                this._namesByCode.Add(19, PdfNamedAction.b("", keyIndex));
            }
            return this._namesByCode;
        }
    }
    public Hashtable Entries
    {
        get
        {
            // The table is built once and cached. If Entries is first read before CodesByName has
            // been filled, the cached table stays empty, so Progress and IsLoaded must be set
            // first.
            if((this._entries == null))
            {
                this._entries = this.BuildEntries();
            }
            return this._entries;
        }
    }

    private Hashtable BuildEntries()
    {
        string current;
        string next;
        string[] currentParts;
        string[] nextParts;
        PdfCMYKColor entry;
        // The names are copied out and sorted so that names sharing the prefix before the first
        // dot sit next to each other, because the loop compares only neighbouring pairs.
        string[] names = new string[this.CodesByName.Keys.Count];
        this.CodesByName.Keys.CopyTo(names, 0);
        Array.Sort<string>(names);
        Hashtable result = new Hashtable();
        // With zero or one name, last is -1 or 0, the loop body never runs, and the result is an
        // empty table.
        int last = (names.Length - 1);
        for(int i = 0; (i < last); i++)
        {
            current = names[i];
            next = names[(i + 1)];
            currentParts = current.Split(new char[] {
                        '.'});
            nextParts = next.Split(new char[] {
                        '.'});
            if(((currentParts.Length > 0) && (nextParts.Length > 0)))
            {
                // Only the first adjacent pair with a given prefix makes an entry. A third name
                // with the same prefix is skipped by the ContainsKey check.
                if(((currentParts[0] == nextParts[0]) && (result.ContainsKey(currentParts[0]) == false)))
                {
                    entry = new PdfCMYKColor();
                    entry.Flag = currentParts[0];
                    // For sorted names A.x and A.y, ContentString takes the code of A.x and
                    // LangageText takes that of A.y. For a bare A followed by A.x, the roles swap,
                    // so LangageText takes A's code and ContentString takes A.x's.
                    if((currentParts.Length > 1))
                    {
                        entry.ContentString = ((int)(this.CodesByName[current]));
                        entry.LangageText = ((int)(this.CodesByName[next]));
                    }
                    else
                    {
                        entry.LangageText = ((int)(this.CodesByName[current]));
                        entry.ContentString = ((int)(this.CodesByName[next]));
                    }
                    result.Add(currentParts[0], entry);
                }
            }
        }
        return result;
    }

    public PdfCMYKColor GetEntry(string name)
    {
        // An unknown name yields a new default PdfCMYKColor instead of null.
        if(((this.Entries != null) && this.Entries.ContainsKey(name)))
        {
            return ((PdfCMYKColor)(this.Entries[name]));
        }
        return new PdfCMYKColor();
    }

    public string GetName(int code)
    {
        // This returns string.Empty for codes not in the table, including every code while the
        // table is still unfilled.
        if(((this.NamesByCode != null) && this.NamesByCode.ContainsKey(code)))
        {
            return ((string)(this.NamesByCode[code]));
        }
        return string.Empty;
    }
}

internal class SectionTable
{
    private ushort _offset;
    private ushort _selectedIndex;
    private ushort _entryCount;
    private List<SectionEntry> _entries;

    /// <summary>
    /// The offset is relative to the position later passed to Read.
    /// </summary>
    public SectionTable(ushort offset)
    {
        this._offset = offset;
    }

    public void Read(int position, FontDataReader2 reader)
    {
        int i;
        // The header sits at position + _offset and holds the one-based selected index, then the
        // entry count, then one offset per entry.
        reader.PositionKey((long)(position + this._offset));
        this._selectedIndex = reader.Int16Operation();
        this._entryCount = reader.Int16Operation();
        this._entries = new List<SectionEntry>();
        for(i = 0; (i < this._entryCount); i = (i + 1))
        {
            ushort entryOffset = reader.Int16Operation();
            SectionEntry entry = new SectionEntry(entryOffset);
            this._entries.Add(entry);
        }
        // All offsets are read in one run before any entry reads its own data, and each entry gets
        // the same base the header was read from.
        for(i = 0; (i < this._entries.Count); i = (i + 1))
        {
            this._entries[i].PutMessage((position + this._offset), reader);
        }
    }

    public short LastValue()
    {
        // Read must run first, since _entries is created only there. An index of 0, or one at or
        // beyond the entry count, returns 0. Otherwise the index is one-based, so with 3 entries
        // an index of 2 returns the DataOffset of _entries[1].
        if(((this._selectedIndex < 1) || (this._selectedIndex >= this._entries.Count)))
        {
            return 0;
        }
        return this._entries[(this._selectedIndex - 1)].DataOffset;
    }
}
