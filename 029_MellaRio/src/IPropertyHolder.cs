// Written from its caller (EntryIndexer.Nodes WriteContent, which places the part through its text
// layout as WriteStyleProperties places the other views): the layout of the two IPropertyHolder implementers, the
// ITextLayout each already hands out under its own name (ShapeLayout.Container() on a ChartView, LayoutElement.MetricsView
// on a PagePreview).
internal partial class ShapeLayout
{
    ITextLayout IPropertyHolder.Layout()
    {
        return Container();
    }
}

internal partial class LayoutElement
{
    ITextLayout IPropertyHolder.Layout()
    {
        return MetricsView;
    }
}
