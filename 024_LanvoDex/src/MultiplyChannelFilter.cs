/// <summary>
/// Returns a new point whose second component becomes AngleMath.ᜂ of itself times ᜃ().ᜀ(), copying
/// the other three unchanged.
/// </summary>
internal class MultiplyChannelFilter : Filter
{
    public override Point Apply(Point A_0)
    {
        return new Point(A_0.ᜁ(), AngleMath.ᜂ(A_0.ᜃ() * ᜃ().ᜀ()), A_0.ᜆ(), A_0.ᜄ());
    }

    protected override Filter CreateCopy()
    {
        return new MultiplyChannelFilter();
    }
}
