using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.General.Paper.Dom;

internal class NodeWalker : NodeSequence
{
	/// <summary>
	/// Root bounds every upward walk: the movement methods stop before climbing to root's parent,
	/// and NextNode and LocateMatch treat reaching root's level as the end.
	/// </summary>
	private Node3 root;

	/// <summary>
	/// Bitmask passed with each candidate node to NodeFilter.AcceptNode; the Index property returns
	/// it.
	/// </summary>
	private int whatToShow;

	/// <summary>
	/// Optional second filter; when null, only the whatToShow test decides.
	/// </summary>
	private Matcher predicate;

	private bool inclusive;

	/// <summary>
	/// Walker position; it starts at root, each successful move updates it, and a move that finds
	/// nothing leaves it unchanged.
	/// </summary>
	private Node3 current;

	/// <summary>
	/// Set by Dispose; Current and every move method check it through CheckDisposed.
	/// </summary>
	private bool disposed;

	public NodeWalker(Node3 root, int whatToShow, Matcher predicate, bool inclusive)
	{
		int num = 0;
		if (root == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		this.root = root;
		this.whatToShow = whatToShow;
		this.predicate = predicate;
		this.inclusive = inclusive;
		// Root itself is never tested against the filters here, so NextNode's first result is
		// root's first accepted descendant.
		current = root;
	}

	public Node3 Root
	{
		get { return root; }
	}

	public int Index
	{
		get { return whatToShow; }
	}

	public Matcher Predicate
	{
		get { return predicate; }
	}

	public bool IsInclusive
	{
		get { return inclusive; }
	}

	/// <summary>
	/// Both tests must pass: the whatToShow mask first, then the predicate, where any return value
	/// other than 1 rejects the node.
	/// </summary>
	private bool Accept(Node3 node)
	{
		if (!NodeFilter.AcceptNode(node, whatToShow))
		{
			return false;
		}
		if (predicate == null)
		{
			return true;
		}
		return predicate.AcceptNode(node) == 1;
	}

	public Node3 Current
	{
		get
		{
			CheckDisposed();
			return current;
		}
		set
		{
			CheckDisposed();
			// Null or any node the filters reject makes the setter throw NodeOutOfHierarchy,
			// leaving current unchanged.
			if (value == null || !Accept(value))
			{
				CodedException.Throw(ExceptionCode.NodeOutOfHierarchy);
			}
			current = value;
		}
	}

	public Node3 MovePrevious()
	{
		CheckDisposed();
		Node3 node = current;
		// Climbs ancestors and returns the nearest accepted one, but never root: with current C,
		// parent B and grandparent root, only B is tested before the loop stops and null is
		// returned.
		while (node != root && node.Parent != null && node.Parent != root)
		{
			node = node.Parent;
			if (Accept(node))
			{
				current = node;
				return node;
			}
		}
		return null;
	}

	public Node3 MoveToNextSibling()
	{
		CheckDisposed();
		// Scans current's children forward from the first; null when none is accepted.
		Node3 node = current.FirstChild;
		while (node != null && !Accept(node))
		{
			node = node.NextSibling;
		}
		if (node != null)
		{
			current = node;
		}
		return node;
	}

	public Node3 MoveToLastChild()
	{
		CheckDisposed();
		// Same scan as above, backward from the last child.
		Node3 node = current.LastChild;
		while (node != null && !Accept(node))
		{
			node = node.PreviousSibling;
		}
		if (node != null)
		{
			current = node;
		}
		return node;
	}

	public Node3 MoveToFollowing()
	{
		CheckDisposed();
		Node3 node = current;
		// Starts with current itself, so an accepted current is returned as is.
		while (node != null && !Accept(node))
		{
			node = node.PreviousSibling;
		}
		if (node != null)
		{
			current = node;
		}
		return node;
	}

	public Node3 MoveToNextMatch()
	{
		CheckDisposed();
		Node3 node = current;
		while (node != null && !Accept(node))
		{
			node = node.NextSibling;
		}
		if (node != null)
		{
			current = node;
		}
		return node;
	}

	public Node3 LocateMatch()
	{
		CheckDisposed();
		Node3 node = current;
		// Steps in reverse document order: the previous sibling's deepest last descendant, else
		// the parent; stops once the parent is root, so root is never returned.
		while (node != null)
		{
			if (node.PreviousSibling != null)
			{
				node = node.PreviousSibling;
				while (node.LastChild != null)
				{
					node = node.LastChild;
				}
			}
			else if (node.Parent == root || node.Parent == null)
			{
				node = null;
			}
			else
			{
				node = node.Parent;
			}
			if (node != null && Accept(node))
			{
				current = node;
				return node;
			}
		}
		return null;
	}

	public Node3 NextNode()
	{
		CheckDisposed();
		Node3 node = current;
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
				// Climbs while the ancestor has no next sibling: for leaf D, last child of C,
				// itself last child of B whose next sibling is E, this stops at C and the walk
				// continues at E.
				while (node.Parent != root && node.Parent != null && node.Parent.NextSibling == null)
				{
					node = node.Parent;
				}
				if (node.Parent == root || node.Parent == null)
				{
					return null;
				}
				node = node.Parent.NextSibling;
			}
			if (Accept(node))
			{
				current = node;
				return node;
			}
		}
		return null;
	}

	private void CheckDisposed()
	{
		if (disposed)
		{
			CodedException.Throw(ExceptionCode.ObjectHasBeenDisposed);
		}
	}

	void IDisposable.Dispose()
	{
		// Later calls then throw ObjectHasBeenDisposed.
		disposed = true;
		current = null;
	}
}
internal abstract class NodeCollection2 : IEnumerable<Node3>
{
	public abstract Node3 this[int index] { get; }

	public abstract int Length { get; }

	public abstract IEnumerator<Node3> GetEnumerator();

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	protected NodeCollection2()
	{
	}
}
/// <summary>
/// Adapts a NodeSequence to foreach by calling NextNode on each MoveNext; disposing the enumerator
/// disposes the sequence.
/// </summary>
internal class NodeEnumerator : IEnumerator<Node3>
{
	private NodeSequence sequence;

	private Node3 current;

	public NodeEnumerator(NodeSequence sequence)
	{
		int num = 9;
		if (sequence == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		this.sequence = sequence;
	}

	public void Dispose()
	{
		sequence.Dispose();
		sequence = null;
	}

	public bool MoveNext()
	{
		// Iteration ends at the first null from NextNode.
		current = sequence.NextNode();
		return current != null;
	}

	public void Reset()
	{
		// Putting Root back as the position restarts NextNode from the top.
		sequence.Current = sequence.Root;
	}

	Node3 IEnumerator<Node3>.Current
	{
		get
		{
			return sequence.Current;
		}
	}

	object IEnumerator.Current
	{
		get
		{
			return ((IEnumerator<Node3>)this).Current;
		}
	}
}
internal class CodedException : Exception
{
	/// <summary>
	/// The enum value is cast to a byte, so only its low eight bits are kept.
	/// </summary>
	private readonly byte code;

	public CodedException(ExceptionCode code)
	{
		this.code = (byte)code;
	}

	public CodedException(ExceptionCode code, string message)
		: base(message)
	{
		this.code = (byte)code;
	}

	public byte Code
	{
		get { return code; }
	}

	public static void Throw(ExceptionCode code)
	{
		throw new CodedException(code);
	}
}
internal class NameMatchFilter : CompositeSelector
{
	public NameMatchFilter(CssToken token)
		: base(token)
	{
	}

	internal override bool Matches(ContextScope scope)
	{
		int num = 11;
		// Only a node whose parent is the owner document itself can match, compared by reference;
		// its name is then compared ignoring case.
		if ((object)scope.GetScope().Parent == (object)scope.GetScope().OwnerDocument)
		{
			return scope.GetScope().NodeName.Equals(LanvoDex.Actions.PdfNamedAction.b("", num), StringComparison.OrdinalIgnoreCase);
		}
		return false;
	}
}
