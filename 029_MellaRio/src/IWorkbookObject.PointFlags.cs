// Written from its callers: the chart loader EntryIndexer.WriteRecord WriteRecord marks a point whose value is
// empty as blank (SetIsBlank(true), shown as a gap or as zero); the renderers skip such points through the blank flag, the
// first flag of each point rendering: ShapeElement.GetIsPinned and LayoutNode.GetIsExpanded (the log-axis pass sets the same
// flag, DrawingUtils.LayoutDataLabels SetIsPinned = RenderHelpers ApplyLogTransform SetIsExpanded).
internal partial interface IWorkbookObject
{
    void SetIsBlank(bool value);
}

internal partial class ShapeElement
{
    void IWorkbookObject.SetIsBlank(bool value)
    {
        SetIsPinned(value);
    }
}

internal partial class LayoutNode
{
    void IWorkbookObject.SetIsBlank(bool value)
    {
        SetIsExpanded(value);
    }
}
