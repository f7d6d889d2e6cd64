/*
 * Keeps a binary code tree over leafCount symbols, with the nodes stored in a slot array whose
 * indices the nodes also record. Acquire follows bits from a BitReader2 down to a leaf key, then
 * IncrementWeight raises the weights along that leaf's path to the root. On the way up, a node may
 * trade slots and parents with another node of equal weight.
 */
using System.Collections;

internal class IndexedHeap
{
	/// <summary>
	/// With leafCount 4 the array has 8 slots: slot 0 stays empty, slots 1 to 3 are inner nodes
	/// with children at 2j and 2j+1, and slots 4 to 7 become leaves for keys 0 to 3, each starting
	/// at weight 1.
	/// </summary>
	public IndexedHeap(int leafCount)
	{
		int size = 2 * leafCount;
		this.nodes = new TreeNode2[size];
		for (int i = 1; i < size; i++)
		{
			TreeNode2 node = new TreeNode2();
			node.apee = i;
			this.nodes[i] = node;
		}
		for (int j = 1; j < size; j++)
		{
			TreeNode2 node = this.nodes[j];
			if (j > 1)
			{
				node.apeg = this.nodes[j / 2];
			}
			if (j < leafCount)
			{
				node.apef = this.nodes[2 * j];
				node.apeh = this.nodes[2 * j + 1];
			}
			else
			{
				node.apei = j - leafCount;
				node.apej = 1L;
				this.leaves.Add(node.apei, node);
			}
		}
		this.root = this.nodes[1];
		this.root.Recompute();
	}

	public void IncrementWeight(int key)
	{
		TreeNode2 node = (TreeNode2)this.leaves[key];
		for (;;)
		{
			node.apej += 1L;
			if (node == this.root)
			{
				return;
			}
			// If the slot just before still holds the old weight, the loop moves left to the
			// lowest contiguous slot whose weight is below the new one and swaps with it before
			// moving up to the parent.
			if (this.nodes[node.apee - 1].apej == node.apej - 1L)
			{
				int target = node.apee - 1;
				while (this.nodes[target - 1].apej < node.apej)
				{
					target--;
				}
				this.Swap(node.apee, target);
			}
			node = node.apeg;
		}
	}

	private void Swap(int first, int second)
	{
		TreeNode2 node = this.nodes[first];
		TreeNode2 node2 = this.nodes[second];
		this.nodes[first] = node2;
		this.nodes[second] = node;
		this.nodes[first].apee = first;
		this.nodes[second].apee = second;
		this.ReplaceInParents(node, node2);
	}

	/// <summary>
	/// Each node is relinked under the other's former parent, on the left or right side according
	/// to whether the node it replaces was that parent's apef child.
	/// </summary>
	private void ReplaceInParents(TreeNode2 first, TreeNode2 second)
	{
		TreeNode2 parent = first.apeg;
		TreeNode2 parent2 = second.apeg;
		if (parent.apef != first)
		{
			parent.SetRight(second);
		}
		else
		{
			parent.SetLeft(second);
		}
		if (parent2.apef != second)
		{
			parent2.SetRight(first);
		}
		else
		{
			parent2.SetLeft(first);
		}
	}

	public int Acquire(BitReader2 reader)
	{
		int key = this.FindKey(reader);
		this.IncrementWeight(key);
		return key;
	}

	/// <summary>
	/// A 1 bit follows apeh and a 0 bit follows apef until a leaf is reached; with leafCount 4 and
	/// no swaps, bits 1 then 0 go from slot 1 to 3 to 6 and return key 2.
	/// </summary>
	public int FindKey(BitReader2 reader)
	{
		TreeNode2 node = this.root;
		while (!node.IsLeaf())
		{
			bool bit = reader.ReadBit();
			if (bit)
			{
				node = node.apeh;
			}
			else
			{
				node = node.apef;
			}
		}
		return node.apei;
	}

	private readonly TreeNode2[] nodes;

	private readonly TreeNode2 root;

	private readonly Hashtable leaves = new Hashtable();
}
