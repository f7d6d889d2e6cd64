/*
 * Models a font built from an encoding map, per-glyph char entries and a default entry, and
 * exposes them through public methods and explicit IFont members that delegate to those methods.
 * Glyph outlines come from BuildGlyphRun, which picks a CharEntry through the encoding's font
 * selector, finds the glyph's char-string bytes and runs a CharStringInterpreter whose sink is a
 * ContentRenderer filling a new GlyphRun. CreateGlyphRun routes index keys straight to
 * BuildGlyphRun and name requests through IndexOfGlyph. MeasureWidth builds on CreateGlyphRun, and
 * setting FontName re-derives the style flags.
 */
using System;

internal partial class CompactFont : FontBase, IFont
{
    /// <summary>
    /// The constructor leaves charEntries and defaultEntry unset, so DefaultEntry must be assigned
    /// before BuildGlyphRun, which dereferences it. Style starts as the default value rather than
    /// Regular until FontName is set.
    /// </summary>
    internal CompactFont(IFontContext context)
    {
        this.primaryLock = new object();
        this.secondaryLock = new object();
        this.events = new FontEvents(this);
        this.encoding = new EncodingMap();
        this.glyphCache = new GlyphCache(this);
        this.optionSet = new OptionSet(this);
        this.context = context;
        this.style = default(LanvoDex.General.Paper.Font.Common.FontStyle);
        this.records = new System.Collections.ArrayList();
    }

    internal EncodingMap Encoding()
    {
        return this.encoding;
    }

    internal CharEntry[] CharEntries()
    {
        return this.charEntries;
    }

    internal void CharEntries(CharEntry[] entries)
    {
        this.charEntries = entries;
    }

    public CharEntry DefaultEntry()
    {
        return this.defaultEntry;
    }

    public void DefaultEntry(CharEntry entry)
    {
        this.defaultEntry = entry;
    }

    internal System.Collections.ArrayList Records()
    {
        return this.records;
    }

    /// <summary>
    /// Returns the shared DefaultMetrics result whatever this font's own data is.
    /// </summary>
    public FontMetrics Metrics()
    {
        return DefaultMetrics.Get();
    }

    FontMetrics IFont.GetMetrics()
    {
        return this.Metrics();
    }

    public virtual string FamilyName()
    {
        return this.familyName;
    }

    string IFont.GetFamilyName()
    {
        return this.FamilyName();
    }

    public virtual void FamilyName(string value)
    {
        this.familyName = value;
    }

    public virtual string Alias()
    {
        return this.alias;
    }

    string IFont.GetAlias()
    {
        return this.Alias();
    }

    public virtual void Alias(string value)
    {
        this.alias = value;
    }

    /// <summary>
    /// Double-checked creation: the outer test skips the lock once a handle exists, and the inner
    /// test stops two threads that both passed the outer test from each building a handle.
    /// </summary>
    public virtual FontHandle Primary()
    {
        if (FontHandle.IsEqual(this.primaryHandle, (string)null))
        {
            lock (this.primaryLock)
            {
                if (FontHandle.IsEqual(this.primaryHandle, (string)null))
                {
                    // A null alias is replaced by string.Empty before the handle is built.
                    this.primaryHandle = new FontHandle((this.Alias() != null) ? this.Alias() : string.Empty);
                }
            }
        }
        return this.primaryHandle;
    }

    /// <summary>
    /// If the assigned handle compares equal to null, the next Primary() call builds a fresh handle
    /// from the alias.
    /// </summary>
    public virtual void Primary(FontHandle handle)
    {
        this.primaryHandle = handle;
    }

    public virtual FontHandle Secondary()
    {
        if (FontHandle.IsEqual(this.secondaryHandle, (string)null))
        {
            lock (this.secondaryLock)
            {
                if (FontHandle.IsEqual(this.secondaryHandle, (string)null))
                {
                    this.secondaryHandle = new FontHandle((this.Alias() != null) ? this.Alias() : string.Empty);
                }
            }
        }
        return this.secondaryHandle;
    }

    FontHandle IFont.GetSecondary()
    {
        return this.Secondary();
    }

    public virtual void Secondary(FontHandle handle)
    {
        this.secondaryHandle = handle;
    }

    public virtual string FontName()
    {
        return this.fontName;
    }

    public virtual void FontName(string value)
    {
        this.fontName = value;
        // Re-parsing on every assignment keeps Style() in step with the latest name.
        this.style = this.ParseStyle(this.fontName);
    }

    public virtual LanvoDex.General.Paper.Font.Common.FontStyle Style()
    {
        return this.style;
    }

    LanvoDex.General.Paper.Font.Common.FontStyle IFont.GetStyle()
    {
        return this.Style();
    }

    GlyphCacheAccess IFont.GetGlyphCache()
    {
        return this.glyphCache;
    }

    public virtual FontEventSource Events()
    {
        return this.events;
    }

    FontEventSource IFont.GetEvents()
    {
        return this.Events();
    }

    public virtual FontOptions Options()
    {
        return this.optionSet;
    }

    FontOptions IFont.GetOptions()
    {
        return this.Options();
    }

    /// <summary>
    /// Index keys are tried first, then FontRequest names. A name request yields null when
    /// IndexOfGlyph returns -1.
    /// </summary>
    public virtual GlyphRun CreateGlyphRun(FontKey key)
    {
        int num = 9;
        GlyphIndexKey indexKey = key as GlyphIndexKey;
        if (GlyphIndexKey.IsNotEqual(indexKey, null))
        {
            return this.BuildGlyphRun(indexKey.GetIndex());
        }
        FontRequest request = key as FontRequest;
        if (FontKey.IsNotEqual(request, null))
        {
            return this.GetGlyphRun(request.GetName());
        }
        // Any other key type, including null, raises a FontException.
        throw new FontException(LanvoDex.Actions.PdfNamedAction.Decode("⮗⵵⫷ⷹ⎻⎽╿╡♃♁⚇⺋⸍⼏⯑", num));
    }

    GlyphRun IFont.GetGlyphRun(FontKey key)
    {
        return this.CreateGlyphRun(key);
    }

    /// <summary>
    /// Only index keys are remapped. Any missing encoding, charset or code table, or an index at or
    /// past the table's end, returns the key unchanged.
    /// </summary>
    private FontKey MapKey(FontKey key)
    {
        if (!GlyphIndexKey.IsNotEqual(key as GlyphIndexKey, null))
        {
            return key;
        }
        GlyphIndexKey indexKey = key as GlyphIndexKey;
        if (this.Encoding() == null)
        {
            return key;
        }
        if (this.Encoding().Charset() == null)
        {
            return key;
        }
        if (this.Encoding().Charset().Codes() == null)
        {
            return key;
        }
        if (this.Encoding().Charset().Codes().Length <= indexKey.GetIndex())
        {
            return key;
        }
        int mapped = this.Encoding().Charset().Codes()[indexKey.GetIndex()];
        // A zero code counts as no mapping. For example, Codes()[3] == 40 turns index 3 into index
        // 40, while Codes()[3] == 0 keeps 3.
        if (mapped != 0)
        {
            return new GlyphIndexKey(mapped);
        }
        return key;
    }

    public GlyphRun GetGlyphRun(string name)
    {
        int num = this.IndexOfGlyph(name);
        if (num != -1)
        {
            return this.BuildGlyphRun(num);
        }
        return null;
    }

    /// <summary>
    /// Returns -1 when Options() is not an OptionSet or the name has no char code. Otherwise the
    /// code is converted to a char and looked up.
    /// </summary>
    internal int IndexOfGlyph(string name)
    {
        OptionSet optionSet = this.Options() as OptionSet;
        if (optionSet == null)
        {
            return -1;
        }
        System.Collections.Hashtable hashtable = optionSet.CharCodes();
        if (!hashtable.ContainsKey(name))
        {
            return -1;
        }
        // The cast throws InvalidCastException if the lookup returns a key that is not a
        // GlyphIndexKey.
        GlyphIndexKey indexKey = (GlyphIndexKey)this.Options().Lookup((char)(int)hashtable[name]);
        return indexKey.GetIndex();
    }

    /// <summary>
    /// Precondition: DefaultEntry is set. The chosen entry supplies the horizontal scale, while the
    /// interpreter always takes its subroutines from the default entry's private dictionary.
    /// </summary>
    public GlyphRun BuildGlyphRun(int glyphIndex)
    {
        int start;
        int length;
        double scale = 0.0;
        CharEntry entry = this.DefaultEntry();
        if (this.charEntries != null && this.charEntries.Length != 0)
        {
            // The selector's byte is used only when it indexes an existing entry. With 3 entries
            // and a result of 5, the default entry stays.
            byte entryIndex = this.Encoding().FontSelector().Select(glyphIndex);
            if (entryIndex < this.charEntries.Length)
            {
                entry = this.charEntries[entryIndex];
            }
        }
        scale = entry.Matrix().ScaleX;
        this.encoding.CharStrings().GetRange(glyphIndex, out start, out length);
        CharStringInterpreter interpreter = new CharStringInterpreter(this.DefaultEntry().PrivateDictionary().Subroutines);
        GlyphRun glyphRun = new GlyphRun();
        ContentRenderer renderer = new ContentRenderer(interpreter, this, entry, glyphRun);
        // The renderer must be installed as the sink before Run, or the interpreter's drawing
        // output would have nowhere to go.
        interpreter.SetSink(renderer);
        renderer.CurrentTextMatrix().SetScale(scale);
        interpreter.Run(new CharStringProgram(this.encoding.CharStrings().Data(), start, length));
        return glyphRun;
    }

    /// <summary>
    /// Produces one GlyphIndexKey per char string, numbered 0 to Count()-1, which matches the
    /// Int32Index id type. A count of 0 gives an empty array.
    /// </summary>
    FontKey[] IFont.GetKeys()
    {
        FontKey[] keys = new FontKey[this.encoding.CharStrings().Count()];
        int position = 0;
        for (int index = 0; index < this.encoding.CharStrings().Count(); index++)
        {
            keys[position] = new GlyphIndexKey(index);
            position++;
        }
        return keys;
    }

    public LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum GlyphIdType()
    {
        return LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum.Int32Index;
    }

    LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum IFont.GetGlyphIdType()
    {
        return this.GlyphIdType();
    }

    IFontContext IFont.GetContext()
    {
        return this.context;
    }

    /// <summary>
    /// For each character, the candidate glyph names are tried in order. The first name that has a
    /// glyph index and yields a non-null run adds its width, and characters with no match add
    /// nothing.
    /// </summary>
    public double MeasureWidth(string text, double fontSize)
    {
        double num = 0.0;
        System.Collections.Hashtable hashtable = ((OptionSet)this.Options()).GlyphIndices();
        for (int i = 0; i < text.Length; i++)
        {
            string[] names = Encodings.Instance().GetNames(text[i]);
            for (int j = 0; j < names.Length; j++)
            {
                string name = names[j];
                if (!hashtable.ContainsKey(name))
                {
                    continue;
                }
                int index = (int)hashtable[name];
                // CreateGlyphRun is virtual, so an override returning null moves the loop on to
                // the next candidate name.
                GlyphRun glyphRun = this.CreateGlyphRun(new GlyphIndexKey(index));
                if (glyphRun != null)
                {
                    num += glyphRun.Width();
                    break;
                }
            }
        }
        // Widths are treated as per-1000 units of the font size. A summed width of 1500 at
        // fontSize 12 gives 1500 * 12 / 1000 = 18.
        return num * fontSize / 1000.0;
    }

    /// <summary>
    /// Matching is case-insensitive because the name is lowercased. Each of two substrings adds its
    /// own flag, so both can apply.
    /// </summary>
    private LanvoDex.General.Paper.Font.Common.FontStyle ParseStyle(string name)
    {
        int num = 19;
        LanvoDex.General.Paper.Font.Common.FontStyle fontStyle = default(LanvoDex.General.Paper.Font.Common.FontStyle);
        if (name != null)
        {
            string text = name.ToLower();
            if (text.IndexOf(LanvoDex.Actions.PdfNamedAction.Decode("♵⵷⑩⡬┮⅀⤲⮴✶┸⍺┴┶⣸⳺⪼╾", num)) != -1)
            {
                fontStyle |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
            }
            if (text.IndexOf(LanvoDex.Actions.PdfNamedAction.Decode("⼲⹶⦸⮺⮼⠾┰⋲⇴⣶⚸✺⣼⣾⻠ⷢ", num)) != -1)
            {
                fontStyle |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
            }
        }
        // A null name, or a name with neither substring, yields Regular instead of the empty
        // default.
        if (fontStyle == default(LanvoDex.General.Paper.Font.Common.FontStyle))
        {
            fontStyle = LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
        }
        return fontStyle;
    }
}
