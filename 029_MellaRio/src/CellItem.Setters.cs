// The setters of CellItem's GapWidth, Rotation, SecondPlotSize and DepthPercent, which its implementers ChartSeriesGroup and ChartSeries2 hold.
internal partial interface CellItem
{
    void GapWidth(int value);

    void Rotation(int value);

    void SecondPlotSize(int value);

    void DepthPercent(int value);
}
