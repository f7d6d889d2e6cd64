/// <summary>
/// Builds a color keeping ᜁ() and setting ᜃ(), ᜆ() and ᜄ() each to 0xff minus its value; Clone
/// returns a new instance.
/// </summary>
internal class InvertFilter : FilterBase
{
    public override ArgbColor Apply(ArgbColor A_0)
    {
        return new ArgbColor(A_0.ᜁ(), 0xff - A_0.ᜃ(), 0xff - A_0.ᜆ(), 0xff - A_0.ᜄ());
    }

    public override IFilter Clone()
    {
        return new InvertFilter();
    }
}
