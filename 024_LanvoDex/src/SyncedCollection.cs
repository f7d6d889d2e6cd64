/// <summary>
/// Keeps AngleRange entries in an ElementStore2, each added under the key returned by its ywh().
/// Wherever an indexed slot yields null, the indexer falls back to the owning series' aqmv() range,
/// so First and the indexer return null only if aqmv() does. HasEntries is true only when the store
/// reports a count above zero. Synchronize walks every stored range and fills gaps from aqmv(). It
/// copies ywl() when the range's ywm() is false but the series' ywm() is true, and it fills or
/// replaces anie() values. It copies ywn() parts only when both of the range's are null. When the
/// range's ywj() is negative but the series' ywj() is not, it passes the series' ywj() to ywh().
/// </summary>
internal class SyncedCollection
{
    // Fields
    private readonly ChartSeries series;
    private readonly ElementStore2 entries = new ElementStore2();

    // Methods
    internal SyncedCollection(ChartSeries series)
    {
        this.series = series;
    }

    internal AngleRange this[int index]
    {
        get
        {
            AngleRange range = (AngleRange)this.entries.aouw(index);
            if (range == null)
            {
                return this.series.aqmv();
            }
            return range;
        }
    }

    internal AngleRange First
    {
        get
        {
            return this[0];
        }
    }

    internal bool HasEntries
    {
        get
        {
            return this.entries.aouw() > 0;
        }
    }

    internal void Add(AngleRange range)
    {
        this.entries.aouu(range.ywh(), range);
    }

    internal void Synchronize()
    {
        foreach (AngleRange range in this.entries.aout())
        {
            if (!range.ywm() && this.series.aqmv().ywm())
            {
                range.ywi(this.series.aqmv().ywl());
            }

            if (range.ywm() && this.series.aqmv().ywm())
            {
                if (range.ywl().anie() == default)
                {
                    range.ywl().anie(this.series.aqmv().ywl().anie());
                }
                if (range.ywl().anih() && !this.series.aqmv().ywl().anih())
                {
                    range.ywl().anie(this.series.aqmv().ywl().anif());
                }
            }

            if (range.ywn().yvz() == null && range.ywn().yvy() == null)
            {
                if (this.series.aqmv().ywn().yvy() != null)
                {
                    range.ywn().yvz(this.series.aqmv().ywn().yvy());
                }
                if (this.series.aqmv().ywn().yvz() != null)
                {
                    range.ywn().yvz(this.series.aqmv().ywn().yvz());
                }
            }

            if (range.ywj() < 0 && this.series.aqmv().ywj() >= 0)
            {
                range.ywh(this.series.aqmv().ywj());
            }
        }
    }
}
