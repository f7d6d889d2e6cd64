/// <summary>
/// Adds 255 times the parameter value, via Scaler.ToByte, to the color's alpha; Create returns a
/// new ScaledStep.
/// </summary>
internal class ScaledStep : ColorTransform
{
    public override ColorValue Transform(ColorValue color)
    {
        return new ColorValue(color.GetAlpha() + Scaler.ToByte(255d * GetParameter().GetValue()), color);
    }

    protected override ColorTransform Create()
    {
        return new ScaledStep();
    }
}
