/*
 * Binary tree node whose parent links are set by SetLeft and SetRight; UpdateTotal recomputes each
 * inner node's weight bottom-up as the sum of its children and leaves leaf weights untouched.
 */
using LanvoDex.Fonts;
using LanvoDex.General.Paper.Uof;

internal class TreeNode
{
	public int Value;
	public TreeNode Left;
	public TreeNode Parent;
	public TreeNode Right;
	public int Id;
	public long TotalWeight;

	public bool IsLeaf
	{
		get
		{
			// A node missing either child counts as a leaf.
			if (this.Left != null)
			{
				return this.Right == null;
			}
			return true;
		}
	}

	public void UpdateTotal()
	{
		if (this.IsLeaf)
		{
			return;
		}
		this.Left.UpdateTotal();
		this.Right.UpdateTotal();
		this.TotalWeight = this.Left.TotalWeight + this.Right.TotalWeight;
	}

	public void SetLeft(TreeNode node)
	{
		this.Left = node;
		node.Parent = this;
	}

	public void SetRight(TreeNode node)
	{
		this.Right = node;
		node.Parent = this;
	}
}
