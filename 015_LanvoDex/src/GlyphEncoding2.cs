/*
 * Maps characters to glyph names through Mapping and names back to codes through a shared
 * GlyphEncoding fetched lazily as Source. GetGlyph reads a name straight from Mapping. FindGlyph
 * asks Source for the character's candidate names and returns the first one that GetNameTable maps
 * to a nonzero code. The name table is built once on first use and then cached. Lookup by key and
 * setting a code throw NotSupportedException.
 */
using System;
using System.Collections;

internal class GlyphEncoding2 : CharMapBase, IGlyphMap
{
    public GlyphEncoding2(FontProgramBase font)
    {
        mapping = new NamedActionTable2();
        this.font = font;
    }

    #region Interface Members

    #region IGlyphMap Members

    public NamedActionTable2 Mapping
    {
        get
        {
            return mapping;
        }
    }

    #endregion

    #region IGlyphMap Members

    public GlyphEncoding Source
    {
        get
        {
            // Double-checked locking: the outer test skips the lock once Source is set, and the
            // inner test keeps two threads from both fetching the shared instance.
            if (source == null)
            {
                lock (syncRoot)
                {
                    if (source == null)
                    {
                        source = SharedInstanceHolder.GetInstance();
                    }
                }
            }

            return source;
        }
        set
        {
            source = value;
        }
    }

    #endregion

    public override ValueBase GetGlyph(char character)
    {
        string str = Mapping.GetEntry(character);
        return new NameValue(str);
    }

    public ValueBase LookupGlyph(LookupKey key, char character)
    {
        throw new NotSupportedException();
    }

    public void SetCode(ushort code, char character)
    {
        throw new NotSupportedException();
    }

    public char GetCharCode(ValueBase value)
    {
        if (value is NameValue)
        {
            // The code returned by Source is truncated to char, and any value that is not a
            // NameValue yields '\0'.
            return (char)Source.GetCode(((NameValue)value).Name());
        }

        return '\0';
    }

    public override ValueBase FindGlyph(char character)
    {
        string[] nameList = Source.GetNames(character);

        foreach (string name in nameList)
        {
            // Code 0 counts as absent, so a name mapped only at code 0 is skipped and the next
            // candidate is tried.
            if (GetNameTable().ContainsKey(name) && (int)GetNameTable()[name] != 0)
            {
                ValueBase glyphID = new NameValue(name);
                return glyphID;
            }
        }

        return NameValue.Empty;
    }

    #region IGlyphMap Members

    public Hashtable GetNameTable()
    {
        if (nameTable == null)
        {
            nameTable = new Hashtable();
            for (int i = 0; i < 0x100; i++)
            {
                // Null entries are left out, and when several codes share a name the lowest code
                // is kept because later duplicates are skipped.
                if (Mapping.GetEntry(i) != null && !nameTable.ContainsKey(Mapping.GetEntry(i)))
                {
                    nameTable.Add(Mapping.GetEntry(i), i);
                }
            }
        }

        return nameTable;
    }

    #endregion

    #endregion

    private Hashtable nameTable;

    private FontProgramBase font;

    private NamedActionTable2 mapping;

    private GlyphEncoding source;

    private object syncRoot = new object();

}
