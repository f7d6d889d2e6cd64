/*
 * Describes a simple font from the font descriptor held by its owning PdfDocument, and exposes its
 * names, style, encoding, widths and glyphs. Glyph outlines are built on demand: a name or glyph
 * reference resolves to an index, and LoadGlyph runs the descriptor's charstring entry through a
 * builder into the shared glyph writer. The name objects, width table and glyph mapper are each
 * created lazily on first request under their own lock. MeasureString ties these together, turning
 * text into glyph names and summing widths scaled to a font size.
 */
using System;
using System.Collections;

internal partial class SimpleFont : FontBase2,FontInfo
{
    private FontDescriptor fontInfo;

    private GlyphMapper glyphMapper;

    private PdfDocument owner;

    private GlyphWriter glyphWriter;

    private EncodingHelper encoding;

    private System.Collections.ArrayList entries;

    private LanvoDex.General.Paper.Font.Common.FontStyle style;

    private NameValue fontNameObject;

    private NameValue familyNameObject;

    /// <summary>
    /// Each lazily created member has its own lock, so building one does not block requests for
    /// another.
    /// </summary>
    private object fontNameLock=new object();

    private object familyNameLock=new object();

    private object glyphMappingLock=new object();

    private object widthsLock=new object();

    internal SimpleFont(PdfDocument document)
    {
        this.fontInfo=new FontDescriptor();
        this.glyphWriter=new GlyphWriter();
        this.encoding=new EncodingHelper(this);
        this.owner=document;
        this.entries=new System.Collections.ArrayList();
        this.style=default(LanvoDex.General.Paper.Font.Common.FontStyle);
    }

    internal virtual FontDescriptor FontInfo2(){ return fontInfo; }

    internal virtual void SetFontInfo(FontDescriptor value){ fontInfo = value; }

    internal System.Collections.ArrayList GetEntries(){ return entries; }

    public FontOptions CreateDefault(){ return FontDefaults.noo(); }

    public virtual string FontName(){ return this.FontInfo2().aghh().icm(); }

    public virtual string PostScriptName(){ return this.FontInfo2().aghi(); }

    public virtual NameValue FontNameObject()
    {
        lock (fontNameLock)
        {
            // When NameValue.xwm reports a match against a null string, a new name object is built
            // from PostScriptName and cached for later calls.
            if (NameValue.xwm(this.fontNameObject,(string)null))
            {
                fontNameObject=new NameValue(PostScriptName());
            }
            return this.fontNameObject;
        }
    }

    public virtual void SetFontNameObject(NameValue value){ this.fontNameObject = value; }

    public virtual NameValue FamilyNameObject()
    {
        lock (familyNameLock)
        {
            if (NameValue.xwm(this.familyNameObject,(string)null))
            {
                familyNameObject=new NameValue(PostScriptName());
            }
            return this.familyNameObject;
        }
    }

    public virtual void SetFamilyNameObject(NameValue value){ this.familyNameObject = value; }

    public virtual string FamilyName(){ return this.FontInfo2().aghh().ico(); }

    public virtual LanvoDex.General.Paper.Font.Common.FontStyle Style(){ return this.DetectStyle(); }

    public virtual EncodingMap EncodingMap(){ return this.encoding; }

    public virtual IWidthProvider Widths()
    {
        // The width table is created once per font under widthsLock and then reused.
        lock (widthsLock)
        {
            if (this.xuc==null)
            {
                this.xuc=new WidthTable(this);
            }
            return this.xuc;
        }
    }

    public virtual IGlyphMapSource GlyphMapping()
    {
        lock(glyphMappingLock)
        {
            if (this.glyphMapper==null)
            {
                this.glyphMapper=new GlyphMapper(this);
            }
            return this.glyphMapper;
        }
    }

    public virtual GlyphData FindGlyph(string name)
    {
        // Names missing from the lookup table yield null rather than an exception.
        if (this.FontInfo2().aghr().tmb.ContainsKey(name))
        {
            return this.LoadGlyph((int)this.FontInfo2().aghr().tmb[name]);
        }
        return null;
    }

    private GlyphData LoadGlyph(int index)
    {
        GlyphEntry2 entry=this.FontInfo2().aghr().tma[index];
        GlyphData glyph=new GlyphData();
        CharStringBuilder builder=new CharStringBuilder(this.FontInfo2().aghf().kxe());
        OperatorHandler handler=new OperatorHandler(builder,this,glyph);
        // The handler must be attached before the builder runs, since it receives the builder's
        // output for this font and this glyph.
        builder.__n2c624232cdd221771294dfbb(handler);
        try
        {
            // The writer is loaded with this entry's data and reset in the finally block even if
            // building throws, so the next LoadGlyph starts from a fresh state.
            this.glyphWriter.ahwm(entry.qlf());
            builder.__n7902699be42c8a8e46fbbb45(this.glyphWriter);
        }
        finally{ this.glyphWriter.ahwn(); }
        return glyph;
    }

    public virtual GlyphData GetGlyph(FontRef glyphId)
    {
        // A GlyphCode and a GlyphRef both resolve to an index into the same entry table; any other
        // FontRef kind throws FontException.
        GlyphCode code=glyphId as GlyphCode;if (code!=null){ return this.LoadGlyph((int)code.aeci()); }
        GlyphRef reference=glyphId as GlyphRef;if (reference!=null){ return this.LoadGlyph(reference.tpp()); }
        throw new FontException("");
    }

    public virtual FontRef[] GetCharStrings()
    {
        FontRef[] result;
        // Returns null, not an empty array, when the descriptor has no entry table.
        if (this.FontInfo2().aghr() != null && this.FontInfo2().aghr().tma!=null)
        {
            result=new FontRef[this.FontInfo2().aghr().tma.Length];
            int count=0;
            GlyphEntry2[] glyphEntries=this.FontInfo2().aghr().tma;
            for (int i=0; i<glyphEntries.Length; i++)
            {
                GlyphEntry2 entry=glyphEntries[i];
                result[count]=new GlyphRef(entry.qle());
                count++;
            }
            return result;
        }
        return null;
    }

    public virtual LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum GlyphIdType(){ return LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum.ASCIIStringName; }

    public virtual PdfDocument Owner(){ return this.owner; }

    public double MeasureString(string text,double size)
    {
        double total=0d;
        // The mapper's table is keyed by glyph name, and its values are cast to int glyph codes.
        Hashtable map=((GlyphMapper)this.GlyphMapping()).__n5feceb66ffc86f38d952786c();
        for (int i=0; i<text.Length; i++)
        {
            // Each character may map to several candidate names; they are tried in order, and the
            // first that yields a width is added before the loop breaks, so a character adds at
            // most one width and adds nothing if no candidate matches.
            string[] names=GlyphNames.trh().trf(text[i]);
            foreach (string name in names)
            {
                // TrueType fonts read widths from the width table, where zero means no width and
                // the next name is tried; other fonts need the name in the glyph map and a
                // loadable glyph.
                if (this is TrueTypeFont)
                {
                    double width=((WidthTable)this.Widths()).__n0b918943df0962bc7a1824c0(new GlyphRef(name));
                    if (width!=0d)
                    {
                        total+=width;
                        break;
                    }
                }
                else if (map.ContainsKey(name))
                {
                    GlyphData glyph=this.GetGlyph(new GlyphCode((int)map[name]));
                    if (glyph!=null)
                    {
                        total+=glyph.tqn();
                        break;
                    }
                }
            }
        }
        // Widths are thousandths of the font size: glyph widths of 500 and 250 at size 12 give 750
        // × 12 / 1000 = 9.
        return total*size/1000d;
    }

    private LanvoDex.General.Paper.Font.Common.FontStyle DetectStyle()
    {
        LanvoDex.General.Paper.Font.Common.FontStyle result=default(LanvoDex.General.Paper.Font.Common.FontStyle);
        string name=this.FontInfo2().aghh().ico();
        double italicAngle=this.FontInfo2().aghh().icp();
        // Without a family name the italic angle is not consulted, and the result falls through to
        // Regular.
        if (name!=null)
        {
            // Matching is case-insensitive on substrings: "Sans-BoldOblique" becomes
            // "sans-boldoblique" and gets both Bold and Italic.
            string lowerName=name.ToLower();
            if (lowerName.IndexOf("bold")!=-1)
            {
                result|=LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
            }
            if (italicAngle!=0d || lowerName.IndexOf("italic")!=-1 || lowerName.IndexOf("oblique")!=-1)
            {
                result|=LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
            }
        }
        // A font with no detected flags is reported as Regular, never as the empty default value.
        if (result==default(LanvoDex.General.Paper.Font.Common.FontStyle))
        {
            result=LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
        }
        return result;
    }

}
