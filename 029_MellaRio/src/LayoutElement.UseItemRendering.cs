// Written from its callers (LayoutPlanner.ArrangeLayout and its legend drawing, LayoutPlanner.cs): the legend's
// flag that the layout sets from SheetLayout.IsSupportedType and reads to draw the legend item by item (SheetLayout.RenderItems)
// rather than by group labels; the twin chart layout keeps it as ShapeLayout.isSimpleLayout (ChartLabelLayout).
internal partial class LayoutElement
{
    internal bool UseItemRendering;
}
