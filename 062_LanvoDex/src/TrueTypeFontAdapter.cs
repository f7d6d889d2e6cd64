/*
 * Answers the QuoteModelBase measurement queries from a TTFFont's tables. Glyph widths come from
 * the 'hmtx' metric list, and vertical metrics come from the OS/2 table with the 'hhea' values as
 * fallback. The units per em and the bounding box come from the 'head' table. Kerning is handed to
 * the font's kerning model when this adapter's own curve store is empty. The bounding box and the
 * scaling matrix are built once on first request and then cached. Most getters check that their
 * table exists, but the width methods use the 'hmtx' table without a check.
 */
using System;

internal class TrueTypeFontAdapter : QuoteModelBase
{
    TTFFont ttfFont;
    FontBoundingBox boundingBox;
    TransformMatrix2 transform;
    [Obsolete("please use TTFFont.Encoding.DecodeToGID(char unicode) => GetGlyphWidth(glyphId) instead")]
    HorizontalMetric cgim;
    /// <summary>
    /// headLock guards the lazy creation of boundingBox and transfmLock guards transform, so the
    /// two caches never wait on each other.
    /// </summary>
    object headLock = new object();
    object transfmLock = new object();

    public TrueTypeFontAdapter(TTFFont font)
    {
        ttfFont = font;

        if (font != null
            && font.GetCharacterToGlyphMap() != null)
        {
            // Only the first returned map is kept; if there is none, cgim stays null and
            // GetCharWidth always returns 0.
            HorizontalMetric[] templates = font.GetCharacterToGlyphMap().GetMaps(3, 1);

            if (templates != null
                && templates.Length > 0)
                this.cgim = templates[0];
        }
    }

    /// <summary>
    /// Obsolete!
    /// Gets a width of the glyph which corresponds the specified chararacter.
    /// </summary>
    /// <param name="unicode"></param>
    /// <returns></returns>
    [Obsolete("please use TTFFont.Encoding.DecodeToGID(char unicode) => GetGlyphWidth(glyphId) instead")]
    internal double GetCharWidth(char unicode)
    {
        double width = 0;

        // Character 0 and a missing map both give width 0 without touching the metrics table.
        if (0 != unicode
            && null != cgim)
        {
            // Glyph ids past the long metrics count share the last advance width.
            int glyphId = cgim.GetGlyphId(unicode);
            HorizontalMetricsTable.HorizontalMetric blok = this.ttfFont.GetHorizontalMetricsTable().Metrics[Math.Min(glyphId, this.ttfFont.GetHorizontalMetricsTable().Metrics.Count - 1)];
            // The width is returned as a fraction of the em, for example an advance of 1024 with
            // 2048 units per em gives 0.5.
            width = (double)blok.AdvanceWidth / (double)this.ttfFont.GetFontHeader().UnitsPerEm();
        }

        return width;
    }

    /// <summary>
    /// Gets the width for the specified glyph.
    /// </summary>
    /// <param name="glyphInfo"></param>
    /// <returns></returns>
    public override double MeasureGlyph(EquatableKey glyphInfo)
    {
        IntBox character = glyphInfo as IntBox;
        // The as-cast yields null for keys that are not IntBox; those are measured by the base
        // class.
        if (!IntBox.NotEqualTo(character, null))
            return base.MeasureGlyph(glyphInfo);

        double width;
        // With a single long metric, every glyph shares its advance width, so the glyph id is not
        // needed.
        if (this.ttfFont.GetHorizontalMetricsTable().Metrics.Count == 1)
        {
            width = this.ttfFont.GetHorizontalMetricsTable().Metrics[0].AdvanceWidth;
        }
        else if (character.Value2 > this.ttfFont.GetHorizontalMetricsTable().Metrics.Count - 1)
            width = this.ttfFont.GetHorizontalMetricsTable().Metrics[this.ttfFont.GetHorizontalMetricsTable().Metrics.Count - 1].AdvanceWidth;
        else
            width = this.ttfFont.GetHorizontalMetricsTable().Metrics[character.Value2].AdvanceWidth;

        // Unlike GetCharWidth, the width stays in unscaled design units and is not divided by
        // units per em.
        return width;
    }

    public override double Origin()
    {
        if (this.ttfFont.GetTextOutHeader() != null)
            return this.ttfFont.GetTextOutHeader().Ascender();

        return 0;
    }

    public override void SetAscent(double value)
    {
        // The cast to short drops any fraction, so 812.7 is stored as 812.
        if (this.ttfFont.GetTextOutHeader() != null)
            this.ttfFont.GetTextOutHeader().SetAscender((short)value);
    }

    public override double Scale()
    {
        if (this.ttfFont.GetTextOutHeader() != null)
            return this.ttfFont.GetTextOutHeader().Descender();

        return 0;
    }

    public override void SetScale(double value)
    {
        if (this.ttfFont.GetTextOutHeader() != null)
            this.ttfFont.GetTextOutHeader().SetDescender((short)value);
    }

    public override double XHeight()
    {
        if (this.ttfFont.GetTextOutHeader() != null)
            return this.ttfFont.GetTextOutHeader().LineGap();

        return 0;
    }

    public override double Ascent()
    {
        if (this.ttfFont.GetOS2() != null)
            return this.ttfFont.GetOS2().TypoAscender();

        // Without OS/2 this returns the 'hhea' ascender through Origin().
        return Origin();
    }

    /// <summary>
    /// Gets the line gap height of the font, in unscaled design units.
    /// </summary>
    public override double LineGap()
    {
        if (this.ttfFont.GetOS2() != null)
            return this.ttfFont.GetOS2().TypoLineGap();

        // Without OS/2 this falls back to XHeight, which returns the 'hhea' line gap.
        return XHeight();
    }

    public override double Descent()
    {
        if (this.ttfFont.GetOS2() != null)
            return this.ttfFont.GetOS2().TypoDescender();

        // Without OS/2 this falls back to Scale, which returns the 'hhea' descender.
        return Scale();
    }

    /// <summary>
    /// Gets font's boundingbox, in unscaled design units.
    /// </summary>
    public override FontBoundingBox Count()
    {
        // Double-checked locking: the unlocked test skips the lock once the box exists, and the
        // second test stops two threads from both building it.
        if (boundingBox == null)
        {
            lock (headLock)
            {
                if (boundingBox == null)
                {
                    // A font without a 'head' table gets an all-zero box instead of null.
                    if (this.ttfFont.GetFontHeader() == null)
                        boundingBox = new FontBoundingBox(0d, 0d, 0d, 0d);
                    else
                        boundingBox = new FontBoundingBox(
                            this.ttfFont.GetFontHeader().XMin(),
                            this.ttfFont.GetFontHeader().YMin(),
                            this.ttfFont.GetFontHeader().XMax(),
                            this.ttfFont.GetFontHeader().YMax());
                }
            }
        }

        return boundingBox;
    }

    public override TransformMatrix2 IsValid()
    {
        if (transform == null)
        {
            lock (transfmLock)
            {
                if (transform == null)
                {
                    // Entries 1, 2, 4 and 5 stay zero, so the matrix scales only and has no skew
                    // or offset.
                    double[] matrix = new double[6];
                    // Design units are mapped to the em, so with 2048 units per em both scale
                    // entries are 1/2048.
                    matrix[0] = 1d / Extent();
                    matrix[3] = 1d / Extent();
                    transform = new TransformMatrix2(matrix);
                }
            }
        }

        return transform;
    }

    public override double Measure(EquatableKey first, EquatableKey second)
    {
        // Curves stored on this adapter take priority over the font's kerning table.
        if (curveStore.Count > 0)
            return base.Measure(first, second);

        if (this.ttfFont.GetKerning() != null
            && this.ttfFont.GetKerning().GetModel().curveStore.Count > 0)
            return this.ttfFont.GetKerning().GetModel().Measure(first, second);

        return 0;
    }

    public override uint Extent()
    {
        // 1000 is used when there is no 'head' table, which also keeps the divisions in IsValid
        // away from zero.
        if (this.ttfFont.GetFontHeader() == null)
            return 1000u;

        return this.ttfFont.GetFontHeader().UnitsPerEm();
    }

    public override void SetCount(uint value)
    {
        if (this.ttfFont.GetFontHeader() != null)
            this.ttfFont.GetFontHeader().SetUnitsPerEm(value);
    }

    public override int GetMetrics(EquatableKey glyphInfo)
    {
        IntBox character = glyphInfo as IntBox;
        // For IntBox keys the hash comes from Value2 alone.
        if (IntBox.NotEqualTo(character, null))
            return character.Value2.GetHashCode();

        return glyphInfo.GetHashCode();
    }
}
