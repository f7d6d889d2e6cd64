// A page-tree marker node holding one point on the page (the destination anchor 024 Layer2.AddDestination takes from ysc()), written from its callers: ExportState and 024 PdfPageRenderer visit it (the renderer adds it to the current container), BoundsMeasurer counts its point into the bounds (as 024 ElementBoundsVisitor measures its Center).
internal class ClippedShape : TreeNode
{
    private global::System.Drawing.PointF anchor;

    public ClippedShape(global::System.Drawing.PointF anchor)
    {
        this.anchor = anchor;
    }

    public global::System.Drawing.PointF ysc()
    {
        return anchor;
    }

    public override void Accept(ExportState visitor)
    {
        visitor.Visit(this);
    }
}
