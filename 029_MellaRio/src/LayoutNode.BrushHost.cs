// IWorkbookObject.GetBrushHost on LayoutNode: the chart writer asks each point for its brush host through the
// interface (EntryIndexer.Nodes WriteNode/WriteNodeAtLevel). LayoutNode holds it as GetChildLayout(): its getter pairs
// follow ShapeElement's slot by slot (PageSetup/GetBrushHost = GetChildLayoutField/GetChildLayout, then the BorderWriter
// GetController and IStreamReader GetEventRouter pairs that both name alike).
internal partial class LayoutNode
{
    BrushHost IWorkbookObject.GetBrushHost()
    {
        return GetChildLayout();
    }
}
