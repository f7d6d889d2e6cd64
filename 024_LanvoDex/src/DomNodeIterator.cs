/*
 * Walks the subtree under a fixed root while holding a current node, which only a successful move
 * or SetCurrentNode replaces. Every candidate goes through IsAccepted, and a move that finds
 * nothing returns null and leaves the current node unchanged. Once Dispose has run, the
 * current-node and navigation methods report Invalid_Operation through CheckNotDisposed.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom;

internal class DomNodeIterator : ComponentReader, IDisposable
{
	public DomNodeIterator(DomNode root, int whatToShow, IWidthProvider filter, bool expandEntityReferences)
	{
		int messageId = 10;
		if (root == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(null, messageId));
		}
		this.root = root;
		this.whatToShow = whatToShow;
		this.filter = filter;
		this.expandEntityReferences = expandEntityReferences;
		this.current = root;
	}

	public DomNode Root()
	{
		return this.root;
	}

	public int WhatToShow()
	{
		return this.whatToShow;
	}

	public IWidthProvider Filter()
	{
		return this.filter;
	}

	public bool ExpandEntityReferences()
	{
		return this.expandEntityReferences;
	}

	/// <summary>
	/// Two-stage test: the node must match the whatToShow mask through NodeFilter.ShouldShow, and
	/// then, only if a filter was supplied, its result must be exactly 1; any other value rejects
	/// the node.
	/// </summary>
	private bool IsAccepted(DomNode node)
	{
		if (!NodeFilter.ShouldShow(node, this.whatToShow))
		{
			return false;
		}
		if (this.filter != null)
		{
			return this.filter.__n5feceb66ffc86f38d952786c(node) == 1;
		}
		return true;
	}

	public DomNode CurrentNode()
	{
		this.CheckNotDisposed();
		return this.current;
	}

	public void SetCurrentNode(DomNode node)
	{
		this.CheckNotDisposed();
		// A null or rejected node is reported as WrongArgument; this check does not test whether
		// the node lies under the root.
		if (node == null || !this.IsAccepted(node))
		{
			CssException.Throw(ExceptionCode.WrongArgument);
		}
		this.current = node;
	}

	/// <summary>
	/// Climbs ancestors only and returns the nearest accepted one, never the root or anything above
	/// it. With root &gt; a &gt; b &gt; c and b accepted, starting from c returns b; starting from
	/// a child of the root returns null.
	/// </summary>
	public DomNode PreviousNode()
	{
		this.CheckNotDisposed();
		DomNode node = this.current;
		for (;;)
		{
			if (node == this.root)
			{
				return null;
			}
			if (node.GetParentNode() == null)
			{
				return null;
			}
			if (node.GetParentNode() == this.root)
			{
				return null;
			}
			node = node.GetParentNode();
			if (this.IsAccepted(node))
			{
				this.current = node;
				return node;
			}
		}
	}

	/// <summary>
	/// Scans children left to right and keeps the first accepted one; if none pass, node has
	/// reached null, which is returned with current unchanged.
	/// </summary>
	public DomNode FirstChild()
	{
		this.CheckNotDisposed();
		DomNode node = this.current.GetFirstChild();
		while (node != null)
		{
			if (this.IsAccepted(node))
			{
				this.current = node;
				return this.current;
			}
			node = node.GetNextSibling();
		}
		return node;
	}

	public DomNode LastChild()
	{
		this.CheckNotDisposed();
		DomNode node = this.current.GetLastChild();
		while (node != null)
		{
			if (this.IsAccepted(node))
			{
				this.current = node;
				return this.current;
			}
			node = node.GetPreviousSibling();
		}
		return node;
	}

	public DomNode PreviousSibling()
	{
		this.CheckNotDisposed();
		DomNode node = this.current.GetPreviousSibling();
		while (node != null)
		{
			if (this.IsAccepted(node))
			{
				this.current = node;
				return this.current;
			}
			node = node.GetPreviousSibling();
		}
		return node;
	}

	/// <summary>
	/// Scans following siblings to the right and moves to the first accepted one.
	/// </summary>
	public DomNode LastNode()
	{
		this.CheckNotDisposed();
		DomNode node = this.current.GetNextSibling();
		while (node != null)
		{
			if (this.IsAccepted(node))
			{
				this.current = node;
				return this.current;
			}
			node = node.GetNextSibling();
		}
		return node;
	}

	/// <summary>
	/// Steps in reverse document order: to the deepest last descendant of the previous sibling, or
	/// else to the parent. Reaching a node whose parent is the root or missing ends with null, so
	/// the root is never visited.
	/// </summary>
	public DomNode MoveForward()
	{
		this.CheckNotDisposed();
		DomNode node = this.current;
		while (node != null)
		{
			if (node.GetPreviousSibling() != null)
			{
				node = node.GetPreviousSibling();
				while (node.GetLastChild() != null)
				{
					node = node.GetLastChild();
				}
			}
			else
			{
				if (node.GetParentNode() == this.root || node.GetParentNode() == null)
				{
					return null;
				}
				node = node.GetParentNode();
			}
			if (this.IsAccepted(node))
			{
				this.current = node;
				return this.current;
			}
		}
		return null;
	}

	/// <summary>
	/// Steps in document order: first child, else next sibling, else the next sibling of the
	/// nearest ancestor that has one. A rejected node is only skipped, so its children are still
	/// visited; climbing up to a child of the root ends with null.
	/// </summary>
	public DomNode MoveBackward()
	{
		this.CheckNotDisposed();
		DomNode node = this.current;
		while (node != null)
		{
			if (node.GetFirstChild() != null)
			{
				node = node.GetFirstChild();
			}
			else if (node.GetNextSibling() != null)
			{
				node = node.GetNextSibling();
			}
			else
			{
				for (;;)
				{
					if (node.GetParentNode() == this.root || node.GetParentNode() == null)
					{
						return null;
					}
					if (node.GetParentNode().GetNextSibling() != null)
					{
						break;
					}
					node = node.GetParentNode();
				}
				node = node.GetParentNode().GetNextSibling();
			}
			if (this.IsAccepted(node))
			{
				this.current = node;
				return this.current;
			}
		}
		return null;
	}

	/// <summary>
	/// Clearing current as well as setting the flag means a disposed iterator holds no node, and
	/// later calls report an error instead of walking on.
	/// </summary>
	void IDisposable.Dispose()
	{
		this.disposed = true;
		this.current = null;
	}

	private void CheckNotDisposed()
	{
		if (this.disposed)
		{
			CssException.Throw(ExceptionCode.Invalid_Operation);
		}
	}

	private readonly DomNode root;

	private readonly int whatToShow;

	private readonly IWidthProvider filter;

	private readonly bool expandEntityReferences;

	private DomNode current;

	private bool disposed;
}
