/// <summary>
/// Keeps the input's first three Pixel arguments and replaces the fourth with 255 times ᜂ().ᜀ(),
/// passed through spr⃩.ᜂ.
/// </summary>
internal class ChannelFourLevelFilter : PixelFilter
{
    public override Pixel Apply(Pixel A_0)
    {
        return new Pixel(A_0.ᜁ(), A_0.ᜃ(), A_0.ᜆ(), spr⃩.ᜂ(255.0 * (double)ᜂ().ᜀ()));
    }

    protected override PixelFilter CreateInstance()
    {
        return new ChannelFourLevelFilter();
    }
}
