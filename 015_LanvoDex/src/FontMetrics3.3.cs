/*
 * Supplies font metrics for the font object held in a GraphicsState2, reading advance widths,
 * vertical metrics, extents, units per em and kerning from the tables that object exposes through
 * its accessor methods. Each getter first checks whether the table it needs is present, and
 * returns a fallback value when it is not. The bounds and the scaling transform are built once on
 * first use and then cached, each under its own lock. The setters write straight through to the
 * font's tables and do nothing when the table is missing.
 */
using System;
using System.Runtime.CompilerServices;

internal class FontMetrics3 : FontMetricsBase, IShapeState
{
    /// <summary>
    /// Every table read here comes from this object. Only the constructor checks it for null, so
    /// the other members need a non-null font.
    /// </summary>
    private GraphicsState2 font;
    private BoundingBox bounds;
    private AffineTransform transform;
    /// <summary>
    /// The two locks are separate, so building the bounds and building the transform do not block
    /// each other.
    /// </summary>
    private object boundsLock = new object();
    private object transformLock = new object();
    [Obsolete("please use TTFFont.Encoding.DecodeToGID(char unicode) => GetGlyphWidth(glyphId) instead")]
    private CMapMapping cmap;

    public FontMetrics3(GraphicsState2 font)
    {
        this.font = font;
        if (font != null && font.Shading() != null)
        {
            CMapMapping[] tableArray1 = font.Shading().FindCMaps(3, 1);
            if (tableArray1 != null && tableArray1.Length > 0)
            {
                // Only the first match is kept.
                this.cmap = tableArray1[0];
            }
        }
    }

    [Obsolete("please use TTFFont.Encoding.DecodeToGID(char unicode) => GetGlyphWidth(glyphId) instead")]
    internal double GetGlyphWidth2(char character)
    {
        if (this.cmap == null)
        {
            return 0.0;
        }
        if (character == '\0')
        {
            return 0.0;
        }
        int glyphIndex = this.cmap.GetGlyphIndex(character);
        // Glyph indices past the end of the metrics list are clamped to its last entry, so index 9
        // with 4 entries reads entry 3.
        HmtxTable.HorizontalMetric metric = this.font.Opacity().Metrics()[Math.Min(glyphIndex, this.font.Opacity().Metrics().Count() - 1)];
        // Dividing by units per em gives a width in em units: an advance of 500 with 1000 units
        // per em gives 0.5.
        return ((double) metric.advanceWidth) / ((double) this.font.Fill().GetUnitsPerEm());
    }

    /// <summary>
    /// Unlike GetGlyphWidth2, this returns the raw advance in font units without dividing by units
    /// per em. Values that are not a GlyphCode fall through to the base character width.
    /// </summary>
    public override double GetAdvanceWidth(ValueEquatable value)
    {
        double num;
        GlyphCode code = value as GlyphCode;
        if (code == null)
        {
            return base.GetCharWidth(value);
        }
        // A single entry serves every glyph id.
        if (this.font.Opacity().Metrics().Count() == 1)
        {
            num = this.font.Opacity().Metrics()[0].advanceWidth;
        }
        else if (code.GetGlyphId() > (this.font.Opacity().Metrics().Count() - 1))
        {
            num = this.font.Opacity().Metrics()[this.font.Opacity().Metrics().Count() - 1].advanceWidth;
        }
        else
        {
            num = this.font.Opacity().Metrics()[code.GetGlyphId()].advanceWidth;
        }
        return num;
    }

    [SpecialName]
    public override double GetLineGap()
    {
        // Vertical metrics come from the Dash() table, and each of these getters returns 0 without
        // it.
        if (this.font.Dash() == null)
        {
            return 0.0;
        }
        return this.font.Dash().GetLineGap();
    }

    [SpecialName]
    public override double GetAscent()
    {
        if (this.font.Dash() == null)
        {
            return 0.0;
        }
        return this.font.Dash().GetAscender();
    }

    [SpecialName]
    public override double GetDescent()
    {
        if (this.font.Dash() == null)
        {
            return 0.0;
        }
        return this.font.Dash().GetDescender();
    }

    [SpecialName]
    public override double GetMinX()
    {
        // Without the Resource() table, the minimum x comes from the inherited MiterLimit() value;
        // GetMinY and GetMaxX fall back the same way.
        if (this.font.Resource() == null)
        {
            return this.MiterLimit();
        }
        return this.font.Resource().GetMinX();
    }

    [SpecialName]
    public override double GetMinY()
    {
        if (this.font.Resource() == null)
        {
            return this.Rotation();
        }
        return this.font.Resource().GetMinY();
    }

    [SpecialName]
    public override BoundingBox GetBounds()
    {
        // Double-checked locking: the outer test skips the lock once the box is built, and the
        // inner test stops a thread that waited on the lock from building it a second time.
        // Because the box is computed only once, later changes to the Fill() extents are not seen.
        if (this.bounds == null)
        {
            lock (this.boundsLock)
            {
                if (this.bounds == null)
                {
                    if (this.font.Fill() == null)
                    {
                        // A missing Fill() table yields an empty box at the origin.
                        this.bounds = new BoundingBox(0.0, 0.0, 0.0, 0.0);
                    }
                    else
                    {
                        this.bounds = new BoundingBox((double) this.font.Fill().GetXMin(), (double) this.font.Fill().GetYMin(), (double) this.font.Fill().GetXMax(), (double) this.font.Fill().GetYMax());
                    }
                }
            }
        }
        return this.bounds;
    }

    [SpecialName]
    public override double GetMaxX()
    {
        if (this.font.Resource() == null)
        {
            return this.MiterLimit();
        }
        return this.font.Resource().GetMaxX();
    }

    [SpecialName]
    public override AffineTransform GetTransform()
    {
        if (this.transform == null)
        {
            lock (this.transformLock)
            {
                if (this.transform == null)
                {
                    // Scales both axes by 1/Flags() with no translation, so a Flags() value of
                    // 2048 gives a scale of 1/2048 on x and y.
                    this.transform = new AffineTransform(new double[] { 1.0 / this.Flags(), 0.0, 0.0, 1.0 / this.Flags(), 0.0, 0.0 });
                }
            }
        }
        return this.transform;
    }

    public override double GetKerning(ValueEquatable first, ValueEquatable second)
    {
        // Pairs held by this object take priority. The Join() table's metrics are used only when
        // this object has no pairs, and 0 is returned when neither has any.
        if (this.KerningPairs.Count > 0)
        {
            return base.Multiply(first, second);
        }
        if (this.font.Join() == null)
        {
            return 0.0;
        }
        if (this.font.Join().GetMetrics().KerningPairs.Count <= 0)
        {
            return 0.0;
        }
        return this.font.Join().GetMetrics().Multiply(first, second);
    }

    [SpecialName]
    public override uint GetUnitsPerEm()
    {
        if (this.font.Fill() == null)
        {
            // Falls back to 1000 units per em when the Fill() table is missing.
            return 0x3e8;
        }
        return this.font.Fill().GetUnitsPerEm();
    }

    [SpecialName]
    public override void SetUnitsPerEm(uint value)
    {
        // Without a Fill() table the value is silently dropped.
        if (this.font.Fill() != null)
        {
            this.font.Fill().SetUnitsPerEm(value);
        }
    }

    [SpecialName]
    public override void SetLineGap(double value)
    {
        if (this.font.Dash() != null)
        {
            // The cast to short drops any fraction, so 12.9 is stored as 12; SetDescent casts the
            // same way.
            this.font.Dash().SetLineGap((short) value);
        }
    }

    [SpecialName]
    public override void SetDescent(double value)
    {
        if (this.font.Dash() != null)
        {
            this.font.Dash().SetDescender((short) value);
        }
    }

    public override int GetGlyphHashCode(ValueEquatable value)
    {
        GlyphCode code = value as GlyphCode;
        if (code != null)
        {
            // Glyph codes hash by glyph id alone, so two codes with the same id get the same hash;
            // any other value uses its own hash.
            return code.GetGlyphId().GetHashCode();
        }
        return value.GetHashCode();
    }
}
