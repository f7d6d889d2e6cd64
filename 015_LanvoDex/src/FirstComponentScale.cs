/// <summary>
/// Multiplies red by the parameter value, clamps it to a byte, and passes it to the Argb
/// constructor together with the original color.
/// </summary>
internal class FirstComponentScale : ColorEffect
{
    public override Argb Apply(Argb color)
    {
        return new Argb(ColorMath.ClampToByte(color.Red() * base.Parameter().Value()), color);
    }

    protected override ColorEffect Clone()
    {
        return new FirstComponentScale();
    }
}
