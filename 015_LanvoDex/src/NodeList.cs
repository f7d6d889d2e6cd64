/*
 * Abstract indexed and counted node collection; the non-generic GetEnumerator forwards to the
 * abstract generic one.
 */
using System.Collections.Generic;
using LanvoDex;

internal abstract class NodeList : IEnumerable<DomNode2>
{
	public abstract DomNode2 this[int index] { get; }

	public abstract int Count { get; }

	public abstract IEnumerator<DomNode2> GetEnumerator();

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
