/// <summary>
/// Builds a new ArgbColor by adding 255 times a filter factor to one component of the input color.
/// </summary>
class AlphaOffsetFilter : Effect
{

    public override ArgbColor Apply(ArgbColor color)
    {
        return new ArgbColor(color.ᜁ() + MathHelper2.ᜂ(255.0 * this.ᜂ().ᜀ()), color);
    }

    protected override Effect CreateFilter()
    {
        return new AlphaOffsetFilter();
    }
}
