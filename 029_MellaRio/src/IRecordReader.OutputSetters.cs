// Written from its callers: the setters the chart-to-image renderer (EntryIndexer) gives its output, each one the
// setter of an IRecordReader getter; ChartView and PagePreview hold them under their own names and forward here.

internal partial interface IRecordReader
{
    // StatusText(): ChartView's title, PagePreview's status text.
    void SetTitle(string value);

    // The chart type: Formatter.ToColorCode(chart kind); ChartView.GetChartType, PagePreview.ViewModeValue.
    void SetChartType(PatternKind2 value);

    int ActivePage();

    void ActivePage(int value);

    void SetHeight(int height);

    void IsGridVisible(bool value);

    void IsDirty(bool value);

    void OffsetX(int value);

    void OffsetY(int value);

    // The canvas the output was registered on (IObjectReference.Register); its Paint() releases what it drew with.
    Canvas GetRenderContext();
}

internal partial class ChartView
{
    // A chart has one page: its page index reads 0 and takes no value.
    int IRecordReader.ActivePage()
    {
        return GetIgnoredValue();
    }

    void IRecordReader.ActivePage(int value)
    {
        SetIgnoredValue(value);
    }

    // set_IsEnabled sets gridVisible, which IsGridVisible() returns.
    void IRecordReader.IsGridVisible(bool value)
    {
        set_IsEnabled(value);
    }

    // set_IsExporting sets isExporting, which IsDirty() returns.
    void IRecordReader.IsDirty(bool value)
    {
        set_IsExporting(value);
    }

    // set_Margin sets offsetX, which OffsetX() returns.
    void IRecordReader.OffsetX(int value)
    {
        set_Margin(value);
    }

    // The spacing pair stands after the OffsetX pair, as OffsetY after OffsetX in the interface.
    int IRecordReader.OffsetY()
    {
        return GetSpacing();
    }

    void IRecordReader.OffsetY(int value)
    {
        set_Spacing(value);
    }
}

internal partial class PagePreview
{
    Canvas IRecordReader.GetRenderContext()
    {
        return Canvas;
    }

    void IRecordReader.SetTitle(string value)
    {
        SetStatusText(value);
    }

    void IRecordReader.SetChartType(PatternKind2 value)
    {
        ViewModeValue(value);
    }

    void IRecordReader.SetHeight(int height)
    {
        Height(height);
    }

    int IRecordReader.OffsetY()
    {
        return OffsetY;
    }

    void IRecordReader.OffsetY(int value)
    {
        OffsetY = value;
    }
}
