/// <summary>
/// Apply adds MathUtil.Round(255 × Amount.Value) to the alpha, so an Amount of 0.2 adds 51.
/// CreateCopy returns a fresh OpacityEffect.
/// </summary>
internal class OpacityEffect : CssMultipleTypeCssProperty
{
    public override ColorValue2 Apply(ColorValue2 cssVal)
    {
        return new ColorValue2(cssVal.Alpha + MathUtil.Round(255d * Amount.Value), cssVal);
    }

    protected override CssMultipleTypeCssProperty CreateCopy()
    {
        return new OpacityEffect();
    }
}
