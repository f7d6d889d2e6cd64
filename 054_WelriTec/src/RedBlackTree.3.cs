/*
 * Keeps key/value pairs ordered by an IComparer in a red-black tree where one black sentinel node
 * is both every nil leaf and the header: its Parent is the root, its Left the minimum and its
 * Right the maximum, and the root's Parent points back to it. Insert walks down to a leaf and
 * hands off to InsertFixup, which links the node, updates the min/max links and recolors and
 * rotates. Remove finds the node through LowerBound, splices it out (using its in-order successor
 * when it has two children) and then rebalances. The indexer setter pairs LowerBound with Insert
 * or an in-place value update, so it never adds a second equal key, while Insert itself accepts
 * duplicates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spire.CompoundFile.Doc.Net;

internal class RedBlackTree : IEnumerable
{
	/// <summary>
	/// Callers can start at Header.Left and step with SuccessorNode until it returns Header again.
	/// </summary>
	public TreeNode Header
	{
		get
		{
			return this.header;
		}
	}

	public int Count
	{
		get
		{
			return this.count;
		}
	}

	public object this[object key]
	{
		get
		{
			// LowerBound yields the header when every key is smaller, and the compare then decides
			// it is a miss; a missing key reads as null, the same as a stored null value.
			TreeNode node = this.LowerBound(key);
			if (this.comparer.Compare(node.Key, key) == 0)
			{
				return node.Value;
			}
			return null;
		}
		set
		{
			// An equal key gets its value replaced in place, so setting through the indexer never
			// creates a duplicate.
			TreeNode node = this.LowerBound(key);
			if (node.IsNil || this.comparer.Compare(node.Key, key) != 0)
			{
				this.Insert(key, value);
				return;
			}
			node.Value = value;
		}
	}

	public RedBlackTree()
	{
		this.Initialize();
	}

	public RedBlackTree(IComparer comparer)
	{
		if (comparer == null)
		{
			throw new ArgumentNullException("comparer");
		}
		this.Initialize();
		// Replaces the Comparer<object>.Default set by the field initializer.
		this.comparer = comparer;
	}

	protected void Initialize()
	{
		this.header = new TreeNode(null, null, null, null, null, NodeColor.Black);
		this.header.IsNil = true;
		// Pointing all three links at the header itself is what marks the tree as empty; being
		// black, the sentinel makes every nil leaf count as black.
		this.header.Parent = this.header.Left = this.header.Right = this.header;
		this.count = 0;
	}

	public void Clear()
	{
		this.DestroyTree(this.header.Parent);
		// Relinking the header to itself drops every node at once; count is reset to match.
		this.header.Parent = this.header.Left = this.header.Right = this.header;
		this.count = 0;
	}

	public void Insert(object key, object value)
	{
		TreeNode node = this.header.Parent;
		TreeNode parent = this.header;
		bool insertLeft = true;
		while (!node.IsNil)
		{
			parent = node;
			// Equal keys go right, so a duplicate lands after the existing equal keys and
			// LowerBound still finds the first of them.
			insertLeft = this.comparer.Compare(key, node.Key) < 0;
			if (insertLeft)
			{
				node = node.Left;
			}
			else
			{
				node = node.Right;
			}
		}
		this.InsertFixup(insertLeft, parent, key, value);
	}

	public bool Contains(object key)
	{
		TreeNode node = this.LowerBound(key);
		// The header test is needed because LowerBound returns the header when no key is large
		// enough.
		return node != this.header && this.comparer.Compare(node.Key, key) == 0;
	}

	public void Remove(object key)
	{
		// Only the first node with an equal key is removed; any duplicates remain.
		TreeNode node = this.LowerBound(key);
		if (node.IsNil || this.comparer.Compare(node.Key, key) != 0)
		{
			return;
		}
		TreeNode target = node;
		TreeNode child;
		TreeNode childParent;
		// target is the node that leaves its position: the node itself when it has at most one
		// child, else its successor, which has no left child. child moves up into target's slot
		// and may be the sentinel.
		if (target.Left.IsNil)
		{
			child = target.Right;
		}
		else if (target.Right.IsNil)
		{
			child = target.Left;
		}
		else
		{
			target = SuccessorNode(node);
			child = target.Right;
		}
		// The successor takes the node's place and adopts its left subtree; when it sits deeper
		// than node.Right, it first leaves its parent's Left and adopts node's right subtree.
		// childParent is tracked separately because child.Parent is not set when child is the
		// sentinel.
		if (target != node)
		{
			node.Left.Parent = target;
			target.Left = node.Left;
			if (target != node.Right)
			{
				childParent = target.Parent;
				if (!child.IsNil)
				{
					child.Parent = childParent;
				}
				childParent.Left = child;
				target.Right = node.Right;
				node.Right.Parent = target;
			}
			else
			{
				childParent = target;
			}
			// The root is matched through header.Parent first, because the header's Left and Right
			// are min/max links, not children.
			if (this.header.Parent == node)
			{
				this.header.Parent = target;
			}
			else if (node.Parent.Left == node)
			{
				node.Parent.Left = target;
			}
			else
			{
				node.Parent.Right = target;
			}
			target.Parent = node.Parent;
			// After the swap, node.Color holds the color that actually left the tree, and that
			// color decides whether rebalancing runs.
			NodeColor color = node.Color;
			node.Color = target.Color;
			target.Color = color;
		}
		else
		{
			childParent = node.Parent;
			if (!child.IsNil)
			{
				child.Parent = childParent;
			}
			if (this.header.Parent == node)
			{
				this.header.Parent = child;
			}
			else if (childParent.Left == node)
			{
				childParent.Left = child;
			}
			else
			{
				childParent.Right = child;
			}
			// Min/max links change only in this branch, since a node with two children is never
			// the minimum or maximum. Removing a minimum leaf makes its parent the new minimum.
			if (this.header.Left == node)
			{
				this.header.Left = child.IsNil ? childParent : MinimumNode(child);
			}
			if (this.header.Right == node)
			{
				this.header.Right = child.IsNil ? childParent : MaximumNode(child);
			}
		}
		if (node.Color == NodeColor.Black)
		{
			// Removing a black node leaves child's paths one black short; the loop moves that
			// deficit upward or ends it with rotations.
			while (child != this.header.Parent && child.Color == NodeColor.Black)
			{
				if (child == childParent.Left)
				{
					TreeNode sibling = childParent.Right;
					// A red sibling is rotated above the parent so that the new sibling is black.
					if (sibling.Color == NodeColor.Red)
					{
						sibling.Color = NodeColor.Black;
						childParent.Color = NodeColor.Red;
						this.RotateLeft(childParent);
						sibling = childParent.Right;
					}
					if (sibling.IsNil)
					{
						child = childParent;
						childParent = child.Parent;
					}
					else if (sibling.Left.Color == NodeColor.Black && sibling.Right.Color == NodeColor.Black)
					{
						// With both nephews black, reddening the sibling balances this level and
						// the deficit moves up to the parent.
						sibling.Color = NodeColor.Red;
						child = childParent;
						childParent = child.Parent;
					}
					else
					{
						// A black far nephew is fixed first by rotating at the sibling, which
						// makes the red near nephew the new sibling.
						if (sibling.Right.Color == NodeColor.Black)
						{
							sibling.Left.Color = NodeColor.Black;
							sibling.Color = NodeColor.Red;
							this.RotateRight(sibling);
							sibling = childParent.Right;
						}
						sibling.Color = childParent.Color;
						childParent.Color = NodeColor.Black;
						sibling.Right.Color = NodeColor.Black;
						// Rotating at the parent with these colors restores equal black heights,
						// so the loop stops.
						this.RotateLeft(childParent);
						break;
					}
				}
				else
				{
					// Mirror of the branch above, with left and right swapped.
					TreeNode sibling = childParent.Left;
					if (sibling.Color == NodeColor.Red)
					{
						sibling.Color = NodeColor.Black;
						childParent.Color = NodeColor.Red;
						this.RotateRight(childParent);
						sibling = childParent.Left;
					}
					if (sibling.IsNil)
					{
						child = childParent;
						childParent = child.Parent;
					}
					else if (sibling.Right.Color == NodeColor.Black && sibling.Left.Color == NodeColor.Black)
					{
						sibling.Color = NodeColor.Red;
						child = childParent;
						childParent = child.Parent;
					}
					else
					{
						if (sibling.Left.Color == NodeColor.Black)
						{
							sibling.Right.Color = NodeColor.Black;
							sibling.Color = NodeColor.Red;
							this.RotateLeft(sibling);
							sibling = childParent.Left;
						}
						sibling.Color = childParent.Color;
						childParent.Color = NodeColor.Black;
						sibling.Left.Color = NodeColor.Black;
						this.RotateRight(childParent);
						break;
					}
				}
			}
			// Blackening the red node the deficit reached, or the root, supplies the missing
			// black.
			child.Color = NodeColor.Black;
		}
		if (this.count > 0)
		{
			this.count--;
		}
	}

	public static TreeNode MinimumNode(TreeNode node)
	{
		// On the header of an empty tree this returns the header itself.
		while (!node.Left.IsNil)
		{
			node = node.Left;
		}
		return node;
	}

	public static TreeNode MaximumNode(TreeNode node)
	{
		while (!node.Right.IsNil)
		{
			node = node.Right;
		}
		return node;
	}

	public static TreeNode SuccessorNode(TreeNode node)
	{
		if (node == null)
		{
			throw new ArgumentNullException();
		}
		if (node.IsNil)
		{
			return node;
		}
		if (!node.Right.IsNil)
		{
			return MinimumNode(node.Right);
		}
		TreeNode parent = node.Parent;
		// For the maximum, the climb passes the root, whose Parent is the header, so the header
		// comes back as the end marker.
		while (!parent.IsNil && node == parent.Right)
		{
			node = parent;
			parent = node.Parent;
		}
		return parent;
	}

	public static TreeNode PredecessorNode(TreeNode node)
	{
		if (node == null)
		{
			throw new ArgumentNullException();
		}
		if (node.IsNil)
		{
			// Stepping back from the header gives header.Right, the maximum.
			return node.Right;
		}
		if (!node.Left.IsNil)
		{
			return MaximumNode(node.Left);
		}
		TreeNode parent = node.Parent;
		while (!parent.IsNil && node == parent.Left)
		{
			node = parent;
			parent = node.Parent;
		}
		if (parent.IsNil)
		{
			return node;
		}
		return parent;
	}

	/// <summary>
	/// Returns the leftmost node whose key is not less than key, or the header. With keys 10, 20
	/// and 30, key 15 gives 20 and key 35 gives the header.
	/// </summary>
	protected TreeNode LowerBound(object key)
	{
		TreeNode node = this.header.Parent;
		TreeNode result = this.header;
		while (!node.IsNil)
		{
			if (this.comparer.Compare(node.Key, key) >= 0)
			{
				result = node;
				node = node.Left;
			}
			else
			{
				node = node.Right;
			}
		}
		return result;
	}

	/// <summary>
	/// Strict form of LowerBound: with keys 10, 20 and 30, key 20 gives 30.
	/// </summary>
	protected TreeNode UpperBound(object key)
	{
		TreeNode node = this.header.Parent;
		TreeNode result = this.header;
		while (!node.IsNil)
		{
			if (this.comparer.Compare(key, node.Key) >= 0)
			{
				node = node.Right;
			}
			else
			{
				result = node;
				node = node.Left;
			}
		}
		return result;
	}

	protected void RotateLeft(TreeNode node)
	{
		TreeNode pivot = node.Right;
		node.Right = pivot.Left;
		// Skipped for the sentinel, because writing its Parent would overwrite the root link held
		// in header.Parent.
		if (!pivot.Left.IsNil)
		{
			pivot.Left.Parent = node;
		}
		pivot.Parent = node.Parent;
		if (node == this.header.Parent)
		{
			this.header.Parent = pivot;
		}
		else if (node == node.Parent.Left)
		{
			node.Parent.Left = pivot;
		}
		else
		{
			node.Parent.Right = pivot;
		}
		pivot.Left = node;
		node.Parent = pivot;
	}

	/// <summary>
	/// Mirror of RotateLeft: the left child moves up, and its right subtree becomes node's left
	/// subtree.
	/// </summary>
	protected void RotateRight(TreeNode node)
	{
		TreeNode pivot = node.Left;
		node.Left = pivot.Right;
		if (!pivot.Right.IsNil)
		{
			pivot.Right.Parent = node;
		}
		pivot.Parent = node.Parent;
		if (node == this.header.Parent)
		{
			this.header.Parent = pivot;
		}
		else if (node == node.Parent.Right)
		{
			node.Parent.Right = pivot;
		}
		else
		{
			node.Parent.Left = pivot;
		}
		pivot.Right = node;
		node.Parent = pivot;
	}

	protected void DestroyTree(TreeNode node)
	{
		while (!node.IsNil)
		{
			this.DestroyTree(node.Right);
			node = node.Left;
		}
	}

	protected void InsertFixup(bool insertLeft, TreeNode parent, object key, object value)
	{
		// The new node hangs under parent with the sentinel as both of its leaves.
		TreeNode node = new TreeNode(this.header, parent, this.header, key, value);
		this.count++;
		if (parent == this.header)
		{
			this.header.Parent = this.header.Left = this.header.Right = node;
		}
		else if (insertLeft)
		{
			parent.Left = node;
			// Going left of the minimum makes the new node the minimum; going right of the
			// maximum, below, works the same way.
			if (parent == this.header.Left)
			{
				this.header.Left = node;
			}
		}
		else
		{
			parent.Right = node;
			if (parent == this.header.Right)
			{
				this.header.Right = node;
			}
		}
		TreeNode current = node;
		// A red parent is never the root, so the grandparent is a real node; the header above the
		// root is black and ends the loop.
		while (current.Parent.Color == NodeColor.Red)
		{
			TreeNode uncle;
			if (current.Parent == current.Parent.Parent.Left)
			{
				uncle = current.Parent.Parent.Right;
				// With a red uncle, blackness is pushed down from the grandparent and the check
				// continues two levels up.
				if (uncle.Color == NodeColor.Red)
				{
					current.Parent.Color = NodeColor.Black;
					uncle.Color = NodeColor.Black;
					current.Parent.Parent.Color = NodeColor.Red;
					current = current.Parent.Parent;
				}
				else
				{
					// An inner child is turned into an outer one first, so that a single rotation
					// at the grandparent finishes the fix.
					if (current == current.Parent.Right)
					{
						current = current.Parent;
						this.RotateLeft(current);
					}
					current.Parent.Color = NodeColor.Black;
					current.Parent.Parent.Color = NodeColor.Red;
					this.RotateRight(current.Parent.Parent);
				}
			}
			else
			{
				uncle = current.Parent.Parent.Left;
				if (uncle.Color == NodeColor.Red)
				{
					current.Parent.Color = NodeColor.Black;
					uncle.Color = NodeColor.Black;
					current.Parent.Parent.Color = NodeColor.Red;
					current = current.Parent.Parent;
				}
				else
				{
					if (current == current.Parent.Left)
					{
						current = current.Parent;
						this.RotateRight(current);
					}
					current.Parent.Color = NodeColor.Black;
					current.Parent.Parent.Color = NodeColor.Red;
					this.RotateLeft(current.Parent.Parent);
				}
			}
		}
		// Recoloring can leave the root red, so the root is reset to black here.
		this.header.Parent.Color = NodeColor.Black;
	}

	public IEnumerator GetEnumerator()
	{
		// Enumeration begins at header.Left, the smallest node.
		return new TreeEnumerator(this.header.Left);
	}

	internal void Traverse(RedBlackTree.NodeVisitor visit)
	{
		this.Traverse(this.header, visit);
	}

	private void Traverse(TreeNode node, RedBlackTree.NodeVisitor visit)
	{
		if (node == null)
		{
			return;
		}
		if (node.IsNil && node.Left.IsNil && node.Right.IsNil)
		{
			return;
		}
		if (!node.IsNil)
		{
			visit(node);
		}
		this.Traverse(node.Left, visit);
		this.Traverse(node.Right, visit);
	}

	private TreeNode header;

	private int count;

	/// <summary>
	/// Comparer&lt;object&gt;.Default compares keys through their IComparable implementation.
	/// </summary>
	private IComparer comparer = Comparer<object>.Default;

	internal delegate void NodeVisitor(TreeNode node);
}
