/// <summary>
/// Holds up to three colour sources: an spr2153, a ThemeColorSet and a ThemeColorSetVariant. Each
/// single-argument constructor sets one source and leaves the other two null. The three-argument
/// constructor accepts any combination of the three.
/// </summary>
internal class SourceHolder
{
    private readonly ThemeColorSetVariant variant;

    private readonly ThemeColorSet colorSet;

    private readonly spr2153 source;

    internal SourceHolder(spr2153 source)
        : this(source, null, null)
    {
    }

    internal SourceHolder(ThemeColorSet colorSet)
        : this(null, colorSet, null)
    {
    }

    internal SourceHolder(ThemeColorSetVariant variant)
        : this(null, null, variant)
    {
    }

    internal SourceHolder(spr2153 source, ThemeColorSet colorSet, ThemeColorSetVariant variant)
    {
        this.source = source;
        this.colorSet = colorSet;
        this.variant = variant;
    }

    internal spr2153 FirstSource()
    {
        return source;
    }

    internal ThemeColorSet SecondSource()
    {
        return colorSet;
    }

    internal ThemeColorSetVariant ThirdSource()
    {
        return variant;
    }
}
