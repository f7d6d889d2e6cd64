/*
 * Keeps key/value pairs ordered by an IComparer in a node-linked tree colored red and black,
 * anchored by one header node that both constructors build through ResetSentinel. The indexer,
 * ContainsKey and Remove start from LowerBound, which descends from header.ᜈ(). Insert descends
 * the same way and hands the attach point to FixupAfterInsert, which links the node, raises count
 * and recolors with RotateLeft and RotateRight. Remove unlinks a node, possibly moving its
 * Successor into its place, then rebalances. Enumeration and Traverse read the same header links,
 * so header must exist before any other call.
 */
using System;
using System.Collections;

using System.Collections.Generic;

using Spire.CompoundFile.Doc.Net;
using WelriTec;

internal class RedBlackTree : IEnumerable
{
	RedBlackNode header;
	int count;
	/// <summary>
	/// Kept unless the second constructor supplies one; every ordering decision in descent,
	/// insertion and removal goes through it.
	/// </summary>
	IComparer comparer = Comparer<object>.Default;

	public RedBlackTree()
	{
		ResetSentinel();
	}
	public RedBlackTree(IComparer comparer)
	{
		// A null comparer is rejected before ResetSentinel runs, so no instance ends up holding a
		// null comparer.
		if (comparer == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 19));
		}
		ResetSentinel();
		this.comparer = comparer;
	}

	public void Clear()
	{
		// After the walk, the three header links point back at header and count is zeroed, the
		// same links ResetSentinel sets up.
		ClearSubtree(header.ᜈ());
		header.ᜂ(header);
		header.ᜁ(header);
		header.ᜀ(header);
		count = 0;
	}

	protected void ResetSentinel()
	{
		// The header carries a null key and value and is Black; its three node links are then
		// pointed at itself, which is the empty-tree state.
		header = new RedBlackNode(null, null, null, null, null, NodeColor.Black);
		header.ᜀ(true);
		header.ᜁ(header);
		header.ᜂ(header);
		header.ᜀ(header);
		count = 0;
	}

	public int Count()
	{
		return count;
	}
	/// <summary>
	/// Returns the header, not a data node; callers reach stored nodes through its links.
	/// </summary>
	public RedBlackNode Root()
	{
		return header;
	}

	public object this[object key]
	{
		get
		{
			// LowerBound gives the first node whose key compares at or above key; only an exact
			// comparer match returns a value, so a missing key and a stored null value both yield
			// null.
			RedBlackNode node = LowerBound(key);
			if (comparer.Compare(node.ᜄ(), key) == 0)
			{
				return node.ᜆ();
			}
			return null;
		}
		set
		{
			// An existing node that compares equal has its value replaced and count is untouched;
			// anything else goes through Insert and adds a node.
			RedBlackNode node = LowerBound(key);
			if (!node.ᜁ() && comparer.Compare(node.ᜄ(), key) == 0)
			{
				node.ᜁ(value);
			}
			else
			{
				Insert(key, value);
			}
		}
	}

	public static RedBlackNode Minimum(RedBlackNode node)
	{
		while (!node.ᜅ().ᜁ())
		{
			node = node.ᜅ();
		}
		return node;
	}
	public static RedBlackNode Maximum(RedBlackNode node)
	{
		while (!node.ᜇ().ᜁ())
		{
			node = node.ᜇ();
		}
		return node;
	}
	/// <summary>
	/// Finds the next node in comparer order: the Minimum of the ᜇ side when that side exists,
	/// otherwise climbing ᜈ links while the current node is its parent's ᜇ. A node reporting ᜁ()
	/// true is returned as is.
	/// </summary>
	public static RedBlackNode Successor(RedBlackNode node)
	{
		if (null == node)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 8));
		}
		if (node.ᜁ())
		{
			return node;
		}
		if (!node.ᜇ().ᜁ())
		{
			return Minimum(node.ᜇ());
		}
		RedBlackNode parent = node.ᜈ();
		while (!parent.ᜁ() && node == parent.ᜇ())
		{
			node = parent;
			parent = node.ᜈ();
		}
		return parent;
	}
	/// <summary>
	/// Mirrors Successor with ᜅ and Maximum, except that a node reporting ᜁ() true yields its ᜇ()
	/// rather than itself.
	/// </summary>
	public static RedBlackNode Predecessor(RedBlackNode node)
	{
		if (null == node)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 6));
		}
		if (node.ᜁ())
		{
			return node.ᜇ();
		}
		if (!node.ᜅ().ᜁ())
		{
			return Maximum(node.ᜅ());
		}
		RedBlackNode parent = node.ᜈ();
		while (!parent.ᜁ() && node == parent.ᜅ())
		{
			node = parent;
			parent = node.ᜈ();
		}
		return parent;
	}
	/// <summary>
	/// Example with keys 10, 20, 30 and key 15: 20 is at or above 15, so it is kept and the walk
	/// goes ᜅ to 10; 10 is smaller, the walk goes ᜇ and ends, returning 20. With no key at or
	/// above, header comes back.
	/// </summary>
	protected RedBlackNode LowerBound(object key)
	{
		RedBlackNode result = header;
		RedBlackNode node = header.ᜈ();
		while (!node.ᜁ())
		{
			if (comparer.Compare(node.ᜄ(), key) >= 0)
			{
				result = node;
				node = node.ᜅ();
			}
			else
			{
				node = node.ᜇ();
			}
		}
		return result;
	}
	/// <summary>
	/// Finds the first node strictly greater: equal keys steer ᜇ, so key 20 among 10, 20, 30
	/// returns 30.
	/// </summary>
	protected RedBlackNode UpperBound(object key)
	{
		RedBlackNode result = header;
		RedBlackNode node = header.ᜈ();
		while (!node.ᜁ())
		{
			if (comparer.Compare(key, node.ᜄ()) >= 0)
			{
				node = node.ᜇ();
			}
			else
			{
				result = node;
				node = node.ᜅ();
			}
		}
		return result;
	}
	/// <summary>
	/// Only Compare below zero goes ᜅ, so an equal key lands on the ᜇ side of existing equals;
	/// goLeft keeps the last comparison's side for FixupAfterInsert. On an empty tree parent stays
	/// header.
	/// </summary>
	public void Insert(object key, object value)
	{
		RedBlackNode node = header.ᜈ();
		RedBlackNode parent = header;
		bool goLeft = true;
		while (!node.ᜁ())
		{
			parent = node;
			goLeft = comparer.Compare(key, node.ᜄ()) < 0;
			node = goLeft ? node.ᜅ() : node.ᜇ();
		}
		FixupAfterInsert(goLeft, parent, key, value);
	}
	public bool ContainsKey(object key)
	{
		RedBlackNode node = LowerBound(key);
		bool result;
		// Checking for header avoids comparing key with the header's null key when every stored
		// key is smaller.
		if (node != header)
		{
			result = (comparer.Compare(node.ᜄ(), key) == 0);
		}
		else
		{
			result = false;
		}
		return result;
	}
	/// <summary>
	/// Lifts node.ᜅ() into node's position and hangs node below it on the other side, keeping the
	/// in-order key sequence; header is repointed when node was header.ᜈ().
	/// </summary>
	protected void RotateRight(RedBlackNode node)
	{
		RedBlackNode pivot = node.ᜅ();
		node.ᜁ(pivot.ᜇ());
		if (!pivot.ᜇ().ᜁ())
		{
			pivot.ᜇ().ᜀ(node);
		}
		pivot.ᜀ(node.ᜈ());
		if (node == header.ᜈ())
		{
			header.ᜀ(pivot);
		}
		else if (node == node.ᜈ().ᜇ())
		{
			node.ᜈ().ᜂ(pivot);
		}
		else
		{
			node.ᜈ().ᜁ(pivot);
		}
		pivot.ᜂ(node);
		node.ᜀ(pivot);
	}
	protected void RotateLeft(RedBlackNode node)
	{
		RedBlackNode pivot = node.ᜇ();
		node.ᜂ(pivot.ᜅ());
		if (!pivot.ᜅ().ᜁ())
		{
			pivot.ᜅ().ᜀ(node);
		}
		pivot.ᜀ(node.ᜈ());
		if (node == header.ᜈ())
		{
			header.ᜀ(pivot);
		}
		else if (node == node.ᜈ().ᜅ())
		{
			node.ᜈ().ᜁ(pivot);
		}
		else
		{
			node.ᜈ().ᜂ(pivot);
		}
		pivot.ᜁ(node);
		node.ᜀ(pivot);
	}
	/// <summary>
	/// Recurses on each node's ᜇ side and loops down its ᜅ side.
	/// </summary>
	protected void ClearSubtree(RedBlackNode node)
	{
		while (!node.ᜁ())
		{
			ClearSubtree(node.ᜇ());
			node = node.ᜅ();
		}
	}
	protected void FixupAfterInsert(bool insertLeft, RedBlackNode parent, object key, object value)
	{
		// count rises as soon as the node exists; on an empty tree the node becomes the target of
		// all three header links.
		RedBlackNode node = new RedBlackNode(header, parent, header, key, value);
		count++;
		if (parent == header)
		{
			header.ᜂ(node);
			header.ᜁ(node);
			header.ᜀ(node);
		}
		else if (insertLeft)
		{
			parent.ᜁ(node);
			// Keeps header.ᜅ(), where GetEnumerator starts, on the new node when it is attached at
			// the ᜅ end; the ᜇ branch does the same for header.ᜇ().
			if (parent == header.ᜅ())
			{
				header.ᜁ(node);
			}
		}
		else
		{
			parent.ᜂ(node);
			if (parent == header.ᜇ())
			{
				header.ᜂ(node);
			}
		}
		// Red uncle: parent and uncle turn Black, grandparent Red, and the check repeats two
		// levels up. Black uncle: an inner child is first rotated outward, then a recolor and a
		// rotation at the grandparent leave a Black ᜈ, ending the loop.
		while (node.ᜈ().ᜃ() == NodeColor.Red)
		{
			RedBlackNode uncle;
			if (node.ᜈ() == node.ᜈ().ᜈ().ᜅ())
			{
				uncle = node.ᜈ().ᜈ().ᜇ();
				if (uncle.ᜃ() == NodeColor.Red)
				{
					node.ᜈ().ᜀ(NodeColor.Black);
					uncle.ᜀ(NodeColor.Black);
					node.ᜈ().ᜈ().ᜀ(NodeColor.Red);
					node = node.ᜈ().ᜈ();
				}
				else
				{
					if (node == node.ᜈ().ᜇ())
					{
						node = node.ᜈ();
						RotateLeft(node);
					}
					node.ᜈ().ᜀ(NodeColor.Black);
					node.ᜈ().ᜈ().ᜀ(NodeColor.Red);
					RotateRight(node.ᜈ().ᜈ());
				}
			}
			else
			{
				uncle = node.ᜈ().ᜈ().ᜅ();
				if (uncle.ᜃ() == NodeColor.Red)
				{
					node.ᜈ().ᜀ(NodeColor.Black);
					uncle.ᜀ(NodeColor.Black);
					node.ᜈ().ᜈ().ᜀ(NodeColor.Red);
					node = node.ᜈ().ᜈ();
				}
				else
				{
					if (node == node.ᜈ().ᜅ())
					{
						node = node.ᜈ();
						RotateRight(node);
					}
					node.ᜈ().ᜀ(NodeColor.Black);
					node.ᜈ().ᜈ().ᜀ(NodeColor.Red);
					RotateLeft(node.ᜈ().ᜈ());
				}
			}
		}
		// Recoloring at the top can leave the top node Red, so it is forced Black.
		header.ᜈ().ᜀ(NodeColor.Black);
	}
	public void Remove(object key)
	{
		RedBlackNode node = LowerBound(key);
		if (node.ᜁ())
		{
			return;
		}
		RedBlackNode replacement = node;
		RedBlackNode child;
		RedBlackNode childParent;
		// With one side empty, child is the other side and node is unlinked directly; with both
		// present, Successor, the Minimum of node's ᜇ side, takes node's place and child is its ᜇ.
		if (replacement.ᜅ().ᜁ())
		{
			child = replacement.ᜇ();
		}
		else if (replacement.ᜇ().ᜁ())
		{
			child = replacement.ᜅ();
		}
		else
		{
			replacement = Successor(node);
			child = replacement.ᜇ();
		}
		// childParent records where child now hangs for the fix-up; it is replacement itself when
		// replacement was node's direct ᜇ. Swapping colors leaves node with the color removed from
		// that spot.
		if (replacement != node)
		{
			node.ᜅ().ᜀ(replacement);
			replacement.ᜁ(node.ᜅ());
			if (replacement != node.ᜇ())
			{
				childParent = replacement.ᜈ();
				if (!child.ᜁ())
				{
					child.ᜀ(childParent);
				}
				childParent.ᜁ(child);
				replacement.ᜂ(node.ᜇ());
				node.ᜇ().ᜀ(replacement);
			}
			else
			{
				childParent = replacement;
			}
			if (header.ᜈ() == node)
			{
				header.ᜀ(replacement);
			}
			else if (node.ᜈ().ᜅ() == node)
			{
				node.ᜈ().ᜁ(replacement);
			}
			else
			{
				node.ᜈ().ᜂ(replacement);
			}
			replacement.ᜀ(node.ᜈ());
			NodeColor color = node.ᜃ();
			node.ᜀ(replacement.ᜃ());
			replacement.ᜀ(color);
		}
		else
		{
			childParent = node.ᜈ();
			if (!child.ᜁ())
			{
				child.ᜀ(childParent);
			}
			if (header.ᜈ() == node)
			{
				header.ᜀ(child);
			}
			else if (childParent.ᜅ() == node)
			{
				childParent.ᜁ(child);
			}
			else
			{
				childParent.ᜂ(child);
			}
			// When node was an end of the order, header's end link moves to childParent if child
			// is empty, else to child's Minimum or Maximum.
			if (header.ᜅ() == node)
			{
				header.ᜁ(child.ᜁ() ? childParent : Minimum(child));
			}
			if (header.ᜇ() == node)
			{
				header.ᜂ(child.ᜁ() ? childParent : Maximum(child));
			}
		}
		// Only removing Black changes black counts. A Red sibling is rotated away first; a sibling
		// with two Black sides turns Red and the deficit moves up; otherwise one or two rotations
		// settle it and the loop breaks.
		if (node.ᜃ() == NodeColor.Black)
		{
			while (child != header.ᜈ() && child.ᜃ() == NodeColor.Black)
			{
				RedBlackNode sibling;
				if (child == childParent.ᜅ())
				{
					sibling = childParent.ᜇ();
					if (sibling.ᜃ() == NodeColor.Red)
					{
						sibling.ᜀ(NodeColor.Black);
						childParent.ᜀ(NodeColor.Red);
						RotateLeft(childParent);
						sibling = childParent.ᜇ();
					}
					// A sibling reporting ᜁ() true has nothing to recolor, so the deficit moves up
					// to childParent.
					if (sibling.ᜁ())
					{
						child = childParent;
						childParent = child.ᜈ();
					}
					else if (sibling.ᜅ().ᜃ() == NodeColor.Black && sibling.ᜇ().ᜃ() == NodeColor.Black)
					{
						sibling.ᜀ(NodeColor.Red);
						child = childParent;
						childParent = child.ᜈ();
					}
					else
					{
						if (sibling.ᜇ().ᜃ() == NodeColor.Black)
						{
							sibling.ᜅ().ᜀ(NodeColor.Black);
							sibling.ᜀ(NodeColor.Red);
							RotateRight(sibling);
							sibling = childParent.ᜇ();
						}
						sibling.ᜀ(childParent.ᜃ());
						childParent.ᜀ(NodeColor.Black);
						sibling.ᜇ().ᜀ(NodeColor.Black);
						RotateLeft(childParent);
						break;
					}
				}
				else
				{
					sibling = childParent.ᜅ();
					if (sibling.ᜃ() == NodeColor.Red)
					{
						sibling.ᜀ(NodeColor.Black);
						childParent.ᜀ(NodeColor.Red);
						RotateRight(childParent);
						sibling = childParent.ᜅ();
					}
					if (sibling.ᜁ())
					{
						child = childParent;
						childParent = child.ᜈ();
					}
					else if (sibling.ᜇ().ᜃ() == NodeColor.Black && sibling.ᜅ().ᜃ() == NodeColor.Black)
					{
						sibling.ᜀ(NodeColor.Red);
						child = childParent;
						childParent = child.ᜈ();
					}
					else
					{
						if (sibling.ᜅ().ᜃ() == NodeColor.Black)
						{
							sibling.ᜇ().ᜀ(NodeColor.Black);
							sibling.ᜀ(NodeColor.Red);
							RotateLeft(sibling);
							sibling = childParent.ᜅ();
						}
						sibling.ᜀ(childParent.ᜃ());
						childParent.ᜀ(NodeColor.Black);
						sibling.ᜅ().ᜀ(NodeColor.Black);
						RotateRight(childParent);
						break;
					}
				}
			}
			child.ᜀ(NodeColor.Black);
		}
		// The guard keeps count from going below zero.
		if (count > 0)
		{
			count--;
		}
	}

	public IEnumerator GetEnumerator()
	{
		return new TreeEnumerator(header.ᜅ());
	}

	internal delegate void NodeVisitor(RedBlackNode node);
	internal void Traverse(NodeVisitor visitor)
	{
		Traverse(header, visitor);
	}
	private void Traverse(RedBlackNode node, NodeVisitor visitor)
	{
		if (node == null)
		{
			return;
		}
		// A node reporting ᜁ() true whose two links do the same ends the walk. Others are followed
		// on both sides, and only nodes with ᜁ() false reach visitor, before their ᜅ and ᜇ sides.
		if (node.ᜁ() && node.ᜅ().ᜁ() && node.ᜇ().ᜁ())
		{
			return;
		}
		if (!node.ᜁ())
		{
			visitor(node);
		}
		Traverse(node.ᜅ(), visitor);
		Traverse(node.ᜇ(), visitor);
	}
}
