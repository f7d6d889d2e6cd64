/// <summary>
/// Binary tree node whose parent link is set by SetLeft and SetRight. A node missing either child
/// counts as a leaf, and ComputeWeight sets each inner node's weight to its children's summed
/// weights.
/// </summary>
internal class HuffmanNode
{
	public int frequency;

	public HuffmanNode left;

	public HuffmanNode parent;

	public HuffmanNode right;

	public int symbol;

	public long weight;

	public bool IsLeaf
	{
		get
		{
			if (left != null)
			{
				return right == null;
			}
			return true;
		}
	}

	public void ComputeWeight()
	{
		if (IsLeaf)
		{
			return;
		}
		left.ComputeWeight();
		right.ComputeWeight();
		weight = left.weight + right.weight;
	}

	public void SetLeft(HuffmanNode node)
	{
		left = node;
		node.parent = this;
	}

	public void SetRight(HuffmanNode node)
	{
		right = node;
		node.parent = this;
	}
}
