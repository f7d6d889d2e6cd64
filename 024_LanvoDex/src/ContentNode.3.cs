/*
 * Scans a byte array as a tree of nodes. From a start offset, a node steps forward one position at
 * a time and offers each step to its active children: the first child whose terminator matches
 * there scans its own span, and the parent resumes after it. The parent stops when one of its own
 * delimiters matches or the data runs out. Nodes that also implement ICounter count their steps
 * and can take a limit popped from the parent's stack, and a delimiter only ends their scan once
 * that count is reached. Assigning Children makes this node their Owner, so each finished child is
 * reported back through Accept.
 */
using System;




internal abstract class ContentNode : IOwner
{
	private ContentNode[] children;

	protected byte[][] Delimiters;

	protected byte[][] Terminators;

	protected int Offset;

	protected byte[] Data;

	private bool isActive;

	private bool isReady;

	private ContentNode parent;

	private bool isHidden;

	private bool isDirty;

	private IOwner owner;

	private IHandler handler;

	/// <summary>
	/// A new node has no children, is active and is not hidden, dirty or ready; Delimiters and
	/// Terminators stay unset until a subclass fills them.
	/// </summary>
	public ContentNode(ContentNode parent, byte[] data)
	{
		this.Data = data;
		this.children = new ContentNode[0];
		this.isActive = true;
		this.isDirty = false;
		this.isReady = false;
		this.isHidden = false;
		this.parent = parent;
	}

	public ContentNode Parent
	{
		get { return this.parent; }
	}

	public byte[][] TerminatorTable
	{
		get { return this.Terminators; }
	}

	public byte[][] DelimiterTable
	{
		get { return this.Delimiters; }
	}

	public ContentNode[] Children
	{
		get { return this.children; }
		// Old children lose their Owner before the new array is stored, so a node dropped from the
		// tree no longer reports to this parent.
		set
		{
			this.DetachChildren();
			this.children = value;
			this.AttachChildren();
		}
	}

	public bool IsActive
	{
		get { return this.isActive; }
		set { this.isActive = value; }
	}

	protected bool IsDirty
	{
		get { return this.isDirty; }
		set { this.isDirty = value; }
	}

	public bool IsHidden
	{
		get { return this.isHidden; }
		set { this.isHidden = value; }
	}

	protected bool IsReady
	{
		get { return this.isReady; }
		set { this.isReady = value; }
	}

	public IOwner Owner
	{
		get { return this.owner; }
		set { this.owner = value; }
	}

	public IHandler Handler
	{
		get { return this.handler; }
		set { this.handler = value; }
	}

	/// <summary>
	/// Reset runs both before and after the scan, so counters, the dirty flag and subclass state
	/// never carry over from one call to the next.
	/// </summary>
	public virtual void SeekToken(int offset, out int end)
	{
		this.Reset();
		this.OnStarting();
		this.Offset = offset;
		int position = offset;
		// A hidden node first checks for a delimiter right at the start offset and, if one is
		// there, skips scanning entirely.
		if (!this.IsHidden || this.ReadBytes(offset, out end) == null)
		{
			while (true)
			{
				this.Advance(position);
				ContentNode matched = null;
				ContentNode[] nodes = this.Children;
				for (int i = 0; i < nodes.Length; i++)
				{
					ContentNode child = nodes[i];
					byte[] token;
					int start;
					// Children are tried in array order and the first match wins; its scan starts
					// just past the matched terminator, and its end becomes the new position.
					if (child.IsActive && child.TryMatch(position, out token, out start))
					{
						matched = child;
						int next;
						matched.SeekToken(start, out next);
						position = next;
						break;
					}
				}
				// For a child that is not ready, its end is the last byte of its delimiter, so
				// this step moves past it: a 2-byte delimiter at 20 gives end 21 and then position
				// 22. A ready child ends at the delimiter's first byte, and that byte is left in
				// place.
				if (matched == null || !matched.IsReady)
				{
					position++;
				}
				// The loop also stops at the last valid index, Data.Length - 1, so the data is
				// never read past its end.
				if (this.ReadBytes(position, out end) != null || position >= this.Data.Length - 1)
				{
					break;
				}
			}
		}
		// If the data ran out with no delimiter found, the scan ends where the position stopped.
		if (end == -1 && position >= this.Data.Length - 1)
		{
			end = position;
		}
		this.OnFinished();
		this.Reset();
	}

	public virtual void Reset()
	{
		this.IsDirty = false;
		ICounter counter = this as ICounter;
		if (counter != null)
		{
			counter.Count = 0;
			// A limit of int.MinValue means any count already satisfies Count >= Limit until
			// OnStarting pops a real limit.
			counter.Limit = int.MinValue;
		}
	}

	protected virtual bool TryMatch(int offset, out byte[] match, out int end)
	{
		match = null;
		end = -1;
		byte[][] terminators = this.TerminatorTable;
		for (int i = 0; i < terminators.Length; i++)
		{
			byte[] candidate = terminators[i];
			if (ByteMatcher.Matches(this.Data, offset, candidate))
			{
				// For example, a 2-byte terminator found at 10 gives end 12, the first byte after
				// it.
				end = offset + candidate.Length;
				match = candidate;
				return true;
			}
		}
		return false;
	}

	protected virtual byte[] ReadBytes(int offset, out int end)
	{
		byte[][] delimiters = this.DelimiterTable;
		for (int i = 0; i < delimiters.Length; i++)
		{
			byte[] delimiter = delimiters[i];
			// A dirty node ends at the current offset and returns a non-null empty array, but only
			// when its delimiter table has at least one entry.
			if (this.IsDirty)
			{
				end = offset;
				return new byte[0];
			}
			if (!ByteMatcher.Matches(this.Data, offset, delimiter))
			{
				continue;
			}
			ICounter counter = this as ICounter;
			// The delimiter is ignored while the node has taken fewer steps than its limit.
			if (counter != null && counter.Count < counter.Limit)
			{
				continue;
			}
			if (this.IsReady)
			{
				end = offset;
			}
			else
			{
				end = offset + delimiter.Length - 1;
			}
			return delimiter;
		}
		end = -1;
		return null;
	}

	protected virtual void OnStarting()
	{
		ICounter counter = this as ICounter;
		if (counter != null)
		{
			IStackHolder holder = this.Parent as IStackHolder;
			if (holder != null && holder.GetStack().Count > 0)
			{
				// The value is popped whatever its type, but it is only used when it is a boxed
				// double, and then it is truncated to an int.
				object limit = holder.GetStack().Pop();
				if (limit is double)
				{
					counter.Limit = (int)(double)limit;
				}
			}
		}
		if (this.Handler != null)
		{
			this.Handler.Handle(this);
		}
	}

	protected virtual void OnFinished()
	{
		if (this.Owner != null)
		{
			this.Owner.Accept(this);
		}
	}

	protected virtual void Advance(int offset)
	{
		ICounter counter = this as ICounter;
		if (counter != null)
		{
			counter.Count = counter.Count + 1;
		}
	}

	private void AttachChildren()
	{
		ContentNode[] nodes = this.children;
		for (int i = 0; i < nodes.Length; i++)
		{
			ContentNode child = nodes[i];
			child.Owner = this;
		}
	}

	private void DetachChildren()
	{
		if (this.children != null && this.children.Length > 0)
		{
			ContentNode[] nodes = this.children;
			for (int i = 0; i < nodes.Length; i++)
			{
				ContentNode child = nodes[i];
				child.Owner = null;
			}
		}
	}

	/// <summary>
	/// By default a node ignores reports from its children.
	/// </summary>
	public virtual void Accept(object value)
	{
	}
}
