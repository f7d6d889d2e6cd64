/// <summary>
/// Offsets a color's alpha by 255 times the parameter value, converted through
/// AngleConverter.ToInt, and keeps the rest of the given color.
/// </summary>
internal class AlphaOffsetEffect : Effect
{
    public override Color2 Apply(Color2 color)
    {
        return new Color2(color.GetAlpha() + AngleConverter.ToInt(255.0 * GetParameter().GetValue()), color);
    }

    protected override Effect Clone()
    {
        return new AlphaOffsetEffect();
    }

    public AlphaOffsetEffect()
    { }
}
