/// <summary>
/// Returns a new point whose third component becomes AngleMath.ᜂ(255 × ᜃ().ᜀ()), discarding its old
/// value and copying the rest.
/// </summary>
internal class SetChannelFilter : Filter
{
    public override Point Apply(Point A_0)
    {
        return new Point(A_0.ᜁ(), A_0.ᜃ(), AngleMath.ᜂ(255d * ᜃ().ᜀ()), A_0.ᜄ());
    }

    protected override Filter CreateCopy()
    {
        return new SetChannelFilter();
    }
}
