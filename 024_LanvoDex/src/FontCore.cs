/*
 * Wraps a parsed font so the rest of the library can ask it for names, style, glyph outlines and
 * text widths through the Brush2 interface. Names and style come from the FontDataReader2. A glyph
 * outline is made by running that glyph's charstring program through a GlyphLoader and
 * ContentOperatorExecutor into a Viewport. The descriptor, the font file and the two cache holders
 * are built on first request, each under its own lock, and then reused. Each explicit Brush2
 * member forwards to a public virtual method, so a subclass override is also what callers see
 * through the interface.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Font.Common;

internal class FontCore : FontBase, Brush2
{
    /// <summary>
    /// Supplies the font info, charstrings and private subroutines for every lookup; SetFontData
    /// can replace it.
    /// </summary>
    private FontDataReader2 fontData;
    private FontDescriptor descriptor;
    private FontFile2 fontFile;
    private FontSource source;
    /// <summary>
    /// One buffer serves every GetGlyphByIndex call, holding the charstring being run; it is
    /// emptied after each run.
    /// </summary>
    private ProgramBuffer programBuffer;
    private CountingBase handler;
    private ArrayList entries;
    private FontStyle style;
    private CacheOwner fontObject;
    private CacheOwner fontObjectAlt;
    /// <summary>
    /// Each lazily built member has its own lock object, so building one never waits on building
    /// another.
    /// </summary>
    private object fontObjectLock = new object();
    private object fontObjectAltLock = new object();
    private object descriptorLock = new object();
    private object fontFileLock = new object();
    /// <summary>
    /// The font data reader, program buffer, encoding handler and entry list are created here; the
    /// descriptor, font file and cache holders wait until first requested.
    /// </summary>
    internal FontCore(FontSource fontSource)
    {
        fontData = new FontDataReader2();
        programBuffer = new ProgramBuffer();
        handler = new CountingBase(this);
        source = fontSource;
        entries = new ArrayList();
        style = default(FontStyle);
    }
    internal virtual FontDataReader2 GetFontData()
    {
        return fontData;
    }
    internal virtual void SetFontData(FontDataReader2 value)
    {
        fontData = value;
    }
    internal ArrayList GetEntries()
    {
        return entries;
    }
    public NamedItem ResolveSource()
    {
        return Context2.GetDefaultItem();
    }
    NamedItem Brush2.ResolveSource()
    {
        return this.ResolveSource();
    }
    public virtual string ComputeFontName()
    {
        return GetFontData().GetFontInfo().GetFontName();
    }
    string Brush2.ComputeFontName()
    {
        return this.ComputeFontName();
    }
    public virtual string ComputeFamilyName()
    {
        return GetFontData().GetFamilyName();
    }
    string Brush2.ComputeFamilyName()
    {
        return this.ComputeFamilyName();
    }
    /// <summary>
    /// Checks twice: the unlocked test skips the lock once a holder exists, and the test inside the
    /// lock stops two threads that both saw it missing from each building one. The holder is keyed
    /// by the family name, so the font data must be in place before the first call.
    /// </summary>
    public virtual CacheOwner LoadFontObject()
    {
        if (CacheOwner.AreEqual(fontObject, (string)null))
        {
            lock (fontObjectLock)
            {
                if (CacheOwner.AreEqual(fontObject, (string)null))
                {
                    fontObject = new CacheOwner(ComputeFamilyName());
                }
            }
        }
        return fontObject;
    }
    /// <summary>
    /// Replaces the holder without taking the lock; later loads return whatever was stored here.
    /// </summary>
    public virtual void SetFontObject(CacheOwner value)
    {
        fontObject = value;
    }
    /// <summary>
    /// Builds the holder the same way as LoadFontObject, but into its own field under its own lock,
    /// so the two holders are built separately from the same family name.
    /// </summary>
    public virtual CacheOwner LoadFontObjectAlt()
    {
        if (CacheOwner.AreEqual(fontObjectAlt, (string)null))
        {
            lock (fontObjectAltLock)
            {
                if (CacheOwner.AreEqual(fontObjectAlt, (string)null))
                {
                    fontObjectAlt = new CacheOwner(ComputeFamilyName());
                }
            }
        }
        return fontObjectAlt;
    }
    CacheOwner Brush2.LoadFontObjectAlt()
    {
        return this.LoadFontObjectAlt();
    }
    public virtual void SetFontObjectAlt(CacheOwner value)
    {
        fontObjectAlt = value;
    }
    public virtual string ComputeBaseName()
    {
        return GetFontData().GetFontInfo().GetFullName();
    }
    string Brush2.ComputeBaseName()
    {
        return this.ComputeBaseName();
    }
    /// <summary>
    /// Recomputes the style from the font info on every call; the style field set in the
    /// constructor is not read.
    /// </summary>
    public virtual FontStyle GetStyle()
    {
        return ComputeStyle();
    }
    public virtual FontHandler ResolveEncoding()
    {
        return handler;
    }
    FontHandler Brush2.ResolveEncoding()
    {
        return this.ResolveEncoding();
    }
    /// <summary>
    /// The file is built once with this font passed in, and later calls return that same instance.
    /// </summary>
    public virtual FontContext LoadFontFile()
    {
        if (fontFile == null)
        {
            lock (fontFileLock)
            {
                if (fontFile == null)
                {
                    fontFile = new FontFile2(this);
                }
            }
        }
        return fontFile;
    }
    FontContext Brush2.LoadFontFile()
    {
        return this.LoadFontFile();
    }
    public virtual FontDescriptorBase LoadFontDescriptor()
    {
        if (descriptor == null)
        {
            lock (descriptorLock)
            {
                if (descriptor == null)
                {
                    descriptor = new FontDescriptor(this);
                }
            }
        }
        return descriptor;
    }
    FontDescriptorBase Brush2.LoadFontDescriptor()
    {
        return this.LoadFontDescriptor();
    }
    /// <summary>
    /// Returns null rather than throwing when the name is not in the charstring name index.
    /// </summary>
    public virtual Viewport GetGlyphByName(string name)
    {
        if (GetFontData().GetCharStrings().NameIndex.ContainsKey(name))
        {
            return GetGlyphByIndex((int)GetFontData().GetCharStrings().NameIndex[name]);
        }
        return null;
    }
    /// <summary>
    /// The index is a position in the charstrings glyph array and must fall inside it.
    /// </summary>
    private Viewport GetGlyphByIndex(int index)
    {
        FontGlyphInfo glyphInfo = GetFontData().GetCharStrings().Glyphs[index];
        Viewport viewport = new Viewport();
        GlyphLoader loader = new GlyphLoader(GetFontData().GetPrivateData().GetSubroutines());
        // The loader and executor refer to each other: the executor takes the loader here, and the
        // loader gets the executor on the next line, which must happen before Run.
        ContentOperatorExecutor executor = new ContentOperatorExecutor(loader, this, viewport);
        loader.SetExecutor(executor);
        try
        {
            programBuffer.SetData(glyphInfo.GetData());
            loader.Run(programBuffer);
            return viewport;
        }
        finally
        {
            // Clearing in finally leaves the shared buffer empty for the next glyph, even when Run
            // throws.
            programBuffer.Clear();
        }
    }
    /// <summary>
    /// A GlyphCode is looked up by name and a CodePoint by charstring index; any other ChangeInfo
    /// kind raises ParseException2.
    /// </summary>
    public virtual Viewport GetGlyphById(ChangeInfo glyphId)
    {
        if (!(glyphId is GlyphCode glyphCode))
        {
            if (glyphId is CodePoint codePoint)
            {
                return GetGlyphByIndex(codePoint.GetValue());
            }
            throw new ParseException2(LanvoDex.Actions.PdfNamedAction.DecodeString("", 16));
        }
        return GetGlyphByName(glyphCode.GetName());
    }
    /// <summary>
    /// Returns null, not an empty array, when the font has no charstrings or no glyph array;
    /// otherwise it holds one GlyphCode per glyph, in charstring order.
    /// </summary>
    public virtual ChangeInfo[] ComputeGlyphs()
    {
        ChangeInfo[] array = null;
        if (GetFontData().GetCharStrings() != null && GetFontData().GetCharStrings().Glyphs != null)
        {
            array = new ChangeInfo[GetFontData().GetCharStrings().Glyphs.Length];
            int num = 0;
            FontGlyphInfo[] array2 = GetFontData().GetCharStrings().Glyphs;
            for (int i = 0; i < array2.Length; i++)
            {
                FontGlyphInfo glyphInfo = array2[i];
                array[num] = new GlyphCode(glyphInfo.GetName());
                num++;
            }
        }
        return array;
    }
    ChangeInfo[] Brush2.ComputeGlyphs()
    {
        return this.ComputeGlyphs();
    }
    public virtual GlyphIDTypeEnum ComputeGlyphIdType()
    {
        return GlyphIDTypeEnum.ASCIIStringName;
    }
    GlyphIDTypeEnum Brush2.ComputeGlyphIdType()
    {
        return this.ComputeGlyphIdType();
    }
    public virtual FontSource GetDocument()
    {
        return source;
    }
    /// <summary>
    /// For each character, adds the advance of the first of its glyph names that resolves, then
    /// scales from 1000-unit glyph space. A character with no resolvable name adds nothing. For
    /// example, advances of 500 and 722 at size 12 give (500 + 722) * 12 / 1000 = 14.664.
    /// </summary>
    public double GetStringWidth(string text, double fontSize)
    {
        double num = 0.0;
        Hashtable hashtable = ((FontDescriptor)LoadFontDescriptor()).GetGlyphMap();
        for (int i = 0; i < text.Length; i++)
        {
            string[] array = AdobeGlyphList.GetInstance().GetGlyphNames(text[i]);
            string[] array2 = array;
            foreach (string glyphName in array2)
            {
                // This subtype throws from its glyph lookups, so its width is read from the font
                // file instead, and a zero width moves on to the next candidate name.
                if (this is UnsupportedFont)
                {
                    double num3 = ((FontFile2)LoadFontFile()).GetGlyphWidth(new GlyphCode(glyphName));
                    if (num3 != 0.0)
                    {
                        num += num3;
                        break;
                    }
                    continue;
                }
                // Names missing from the descriptor's glyph map are skipped; a found name becomes
                // a charstring index, and that outline's advance width is used.
                if (!hashtable.ContainsKey(glyphName))
                {
                    continue;
                }
                int num2 = (int)hashtable[glyphName];
                Viewport viewport = GetGlyphById(new CodePoint(num2));
                if (viewport != null)
                {
                    num += (double)viewport.GetAdvanceWidth();
                    break;
                }
            }
        }
        return num * fontSize / 1000.0;
    }
    /// <summary>
    /// Sets Bold when the lowercased full name contains "bold". Adds Italic when the italic angle
    /// is nonzero or one of the tested substrings appears. Falls back to Regular when no flag was
    /// set. For example, a full name containing "bold" with angle -12 gives Bold | Italic, and a
    /// null full name gives Regular.
    /// </summary>
    private FontStyle ComputeStyle()
    {
        FontStyle fontStyle = default(FontStyle);
        string text = GetFontData().GetFontInfo().GetFullName();
        if (text != null)
        {
            double num = GetFontData().GetFontInfo().GetItalicAngle();
            string text2 = text.ToLower();
            if (text2.IndexOf("bold") != -1)
            {
                fontStyle |= FontStyle.Bold;
            }
            if (num != 0.0 || text2.IndexOf("italic") != -1 || text2.IndexOf(LanvoDex.Actions.PdfNamedAction.DecodeString("", 8)) != -1)
            {
                fontStyle |= FontStyle.Italic;
            }
        }
        if (fontStyle == default(FontStyle))
        {
            fontStyle = FontStyle.Regular;
        }
        return fontStyle;
    }
}
