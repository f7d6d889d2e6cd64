/// <summary>
/// Multiplies only the red channel by the parameter value, clamped to a byte, keeping alpha, green
/// and blue; CreateInstance returns a fresh transform.
/// </summary>
internal class RedScaleTransform : TransformBase
{
    public override ArgbColor Apply(ArgbColor color)
    {
        while (true)
        {
            return new ArgbColor(color.GetAlpha(), ColorMath.ClampToByte(color.GetRed() * this.GetParameter().GetValue()), color.GetGreen(), color.GetBlue());
        }
    }

    protected override TransformBase CreateInstance()
    {
        while (true)
        {
            return new RedScaleTransform();
        }
    }
}
