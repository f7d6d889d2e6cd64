/// <summary>
/// Returns a new color with the first three channels unchanged and the fourth increased by the
/// modifier's fraction scaled to 255.
/// </summary>
internal class AlphaTransform : BoxModifier
{
    public override ArgbColor Apply(ArgbColor color)
    {
        return new ArgbColor(color.Channel0(), color.Channel1(), color.Channel2(), color.Channel3() + AngleConverter.ToInt(255.0 * this.GetValue().AsFraction()));
    }

    protected override BoxModifier CreateInstance()
    {
        return new AlphaTransform();
    }
}
