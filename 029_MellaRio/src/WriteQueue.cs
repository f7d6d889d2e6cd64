/*
 * Keeps a duplicate-free, insertion-ordered list of cells, keyed by a packed ulong built from
 * jxq(), row and column. Enqueue resets each new cell to mode 0, and Dequeue reads forward from
 * position without removing anything. ExpandReferences grows the list into the closure of seen
 * items, their children and their Cells.
 */
using System;
using System.Collections;

internal partial class WriteQueue
{
	private int position = 0;
	private Hashtable keys = new Hashtable(8);
	internal Hashtable SeenItems = new Hashtable(8);
	private ArrayList items = new ArrayList(8);

	public WriteQueue()
	{
	}

	public void Reset()
	{
		keys.Clear();
		items.Clear();
		position = 0;
	}

	public void FlushQueue()
	{
		if (items.Count > 0)
		{
			foreach (Cell cell in items)
			{
				cell.ClearChildren();
			}
		}
		keys.Clear();
		items.Clear();
		position = 0;
	}

	public bool Contains(Cell cell)
	{
		// The key is (jxq << 34) + (row << 14) + column. For example, jxq 1, row 2 and column 3
		// give 17179869184 + 32768 + 3 = 17179901955. Keys stay distinct only while the column is
		// below 16384 and the row is below 2^20.
		return keys.Contains(((ulong)cell.Context().aect().jxq() << 34) + ((ulong)cell.Row() << 14) + (ulong)cell.Column());
	}

	public void Enqueue(Cell cell)
	{
		ulong key = ((ulong)cell.Context().aect().jxq() << 34) + ((ulong)cell.Row() << 14) + (ulong)cell.Column();
		if (keys.Contains(key))
		{
			return;
		}
		keys[key] = 0;
		items.Add(cell);
		cell.SetMode(0);
	}

	public void MarkSeen(Cell cell)
	{
		SeenItems[cell] = 0;
	}

	public Cell Dequeue()
	{
		if (keys.Count == 0)
		{
			return null;
		}
		if (position == items.Count)
		{
			return null;
		}
		Cell cell = (Cell)items[position];
		position++;
		return cell;
	}

	public int Count
	{
		get
		{
			return keys.Count;
		}
	}

	public int Remaining
	{
		get
		{
			return keys.Count - position;
		}
	}

	public void ExpandReferences()
	{
		if (SeenItems.Count > 0)
		{
			IEnumerator seen = SeenItems.Keys.GetEnumerator();
			while (seen.MoveNext())
			{
				Cell cell = (Cell)seen.Current;
				cell.SetMode(0);
				Enqueue(cell);
			}
		}
		// The loop bound keys.Count is re-read on each pass, so cells enqueued during the loop are
		// expanded too, giving a breadth-first closure.
		for (int i = 0; i < keys.Count; i++)
		{
			Cell cell = (Cell)items[i];
			IEnumerator children = cell.EnumerateChildren();
			if (children != null)
			{
				while (children.MoveNext())
				{
					Enqueue((Cell)children.Current);
				}
			}
			ArrayList cells = cell.Cells;
			if (cells.Count > 0)
			{
				foreach (Cell child in cells)
				{
					Enqueue(child);
				}
			}
		}
	}
}
