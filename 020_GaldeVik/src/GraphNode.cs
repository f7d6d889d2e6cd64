/*
 * Models an undirected graph node identified by an integer value. Connect and Disconnect update
 * both nodes' neighbor lists, so links stay symmetric, and equality, hashing and ordering are
 * based on that value.
 */
using System;
using System.Collections;

internal abstract class GraphNode : IComparable
{
	protected int nodeValue;

	protected ArrayList neighbors = new ArrayList();

	/// <summary>
	/// Copies only the value, so the new node starts with no neighbors.
	/// </summary>
	public GraphNode(GraphNode other)
	{
		nodeValue = other.nodeValue;
	}

	public GraphNode(int value)
	{
		nodeValue = value;
	}

	/// <summary>
	/// Matches by Value, not by reference or type, so a different object with the same value counts
	/// as present.
	/// </summary>
	protected int IndexOfNeighbor(GraphNode node)
	{
		for (int i = 0; i < neighbors.Count; i++)
		{
			if (node.Value == ((GraphNode)neighbors[i]).Value)
			{
				return i;
			}
		}
		return -1;
	}

	public void Connect(GraphNode node)
	{
		// Skips linking a node to itself or to any node with the same value.
		if (AreEqual(node, this))
		{
			return;
		}
		if (IndexOfNeighbor(node) <= -1)
		{
			neighbors.Add(node);
		}
		if (node.IndexOfNeighbor(this) <= -1)
		{
			node.neighbors.Add(this);
		}
	}

	public void Disconnect(GraphNode node)
	{
		// ArrayList.Remove relies on Equals, so it removes the first neighbor of the same type and
		// value.
		neighbors.Remove(node);
		node.neighbors.Remove(this);
	}

	public void DisconnectAll()
	{
		ArrayList oldNeighbors = neighbors;
		// Swapping in a fresh list first stops node.Disconnect(this), which removes from this
		// node's list, from altering the list being enumerated.
		neighbors = new ArrayList();
		foreach (GraphNode node in oldNeighbors)
		{
			node.Disconnect(this);
		}
	}

	public bool IsConnectedTo(GraphNode node)
	{
		return 0 <= IndexOfNeighbor(node);
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}
		if (GetType() != obj.GetType())
		{
			return false;
		}
		GraphNode other = (GraphNode)obj;
		return nodeValue == other.nodeValue;
	}

	public override int GetHashCode()
	{
		return nodeValue;
	}

	/// <summary>
	/// Throws InvalidCastException when obj is not a GraphNode; equal values return 0.
	/// </summary>
	public int CompareTo(object obj)
	{
		if (Value < ((GraphNode)obj).Value)
		{
			return -1;
		}
		if (Value <= ((GraphNode)obj).Value)
		{
			return 0;
		}
		return 1;
	}

	/// <summary>
	/// Unlike Equals, ignores the runtime type. Two nulls are equal; a single null is not.
	/// </summary>
	public static bool AreEqual(GraphNode left, GraphNode right)
	{
		if (object.ReferenceEquals(left, right))
		{
			return true;
		}
		if (left == null)
		{
			return false;
		}
		if (right == null)
		{
			return false;
		}
		return left.nodeValue == right.nodeValue;
	}

	public static bool AreNotEqual(GraphNode left, GraphNode right)
	{
		return !AreEqual(left, right);
	}

	public int Value
	{
		get
		{
			return nodeValue;
		}
		set
		{
			nodeValue = value;
		}
	}

	/// <summary>
	/// Returns the live list, so callers who edit it bypass the symmetric linking.
	/// </summary>
	public ArrayList Neighbors
	{
		get
		{
			return neighbors;
		}
	}
}
