/*
 * A list of Edge whose extra accessors and hiding indexer all reach the same List slot, so
 * out-of-range indices throw as List does; ToEdgeArray returns a copy.
 */
#region Using

using System.Collections.Generic;

#endregion

internal class EdgeList : List<Edge>
{
    internal void SetItem(int index, Edge edge) { this[index] = edge; }
    internal Edge ᜀ(int index) { return this[index]; }

    internal Edge GetEdge(int index) { return this[index]; }
    internal Edge GetItem(int index) { return this[index]; }

	internal EdgeList() { }

	internal EdgeList(int A_0) : base(A_0) { }

	internal Edge[] ToEdgeArray()
	{
		return this.ToArray();
	}

	internal new Edge this[int A_0]
	{
		get
		{
			return base[A_0];
		}
		set
		{
			base[A_0] = value;
		}
	}
}
