// Written from its callers: the legend's simple-layout flag that the chart layouts set from
// SheetLayout2.IsSimpleFormula (AxisScaleSolver.ArrangeLayout, ChartLabelLayout) and read to list one group's points.
internal partial class ShapeLayout
{
    internal bool isSimpleLayout;
}
