using System;
using System.Collections;

using Spire.CompoundFile.Doc.Net;
using System.Collections.Generic;

/**
* A Red Black tree is a binary search tree with the following
* red-black properties:
* 1.) Every node is either red or black.
* 2.) Every leaf is a sentinel, and considered black.
* 3.) If a node is red, then both its children are black.
* 4.) Every simple path from a node to a descendant leaf contains the same
*     number of black nodes.
*/
internal class RedBlackTree : IEnumerable
{
	internal delegate void NodeVisitor(aek node);

	private aek sentinel;

	private int count;

	private IComparer comparer = System.Collections.Generic.Comparer<object>.Default;

	public RedBlackTree()
	{
		Initialize();
	}

	public RedBlackTree(IComparer comparer)
	{
		if (comparer == null)
		{
			throw new ArgumentNullException("comparator");
		}
		Initialize();

		this.comparer = comparer;
	}

	/// <summary>
	/// Gets the sentinel node of the tree.
	/// </summary>
	public aek Sentinel
	{
		get
		{
			return sentinel;
		}
	}

	public int Count
	{
		get
		{
			return count;
		}
	}

	/// <summary>
	/// Gets the value stored under a key, or null if the key is absent.
	/// For a given key, sets the corresponding value
	/// if the key exists. Otherwise adds a new (key, value) pair.
	/// </summary>
	public object this[object key]
	{
		get
		{
			aek node = LowerBound(key);
			return comparer.Compare(node.ᜄ(), key) == 0 ? node.ᜆ() : null;
		}
		set
		{
			aek node = LowerBound(key);
			if (!node.ᜁ() && comparer.Compare(node.ᜄ(), key) == 0)
			{
				node.ᜁ(value);
				return;
			}
			Insert(key, value);
		}
	}

	protected void Initialize()
	{
		sentinel = new aek(null, null, null, null, null, NodeColor.Black);
		sentinel.ᜀ(true);
		sentinel.ᜂ(sentinel);
		sentinel.ᜁ(sentinel);
		sentinel.ᜀ(sentinel);
		count = 0;
	}

	/// <summary>
	/// Clears the sorted set
	/// </summary>
	public void Clear()
	{
		ClearNodes(sentinel.ᜈ());
		sentinel.ᜂ(sentinel);
		sentinel.ᜁ(sentinel);
		sentinel.ᜀ(sentinel);
		count = 0;
	}

	/// <summary>
	/// Insert a new node in the tree
	/// </summary>
	public void Insert(object key, object value)
	{
		aek node = sentinel.ᜈ();
		aek parent = sentinel;
		bool insertLeft = true;
		while (!node.ᜁ())
		{
			parent = node;
			insertLeft = comparer.Compare(key, node.ᜄ()) < 0;
			node = insertLeft ? node.ᜅ() : node.ᜇ();
		}
		InsertFixup(insertLeft, parent, key, value);
	}

	/// <summary>
	/// Checks whether an object is present in the set.
	/// </summary>
	public bool ContainsKey(object key)
	{
		aek node = LowerBound(key);
		return node != sentinel ? comparer.Compare(node.ᜄ(), key) == 0 : false;
	}

	/// <summary>
	/// Delete a node from the tree
	/// </summary>
	public void Remove(object key)
	{
		aek removed = LowerBound(key);
		if (removed.ᜁ() || comparer.Compare(removed.ᜄ(), key) != 0)
		{
			return;
		}

		aek spliced = removed;
		aek child;
		aek childParent;
		if (spliced.ᜅ().ᜁ())
		{
			child = spliced.ᜇ();
		}
		else if (spliced.ᜇ().ᜁ())
		{
			child = spliced.ᜅ();
		}
		else
		{
			spliced = SuccessorNode(removed);
			child = spliced.ᜇ();
		}

		if (spliced != removed)
		{
			// Move the successor into the place of the removed node.
			removed.ᜅ().ᜀ(spliced);
			spliced.ᜁ(removed.ᜅ());
			if (spliced != removed.ᜇ())
			{
				childParent = spliced.ᜈ();
				if (!child.ᜁ())
				{
					child.ᜀ(childParent);
				}
				childParent.ᜁ(child);
				spliced.ᜂ(removed.ᜇ());
				removed.ᜇ().ᜀ(spliced);
			}
			else
			{
				childParent = spliced;
			}

			if (sentinel.ᜈ() == removed)
			{
				sentinel.ᜀ(spliced);
			}
			else if (removed.ᜈ().ᜅ() == removed)
			{
				removed.ᜈ().ᜁ(spliced);
			}
			else
			{
				removed.ᜈ().ᜂ(spliced);
			}
			spliced.ᜀ(removed.ᜈ());

			NodeColor color = removed.ᜃ();
			removed.ᜀ(spliced.ᜃ());
			spliced.ᜀ(color);
		}
		else
		{
			childParent = spliced.ᜈ();
			if (!child.ᜁ())
			{
				child.ᜀ(childParent);
			}

			if (sentinel.ᜈ() == removed)
			{
				sentinel.ᜀ(child);
			}
			else if (childParent.ᜅ() == removed)
			{
				childParent.ᜁ(child);
			}
			else
			{
				childParent.ᜂ(child);
			}

			// Keep the leftmost and rightmost links of the sentinel up to date.
			if (sentinel.ᜅ() == removed)
			{
				sentinel.ᜁ(child.ᜁ() ? childParent : MinimumNode(child));
			}
			if (sentinel.ᜇ() == removed)
			{
				sentinel.ᜂ(child.ᜁ() ? childParent : MaximumNode(child));
			}
		}

		if (removed.ᜃ() == NodeColor.Black)
		{
			while (child != sentinel.ᜈ() && child.ᜃ() == NodeColor.Black)
			{
				if (child == childParent.ᜅ())
				{
					aek sibling = childParent.ᜇ();
					if (sibling.ᜃ() == NodeColor.Red)
					{
						sibling.ᜀ(NodeColor.Black);
						childParent.ᜀ(NodeColor.Red);
						RotateLeft(childParent);
						sibling = childParent.ᜇ();
					}
					if (sibling.ᜁ())
					{
						child = childParent;
					}
					else if (sibling.ᜅ().ᜃ() == NodeColor.Black && sibling.ᜇ().ᜃ() == NodeColor.Black)
					{
						sibling.ᜀ(NodeColor.Red);
						child = childParent;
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
					aek sibling = childParent.ᜅ();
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
					}
					else if (sibling.ᜇ().ᜃ() == NodeColor.Black && sibling.ᜅ().ᜃ() == NodeColor.Black)
					{
						sibling.ᜀ(NodeColor.Red);
						child = childParent;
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
				childParent = child.ᜈ();
			}
			child.ᜀ(NodeColor.Black);
		}

		if (count > 0)
		{
			count--;
		}
	}

	/// <summary>
	/// Finds the leftmost node in the parameter tree node.
	/// </summary>
	public static aek MinimumNode(aek node)
	{
		while (node.ᜅ().ᜁ() != true)
		{
			node = node.ᜅ();
		}
		return node;
	}

	/// <summary>
	/// Finds the rightmost node in the parameter tree node.
	/// </summary>
	public static aek MaximumNode(aek node)
	{
		while (node.ᜇ().ᜁ() != true)
		{
			node = node.ᜇ();
		}
		return node;
	}

	/// <summary>
	/// Gets the inorder successor of the current node.
	/// The sentinel if no successor exists.
	/// </summary>
	public static aek SuccessorNode(aek node)
	{
		aek parent;
		if (node == null)
		{
			throw new ArgumentNullException("Cannot find successor of a null node.");
		}
		if (node.ᜁ())
		{
			return node;
		}
		if (node.ᜇ().ᜁ() != true)
		{
			return MinimumNode(node.ᜇ());
		}
		while ((parent = node.ᜈ()).ᜁ() != true)
		{
			if (node != parent.ᜇ())
			{
				break;
			}
			node = parent;
		}
		return parent;
	}

	/// <summary>
	/// Gets the inorder predecessor of the current node.
	/// </summary>
	public static aek PredecessorNode(aek node)
	{
		aek parent;
		if (node == null)
		{
			throw new ArgumentNullException("Cannot find predecessor of a null node.");
		}
		if (node.ᜁ())
		{
			return node.ᜇ();
		}
		if (node.ᜅ().ᜁ() != true)
		{
			return MaximumNode(node.ᜅ());
		}
		while ((parent = node.ᜈ()).ᜁ() != true)
		{
			if (node != parent.ᜅ())
			{
				break;
			}
			node = parent;
		}
		if (parent.ᜁ())
		{
			return node;
		}
		else
		{
			return parent;
		}
	}

	/// <summary>
	/// Finds the first node whose key is not less than the parameter key.
	/// </summary>
	protected aek LowerBound(object key)
	{
		aek node, result;
		result = sentinel;
		node = sentinel.ᜈ();
		while (node.ᜁ() != true)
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
	/// Finds the first node whose key is greater than the parameter key.
	/// </summary>
	protected aek UpperBound(object key)
	{
		aek node, result;
		result = sentinel;
		node = sentinel.ᜈ();
		while (node.ᜁ() != true)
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

	protected void RotateLeft(aek node)
	{
		aek pivot;
		pivot = node.ᜇ(); // set y.
		node.ᜂ(pivot.ᜅ());  // turn y's left subtree into x's right subtree.
		if (pivot.ᜅ().ᜁ() != true)
		{
			pivot.ᜅ().ᜀ(node);
		}

		pivot.ᜀ(node.ᜈ());  // link x's parent to y.
		if (node == sentinel.ᜈ())
		{
			sentinel.ᜀ(pivot);
		}
		else if (node == node.ᜈ().ᜅ())
		{
			node.ᜈ().ᜁ(pivot);
		}
		else
		{
			node.ᜈ().ᜂ(pivot);
		}
		pivot.ᜁ(node);  //link x and y.
		node.ᜀ(pivot);
	}

	protected void RotateRight(aek node)
	{
		aek pivot;
		pivot = node.ᜅ(); // set x.
		node.ᜁ(pivot.ᜇ());  // link x's right subtree into y's left subtree.
		if (pivot.ᜇ().ᜁ() != true)
		{
			pivot.ᜇ().ᜀ(node);
		}

		pivot.ᜀ(node.ᜈ()); // link y's parent to x.
		if (node == sentinel.ᜈ())
		{
			sentinel.ᜀ(pivot);
		}
		else if (node == node.ᜈ().ᜇ())
		{
			node.ᜈ().ᜂ(pivot);
		}
		else
		{
			node.ᜈ().ᜁ(pivot);
		}
		pivot.ᜂ(node);   // Put y on x's right.
		node.ᜀ(pivot);
	}

	protected void ClearNodes(aek node)
	{
		aek current = node;
		while (current.ᜁ() != true)
		{
			ClearNodes(current.ᜇ());
			current = current.ᜅ();
		}
	}

	protected void InsertFixup(bool insertLeft, aek parent, object key, object value)
	{
		aek node = new aek(sentinel, parent, sentinel, key, value);
		count++;
		if (parent == sentinel)
		{
			sentinel.ᜂ(node);
			sentinel.ᜁ(node);
			sentinel.ᜀ(node);
		}
		else if (insertLeft)
		{
			parent.ᜁ(node);
			if (parent == sentinel.ᜅ())
			{
				sentinel.ᜁ(node);
			}
		}
		else
		{
			parent.ᜂ(node);
			if (parent == sentinel.ᜇ())
			{
				sentinel.ᜂ(node);
			}
		}

		aek current = node;
		while (current.ᜈ().ᜃ() == NodeColor.Red)
		{
			if (current.ᜈ() == current.ᜈ().ᜈ().ᜅ())
			{
				aek uncle = current.ᜈ().ᜈ().ᜇ();
				if (uncle.ᜃ() == NodeColor.Red)
				{
					current.ᜈ().ᜀ(NodeColor.Black);
					uncle.ᜀ(NodeColor.Black);
					current.ᜈ().ᜈ().ᜀ(NodeColor.Red);
					current = current.ᜈ().ᜈ();
				}
				else
				{
					if (current == current.ᜈ().ᜇ())
					{
						current = current.ᜈ();
						RotateLeft(current);
					}
					current.ᜈ().ᜀ(NodeColor.Black);
					current.ᜈ().ᜈ().ᜀ(NodeColor.Red);
					RotateRight(current.ᜈ().ᜈ());
				}
			}
			else
			{
				aek uncle = current.ᜈ().ᜈ().ᜅ();
				if (uncle.ᜃ() == NodeColor.Red)
				{
					current.ᜈ().ᜀ(NodeColor.Black);
					uncle.ᜀ(NodeColor.Black);
					current.ᜈ().ᜈ().ᜀ(NodeColor.Red);
					current = current.ᜈ().ᜈ();
				}
				else
				{
					if (current == current.ᜈ().ᜅ())
					{
						current = current.ᜈ();
						RotateRight(current);
					}
					current.ᜈ().ᜀ(NodeColor.Black);
					current.ᜈ().ᜈ().ᜀ(NodeColor.Red);
					RotateLeft(current.ᜈ().ᜈ());
				}
			}
		}
		sentinel.ᜈ().ᜀ(NodeColor.Black);
	}

	internal void Traverse(NodeVisitor visitor)
	{
		Traverse(sentinel.ᜈ(), visitor);
	}

	private void Traverse(aek node, NodeVisitor visitor)
	{
		if (node == null || node.ᜁ())
		{
			return;
		}

		// Visit the node.
		visitor(node);

		// Recurse on left subtree.
		Traverse(node.ᜅ(), visitor);

		//Recurse on right subtree
		Traverse(node.ᜇ(), visitor);
	}

	public IEnumerator GetEnumerator()
	{
		return new aem(sentinel.ᜅ());
	}
}
