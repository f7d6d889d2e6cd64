// The page tree container's child accessor under the names its callers use (024 SvgExporter.2 ChildAt, 024 PdfPath2 GetItem).
internal abstract partial class ContainerNode2
{
  public TreeNode ChildAt(int index)
  {
    return this.Item(index);
  }

  public TreeNode GetItem(int index)
  {
    return this.Item(index);
  }
}
