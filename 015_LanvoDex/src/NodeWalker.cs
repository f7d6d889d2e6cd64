/*
 * Moves a cursor among the siblings of a start node and stops only on nodes that pass the layer
 * check and the optional ElementState rule. FindFirst searches forward and FindLast backward; each
 * starts at the start node when no cursor is set, otherwise at the cursor's neighbour. Reset and
 * Dispose clear the cursor and set the disposed flag, after which both Find methods throw
 * INVALID_STATE_ERR.
 */
using System;
using LanvoDex;
using LanvoDex.General.Paper.Dom;

internal class NodeWalker : IElementCursor
{
	private DomNode2 _node;

	private int _layer;

	private ElementState _rule;

	private bool _includeCDATA;

	private DomNode2 _current;

	private bool disposed;

	public NodeWalker(DomNode2 node, int layer, ElementState rule, bool includeCDATA)
	{
		int num = 4;
		if (node == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		_node = node;
		_layer = layer;
		_rule = rule;
		_includeCDATA = includeCDATA;
	}

	public DomNode2 Current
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

	public ElementState State
	{
		get
		{
			return _rule;
		}
	}

	public bool IsOpen
	{
		get
		{
			return _includeCDATA;
		}
	}

	public DomNode2 FindFirst()
	{
		ThrowIfDisposed();
		// The first call can return the start node itself; later calls begin past the cursor, so
		// repeated calls step through successive matches.
		DomNode2 node = _current != null ? _current.FindNextSibling() : _node;
		while (node != null)
		{
			if (NodeFilterFlags.ShouldShow(node, _layer) && (_rule == null || _rule.AcceptNode(node) == 1))
			{
				_current = node;
				return node;
			}
			node = node.FindNextSibling();
		}
		return null;
	}

	public DomNode2 FindLast()
	{
		ThrowIfDisposed();
		DomNode2 node = _current != null ? _current.FindPreviousSibling() : _node;
		while (node != null)
		{
			if (NodeFilterFlags.ShouldShow(node, _layer) && (_rule == null || _rule.AcceptNode(node) == 1))
			{
				_current = node;
				return node;
			}
			node = node.FindPreviousSibling();
		}
		return null;
	}

	public void Reset()
	{
		disposed = true;
		_current = null;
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
		Reset();
	}
}
