/*
 * Splits a source sequence into runs of consecutive items that share the same nfs() key.
 * AdvanceToNextMatch queues the next run, DequeueNext hands out its items one at a time, and
 * Current returns the item dequeued last.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class FilterEnumerator
{
	private Queue pending = new Queue();
	private int currentKey;
	private IEnumerator source;
	private Item current;
	private static readonly int NoKey;

	internal FilterEnumerator(IEnumerator source) {
		this.source = source;
		ResetState();
	}

	internal void ResetState() {
		pending.Clear();
		source.Reset();
		currentKey = NoKey;
		current = null;
	}

	internal bool AdvanceToNextMatch() {
		current = null;
		pending.Clear();
		bool hasMore = true;
		// A set currentKey means the previous call already stepped onto this run's first item, so
		// no MoveNext is needed before queuing it; with keys 3,3,5, the first call queues two
		// items and leaves the key at 5, the second queues the 5 and returns true, and the third
		// returns false.
		if (currentKey == NoKey) {
			hasMore = source.MoveNext();
			if (hasMore) {
				currentKey = ((Item)source.Current).nfs();
			}
		}
		while (hasMore) {
			pending.Enqueue(source.Current);
			hasMore = source.MoveNext();
			if (!hasMore || currentKey != ((Item)source.Current).nfs()) {
				break;
			}
		}
		if (hasMore) {
			currentKey = ((Item)source.Current).nfs();
			return true;
		}
		currentKey = NoKey;
		return pending.Count != 0;
	}

	internal bool DequeueNext() {
		if (pending.Count == 0) {
			current = null;
			return false;
		}
		current = (Item)pending.Dequeue();
		return true;
	}

	internal Item Current() {
		if (Item.nfs(current, (Item)null)) {
			return current;
		}
		throw new InvalidOperationException("");
	}

	static FilterEnumerator() {
		NoKey = -1;
	}
}
