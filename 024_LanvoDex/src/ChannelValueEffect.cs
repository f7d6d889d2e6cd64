/// <summary>
/// Returns a new aev that keeps three of the input's components and replaces the second with aqp.ᜂ
/// of 255 times ᜂ().ᜀ().
/// </summary>
internal class ChannelValueEffect : ee
{
    public override aev ᜀ(aev A_0)
    {
        return new aev(A_0.ᜁ(), aqp.ᜂ(255.0 * (double)ᜂ().ᜀ()), A_0.ᜆ(), A_0.ᜄ());
    }

    protected override ee ᜀ()
    {
        return new ChannelValueEffect();
    }
}
