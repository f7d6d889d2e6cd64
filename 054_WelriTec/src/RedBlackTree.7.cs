/*
 * Keeps key/value pairs ordered by an IComparer in a red-black tree whose sentinel node, header,
 * is flagged IsNil and also stores the root in Parent, the smallest node in Left and the largest
 * in Right. Add walks down to an empty link and hands off to FixupAfterInsert, which links the
 * node, keeps the min/max links current, then recolors and rotates. Remove splices a node out,
 * putting its in-order successor in its place when it has two children, then rebalances. Lookups
 * go through FindNode, which returns the first node whose key is not below the search key, so
 * callers compare its key again for an exact match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spire.CompoundFile.Doc.Net;

[System.Reflection.DefaultMember("Item")]
internal class RedBlackTree : IEnumerable
{
	/// <summary>
	/// The default comparer orders keys through their own IComparable implementation; the second
	/// constructor replaces it.
	/// </summary>
	private IComparer comparer = Comparer<object>.Default;
	/// <summary>
	/// Sentinel that is IsNil and black: Parent is the root, Left the smallest node, Right the
	/// largest, and on an empty tree all three point back to header itself.
	/// </summary>
	private RedBlackNode header;
	/// <summary>
	/// Number of stored pairs; raised in FixupAfterInsert, lowered in Remove but never below zero.
	/// </summary>
	private int count;

	/// <summary>
	/// Returns the sentinel, not the top data node; the actual root is its Parent, which is the
	/// sentinel itself when the tree is empty.
	/// </summary>
	public RedBlackNode GetRoot() {
		return this.header;
	}

	public int GetCount() {
		return this.count;
	}

	/// <summary>
	/// FindNode may land on a larger key or on the sentinel, so the key is compared again; with
	/// keys 2 and 7, looking up 5 lands on 7 and yields null.
	/// </summary>
	public object FindValue(object key) {
		RedBlackNode node = this.FindNode(key);
		if (comparer.Compare(node.Key, key) == 0) {
			return node.Value;
		}

		return null;
	}

	/// <summary>
	/// Overwrites the value of the first node equal to key, or adds a new pair when no node
	/// matches.
	/// </summary>
	public void SetValue(object key, object value) {
		RedBlackNode node = this.FindNode(key);
		if (node.IsNil || comparer.Compare(node.Key, key) != 0) {
			Add(key, value);
			return;
		}

		node.Value = value;
	}

	public RedBlackTree() {
		Initialize();
	}

	/// <summary>
	/// A null comparer is rejected before any state is built.
	/// </summary>
	public RedBlackTree(IComparer comparer) {
		if (comparer == null) {
			throw new ArgumentNullException("comparer");
		}

		Initialize();
		this.comparer = comparer;
	}

	/// <summary>
	/// Builds the sentinel with every link pointing to itself, the empty-tree state that the IsNil
	/// checks in each walk rely on to stop.
	/// </summary>
	protected void Initialize() {
		header = new RedBlackNode(null, null, null, null, null, NodeColor.Black);
		header.IsNil = true;
		header.Right = header;
		header.Left = header;
		header.Parent = header;
		count = 0;
	}

	/// <summary>
	/// Resetting the sentinel links to itself and count to zero returns the tree to the state
	/// Initialize leaves.
	/// </summary>
	public void Clear() {
		ReleaseNodes(header.Parent);
		header.Right = header;
		header.Left = header;
		header.Parent = header;
		count = 0;
	}

	/// <summary>
	/// Ties go right, so a duplicate key is placed after existing equal keys in order; on an empty
	/// tree parent stays header, and FixupAfterInsert then makes the node the root.
	/// </summary>
	public void Add(object key, object value) {
		RedBlackNode node = header.Parent;
		RedBlackNode parent = header;
		bool addLeft = true;

		while (!node.IsNil) {
			parent = node;
			addLeft = comparer.Compare(key, node.Key) < 0;
			node = addLeft ? node.Left : node.Right;
		}

		this.FixupAfterInsert(addLeft, parent, key, value);
	}

	public bool ContainsKey(object key) {
		RedBlackNode node = this.FindNode(key);
		// FindNode returns header when every key is smaller, so that case is false without
		// comparing.
		if (node != header) {
			return comparer.Compare(node.Key, key) == 0;
		}

		return false;
	}

	/// <summary>
	/// Removes only the first node in key order equal to key, and does nothing when none matches.
	/// </summary>
	public void Remove(object key) {
		RedBlackNode node = this.FindNode(key);
		if (node.IsNil || comparer.Compare(node.Key, key) != 0) {
			return;
		}

		RedBlackNode child;
		RedBlackNode childParent;
		// replacement is the node physically unlinked: node itself when it has at most one child,
		// otherwise its in-order successor, which has no left child; child moves into
		// replacement's old place.
		RedBlackNode replacement = node;

		if (replacement.Left.IsNil) {
			child = replacement.Right;
		} else if (replacement.Right.IsNil) {
			child = replacement.Left;
		} else {
			replacement = GetSuccessor(node);
			child = replacement.Right;
		}

		// The successor takes node's position, links and color, so node.Color then holds the color
		// actually removed, which decides the fixup below. header.Left and header.Right need no
		// update because a node with two children is never the minimum or maximum.
		if (replacement != node) {
			node.Left.Parent = replacement;
			replacement.Left = node.Left;

			// A successor deeper than node.Right is a left child, so its right child moves into
			// that left slot.
			if (replacement != node.Right) {
				childParent = replacement.Parent;
				if (!child.IsNil) {
					child.Parent = childParent;
				}

				childParent.Left = child;
				replacement.Right = node.Right;
				node.Right.Parent = replacement;
			} else {
				childParent = replacement;
			}

			if (header.Parent == node) {
				header.Parent = replacement;
			} else if (node.Parent.Left == node) {
				node.Parent.Left = replacement;
			} else {
				node.Parent.Right = replacement;
			}

			replacement.Parent = node.Parent;
			NodeColor color = replacement.Color;
			replacement.Color = node.Color;
			node.Color = color;
		} else {
			// childParent is tracked separately because child may be the sentinel, whose Parent is
			// not set here.
			childParent = replacement.Parent;
			if (!child.IsNil) {
				child.Parent = childParent;
			}

			if (header.Parent == node) {
				header.Parent = child;
			} else if (childParent.Left == node) {
				childParent.Left = child;
			} else {
				childParent.Right = child;
			}

			// When the minimum is removed, the new minimum is its parent, or the leftmost node
			// under the child that moved up.
			if (header.Left == node) {
				header.Left = child.IsNil ? childParent : GetMinimum(child);
			}

			if (header.Right == node) {
				header.Right = child.IsNil ? childParent : GetMaximum(child);
			}
		}

		// Removing a black node leaves one path a black short; the loop pushes the deficit up the
		// tree or ends it with rotations, and sentinel children count as black.
		if (node.Color == NodeColor.Black) {
			while (child != header.Parent && child.Color == NodeColor.Black) {
				if (child == childParent.Left) {
					RedBlackNode sibling = childParent.Right;
					if (sibling.Color == NodeColor.Red) {
						sibling.Color = NodeColor.Black;
						childParent.Color = NodeColor.Red;
						RotateLeft(childParent);
						sibling = childParent.Right;
					}

					// A sentinel sibling has no children to recolor, so the deficit moves up to
					// the parent.
					if (sibling.IsNil) {
						child = childParent;
					} else if (sibling.Left.Color == NodeColor.Black && sibling.Right.Color == NodeColor.Black) {
						sibling.Color = NodeColor.Red;
						child = childParent;
					} else {
						if (sibling.Right.Color == NodeColor.Black) {
							sibling.Left.Color = NodeColor.Black;
							sibling.Color = NodeColor.Red;
							RotateRight(sibling);
							sibling = childParent.Right;
						}

						// The sibling's far child is red here; after the rotation the sibling
						// takes the parent's color and both sides gain a black, which ends the
						// loop.
						sibling.Color = childParent.Color;
						childParent.Color = NodeColor.Black;
						sibling.Right.Color = NodeColor.Black;
						RotateLeft(childParent);
						break;
					}
				} else {
					RedBlackNode sibling = childParent.Left;
					if (sibling.Color == NodeColor.Red) {
						sibling.Color = NodeColor.Black;
						childParent.Color = NodeColor.Red;
						RotateRight(childParent);
						sibling = childParent.Left;
					}

					if (sibling.IsNil) {
						child = childParent;
					} else if (sibling.Right.Color == NodeColor.Black && sibling.Left.Color == NodeColor.Black) {
						sibling.Color = NodeColor.Red;
						child = childParent;
					} else {
						if (sibling.Left.Color == NodeColor.Black) {
							sibling.Right.Color = NodeColor.Black;
							sibling.Color = NodeColor.Red;
							RotateLeft(sibling);
							sibling = childParent.Left;
						}

						sibling.Color = childParent.Color;
						childParent.Color = NodeColor.Black;
						sibling.Left.Color = NodeColor.Black;
						RotateRight(childParent);
						break;
					}
				}

				// child is a real node at this point, so its Parent link is valid.
				childParent = child.Parent;
			}

			// Turning a red child black absorbs the deficit and also keeps the root black.
			child.Color = NodeColor.Black;
		}

		if (0 < count) {
			count--;
		}
	}

	public static RedBlackNode GetMinimum(RedBlackNode node) {
		while (!node.Left.IsNil) {
			node = node.Left;
		}

		return node;
	}

	public static RedBlackNode GetMaximum(RedBlackNode node) {
		while (!node.Right.IsNil) {
			node = node.Right;
		}

		return node;
	}

	/// <summary>
	/// The successor of the maximum climbs to the root, whose Parent is header, so the sentinel
	/// comes back as the end position.
	/// </summary>
	public static RedBlackNode GetSuccessor(RedBlackNode node) {
		if (node == null) {
			throw new ArgumentNullException("node");
		}

		if (node.IsNil) {
			return node;
		}

		if (!node.Right.IsNil) {
			return GetMinimum(node.Right);
		}

		RedBlackNode parent = node.Parent;
		while (!parent.IsNil && node == parent.Right) {
			node = parent;
			parent = node.Parent;
		}

		return parent;
	}

	public static RedBlackNode GetPredecessor(RedBlackNode node) {
		if (node == null) {
			throw new ArgumentNullException("node");
		}

		// From the sentinel the predecessor is header.Right, the largest node, so stepping back
		// from the end reaches the last element.
		if (node.IsNil) {
			return node.Right;
		}

		if (!node.Left.IsNil) {
			return GetMaximum(node.Left);
		}

		RedBlackNode parent = node.Parent;
		while (!parent.IsNil && node == parent.Left) {
			node = parent;
			parent = node.Parent;
		}

		return parent;
	}

	/// <summary>
	/// Returns the leftmost node whose key is greater than or equal to key, or header if none is;
	/// keys 2, 5, 5, 9 with key 5 give the first 5, and with key 10 give header.
	/// </summary>
	protected RedBlackNode FindNode(object key) {
		RedBlackNode node = header.Parent;
		RedBlackNode result = header;

		while (!node.IsNil) {
			if (comparer.Compare(node.Key, key) >= 0) {
				result = node;
				node = node.Left;
			} else {
				node = node.Right;
			}
		}

		return result;
	}

	/// <summary>
	/// Ties go right here, so this returns the first node whose key is strictly greater than key,
	/// or header; keys 2, 5, 9 with key 5 give 9.
	/// </summary>
	protected RedBlackNode FindLowerBound(object key) {
		RedBlackNode node = header.Parent;
		RedBlackNode result = header;

		while (!node.IsNil) {
			if (comparer.Compare(key, node.Key) >= 0) {
				node = node.Right;
			} else {
				result = node;
				node = node.Left;
			}
		}

		return result;
	}

	/// <summary>
	/// Lifts node.Right into node's place; pivot inherits node's parent, so rotating the root
	/// updates header.Parent and leaves the new root's Parent as header.
	/// </summary>
	protected void RotateLeft(RedBlackNode node) {
		RedBlackNode pivot = node.Right;
		node.Right = pivot.Left;
		if (!pivot.Left.IsNil) {
			pivot.Left.Parent = node;
		}

		pivot.Parent = node.Parent;
		if (node == header.Parent) {
			header.Parent = pivot;
		} else if (node == node.Parent.Left) {
			node.Parent.Left = pivot;
		} else {
			node.Parent.Right = pivot;
		}

		pivot.Left = node;
		node.Parent = pivot;
	}

	/// <summary>
	/// Mirror of RotateLeft, lifting node.Left instead.
	/// </summary>
	protected void RotateRight(RedBlackNode node) {
		RedBlackNode pivot = node.Left;
		node.Left = pivot.Right;
		if (!pivot.Right.IsNil) {
			pivot.Right.Parent = node;
		}

		pivot.Parent = node.Parent;
		if (node == header.Parent) {
			header.Parent = pivot;
		} else if (node == node.Parent.Right) {
			node.Parent.Right = pivot;
		} else {
			node.Parent.Left = pivot;
		}

		pivot.Right = node;
		node.Parent = pivot;
	}

	/// <summary>
	/// Recurses into right subtrees while looping down left links, so recursion depth follows
	/// chains of right links.
	/// </summary>
	protected void ReleaseNodes(RedBlackNode node) {
		while (!node.IsNil) {
			ReleaseNodes(node.Right);
			node = node.Left;
		}
	}

	/// <summary>
	/// Links the new node on the chosen side, raises count, and moves header.Left or header.Right
	/// when the node lands left of the minimum or right of the maximum; with keys 5 and 9, adding 3
	/// under 5 makes 3 the new minimum.
	/// </summary>
	protected void FixupAfterInsert(bool addLeft, RedBlackNode parent, object key, object value) {
		RedBlackNode node = new RedBlackNode(this.header, parent, this.header, key, value);
		count++;

		if (parent == this.header) {
			header.Right = node;
			header.Left = node;
			header.Parent = node;
		} else if (addLeft) {
			parent.Left = node;
			if (parent == this.header.Left) {
				this.header.Left = node;
			}
		} else {
			parent.Right = node;
			if (parent == this.header.Right) {
				header.Right = node;
			}
		}

		RedBlackNode current = node;
		// The root's Parent is the black header, so the loop stops at the root; a red uncle means
		// recolor and continue from the grandparent, otherwise one or two rotations finish.
		while (current.Parent.Color == NodeColor.Red) {
			if (current.Parent == current.Parent.Parent.Left) {
				RedBlackNode uncle = current.Parent.Parent.Right;
				if (uncle.Color == NodeColor.Red) {
					current.Parent.Color = NodeColor.Black;
					uncle.Color = NodeColor.Black;
					current.Parent.Parent.Color = NodeColor.Red;
					current = current.Parent.Parent;
				} else {
					// An inner grandchild is first rotated to the outer side so the single
					// rotation at the grandparent applies.
					if (current == current.Parent.Right) {
						current = current.Parent;
						RotateLeft(current);
					}

					current.Parent.Color = NodeColor.Black;
					current.Parent.Parent.Color = NodeColor.Red;
					RotateRight(current.Parent.Parent);
				}
			} else {
				RedBlackNode uncle = current.Parent.Parent.Left;
				if (uncle.Color == NodeColor.Red) {
					current.Parent.Color = NodeColor.Black;
					uncle.Color = NodeColor.Black;
					current.Parent.Parent.Color = NodeColor.Red;
					current = current.Parent.Parent;
				} else {
					if (current == current.Parent.Left) {
						current = current.Parent;
						RotateRight(current);
					}

					current.Parent.Color = NodeColor.Black;
					current.Parent.Parent.Color = NodeColor.Red;
					RotateLeft(current.Parent.Parent);
				}
			}
		}

		// The red-uncle case can turn the root red, so it is forced black again.
		header.Parent.Color = NodeColor.Black;
	}

	/// <summary>
	/// The enumerator is started at header.Left, the smallest node.
	/// </summary>
	public IEnumerator GetEnumerator() {
		return new RedBlackTreeEnumerator(this.header.Left);
	}

	internal delegate void NodeAction(RedBlackNode node);

	internal void Traverse(RedBlackTree.NodeAction action) {
		Traverse(header, action);
	}

	private void Traverse(RedBlackNode node, RedBlackTree.NodeAction action) {
		if (node == null) {
			return;
		}

		// On an empty tree header's links point to itself, so this returns at once.
		if (node.IsNil && node.Left.IsNil && node.Right.IsNil) {
			return;
		}

		// Sentinel nodes are passed through without invoking the action.
		if (!node.IsNil) {
			action.Invoke(node);
		}

		Traverse(node.Left, action);
		Traverse(node.Right, action);
	}
}
