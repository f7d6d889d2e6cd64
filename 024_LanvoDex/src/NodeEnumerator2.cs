/*
 * Enumerates Node3 values, starting at Head.jmu() and following jmx links until one is null.
 * IsFirst delays the first step until the first MoveNext call, so Current throws until then and
 * again once the chain ends.
 */
using System;
using System.Collections;
using Enumerator = System.Collections.Generic.IEnumerator<Node3>;
using System.Collections.Generic;

internal sealed class NodeEnumerator2 : Enumerator
{
	internal Node3 Node;

	internal Node3 Head;

	internal bool IsFirst;

	/// <summary>
	/// After Node becomes null, later calls leave it null and keep returning false.
	/// </summary>
	internal bool MoveNextNode()
	{
		if (this.IsFirst) {
			this.Node = this.Head.jmu();
			this.IsFirst = false;
		} else if (this.Node != null) {
			this.Node = this.Node.jmx();
		}
		return this.Node != null;
	}

	bool IEnumerator.MoveNext()
	{
		return this.MoveNextNode();
	}

	void IEnumerator.Reset()
	{
		this.IsFirst = true;
		// Reset dereferences Head, which must still be non-null, so it cannot follow Dispose.
		this.Node = this.Head.jmu();
	}

	Node3 IEnumerator<Node3>.Current
	{
		get
		{
			if (this.IsFirst || this.Node == null) {
				throw new InvalidOperationException();
			}
			return this.Node;
		}
	}

	object IEnumerator.Current
	{
		get
		{
			return ((IEnumerator<Node3>)this).Current;
		}
	}

	public void Dispose()
	{
		Head = null;
		Node = null;
	}

	/// <summary>
	/// first must be non-null because jmu is called on it. The Node stored here is computed again
	/// by the first MoveNext.
	/// </summary>
	internal NodeEnumerator2(Node3 first)
	{
		this.Head = first;
		this.Node = first.jmu();
		this.IsFirst = true;
	}
}
