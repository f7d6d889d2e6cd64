/*
 * Holds a font's names, style, tables and glyph lookup helpers for one file entry, and turns glyph
 * entries into GlyphRun objects. A code entry goes straight to GetGlyphRunForCode, while a name
 * entry is first mapped to a code through the glyph-names hashtables. A code picks a per-glyph
 * table when glyphTables is set, then the code's byte range from tables.ᜇ() is fed through a
 * builder that fills the returned GlyphRun. The primary and secondary names are created lazily
 * from the family name. MeasureString adds up glyph widths and scales the total by size / 1000.
 */
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Common;

internal class FontProgram : FontBase, IFontFace
{
    private string familyName;
    private string fontName;
    private string styleName;
    private sprᰪ table;
    private sprᰪ[] glyphTables;
    private FontStyle style;
    private FileEntry fileEntry;
    private FontNameString primaryName;
    private FontNameString secondaryName;
    private ArrayList entries;
    private object primaryNameLock;
    private object secondaryNameLock;
    private sprṠ glyphMap;
    private sprᰶ tables;
    private FontMetrics metrics;
    private sprᤳ glyphNames;

    /// <summary>
    /// glyphMap, metrics and glyphNames each get a back-reference to this instance. table and the
    /// name strings start null; GetGlyphRunForCode dereferences Table(), so table must be assigned
    /// before any glyph is built.
    /// </summary>
    internal FontProgram(FileEntry A_0)
    {
        this.primaryNameLock = new object();
        this.secondaryNameLock = new object();
        this.glyphMap = new sprṠ(this);
        this.tables = new sprᰶ();
        this.metrics = new FontMetrics(this);
        this.glyphNames = new sprᤳ(this);
        this.fileEntry = A_0;
        // Style() returns default(FontStyle), not Regular, until StyleName is assigned, because
        // ParseStyle runs only in that setter.
        this.style = default(FontStyle);
        this.entries = new ArrayList();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sprᰶ Tables() =>
        this.tables;

    [System.Runtime.CompilerServices.SpecialName]
    internal sprᰪ[] GlyphTables() =>
        this.glyphTables;

    [System.Runtime.CompilerServices.SpecialName]
    internal void GlyphTables(sprᰪ[] A_0) =>
        this.glyphTables = A_0;

    [System.Runtime.CompilerServices.SpecialName]
    public sprᰪ Table() =>
        this.table;

    [System.Runtime.CompilerServices.SpecialName]
    public void Table(
      sprᰪ A_0) =>
        this.table = A_0;

    [System.Runtime.CompilerServices.SpecialName]
    internal ArrayList Entries() =>
        this.entries;

    [System.Runtime.CompilerServices.SpecialName]
    public IFontFactory FontFactory() =>
        sprᰲ.ᜀ();

    IFontFactory IFontFace.ᜀ() =>
        this.FontFactory();

    [System.Runtime.CompilerServices.SpecialName]
    public virtual string FontName() =>
        this.fontName;

    string IFontFace.ᜃ() =>
        this.FontName();

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void FontName(
      string A_0) =>
        this.fontName = A_0;

    [System.Runtime.CompilerServices.SpecialName]
    public virtual string FamilyName() =>
        this.familyName;

    string IFontFace.ᜄ() =>
        this.FamilyName();

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void FamilyName(
      string A_0) =>
        this.familyName = A_0;

    [System.Runtime.CompilerServices.SpecialName]
    public virtual FontNameString PrimaryName()
    {
        // Double-checked creation: the outer check skips the lock once the name exists, and the
        // repeat check under the lock stops two threads from both creating it. A null family name
        // yields a name built from an empty string.
        if (FontNameString.ᜁ(this.primaryName, (string) null))
        {
            lock (this.primaryNameLock)
            {
                if (FontNameString.ᜁ(this.primaryName, (string) null))
                    this.primaryName = new FontNameString(this.FamilyName() != null ? this.FamilyName() : string.Empty);
            }
        }
        return this.primaryName;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void PrimaryName(
      FontNameString A_0) =>
        this.primaryName = A_0;

    [System.Runtime.CompilerServices.SpecialName]
    public virtual FontNameString SecondaryName()
    {
        // Same double-checked creation as PrimaryName, but with its own lock so the two names
        // never contend for one.
        if (FontNameString.ᜁ(this.secondaryName, (string) null))
        {
            lock (this.secondaryNameLock)
            {
                if (FontNameString.ᜁ(this.secondaryName, (string) null))
                    this.secondaryName = new FontNameString(this.FamilyName() != null ? this.FamilyName() : string.Empty);
            }
        }
        return this.secondaryName;
    }

    FontNameString IFontFace.ᜆ() =>
        this.SecondaryName();

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SecondaryName(
      FontNameString A_0) =>
        this.secondaryName = A_0;

    [System.Runtime.CompilerServices.SpecialName]
    public virtual string StyleName() =>
        this.styleName;

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void StyleName(
      string A_0)
    {
        this.styleName = A_0;
        // Recomputing the style here keeps Style() consistent with the name; assigning null gives
        // Regular.
        this.style = this.ParseStyle(this.styleName);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual FontStyle Style() =>
        this.style;

    FontStyle IFontFace.ᜂ() =>
        this.Style();

    [System.Runtime.CompilerServices.SpecialName]
    sprᩮ IFontFace.ᜇ() =>
        this.metrics;

    [System.Runtime.CompilerServices.SpecialName]
    public virtual sprᾕ GlyphMap() =>
        this.glyphMap;

    sprᾕ IFontFace.ᜈ() =>
        this.GlyphMap();

    [System.Runtime.CompilerServices.SpecialName]
    public virtual IGlyphNames GlyphNames() =>
        this.glyphNames;

    IGlyphNames IFontFace.ᜉ() =>
        this.GlyphNames();

    /// <summary>
    /// Code entries are built directly and name entries are resolved first; any other GlyphEntry
    /// type throws FontException.
    /// </summary>
    public virtual GlyphRun GetGlyphRun(GlyphEntry A_0) =>
        A_0 is sprᾼ code ? this.GetGlyphRunForCode(code.ᜂ()) : (A_0 is sprᾄ name ? this.GetGlyphRunByName(name.ᜂ()) : throw new FontException(
      PdfNamedAction.b("", 17)));

    GlyphRun IFontFace.ᜀ(
      GlyphEntry A_0)
    {
        return this.GetGlyphRun(A_0);
    }

    public GlyphRun GetGlyphRunByName(
      string A_0)
    {
        int a = this.LookupGlyphIndex(A_0);
        // -1 is LookupGlyphIndex's not-found value, and it turns into a null result rather than an
        // exception.
        if (a != -1)
            return this.GetGlyphRunForCode(a);
        return null;
    }

    internal int LookupGlyphIndex(
      string A_0)
    {
        // If GlyphNames() returns some other IGlyphNames type, the cast yields null and every name
        // resolves to -1.
        sprᤳ names = this.GlyphNames() as sprᤳ;
        if (names != null)
        {
            Hashtable hashtable = names.ᜁ();
            if (hashtable.ContainsKey((object) A_0))
            {
                // The lookup runs name to char through the hashtable, then char to entry through
                // GlyphNames(); the cast throws if that entry is not a code entry.
                sprᾼ code = (sprᾼ) this.GlyphNames().ᜁ((char) (int) hashtable[(object) A_0]);
                return code.ᜂ();
            }
        }
        return -1;
    }

    public GlyphRun GetGlyphRunForCode(
      int A_0)
    {
        // Starts from the shared table. When per-glyph tables exist, a code rejected by
        // Tables().ᜀ().ᜁ returns null, and a selector byte past the array keeps the shared table;
        // with three tables, a selector of 5 falls back to Table().
        sprᰪ glyphTable = this.Table();
        if (this.glyphTables != null && this.glyphTables.Length != 0)
        {
            if (!this.Tables().ᜀ().ᜁ(A_0))
                return null;
            byte index = this.Tables().ᜀ().ᜀ(A_0);
            if (index < this.glyphTables.Length)
                glyphTable = this.glyphTables[index];
        }
        double num = glyphTable.ᜁ().ᜀ;
        int first;
        int second;
        // first and second bound this code's slice of the tables.ᜇ() data, and that slice later
        // becomes the PathBuffer that font processes.
        this.tables.ᜇ().ᜀ(A_0, out first, out second);
        spr᫊ font = new spr᫊(this.Table().ᜂ().ᜌ);
        GlyphRun glyphRun = new GlyphRun();
        sprᮧ builder = new sprᮧ(font, this, glyphTable, glyphRun);
        // The builder wraps glyphRun, so it is registered on font and given num before font.ᜁ
        // consumes the buffer; that way glyphRun is filled by the time it is returned.
        font.ᜀ((spr᷋) builder);
        builder.jpl().ᜀ(num);
        font.ᜁ(new PathBuffer(this.tables.ᜇ().ᜀ(), first, second));
        return glyphRun;
    }

    GlyphEntry[] IFontFace.ᜊ()
    {
        // One code entry for each value from 0 to the count minus one; index and code advance
        // together, so entry i has code i, and a count of 0 gives an empty array.
        GlyphEntry[] glyphEntries = new GlyphEntry[this.tables.ᜇ().ᜅ()];
        int index = 0;
        int code = 0;
        while (code < this.tables.ᜇ().ᜅ())
        {
            glyphEntries[index] = new sprᾼ(code);
            ++index;
            ++code;
        }
        return glyphEntries;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public GlyphIDTypeEnum GlyphIdType() =>
        GlyphIDTypeEnum.Int32Index;

    GlyphIDTypeEnum IFontFace.ᜋ() =>
        this.GlyphIdType();

    [System.Runtime.CompilerServices.SpecialName]
    FileEntry IFontFace.ᜌ() =>
        this.fileEntry;

    public double MeasureString(
      string A_0,
      double A_1)
    {
        double num = 0.0;
        // Unlike LookupGlyphIndex, this uses the other sprᤳ hashtable, whose values are used
        // directly as glyph codes. The cast throws here instead of giving -1 when GlyphNames() has
        // another type.
        Hashtable hashtable = ((sprᤳ) this.GlyphNames()).ᜂ();
        foreach (int code in A_0)
        {
            // Each character maps through sprᴜ to candidate names. A name found in the table adds
            // its glyph run's ᜃ() value, while unknown names and null runs add nothing.
            string[] strArray = sprᴜ.ᜀ().ᜀ(code);
            foreach (string key in strArray)
            {
                if (hashtable.ContainsKey((object) key))
                {
                    int glyphCode = (int) hashtable[(object) key];
                    GlyphRun glyphRun = this.GetGlyphRun(new sprᾼ(glyphCode));
                    if (glyphRun != null)
                        num += glyphRun.ᜃ();
                }
            }
        }
        // The sum is read as units per 1000 of A_1: a total of 500 at size 12 gives 500 * 12 /
        // 1000 = 6.
        return num * A_1 / 1000.0;
    }

    private FontStyle ParseStyle(
      string A_0)
    {
        FontStyle fontStyle = default(FontStyle);
        if (A_0 != null)
        {
            string lower = A_0.ToLower();
            if (lower.IndexOf(PdfNamedAction.b("", 5)) != -1)
                fontStyle |= FontStyle.Italic;
            if (lower.IndexOf(PdfNamedAction.b("", 5)) != -1)
                fontStyle |= FontStyle.Bold;
        }
        // Regular applies only when no flag matched, which includes null input.
        if (fontStyle == default(FontStyle))
            fontStyle = FontStyle.Regular;
        return fontStyle;
    }
}
