using System;
using System.Collections;
using System.Collections.Generic;

using Spire.CompoundFile.Doc.Net;

internal class RedBlackTree : System.Collections.IEnumerable
{
	private Node header;
	private int count;

	// constructors
	public RedBlackTree ()
	{
		ResetSentinel ();
	}

	public RedBlackTree (System.Collections.IComparer comparer)
	{
		if (comparer == null) {
			throw new System.ArgumentNullException ("comparer");
		}
		ResetSentinel ();
		this.comparer = comparer;
	}

	// properties
	public Node Root {
		get { return header; }
	}

	public int Count {
		get { return count; }
	}

	public object this [object key] {
		get {
			Node node = LowerBound (key);
			if (this.comparer.Compare (node.ᜄ (), key) != 0)
				return null;
			else
				return node.ᜆ ();
		}
		set {
			Node node = LowerBound (key);
			if (!node.ᜁ () && this.comparer.Compare (node.ᜄ (), key) == 0) {
				node.ᜁ (value);
			} else {
				Insert (key, value);
			}
		}
	}

	// methods
	protected void ResetSentinel ()
	{
		header = new Node (null, null, null, null, null, NodeColor.Black);
		header.ᜀ (true);
		header.ᜂ (header);
		header.ᜁ (header);
		header.ᜀ (header);
		count = 0;
	}

	public void Clear ()
	{
		ReleaseSubtree (header.ᜈ ());
		this.header.ᜂ (this.header);
		this.header.ᜁ (this.header);
		this.header.ᜀ (this.header);
		this.count = 0;
	}

	/// <summary>
	/// Inserts a new object into the tree with the given key and value.
	/// </summary>
	/// <param name="key">The key.</param>
	/// <param name="value">The value.</param>
	public void Insert (object key, object value)
	{
		Node current = header.ᜈ ();
		Node parent = header;
		bool insertLeft = true;
		while (!current.ᜁ ()) {
			parent = current;
			insertLeft = comparer.Compare (key, current.ᜄ ()) < 0;
			if (insertLeft) {
				current = current.ᜅ ();
			} else {
				current = current.ᜇ ();
			}
		}
		RebalanceAfterInsert (insertLeft, parent, key, value);
	}

	/// <summary>
	/// Returns whether a node with a given key already exists.
	/// </summary>
	public bool Contains (object key)
	{
		Node node = LowerBound (key);
		return ((node != header) && (this.comparer.Compare (node.ᜄ (), key) == 0));
	}

	/// <summary>
	/// Deletes a node with the given key.
	/// </summary>
	public void Remove (object key)
	{
		Node node = LowerBound (key); // Node to delete
		if (node.ᜁ () || this.comparer.Compare (node.ᜄ (), key) != 0) { // Returns and does nothing if it is not found.
			return;
		}
		Node spliced = node; // Node that is actually taken out of its place.
		Node replacement; // Node that takes the place of the spliced node.
		Node replacementParent; // Parent of the replacement node.
		Node sibling;
		NodeColor color;

		if (spliced.ᜅ ().ᜁ ()) {
			replacement = spliced.ᜇ ();
		} else if (spliced.ᜇ ().ᜁ ()) {
			replacement = spliced.ᜅ ();
		} else {
			spliced = SuccessorOf (node);
			replacement = spliced.ᜇ ();
		}

		if (spliced != node) {
			// The successor takes the place of the deleted node.
			node.ᜅ ().ᜀ (spliced);
			spliced.ᜁ (node.ᜅ ());
			if (spliced != node.ᜇ ()) {
				replacementParent = spliced.ᜈ ();
				if (!replacement.ᜁ ()) {
					replacement.ᜀ (replacementParent);
				}
				replacementParent.ᜁ (replacement);
				spliced.ᜂ (node.ᜇ ());
				node.ᜇ ().ᜀ (spliced);
			} else {
				replacementParent = spliced;
			}
			if (header.ᜈ () == node) {
				header.ᜀ (spliced);
			} else if (node.ᜈ ().ᜅ () == node) {
				node.ᜈ ().ᜁ (spliced);
			} else {
				node.ᜈ ().ᜂ (spliced);
			}
			spliced.ᜀ (node.ᜈ ());
			color = node.ᜃ ();
			node.ᜀ (spliced.ᜃ ());
			spliced.ᜀ (color);
		} else {
			replacementParent = node.ᜈ ();
			if (!replacement.ᜁ ()) {
				replacement.ᜀ (replacementParent);
			}
			if (header.ᜈ () == node) {
				header.ᜀ (replacement);
			} else if (replacementParent.ᜅ () == node) {
				replacementParent.ᜁ (replacement);
			} else {
				replacementParent.ᜂ (replacement);
			}
			if (header.ᜅ () == node) {
				if (replacement.ᜁ ()) {
					header.ᜁ (replacementParent);
				} else {
					header.ᜁ (MinimumOf (replacement));
				}
			}
			if (header.ᜇ () == node) {
				if (replacement.ᜁ ()) {
					header.ᜂ (replacementParent);
				} else {
					header.ᜂ (MaximumOf (replacement));
				}
			}
		}

		// The removed color was black: restore the balance.
		if (node.ᜃ () == NodeColor.Black) {
			while (replacement != header.ᜈ () && replacement.ᜃ () == NodeColor.Black) {
				if (replacement == replacementParent.ᜅ ()) {
					sibling = replacementParent.ᜇ ();
					if (sibling.ᜃ () == NodeColor.Red) {
						sibling.ᜀ (NodeColor.Black);
						replacementParent.ᜀ (NodeColor.Red);
						RotateLeft (replacementParent);
						sibling = replacementParent.ᜇ ();
					}
					if (sibling.ᜁ ()) {
						replacement = replacementParent;
					} else if ((sibling.ᜅ ().ᜃ () == NodeColor.Black) && (sibling.ᜇ ().ᜃ () == NodeColor.Black)) {
						sibling.ᜀ (NodeColor.Red);
						replacement = replacementParent;
					} else {
						if (sibling.ᜇ ().ᜃ () == NodeColor.Black) {
							sibling.ᜅ ().ᜀ (NodeColor.Black);
							sibling.ᜀ (NodeColor.Red);
							RotateRight (sibling);
							sibling = replacementParent.ᜇ ();
						}
						sibling.ᜀ (replacementParent.ᜃ ());
						replacementParent.ᜀ (NodeColor.Black);
						sibling.ᜇ ().ᜀ (NodeColor.Black);
						RotateLeft (replacementParent);
						break;
					}
				} else { // replacement == replacementParent.rightChild
					sibling = replacementParent.ᜅ ();
					if (sibling.ᜃ () == NodeColor.Red) {
						sibling.ᜀ (NodeColor.Black);
						replacementParent.ᜀ (NodeColor.Red);
						RotateRight (replacementParent);
						sibling = replacementParent.ᜅ ();
					}
					if (sibling.ᜁ ()) {
						replacement = replacementParent;
					} else if ((sibling.ᜇ ().ᜃ () == NodeColor.Black) && (sibling.ᜅ ().ᜃ () == NodeColor.Black)) {
						sibling.ᜀ (NodeColor.Red);
						replacement = replacementParent;
					} else {
						if (sibling.ᜅ ().ᜃ () == NodeColor.Black) {
							sibling.ᜇ ().ᜀ (NodeColor.Black);
							sibling.ᜀ (NodeColor.Red);
							RotateLeft (sibling);
							sibling = replacementParent.ᜅ ();
						}
						sibling.ᜀ (replacementParent.ᜃ ());
						replacementParent.ᜀ (NodeColor.Black);
						sibling.ᜅ ().ᜀ (NodeColor.Black);
						RotateRight (replacementParent);
						break;
					}
				}
				replacementParent = replacement.ᜈ ();
			}
			replacement.ᜀ (NodeColor.Black);
		}

		if (count > 0) {
			--count;
		}
	}

	// Returns the leftmost node of the tree.
	private Node Leftmost ()
	{
		return header.ᜅ ();
	}

	// Returns the node with the lowest key in the subtree of a given node.
	public static Node MinimumOf (Node node)
	{
		while (!node.ᜅ ().ᜁ ())
			node = node.ᜅ ();
		return node;
	}

	// Returns the node with the highest key in the subtree of a given node.
	public static Node MaximumOf (Node node)
	{
		while (!node.ᜇ ().ᜁ ())
			node = node.ᜇ ();
		return node;
	}

	// Returns a node which imediatly follows another, following the key order.
	public static Node SuccessorOf (Node node)
	{
		if (node == null) {
			throw new System.ArgumentNullException ("node");
		}
		if (node.ᜁ ()) {
			return node;
		}
		if (!node.ᜇ ().ᜁ ()) {
			return MinimumOf (node.ᜇ ());
		}
		Node parent = node.ᜈ ();
		while (!parent.ᜁ () && (node == parent.ᜇ ())) {
			node = parent;
			parent = parent.ᜈ ();
		}
		return parent;
	}

	// Returns a node which imediatly precedes another, following the key order.
	public static Node PredecessorOf (Node node)
	{
		if (node == null) {
			throw new System.ArgumentNullException ("node");
		}
		if (node.ᜁ ()) {
			return node.ᜇ ();
		}
		if (!node.ᜅ ().ᜁ ()) {
			return MaximumOf (node.ᜅ ());
		}
		Node parent = node.ᜈ ();
		while (!parent.ᜁ () && (node == parent.ᜅ ())) {
			node = parent;
			parent = parent.ᜈ ();
		}
		if (parent.ᜁ ()) {
			return node;
		}
		return parent;
	}

	// Returns the first node whose key is not lower than the given key.
	protected Node LowerBound (object key)
	{
		Node current = header.ᜈ ();
		Node result = this.header;
		while (!current.ᜁ ()) {
			if (this.comparer.Compare (current.ᜄ (), key) >= 0) {
				result = current;
				current = current.ᜅ ();
			} else {
				current = current.ᜇ ();
			}
		}
		return result;
	}
	// Returns the next greater node comparing the keys,
	// looking from a given node.
	protected Node UpperBound (object key)
	{
		Node current = header.ᜈ (), result = this.header;
		while (!current.ᜁ())
		{
			if (comparer.Compare(key, current.ᜄ()) < 0)
			{
				result = current;
				current = current.ᜅ();
			}
			else
			{
				current = current.ᜇ();
			}

		}
		return result;

	}

	// The right child of the node takes its place and the node becomes
	// the left child of it.
	protected void RotateLeft (Node node)
	{
		Node pivot = node.ᜇ ();
		node.ᜂ (pivot.ᜅ ());
		if (!pivot.ᜅ ().ᜁ ()) {
			pivot.ᜅ ().ᜀ (node);
		}
		pivot.ᜀ (node.ᜈ ());
		if (node == header.ᜈ ()) {
			header.ᜀ (pivot);
		} else if (node == node.ᜈ ().ᜅ ()) {
			node.ᜈ ().ᜁ (pivot);
		} else {
			node.ᜈ ().ᜂ (pivot);
		}
		pivot.ᜁ (node);
		node.ᜀ (pivot);
	}
	// The left child of the node takes its place and the node becomes
	// the right child of it.
	protected void RotateRight (Node node)
	{
		Node pivot = node.ᜅ ();
		node.ᜁ (pivot.ᜇ ());
		if (!pivot.ᜇ ().ᜁ ()) {
			pivot.ᜇ ().ᜀ (node);
		}
		pivot.ᜀ (node.ᜈ ());
		if (node == header.ᜈ ()) {
			header.ᜀ (pivot);
		} else if (node == node.ᜈ ().ᜇ ()) {
			node.ᜈ ().ᜂ (pivot);
		} else {
			node.ᜈ ().ᜁ (pivot);
		}
		pivot.ᜂ (node);
		node.ᜀ (pivot);
	}

	// Walks through the subtree of a given node.
	protected void ReleaseSubtree (Node node)
	{
		while (!node.ᜁ ()) {
			ReleaseSubtree (node.ᜇ ());
			node = node.ᜅ ();
		}
	}

	// Links a new node below the given parent and restores the balance of the tree.
	protected void RebalanceAfterInsert (bool insertLeft, Node parent, object key, object value)
	{
		Node node = new Node (header, parent, header, key, value);
		count++;
		if (parent == header) {
			header.ᜂ (node);
			header.ᜁ (node);
			header.ᜀ (node);
		} else if (insertLeft) {
			parent.ᜁ (node);
			if (parent == header.ᜅ ()) {
				header.ᜁ (node);
			}
		} else {
			parent.ᜂ (node);
			if (parent == header.ᜇ ()) {
				header.ᜂ (node);
			}
		}

		Node uncle;
		while (node.ᜈ ().ᜃ () == NodeColor.Red) {
			if (node.ᜈ () == node.ᜈ ().ᜈ ().ᜅ ()) {
				uncle = node.ᜈ ().ᜈ ().ᜇ ();
				if (uncle.ᜃ () == NodeColor.Red) {
					node.ᜈ ().ᜀ (NodeColor.Black);
					uncle.ᜀ (NodeColor.Black);
					node.ᜈ ().ᜈ ().ᜀ (NodeColor.Red);
					node = node.ᜈ ().ᜈ ();
				} else {
					if (node == node.ᜈ ().ᜇ ()) {
						node = node.ᜈ ();
						RotateLeft (node);
					}
					node.ᜈ ().ᜀ (NodeColor.Black);
					node.ᜈ ().ᜈ ().ᜀ (NodeColor.Red);
					RotateRight (node.ᜈ ().ᜈ ());
				}
			} else {
				uncle = node.ᜈ ().ᜈ ().ᜅ ();
				if (uncle.ᜃ () == NodeColor.Red) {
					node.ᜈ ().ᜀ (NodeColor.Black);
					uncle.ᜀ (NodeColor.Black);
					node.ᜈ ().ᜈ ().ᜀ (NodeColor.Red);
					node = node.ᜈ ().ᜈ ();
				} else {
					if (node == node.ᜈ ().ᜅ ()) {
						node = node.ᜈ ();
						RotateRight (node);
					}
					node.ᜈ ().ᜀ (NodeColor.Black);
					node.ᜈ ().ᜈ ().ᜀ (NodeColor.Red);
					RotateLeft (node.ᜈ ().ᜈ ());
				}
			}
		}
		header.ᜈ ().ᜀ (NodeColor.Black);
	}

	/// <summary>
	/// Returns an enumerator which iterates over all the key/value pairs stored in the tree.
	/// </summary>
	public IEnumerator GetEnumerator ()
	{
		return new NodeEnumerator (header.ᜅ());
	}

	/// <summary>
	/// Delegate for working with all elements of collection.
	/// </summary>
	internal delegate void NodeVisitor(Node node);

	internal void ForEach(NodeVisitor visitor)
	{
		ForEach(this.header, visitor);
	}

	private void ForEach(Node node, NodeVisitor visitor)
	{
		if (node == null) return;
		if (node.ᜁ() && node.ᜅ().ᜁ() && node.ᜇ().ᜁ()) return;

		if (!node.ᜁ())
			visitor(node);

		ForEach(node.ᜅ(), visitor);
		ForEach(node.ᜇ(), visitor);
	}

	private System.Collections.IComparer comparer = System.Collections.Generic.Comparer<object>.Default;
}
