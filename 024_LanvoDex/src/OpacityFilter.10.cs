/// <summary>
/// Builds a color from A_0 plus 255 times this.ᜂ().ᜀ(), passed through sprᾉ.ᜂ; Clone returns a new
/// OpacityFilter.
/// </summary>
internal class OpacityFilter : ColorEffect
{
    public override ArgbColor Apply(ArgbColor A_0)
    {
        return new ArgbColor(sprᾉ.ᜂ(255d * this.ᜂ().ᜀ()), A_0);
    }

    protected override ColorEffect Clone()
    {
        return new OpacityFilter();
    }
}
