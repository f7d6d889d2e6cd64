/// <summary>
/// Holds the numeric settings of a stroke style: widths, a float pattern array, offsets, spacing,
/// heights, plus two integer codes. Three constructors build it: a copy of another instance, a copy
/// with every length-like value multiplied by a factor, and one that stores thirteen given values
/// unchanged. Every value is read back through a virtual getter.
/// </summary>
internal class PenStyle
{
    internal float phase;
    internal int kind;
    internal float scale;
    internal float width;
    internal int styleIndex;
    internal float[] pattern;
    internal float offset;
    internal float spacing;
    internal float advance;
    internal float margin;
    internal float height;
    internal float negativeWidth;
    internal float extent;

    public PenStyle()
    {
    }

    /// <summary>
    /// Reads the source through its virtual getters, so subclass overrides decide what is copied.
    /// The pattern is assigned by reference, so both objects share one array and later edits to it
    /// show in both.
    /// </summary>
    public PenStyle(PenStyle source)
    {
        this.width = source.GetWidth();
        this.styleIndex = source.GetStyleIndex();
        this.pattern = source.GetPattern();
        this.offset = source.GetOffset();
        this.spacing = source.GetSpacing();
        this.phase = source.GetPhase();
        this.kind = source.GetKind();
        this.scale = source.GetScale();
        this.advance = source.GetAdvance();
        this.margin = source.GetMargin();
        this.height = source.GetHeight();
        // negativeWidth and extent are derived from this width and height rather than copied, so
        // they match them even if the source's values did not.
        this.negativeWidth = -this.width;
        this.extent = this.height;
    }

    /// <summary>
    /// Multiplies every length-like value by factor but leaves phase, kind and styleIndex
    /// unchanged; for example factor 2 turns width 1.5 into 3 and pattern {3, 1} into {6, 2}. A
    /// null pattern makes the Clone call throw NullReferenceException.
    /// </summary>
    public PenStyle(PenStyle source, float factor)
    {
        this.width = source.GetWidth() * factor;
        this.styleIndex = source.GetStyleIndex();
        // Cloning first keeps the scaling loop from changing the source's pattern array.
        this.pattern = (float[]) source.GetPattern().Clone();
        for (int i = 0; i < this.pattern.Length; i++)
        {
            this.pattern[i] *= factor;
        }
        this.offset = source.GetOffset() * factor;
        this.spacing = source.GetSpacing() * factor;
        this.phase = source.GetPhase();
        this.kind = source.GetKind();
        this.scale = source.GetScale() * factor;
        this.advance = source.GetAdvance() * factor;
        this.margin = source.GetMargin() * factor;
        this.height = source.GetHeight() * factor;
        this.negativeWidth = -this.width;
        this.extent = this.height;
    }

    /// <summary>
    /// Stores all values as given, including negativeWidth and extent, so the width and height
    /// relation the other constructors keep holds only if the caller passes matching values.
    /// </summary>
    public PenStyle(float width, int styleIndex, float[] pattern, float offset, float spacing, float phase, int kind, float scale, float advance, float margin, float height, float negativeWidth, float extent)
    {
        this.width = width;
        this.styleIndex = styleIndex;
        this.pattern = pattern;
        this.offset = offset;
        this.spacing = spacing;
        this.phase = phase;
        this.kind = kind;
        this.scale = scale;
        this.advance = advance;
        this.margin = margin;
        this.height = height;
        this.negativeWidth = negativeWidth;
        this.extent = extent;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual float GetWidth()
    {
        return this.width;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetStyleIndex()
    {
        return this.styleIndex;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual float[] GetPattern()
    {
        return this.pattern;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual float GetOffset()
    {
        return this.offset;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual float GetSpacing()
    {
        return this.spacing;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual float GetMargin()
    {
        return this.margin;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual float GetHeight()
    {
        return this.height;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual float GetNegativeWidth()
    {
        return this.negativeWidth;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual float GetExtent()
    {
        return this.extent;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual float GetPhase()
    {
        return this.phase;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetKind()
    {
        return this.kind;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual float GetScale()
    {
        return this.scale;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual float GetAdvance()
    {
        return this.advance;
    }
}
