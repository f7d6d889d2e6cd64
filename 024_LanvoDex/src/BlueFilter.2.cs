/// <summary>
/// Replaces the blue channel of a color with the filter level.
/// </summary>
internal class BlueFilter : ColorFilter
{
    public override Color Transform(Color color)
    {
        return new Color(color.Alpha(), color.Red(), color.Green(), MathUtil.ToByte(255d * Level().Value()));
    }

    protected override ColorFilter Clone()
    {
        return new BlueFilter();
    }
}
