/// <summary>
/// Holds per-key AxisInfo records for one series and falls back to the series' default axis for any
/// key that has no record. After records are added, SyncRecords fills unset format, title and
/// position values on each record from that default axis.
/// </summary>
internal class EntryIndex
{
    private readonly ChartSeries series;
    private readonly IntObjectMap entries = new IntObjectMap();

    internal EntryIndex(ChartSeries series)
    {
        this.series = series;
    }

    /// <summary>
    /// A missing key never yields null; the series default axis is returned instead.
    /// </summary>
    internal AxisInfo GetEntry(int index)
    {
        AxisInfo entry = (AxisInfo)this.entries.GetValue(index);
        if (entry == null)
        {
            return this.series.DefaultAxis();
        }
        return entry;
    }

    /// <summary>
    /// Looks up key 0, not the first record added, so it returns the default axis when no record
    /// has key 0.
    /// </summary>
    internal AxisInfo FirstRecord()
    {
        return this.GetEntry(0);
    }

    internal bool HasRecords()
    {
        return this.entries.Count() > 0;
    }

    /// <summary>
    /// Records are stored under their own Key(), so the record's key must be set before it is
    /// added.
    /// </summary>
    internal void AddRecord(AxisInfo record)
    {
        this.entries.Add(record.Key(), record);
    }

    internal void SyncRecords()
    {
        foreach (AxisInfo entry in this.entries.Entries())
        {
            if (!entry.IsVisible() && this.series.DefaultAxis().IsVisible())
            {
                entry.SetFormat(this.series.DefaultAxis().Format());
            }
            if (entry.IsVisible() && this.series.DefaultAxis().IsVisible())
            {
                if (entry.Format().Kind() == 0)
                {
                    entry.Format().SetKind(this.series.DefaultAxis().Format().Kind());
                }
                if (entry.Format().IsAuto() && !this.series.DefaultAxis().Format().IsAuto())
                {
                    entry.Format().SetKind(this.series.DefaultAxis().Format().DefaultKind());
                }
            }
            // The title is filled only when both parts are empty. Primary is set from the
            // default's secondary and then overwritten by the default's primary when that exists.
            if (entry.Title().Primary() == null && entry.Title().Secondary() == null)
            {
                if (this.series.DefaultAxis().Title().Secondary() != null)
                {
                    entry.Title().SetPrimary(this.series.DefaultAxis().Title().Secondary());
                }
                if (this.series.DefaultAxis().Title().Primary() != null)
                {
                    entry.Title().SetPrimary(this.series.DefaultAxis().Title().Primary());
                }
            }
            // A negative position counts as unset and is copied only when the default has a
            // non-negative one.
            if (entry.Position() < 0 && this.series.DefaultAxis().Position() >= 0)
            {
                entry.SetPosition(this.series.DefaultAxis().Position());
            }
        }
    }
}
