/// <summary>
/// Holds per-index format overrides for one series in a ProjectionCache keyed by each format's
/// Index. The indexer and First fall back to the series default format for any index with no stored
/// entry. Synchronize fills gaps in each stored format from the default, which is fetched again for
/// every entry. It copies the text format when the format is not automatic but the default is, and
/// it copies alignment when both are automatic and the alignment is 0. Label formats are copied
/// only when the format has neither its own nor an inherited one. A negative angle is replaced by a
/// non-negative default angle.
/// </summary>
internal class StyleCache
{
    private readonly DataPoint2 series;
    private readonly ProjectionCache formats = new ProjectionCache();

    internal StyleCache(DataPoint2 series)
    {
        this.series = series;
    }

    internal SeriesFormatOptions this[int index]
    {
        get
        {
            SeriesFormatOptions format = (SeriesFormatOptions)formats.GetValue(index);
            if (format == null)
                return series.GetDefaultFormat();
            return format;
        }
    }

    internal SeriesFormatOptions First
    {
        get { return this[0]; }
    }

    internal bool HasItems
    {
        get { return formats.GetCount() > 0; }
    }

    internal void Add(SeriesFormatOptions format)
    {
        formats.SetValue(format.Index, format);
    }

    internal void Synchronize()
    {
        foreach (SeriesFormatOptions format in formats.GetValues())
        {
            SeriesFormatOptions defaults = series.GetDefaultFormat();

            if (!format.IsAuto && defaults.IsAuto)
                format.TextFormat = defaults.TextFormat;

            if (format.IsAuto && defaults.IsAuto)
            {
                if (format.TextFormat.Alignment == 0)
                    format.TextFormat.Alignment = defaults.TextFormat.Alignment;
                if (format.TextFormat.IsDefault && !defaults.TextFormat.IsDefault)
                    format.TextFormat.Alignment = defaults.TextFormat.DefaultAlignment;
            }

            // Both the default's InheritedFormat and its Format are copied.
            if (format.LabelStyle.Format == null && format.LabelStyle.InheritedFormat == null)
            {
                if (defaults.LabelStyle.InheritedFormat != null)
                    format.LabelStyle.InheritedFormat = defaults.LabelStyle.InheritedFormat;
                if (defaults.LabelStyle.Format != null)
                    format.LabelStyle.Format = defaults.LabelStyle.Format;
            }

            if (format.Angle < 0 && defaults.Angle >= 0)
                format.Angle = defaults.Angle;
        }
    }
}
