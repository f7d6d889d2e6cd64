/// <summary>
/// Raises or lowers a color's level by the filter parameter's value and keeps the input's alpha;
/// CreateNew returns another OffsetFilter.
/// </summary>
internal class OffsetFilter : ColorFilter
{
    public override Color Apply(Color A_0)
    {
        AdjustableColor adjusted = new AdjustableColor(A_0);
        adjusted.SetLevel(adjusted.Level() + Parameter().Value());
        return new Color(A_0.Alpha(), adjusted.ToColor());
    }

    protected override ColorFilter CreateNew()
    {
        return new OffsetFilter();
    }
}
