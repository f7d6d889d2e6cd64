/*
 * Stores key/value pairs in a red-black binary search tree ordered by an IComparer, which is the
 * default object comparer unless one is passed in. A single black sentinel node stands for every
 * empty child and also anchors the tree: its Up is the root, its Left is the smallest node and its
 * Right is the largest, so in an empty tree all three point back at the sentinel. Add descends to
 * a leaf position and hands the node to FixupAfterInsert, while lookups, the indexer and Remove
 * find nodes through LowerBound. Rotations and recolouring loops keep the tree balanced, and both
 * insert and remove keep the sentinel's leftmost and rightmost links current for enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spire.CompoundFile.XLS.Net;

#pragma warning disable 1591

internal class RedBlackTree : IEnumerable
{
	internal delegate void NodeVisitor(TreeNode node);

	/// <summary>
	/// Shared end marker for every leaf and for the root's parent; its Up is written only to change
	/// the root.
	/// </summary>
	private TreeNode sentinelNode;

	/// <summary>
	/// Incremented for each inserted node, duplicates included, and decremented by each Remove that
	/// finds a node.
	/// </summary>
	int nodeCount;
	/// <summary>
	/// The default comparer needs keys that compare with each other through IComparable; every
	/// ordering decision goes through this field.
	/// </summary>
	System.Collections.IComparer comparer = Comparer<object>.Default;

	private static Type type = typeof(RedBlackTree);

	#region Root [property] -- the sentinel node that holds the root, the leftmost and the rightmost node

	public TreeNode Root
	{
		get { return sentinelNode; }
	}
	#endregion

	#region Count [property] -- number of nodes in the tree

	public int Count
	{
		get { return nodeCount; }
	}
	#endregion

	#region Item [indexer] -- get or set the Value of the given Key

	public object this[object key]
	{
		get
		{
			// LowerBound gives the first node in key order whose key is not less than key, so an
			// equal key, if present, is that node; otherwise null is returned.
			TreeNode node = LowerBound(key);
			if (comparer.Compare(node.Key, key) == 0)
				return node.Value;
			return null;
		}
		set
		{
			TreeNode node = LowerBound(key);
			// With duplicate keys only the first equal node in order is updated; an absent key
			// inserts a new node.
			if (!node.IsSentinelNode && comparer.Compare(node.Key, key) == 0)
				node.Value = value;
			else
				Add(key, value);
		}
	}
	#endregion

	public RedBlackTree()
	{
		Initialize();
	}

	public RedBlackTree(System.Collections.IComparer comparer)
	{
		// check for null parameters
		if (comparer == null)
		{
			throw new ArgumentNullException(type + "");
		}
		Initialize();
		this.comparer = comparer;
	}

	#region Initialize [method] -- Initialize SentinelNode and set nodeCount = 0

	protected void Initialize()
	{
		// The sentinel is black, so insert fix-up stops at the root, whose parent is the sentinel,
		// and missing siblings or uncles count as black.
		sentinelNode = new TreeNode
			(null, null, null, null, null, NodeColor.Black);
		sentinelNode.IsSentinelNode = true;

		sentinelNode.Left = sentinelNode.Right = sentinelNode.Up = sentinelNode; //initial tree is an empty tree
		nodeCount = 0;
	}
	#endregion

	#region Clear [method] -- Clear the tree

	public void Clear()
	{
		// DestroySubtree only walks the nodes; resetting the links below is what detaches them.
		DestroySubtree(sentinelNode.Up);

		//reinitialize
		sentinelNode.Left = sentinelNode.Right = sentinelNode.Up = sentinelNode; //initial tree is an empty tree
		nodeCount = 0;
	}
	#endregion

	#region Add(object Key, object Value) [method] -- Find the pos and insert the new node

	public void Add(object Key, object Value)
	{
		// Do a normal binary tree insert, and save a reference to the node we add.

		TreeNode ptrRoot = sentinelNode.Up, parent = sentinelNode;
		bool insertedOnLeft = true;

		while (ptrRoot != sentinelNode)
		{
			parent = ptrRoot;
			// Equal keys go right, so a second 5 lands in the right subtree of an existing 5,
			// after it in order.
			if (comparer.Compare(Key, ptrRoot.Key) < 0)
			{
				insertedOnLeft = true;
				ptrRoot = ptrRoot.Left;
			}
			else
			{
				insertedOnLeft = false;
				ptrRoot = ptrRoot.Right;
			}
		}

		// we should be a leaf node
		FixupAfterInsert(insertedOnLeft, parent, Key, Value);
	}
	#endregion

	#region ContainsKey(object objKey) [method] -- Check whether the target Key 'objKey' exist in the tree

	public bool ContainsKey(object objKey)
	{
		TreeNode node = LowerBound(objKey);

		// Comparing only real nodes keeps the sentinel's null key out of the comparer.
		if (node != sentinelNode)
			return (comparer.Compare(node.Key, objKey) == 0);
		else //no key at or above objKey
			return false;
	}
	#endregion

	#region Remove(object Key) [method] -- Remove the first node whose Key is not less than the given 'Key'

	public void Remove(object objKey)
	{
		// For example, with keys 10 and 20, Remove(15) gets 20 from LowerBound and removes it.
		TreeNode node = LowerBound(objKey);	//return sentinelNode if no key at or above objKey

		if (node.IsSentinelNode)
		{
			return;
		}

		TreeNode y = node, x, xParent;

		// y is the node physically unlinked: node itself when it has at most one child, otherwise
		// its in-order successor, which has no left child; x is the child that takes y's place and
		// may be the sentinel.
		if (y.Left.IsSentinelNode)
		{
			x = y.Right;
		}
		else if (y.Right.IsSentinelNode)
		{
			x = y.Left;
		}
		else
		{
			y = SuccessorNode(node);
			x = y.Right;
		}

		if (y != node)
		{
			// relink y in place of node
			node.Left.Up = y;
			y.Left = node.Left;
			// A successor deeper than node.Right is first cut from its parent's left link, and x
			// fills that gap; when it is node.Right itself, y keeps its right child and becomes
			// x's parent.
			if (y != node.Right)
			{
				xParent = y.Up;
				// Writing Up on the sentinel would move the root pointer, so only a real x gets a
				// parent link.
				if (!x.IsSentinelNode)
				{
					x.Up = xParent;
				}
				xParent.Left = x;
				y.Right = node.Right;
				node.Right.Up = y;
			}
			else
			{
				xParent = y;
			}

			if (sentinelNode.Up == node)
			{
				sentinelNode.Up = y;
			}
			else if (node.Up.Left == node)
			{
				node.Up.Left = y;
			}
			else
			{
				node.Up.Right = y;
			}
			y.Up = node.Up;

			// After the swap, node.Color holds the colour of the emptied position, which is what
			// the fix-up check below reads.
			NodeColor color = node.Color;
			node.Color = y.Color;
			y.Color = color;
		}
		else
		{
			xParent = node.Up;
			if (!x.IsSentinelNode)
			{
				x.Up = xParent;
			}

			if (sentinelNode.Up == node)
			{
				sentinelNode.Up = x;
			}
			else if (xParent.Left == node)
			{
				xParent.Left = x;
			}
			else
			{
				xParent.Right = x;
			}

			// A node with two children is never the minimum or maximum, so these links need
			// updating only here; the new extreme is the extreme of x's subtree, or xParent when x
			// is empty.
			if (sentinelNode.Left == node)
			{
				sentinelNode.Left = x.IsSentinelNode ? xParent : MinimumNode(x);
			}
			if (sentinelNode.Right == node)
			{
				sentinelNode.Right = x.IsSentinelNode ? xParent : MaximumNode(x);
			}
		}

		// restore the Red Black Tree's properties
		if (node.Color == NodeColor.Black)
		{
			// Removing a black node leaves x's path one black short, and the loop moves that
			// deficit up or settles it by rotating around sibling w. xParent is tracked separately
			// because x may be the sentinel, whose Up is the root.
			while (x != sentinelNode.Up && x.Color == NodeColor.Black)
			{
				if (x == xParent.Left)
				{
					TreeNode w = xParent.Right;

					if (w.Color == NodeColor.Red)
					{
						w.Color = NodeColor.Black;
						xParent.Color = NodeColor.Red;
						RotateLeft(xParent);
						w = xParent.Right;
					}

					// A sentinel sibling has no children to recolour, so the deficit moves up to
					// the parent.
					if (w.IsSentinelNode)
					{
						x = xParent;
					}
					else if (w.Left.Color == NodeColor.Black && w.Right.Color == NodeColor.Black)
					{
						w.Color = NodeColor.Red;
						x = xParent;
					}
					else
					{
						// When only w's near child is red, rotating w makes the far child red
						// before the final rotation.
						if (w.Right.Color == NodeColor.Black)
						{
							w.Left.Color = NodeColor.Black;
							w.Color = NodeColor.Red;
							RotateRight(w);
							w = xParent.Right;
						}

						w.Color = xParent.Color;
						xParent.Color = NodeColor.Black;
						w.Right.Color = NodeColor.Black;
						RotateLeft(xParent);
						break;
					}
				}
				else
				{
					// Mirror of the left-side case with Left and Right swapped.
					TreeNode w = xParent.Left;

					if (w.Color == NodeColor.Red)
					{
						w.Color = NodeColor.Black;
						xParent.Color = NodeColor.Red;
						RotateRight(xParent);
						w = xParent.Left;
					}

					if (w.IsSentinelNode)
					{
						x = xParent;
					}
					else if (w.Right.Color == NodeColor.Black && w.Left.Color == NodeColor.Black)
					{
						w.Color = NodeColor.Red;
						x = xParent;
					}
					else
					{
						if (w.Left.Color == NodeColor.Black)
						{
							w.Right.Color = NodeColor.Black;
							w.Color = NodeColor.Red;
							RotateLeft(w);
							w = xParent.Left;
						}

						w.Color = xParent.Color;
						xParent.Color = NodeColor.Black;
						w.Left.Color = NodeColor.Black;
						RotateRight(xParent);
						break;
					}
				}
				xParent = x.Up;
			}

			// A red x, or the root, absorbs the missing black by turning black.
			x.Color = NodeColor.Black;
		}

		// This guard keeps Count from going negative.
		if (nodeCount > 0)
		{
			nodeCount--;
		}
	}
	#endregion

	#region MinimumNode(TreeNode node) [method] -- return the node with a minimum key starting from node

	public static TreeNode MinimumNode(TreeNode node)
	{
		while (!node.Left.IsSentinelNode)// since the sentinelNode.Left = sentinelNode, sentinelNode is returned if subtree is empty
		{
			node = node.Left;
		}
		return node;
	}
	#endregion

	#region MaximumNode(TreeNode node) [method] -- return the node with a maximum key starting from node

	public static TreeNode MaximumNode(TreeNode node)
	{
		while (!node.Right.IsSentinelNode)// since sentinelNode.Right = sentinelNode, sentinelNode is returned if subtree is empty
		{
			node = node.Right;
		}
		return node;
	}
	#endregion

	#region SuccessorNode(TreeNode node) [method] -- return the node that follows the given node

	public static TreeNode SuccessorNode(TreeNode node)
	{
		if (node == null)
		{
			throw new ArgumentNullException(type + "");
		}
		if (node.IsSentinelNode)
		{
			return node;
		}
		if (!node.Right.IsSentinelNode)
		{
			return MinimumNode(node.Right);
		}

		TreeNode parent;
		// Climb while coming from a right child; the first ancestor reached from its left side is
		// the successor. From the largest node the climb ends at the sentinel, which is returned.
		while (!(parent = node.Up).IsSentinelNode && node == parent.Right)
		{
			node = parent;
		}
		return parent;
	}
	#endregion

	#region PredecessorNode(TreeNode node) [method] -- return the node that precedes the given node

	public static TreeNode PredecessorNode(TreeNode node)
	{
		if (node == null)
		{
			throw new ArgumentNullException(type + "");
		}
		if (node.IsSentinelNode)
		{
			// The sentinel's predecessor is its Right link, the largest node.
			return node.Right;
		}
		if (!node.Left.IsSentinelNode)
		{
			return MaximumNode(node.Left);
		}

		TreeNode parent;
		// Climb while coming from a left child; the parent reached from its right side is the
		// predecessor.
		while (!(parent = node.Up).IsSentinelNode && node == parent.Left)
		{
			node = parent;
		}
		if (!parent.IsSentinelNode)
		{
			node = parent;
		}
		return node;
	}
	#endregion

	#region GetEnumerator() [method] -- Get Tree's Enumerator for IEnumerator

	public IEnumerator GetEnumerator()
	{
		return new TreeNodeEnumerator(sentinelNode.Left); //pass the leftmost node of the tree 'sentinelNode.Left'
	}
	#endregion

	#region Help Functions

	#region LowerBound [method] -- Find the first node whose Key is not less than the given Key

	protected TreeNode LowerBound(object Key)
	{
		TreeNode node = sentinelNode.Up, 	// begin at root of tree
			result = sentinelNode; 			// no node found yet

		while (!node.IsSentinelNode)
		{
			// A key not less than Key is a candidate, so keep it and look left for an earlier one.
			// With keys 10, 20, 30 and Key 15, 20 is recorded, 10 is too small, and 20 is
			// returned.
			if (comparer.Compare(node.Key, Key) >= 0)
			{
				result = node;
				node = node.Left;// traverse left subtree
			}
			else
				node = node.Right; // traverse right subtree
		}

		return result;
	}
	#endregion

	#region UpperBound [method] -- Find the first node whose Key is greater than the given Key

	protected TreeNode UpperBound(object Key)
	{
		TreeNode node = sentinelNode.Up, 	// begin at root of tree
			result = sentinelNode; 			// no node found yet

		while (!node.IsSentinelNode)
		{
			// Equal keys go right, so the result is strictly greater: with keys 10, 20, 20, 30 and
			// Key 20, the result is 30.
			if (comparer.Compare(Key, node.Key) >= 0)
				node = node.Right; // traverse right subtree
			else
			{
				result = node;
				node = node.Left;// traverse left subtree
			}
		}

		return result;
	}
	#endregion

	#region FixupAfterInsert(insertedOnLeft, parent, Key, Value) [method] -- Create the new node, insert it into the tree and fix the Red Black Tree's Property

	protected void FixupAfterInsert(bool insertedOnLeft, TreeNode parent, object Key, object Value)
	{
		// create a new node
		TreeNode node = new TreeNode
			(sentinelNode, parent, sentinelNode, Key, Value);
		nodeCount++;

		// insert node in tree
		if (parent == sentinelNode)
		{
			sentinelNode.Right = sentinelNode.Left = sentinelNode.Up = node;
		}
		else if (insertedOnLeft)
		{
			parent.Left = node;
			// A node inserted left of the current minimum becomes the minimum, and one inserted
			// right of the maximum becomes the maximum.
			if (parent == sentinelNode.Left)
			{
				sentinelNode.Left = node;
			}
		}
		else
		{
			parent.Right = node;
			if (parent == sentinelNode.Right)
			{
				sentinelNode.Right = node;
			}
		}

		// Loop while the node's parent is red. A red parent is never the root, so node.Up.Up is a
		// real node, and the black sentinel ends the loop at the root.
		while (node.Up.Color == NodeColor.Red)
		{
			if (node.Up == node.Up.Up.Left)
			{
				TreeNode y = node.Up.Up.Right;
				// Red uncle: the parent and uncle turn black and the grandparent red, then the
				// check repeats two levels up.
				if (y.Color == NodeColor.Red)
				{
					node.Up.Color = NodeColor.Black;
					y.Color = NodeColor.Black;
					node.Up.Up.Color = NodeColor.Red;
					node = node.Up.Up;
				}
				else
				{
					// Black uncle, including the sentinel: an inner child becomes an outer one by
					// rotating at the parent, then rotating the grandparent leaves a black subtree
					// top, which ends the loop.
					if (node == node.Up.Right)
					{
						node = node.Up;
						RotateLeft(node);
					}
					node.Up.Color = NodeColor.Black;
					node.Up.Up.Color = NodeColor.Red;
					RotateRight(node.Up.Up);
				}
			}
			else
			{
				TreeNode y = node.Up.Up.Left;
				if (y.Color == NodeColor.Red)
				{
					node.Up.Color = NodeColor.Black;
					y.Color = NodeColor.Black;
					node.Up.Up.Color = NodeColor.Red;
					node = node.Up.Up;
				}
				else
				{
					if (node == node.Up.Left)
					{
						node = node.Up;
						RotateRight(node);
					}
					node.Up.Color = NodeColor.Black;
					node.Up.Up.Color = NodeColor.Red;
					RotateLeft(node.Up.Up);
				}
			}
		}
		// Recolouring may leave the root red; it is forced black.
		this.sentinelNode.Up.Color = NodeColor.Black;
	}
	#endregion

	#region DestroySubtree(node) [method] -- Walk the subtree of the tree with node as the root

	protected void DestroySubtree(TreeNode node)
	{
		// Recurses into right subtrees and loops down left ones, reaching every node without
		// changing any link.
		while (!node.IsSentinelNode)
		{
			DestroySubtree(node.Right); //walk the right subtree
			node = node.Left;
		}
	}
	#endregion

	#region RotateLeft(node) [method] -- Left rotate the given node, change node, node.Right, node.Right.Left, node.Up, node.Up.Right

	protected void RotateLeft(TreeNode node)
	{
		// Needs a real right child, which becomes node's parent.
		TreeNode right = node.Right;
		// establish node.Right link
		node.Right = right.Left;
		// Skipped for the sentinel, since its Up is the root pointer.
		if (right.Left != sentinelNode)
		{
			right.Left.Up = node;
		}
		// establish right.Up link
		right.Up = node.Up;
		// A node whose parent is the sentinel is the root, so the root pointer moves to right.
		if (node.Up == sentinelNode)
		{
			sentinelNode.Up = right; //else node is root
		}
		else
		{
			if (node == node.Up.Left)
			{
				node.Up.Left = right;
			}
			else
			{
				node.Up.Right = right;
			}
		}
		// link node and right
		right.Left = node;
		node.Up = right;
	}
	#endregion

	#region RotateRight(node) [method] -- Right rotate the given node, change node, node.Left, node.Left.Right, node.Up, node.Up.Left

	protected void RotateRight(TreeNode node)
	{
		// Mirror of RotateLeft: the left child becomes node's parent, and its right subtree
		// becomes node's left.
		TreeNode left = node.Left;
		// establish node.Left link
		node.Left = left.Right;
		if (left.Right != sentinelNode)
		{
			left.Right.Up = node;
		}
		// establish left.Up link
		left.Up = node.Up;
		if (node.Up == sentinelNode)
		{
			sentinelNode.Up = left; //else node is root
		}
		else
		{
			if (node == node.Up.Left)
			{
				node.Up.Left = left;
			}
			else
			{
				node.Up.Right = left;
			}
		}
		// link node and left
		left.Right = node;
		node.Up = left;
	}
	#endregion
	#endregion

	#region Traverse the tree Nodes

	internal void Traverse(NodeVisitor visitor)
	{
		Traverse(sentinelNode.Up, visitor);
	}

	private void Traverse(TreeNode node, NodeVisitor visitor)
	{
		if (node == null || node.IsSentinelNode)
		{
			return;
		}

		// Pre-order: each node comes before its left and then its right subtree, so the visits are
		// not in key order.
		visitor(node);

		Traverse(node.Left, visitor);
		Traverse(node.Right, visitor);
	}
	#endregion
}
