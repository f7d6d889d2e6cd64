/// <summary>
/// Holds an enabled flag, an integer array and a separate count, alongside the color space given to
/// the base.
/// </summary>
internal class ArrayOperator : ColorRenderBase
{
    public ArrayOperator(ColorSpaceInfo colorSpace, bool isEnabled, int[] values, int valueCount)
        : base(colorSpace)
    {
        this.isEnabled = isEnabled;
        this.values = values;
        this.valueCount = valueCount;
    }
}
