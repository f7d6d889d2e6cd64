/*
 * Holds a document's style table and font table in memory, plus a header record that describes the
 * style table. StyleSheet keeps an ordered list of StyleEntry slots whose first 15 positions are
 * reserved: each constructor fills them with a first entry and shared placeholder slots
 * (StyleEntry.epw), and later styles are appended after them. Font names go into a list and into a
 * dictionary that numbers each distinct name in order of first appearance. ImportStyles copies
 * another sheet's reserved slots by position and matches its later styles by name and flag.
 * StyleSheetHeader wraps an ig object and forwards every getter and setter to it.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using System.IO;

[System.CLSCompliant(false)]
class StyleSheet
{
    internal const string DefaultFontName = "Times New Roman";
    const string NormalStyleName = "Normal";
    const string DefaultParagraphFontName = "Default Paragraph Font";
    const string SymbolFontName = "Wingdings";
    const int FixedStyleCount = 15;
    internal bool Flag1;
    internal bool Flag2;
    internal string Text1;
    internal string Text2;
    List<string> fontNames;
    Dictionary<string, int> fontIndexes;
    string[] defaultFontNames;
    List<StyleEntry> styles;
    private int normalStyleIndex;
    Dictionary<string, string> alternateFontNames;
    private Dictionary<int, string> idNames;

    /// <summary>
    /// Builds the default layout: the first entry at index 0, the six default fonts, then 14
    /// placeholders, for 15 slots in all.
    /// </summary>
    internal StyleSheet()
    {
        Text1 = string.Empty;
        Text2 = string.Empty;
        fontNames = new List<string>();
        fontIndexes = new Dictionary<string, int>();
        defaultFontNames = new string[]
        {BookmarkStart.b("\u0016\u0016\u0016\u0016\u0016\u0016\u0016",2),
        BookmarkStart.b("\u0016\u0016\u0016\u0016\u0016\u0016\u0016\u0016",2),
        BookmarkStart.b("\u0016\u0016\u0016\u0016\u0016\u0016\u0016\u0016\u0016",2),
        BookmarkStart.b("\u0016\u0016\u0016\u0016\u0016\u0016\u0016\u0016\u0016",2),
        BookmarkStart.b("\u0016\u0016\u0016\u0016\u0016\u0016\u0016\u0016\u0016\u0016\u0016",2),
        BookmarkStart.b("\u0016\u0016\u0016\u0016\u0016\u0016\u0016\u0016\u0016\u0016\u0016\u0016",2)
        };
        styles = new List<StyleEntry>();
        StyleEntry normal = new StyleEntry(this, BookmarkStart.b("\u0016\u0016\u0016\u0016\u0016\u0016\u0016\u0016",2));
        normal.ᜃ(0);
        // AddStyle returns Count - 1, so on the still-empty list this stores 0.
        normalStyleIndex = this.AddStyle(normal);
        // With distinct names the six defaults get font numbers 0 to 5.
        AddFonts(defaultFontNames);
        normal.ᜅ().ᜂ(0);

        // 1 + 14 = 15 entries, filling the reserved range that AddStyleAt and ImportStyles depend
        // on.
        for (int i = 0; i < 14; i++)
        {
            AddEmptyStyle();
        }
    }
    /// <summary>
    /// With false the layout matches the parameterless constructor except for the ᜅ().ᜂ(0) call;
    /// with true slot 10 holds an extra entry instead of a placeholder, still giving 15 slots.
    /// </summary>
    internal StyleSheet(bool withExtraStyle)
    {
        Text1 = string.Empty;
        Text2 = string.Empty;
        fontNames = new List<string>();
        fontIndexes = new Dictionary<string, int>();

        defaultFontNames = new string[]
        {BookmarkStart.b("\u0019\u0019\u0019\u0019\u0019\u0019\u0019",4),
        BookmarkStart.b("\u0019\u0019\u0019\u0019\u0019\u0019\u0019\u0019",4),
        BookmarkStart.b("\u0019\u0019\u0019\u0019\u0019\u0019\u0019\u0019\u0019",4),
        BookmarkStart.b("\u0019\u0019\u0019\u0019\u0019\u0019\u0019\u0019\u0019",4),
        BookmarkStart.b("\u0019\u0019\u0019\u0019\u0019\u0019\u0019\u0019\u0019\u0019\u0019",4),
        BookmarkStart.b("\u0019\u0019\u0019\u0019\u0019\u0019\u0019\u0019\u0019\u0019\u0019\u0019",4)
        };
        styles = new List<StyleEntry>();
        StyleEntry normal = new StyleEntry(this, BookmarkStart.b("\u0019\u0019\u0019\u0019\u0019\u0019\u0019\u0019",4));
        normal.ᜃ(0);
        normalStyleIndex = this.AddStyle(normal);
        AddFonts(defaultFontNames);

        if (!withExtraStyle)
        {
            for (int k = 0; k < 14; k++)
            {
                AddEmptyStyle();
            }
            return;
        }

        // Nine placeholders at indexes 1 to 9.
        for (int i = 1; i < 10; i++)
        {
            AddEmptyStyle();
        }

        // The list holds 10 entries here, so this entry lands at index 10.
        StyleEntry extra = new StyleEntry(this, BookmarkStart.b("\u0019\u0019\u0019\u0019\u0019\u0019\u0019\u0019",4));
        extra.ᜃ(65);
        extra.ᜀ(true);
        extra.ᜂ(0xFFF);
        extra.ᜁ(true);
        this.AddStyle(extra);

        // Four more placeholders at 11 to 14 bring the count back to 15.
        for (int i = 11; i < 15; i++)
        {
            AddEmptyStyle();
        }
    }

    /// <summary>
    /// Created on first call; later calls return the same dictionary.
    /// </summary>
    internal Dictionary<int, string> IdNames()
    {

        if (!(this.idNames != null))
            this.idNames = new Dictionary<int, string>();
        return this.idNames;
    }

    internal Dictionary<string, string> AlternateFontNames()
    {

        if (this.alternateFontNames != null)
            return this.alternateFontNames;
        else
        {
            this.alternateFontNames = new Dictionary<string, string>();
            return this.alternateFontNames;
        }
    }

    /// <summary>
    /// Passing null is allowed: the next AlternateFontNames call then creates a fresh empty
    /// dictionary.
    /// </summary>
    internal void SetAlternateFontNames(Dictionary<string, string> names)
    {
        this.alternateFontNames = names;
    }

    internal List<string> FontNames() { return fontNames; }
    internal List<StyleEntry> Styles() { return styles; }
    internal int NormalStyleIndex() { return normalStyleIndex; }

    internal int StyleCount()
    {
        return styles.Count;
    }
    internal StyleEntry AddStyle(string name)
    {
        return this.AddStyle(name, false);
    }
    internal StyleEntry AddStyle(string name, bool flag)
    {
        StyleEntry style = new StyleEntry(this, name, flag);
        AddStyle(style);
        return style;
    }
    /// <summary>
    /// Indexes below 15 are refused because those slots are reserved. Placeholders pad the list
    /// until Count equals index, so the style lands at index; e.g. Count 15 and index 20 adds
    /// placeholders at 15 to 19 and the style at 20. If Count already exceeds index, the style is
    /// simply appended at the end.
    /// </summary>
    internal StyleEntry AddStyleAt(string name, int index)
    {
        if (index < 15)
            throw new ArgumentOutOfRangeException(BookmarkStart.b("\u0016\u0016\u0016\u0016\u0016\u0016\u0016\u0016",0));
        while (this.StyleCount() < index)
        {
            this.AddEmptyStyle();
        }
        StyleEntry style = new StyleEntry(this, name);
        this.AddStyle(style);
        return style;
    }
    /// <summary>
    /// No duplicate check is made; the return value is the position the style now occupies.
    /// </summary>
    internal int AddStyle(StyleEntry style)
    {
        if (style == null)
            throw new ArgumentNullException(BookmarkStart.b("\u0016\u0016\u0016\u0016\u0016\u0016\u0016\u0016",10));
        this.styles.Add(style);
        return styles.Count - 1;
    }
    /// <summary>
    /// Every placeholder is the same shared StyleEntry.epw instance, which SetStyle and
    /// ImportStyles detect by reference comparison.
    /// </summary>
    internal int AddEmptyStyle()
    {
        int index = styles.Count;
        styles.Add(StyleEntry.epw);
        return index;
    }
    /// <summary>
    /// Linear scan returning the first slot whose name (ordinal, case-sensitive ==) and ᜇ() flag
    /// both match, or -1; a null or empty name throws.
    /// </summary>
    internal int IndexOfStyle(string name, bool flag)
    {
        if (string.IsNullOrEmpty(name))
            throw new ArgumentNullException(BookmarkStart.b("\u0019\u0019\u0019\u0019\u0019\u0019\u0019\u0019\u0019\u0019\u0019\u0019\u0019",13));
        int index = 0;
        int count = this.styles.Count;
        while (index < count)
        {
            StyleEntry style = styles[index];
            if (style.ᜌ() == name && style.ᜇ() == flag)
                return index;
            else
                index++;
        }
        return -1;
    }
    /// <summary>
    /// Same scan as above but ignores the flag, so the first entry with the name wins.
    /// </summary>
    internal int IndexOfStyle(string name)
    {
        if (string.IsNullOrEmpty(name))
            throw new ArgumentNullException(BookmarkStart.b("\u0019\u0019\u0019\u0019\u0019\u0019",6));
        int index = 0;
        int count = this.styles.Count;
        while (index < count)
        {
            StyleEntry style = styles[index];
            if (style.ᜌ() == name)
                return index;
            else
                index++;
        }
        return -1;
    }
    /// <summary>
    /// Returns the number the font dictionary assigned, which can differ from the name's position
    /// in fontNames when duplicates were added; -1 if absent.
    /// </summary>
    internal int IndexOfFont(string name)
    {
        if (name == null)
            throw new ArgumentNullException(BookmarkStart.b("\f\f\f\f\f\f\f\f\f\f\f",11));
        if (fontIndexes.ContainsKey(name))
            return fontIndexes[name];
        return -1;
    }
    /// <summary>
    /// Out-of-range indexes fall back to slot 0 rather than throwing; e.g. -1 or Count both return
    /// styles[0].
    /// </summary>
    internal StyleEntry GetStyle(int index)
    {
        if (index < 0)
        {
            index = 0;
            return styles[index];
        }
        if (index > this.styles.Count - 1)
        {
            index = 0;
            return styles[index];
        }
        return styles[index];
    }
    /// <summary>
    /// Valid range is 0 to Count - 1; the message is formatted with that last valid index.
    /// </summary>
    internal StyleEntry SetStyle(int index, string name)
    {
        if (index < 0 || index > this.StyleCount() - 1)
            throw new ArgumentOutOfRangeException(string.Format(BookmarkStart.b("\u0012\u0012\u0012\u0012\u0012\u0012\u0012\u0012\u0012\u0012\u0012\u0012\u0012\u0012\u0012\u0012\u0012\u0012",18), this.StyleCount() - 1));
        StyleEntry style = this.GetStyle(index);
        // A placeholder must not be renamed in place, since it is shared by every empty slot, so
        // it is replaced by a new entry; a real entry is renamed through ᜀ(name).
        if (style != StyleEntry.epw)
            style.ᜀ(name);
        else
            this.styles[index] = style = new StyleEntry(this, name);
        return style;
    }
    /// <summary>
    /// The first loop reads source slots 0 to 14 by position, so the source must hold at least 15
    /// entries, as every constructor here ensures. Placeholders in the source are skipped, leaving
    /// the target slot unchanged.
    /// </summary>
    internal void ImportStyles(StyleSheet source)
    {
        StyleEntry style = null;
        StyleEntry target = null;
        string name;
        sprḈ properties = null;

        for (int index = 0; index < 15; index++)
        {
            style = source.styles[index];
            if (style == StyleEntry.epw)
            {
                continue;
            }
            name = style.ᜌ();
            target = SetStyle(index, name);
            // Properties are copied only when die() returns non-null, wrapped in a new
            // ContentProperties.
            properties = style.ᜋ().die();
            if (properties != null)
            {
                target.ᜀ(new ContentProperties(properties));
            }
        }

        // Later styles are matched by name and flag rather than position, because their indexes
        // can differ between sheets.
        for (int index = 15; index < source.StyleCount(); index++)
        {
            style = source.styles[index];
            if (style == StyleEntry.epw)
            {
                continue;
            }
            name = style.ᜌ();
            int existing = IndexOfStyle(name, style.ᜇ());
            // An unmatched source style is appended after the target's existing entries.
            if (existing == -1)
            {
                AddStyle(style);
                continue;
            }
            target = SetStyle(existing, name);
            properties = style.ᜋ().die();
            if (properties != null)
            {
                target.ᜀ(new ContentProperties(properties));
            }
        }
    }

    /// <summary>
    /// Removing shifts every later index down by one, including indexes inside the reserved range.
    /// </summary>
    internal void RemoveStyleAt(int index)
    {
        this.styles.RemoveAt(index);
    }

    /// <summary>
    /// Inserting shifts later entries up by one, so earlier stored indexes then point one slot too
    /// low.
    /// </summary>
    internal void InsertStyle(int index, StyleEntry style)
    {
        this.styles.Insert(index, style);
    }

    /// <summary>
    /// Only fonts whose ᜉ() value is non-null and non-empty are recorded, keyed by ᜃ(); an existing
    /// key is overwritten.
    /// </summary>
    internal void AddAlternateFont(FontDescriptor font)
    {
        if (font.ᜉ() != null && !string.Empty.Equals(font.ᜉ()))
        {
            if (AlternateFontNames().ContainsKey(font.ᜃ()))
            {
                this.AlternateFontNames()[font.ᜃ()] = font.ᜉ();
            }
            else
            {
                // The field is non-null here because AlternateFontNames() was already called in
                // the check above.
                alternateFontNames.Add(font.ᜃ(), font.ᜉ());
            }
        }
    }
    internal void AddFont(string name)
    {
        this.AddFonts(new string[] { name });
    }

    /// <summary>
    /// Every name is appended to the list, duplicates included, while the dictionary keeps only the
    /// first number; e.g. adding A, B, A to empty tables gives a list of three and A→0, B→1, and a
    /// later C gets 2 though it sits at list position 3.
    /// </summary>
    internal void AddFonts(string[] names)
    {
        fontNames.AddRange(names);
        for (int i = 0; i < names.Length; i++)
        {
            if (!fontIndexes.ContainsKey(names[i]))
            {
                fontIndexes.Add(names[i], fontIndexes.Count);
            }
        }
    }

    /// <summary>
    /// Both tables are cleared together so numbering restarts at 0 on the next AddFonts.
    /// </summary>
    internal void ClearFonts()
    {
        this.fontNames.Clear();
        this.fontIndexes.Clear();
    }
}


[System.CLSCompliant(false)]
class StyleSheetHeader : sprᴐ
{
    /// <summary>
    /// Besides the given base size, sets fixed defaults: max built-in id 91, fixed style count 0xF
    /// (15, the same as the reserved slots in StyleSheet), names version 0, and names written true.
    /// </summary>
    internal StyleSheetHeader(ushort baseSize)
    {
        this.SetBaseSize(baseSize);
        this.SetMaxBuiltInStyleId(91);
        this.SetFixedStyleCount(0xF);
        this.SetBuiltInNamesVersion(0x0);
        this.SetNamesWritten(true);
    }
    const int ReservedValue = 0;
    internal StyleSheetHeader(byte[] data) : base(data) { }
    internal StyleSheetHeader(byte[] data, int offset) : base(data, offset) { }
    internal StyleSheetHeader(byte[] data, int offset, int length) : base(data, offset, length) { }
    internal StyleSheetHeader(System.IO.Stream stream, int length) : base(stream, length) { }
    /// <summary>
    /// C# runs field initializers before the base constructor, so header already exists while any
    /// sprᴐ constructor code runs.
    /// </summary>
    ig header = new ig();
    internal ushort StyleCount()
    {
        return header.ᜆ();
    }
    internal void SetStyleCount(ushort value)
    {
        header.ᜀ(value);
    }
    internal ushort BaseSize()
    {
        return header.ᜄ();
    }
    internal void SetBaseSize(ushort value)
    {
        header.ᜅ(value);
    }
    internal bool NamesWritten()
    {
        return header.ᜂ();
    }
    internal void SetNamesWritten(bool value)
    {
        header.ᜀ(value);
    }
    internal ushort MaxBuiltInStyleId()
    {
        return header.ᜃ();
    }
    internal void SetMaxBuiltInStyleId(ushort value)
    {
        header.ᜄ(value);
    }
    internal ushort FixedStyleCount()
    {
        return header.ᜅ();
    }
    internal void SetFixedStyleCount(ushort value)
    {
        header.ᜂ(value);
    }
    internal ushort BuiltInNamesVersion()
    {
        return header.ᜇ();
    }
    internal void SetBuiltInNamesVersion(ushort value)
    {
        header.ᜁ(value);
    }
    internal ushort[] StandardFontIndexes()
    {
        return header.ᜁ();
    }
    internal void SetStandardFontIndexes(ushort[] value)
    {
        header.ᜀ(value);
    }
    /// <summary>
    /// Hands the wrapped header to the base class.
    /// </summary>
    protected override cs __ndaa8f60f065c43639695d66b()
    {
        return header;
    }
    internal override int ᜇ()
    {
        return header.ᜀ();
    }
    internal ushort BidiFontIndex()
    {
        return header.ᜈ();
    }
    internal void SetBidiFontIndex(ushort value)
    {
        header.ᜃ(value);
    }

    /// <summary>
    /// Only forwards to the base implementation.
    /// </summary>
    internal override void ᜀ(byte[] data, int offset, int length)
    {
        base.ᜀ(data, offset, length);
    }
}
