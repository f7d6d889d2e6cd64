/*
 * Keeps a list of RangeNameLookup segments, each covering positions from count up to but not
 * including count plus ordinal, and finds the one that covers a position. SplitSegment carves a
 * requested range out of that list by copying the settings of the segment it splits. IndexedName
 * blocks are scanned with a cursor that only moves forward.
 */
using System.Collections;
using System;

internal class SegmentTable
{
	internal const double DefaultWidth
		= 64.8;

	internal const double DefaultHeight
		= 13.68;

	internal Worksheet2 Layout;

	private WorkbookContext2 context;

	internal ArrayList Segments;

	internal ArrayList Blocks;

	internal int BlockIndex;

	internal double Extent;

	internal SegmentTable(WorkbookContext2 context, Worksheet2 layout)
	{
		this.Layout = layout;
		this.context = context;
		this.Blocks = new ArrayList();
		this.BlockIndex = 0;
		this.Segments = new ArrayList();
	}

	internal void ApplyToSegments(int value)
	{
		int index = 0;
		while (index < this.Segments.Count)
		{
			RangeNameLookup segment = (RangeNameLookup)this.Segments[index];
			segment.Lookup(this.context, value);
			index++;
		}
	}

	internal int GetSegmentValue(int position)
	{
		int index = 0;
		while (index < this.Segments.Count)
		{
			RangeNameLookup segment = (RangeNameLookup)this.Segments[index];

			// The first segment whose half-open range holds the position wins; for count 10 and
			// ordinal 4, positions 10 to 13 match and 14 does not.
			if (position >= segment.count && position < segment.count + segment.ordinal)
			{
				return segment.matchIndex;
			}
			index++;
		}
		// 15 is the fallback when no segment covers the position, as in GetSegmentOffset.
		return 15;
	}

	internal int GetSegmentOffset(int position)
	{
		int index = 0;
		while (index < this.Segments.Count)
		{
			RangeNameLookup segment = (RangeNameLookup)this.Segments[index];
			if (position >= segment.count && position < segment.count + segment.ordinal)
			{
				return segment.position;
			}
			index++;
		}
		return 15;
	}

	internal RangeNameLookup FindSegment(int position)
	{
		int index = 0;
		while (index < this.Segments.Count)
		{
			RangeNameLookup segment = (RangeNameLookup)this.Segments[index];
			if (position >= segment.count && position < segment.count + segment.ordinal)
			{
				return segment;
			}
			index++;
		}
		return null;
	}

	internal RangeNameLookup SplitSegment(int start, int length)
	{
		int index = 0;
		while (index < this.Segments.Count)
		{
			RangeNameLookup segment = (RangeNameLookup)this.Segments[index];
			if (start >= segment.count && start < segment.count + segment.ordinal)
			{
				// A range that starts where the segment starts keeps that segment: count 10 and
				// ordinal 8 split by (10, 3) shrinks it to ordinal 3 and inserts a copied tail at
				// 13 with ordinal 5.
				if (segment.count == start)
				{
					if (segment.ordinal > length)
					{
						int segmentEnd = segment.count + segment.ordinal;
						segment.ordinal = length;
						RangeNameLookup tail = new RangeNameLookup();
						tail.CopyFrom(segment);
						tail.count = start + length;
						tail.ordinal = segmentEnd - tail.count;
						this.Segments.Insert(index + 1, tail);
					}
					return segment;
				}
				int oldEnd = segment.count + segment.ordinal;
				int newEnd = start + length;
				segment.ordinal = start - segment.count + 1;
				RangeNameLookup middle = new RangeNameLookup();
				middle.CopyFrom(segment);
				middle.count = start;
				this.Segments.Insert(index + 1, middle);
				if (oldEnd != newEnd)
				{
					// Swapping puts the smaller end first, so the leftover range is valid whether
					// the request stops short of or runs past the old end.
					if (oldEnd > newEnd)
					{
						int swap = oldEnd;
						oldEnd = newEnd;
						newEnd = swap;
					}
					RangeNameLookup rest = new RangeNameLookup();
					rest.CopyFrom(segment);
					rest.count = oldEnd;
					rest.ordinal = newEnd - oldEnd;
					this.Segments.Insert(index + 2, rest);
					return middle;
				}
				middle.ordinal = newEnd - middle.count;
				return middle;
			}
			index++;
		}
		// With no covering segment, a new one is appended at the end of the list rather than
		// placed by position.
		RangeNameLookup added = new RangeNameLookup();
		added.count = start;
		added.ordinal = length;
		this.Segments.Add(added);
		return added;
	}

	/// <summary>
	/// Because BlockIndex persists across calls, positions must come in non-decreasing order; a
	/// position before the current block returns null without advancing.
	/// </summary>
	internal IndexedName FindBlock(int position)
	{
		while (this.BlockIndex < this.Blocks.Count)
		{
			IndexedName block = (IndexedName)this.Blocks[this.BlockIndex];
			if (position < block.FirstIndex)
			{
				return null;
			}
			if (position < block.FirstIndex + block.LastIndex)
			{
				return block;
			}
			this.BlockIndex++;
		}
		return null;
	}
}
