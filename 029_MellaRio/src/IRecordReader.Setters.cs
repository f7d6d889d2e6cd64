// Written from its callers (the chart-to-image renderer EntryIndexer): two setters of IRecordReader getters.
// SetVisible: the flag IsEnabled() reads (ChartView autoFit, PagePreview isEnabled); the renderer sets it from the chart in
// FillDocumentInfo and clears it on an embedded chart's output in RenderChildren, where the second rendering of this
// renderer (CellRecordWriter.cs, out) calls SetEnabled on its output at both places.
// SetHasDataTable: the flag IsScrollable() reads (ChartView showLegend, PagePreview isScrollable), the one of the part
// EntryIndexer.Nodes WriteContent fills next through DataTableView() (ChartView's legend ShapeLayout, PagePreview's
// LayoutElement), cleared when the chart has none.
internal partial interface IRecordReader
{
    void SetVisible(bool value);

    void SetHasDataTable(bool value);
}

internal partial class ChartView
{
    void IRecordReader.SetVisible(bool value)
    {
        SetAutoFit(value);
    }

    void IRecordReader.SetHasDataTable(bool value)
    {
        set_ShowLegend(value);
    }
}

internal partial class PagePreview
{
    void IRecordReader.SetVisible(bool value)
    {
        SetEnabled(value);
    }

    void IRecordReader.SetHasDataTable(bool value)
    {
        IsScrollable = value;
    }
}
