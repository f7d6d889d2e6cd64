/*
 * Chart source holding width and height as BaselineKind values; each starts at BaselineKind(0.0)
 * and is replaced through its setter.
 */
#pragma warning disable 1591


internal class SizedChartSource : ChartSourceBase
{
    /// <summary>
    /// Each instance gets its own zero-valued default.
    /// </summary>
    private BaselineKind width = new BaselineKind(0.0);

    private BaselineKind height = new BaselineKind(0.0);

    public SizedChartSource(ChartSourceSettings settings)
        : base(settings)
    {
    }

    public BaselineKind Width()
    {
        return width;
    }

    public void Width(BaselineKind value)
    {
        width = value;
    }

    public BaselineKind Height()
    {
        return height;
    }

    public void Height(BaselineKind value)
    {
        height = value;
    }
}
