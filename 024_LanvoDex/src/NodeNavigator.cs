/*
 * Walks a DOM subtree below a given root while keeping a current node. Each move method advances
 * that node and returns it, or leaves it unchanged and returns null when no node qualifies. Every
 * candidate is tested by Accepts, which requires NodeHelper.IsShown at the stored level and, if a
 * filter is set, a Match result of 1. Moves never climb to or past the root. After Dispose,
 * Current and every move method throw an invalid-state error.
 */
using System;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom;

internal class NodeNavigator : ElementIterator
{
	private DomNode root;

	private int level;

	private Matcher filter;

	private bool recursive;

	private DomNode current;

	private bool disposed;

	public NodeNavigator(DomNode lhs, int filterDepth, Matcher filter, bool descendsToChildren)
	{
		if (lhs == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("9A34925A11A82C473830E7553F56F316489F3E37FE486BD35A", 11));
		}
		root = lhs;
		level = filterDepth;
		this.filter = filter;
		recursive = descendsToChildren;
		// The walk starts at the root itself, so a first MoveToNextNode yields the root's first
		// accepted descendant in preorder.
		current = lhs;
	}

	public DomNode Root
	{
		get
		{
			return root;
		}
	}

	public int Level
	{
		get
		{
			return level;
		}
	}

	public Matcher Filter
	{
		get
		{
			return filter;
		}
	}

	public bool Recursive
	{
		get
		{
			return recursive;
		}
	}

	public DomNode Current
	{
		get
		{
			EnsureNotDisposed();
			return current;
		}
		set
		{
			EnsureNotDisposed();
			// Only nodes passing the same test as the move methods can be assigned; anything else
			// raises a not-supported error.
			if (value == null || !Accepts(value))
			{
				ErrorHandler.Throw(ExceptionCode.NotSupported);
			}
			current = value;
		}
	}

	private bool Accepts(DomNode node)
	{
		if (!NodeHelper.IsShown(node, level))
		{
			return false;
		}
		if (filter == null)
		{
			return true;
		}
		return filter.Match(node) == 1;
	}

	public DomNode FindAncestor()
	{
		EnsureNotDisposed();
		DomNode node = current;
		// The root is never returned: the walk gives up once a parent is the root or missing, and
		// if current is the root the result is null at once.
		while (!ReferenceEquals(node, root))
		{
			if (node.Parent == null || ReferenceEquals(node.Parent, root))
			{
				return null;
			}
			node = node.Parent;
			if (Accepts(node))
			{
				current = node;
				return node;
			}
		}
		return null;
	}

	public DomNode MoveToParent()
	{
		EnsureNotDisposed();
		// Scans current's children from first to last and moves to the first accepted one.
		DomNode node = current.FirstChild;
		while (node != null)
		{
			if (Accepts(node))
			{
				current = node;
				return node;
			}
			node = node.NextSibling;
		}
		return null;
	}

	public DomNode MoveToNextSibling()
	{
		EnsureNotDisposed();
		// Scans current's children from last to first.
		DomNode node = current.LastChild;
		while (node != null)
		{
			if (Accepts(node))
			{
				current = node;
				return node;
			}
			node = node.PreviousSibling;
		}
		return null;
	}

	public DomNode MoveToPreviousSibling()
	{
		EnsureNotDisposed();
		// Starts at current itself, so an accepted current is returned unchanged; otherwise
		// earlier siblings are tried.
		DomNode node = current;
		while (node != null)
		{
			if (Accepts(node))
			{
				current = node;
				return node;
			}
			node = node.PreviousSibling;
		}
		return null;
	}

	public DomNode MoveToFirstChild()
	{
		EnsureNotDisposed();
		// Starts at current itself, then tries later siblings.
		DomNode node = current;
		while (node != null)
		{
			if (Accepts(node))
			{
				current = node;
				return node;
			}
			node = node.NextSibling;
		}
		return null;
	}

	public DomNode MoveToPreviousNode()
	{
		EnsureNotDisposed();
		DomNode node = current;
		while (node != null)
		{
			// Reverse preorder: with siblings A (children a1, a2) and B, stepping back from B
			// lands on a2, the deepest last descendant of A, before A.
			if (node.PreviousSibling != null)
			{
				node = node.PreviousSibling;
				while (node.LastChild != null)
				{
					node = node.LastChild;
				}
			}
			else if (ReferenceEquals(node.Parent, root) || node.Parent == null)
			{
				return null;
			}
			else
			{
				node = node.Parent;
			}
			if (Accepts(node))
			{
				current = node;
				return node;
			}
		}
		return null;
	}

	public DomNode MoveToNextNode()
	{
		EnsureNotDisposed();
		DomNode node = current;
		while (node != null)
		{
			if (node.FirstChild != null)
			{
				node = node.FirstChild;
			}
			else if (node.NextSibling != null)
			{
				node = node.NextSibling;
			}
			else
			{
				// Climbs until an ancestor has a next sibling, stopping below the root.
				while (true)
				{
					if (ReferenceEquals(node.Parent, root) || node.Parent == null)
					{
						return null;
					}
					if (node.Parent.NextSibling != null)
					{
						node = node.Parent.NextSibling;
						break;
					}
					node = node.Parent;
				}
			}
			if (Accepts(node))
			{
				current = node;
				return node;
			}
		}
		return null;
	}

	private void EnsureNotDisposed()
	{
		if (disposed)
		{
			ErrorHandler.Throw(ExceptionCode.InvalidState);
		}
	}

	void IDisposable.Dispose()
	{
		disposed = true;
		// Clearing current releases the node.
		current = null;
	}
}
