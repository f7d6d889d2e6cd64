// Written from its caller (AxisScaleSolver.ArrangeLayout): when both axes are clipped, the second axis's group list is kept
// aside as pending and takes copies of the first axis's groups. Its twin on the page preview is ArrayConstantReader.MaxCells
// CloneCells (SegmentCollection's primaryList/secondaryList/entries stand as ElementList's firstGroups/secondGroups/pending
// in field order); the copy takes what TreeNode3.Clone copies, and the lock flag, as CloneCells does for ModelNode.
internal partial class AxisScaleSolver
{
    private static void CloneItems(ChartView view)
    {
        ElementList series = view.GetDataSeries();
        int index = 0;
        while (index < series.SecondGroups().Count)
        {
            IValueHolder source = (IValueHolder)series.SecondGroups()[index];
            TreeNode3 copy = new TreeNode3(null, source.GetValue());
            copy.IsLocked(source.HasValue());
            copy.IsStandard = source.IsEmpty();
            copy.SetLocked(source.IsLocked());
            copy.SetName(source.GetName());
            series.Pending().Add(copy);
            index++;
        }
        series.SecondGroups().Clear();
        int firstIndex = 0;
        while (firstIndex < series.FirstGroups().Count)
        {
            IValueHolder source = (IValueHolder)series.FirstGroups()[firstIndex];
            TreeNode3 copy = new TreeNode3(null, source.GetValue());
            copy.IsLocked(source.HasValue());
            copy.IsStandard = source.IsEmpty();
            copy.SetLocked(source.IsLocked());
            copy.SetName(source.GetName());
            series.SecondGroups().Add(copy);
            firstIndex++;
        }
    }
}
