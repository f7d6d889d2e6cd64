// The 062 member names (ExtentCalculator, an alias of XpsBoundsVisitor) that compiled callers use on the element-tree extent visitor.
internal partial class XpsBoundsVisitor
{
    // RecordScaler.GetExtentScale: walk a group and measure it.
    public void MeasureNode(PathElement2 node)
    {
        ProcessNode(node);
    }

    // RecordScaler.GetExtentScale: the largest absolute coordinate of every element (062 ExtendVertical = UpdateMaxX).
    public float MaxAbsVertical
    {
        get { return MaxAbsX(); }
    }
}
