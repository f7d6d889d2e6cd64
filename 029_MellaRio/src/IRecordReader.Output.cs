// Written from its callers (the chart-to-image renderer EntryIndexer): three more members of the output,
// each held by both implementers under their own names.
// IsReadOnly(bool): the setter of IsReadOnly(), the plot area's inner-layout flag (EntryIndexer.Nodes WriteItemProperties sets it from
//   the plot area's IsCollapsed; the layouts test it beside OverlayView().IsEnabled(), ArrayConstantReader.ExtraSpacing). PagePreview
//   holds it as IsReadOnly(bool); ChartView reads it as always true and takes no value (SetReadOnly).
// SetRotation(int): the chart's 3-D rotation, the value ShadowSize() reads back (ChartView rotation % 360, PagePreview
//   shadowSize, both 20 by default as the chart's rotation); ChartView's own setter has this name, PagePreview's is SetDpi.
//   The second rendering (CellRecordWriter.cs, out) passes the rotation at this place in the same order.
// GetAxisHost(): the walls band FillDocumentInfo writes the chart's walls (Panel) to, the third ISessionHost of the output
//   beside BodyBandView/FooterBandView: ChartView's GetAxisHost (its one wall style), PagePreview's HeaderBandView property
//   (the header band; the interface's HeaderBandView() is the chart-area layout, an ITextLayout).
// IsPrinting(bool): the setter of IsPrinting(), the data table shown (the layouts make room for the data-table box and put
//   the category axis between categories only then); PagePreview's own setter has this name, ChartView's is set_IsDirty.
// RendererView(): the data-table box (ControlBase), PagePreview's RendererView, ChartView's GetRenderOptionsView.
// RendererHost(FormatContext): the setter of RendererHost(), the number-format engine the label layouts format category and
//   value labels with (LabelRenderer: CellTextRenderer.FormatValue(preview.RendererHost(), ...)); the renderer gives it the
//   workbook's own (WorkbookOptions2.Settings(), as ResolveCellText formats with), right after the output is made, where the
//   second rendering (CellRecordWriter.cs, out) configures its output from the workbook's book model. PagePreview's setter
//   has this name, ChartView's is SetFormatter.
internal partial interface IRecordReader
{
    void IsReadOnly(bool value);

    void SetRotation(int value);

    ISessionHost GetAxisHost();

    void IsPrinting(bool value);

    ControlBase RendererView();

    void RendererHost(FormatContext value);
}

internal partial class ChartView
{
    void IRecordReader.IsReadOnly(bool value)
    {
        SetReadOnly(value);
    }

    void IRecordReader.IsPrinting(bool value)
    {
        set_IsDirty(value);
    }

    ControlBase IRecordReader.RendererView()
    {
        return GetRenderOptionsView();
    }

    void IRecordReader.RendererHost(FormatContext value)
    {
        SetFormatter(value);
    }
}

internal partial class PagePreview
{
    void IRecordReader.SetRotation(int value)
    {
        SetDpi(value);
    }

    ISessionHost IRecordReader.GetAxisHost()
    {
        return HeaderBandView;
    }
}
