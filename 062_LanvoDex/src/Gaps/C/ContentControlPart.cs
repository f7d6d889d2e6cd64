// A page-tree node wrapping one content node (BoundsMeasurer measures the wrapped node it returns by aoom()), written from its callers: ExportState and 024 PdfPageRenderer visit it, BoundsMeasurer descends into its content.
internal class ContentControlPart : TreeNode
{
    private TreeNode content;

    public ContentControlPart(TreeNode content)
    {
        this.content = content;
    }

    public TreeNode aoom()
    {
        return content;
    }

    public override void Accept(ExportState visitor)
    {
        visitor.Visit(this);
    }
}
