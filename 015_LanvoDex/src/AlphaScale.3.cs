/// <summary>
/// Multiplies the alpha by the parameter value and clamps the result to a byte, leaving red, green
/// and blue as they are.
/// </summary>
internal class AlphaScale : ColorEffect
{
    public override Argb Apply(Argb color)
    {
        return new Argb(color.Red(), color.Green(), color.Blue(), ColorMath.ClampToByte(color.Alpha() * base.Parameter().Value()));
    }

    protected override ColorEffect Clone()
    {
        return new AlphaScale();
    }
}
