/// <summary>
/// The constructor registers one SeriesEntry built from three ChartMath2 values over
/// options.agsw(), and alternate affects only the second; both overrides pass the index to iog,
/// with aegw() taken from agug() or from aguh().
/// </summary>
internal class AxisBuilder : ChartElementBase
{
    public AxisBuilder(RenderOptions options, bool alternate)
        : base(options)
    {
        iog(new SeriesEntry(ChartMath2.vzl(options.agsw()), ChartMath2.vzk(options.agsw(), alternate), ChartMath2.vzn(options.agsw())));
    }

    internal override IColorFilter __n5feceb66ffc86f38d952786c(int index)
    {
        return (this.iog(index, this.iof().agug().aegw()));
    }

    internal override IColorFilter CreateSecondaryAxis(int index)
    {
        return (this.iog(index, this.iof().aguh().aegw()));
    }
}
