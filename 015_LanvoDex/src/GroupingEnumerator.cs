/*
 * Splits a source sequence into runs of adjacent items that share the same int key from oq.ᜀ().
 * MoveNextGroup queues the next run, then MoveNext and Current hand out its items one by one.
 * currentKey carries the lookahead from one run to the next.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal class GroupingEnumerator
{
	private static readonly int NoKey = -1;

	/// <summary>
	/// This is the key of an item already fetched from source but not yet queued. NoKey means
	/// nothing is pending.
	/// </summary>
	private int currentKey;

	private IEnumerator source;

	private readonly Queue group = new Queue();

	private oq currentItem;

	internal GroupingEnumerator(IEnumerator source)
	{
		this.source = source;
		Reset();
	}

	internal void Reset()
	{
		group.Clear();
		source.Reset();
		currentKey = NoKey;
		currentItem = null;
	}

	internal bool MoveNextGroup()
	{
		currentItem = null;
		group.Clear();
		bool hasItem = true;
		if (currentKey == NoKey)
		{
			hasItem = source.MoveNext();
			if (hasItem)
			{
				currentKey = ((oq)source.Current).ᜀ();
			}
		}
		while (hasItem)
		{
			group.Enqueue(source.Current);
			hasItem = source.MoveNext();
			if (!hasItem || currentKey != ((oq)source.Current).ᜀ())
			{
				break;
			}
		}
		// Stopping with hasItem true means source.Current already starts the next run, so its key
		// is kept. For example, keys 3,3,5 queue [3,3] and leave 5 pending.
		if (hasItem)
		{
			currentKey = ((oq)source.Current).ᜀ();
			return true;
		}
		currentKey = NoKey;
		return group.Count != 0;
	}

	internal bool MoveNext()
	{
		if (group.Count == 0)
		{
			currentItem = null;
			return false;
		}
		currentItem = (oq)group.Dequeue();
		return true;
	}

	internal oq Current
	{
		get
		{
			if (!(currentItem != null))
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 2));
			}
			return currentItem;
		}
	}
}
