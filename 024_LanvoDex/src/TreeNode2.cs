/// <summary>
/// Node of a weighted binary tree with parent links, where SetLeft and SetRight also set the
/// child's Parent. Recompute sums child weights bottom-up. A node missing either child counts as a
/// leaf and keeps its own Weight.
/// </summary>
internal class TreeNode2
{
      public int Symbol;
      public TreeNode2 Left;
      public TreeNode2 Parent;
      public TreeNode2 Right;
      public int Depth;
      public long Weight;
      [System.Runtime.CompilerServices.SpecialName]
      public bool IsLeaf()
      {
            return this.Left == null || this.Right == null;
      }
      public void Recompute()
      {
            if (this.IsLeaf())
            {
                  return;
            }
            this.Left.Recompute();
            this.Right.Recompute();
            this.Weight = this.Left.Weight + this.Right.Weight;
      }
      public void SetLeft(TreeNode2 node)
      {
            this.Left = node;
            node.Parent = this;
      }
      public void SetRight(TreeNode2 node)
      {
            this.Right = node;
            node.Parent = this;
      }
}
