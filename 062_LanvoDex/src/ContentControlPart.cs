// A page-tree marker node holding one anchor point on the page (the bookmark destination 024 Layer2.AddBookmarkAt takes from aoom()), written from its callers: ExportState and 024 PdfPageRenderer visit it, BoundsMeasurer counts its anchor into the bounds (as 024 ElementBoundsVisitor measures its Anchor).
internal class ContentControlPart : TreeNode
{
    private global::System.Drawing.PointF anchor;

    public ContentControlPart(global::System.Drawing.PointF anchor)
    {
        this.anchor = anchor;
    }

    public global::System.Drawing.PointF aoom()
    {
        return anchor;
    }

    public override void Accept(ExportState visitor)
    {
        visitor.Visit(this);
    }
}
