/// <summary>
/// Multiplies a value of a ColorTransform built from the input by a filter factor, then builds a
/// new color from the result.
/// </summary>
class OpacityFilter : Effect
{
    public override ArgbColor Apply(ArgbColor color)
    {
        ColorTransform transform = new ColorTransform(color);
        transform.ᜀ(transform.ᜃ() * this.ᜂ().ᜀ());
        return new ArgbColor(color.ᜁ(), transform.ᜁ());
    }

    protected override Effect CreateFilter()
    {
        return new OpacityFilter();
    }
}
