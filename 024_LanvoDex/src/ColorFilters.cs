/// <summary>
/// Three colour filters, each returning a new ColorValue built from its input. BrightnessFilter
/// adds MathHelper2.aize(255 × imb().aigf()) to the aapl component only. InvertFilter keeps aapk
/// and replaces aapl, aapm and aapn with 255 minus each, so 200 becomes 55. TransparencyFilter
/// pairs a value computed the same way with the original colour. Each CreateCopy returns a fresh
/// instance without copying state.
/// </summary>
internal class BrightnessFilter : ActionBase2
{
    public BrightnessFilter()
    {
    }

    public override ColorValue Apply(ColorValue color)
    {
        return new ColorValue(color.aapk(), color.aapl() + MathHelper2.aize(255d * imb().aigf()), color.aapm(), color.aapn());
    }

    protected override ActionBase2 CreateCopy()
    {
        return new BrightnessFilter();
    }
}

internal class InvertFilter : FilterBase, ColorModifier
{
    public InvertFilter()
    {
    }

    public override ColorValue Apply(ColorValue color)
    {
        return new ColorValue(color.aapk(), 255 - color.aapl(), 255 - color.aapm(), 255 - color.aapn());
    }

    public override ColorModifier CreateCopy()
    {
        return new InvertFilter();
    }
}

internal class TransparencyFilter : ActionBase2
{
    public TransparencyFilter()
    {
    }

    public override ColorValue Apply(ColorValue color)
    {
        return new ColorValue(MathHelper2.aize(255d * imb().aigf()), color);
    }

    protected override ActionBase2 CreateCopy()
    {
        return new TransparencyFilter();
    }
}
