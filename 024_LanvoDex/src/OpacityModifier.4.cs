/// <summary>
/// Uses 255 times the parameter, passed through ColorMath.ClampToByte, as the first component, and
/// keeps the model, green and blue.
/// </summary>
internal class OpacityModifier : ColorModifier
{
    public override ColorValue Transform(ColorValue color)
    {
        return new ColorValue(color.GetModel(), ColorMath.ClampToByte(255d * GetParameter().GetValue()), color.GetGreen(), color.GetBlue());
    }
    protected override ColorModifier CreateCopy()
    {
        return new OpacityModifier();
    }
}
