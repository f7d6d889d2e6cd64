/// <summary>
/// Wraps the input in a MutablePixel, adds ᜂ().ᜀ() to its ᜀ() value, then returns a new Pixel built
/// from the input's ᜁ() and the sum.
/// </summary>
internal class AlphaAccumulateFilter : PixelFilter
{
    public override Pixel Apply(Pixel A_0)
    {
        MutablePixel pixel = new MutablePixel(A_0);
        pixel.ᜁ(pixel.ᜀ() + (double)ᜂ().ᜀ());
        return new Pixel(A_0.ᜁ(), pixel.ᜁ());
    }

    protected override PixelFilter CreateInstance()
    {
        return new AlphaAccumulateFilter();
    }
}
