/*
 * Merges line segments that sit on nearly the same row or column, and also keeps the list itself.
 * Arrange and Relax both begin by sorting, through the SortEdgesBy methods, because their merge
 * tests only compare neighbours in the sorted order. Arrange groups near-aligned runs, and
 * MergeGroup joins members whose gap is small against widths taken from a crossing list. Relax
 * repeats a neighbour merge until a full pass merges nothing. Insertion skips duplicates, records
 * the smallest and largest hht values, and passes each new segment to the graph when one was
 * supplied.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class SegmentList : LayoutBase
{
	internal SegmentList()
	{
		// These start at the short extremes, so the first insert sets both; for example, hht 5
		// gives acsd 5 and acsc 5.
		acsc = -32768;
		acsd = short.MaxValue;
		acse = new ArrayList();
	}

	internal SegmentList(Graph graph)
	{
		acsc = -32768;
		acsd = short.MaxValue;
		acse = new ArrayList();
		// Only this constructor sets acsa, so only lists built with a graph forward inserted
		// segments to it.
		acsb = graph;
		acsa = true;
	}

	internal Segment this[int index]
	{
		get
		{
			return (Segment)this.acse[index];
		}
		set
		{
			// A negative index passes this check, so the ArrayList assignment below raises its own
			// exception instead.
			if (index < this.GetSize())
			{
				this.acse[index] = value;
			}
			else
			{
				throw new ArgumentException(PdfNamedAction.b("", 14));
			}
		}
	}

	internal void Arrange(bool horizontal, SegmentList other)
	{
		this.SortForDirection(horizontal, other);
		ArrayList group = new ArrayList();
		ArrayList removed = new ArrayList();
		int index = 1;
		while (index < this.GetSize())
		{
			group.Clear();
			// Extends the run while consecutive entries differ by under 3 in wyp Y (horizontal) or
			// X. An entry with no aligned neighbour leaves the group empty, so MergeGroup does
			// nothing for it.
			while (true)
			{
				Segment previous = this[index - 1];
				Segment current = this[index];
				bool aligned;
				if (horizontal)
					aligned = Math.Abs(previous.wyp().Y - current.wyp().Y) < 3f;
				else
					aligned = Math.Abs(previous.wyp().X - current.wyp().X) < 3f;
				if (!aligned)
					break;
				if (!group.Contains(index - 1))
					group.Add(index - 1);
				if (!group.Contains(index))
					group.Add(index);
				++index;
				if (index == this.GetSize())
					break;
			}
			this.MergeGroup(horizontal, this, other, group, removed);
			++index;
		}
		removed.Sort(Utility.hix());
		for (int i = 0; i < removed.Count; ++i)
		{
			this.acse.RemoveAt((int)removed[i]);
		}
	}

	private void MergeGroup(bool horizontal, SegmentList segments, SegmentList other, ArrayList group, ArrayList removed)
	{
		// Sorting the members by key lets each one be compared with its neighbour along the line.
		float[] keys = new float[group.Count];
		if (horizontal)
		{
			for (int i = 0; i < group.Count; ++i)
				keys[i] = segments[(int)group[i]].wyv().X;
		}
		else
		{
			for (int i = 0; i < group.Count; ++i)
				keys[i] = segments[(int)group[i]].wyu().Y;
		}
		int[] order = Utility.hix(keys);
		for (int i = 1; i < group.Count; ++i)
		{
			Segment previous = segments[(int)group[order[i - 1]]];
			Segment current = segments[(int)group[order[i]]];
			float distance;
			if (horizontal)
				distance = Math.Min(Math.Abs(previous.wyp().X - current.wyp().X), Math.Abs(previous.wyr().X - current.wyp().X));
			else
				distance = Math.Min(Math.Abs(previous.wyp().Y - current.wyp().Y), Math.Abs(previous.wyr().Y - current.wyp().Y));
			// The segments merge when Utility.hix accepts their wyq values and their distance is
			// under twice the gap width. The combined segment replaces the later slot, so the next
			// comparison reads it and a chain of merges builds up.
			bool merge = Utility.hix(previous.wyq(), current.wyq()) && distance < 2f * this.GetGapWidth(horizontal, previous, current, other);
			if (merge)
			{
				segments[(int)group[order[i]]] = Segment.__n5feceb66ffc86f38d952786c(current, previous);
				removed.Add((int)group[order[i - 1]]);
			}
		}
	}

	private void SortForDirection(bool horizontal, SegmentList other)
	{
		if (horizontal)
		{
			this.SortEdgesByX();
			other.SortEdgesByY();
		}
		else
		{
			this.SortEdgesByY();
			other.SortEdgesByX();
		}
	}

	private float GetGapWidth(bool horizontal, Segment first, Segment second, SegmentList crossing)
	{
		float width = 0f;
		if (horizontal)
		{
			for (int index = 0; index < crossing.GetSize(); ++index)
			{
				Segment segment = crossing[index];
				// Takes the wyk of the first crossing segment whose wyp lies between the two
				// segments, with the range widened by that segment's own wyk. If none matches,
				// only the two segments' wyk values are returned.
				if (segment.wyp().X <= second.wyv().X + segment.wyk() && segment.wyp().X >= first.wyw().X - segment.wyk())
				{
					width = segment.wyk();
					break;
				}
			}
		}
		else
		{
			for (int index = 0; index < crossing.GetSize(); ++index)
			{
				Segment segment = crossing[index];
				if (segment.wyp().Y <= first.wyo().Y + segment.wyk() && segment.wyp().Y >= second.wyu().Y - segment.wyk())
				{
					width = segment.wyk();
					break;
				}
			}
		}
		return width + first.wyk() + second.wyk();
	}

	internal void Relax(bool horizontal)
	{
		bool merged;
		do
		{
			if (horizontal)
				this.SortEdgesByX();
			else
				this.SortEdgesByY();
			ArrayList removed = new ArrayList();
			merged = false;
			// The loop runs downward, so the removed indices are in descending order. Removing
			// them in that order keeps the lower indices valid.
			for (int index = this.GetSize() - 1; index >= 1; --index)
			{
				bool found = false;
				Segment current = this[index];
				Segment previous = this[index - 1];
				Segment joined = null;
				float offset = 0f;
				if (Overlaps(horizontal, current, previous, current.wyk() + previous.wyk()))
				{
					if (horizontal)
					{
						// For example, Y values 10 and 8 with wyk 3 and 3 differ by 2, which is
						// within 3. The joined segment lies at y 9 and spans both X ranges.
						if (Utility.hix(current.wyq(), previous.wyq()) && current.wyp().Y - previous.wyp().Y <= (current.wyk() + previous.wyk()) / 2f)
						{
							found = true;
							offset = current.wyp().Y - previous.wyp().Y;
							float y = previous.wyp().Y + offset / 2f;
							joined = new Segment(new PointF(Math.Min(current.wyv().X, previous.wyv().X), y), new PointF(Math.Max(current.wyw().X, previous.wyw().X), y));
						}
					}
					else
					{
						if (Utility.hix(current.wyq(), previous.wyq()) && current.wyp().X - previous.wyp().X <= (current.wyk() + previous.wyk()) / 2f)
						{
							found = true;
							offset = (current.wyp().X - previous.wyp().X) / 2f;
							float x = previous.wyp().X + offset;
							joined = new Segment(new PointF(x, Math.Min(current.wyu().Y, previous.wyu().Y)), new PointF(x, Math.Max(current.wyo().Y, previous.wyo().Y)));
						}
					}
				}
				if (found)
				{
					removed.Add(index);
					// The joined segment receives the mean wyk plus the offset, the smaller hht,
					// and the current segment's wyq.
					joined.__n5feceb66ffc86f38d952786c((current.wyk() + previous.wyk()) / 2f + offset);
					joined.hhu(Math.Min(current.hht(), previous.hht()));
					joined.__n5feceb66ffc86f38d952786c(current.wyq());
					this[index - 1] = joined;
					merged = true;
				}
			}
			for (int i = 0; i < removed.Count; ++i)
			{
				this.acse.RemoveAt((int)removed[i]);
			}
		}
		while (merged);
	}

	private static bool Overlaps(bool horizontal, Segment first, Segment second, float tolerance)
	{
		float low, high, start, end;
		if (horizontal)
		{
			low = first.wyv().X - tolerance;
			high = first.wyw().X + tolerance;
			start = second.wyv().X;
			end = second.wyw().X;
		}
		else
		{
			low = first.wyu().Y - tolerance;
			high = first.wyo().Y + tolerance;
			start = second.wyu().Y;
			end = second.wyo().Y;
		}
		// Returns true only when an endpoint of second falls inside first's range widened by
		// tolerance. For example, 10..20 with tolerance 2 accepts 21..40. A second segment that
		// extends past both ends, such as 0..50, returns false.
		if (start >= low && start <= high)
			return true;
		return end >= low && end <= high;
	}

	internal override void DrawLabels(Graphics graphics, PointF offset)
	{
		for (int index = 0; index < this.GetSize(); ++index)
		{
			this[index].__n5feceb66ffc86f38d952786c(graphics, offset);
			// Each index is drawn at the segment's wyv X and wyu Y, shifted by the offset.
			graphics.DrawString(index.ToString(), new Font(PdfNamedAction.b("", 1), 3f), new SolidBrush(Color.Black), this[index].wyv().X - offset.X, this[index].wyu().Y - offset.Y);
		}
	}

	internal void SortEdgesByY()
	{
		for (int index = 0; index < this.GetSize(); ++index)
		{
			PointF start = this[index].wyp();
			PointF end = this[index].wyr();
			// Calls wyn on any segment whose wyp is after its wyr in X, or at the same X and
			// lower, so every entry has one orientation before the comparer sorts the list.
			if (start.X > end.X)
				this[index].wyn();
			else if (start.X == end.X && start.Y > end.Y)
				this[index].wyn();
		}
		this.acse.Sort(Segment.wyl());
	}

	internal void SortEdgesByX()
	{
		for (int index = 0; index < this.GetSize(); ++index)
		{
			PointF start = this[index].wyp();
			PointF end = this[index].wyr();
			if (start.Y > end.Y)
				this[index].wyn();
			else if (start.Y == end.Y && start.X > end.X)
				this[index].wyn();
		}
		this.acse.Sort(Segment.__n5feceb66ffc86f38d952786c());
	}

	internal void InsertSegment(Segment segment)
	{
		// A duplicate, as judged by Segment.wyk, is ignored and leaves the hht bounds unchanged.
		if (this.ContainsSegment(segment))
			return;
		acse.Add(segment);
		acsd = Math.Min(acsd, segment.hht());
		acsc = Math.Max(acsc, segment.hht());
		if (acsa)
			acsb.__n5feceb66ffc86f38d952786c(segment);
	}

	internal bool ContainsSegment(Segment segment)
	{
		for (int index = 0; index < this.GetSize(); ++index)
		{
			if (Segment.wyk(this[index], segment))
				return true;
		}
		return false;
	}

	internal bool RemoveSegment(Segment segment)
	{
		// Scanning from the end removes only the last matching entry.
		for (int index = this.GetSize() - 1; index >= 0; --index)
		{
			if (Segment.wyk(this[index], segment))
			{
				this.acse.RemoveAt(index);
				return true;
			}
		}
		return false;
	}

	internal bool ContainsAny(SegmentList segments)
	{
		bool flag = false;
		// Removes every entry of segments that is found here, and returns true if at least one was
		// removed.
		for (int index = 0; index < segments.GetSize(); ++index)
			flag |= this.RemoveSegment(segments[index]);
		return flag;
	}

	internal int GetSize()
	{
		return this.acse.Count;
	}
}
