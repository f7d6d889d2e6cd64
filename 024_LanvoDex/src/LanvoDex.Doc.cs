/*
 * Collects segments, sorts them along one axis and merges close neighbours into single segments.
 * AddSegment skips duplicates, tracks the lowest and highest fju() values and passes each new
 * segment to an optional sink. BuildGroups sorts this list and a crossing list on opposite axes
 * and gathers runs whose rtu() points line up within 3 units. It hands each run to MergeRun, which
 * joins neighbours whose gap is under twice the tolerance from GetGapTolerance. Arrange repeats
 * passes over adjacent pairs until a pass joins nothing.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal partial class SegmentList : LayoutBase
{
	internal SegmentList()
	{
		// The extents start inverted, so the first AddSegment replaces both with that segment's
		// fju().
		MaxExtent = -32768;
		MinExtent = 32767;
		segments = new ArrayList();
	}

	internal SegmentList(SegmentSink segmentSink)
	{
		MaxExtent = -32768;
		MinExtent = 32767;
		segments = new ArrayList();
		// Without this constructor hasSink stays false and AddSegment never touches sink.
		sink = segmentSink;
		hasSink = true;
	}

	internal Segment this[int index]
	{
		get
		{
			return (Segment)segments[index];
		}
		set
		{
			// Only indices below Count are checked here; a negative index falls through to the
			// ArrayList.
			if (index < Count)
			{
				segments[index] = value;
				return;
			}
			throw new ArgumentException(PdfNamedAction.b("章瑧煩爫瑯睪杜˛㤶㠸た,,,,,", 10));
		}
	}

	internal int Count
	{
		get
		{
			return segments.Count;
		}
	}

	/// <summary>
	/// The group is cleared for each outer index, so a first pair that is not aligned gives an
	/// empty group and MergeRun does nothing.
	/// </summary>
	internal void BuildGroups(bool byX, SegmentList crossing)
	{
		SortPair(byX, crossing);
		ArrayList group = new ArrayList();
		ArrayList removed = new ArrayList();
		for (int i = 1; i < Count; i++)
		{
			group.Clear();
			while (true)
			{
				Segment previous = this[i - 1];
				Segment current = this[i];
				bool aligned;
				if (byX)
				{
					aligned = Math.Abs(previous.rtu().Y - current.rtu().Y) < 3f;
				}
				else
				{
					aligned = Math.Abs(previous.rtu().X - current.rtu().X) < 3f;
				}
				if (!aligned)
				{
					break;
				}
				if (!group.Contains(i - 1))
				{
					group.Add(i - 1);
				}
				if (!group.Contains(i))
				{
					group.Add(i);
				}
				i++;
				if (i == Count)
				{
					break;
				}
			}
			// The removed indices collect across all runs and are deleted only after every run is
			// processed, so the indices stay valid while MergeRun reads them.
			MergeRun(byX, this, crossing, group, removed);
		}
		removed.Sort(SegmentComparers.fky());
		for (int j = 0; j < removed.Count; j++)
		{
			segments.RemoveAt((int)removed[j]);
		}
	}

	/// <summary>
	/// The int[] from SegmentComparers.fky(keys) serves as a permutation over positions in group.
	/// Keys come from rua().X when byX is true and from rtz().Y otherwise.
	/// </summary>
	private void MergeRun(bool byX, SegmentList list, SegmentList crossing, ArrayList group, ArrayList removed)
	{
		float[] keys = new float[group.Count];
		if (byX)
		{
			for (int j = 0; j < group.Count; j++)
			{
				keys[j] = list[(int)group[j]].rua().X;
			}
		}
		else
		{
			for (int j = 0; j < group.Count; j++)
			{
				keys[j] = list[(int)group[j]].rtz().Y;
			}
		}
		int[] order = SegmentComparers.fky(keys);
		for (int k = 1; k < group.Count; k++)
		{
			while (true)
			{
				Segment previous = list[(int)group[order[k - 1]]];
				Segment current = list[(int)group[order[k]]];
				float gap;
				if (byX)
				{
					PointF start = previous.rtu();
					PointF end = previous.rtw();
					gap = Math.Min(Math.Abs(start.X - current.rtu().X), Math.Abs(end.X - current.rtu().X));
				}
				else
				{
					PointF start = previous.rtu();
					PointF end = previous.rtw();
					gap = Math.Min(Math.Abs(start.Y - current.rtu().Y), Math.Abs(end.Y - current.rtu().Y));
				}
				bool merge = SegmentComparers.fky(previous.rtv(), current.rtv()) && gap < 2f * GetGapTolerance(byX, previous, current, crossing);
				if (!merge)
				{
					break;
				}
				// The combined segment takes the later slot and the earlier one is marked for
				// removal, so a chain of joins builds up in the last segment of the chain.
				list[(int)group[order[k]]] = Segment.__n5feceb66ffc86f38d952786c(current, previous);
				removed.Add((int)group[order[k - 1]]);
				k++;
				if (k == group.Count)
				{
					break;
				}
			}
		}
	}

	private void SortPair(bool byX, SegmentList other)
	{
		if (byX)
		{
			SortByX();
			other.SortByY();
			return;
		}
		SortByY();
		other.SortByX();
	}

	/// <summary>
	/// Uses the rto() of the first crossing segment whose rtu() lies between first.rub() and
	/// second.rua() on X (or between second.rtz() and first.rtt() on Y), each bound widened by that
	/// rto(), plus both segments' rto(). If no crossing segment matches, only the two rto() values
	/// count.
	/// </summary>
	private float GetGapTolerance(bool byX, Segment first, Segment second, SegmentList crossing)
	{
		float result = 0f;
		if (byX)
		{
			for (int i = 0; i < crossing.Count; i++)
			{
				Segment candidate = crossing[i];
				if (candidate.rtu().X <= second.rua().X + candidate.rto() && candidate.rtu().X >= first.rub().X - candidate.rto())
				{
					result = candidate.rto();
					break;
				}
			}
		}
		else
		{
			for (int i = 0; i < crossing.Count; i++)
			{
				Segment candidate = crossing[i];
				if (candidate.rtu().Y <= first.rtt().Y + candidate.rto() && candidate.rtu().Y >= second.rtz().Y - candidate.rto())
				{
					result = candidate.rto();
					break;
				}
			}
		}
		return result + first.rto() + second.rto();
	}

	internal void Arrange(bool byX)
	{
		if (byX)
		{
			SortByX();
		}
		else
		{
			SortByY();
		}
		bool merged;
		do
		{
			ArrayList removed = new ArrayList();
			merged = false;
			for (int i = Count - 1; i >= 1; i--)
			{
				bool joined = false;
				Segment current = this[i];
				Segment previous = this[i - 1];
				Segment combined = null;
				float shift = 0f;
				// Example for byX: previous Y 10, current Y 12, both rto() 4. The limit is (4+4)/2
				// = 4 and the difference of 2 is within it. So shift is 2, y is 11 and the
				// combined segment gets 4 + 2 = 6.
				if (Overlaps(byX, current, previous, current.rto() + previous.rto()) && SegmentComparers.fky(current.rtv(), previous.rtv()))
				{
					if (byX)
					{
						if (current.rtu().Y - previous.rtu().Y <= (current.rto() + previous.rto()) / 2f)
						{
							joined = true;
							shift = current.rtu().Y - previous.rtu().Y;
							float y = previous.rtu().Y + shift / 2f;
							combined = new Segment(new PointF(Math.Min(current.rua().X, previous.rua().X), y), new PointF(Math.Max(current.rub().X, previous.rub().X), y));
						}
					}
					else
					{
						if (current.rtu().X - previous.rtu().X <= (current.rto() + previous.rto()) / 2f)
						{
							joined = true;
							shift = (current.rtu().X - previous.rtu().X) / 2f;
							float x = previous.rtu().X + shift;
							combined = new Segment(new PointF(x, Math.Min(current.rtz().Y, previous.rtz().Y)), new PointF(x, Math.Max(current.rtt().Y, previous.rtt().Y)));
						}
					}
				}
				if (joined)
				{
					// The loop runs from high to low indices, so removed is in descending order
					// and each RemoveAt leaves the remaining indices valid.
					removed.Add(i);
					combined.__n5feceb66ffc86f38d952786c((current.rto() + previous.rto()) / 2f + shift);
					combined.fjv(Math.Min(current.fju(), previous.fju()));
					combined.__n5feceb66ffc86f38d952786c(current.rtv());
					this[i - 1] = combined;
					merged = true;
				}
			}
			for (int m = 0; m < removed.Count; m++)
			{
				segments.RemoveAt((int)removed[m]);
			}
		}
		while (merged);
	}

	/// <summary>
	/// Returns true when either end coordinate of second falls inside first's range widened by
	/// margin on each side.
	/// </summary>
	private static bool Overlaps(bool byX, Segment first, Segment second, float margin)
	{
		float low;
		float high;
		float start;
		float end;
		if (byX)
		{
			low = first.rua().X - margin;
			high = first.rub().X + margin;
			start = second.rua().X;
			end = second.rub().X;
		}
		else
		{
			low = first.rtz().Y - margin;
			high = first.rtt().Y + margin;
			start = second.rtz().Y;
			end = second.rtt().Y;
		}
		if (start >= low && start <= high)
		{
			return true;
		}
		if (end >= low)
		{
			return end <= high;
		}
		return false;
	}

	internal override void DrawIndices(Graphics graphics, PointF offset)
	{
		for (int i = 0; i < Count; i++)
		{
			this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
			// Each index label is drawn at the segment's rua().X and rtz().Y, shifted by offset,
			// in a 3-point font.
			graphics.DrawString(i.ToString(), new Font(PdfNamedAction.b("挀ㅳ晤旧", 10), 3f), new SolidBrush(Color.Black), this[i].rua().X - offset.X, this[i].rtz().Y - offset.Y);
		}
	}

	internal void SortByY()
	{
		for (int i = 0; i < Count; i++)
		{
			PointF start = this[i].rtu();
			PointF end = this[i].rtw();
			// Before the sort, rtr() is called on any segment whose rtu() comes after its rtw()
			// when compared by X, then Y.
			if (start.X > end.X || (start.X == end.X && start.Y > end.Y))
			{
				this[i].rtr();
			}
		}
		segments.Sort(Segment.rtp());
	}

	internal void SortByX()
	{
		for (int i = 0; i < Count; i++)
		{
			PointF start = this[i].rtu();
			PointF end = this[i].rtw();
			if (start.Y > end.Y || (start.Y == end.Y && start.X > end.X))
			{
				this[i].rtr();
			}
		}
		segments.Sort(Segment.__n5feceb66ffc86f38d952786c());
	}

	internal void AddSegment(Segment segment)
	{
		// This linear scan makes each add cost O(Count).
		if (ContainsSegment(segment))
		{
			return;
		}
		segments.Add(segment);
		MinExtent = Math.Min(MinExtent, segment.fju());
		MaxExtent = Math.Max(MaxExtent, segment.fju());
		if (hasSink)
		{
			sink.__n5feceb66ffc86f38d952786c(segment);
		}
	}

	internal bool ContainsSegment(Segment segment)
	{
		for (int i = 0; i < Count; i++)
		{
			if (Segment.rto(this[i], segment))
			{
				return true;
			}
		}
		return false;
	}

	internal bool RemoveSegment(Segment segment)
	{
		// Scans from the end and removes only the last match.
		int i = Count - 1;
		while (i >= 0)
		{
			if (Segment.rto(this[i], segment))
			{
				segments.RemoveAt(i);
				return true;
			}
			i--;
		}
		return false;
	}

	/// <summary>
	/// Removes every segment of other from this list and returns true if at least one was found.
	/// </summary>
	internal bool MergeFrom(SegmentList other)
	{
		bool flag = false;
		for (int i = 0; i < other.Count; i++)
		{
			flag |= RemoveSegment(other[i]);
		}
		return flag;
	}
}
