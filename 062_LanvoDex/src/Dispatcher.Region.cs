// The region field of the element-tree visitor 015 Dispatcher that its elements and builders read (062 ElementVisitor.Owner, the visitor this build joins onto Dispatcher).
internal partial class Dispatcher
{
    // ChartSeriesElement (= 062 DocumentNode) tests its tiles against the region being drawn; null draws every group whole.
    public RectRegion CurrentRegion;

    // PathBuilder3 (GraphicsPathVisitor's code): the same region, which decides whether a figure's start point joins its first segment.
    public RectRegion Context
    {
        get { return CurrentRegion; }
        set { CurrentRegion = value; }
    }
}
