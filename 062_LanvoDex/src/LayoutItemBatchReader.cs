/*
 * Splits a stream of LayoutItem objects into runs of consecutive items that share a GetCode value.
 * MoveNext queues the next run and leaves the first item of the following run in the source as
 * lookahead, remembering its code. Advance dequeues the run's items one at a time, and Current
 * returns the last one dequeued.
 */
using System;
using System.Collections;

internal class LayoutItemBatchReader
{
	private int currentCode;
	private IEnumerator source;
	private LayoutItem current;
	/// <summary>
	/// A value of -1 means no lookahead item is held, so the next MoveNext must fetch one from the
	/// source first.
	/// </summary>
	private static readonly int NoCode;
	private Queue pending = new Queue();

	internal LayoutItemBatchReader(IEnumerator source)
	{
		this.source = source;
		this.Reset();
	}

	internal void Reset()
	{
		this.pending.Clear();
		this.source.Reset();
		this.currentCode = NoCode;
		this.current = null;
	}

	/// <summary>
	/// For codes 3, 3, 5, the first call queues both 3s and returns true with the 5 held as
	/// lookahead. The second call queues the 5 and returns true because the queue is not empty. The
	/// third call returns false.
	/// </summary>
	internal bool MoveNext()
	{
		this.current = null;
		this.pending.Clear();
		bool hasItem = true;
		if (this.currentCode == NoCode)
		{
			hasItem = this.source.MoveNext();
			if (hasItem)
			{
				this.currentCode = ((LayoutItem)this.source.Current).GetCode();
			}
		}
		while (hasItem)
		{
			this.pending.Enqueue(this.source.Current);
			hasItem = this.source.MoveNext();
			if (!hasItem || this.currentCode != ((LayoutItem)this.source.Current).GetCode())
			{
				break;
			}
		}
		if (hasItem)
		{
			this.currentCode = ((LayoutItem)this.source.Current).GetCode();
			return true;
		}
		this.currentCode = NoCode;
		return this.pending.Count != 0;
	}

	internal bool Advance()
	{
		if (this.pending.Count != 0)
		{
			this.current = (LayoutItem)this.pending.Dequeue();
			return true;
		}
		this.current = null;
		return false;
	}

	internal LayoutItem Current()
	{
		if (this.current != null)
		{
			return this.current;
		}
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
	}

	static LayoutItemBatchReader()
	{
		NoCode = -1;
	}
}
