/// <summary>
/// Binary tree node whose SetLeft and SetRight keep the child-to-parent links.
/// </summary>
internal class TreeNode
{
	public int symbol;

	public TreeNode left;

	public TreeNode parent;

	public TreeNode right;

	public int depth;

	public long weight;

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsLeaf()
	{
		// A node with only one child also counts as a leaf, so ComputeWeight leaves its weight as
		// set.
		return left == null || right == null;
	}

	public void ComputeWeight()
	{
		if (!IsLeaf())
		{
			left.ComputeWeight();
			right.ComputeWeight();
			// The recursion runs bottom-up, so leaf weights must be set before this is called on
			// the root.
			weight = left.weight + right.weight;
		}
	}

	public void SetLeft(TreeNode node)
	{
		left = node;
		node.parent = this;
	}

	public void SetRight(TreeNode node)
	{
		right = node;
		node.parent = this;
	}
}
