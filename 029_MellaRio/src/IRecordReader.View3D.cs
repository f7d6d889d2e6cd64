// Written from its callers (the chart-to-image renderer EntryIndexer FillDocumentInfo): the 3-D view
// setters of the output. The renderer names the output's setters by overload group (SetChartType, SetHeight,
// IsGridVisible, SetFlags, IsDirty, OffsetX, SetVisible, set_BorderWidth), as its second rendering (CellRecordWriter.cs,
// out) does (Configure, SetPerspective, SetTilt, SetView, SetVisible, SetSize, SetEnabled, SetLineWidth); both pass the
// chart's 3-D view in the same order: gap depth, perspective, elevation, rotation, auto-scaling, right-angle axes,
// depth percent, height percent. The int overloads here take:
// SetChartType(int): the gap depth (SheetContext.GapWidth, MS-XLS Chart3d pcGap, 0-500, default 150), the ratio the 3-D
//   bar layouts divide the bar depth by (ZoomHeight(): ChartView plotHeight, PagePreview zoomHeight, same range and default).
// IsGridVisible(int): the elevation (-90..90, default 15), the angle the layouts take from GetLegendWidth()/BorderSize()
//   (ChartView legendWidth, PagePreview borderSize, default 15).
// SetVisible(int): the depth percent (20-2000, default 100), ZoomWidth() (ChartView plotWidth, PagePreview zoomWidth: same
//   range and default, the bar depth scale).
internal partial interface IRecordReader
{
    void SetChartType(int gapDepth);

    void IsGridVisible(int elevation);

    void SetVisible(int depthPercent);
}

internal partial class ChartView
{
    void IRecordReader.SetChartType(int gapDepth)
    {
        SetZoomHeight(gapDepth);
    }

    void IRecordReader.IsGridVisible(int elevation)
    {
        set_LegendWidth(elevation);
    }

    void IRecordReader.SetVisible(int depthPercent)
    {
        SetZoomWidth(depthPercent);
    }
}

internal partial class PagePreview
{
    void IRecordReader.SetChartType(int gapDepth)
    {
        ZoomHeight(gapDepth);
    }

    void IRecordReader.IsGridVisible(int elevation)
    {
        BorderSize(elevation);
    }

    void IRecordReader.SetVisible(int depthPercent)
    {
        ZoomWidth(depthPercent);
    }
}
