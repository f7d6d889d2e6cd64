// The setters and line formats WriteRecord gives a CellItem, each under the name its implementers hold (public in ChartSeries2; ChartSeriesGroup keeps the two line styles under its own names, as the renderers read them: drop lines, high-low lines).
internal partial interface CellItem
{
    void IsSmooth(bool value);

    void IsInvertedFlag(bool value);

    void IsPlotOrderFixed(bool value);

    void ShowLeaderLines(bool value);

    void IsEnabled(bool value);

    void Order(int value);

    void ZOrder(int value);

    BorderWriter LineFormatRef();

    BorderWriter LabelFormatRef();
}

internal partial class ChartSeriesGroup
{
    BorderWriter CellItem.LineFormatRef()
    {
        return this.LineStyleRef();
    }

    BorderWriter CellItem.LabelFormatRef()
    {
        return this.SeriesLineStyleRef();
    }
}
