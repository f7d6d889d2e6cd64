/// <summary>
/// Holds up to three theme color groups, one each for axis, series and title, all fixed at
/// construction because the fields are readonly. Each one-argument constructor fills one slot and
/// chains to the three-argument constructor, which leaves the other two slots null, so callers must
/// expect null from any getter.
/// </summary>
internal class ChartReferences
{
    private readonly DefaultThemeColorGroup titleRef;

    private readonly ThemeColorGroup seriesRef;

    private readonly ScaledThemeColorGroup axisRef;

    internal ChartReferences(ScaledThemeColorGroup axis)
        : this(axis, null, null)
    {
    }

    internal ChartReferences(ThemeColorGroup series)
        : this(null, series, null)
    {
    }

    internal ChartReferences(DefaultThemeColorGroup title)
        : this(null, null, title)
    {
    }

    internal ChartReferences(ScaledThemeColorGroup axis, ThemeColorGroup series, DefaultThemeColorGroup title)
    {
        axisRef = axis;
        seriesRef = series;
        titleRef = title;
    }

    internal ScaledThemeColorGroup AxisRef
    {
        get { return this.axisRef; }
    }

    internal ThemeColorGroup SeriesRef
    {
        get { return this.seriesRef; }
    }

    internal DefaultThemeColorGroup TitleRef
    {
        get { return this.titleRef; }
    }
}
