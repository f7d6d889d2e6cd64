/*
 * Walks a DOM subtree under a fixed root with one cursor that stops only on nodes passing both the
 * NodeFilterFlags layer check and the optional ElementState rule. Each Find method and Advance
 * search from the current node in one direction, move the cursor only on a match and return null
 * otherwise. After Dispose the cursor members throw INVALID_STATE_ERR.
 */
using System;
using LanvoDex;
using LanvoDex.General.Paper.Dom;

internal partial class FilteredNodeWalker : NodeEnumerator2
{
	private DomNode2 _node;

	private int _layer;

	private ElementState _rule;

	private bool _includeCDATA;

	private DomNode2 _current;

	private bool disposed;

	public FilteredNodeWalker(DomNode2 node, int layer, ElementState rule, bool includeCDATA)
	{
		int num = 3;
		if (node == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		_node = node;
		_layer = layer;
		_rule = rule;
		_includeCDATA = includeCDATA;
		_current = node;
	}

	public DomNode2 Root
	{
		get
		{
			return _node;
		}
	}

	public int Level
	{
		get
		{
			return _layer;
		}
	}

	public ElementState Filter
	{
		get
		{
			return _rule;
		}
	}

	public bool IncludeCDATA
	{
		get
		{
			return _includeCDATA;
		}
	}

	/// <summary>
	/// A null rule accepts every node that passes the layer check; otherwise only an AcceptNode
	/// result of 1 counts as a match.
	/// </summary>
	private bool Matches(DomNode2 node)
	{
		if (!NodeFilterFlags.ShouldShow(node, _layer))
		{
			return false;
		}
		if (_rule == null)
		{
			return true;
		}
		return _rule.AcceptNode(node) == 1;
	}

	public DomNode2 CurrentNode
	{
		get
		{
			ThrowIfDisposed();
			return _current;
		}
		set
		{
			ThrowIfDisposed();
			// Null or non-matching nodes raise NOT_SUPPORTED_ERR, so assignment only ever moves
			// the cursor onto a matching node.
			if (value == null || !Matches(value))
			{
				DomException.Throw(ExceptionCode.NOT_SUPPORTED_ERR);
			}
			_current = value;
		}
	}

	public DomNode2 FindParentMatch()
	{
		ThrowIfDisposed();
		DomNode2 node = _current;
		// Climbs one ancestor at a time, and the loop ends before stepping onto the root, so the
		// root itself is never returned.
		while (!ReferenceEquals(node, _node) && node.GetParentNode() != null && !ReferenceEquals(node.GetParentNode(), _node))
		{
			node = node.GetParentNode();
			if (Matches(node))
			{
				_current = node;
				return node;
			}
		}
		return null;
	}

	public DomNode2 FindNextMatch()
	{
		ThrowIfDisposed();
		// Scans only the direct children, first to last; deeper descendants are not visited.
		DomNode2 node = _current.GetFirstChild();
		while (node != null && !Matches(node))
		{
			node = node.FindNextSibling();
		}
		if (node != null)
		{
			_current = node;
		}
		return node;
	}

	public DomNode2 FindPreviousMatch()
	{
		ThrowIfDisposed();
		DomNode2 node = _current.GetLastChild();
		while (node != null && !Matches(node))
		{
			node = node.FindPreviousSibling();
		}
		if (node != null)
		{
			_current = node;
		}
		return node;
	}

	public DomNode2 FindLastMatch()
	{
		ThrowIfDisposed();
		// The scan starts with the current node itself, so a cursor that already matches is
		// returned unchanged.
		DomNode2 node = _current;
		while (node != null && !Matches(node))
		{
			node = node.FindPreviousSibling();
		}
		if (node != null)
		{
			_current = node;
		}
		return node;
	}

	public DomNode2 FindFirstMatch()
	{
		ThrowIfDisposed();
		DomNode2 node = _current;
		while (node != null && !Matches(node))
		{
			node = node.FindNextSibling();
		}
		if (node != null)
		{
			_current = node;
		}
		return node;
	}

	public DomNode2 FindDescendantMatch()
	{
		ThrowIfDisposed();
		// Steps backward in document order, to the previous sibling's deepest last descendant or
		// else to the parent, and stops once the parent is the root.
		DomNode2 node = _current;
		while (node != null)
		{
			DomNode2 previous = node.FindPreviousSibling();
			if (previous != null)
			{
				node = previous;
				while (node.GetLastChild() != null)
				{
					node = node.GetLastChild();
				}
			}
			else
			{
				DomNode2 parent = node.GetParentNode();
				if (parent == null || ReferenceEquals(parent, _node))
				{
					node = null;
				}
				else
				{
					node = parent;
				}
			}
			if (node != null && Matches(node))
			{
				_current = node;
				return node;
			}
		}
		return null;
	}

	public DomNode2 Advance()
	{
		ThrowIfDisposed();
		DomNode2 node = _current;
		while (node != null)
		{
			// Forward pre-order step: the first child, else the next sibling, else the next
			// sibling of the nearest ancestor below the root; null once the subtree is exhausted.
			if (node.GetFirstChild() != null)
			{
				node = node.GetFirstChild();
			}
			else if (node.FindNextSibling() != null)
			{
				node = node.FindNextSibling();
			}
			else
			{
				while (true)
				{
					DomNode2 parent = node.GetParentNode();
					if (parent == null || ReferenceEquals(parent, _node))
					{
						return null;
					}
					if (parent.FindNextSibling() != null)
					{
						node = parent.FindNextSibling();
						break;
					}
					node = parent;
				}
			}
			if (Matches(node))
			{
				_current = node;
				return node;
			}
		}
		return null;
	}

	private void ThrowIfDisposed()
	{
		if (disposed)
		{
			DomException.Throw(ExceptionCode.INVALID_STATE_ERR);
		}
	}

	void IDisposable.Dispose()
	{
		// Root, Level, Filter and IncludeCDATA do not check this flag and still answer after
		// disposal.
		disposed = true;
		_current = null;
	}
}
