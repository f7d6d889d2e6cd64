/// <summary>
/// Replaces the red channel of a color with the filter level.
/// </summary>
internal class RedFilter : ColorFilter
{
    public override Color Transform(Color color)
    {
        return new Color(color.Alpha(), MathUtil.ToByte(255d * Level().Value()), color.Green(), color.Blue());
    }

    protected override ColorFilter Clone()
    {
        return new RedFilter();
    }
}
