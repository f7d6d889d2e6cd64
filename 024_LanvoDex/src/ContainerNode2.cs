/*
 * Keeps an ordered list of child tree nodes and sets each child's parent link when it is inserted
 * or added. Export visits the children in list order, and Clone copies the container along with a
 * clone of every child.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

[System.Reflection.DefaultMember("Item")]
internal abstract partial class ContainerNode2 : TreeNode
{
  private ArrayList children = new ArrayList();

  [System.Runtime.CompilerServices.SpecialName]
  public TreeNode Item(int index)
  {
    return (TreeNode) this.children[index];
  }

  [System.Runtime.CompilerServices.SpecialName]
  public int Count()
  {
    return this.children.Count;
  }

  /// <summary>
  /// Children are visited front to back, so list order is export order.
  /// </summary>
  public override void Accept(ExportState state)
  {
    for (int index = 0; index < this.children.Count; ++index)
      ((TreeNode) this.children[index]).Accept(state);
  }

  public void Insert(int index, TreeNode node)
  {
    node.Parent(this);
    this.children.Insert(index, node);
  }

  /// <summary>
  /// Returns the position ArrayList.Add assigns, which equals the count before the call.
  /// </summary>
  public int Add3(TreeNode node)
  {
    node.Parent(this);
    return this.children.Add(node);
  }

  public void AddRange(TreeNode[] nodes)
  {
    for (int index = 0; index < nodes.Length; ++index)
      this.Add3(nodes[index]);
  }

  public void RemoveAt(int index)
  {
    if (0 > index || index >= this.children.Count)
      throw new ArgumentOutOfRangeException(PdfNamedAction.b("那驢狤緆緈褚跘訣", 14));
    this.children.RemoveAt(index);
  }

  public void Clear()
  {
    this.children.Clear();
  }

  public int IndexOf(TreeNode node)
  {
    return this.children.IndexOf(node);
  }

  /// <summary>
  /// Returns the live list; nodes added through it skip the parent assignment that Insert and Add3
  /// perform.
  /// </summary>
  public ArrayList GetChildren()
  {
    return this.children;
  }

  public override TreeNode Clone()
  {
    // MemberwiseClone shares the children list, so a new list is built and assigned below.
    ContainerNode2 copy = (ContainerNode2) this.MemberwiseClone();
    ArrayList arrayList = new ArrayList();
    for (int index = 0; index < this.children.Count; ++index)
    {
      TreeNode child = (TreeNode) this.children[index];
      arrayList.Insert(index, child.Clone());
    }
    copy.children = arrayList;
    return copy;
  }
}
