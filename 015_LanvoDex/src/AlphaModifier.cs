/// <summary>
/// Returns a new Brush2 that keeps alpha, green and blue, and adds the argument value times 255,
/// rounded, to red.
/// </summary>
internal class AlphaModifier : ColorEffectBase
{
    public override Brush2 Apply(Brush2 color)
    {
        return new Brush2(color.GetAlpha(), color.GetRed() + AngleMath.Round(255d * GetArgument().GetValue()), color.GetGreen(), color.GetBlue());
    }

    protected override ColorEffectBase CreateInstance()
    {
        return new AlphaModifier();
    }

    public AlphaModifier()
    {
    }
}
