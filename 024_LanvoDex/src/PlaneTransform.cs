/// <summary>
/// Colour transform that multiplies only the red channel by the parameter value, rounded to an
/// integer; alpha, green and blue pass through.
/// </summary>
internal class PlaneTransform : ColorTransform
{
    public override ArgbColor Rescale(ArgbColor color)
    {
        return new ArgbColor(color.Alpha, SystemMath.RoundToInt(color.Red * GetParameter().GetValue()), color.Green, color.Blue);
    }

    protected override ColorTransform CreateCopy()
    {
        return new PlaneTransform();
    }

    public PlaneTransform()
    {
    }
}
