/// <summary>
/// Replaces the alpha with 255 times the parameter value, clamped to a byte, and keeps red, green
/// and blue.
/// </summary>
internal class AlphaSet : ColorEffect
{
    public override Argb Apply(Argb color)
    {
        return new Argb(color.Red(), color.Green(), color.Blue(), ColorMath.ClampToByte(255d * base.Parameter().Value()));
    }

    protected override ColorEffect Clone()
    {
        return new AlphaSet();
    }
}
