/// <summary>
/// Forms a binary tree in which a parent's Weight is the sum of its children's weights, filled in
/// by ComputeWeight after the leaf weights are set.
/// </summary>
internal class TreeNode
{
	public bool IsLeaf()
	{
		// A node with only one child also counts as a leaf.
		return this.Left == null || this.Right == null;
	}

	public void ComputeWeight()
	{
		if (!this.IsLeaf())
		{
			this.Left.ComputeWeight();
			this.Right.ComputeWeight();
			// Leaf weights are never computed here, so they must be set first; for example, leaves
			// weighing 3 and 5 give their parent 8.
			this.Weight = this.Left.Weight + this.Right.Weight;
		}
	}

	public void SetLeftChild(TreeNode node)
	{
		this.Left = node;
		// Setting Parent here keeps the parent and child links matching.
		node.Parent = this;
	}

	public void SetRightChild(TreeNode node)
	{
		this.Right = node;
		node.Parent = this;
	}

	public int Symbol;

	public TreeNode Left;

	public TreeNode Parent;

	public TreeNode Right;

	public int Depth;

	public long Weight;
}
