/// <summary>
/// Scales a color's HSL luminance by Amount.Value and keeps the input alpha; for example, a factor
/// of 0.5 halves the luminance.
/// </summary>
internal class AlphaScale : AmountFilter
{
    public AlphaScale()
    {
    }

    public override ColorValue Apply(ColorValue A_0)
    {
        HslColor a = new HslColor(A_0);
        a.Luminance = a.Luminance * Amount.Value;
        return new ColorValue(A_0.A, a.ToRgb());
    }

    protected override AmountFilter CreateNew()
    {
        return new AlphaScale();
    }
}
