using System;
using System.Runtime;
using System.Linq;
using System.Text;

/// <summary>
/// The TrueType font (TTF) metrics handler.
/// </summary>
internal class TrueTypeMetrics : GlyphMetricsBase
{
    /// <summary>
    /// The reference to the actual parser.
    /// </summary>
    private FontFile fontFile;
    
    /// <summary>
    /// Boundary box of the font produced by parser.
    /// </summary>
    private Rect2 boundingBox;

    /// <summary>
    /// The font matrix.
    /// </summary>
    private Bounds4 fontMatrix;

    /// <summary>
    /// CMAP reference for decoding purposes.
    /// </summary>
    [Obsolete("please use TTFFont.Encoding.DecodeToGID(char unicode) => GetGlyphWidth(glyphId) instead")]
    private TableBase cmapTable;

    /// <summary>
    /// Lock object for the <see cref="boundingBox"/> property.
    /// </summary>
    private object boundingBoxLock = new object();

    /// <summary>
    /// Lock object for the <see cref="fontMatrix"/> property.
    /// </summary>
    private object matrixLock = new object();

    /// <summary>
    /// Initializes a new instance of the <see cref="TrueTypeMetrics"/> class.
    /// </summary>
    /// <param name="parser">The TTF file parser object.</param>
    public TrueTypeMetrics(FontFile parser)
    {
        // The cmap is looked up only when a parser is given. If the parser is null or no table is
        // found, cmapTable stays null and GetCharWidth returns 0 for every character.
        this.fontFile = parser;
        if (parser != null)
        {
            if (!(parser.ᜐ() == null))
            {
                TableBase[] tables;
                // Only the first returned table is kept. A null or empty result leaves cmapTable
                // unset.
                if ((!((tables = parser.ᜐ().ᜁ(3, 1)) == null)) && (tables.Length > 0L))
                {
                    this.cmapTable = tables[0L];
                }
            }
        }
    }
    /// <summary>
    /// Gets the glyph width of the specified character.
    /// </summary>
    /// <param name="code">The character to get the width of.</param>
    /// <returns>The font width value of 0-1 range.</returns>
    [Obsolete("please use TTFFont.Encoding.DecodeToGID(char unicode) => GetGlyphWidth(glyphId) instead")]
    internal double GetCharWidth(char code)
    {
        if (this.cmapTable == null)
        {
            return 0.0;
        }
        // Character code 0 is never looked up and always has zero width.
        if (code == 0)
        {
            return 0.0;
        }
        int glyphId = cmapTable.ᜀ(code);
        HorizontalMetricsTable.HorizontalMetricList metrics = this.fontFile.ᜈ().HorizontalMetrics;
        // An unmapped character (negative id) or an absent or empty metrics list gives zero width
        // rather than an exception.
        if (glyphId < 0 || metrics == null || metrics.Count == 0)
        {
            return 0.0;
        }
        if (glyphId >= metrics.Count)
        {
            // Glyphs beyond the last metric record share its advance width.
            glyphId = metrics.Count - 1;
        }
        HorizontalMetricsTable.HorizontalMetricRecord metric = metrics[glyphId];
        // The advance width is divided by the same value UnitsPerEm reads, so the result is a
        // fraction of the em. For example, 1024 / 2048 = 0.5.
        return (double)metric.AdvanceWidth / (double)((double)this.fontFile.ᜁ().ᜌ());
    }
    /// <summary>
    /// Gets the width of the character by its name or its code.
    /// </summary>
    /// <param name="code">The code or the name of the character to get the width of.</param>
    /// <returns>The glyph width in font units.</returns>
    public override double GetGlyphWidth2(ChangeInfo code)
    {
        CodePoint codePoint = code as CodePoint;
        // Input that fails this check goes to the base implementation. Only the other path reads
        // the metrics table, and it returns font units, not the 0-1 fraction of GetCharWidth.
        if (!CodePoint.ᜀ(codePoint, null))
        {
            return base.GetGlyphWidth2(code);
        }
        // With a single record, every glyph index gets that record's advance width.
        if (this.fontFile.ᜈ().HorizontalMetrics.Count == 1)
        {
            return this.fontFile.ᜈ().HorizontalMetrics[0].AdvanceWidth;
        }
        // Unlike GetCharWidth, an index past the last record is not clamped to it. The width comes
        // from fontFile.ᜅ() instead.
        if (codePoint.ᜂ() > this.fontFile.ᜈ().HorizontalMetrics.Count - 1)
        {
            return this.fontFile.ᜅ().ᜂ();
        }
        return this.fontFile.ᜈ().HorizontalMetrics[codePoint.ᜂ()].AdvanceWidth;
    }
    /// <summary>
    /// Gets or sets the Ascent of the font.
    /// </summary>
    public override double Ascent
    {
        get
        {
            // A missing table reads as 0 and makes the setter do nothing.
            if (this.fontFile.ᜅ() == null)
            {
                return 0.0;
            }
            return this.fontFile.ᜅ().ᜁ();
        }
        set
        {
            if (this.fontFile.ᜅ() != null)
            {
                // The cast to short drops any fraction. A value outside the short range gives an
                // unspecified result in an unchecked context.
                this.fontFile.ᜅ().ᜀ((short)value);
            }
        }
    }
    /// <summary>
    /// Gets or sets the Descent of the font.
    /// </summary>
    public override double Descent
    {
        get
        {
            if (this.fontFile.ᜅ() == null)
            {
                return 0.0;
            }
            return this.fontFile.ᜅ().ᜄ();
        }
        set
        {
            if (this.fontFile.ᜅ() != null)
            {
                this.fontFile.ᜅ().ᜁ((short)value);
            }
        }
    }
    /// <summary>
    /// Gets the LineGap of the font.
    /// </summary>
    public override double LineGap
    {
        get
        {
            if (this.fontFile.ᜅ() == null)
            {
                return 0.0;
            }
            return this.fontFile.ᜅ().ᜀ();
        }
    }
    /// <summary>
    /// Gets the WinAscent of the font.
    /// </summary>
    public override double WinAscent
    {
        get
        {
            if (this.fontFile.ᜋ() == null)
            {
                return this.Ascent;
            }
            return this.fontFile.ᜋ().pme();
        }
    }
    /// <summary>
    /// Gets the WinDescent of the font.
    /// </summary>
    public override double WinDescent
    {
        get
        {
            if (this.fontFile.ᜋ() == null)
            {
                return this.LineGap;
            }
            return this.fontFile.ᜋ().ᜌ();
        }
    }
    /// <summary>
    /// Gets the typographic line gap of the font.
    /// </summary>
    public override double TypoLineGap
    {
        get
        {
            if (this.fontFile.ᜋ() == null)
            {
                return this.Descent;
            }
            return this.fontFile.ᜋ().pmd();
        }
    }
    /// <summary>
    /// Gets the BBox of the font.
    /// </summary>
    public override Rect2 BoundingBox
    {
        get
        {
            // Double-checked lazy initialization builds the box once under its lock. Later changes
            // to the font data are not reflected in the cached box.
            if (this.boundingBox == null)
            {
                lock (this.boundingBoxLock)
                {
                    if (this.boundingBox == null)
                    {
                        if (this.fontFile.ᜁ() != null)
                        {
                            this.boundingBox = new Rect2((double)this.fontFile.ᜁ().ᜈ(), (double)this.fontFile.ᜁ().ᜇ(), (double)this.fontFile.ᜁ().ᜅ(), (double)this.fontFile.ᜁ().ᜄ());
                        }
                        else
                        {
                            // A zero box is cached instead of null, so the lookup is not retried
                            // on later reads.
                            this.boundingBox = new Rect2(0.0, 0.0, 0.0, 0.0);
                        }
                    }
                }
            }
            return this.boundingBox;
        }
    }
    /// <summary>
    /// Gets the font matrix.
    /// </summary>
    public override Bounds4 FontMatrix
    {
        get
        {
            if (this.fontMatrix == null)
            {
                lock (this.matrixLock)
                {
                    if (this.fontMatrix == null)
                    {
                        // The matrix is [1/upm, 0, 0, 1/upm, 0, 0], scaling font units to text
                        // space. For example, upm 2048 gives 0.00048828125. It is cached, so
                        // setting UnitsPerEm afterwards leaves the old scale.
                        double[] values = new double[6];
                        values[0] = (1.0 / (double)this.UnitsPerEm);
                        values[3] = (1.0 / (double)this.UnitsPerEm);
                        this.fontMatrix = new Bounds4(values);
                    }
                }
            }
            return this.fontMatrix;
        }
    }
    /// <summary>
    /// Computes the kerning for a character pair.
    /// </summary>
    /// <param name="left">Char code.</param>
    /// <param name="right">Char code.</param>
    /// <returns>Kerning value.</returns>
    public override double GetKerning(ChangeInfo left, ChangeInfo right)
    {
        // Pairs held by the base class take priority, and the font's own table is not consulted
        // while any exist.
        if (this.jbh.Count > 0)
        {
            return base.GetKerning(left, right);
        }
        if (this.fontFile.ᜄ() == null)
        {
            return 0.0;
        }
        // With no table, or a table with no pairs, the kerning is 0.
        if (this.fontFile.ᜄ().ᜀ().jbh.Count <= 0)
        {
            return 0.0;
        }
        return this.fontFile.ᜄ().ᜀ().ᜀ(left, right);
    }
    /// <summary>
    /// Gets or sets the size of the font unit.
    /// </summary>
    public override uint UnitsPerEm
    {
        get
        {
            if (this.fontFile.ᜁ() != null)
            {
                return this.fontFile.ᜁ().ᜌ();
            }
            // With no table the default 1000 is reported, and the setter has no effect.
            return 1000u;
        }
        set
        {
            if (this.fontFile.ᜁ() != null)
            {
                this.fontFile.ᜁ().ᜀ(value);
            }
        }
    }
    /// <summary>
    /// Gets the string hash code of specified character name or character code.
    /// </summary>
    /// <param name="code">Character name or code.</param>
    /// <returns>Hash code.</returns>
    public override int GlyphHash(ChangeInfo code)
    {
        CodePoint codePoint = code as CodePoint;
        // Code points hash by their ᜂ() value, so two instances with the same value get the same
        // hash.
        if (CodePoint.ᜀ(codePoint, null))
        {
            return codePoint.ᜂ().GetHashCode();
        }
        return code.GetHashCode();
    }
}
