/*
 * Keeps a stack of byte-array views (array, offset, length), of which only the top one, Current,
 * is reachable. The indexer reads and writes Current.Data at Current.Offset plus the index,
 * bounded above by Current.Length. Append pushes a view, and RemoveLast pops by moving
 * currentIndex back without deleting the segment.
 */
using System;
using System.Collections;

internal class SegmentedByteArray
{
	private class Segment
	{
		public byte[] Data;

		public int Offset;

		public int Length;
	}

	private ArrayList segments = new ArrayList();

	/// <summary>
	/// Both indices start at -1, so Current, CurrentLength and the indexer fail until the first
	/// Append.
	/// </summary>
	private int currentIndex = -1;

	private int lastIndex = -1;

	public SegmentedByteArray()
	{
	}

	public SegmentedByteArray(byte[] data)
	{
		Append(data);
	}

	public SegmentedByteArray(byte[] data, int offset, int length)
	{
		Append(data, offset, length);
	}

	public void Append(byte[] data)
	{
		Append(data, 0, data.Length);
	}

	public void Append(byte[] data, int offset, int length)
	{
		// currentIndex < lastIndex means an earlier RemoveLast left a Segment above the current
		// one; that object is reused and overwritten instead of allocating.
		if (currentIndex < lastIndex)
		{
			currentIndex++;
		}
		else
		{
			currentIndex++;
			lastIndex++;
			segments.Add(new Segment());
		}
		// The caller's array is stored by reference, so writes through the indexer change the
		// caller's data.
		Current.Data = data;
		Current.Offset = offset;
		Current.Length = length;
	}

	public void RemoveLast()
	{
		// The first segment is never popped; at index 0 RemoveLast does nothing.
		if (currentIndex > 0)
		{
			currentIndex--;
		}
	}

	private Segment Current
	{
		get
		{
			return (Segment)segments[currentIndex];
		}
	}

	public long CurrentLength
	{
		get
		{
			Segment segment = (Segment)segments[currentIndex];
			return segment.Length;
		}
	}

	public byte this[int index]
	{
		get
		{
			if (index >= Current.Length)
			{
				throw new IndexOutOfRangeException();
			}
			return Current.Data[Current.Offset + index];
		}
		set
		{
			if (index >= Current.Length)
			{
				throw new IndexOutOfRangeException();
			}
			Current.Data[Current.Offset + index] = value;
		}
	}
}
