/// <summary>
/// Returns scale times the sine of point (x, y)'s angle; for example, (0, 1) gives scale.
/// </summary>
internal class SineBlend : IBlend
{
    public double Blend(double scale, double x, double y)
    {
        return scale * System.Math.Sin(System.Math.Atan2(y, x));
    }
}
