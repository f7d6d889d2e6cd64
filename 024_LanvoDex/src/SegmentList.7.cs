/*
 * Holds an ordered list of Segment2 items and merges near-coincident ones along one axis.
 * ResolveOverlaps sorts this list and a crossing list, groups runs of neighbours whose ysh()
 * coordinates differ by under 3 units, and folds each group in MergeGroup using spacing from the
 * crossing list. LayoutLevel instead repeats passes over adjacent pairs, replacing overlapping
 * close pairs with one wider Segment2, until a pass changes nothing. AddItem skips duplicates,
 * tracks the lowest and highest hou() values in afdk and afdj, and forwards the segment to a sink
 * when one was supplied.
 */
using System;

using System.Collections;
using System.Drawing;

internal partial class SegmentList : ItemBase
{
	internal SegmentList()
	{
		// The sentinels make the first AddItem set both bounds; adding hou() 5 gives afdk =
		// min(32767, 5) = 5 and afdj = max(-32768, 5) = 5.
		afdj = -32768;
		afdk = 32767;
		afdl = new ArrayList();
	}

	internal SegmentList(SegmentSink sink)
	{
		afdj = -32768;
		afdk = 32767;
		afdl = new ArrayList();
		afdi = sink;
		// Setting afdh makes AddItem forward each new segment to afdi; the parameterless
		// constructor leaves it unset.
		afdh = true;
	}

	internal Segment2 this[int index]
	{
		get
		{
			return (Segment2)afdl[index];
		}
		set
		{
			// An index at Count or beyond throws instead of appending.
			if (index >= Count)
			{
				throw new ArgumentException("");
			}
			afdl[index] = value;
		}
	}

	internal void ResolveOverlaps(bool horizontal, SegmentList other)
	{
		SortLists(horizontal, other);
		ArrayList group = new ArrayList();
		ArrayList removed = new ArrayList();
		int index = 1;
		// Example with ysh().Y values 10, 11.5 and 20: the pair (0,1) differs by 1.5, so both join
		// the group and index becomes 2; the pair (1,2) differs by 8.5 and ends the run,
		// MergeGroup gets [0,1], and index moves to 3.
		while (index < Count)
		{
			group.Clear();
			bool aligned;
			do
			{
				Segment2 previous = this[index - 1];
				Segment2 current = this[index];
				if (horizontal)
				{
					aligned = Math.Abs(previous.ysh().Y - current.ysh().Y) < 3f;
				}
				else
				{
					aligned = Math.Abs(previous.ysh().X - current.ysh().X) < 3f;
				}
				if (aligned)
				{
					if (!group.Contains(index - 1))
					{
						group.Add(index - 1);
					}
					if (!group.Contains(index))
					{
						group.Add(index);
					}
					index++;
					if (index == Count)
					{
						break;
					}
				}
			}
			while (aligned);
			MergeGroup(horizontal, this, other, group, removed);
			index++;
		}
		// Indices are deleted only after all groups are merged, because MergeGroup refers to
		// positions in the unchanged list.
		removed.Sort(Ordering.hpy());
		for (int i = 0; i < removed.Count; i++)
		{
			afdl.RemoveAt((int)removed[i]);
		}
	}

	private void MergeGroup(bool horizontal, SegmentList target, SegmentList crossing, ArrayList group, ArrayList removed)
	{
		float[] positions = new float[group.Count];
		if (horizontal)
		{
			for (int i = 0; i < group.Count; i++)
			{
				positions[i] = target[(int)group[i]].ysn().X;
			}
		}
		else
		{
			for (int i = 0; i < group.Count; i++)
			{
				positions[i] = target[(int)group[i]].ysm().Y;
			}
		}
		// Pairs are compared in the order returned for these positions, not in list order.
		int[] order = Ordering.hpy(positions);
		int index = 1;
		while (index < group.Count)
		{
			bool merge;
			do
			{
				Segment2 first = target[(int)group[order[index - 1]]];
				Segment2 second = target[(int)group[order[index]]];
				float distance;
				if (horizontal)
				{
					distance = Math.Min(Math.Abs(first.ysh().X - second.ysh().X), Math.Abs(first.ysj().X - second.ysh().X));
				}
				else
				{
					distance = Math.Min(Math.Abs(first.ysh().Y - second.ysh().Y), Math.Abs(first.ysj().Y - second.ysh().Y));
				}
				merge = Ordering.hpy(first.ysi(), second.ysi()) && distance < 2f * GetSpacing(horizontal, first, second, crossing);
				if (merge)
				{
					// The merged result replaces the later entry, so it becomes the first item of
					// the next comparison and a run can fold into a single segment.
					target[(int)group[order[index]]] = Segment2.__n5feceb66ffc86f38d952786c(second, first);
					removed.Add((int)group[order[index - 1]]);
					index++;
					if (index == group.Count)
					{
						break;
					}
				}
			}
			while (merge);
			index++;
		}
	}

	private void SortLists(bool horizontal, SegmentList other)
	{
		if (horizontal)
		{
			SortByX();
			other.SortByY();
			return;
		}
		SortByY();
		other.SortByX();
	}

	/// <summary>
	/// Takes the ysc() of the first crossing segment whose ysh() lies within the pair's span
	/// widened by that ysc(), or 0 if none does, and adds both segments' ysc(). With ysc() values 1
	/// and 1 and a crossing segment of 2, the result is 4 and MergeGroup's threshold is 8.
	/// </summary>
	private float GetSpacing(bool horizontal, Segment2 first, Segment2 second, SegmentList crossing)
	{
		float result = 0f;
		if (horizontal)
		{
			for (int i = 0; i < crossing.Count; i++)
			{
				Segment2 segment = crossing[i];
				if (segment.ysh().X <= second.ysn().X + segment.ysc() && segment.ysh().X >= first.yso().X - segment.ysc())
				{
					result = segment.ysc();
					break;
				}
			}
		}
		else
		{
			for (int i = 0; i < crossing.Count; i++)
			{
				Segment2 segment = crossing[i];
				if (segment.ysh().Y <= first.ysg().Y + segment.ysc() && segment.ysh().Y >= second.ysm().Y - segment.ysc())
				{
					result = segment.ysc();
					break;
				}
			}
		}
		return result + first.ysc() + second.ysc();
	}

	internal void LayoutLevel(bool horizontal)
	{
		if (horizontal)
		{
			SortByX();
		}
		else
		{
			SortByY();
		}
		bool merged;
		// Passes repeat until one makes no merge, because a new combined segment may now be close
		// to its neighbour.
		do
		{
			ArrayList removed = new ArrayList();
			merged = false;
			for (int index = Count - 1; index >= 1; index--)
			{
				bool combine = false;
				Segment2 current = this[index];
				Segment2 previous = this[index - 1];
				Segment2 combined = null;
				float offset = 0f;
				if (Overlaps(horizontal, current, previous, current.ysc() + previous.ysc()) && Ordering.hpy(current.ysi(), previous.ysi()))
				{
					if (horizontal)
					{
						if (current.ysh().Y - previous.ysh().Y <= (current.ysc() + previous.ysc()) / 2f)
						{
							combine = true;
							offset = current.ysh().Y - previous.ysh().Y;
							float y = previous.ysh().Y + offset / 2f;
							PointF start = new PointF(Math.Min(current.ysn().X, previous.ysn().X), y);
							combined = new Segment2(start, new PointF(Math.Max(current.yso().X, previous.yso().X), y));
						}
					}
					else if (current.ysh().X - previous.ysh().X <= (current.ysc() + previous.ysc()) / 2f)
					{
						combine = true;
						// Here the offset is already halved, so the same vertical values give X
						// 10.5 and width 2.5.
						offset = (current.ysh().X - previous.ysh().X) / 2f;
						float x = previous.ysh().X + offset;
						PointF start = new PointF(x, Math.Min(current.ysm().Y, previous.ysm().Y));
						combined = new Segment2(start, new PointF(x, Math.Max(current.ysg().Y, previous.ysg().Y)));
					}
				}
				if (combine)
				{
					removed.Add(index);
					combined.__n5feceb66ffc86f38d952786c((current.ysc() + previous.ysc()) / 2f + offset);
					combined.hov(Math.Min(current.hou(), previous.hou()));
					combined.__n5feceb66ffc86f38d952786c(current.ysi());
					this[index - 1] = combined;
					merged = true;
				}
			}
			// Indices were added while walking downwards, so removing them in order never shifts
			// an index that is still to be removed.
			for (int i = 0; i < removed.Count; i++)
			{
				afdl.RemoveAt((int)removed[i]);
			}
		}
		while (merged);
	}

	/// <summary>
	/// True when either end of second lies within first's range widened by tolerance on both sides.
	/// </summary>
	private static bool Overlaps(bool horizontal, Segment2 first, Segment2 second, float tolerance)
	{
		float start;
		float end;
		float otherStart;
		float otherEnd;
		if (horizontal)
		{
			start = first.ysn().X - tolerance;
			end = first.yso().X + tolerance;
			otherStart = second.ysn().X;
			otherEnd = second.yso().X;
		}
		else
		{
			start = first.ysm().Y - tolerance;
			end = first.ysg().Y + tolerance;
			otherStart = second.ysm().Y;
			otherEnd = second.ysg().Y;
		}
		if (otherStart >= start && otherStart <= end)
		{
			return true;
		}
		return otherEnd >= start && otherEnd <= end;
	}

	internal override void DrawIndexLabels(Graphics graphics, PointF offset)
	{
		for (int i = 0; i < Count; i++)
		{
			this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
			string s = i.ToString();
			Font font = new Font("", 3f);
			SolidBrush brush = new SolidBrush(Color.Black);
			float x = this[i].ysn().X - offset.X;
			float y = this[i].ysm().Y;
			graphics.DrawString(s, font, brush, x, y - offset.Y);
		}
	}

	internal void SortByY()
	{
		for (int i = 0; i < Count; i++)
		{
			Segment2 segment = this[i];
			// ysf() is applied when ysh() lies after ysj() on X, or ties on X and lies after on Y,
			// before sorting with the comparer.
			if (segment.ysh().X > segment.ysj().X)
			{
				segment.ysf();
			}
			else if (segment.ysh().X == segment.ysj().X && segment.ysh().Y > segment.ysj().Y)
			{
				segment.ysf();
			}
		}
		afdl.Sort(Segment2.ysd());
	}

	internal void SortByX()
	{
		for (int i = 0; i < Count; i++)
		{
			Segment2 segment = this[i];
			if (segment.ysh().Y > segment.ysj().Y)
			{
				segment.ysf();
			}
			else if (segment.ysh().Y == segment.ysj().Y && segment.ysh().X > segment.ysj().X)
			{
				segment.ysf();
			}
		}
		afdl.Sort(Segment2.__n5feceb66ffc86f38d952786c());
	}

	internal void AddItem(Segment2 segment)
	{
		// A segment that Segment2.ysc reports equal to an existing one is ignored, so bounds and
		// sink are not touched.
		if (ContainsSegment(segment))
		{
			return;
		}
		afdl.Add(segment);
		afdk = Math.Min(afdk, segment.hou());
		afdj = Math.Max(afdj, segment.hou());
		if (afdh)
		{
			afdi.__n5feceb66ffc86f38d952786c(segment);
		}
	}

	internal bool ContainsSegment(Segment2 segment)
	{
		for (int i = 0; i < Count; i++)
		{
			if (Segment2.ysc(this[i], segment))
			{
				return true;
			}
		}
		return false;
	}

	internal bool RemoveItem(Segment2 segment)
	{
		// Only the last matching entry is removed.
		for (int i = Count - 1; i >= 0; i--)
		{
			if (Segment2.ysc(this[i], segment))
			{
				afdl.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	internal bool RemoveAllFrom(SegmentList other)
	{
		bool result = false;
		for (int i = 0; i < other.Count; i++)
		{
			// The |= operator does not short-circuit, so every item of other is tried even after
			// one removal succeeds.
			result |= RemoveItem(other[i]);
		}
		return result;
	}

	internal int Count
	{
		get
		{
			return afdl.Count;
		}
	}
}
