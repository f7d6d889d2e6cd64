/*
 * Adapts a NodeEnumerator2 walker to IEnumerator: MoveNext calls Advance and reports whether a
 * node was found, Current reads the walker's cursor, and Dispose disposes the walker.
 */
using System;
using System.Collections.Generic;
using LanvoDex;

internal class NodeEnumerator : IEnumerator<DomNode2>
{
	private NodeEnumerator2 _walker;

	private DomNode2 _current;

	public NodeEnumerator(NodeEnumerator2 walker)
	{
		int num = 10;
		if (walker == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		_walker = walker;
	}

	public void Dispose()
	{
		_walker.Dispose();
		_walker = null;
	}

	public bool MoveNext()
	{
		_current = _walker.Advance();
		return _current != null;
	}

	public void Reset()
	{
		// Goes through the validating CurrentNode setter, so this throws when the root fails the
		// walker's filter.
		_walker.CurrentNode = _walker.Root;
	}

	DomNode2 IEnumerator<DomNode2>.Current
	{
		get
		{
			return _walker.CurrentNode;
		}
	}

	object System.Collections.IEnumerator.Current
	{
		get
		{
			return ((IEnumerator<DomNode2>)this).Current;
		}
	}
}
