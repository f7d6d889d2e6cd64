/// <summary>
/// Base for exportable nodes that record their parent container; the default Clone is a shallow
/// field copy.
/// </summary>
internal abstract class TreeNode
{
  private ContainerNode2 parent;

  public virtual TreeNode Clone()
  {
    return (TreeNode) this.MemberwiseClone();
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal ContainerNode2 Parent()
  {
    return this.parent;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal void Parent(ContainerNode2 value)
  {
    this.parent = value;
  }

  public abstract void Accept(ExportState state);
}
