/// <summary>
/// Shifts a color's hue by adding the parameter's value, converting through HslColor and back while
/// keeping the original alpha; Create returns a new instance.
/// </summary>
internal class ScaleTransform : Transform
{
    #region Overrides

    public override ColorValue Map(ColorValue location)
    {
        HslColor hsl = new HslColor(location);
        hsl.SetHue(hsl.GetHue() + GetParameter().GetValue());
        return new ColorValue(location.GetAlpha(), hsl.ToColor());
    }

    protected override Transform Create()
    {
        return new ScaleTransform();
    }

    #endregion
}
