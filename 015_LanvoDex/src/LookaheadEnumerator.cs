/*
 * Splits the items of a resettable enumerator into runs of consecutive items sharing the same
 * hly() key. AdvanceBuffered loads one run into a queue, and DequeueNext then moves its items into
 * Current one at a time. The key of the next run is kept across calls because the enumerator has
 * already stepped onto that run's first item.
 */
using LanvoDex.Actions;
using System;
using System.Collections;

internal class LookaheadEnumerator
{
	/// <summary>
	/// Key of the item the enumerator is standing on, or NoKey when nothing has been read yet or
	/// the input has ended.
	/// </summary>
	private int key;

	private IEnumerator enumerator;

	private System.Collections.Queue buffer = new System.Collections.Queue();

	private LayoutItem current;

	private static readonly int NoKey;

	internal LookaheadEnumerator(IEnumerator source)
	{
		enumerator = source;
		ResetState();
	}

	internal void ResetState()
	{
		this.buffer.Clear();
		this.enumerator.Reset();
		this.key = LookaheadEnumerator.NoKey;
		this.current = null;
	}

	internal bool AdvanceBuffered()
	{
		current = null;
		buffer.Clear();
		bool hasMore = true;
		// Only here does the enumerator take its first step; otherwise it already stands on the
		// first item of the new run.
		if (key == NoKey)
		{
			hasMore = enumerator.MoveNext();
			if (hasMore)
			{
				key = ((LayoutItem)enumerator.Current).hly();
			}
		}
		while (hasMore)
		{
			buffer.Enqueue(enumerator.Current);
			hasMore = enumerator.MoveNext();
			if (!hasMore || key != ((LayoutItem)enumerator.Current).hly())
			{
				break;
			}
		}
		// The loop stopped on an item with a different key, so that key is saved for the next
		// call's run.
		if (hasMore)
		{
			key = ((LayoutItem)enumerator.Current).hly();
			return true;
		}
		key = NoKey;
		// At end of input this is true only if the final run produced any items.
		return buffer.Count != 0;
	}

	internal bool DequeueNext()
	{
		if (buffer.Count == 0)
		{
			current = null;
			return false;
		}
		current = (LayoutItem)this.buffer.Dequeue();
		return true;
	}

	internal LayoutItem Current
	{
		get
		{
			// Throws before the first DequeueNext and after DequeueNext has returned false.
			if (this.current != null)
			{
				return this.current;
			}
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 19));
		}
	}

	static LookaheadEnumerator()
	{
		LookaheadEnumerator.NoKey = -1;
	}
}
