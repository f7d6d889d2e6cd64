/*
 * Stores key/value pairs in a red-black search tree ordered by an IComparer, which defaults to
 * Comparer<object>.Default. All operations work from one header node that Initialize creates with
 * its links pointing back at itself. Add descends from the root to find a parent, and
 * RebalanceAfterInsert links the new node and restores balance. The indexer, Contains and Remove
 * find keys through LowerBound; Remove then relinks nodes and repairs colours with RotateLeft and
 * RotateRight. Successor, Predecessor, MinimumNode and MaximumNode are static walks that Remove
 * uses and callers may also use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spire.CompoundFile.Doc.Net;
using WelriTec;

namespace Spire.CompoundFile.Doc.Net
{
	internal class RedBlackTree : IEnumerable
	{
		internal delegate void NodeAction(TreeNode node);

		/// <summary>
		/// Used for every key comparison; the second constructor rejects null and replaces this
		/// default after Initialize.
		/// </summary>
		private IComparer comparer = Comparer<object>.Default;

		/// <summary>
		/// Sentinel created by Initialize, whose links point back at itself, so an empty tree is
		/// the header alone.
		/// </summary>
		private TreeNode header;

		/// <summary>
		/// Raised once per node created in RebalanceAfterInsert and lowered in Remove only while it
		/// is above zero.
		/// </summary>
		private int count;

		public TreeNode Header
		{
			get
			{
				return header;
			}
		}

		public int Count
		{
			get
			{
				return count;
			}
		}

		public object this[object key]
		{
			get
			{
				// LowerBound gives the first position not ordered before the key, so a match there
				// means an equal key is stored; otherwise null is returned, which looks the same
				// as a stored null value.
				TreeNode node = LowerBound(key);
				if (comparer.Compare(node.ᜄ(), key) == 0)
				{
					return node.ᜆ();
				}
				return null;
			}
			set
			{
				// An equal key found here has its entry overwritten in place; any other key goes
				// through Add as a new node.
				TreeNode node = LowerBound(key);
				if (!node.ᜁ() && comparer.Compare(node.ᜄ(), key) == 0)
				{
					node.ᜁ(value);
				}
				else
				{
					Add(key, value);
				}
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
				throw new ArgumentNullException(BookmarkStart.b("Https\tUt}ty~oű~", 18));
			}
			Initialize();
			this.comparer = comparer;
		}

		protected void Initialize()
		{
			header = new TreeNode(null, null, null, null, null, NodeColor.Black);
			header.ᜀ(true);
			header.ᜂ(header);
			header.ᜁ(header);
			header.ᜀ(header);
			count = 0;
		}

		public void Clear()
		{
			DeleteSubtree(header.ᜈ());
			header.ᜂ(header);
			header.ᜁ(header);
			header.ᜀ(header);
			count = 0;
		}

		/// <summary>
		/// Descends from the root, taking the branch chosen by insertLeft. The key goes one way
		/// when it compares less and the other way otherwise, so a key equal to a stored one goes
		/// the same way as larger keys and Add itself accepts duplicates.
		/// </summary>
		public void Add(object key, object value)
		{
			TreeNode node = header.ᜈ();
			TreeNode parent = header;
			bool insertLeft = true;
			while (!node.ᜁ())
			{
				parent = node;
				insertLeft = comparer.Compare(key, node.ᜄ()) < 0;
				node = (insertLeft ? node.ᜅ() : node.ᜇ());
			}
			RebalanceAfterInsert(insertLeft, parent, key, value);
		}

		public bool Contains(object key)
		{
			TreeNode node = LowerBound(key);
			if (node != header)
			{
				return comparer.Compare(node.ᜄ(), key) == 0;
			}
			return false;
		}

		/// <summary>
		/// Does nothing when LowerBound finds no equal key. A node with at most one child is
		/// spliced out directly. A node with two children is replaced by its in-order successor,
		/// which takes over its links, parent slot and colour.
		/// </summary>
		public void Remove(object key)
		{
			TreeNode node = LowerBound(key);
			if (node.ᜁ() || comparer.Compare(node.ᜄ(), key) != 0)
			{
				return;
			}
			TreeNode spliced = node;
			TreeNode child;
			TreeNode childParent;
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
				spliced = Successor(node);
				child = spliced.ᜇ();
			}
			if (spliced != node)
			{
				node.ᜅ().ᜀ(spliced);
				spliced.ᜁ(node.ᜅ());
				// When the successor is not the node's direct child, it is first detached, and its
				// former parent's slot receives the successor's remaining child.
				if (spliced != node.ᜇ())
				{
					childParent = spliced.ᜈ();
					if (!child.ᜁ())
					{
						child.ᜀ(childParent);
					}
					childParent.ᜁ(child);
					spliced.ᜂ(node.ᜇ());
					node.ᜇ().ᜀ(spliced);
				}
				else
				{
					childParent = spliced;
				}
				if (header.ᜈ() == node)
				{
					header.ᜀ(spliced);
				}
				else if (node.ᜈ().ᜅ() == node)
				{
					node.ᜈ().ᜁ(spliced);
				}
				else
				{
					node.ᜈ().ᜂ(spliced);
				}
				spliced.ᜀ(node.ᜈ());
				// Colours are swapped so the successor keeps the removed node's colour at that
				// position; the test below then sees the colour that actually left the tree.
				NodeColor color = node.ᜃ();
				node.ᜀ(spliced.ᜃ());
				spliced.ᜀ(color);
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
				// The header's cached end links are refreshed when they pointed at the removed
				// node: the parent stands in when no child remains, otherwise the extreme of the
				// child's subtree does.
				if (header.ᜅ() == node)
				{
					header.ᜁ(child.ᜁ() ? childParent : MinimumNode(child));
				}
				if (header.ᜇ() == node)
				{
					header.ᜂ(child.ᜁ() ? childParent : MaximumNode(child));
				}
			}
			// Removing a black node leaves one path a black short. The loop pushes that deficit
			// upward or settles it with rotations, with the second branch mirroring the first.
			if (node.ᜃ() == NodeColor.Black)
			{
				while (child != header.ᜈ() && child.ᜃ() == NodeColor.Black)
				{
					TreeNode sibling;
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
							// If the far nephew is black, the sibling is first rotated so that
							// nephew turns black-capped and red-fed. The final rotation at the
							// parent then ends the loop.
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

		public static TreeNode MinimumNode(TreeNode node)
		{
			while (!node.ᜅ().ᜁ())
			{
				node = node.ᜅ();
			}
			return node;
		}

		public static TreeNode MaximumNode(TreeNode node)
		{
			while (!node.ᜇ().ᜁ())
			{
				node = node.ᜇ();
			}
			return node;
		}

		/// <summary>
		/// In-order next node: the leftmost node of the right subtree if there is one, otherwise
		/// the first ancestor reached by climbing up from a left child.
		/// </summary>
		public static TreeNode Successor(TreeNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException(BookmarkStart.b("Orvel", 13));
			}
			if (node.ᜁ())
			{
				return node;
			}
			if (!node.ᜇ().ᜁ())
			{
				return MinimumNode(node.ᜇ());
			}
			TreeNode parent = node.ᜈ();
			while (!parent.ᜁ() && node == parent.ᜇ())
			{
				node = parent;
				parent = node.ᜈ();
			}
			return parent;
		}

		/// <summary>
		/// Mirror of Successor: the rightmost node of the left subtree, otherwise the first
		/// ancestor reached by climbing up from a right child.
		/// </summary>
		public static TreeNode Predecessor(TreeNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException(BookmarkStart.b("Orvel", 19));
			}
			if (node.ᜁ())
			{
				return node.ᜇ();
			}
			if (!node.ᜅ().ᜁ())
			{
				return MaximumNode(node.ᜅ());
			}
			TreeNode parent = node.ᜈ();
			while (!parent.ᜁ() && node == parent.ᜅ())
			{
				node = parent;
				parent = node.ᜈ();
			}
			if (parent.ᜁ())
			{
				return node;
			}
			return parent;
		}

		/// <summary>
		/// Returns the first node whose key compares not less than the key, or the header if none
		/// does. For example, with keys 3, 5 and 8, key 6 yields 8 and key 9 yields the header.
		/// </summary>
		protected TreeNode LowerBound(object key)
		{
			TreeNode node = header.ᜈ();
			TreeNode result = header;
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
		/// Like LowerBound but strict: with keys 3, 5 and 8, key 5 yields 8.
		/// </summary>
		protected TreeNode UpperBound(object key)
		{
			TreeNode node = header.ᜈ();
			TreeNode result = header;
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
		/// The right child takes the node's place under its parent, or under the header when the
		/// node was the root, and the node becomes its left child; in-order sequence is unchanged.
		/// </summary>
		protected void RotateLeft(TreeNode node)
		{
			TreeNode pivot = node.ᜇ();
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
		/// Mirror of RotateLeft: the left child rises and the node becomes its right child.
		/// </summary>
		protected void RotateRight(TreeNode node)
		{
			TreeNode pivot = node.ᜅ();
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

		protected void DeleteSubtree(TreeNode node)
		{
			TreeNode current = node;
			while (!current.ᜁ())
			{
				DeleteSubtree(current.ᜇ());
				current = current.ᜅ();
			}
		}

		/// <summary>
		/// Creates and links the new node, updates the header's end links when the parent was an
		/// end, then restores balance while the current node's parent is red.
		/// </summary>
		protected void RebalanceAfterInsert(bool insertLeft, TreeNode parent, object key, object value)
		{
			TreeNode node = new TreeNode(header, parent, header, key, value);
			count++;
			// The first node becomes the root and both cached ends at once.
			if (parent == header)
			{
				header.ᜂ(node);
				header.ᜁ(node);
				header.ᜀ(node);
			}
			else if (insertLeft)
			{
				parent.ᜁ(node);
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
			TreeNode current = node;
			while (current.ᜈ().ᜃ() == NodeColor.Red)
			{
				TreeNode uncle;
				if (current.ᜈ() == current.ᜈ().ᜈ().ᜅ())
				{
					uncle = current.ᜈ().ᜈ().ᜇ();
					// Red uncle: parent and uncle turn black and the grandparent turns red, so the
					// check moves up two levels.
					if (uncle.ᜃ() == NodeColor.Red)
					{
						current.ᜈ().ᜀ(NodeColor.Black);
						uncle.ᜀ(NodeColor.Black);
						current.ᜈ().ᜈ().ᜀ(NodeColor.Red);
						current = current.ᜈ().ᜈ();
					}
					else
					{
						// On the inner side, a rotation at the parent first moves the node to the
						// outer side, so the single rotation at the grandparent then settles the
						// tree.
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
					uncle = current.ᜈ().ᜈ().ᜅ();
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
			// The root is always recoloured black, which ends any red reaching the top.
			header.ᜈ().ᜀ(NodeColor.Black);
		}

		public IEnumerator GetEnumerator()
		{
			return new TreeEnumerator(header.ᜅ());
		}

		internal void WalkAll(NodeAction action)
		{
			Walk(header, action);
		}

		/// <summary>
		/// Pre-order: the action runs on a node before its two subtrees, and recursion stops on
		/// null.
		/// </summary>
		private void Walk(TreeNode node, NodeAction action)
		{
			if (node == null)
			{
				return;
			}
			if (node.ᜁ() && node.ᜅ().ᜁ() && node.ᜇ().ᜁ())
			{
				return;
			}
			if (!node.ᜁ())
			{
				action(node);
			}
			Walk(node.ᜅ(), action);
			Walk(node.ᜇ(), action);
		}
	}
}
