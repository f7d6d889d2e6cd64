/*
 * Keeps key/value pairs in a red-black tree ordered by an IComparer, with a single black header
 * node that stands in for every nil leaf. The header's Parent link holds the root, its Left link
 * the smallest node and its Right link the largest, so Insert, Remove and the rotations must keep
 * those three links current. Lookups go through LowerBound. Insert descends to a leaf and hands
 * off to RebalanceAfterInsert, which links and recolors, while Remove relinks around the deleted
 * node and then restores the colors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Spire.CompoundFile.Doc.Net;

[DefaultMember("Item")]
internal class RedBlackTree : IEnumerable
{
	/// <summary>
	/// Acts as both the nil leaf and the anchor: Parent is the root, Left the minimum, Right the
	/// maximum; when all three point back at it, the tree is empty.
	/// </summary>
	private RedBlackNode _header;

	private int _count;

	private IComparer _comparer = Comparer<object>.Default;

	/// <summary>
	/// Returns the header, not the root node; the root is the header's Parent.
	/// </summary>
	public RedBlackNode Root()
	{
		return _header;
	}

	public int Count()
	{
		return _count;
	}

	public object GetValue(object key)
	{
		// LowerBound yields the first node whose key is not less than key, or the header when
		// there is none; only an exact comparer match counts, so a stored null value and a missing
		// key both give null.
		RedBlackNode node = LowerBound(key);
		if (_comparer.Compare(node.Key(), key) == 0)
		{
			return node.Value();
		}
		return null;
	}

	public void SetValue(object key, object value)
	{
		// Replaces the value on an exact match and otherwise inserts, so SetValue never adds a
		// second node for an existing key, unlike Insert.
		RedBlackNode node = LowerBound(key);
		if (node.IsNil())
		{
			Insert(key, value);
		}
		else if (_comparer.Compare(node.Key(), key) == 0)
		{
			node.SetValue(value);
		}
		else
		{
			Insert(key, value);
		}
	}

	public RedBlackTree()
	{
		Initialize();
	}

	public RedBlackTree(IComparer comparer)
	{
		if (comparer == null)
		{
			throw new ArgumentNullException("");
		}
		Initialize();
		_comparer = comparer;
	}

	/// <summary>
	/// A self-linked nil header is the empty state that every descent loop detects through IsNil.
	/// </summary>
	protected void Initialize()
	{
		_header = new RedBlackNode(null, null, null, null, null, NodeColor.Black);
		_header.SetNil(true);
		_header.SetRight(_header);
		_header.SetLeft(_header);
		_header.SetParent(_header);
		_count = 0;
	}

	public void Clear()
	{
		// DisposeNodes only walks the old nodes; resetting the header links below is what empties
		// the tree.
		DisposeNodes(_header.Parent());
		_header.SetRight(_header);
		_header.SetLeft(_header);
		_header.SetParent(_header);
		_count = 0;
	}

	/// <summary>
	/// Duplicate keys are allowed: an equal key does not compare as less, so it goes to the right
	/// of existing equal keys.
	/// </summary>
	public void Insert(object key, object value)
	{
		RedBlackNode current = _header.Parent();
		RedBlackNode parent = _header;
		// For an empty tree the loop never runs, parent stays the header, and RebalanceAfterInsert
		// makes the node the root.
		bool less = true;
		while (!current.IsNil())
		{
			parent = current;
			less = _comparer.Compare(key, current.Key()) < 0;
			current = less ? current.Left() : current.Right();
		}
		RebalanceAfterInsert(less, parent, key, value);
	}

	public bool ContainsKey(object key)
	{
		RedBlackNode node = LowerBound(key);
		if (node != _header)
		{
			return _comparer.Compare(node.Key(), key) == 0;
		}
		return false;
	}

	public void Remove(object key)
	{
		// Returns without change when no key compares equal; with duplicate keys, LowerBound picks
		// the leftmost equal node.
		RedBlackNode node = LowerBound(key);
		if (node.IsNil() || _comparer.Compare(node.Key(), key) != 0)
		{
			return;
		}

		RedBlackNode removed = node;
		RedBlackNode child;
		RedBlackNode childParent;

		// removed is the node that actually leaves its position: node itself when it has at most
		// one child, otherwise its in-order successor, which has no left child and moves into
		// node's place.
		if (removed.Left().IsNil())
		{
			child = removed.Right();
		}
		else if (removed.Right().IsNil())
		{
			child = removed.Left();
		}
		else
		{
			removed = Successor(node);
			child = removed.Right();
		}

		// The successor is relinked instead of having its key copied. Here node has two children,
		// so it is neither the minimum nor the maximum, and the header's Left and Right stay
		// valid.
		if (removed != node)
		{
			node.Left().SetParent(removed);
			removed.SetLeft(node.Left());
			if (removed != node.Right())
			{
				childParent = removed.Parent();
				// A nil child is the shared header, whose Parent must stay the root, so it is
				// never reparented; this is why childParent is tracked separately for the fix-up.
				if (!child.IsNil())
				{
					child.SetParent(childParent);
				}
				childParent.SetLeft(child);
				removed.SetRight(node.Right());
				node.Right().SetParent(removed);
			}
			else
			{
				// When the successor is node's direct right child, it keeps its own right subtree
				// and becomes child's parent.
				childParent = removed;
			}

			if (_header.Parent() == node)
			{
				_header.SetParent(removed);
			}
			else if (node.Parent().Left() == node)
			{
				node.Parent().SetLeft(removed);
			}
			else
			{
				node.Parent().SetRight(removed);
			}

			removed.SetParent(node.Parent());
			// Swapping colors makes node carry the color that actually left its position, which
			// the fix-up test below reads.
			NodeColor color = node.Color();
			node.SetColor(removed.Color());
			removed.SetColor(color);
		}
		else
		{
			childParent = removed.Parent();
			if (!child.IsNil())
			{
				child.SetParent(childParent);
			}

			if (_header.Parent() == node)
			{
				_header.SetParent(child);
			}
			else if (childParent.Left() == node)
			{
				childParent.SetLeft(child);
			}
			else
			{
				childParent.SetRight(child);
			}

			// The new minimum is the leftmost node under child, or childParent when child is nil;
			// removing the only node gives the header, restoring the empty state. The maximum is
			// updated the same way.
			if (_header.Left() == node)
			{
				_header.SetLeft(child.IsNil() ? childParent : Minimum(child));
			}
			if (_header.Right() == node)
			{
				_header.SetRight(child.IsNil() ? childParent : Maximum(child));
			}
		}

		// Removing a black node leaves one path a black short; child carries that deficit upward
		// until it reaches a red node or the root.
		if (node.Color() == NodeColor.Black)
		{
			while (child != _header.Parent() && child.Color() == NodeColor.Black)
			{
				if (child == childParent.Left())
				{
					RedBlackNode sibling = childParent.Right();
					if (sibling.Color() == NodeColor.Red)
					{
						sibling.SetColor(NodeColor.Black);
						childParent.SetColor(NodeColor.Red);
						RotateLeft(childParent);
						sibling = childParent.Right();
					}
					// A nil sibling has no children to recolor, so the deficit moves up one level.
					if (sibling.IsNil())
					{
						child = childParent;
						childParent = child.Parent();
					}
					else if (sibling.Left().Color() == NodeColor.Black && sibling.Right().Color() == NodeColor.Black)
					{
						// Both nephews are black: turning the sibling red balances this level and
						// pushes the deficit to the parent.
						sibling.SetColor(NodeColor.Red);
						child = childParent;
						childParent = child.Parent();
					}
					else
					{
						// Far nephew black, near nephew red: rotating the sibling puts the red
						// nephew on the far side, so the rotation at childParent settles the
						// deficit and ends the loop.
						if (sibling.Right().Color() == NodeColor.Black)
						{
							sibling.Left().SetColor(NodeColor.Black);
							sibling.SetColor(NodeColor.Red);
							RotateRight(sibling);
							sibling = childParent.Right();
						}
						sibling.SetColor(childParent.Color());
						childParent.SetColor(NodeColor.Black);
						sibling.Right().SetColor(NodeColor.Black);
						RotateLeft(childParent);
						break;
					}
				}
				else
				{
					// Mirror image of the branch above, with left and right swapped.
					RedBlackNode sibling = childParent.Left();
					if (sibling.Color() == NodeColor.Red)
					{
						sibling.SetColor(NodeColor.Black);
						childParent.SetColor(NodeColor.Red);
						RotateRight(childParent);
						sibling = childParent.Left();
					}
					if (sibling.IsNil())
					{
						child = childParent;
						childParent = child.Parent();
					}
					else if (sibling.Right().Color() == NodeColor.Black && sibling.Left().Color() == NodeColor.Black)
					{
						sibling.SetColor(NodeColor.Red);
						child = childParent;
						childParent = child.Parent();
					}
					else
					{
						if (sibling.Left().Color() == NodeColor.Black)
						{
							sibling.Right().SetColor(NodeColor.Black);
							sibling.SetColor(NodeColor.Red);
							RotateLeft(sibling);
							sibling = childParent.Left();
						}
						sibling.SetColor(childParent.Color());
						childParent.SetColor(NodeColor.Black);
						sibling.Left().SetColor(NodeColor.Black);
						RotateRight(childParent);
						break;
					}
				}
			}
			// Blackens the node where the loop stopped, absorbing the extra black; when child is
			// the header, it stays black.
			child.SetColor(NodeColor.Black);
		}

		if (_count > 0)
		{
			_count--;
		}
	}

	public static RedBlackNode Minimum(RedBlackNode node)
	{
		while (!node.Left().IsNil())
		{
			node = node.Left();
		}
		return node;
	}

	public static RedBlackNode Maximum(RedBlackNode node)
	{
		while (!node.Right().IsNil())
		{
			node = node.Right();
		}
		return node;
	}

	/// <summary>
	/// Without a right subtree, climbs while node is a right child; the first ancestor reached from
	/// its left side is the successor. For the maximum, the climb reaches the header, which is
	/// returned.
	/// </summary>
	public static RedBlackNode Successor(RedBlackNode node)
	{
		if (node == null)
		{
			throw new ArgumentNullException("");
		}
		if (node.IsNil())
		{
			return node;
		}
		if (!node.Right().IsNil())
		{
			return Minimum(node.Right());
		}
		RedBlackNode parent;
		while (!(parent = node.Parent()).IsNil() && node == parent.Right())
		{
			node = parent;
		}
		return parent;
	}

	/// <summary>
	/// The header maps to its Right link, the maximum. With a left subtree, the result is that
	/// subtree's maximum; otherwise it climbs while node is a left child and returns the first
	/// parent reached from the right side.
	/// </summary>
	public static RedBlackNode Predecessor(RedBlackNode node)
	{
		if (node == null)
		{
			throw new ArgumentNullException("");
		}
		if (node.IsNil())
		{
			return node.Right();
		}
		if (!node.Left().IsNil())
		{
			return Maximum(node.Left());
		}
		while (true)
		{
			RedBlackNode parent = node.Parent();
			if (parent.IsNil())
			{
				return node;
			}
			if (node != parent.Left())
			{
				return parent;
			}
			node = parent;
		}
	}

	/// <summary>
	/// Returns the first node in key order whose key is not less than key, or the header when every
	/// key is smaller. With keys 10, 20 and 30, LowerBound(15) is 20 and LowerBound(35) is the
	/// header.
	/// </summary>
	protected RedBlackNode LowerBound(object key)
	{
		RedBlackNode current = _header.Parent();
		RedBlackNode result = _header;
		while (!current.IsNil())
		{
			if (_comparer.Compare(current.Key(), key) >= 0)
			{
				result = current;
				current = current.Left();
			}
			else
			{
				current = current.Right();
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the first node whose key is strictly greater than key, or the header; with keys 10,
	/// 20 and 30, UpperBound(20) is 30.
	/// </summary>
	protected RedBlackNode UpperBound(object key)
	{
		RedBlackNode current = _header.Parent();
		RedBlackNode result = _header;
		while (!current.IsNil())
		{
			if (_comparer.Compare(key, current.Key()) >= 0)
			{
				current = current.Right();
			}
			else
			{
				result = current;
				current = current.Left();
			}
		}
		return result;
	}

	/// <summary>
	/// Lifts node's right child into node's place; the nil check keeps the header's Parent, the
	/// root, from being overwritten, and rotating the root updates the header instead of a child
	/// link.
	/// </summary>
	protected void RotateLeft(RedBlackNode node)
	{
		RedBlackNode pivot = node.Right();
		node.SetRight(pivot.Left());
		if (!pivot.Left().IsNil())
		{
			pivot.Left().SetParent(node);
		}
		pivot.SetParent(node.Parent());
		if (node == _header.Parent())
		{
			_header.SetParent(pivot);
		}
		else if (node == node.Parent().Left())
		{
			node.Parent().SetLeft(pivot);
		}
		else
		{
			node.Parent().SetRight(pivot);
		}
		pivot.SetLeft(node);
		node.SetParent(pivot);
	}

	/// <summary>
	/// Mirror of RotateLeft: the left child moves up.
	/// </summary>
	protected void RotateRight(RedBlackNode node)
	{
		RedBlackNode pivot = node.Left();
		node.SetLeft(pivot.Right());
		if (!pivot.Right().IsNil())
		{
			pivot.Right().SetParent(node);
		}
		pivot.SetParent(node.Parent());
		if (node == _header.Parent())
		{
			_header.SetParent(pivot);
		}
		else if (node == node.Parent().Right())
		{
			node.Parent().SetRight(pivot);
		}
		else
		{
			node.Parent().SetLeft(pivot);
		}
		pivot.SetRight(node);
		node.SetParent(pivot);
	}

	/// <summary>
	/// Visits every node of the subtree, recursing on right children and looping down left
	/// children, without changing any link.
	/// </summary>
	protected void DisposeNodes(RedBlackNode node)
	{
		while (!node.IsNil())
		{
			DisposeNodes(node.Right());
			node = node.Left();
		}
	}

	/// <summary>
	/// Links a new node under the parent that Insert found and then restores the red-black rules;
	/// the header fills the node's other two link slots, so its children read as nil.
	/// </summary>
	protected void RebalanceAfterInsert(bool insertLeft, RedBlackNode parent, object key, object value)
	{
		RedBlackNode newNode = new RedBlackNode(_header, parent, _header, key, value);
		_count++;

		// A parent equal to the header means the tree was empty, so the node becomes the root, the
		// minimum and the maximum at once.
		if (parent == _header)
		{
			_header.SetRight(newNode);
			_header.SetLeft(newNode);
			_header.SetParent(newNode);
		}
		else if (insertLeft)
		{
			parent.SetLeft(newNode);
			// Adding to the left of the minimum makes a new minimum; the right branch tracks the
			// maximum the same way.
			if (parent == _header.Left())
			{
				_header.SetLeft(newNode);
			}
		}
		else
		{
			parent.SetRight(newNode);
			if (parent == _header.Right())
			{
				_header.SetRight(newNode);
			}
		}

		RedBlackNode current = newNode;
		// Loops while current has a red parent; the root's parent is the black header, so the loop
		// cannot climb past the root.
		while (current.Parent().Color() == NodeColor.Red)
		{
			if (current.Parent() == current.Parent().Parent().Left())
			{
				RedBlackNode uncle = current.Parent().Parent().Right();
				// Red uncle: parent and uncle turn black and the grandparent red, and the check
				// repeats from the grandparent, two levels up.
				if (uncle.Color() == NodeColor.Red)
				{
					current.Parent().SetColor(NodeColor.Black);
					uncle.SetColor(NodeColor.Black);
					current.Parent().Parent().SetColor(NodeColor.Red);
					current = current.Parent().Parent();
				}
				else
				{
					// Black uncle with current as the inner child: rotating first puts it on the
					// outer side, so one rotation at the grandparent fixes the red pair.
					if (current == current.Parent().Right())
					{
						current = current.Parent();
						RotateLeft(current);
					}
					current.Parent().SetColor(NodeColor.Black);
					current.Parent().Parent().SetColor(NodeColor.Red);
					RotateRight(current.Parent().Parent());
				}
			}
			else
			{
				RedBlackNode uncle = current.Parent().Parent().Left();
				if (uncle.Color() == NodeColor.Red)
				{
					current.Parent().SetColor(NodeColor.Black);
					uncle.SetColor(NodeColor.Black);
					current.Parent().Parent().SetColor(NodeColor.Red);
					current = current.Parent().Parent();
				}
				else
				{
					if (current == current.Parent().Left())
					{
						current = current.Parent();
						RotateRight(current);
					}
					current.Parent().SetColor(NodeColor.Black);
					current.Parent().Parent().SetColor(NodeColor.Red);
					RotateLeft(current.Parent().Parent());
				}
			}
		}
		// The root is always blackened, which may raise the black height of every path by one.
		_header.Parent().SetColor(NodeColor.Black);
	}

	public IEnumerator GetEnumerator()
	{
		// Enumeration starts at the header's Left link, the smallest key; an empty tree passes the
		// header itself.
		return new RedBlackEnumerator(_header.Left());
	}

	internal void Traverse(NodeVisitor visitor)
	{
		TraverseNode(_header.Parent(), visitor);
	}

	/// <summary>
	/// Pre-order: visits the node, then its left subtree, then its right; null and nil links end
	/// the recursion.
	/// </summary>
	private void TraverseNode(RedBlackNode node, NodeVisitor visitor)
	{
		if (node == null || node.IsNil())
		{
			return;
		}
		visitor(node);
		TraverseNode(node.Left(), visitor);
		TraverseNode(node.Right(), visitor);
	}

	internal delegate void NodeVisitor(RedBlackNode node);
}
