/*
 * Keeps a multiset of bytes in an AVL tree: each distinct byte is one node with a count of how
 * many times it was added. Add and Remove find the node by byte comparison from the root, change
 * the links, then call the matching rebalance routine. That routine walks Parent links upward and
 * applies one of four rotations when a node's balance reaches plus or minus two. Balance is left
 * height minus right height, so a positive value means left-heavy. The file also holds a
 * pass-through named stream, a text-label subclass and a description attribute.
 */
using System;
using System.IO;
using System.ComponentModel;
using GaldeVik.WebUI;

internal class ByteRangeTree
{
	/// <summary>
	/// Null means the tree is empty. Add, Remove and the rotations replace it whenever the top node
	/// changes.
	/// </summary>
	private TreeNode root = null;

	/// <summary>
	/// Needs a non-empty tree, because root.Value is read before the loop. The loop follows Left
	/// links to the leftmost node; after adding 5, 2 and 9 it returns 2.
	/// </summary>
	public byte GetMinValue()
	{
		ByteRangeTree.TreeNode leftMost = root;
		byte b = leftMost.Value;

		while (leftMost != null) 
		{
			b = leftMost.Value;
			leftMost = leftMost.Left;
		}
		return b;
	}

	/// <summary>
	/// Mirror of GetMinValue: needs a non-empty tree and follows Right links, so after adding 5, 2
	/// and 9 it returns 9.
	/// </summary>
	public byte GetMaxValue()
	{
		ByteRangeTree.TreeNode rightMost = root;
		byte b = rightMost.Value;

		while (rightMost != null)
		{
			b = rightMost.Value;
			rightMost = rightMost.Right;
		}
		return b;
	}

	/// <summary>
	/// A duplicate only raises Count and leaves the shape alone. A new node hangs under the last
	/// node visited, whose balance then changes by +1 for a left child or -1 for a right child.
	/// </summary>
	public void Add(byte value)
	{
		if (root == null)
		{
			root = new ByteRangeTree.TreeNode();
			root.Value = value;
			root.Count = 1;
		}
		else
		{
			ByteRangeTree.TreeNode bestNode = root;

			while (true)
			{
				if (value < bestNode.Value)
				{
					if (bestNode.Left == null)
					{
						bestNode.Left = new ByteRangeTree.TreeNode();
						bestNode.Left.Value = value;
						bestNode.Left.Count = 1;
						bestNode.Left.Parent = bestNode;

						// Example: adding 3, 2 and 1 in order gives 2 a balance of 1 and 3 a
						// balance of 2. Since 2's balance is 1, RotateRight makes 2 the root and
						// sets both balances to 0.
						RebalanceAfterAdd(bestNode, 1);
						break;
					}
					else
					{
						bestNode = bestNode.Left;
					}
				}
				else if (value > bestNode.Value)
				{				
					if (bestNode.Right == null)
					{
						bestNode.Right = new ByteRangeTree.TreeNode();
						bestNode.Right.Value = value;
						bestNode.Right.Count = 1;
						bestNode.Right.Parent = bestNode;

						RebalanceAfterAdd(bestNode, -1);
						break;
					}
					else
					{
						bestNode = bestNode.Right;
					}
				}
				else
				{
					bestNode.Count++;
					break;
				}
			}
		}
	}

	/// <summary>
	/// delta is the change in this node's balance caused by one of its child subtrees growing by
	/// one level.
	/// </summary>
	private void RebalanceAfterAdd(ByteRangeTree.TreeNode node, int delta)
	{
		ByteRangeTree.TreeNode parentNode;
		while (node != null)
		{
			int balance;
			node.Balance = balance = node.Balance + delta;
			delta = balance;
			// A balance of zero means the shorter side has caught up, so the subtree's height is
			// unchanged and no ancestor needs adjusting.
			if (delta == 0)
				return;

			// After an insertion, a single or double rotation restores the subtree's height from
			// before the insert, which is why the walk ends here.
			if (delta == 2)
			{
				if (node.Left.Balance == 1)
				{
					RotateRight(node);
				}
				else
				{
					RotateLeftRight(node);
				}

				return;
			}
			else if (delta == -2)
			{
				if (node.Right.Balance == -1)
				{
					RotateLeft(node);
				}
				else
				{
					RotateRightLeft(node);
				}

				return;
			}

			// A balance of plus or minus one means this subtree grew by one level. Its parent
			// therefore gets +1 if this is its left child and -1 if its right child.
			parentNode = node.Parent;
			if (parentNode != null)
			{
				if (parentNode.Left == node)
					delta = 1;
				else
					delta = -1;
			}
			node = parentNode;
		}
	}

	/// <summary>
	/// Returns false when the value is absent. Returns true whenever a count was lowered, whether
	/// or not a node was unlinked.
	/// </summary>
	public bool Remove(byte value)
	{
		ByteRangeTree.TreeNode parentNode;
		ByteRangeTree.TreeNode leftNode;
		ByteRangeTree.TreeNode rightNode;

		for (ByteRangeTree.TreeNode bestNode = root; bestNode != null; )
		{
			if (value < bestNode.Value)
			{
				bestNode = bestNode.Left;
			}
			else if (value > bestNode.Value)
			{
				bestNode = bestNode.Right;
			}
			else
			{
				bestNode.Count--;
				if (bestNode.Count > 0)
				{
					return true;
				}

				leftNode = bestNode.Left;
				rightNode = bestNode.Right;

				// With only one child present, that child must be a leaf under the AVL rule. Its
				// contents are copied up into bestNode, and the child node is dropped.
				if (leftNode == null)
				{
					if (rightNode != null)
					{
						CopyNode(bestNode, rightNode);
						// Passing 0 keeps the balance copied from the child. The loop then sees
						// balance 0, treats this subtree as one level shorter and starts adjusting
						// at its parent.
						RebalanceAfterRemove(bestNode, 0);
					}
					else if (bestNode == root)
					{
						root = null;
					}
					else
					{
						parentNode = bestNode.Parent;

						if (parentNode.Left == bestNode)
						{
							parentNode.Left = null;
							RebalanceAfterRemove(parentNode, -1);
						}
						else
						{
							parentNode.Right = null;
							RebalanceAfterRemove(parentNode, 1);
						}
					}
				}
				else if (rightNode == null)
				{
					CopyNode(bestNode, leftNode);
					RebalanceAfterRemove(bestNode, 0);
				}
				else
				{
					// With two children, the in-order successor is the leftmost node of the right
					// subtree. It is moved into bestNode's place and takes over bestNode's
					// balance; values are not copied.
					ByteRangeTree.TreeNode successor = rightNode;

					if (successor.Left == null)
					{
						parentNode = bestNode.Parent;
						successor.Parent = parentNode;
						successor.Left = leftNode;
						successor.Balance = bestNode.Balance;
						if (leftNode != null)
							leftNode.Parent = successor;

						if (bestNode == root)
							root = successor;
						else if (parentNode.Left == bestNode)
							parentNode.Left = successor;
						else
							parentNode.Right = successor;

						// Here the successor was bestNode's own right child, so the right side of
						// the moved node lost one level, hence +1.
						RebalanceAfterRemove(successor, 1);
					}
					else
					{
						while (successor.Left != null)
						{
							successor = successor.Left;
						}

						parentNode = bestNode.Parent;
						ByteRangeTree.TreeNode successorParent = successor.Parent;
						ByteRangeTree.TreeNode successorRight = successor.Right;

						// The successor's right child, if it has one, moves up into the
						// successor's old slot.
						if (successorParent.Left == successor)
							successorParent.Left = successorRight;
						else
							successorParent.Right = successorRight;

						if (successorRight != null)
							successorRight.Parent = successorParent;

						successor.Parent = parentNode;
						successor.Left = leftNode;
						successor.Balance = bestNode.Balance;
						successor.Right = rightNode;
						rightNode.Parent = successor;
						if (leftNode != null)
							leftNode.Parent = successor;

						if (bestNode == root)
							root = successor;
						else if (parentNode.Left == bestNode)
							parentNode.Left = successor;
						else
							parentNode.Right = successor;

						// successorParent lost a node from its left side, hence -1.
						RebalanceAfterRemove(successorParent, -1);
					}
				}
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// delta is the balance change caused by a child subtree shrinking by one level; a shrink on
	/// the left gives -1.
	/// </summary>
	private void RebalanceAfterRemove(ByteRangeTree.TreeNode node, int delta)
	{
		ByteRangeTree.TreeNode parentNode;
		while (node != null)
		{
			int balance;
			node.Balance = balance = node.Balance + delta;
			delta = balance;

			if (delta == 2)
			{
				if (node.Left.Balance < 0)
				{
					node = RotateLeftRight(node);
				}
				else
				{
					node = RotateRight(node);
					// If the left child was balanced before the rotation, the new root ends at -1
					// and the subtree keeps its height, so the walk stops.
					if (node.Balance == -1)
						return;
				}
			}
			else if (delta == -2)
			{
				if (node.Right.Balance > 0)
				{
					node = RotateRightLeft(node);
				}
				else
				{
					node = RotateLeft(node);
					if (node.Balance == 1)
						return;
				}
			}
			else if (delta != 0)
			{
				// A balance of plus or minus one after a shrink means it was 0 before. The
				// subtree's height is unchanged, so the walk stops.
				return;
			}

			// Balance 0 here, whether set directly or left by a rotation, means the subtree is one
			// level shorter. The parent then gets -1 if this is its left child and +1 if its
			// right.
			parentNode = node.Parent;
			if (parentNode != null)
			{
				if (parentNode.Left == node)
					delta = -1;
				else
					delta = 1;
			}
			node = parentNode;
		}
	}

	/// <summary>
	/// Lifts node.Right into node's place and returns it. The balance update covers the two cases
	/// its callers reach: a child at -1 gives both nodes 0, and a child at 0 gives child 1 and node
	/// -1.
	/// </summary>
	private ByteRangeTree.TreeNode RotateLeft(ByteRangeTree.TreeNode node)
	{
		ByteRangeTree.TreeNode tmpnode;
		ByteRangeTree.TreeNode p;
		ByteRangeTree.TreeNode parentNode;
		tmpnode = node.Right;
		p = tmpnode.Left;
		parentNode = node.Parent;
		tmpnode.Parent = parentNode;
		tmpnode.Left = node;
		node.Right = p;
		node.Parent = tmpnode;
		if (p != null)
			p.Parent = node;

		if (node == root)
			root = tmpnode;
		else if (parentNode.Right == node)
			parentNode.Right = tmpnode;
		else
			parentNode.Left = tmpnode;
		tmpnode.Balance++;
		node.Balance = -tmpnode.Balance;
		return tmpnode;
	}

	/// <summary>
	/// Mirror of RotateLeft. A left child at 1 gives both nodes 0, and a child at 0 gives child -1
	/// and node 1.
	/// </summary>
	private ByteRangeTree.TreeNode RotateRight(ByteRangeTree.TreeNode node)
	{
		ByteRangeTree.TreeNode tmpnode;
		ByteRangeTree.TreeNode p;
		ByteRangeTree.TreeNode parentNode;
		tmpnode = node.Left;
		p = tmpnode.Right;
		parentNode = node.Parent;
		tmpnode.Parent = parentNode;
		tmpnode.Right = node;
		node.Left = p;
		node.Parent = tmpnode;
		if (p != null)
			p.Parent = node;

		if (node == root)
			root = tmpnode;
		else if (parentNode.Left == node)
			parentNode.Left = tmpnode;
		else
			parentNode.Right = tmpnode;
		tmpnode.Balance--;
		node.Balance = -tmpnode.Balance;
		return tmpnode;
	}

	/// <summary>
	/// Double rotation for a left-heavy node whose left child x is right-heavy. x's right child b
	/// becomes the subtree root, with x on its left and node on its right, and b's two subtrees are
	/// split between them.
	/// </summary>
	private ByteRangeTree.TreeNode RotateLeftRight(ByteRangeTree.TreeNode node)
	{
		ByteRangeTree.TreeNode x, b, y, innerLeft, innerRight;

		x = node.Left;
		b = x.Right;
		y = node.Parent;
		innerRight = b.Right;
		innerLeft = b.Left;

		b.Parent = y;
		node.Left = innerRight;
		x.Right = innerLeft;
		b.Left = x;
		b.Right = node;
		x.Parent = b;
		node.Parent = b;

		if (innerRight != null)
			innerRight.Parent = node;
		if (innerLeft != null)
			innerLeft.Parent = x;

		if (node == root)
			root = b;
		else if (y.Left == node)
			y.Left = b;
		else
			y.Right = b;

		// The new balances follow b's old one. A right-heavy b gives x +1, because x receives b's
		// shorter left subtree. A left-heavy b gives node -1.
		if (b.Balance == -1)
		{
			node.Balance = 0;
			x.Balance = 1;
		}
		else if (b.Balance == 0)
		{
			node.Balance = 0;
			x.Balance = 0;
		}
		else
		{
			node.Balance = -1;
			x.Balance = 0;
		}

		b.Balance = 0;
		return b;
	}

	/// <summary>
	/// Mirror of RotateLeftRight: node is right-heavy, its right child x is left-heavy, and x's
	/// left child b is lifted to the top.
	/// </summary>
	private ByteRangeTree.TreeNode RotateRightLeft(ByteRangeTree.TreeNode node)
	{
		ByteRangeTree.TreeNode x, b, y, innerLeft, innerRight;
		x = node.Right;
		b = x.Left;
		y = node.Parent;
		innerLeft = b.Left;
		innerRight = b.Right;

		b.Parent = y;
		node.Right = innerLeft;
		x.Left = innerRight;
		b.Right = x;
		b.Left = node;
		x.Parent = b;
		node.Parent = b;

		if (innerLeft != null)
			innerLeft.Parent = node;
		if (innerRight != null)
			innerRight.Parent = x;

		if (node == root)
			root = b;
		else if (y.Right == node)
			y.Right = b;
		else
			y.Left = b;

		if (b.Balance == 1)
		{
			node.Balance = 0;
			x.Balance = -1;
		}
		else if (b.Balance == 0)
		{
			node.Balance = 0;
			x.Balance = 0;
		}
		else
		{
			node.Balance = 1;
			x.Balance = 0;
		}

		b.Balance = 0;
		return b;
	}

	/// <summary>
	/// Overwrites target's value, count, balance and children with source's and reparents those
	/// children. Target's own Parent is kept, so target takes source's position in the tree.
	/// </summary>
	private static void CopyNode(ByteRangeTree.TreeNode target, ByteRangeTree.TreeNode source)
	{
		ByteRangeTree.TreeNode @this = source.Left, @that = source.Right;
		target.Balance = source.Balance;
		target.Value = source.Value;
		target.Count = source.Count;
		target.Left = @this;
		target.Right = @that;
		if (@this != null)
			@this.Parent = target;
		if (@that != null)
			@that.Parent = target;
	}

	/// <summary>
	/// Balance stays within -1..1 except briefly during rebalancing.
	/// </summary>
	private sealed class TreeNode
	{
		public ByteRangeTree.TreeNode Parent;
		public ByteRangeTree.TreeNode Left;
		public ByteRangeTree.TreeNode Right;
		public byte Value;
		public int Count;
		public int Balance;
	}
}

/// <summary>
/// Adds nothing to its base; the text goes straight to the CheckDigitCalculator3 constructor.
/// </summary>
internal class TextLabel2 : CheckDigitCalculator3
{
	public TextLabel2(string text)
		: base(text)
	{
	}
}

/// <summary>
/// Forwards reads, writes, seeks, flushes, length and position to the wrapped stream unchanged.
/// </summary>
internal sealed class StreamWrapper : System.IO.Stream
{
	private System.IO.Stream innerStream;
	private string name;

	/// <summary>
	/// Throws ArgumentNullException, before storing anything, for a name that AppConstants.IsBlank
	/// reports as blank or for a null stream.
	/// </summary>
	public StreamWrapper(string name, System.IO.Stream stream)
	{
		int num = 6;
		if (AppConstants.IsBlank(name))
		{
			throw new System.ArgumentNullException(BarCodeHtmlHelper.b("鐃ꄍ䗏琑絓ᭅ", num));
		}
		if (stream == null)
		{
			throw new System.ArgumentNullException(BarCodeHtmlHelper.b("鐃ꄍ䗏琑絓ᭅ", num));
		}
		this.innerStream = stream;
		this.name = name;
	}

	public override void Flush()
	{
		this.innerStream.Flush();
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		return this.innerStream.Read(buffer, offset, count);
	}

	public override long Seek(long offset, System.IO.SeekOrigin origin)
	{
		return this.innerStream.Seek(offset, origin);
	}

	public override void SetLength(long value)
	{
		this.innerStream.SetLength(value);
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		this.innerStream.Write(buffer, offset, count);
	}

	public override bool CanRead
	{
		get
		{
			return this.innerStream.CanRead;
		}
	}

	public override bool CanSeek
	{
		get
		{
			return this.innerStream.CanSeek;
		}
	}

	public override bool CanWrite
	{
		get
		{
			return this.innerStream.CanWrite;
		}
	}

	public override long Length
	{
		get
		{
			return this.innerStream.Length;
		}
	}

	public override long Position
	{
		get
		{
			return this.innerStream.Position;
		}
		set
		{
			this.innerStream.Position = value;
		}
	}
}

/// <summary>
/// The Description getter returns the base value unchanged, so the attribute reports the text
/// passed to its constructor.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.All)]
internal sealed class ResourceDescriptionAttribute : System.ComponentModel.DescriptionAttribute
{
	private bool localized;

	public ResourceDescriptionAttribute(string description)
		: base(description)
	{
		this.localized = false;
	}

	public override string Description
	{
		get
		{
			return base.Description;
		}
	}
}
