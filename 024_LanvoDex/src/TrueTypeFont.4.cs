/*
 * Holds a parsed font program: the encoding with its charstrings, the font dicts, the name and
 * style strings, and the cmap, name and glyph-name helpers. ResolveGlyph sends index codes to
 * GetGlyph and name codes through FindGlyph and IndexOfName to GetGlyph. GetGlyph picks a font
 * dict, then runs the charstring parser with a GlyphRunner to fill a new Glyph. CurrentTable must
 * be set before any glyph lookup. Family and style handles are created lazily under separate
 * locks.
 */
using System;

using LanvoDex.Annotations;

using LanvoDex.General.Paper.Font.Common;

using System.Collections;

internal class TrueTypeFont : FontProgramBase, IFontProgram
{
    private EncodingMap encoding;

    private FontDict[] tables;

    private string fontName;

    private string familyName;

    private FontDict currentTable;

    private IFontData fontData;

    private NameRecord familyHandle;

    private NameRecord styleHandle;

    /// <summary>
    /// Each handle has its own lock, so initialising one never waits on the other.
    /// </summary>
    private object familyHandleLock;

    private object styleHandleLock;

    private FontStyle style;

    private string styleName;

    private CmapTable cmapTable;

    private NameTable nameTable;

    private GlyphNameMap glyphMap;

    private System.Collections.ArrayList pending;

    /// <summary>
    /// The helpers receive this instance and are bound to it. The tables and CurrentTable start
    /// null and must be assigned before GetGlyph runs. Style stays at its default until the
    /// StyleName setter runs.
    /// </summary>
    internal TrueTypeFont(IFontData data)
    {
        this.familyHandleLock = new object();
        this.styleHandleLock = new object();
        this.cmapTable = new CmapTable(this);
        this.encoding = new EncodingMap();
        this.nameTable = new NameTable(this);
        this.glyphMap = new GlyphNameMap(this);
        this.fontData = data;
        this.style = default(FontStyle);
        this.pending = new System.Collections.ArrayList();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal EncodingMap Encoding()
    {
        return this.encoding;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal FontDict[] Tables()
    {
        return this.tables;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Tables(FontDict[] value)
    {
        this.tables = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public FontDict CurrentTable()
    {
        return this.currentTable;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void CurrentTable(FontDict value)
    {
        this.currentTable = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.ArrayList Pending()
    {
        return this.pending;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IFontSettings Settings()
    {
        // Returns the shared default settings on every call, not settings held per font.
        return FontSettings.Default();
    }

    IFontSettings IFontProgram.Settings()
    {
        return this.Settings();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual string FontName()
    {
        return this.fontName;
    }

    string IFontProgram.FontName()
    {
        return this.FontName();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void FontName(string value)
    {
        this.fontName = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual string FamilyName()
    {
        return this.familyName;
    }

    string IFontProgram.FamilyName()
    {
        return this.FamilyName();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void FamilyName(string value)
    {
        this.familyName = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual NameRecord FamilyHandle()
    {
        // Double-checked lazy creation. The unlocked test skips the lock once the handle exists,
        // and the second test inside the lock stops two threads from each creating a record. A
        // null FamilyName becomes an empty string.
        if (NameRecord.AreEqual(this.familyHandle, (string)null))
        {
            lock (this.familyHandleLock)
            {
                if (NameRecord.AreEqual(this.familyHandle, (string)null))
                {
                    this.familyHandle = new NameRecord((this.FamilyName() != null) ? this.FamilyName() : string.Empty);
                }
            }
        }
        return this.familyHandle;
    }

    NameRecord IFontProgram.FamilyHandle()
    {
        return this.FamilyHandle();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void FamilyHandle(NameRecord value)
    {
        // Bypasses the lock, so the next FamilyHandle call returns this record as is.
        this.familyHandle = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual NameRecord StyleHandle()
    {
        // Same double-checked pattern as FamilyHandle, under its own lock.
        if (NameRecord.AreEqual(this.styleHandle, (string)null))
        {
            lock (this.styleHandleLock)
            {
                if (NameRecord.AreEqual(this.styleHandle, (string)null))
                {
                    this.styleHandle = new NameRecord((this.FamilyName() != null) ? this.FamilyName() : string.Empty);
                }
            }
        }
        return this.styleHandle;
    }

    NameRecord IFontProgram.StyleHandle()
    {
        return this.StyleHandle();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void StyleHandle(NameRecord value)
    {
        this.styleHandle = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual string StyleName()
    {
        return this.styleName;
    }

    string IFontProgram.StyleName()
    {
        return this.StyleName();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void StyleName(string value)
    {
        this.styleName = value;
        // Reparsing here keeps Style in step with StyleName, and this setter is the only place the
        // style field is updated after construction.
        this.style = this.ParseStyle(this.styleName);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual FontStyle Style()
    {
        return this.style;
    }

    FontStyle IFontProgram.Style()
    {
        return this.Style();
    }

    [System.Runtime.CompilerServices.SpecialName]
    INameTable IFontProgram.NameTable()
    {
        return this.nameTable;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual ICmapSource CmapTable()
    {
        return this.cmapTable;
    }

    ICmapSource IFontProgram.CmapTable()
    {
        return this.CmapTable();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual IGlyphMap GlyphMap()
    {
        return this.glyphMap;
    }

    IGlyphMap IFontProgram.GlyphMap()
    {
        return this.GlyphMap();
    }

    public virtual Glyph ResolveGlyph(CodeOperand code)
    {
        GlyphIndexCode indexCode;
        NameCode nameCode;
        if (GlyphIndexCode.NotEqual(indexCode = code as GlyphIndexCode, null))
        {
            return this.GetGlyph(indexCode.Index());
        }
        if (CodeOperand.NotEqual(nameCode = code as NameCode, null))
        {
            return this.FindGlyph(nameCode.Name());
        }
        // Reached for any code that is neither a GlyphIndexCode nor a NameCode.
        throw new FontException(Pdf3DAnnotation.DecodeString("뉀鄂ꥄ", 8));
    }

    Glyph IFontProgram.ResolveGlyph(CodeOperand code)
    {
        return this.ResolveGlyph(code);
    }

    public Glyph FindGlyph(string name)
    {
        int index = this.IndexOfName(name);
        // IndexOfName signals an unknown name with -1, which becomes a null glyph.
        if (index == -1)
        {
            return null;
        }
        return this.GetGlyph(index);
    }

    /// <summary>
    /// Translates a name in two steps: NameToCode gives a char code, then CodeFor maps that code to
    /// a GlyphIndexCode. The result is -1 when the glyph map is not a GlyphNameMap or the name is
    /// absent. The unbox requires the stored value to be a boxed int.
    /// </summary>
    internal int IndexOfName(string name)
    {
        Hashtable codes;
        GlyphNameMap map = this.GlyphMap() as GlyphNameMap;
        if (map == null)
        {
            return -1;
        }
        codes = map.NameToCode();
        if (!codes.ContainsKey(name))
        {
            return -1;
        }
        GlyphIndexCode code = (GlyphIndexCode)this.GlyphMap().CodeFor((char)(int)codes[name]);
        return code.Index();
    }

    public Glyph GetGlyph(int glyphId)
    {
        int offset;
        int length;
        double nominalWidth = 0.0;
        // CurrentTable is the default dict. When tables exist, FontDictSelect maps the glyph id to
        // a table index, and an out-of-range index keeps the default; with two tables, index 3
        // falls back to CurrentTable.
        FontDict dict = this.CurrentTable();
        if (this.tables != null && this.tables.Length != 0)
        {
            byte dictIndex = this.Encoding().FontDictSelect().IndexOf(glyphId);
            if (dictIndex < this.tables.Length)
            {
                dict = this.tables[(int)dictIndex];
            }
        }
        // The chosen dict's nominal width seeds the runner state before parsing.
        nominalWidth = dict.PrivateDict().NominalWidth;
        this.encoding.CharStrings().GetRange(glyphId, out offset, out length);
        // Global subroutines always come from CurrentTable's parent, whichever dict was selected
        // above.
        CharStringParser parser = new CharStringParser(this.CurrentTable().Parent().GlobalSubroutines);
        Glyph glyph = new Glyph();
        GlyphRunner runner = new GlyphRunner(parser, this, dict, glyph);
        // The handler and nominal width must be in place before Parse, because Parse drives the
        // runner that fills the glyph.
        parser.SetHandler(runner);
        runner.State().SetNominalWidth(nominalWidth);
        parser.Parse(new CodeRange(this.encoding.CharStrings().Data(), offset, length));
        return glyph;
    }

    CodeOperand[] IFontProgram.AllCodes()
    {
        // Produces one GlyphIndexCode per charstring, in order; a count of 3 yields indices 0, 1
        // and 2.
        CodeOperand[] array = new CodeOperand[this.encoding.CharStrings().Count()];
        int num = 0;
        int num2 = 0;
        while (num2 < this.encoding.CharStrings().Count())
        {
            array[num] = new GlyphIndexCode(num2);
            num++;
            num2++;
        }
        return array;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public GlyphIDTypeEnum GlyphIdType()
    {
        return GlyphIDTypeEnum.Int32Index;
    }

    GlyphIDTypeEnum IFontProgram.GlyphIdType()
    {
        return this.GlyphIdType();
    }

    [System.Runtime.CompilerServices.SpecialName]
    IFontData IFontProgram.FontData()
    {
        return this.fontData;
    }

    public double MeasureText(string text, double size)
    {
        double num = 0.0;
        // For each character, GlyphNameList supplies candidate names. The first name that is in
        // NameToGlyph and resolves to a glyph adds its width, and a character with no such name
        // adds nothing.
        Hashtable glyphs = ((GlyphNameMap)this.GlyphMap()).NameToGlyph();
        for (int c = 0; c < text.Length; c++)
        {
            string[] array = GlyphNameList.Instance().NamesFor((int)text[c]);
            for (int i = 0; i < array.Length; i++)
            {
                string name = array[i];
                if (!glyphs.ContainsKey(name))
                {
                    continue;
                }
                int glyphId = (int)glyphs[name];
                // ResolveGlyph is virtual; an override that returns null, such as one filtering by
                // options, makes the loop try the next candidate name.
                Glyph glyph = this.ResolveGlyph(new GlyphIndexCode(glyphId));
                if (glyph == null)
                {
                    continue;
                }
                num += glyph.Width();
                break;
            }
        }
        // Widths are in units per 1000 of the size, so glyph widths of 500 and 600 at size 12 give
        // 1100 × 12 / 1000 = 13.2.
        return num * size / 1000.0;
    }

    private FontStyle ParseStyle(string name)
    {
        FontStyle result = default(FontStyle);
        if (name != null)
        {
            // Lowercasing makes both substring checks case-insensitive; one marker sets Italic and
            // the other sets Bold, and both may apply.
            string lower = name.ToLower();
            if (lower.IndexOf(Pdf3DAnnotation.DecodeString("", 17)) != -1)
            {
                result |= FontStyle.Italic;
            }
            if (lower.IndexOf(Pdf3DAnnotation.DecodeString("뉆鄨ꥹ艋", 17)) != -1)
            {
                result |= FontStyle.Bold;
            }
        }
        // A null name or one with neither marker ends up as Regular rather than the empty default
        // flags.
        if (result == default(FontStyle))
        {
            result = FontStyle.Regular;
        }
        return result;
    }
}
