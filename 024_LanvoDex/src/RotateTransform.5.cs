/// <summary>
/// Multiplies only the blue channel by the parameter's value and clamps it, keeping alpha, red and
/// green; Create returns a new instance.
/// </summary>
internal class RotateTransform : Transform
{
    #region Overrides

    public override ColorValue Map(ColorValue location)
    {
        return new ColorValue(location.GetAlpha(), location.GetRed(), location.GetGreen(), MathUtil.Clamp(location.GetBlue() * GetParameter().GetValue()));
    }

    protected override Transform Create()
    {
        return new RotateTransform();
    }

    #endregion
}
