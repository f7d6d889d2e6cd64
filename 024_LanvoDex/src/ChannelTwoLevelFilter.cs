/// <summary>
/// Keeps the input's first, third and fourth Pixel arguments and replaces the second with 255 times
/// ᜂ().ᜀ(), passed through spr⃩.ᜂ.
/// </summary>
internal class ChannelTwoLevelFilter : PixelFilter
{
    public override Pixel Apply(Pixel A_0)
    {
        return new Pixel(A_0.ᜁ(), spr⃩.ᜂ(255.0 * (double)ᜂ().ᜀ()), A_0.ᜆ(), A_0.ᜄ());
    }

    protected override PixelFilter CreateInstance()
    {
        return new ChannelTwoLevelFilter();
    }
}
