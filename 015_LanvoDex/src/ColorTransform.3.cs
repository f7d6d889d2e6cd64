/// <summary>
/// Sets a color's blue channel to 255 times the parameter value, keeping red, green and alpha.
/// </summary>
internal class ColorTransform : TransformBase
{
    public override Color Transform(Color A_0)
    {
        // For example, a parameter value of 0.5 passes 127.5 to ColorMath.ToByte for blue.
        return new Color(A_0.GetRed(), A_0.GetGreen(), ColorMath.ToByte(255.0 * GetParameter().GetValue()), A_0.GetAlpha());
    }

    protected override TransformBase CreateEmpty()
    {
        return new ColorTransform();
    }
}
