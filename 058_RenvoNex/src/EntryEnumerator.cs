using System;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Walks a slot's values. First it walks the explicit entries array from last to first. Then it
/// walks the flagged slots 16 down to 1. Because this is a struct, GetEnumerator returns a boxed
/// copy, so advancing that copy leaves this instance unchanged.
/// </summary>
internal struct EntryEnumerator : IEnumerator<ValueEntry>, IDisposable, IEnumerable<ValueEntry>, IEnumerator
{
	internal SlotFlags source;

	internal ValueEntry[] entries;

	internal int index;

	internal ValueEntry current;

	internal EntryEnumerator(NodeTable table, SlotFlags flags, ValueEntry[] values)
	{
		source = flags;
		entries = values;
		// The index runs from 17 + entries.Length down to 1. Values above 17 address the array and
		// values 1..16 address flag slots. For example, with 3 entries it starts at 20 and yields
		// entries[2], [1], [0], then the slots.
		index = 17 + ((entries != null) ? entries.Length : 0);
		current = ValueEntry.Empty;
	}

	internal EntryEnumerator(TreeCursor cursor)
	{
		source = cursor.Flags();
		// The entries array may be null, and in that case only the flag slots are enumerated.
		entries = cursor.Store.Nodes[cursor.Index()].Values;
		index = 17 + ((entries != null) ? entries.Length : 0);
		current = ValueEntry.Empty;
	}

	public IEnumerator<ValueEntry> GetEnumerator()
	{
		return this;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this;
	}

	ValueEntry IEnumerator<ValueEntry>.Current
	{
		get
		{
			return current;
		}
	}

	object IEnumerator.Current
	{
		get
		{
			return current;
		}
	}

	// The current entry, as HtmlWriter reads it between MoveNext calls.
	internal ValueEntry GetCurrent()
	{
		return current;
	}

	public bool MoveNext()
	{
		if (index > 17)
		{
			index--;
			// The index has already been decremented here, so index - 17 falls in 0..Length-1.
			current = entries[index - 17];
			return true;
		}
		// Slot 0 is never visited. This matches ValueEntry, where key 0 marks an empty entry.
		while (index > 1)
		{
			index--;
			if (source.IsBitTwoSet((ushort)index))
			{
				// This mutates the current field in place. A caller that holds an earlier Current
				// keeps its own copy.
				current.Set((ushort)index, new Operand(source.IsBitOneSet((ushort)index)));
				return true;
			}
		}
		current = ValueEntry.Empty;
		return false;
	}

	public void Reset()
	{
		index = 17 + ((entries != null) ? entries.Length : 0);
		current = ValueEntry.Empty;
	}

	public void Dispose()
	{
		entries = null;
	}
}
