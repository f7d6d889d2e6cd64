/*
 * Holds per-glyph measurements and offers three ways to build them: a plain copy, a copy scaled by
 * a factor, or explicit values. Both copying constructors read the source through its virtual
 * getters, so a subclass override changes what is copied. Both also recompute NegatedAdvance as
 * -Advance and Baseline as Depth instead of copying them.
 */
using System;

internal class GlyphMetrics
{
    internal float Ascent, Offset, Advance, OriginX, OriginY, Width, Height, Depth, NegatedAdvance, Baseline;
    internal int Flags, Weight;
    internal float[] Coefficients;
    public GlyphMetrics() { }
    /// <summary>
    /// Copies the source field by field. Coefficients shares the source's array, so a later change
    /// to an element shows in both objects.
    /// </summary>
    public GlyphMetrics(GlyphMetrics source)
    {
        Advance = source.GetAdvance();
        Weight = source.GetWeight();
        Coefficients = source.GetCoefficients();

        OriginX = source.GetOriginX();
        OriginY = source.GetOriginY();
        Ascent = source.GetAscent();
        Flags = source.GetFlags();
        Offset = source.GetOffset();
        Width = source.GetWidth();
        Height = source.GetHeight();
        Depth = source.GetDepth();
        NegatedAdvance = -Advance;
        Baseline = Depth;
    }
    /// <summary>
    /// Multiplies every length by scale but keeps Ascent, Weight and Flags as they are. For
    /// example, Advance 10, Depth 4 and scale 0.5 give Advance 5, NegatedAdvance -5 and Baseline 2.
    /// Coefficients is cloned before scaling, so the source's array stays unchanged.
    /// </summary>
    public GlyphMetrics(GlyphMetrics source, float scale)
    {
        Advance = source.GetAdvance() * scale;
        Weight = source.GetWeight();
        Coefficients = (float[])source.GetCoefficients().Clone();
        for (int i=0;i<Coefficients.Length;i++)
        {
            Coefficients[i] *= scale;
        }
        OriginX = source.GetOriginX() * scale;
        OriginY = source.GetOriginY() * scale;
        Ascent = source.GetAscent();
        Flags = source.GetFlags();
        Offset = source.GetOffset() * scale;
        Width = source.GetWidth() * scale;
        Height = source.GetHeight() * scale;
        Depth = source.GetDepth() * scale;
        NegatedAdvance = -Advance;
        Baseline = Depth;
    }
    /// <summary>
    /// Stores every argument exactly as given, so negatedAdvance and baseline need not match
    /// -advance and depth.
    /// </summary>
    public GlyphMetrics(float advance, int weight, float[] coefficients, float originX, float originY, float ascent, int flags, float offset, float width, float height, float depth, float negatedAdvance, float baseline)
    {
        Advance = advance;
        Weight = weight;
        Coefficients = coefficients;
        OriginX = originX;
        OriginY = originY;
        Ascent = ascent;
        Flags = flags;
        Offset = offset;
        Width = width;
        Height = height;
        Depth = depth;
        NegatedAdvance = negatedAdvance;
        Baseline = baseline;
    }
    public virtual float GetAdvance()
    {
        return Advance;
    }
    public virtual int GetWeight()
    {
        return Weight;
    }
    public virtual float[] GetCoefficients()
    {
        return Coefficients;
    }
    public virtual float GetOriginX()
    {
        return OriginX;
    }
    public virtual float GetOriginY()
    {
        return OriginY;
    }
    public virtual float GetHeight()
    {
        return Height;
    }
    public virtual float GetDepth()
    {
        return Depth;
    }
    public virtual float GetNegatedAdvance()
    {
        return NegatedAdvance;
    }
    public virtual float GetBaseline()
    {
        return Baseline;
    }
    public virtual float GetAscent()
    {
        return Ascent;
    }
    public virtual int GetFlags()
    {
        return Flags;
    }
    public virtual float GetOffset()
    {
        return Offset;
    }
    public virtual float GetWidth()
    {
        return Width;
    }
}
