/// <summary>
/// Multiplies a ColorAdjuster's level for the color by the parameter value (0.8 times 0.5 gives
/// 0.4), then puts the input alpha back on the result.
/// </summary>
internal class ColorModulationEffect : Effect
{
    public override Color2 Apply(Color2 color)
    {
        ColorAdjuster adjuster = new ColorAdjuster(color);
        adjuster.SetLevel(adjuster.GetLevel() * GetParameter().GetValue());
        return new Color2(color.GetAlpha(), adjuster.ToColor());
    }

    protected override Effect Clone()
    {
        return new ColorModulationEffect();
    }

    public ColorModulationEffect()
    { }
}
