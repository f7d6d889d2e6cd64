// The page tree's poly-Bezier node (an array of BezierPoint curves, each start point, two control points and end point), written from its callers: ExportState visits it, and 024 GraphicsRenderer.14 (Segments()) and PdfPathWriter (uok()) draw its curves.
internal class BezierElement : TreeNode
{
    private BezierPoint[] segments;

    public BezierElement(BezierPoint[] segments)
    {
        this.segments = segments;
    }

    public BezierPoint[] Segments()
    {
        return segments;
    }

    public BezierPoint[] uok()
    {
        return segments;
    }

    public override void Accept(ExportState visitor)
    {
        visitor.Visit(this);
    }
}
