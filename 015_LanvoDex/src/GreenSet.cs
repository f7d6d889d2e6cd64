/// <summary>
/// Replaces green with 255 times the parameter value, clamped to a byte, and keeps red, blue and
/// alpha.
/// </summary>
internal class GreenSet : ColorEffect
{
    public override Argb Apply(Argb color)
    {
        return new Argb(color.Red(), ColorMath.ClampToByte(255d * base.Parameter().Value()), color.Blue(), color.Alpha());
    }

    protected override ColorEffect Clone()
    {
        return new GreenSet();
    }
}
