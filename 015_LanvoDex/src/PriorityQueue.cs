/*
 * Keeps a binary tree of weighted nodes in heap order inside an array: position i has children 2i
 * and 2i+1, and leaves occupy positions symbolCount through 2·symbolCount−1. Each node's symbol
 * field holds its current array position. Enqueue walks from the root along bits read from the
 * reader until it reaches a leaf and returns that leaf's symbol. Update then raises weights from
 * that leaf up to the root, swapping nodes so that weights stay non-increasing by position.
 */
using System.Collections;

internal class PriorityQueue
{
	private readonly TreeNode[] nodes;

	private readonly TreeNode root;

	private readonly Hashtable leaves = new Hashtable();

	public PriorityQueue(int symbolCount)
	{
		int size = 2 * symbolCount;
		nodes = new TreeNode[size];
		for (int i = 1; i < size; i++)
		{
			TreeNode node = new TreeNode();
			node.symbol = i;
			nodes[i] = node;
		}
		for (int index = 1; index < size; index++)
		{
			TreeNode node = nodes[index];
			if (index > 1)
			{
				node.parent = nodes[index / 2];
			}
			if (index < symbolCount)
			{
				node.left = nodes[2 * index];
				node.right = nodes[2 * index + 1];
			}
			else
			{
				// For symbolCount 4, the leaves at positions 4 to 7 get symbols 0 to 3, and each
				// starts with weight 1.
				node.depth = index - symbolCount;
				node.weight = 1L;
				leaves.Add(node.depth, node);
			}
		}
		root = nodes[1];
		root.ComputeWeight();
	}

	public void Update(int symbol)
	{
		TreeNode node = (TreeNode)leaves[symbol];
		while (true)
		{
			node.weight++;
			if (node == root)
			{
				return;
			}
			// When the previous slot held the node's old weight, the node moves to the first slot
			// of that equal-weight run. The search stops at the first earlier node whose weight is
			// not below the new weight.
			if (nodes[node.symbol - 1].weight == node.weight - 1)
			{
				int target = node.symbol - 1;
				while (nodes[target - 1].weight < node.weight)
				{
					target--;
				}
				Swap(node.symbol, target);
			}
			node = node.parent;
		}
	}

	private void Swap(int firstIndex, int secondIndex)
	{
		TreeNode first = nodes[firstIndex];
		TreeNode second = nodes[secondIndex];
		nodes[firstIndex] = second;
		nodes[secondIndex] = first;
		nodes[firstIndex].symbol = firstIndex;
		nodes[secondIndex].symbol = secondIndex;
		Relink(first, second);
	}

	private void Relink(TreeNode first, TreeNode second)
	{
		// Both parents are read before any link changes, so the second relink uses second's
		// original parent.
		TreeNode firstParent = first.parent;
		TreeNode secondParent = second.parent;
		if (firstParent.left == first)
		{
			firstParent.SetLeft(second);
		}
		else
		{
			firstParent.SetRight(second);
		}
		if (secondParent.left == second)
		{
			secondParent.SetLeft(first);
		}
		else
		{
			secondParent.SetRight(first);
		}
	}

	public int Enqueue(BitReader2 reader)
	{
		int symbol = CreateNode(reader);
		Update(symbol);
		return symbol;
	}

	public int CreateNode(BitReader2 reader)
	{
		TreeNode node = root;
		while (!node.IsLeaf())
		{
			bool bit = reader.ReadBit();
			node = bit ? node.right : node.left;
		}
		return node.depth;
	}
}
