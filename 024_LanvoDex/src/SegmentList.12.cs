/*
 * Merges line segments that run in one direction and sit close together, using a second list of
 * segments that cross them to judge how large a gap may be bridged. Arrange normalizes and sorts
 * both lists, then groups neighbours that lie on nearly the same line and joins touching ones of
 * equal style. RebuildSegments instead fuses overlapping parallel neighbours into one thicker
 * centred segment, repeating until nothing changes. In both, merged-away indices are collected and
 * removed only after the scan, so stored indices stay valid while it runs.
 */
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Keeps an ordered list of segments, along with the lowest and highest segment position seen by
/// Append.
/// </summary>
internal class SegmentList : Element
{
	/// <summary>
	/// True only when built with a container, which then receives every appended segment.
	/// </summary>
	private bool isOwned;

	private Container owner;

	private int MaxPosition;

	private int MinPosition;

	private ArrayList items;

	internal SegmentList()
	{
		// Starting at the opposite extremes lets the first Append set both bounds to that
		// segment's position.
		MaxPosition = -32768;
		MinPosition = 32767;
		items = new ArrayList();
	}

	internal SegmentList(Container container)
	{
		MaxPosition = -32768;
		MinPosition = 32767;
		items = new ArrayList();
		owner = container;
		isOwned = true;
	}

	internal Segment this[int index]
	{
		get
		{
			return (Segment)items[index];
		}
		set
		{
			// A negative index is not caught here and falls through to the ArrayList, which
			// rejects it itself.
			if (index >= ItemCount)
			{
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.Decode("뵡ﰣ쨥崧ﴩ۫஭ࢯᜱ怳ᔵ਷᤹≻늽绿ᚁ", 10));
			}
			items[index] = value;
		}
	}

	/// <summary>
	/// The group is rebuilt for each run of neighbours whose start Y (horizontal) or X (vertical)
	/// differs from the previous one by under 3 units; a lone segment leaves it empty, and
	/// MergeGroup then does nothing.
	/// </summary>
	internal void Arrange(bool horizontal, SegmentList crossing)
	{
		SortBoth(horizontal, crossing);
		ArrayList group = new ArrayList();
		ArrayList removed = new ArrayList();
		for (int i = 1; i < ItemCount; i++)
		{
			group.Clear();
			do
			{
				Segment previous = this[i - 1];
				Segment current = this[i];
				bool aligned;
				if (horizontal)
				{
					aligned = Math.Abs(previous.GetStart().Y - current.GetStart().Y) < 3f;
				}
				else
				{
					aligned = Math.Abs(previous.GetStart().X - current.GetStart().X) < 3f;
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
			}
			while (i != ItemCount);
			MergeGroup(horizontal, this, crossing, group, removed);
		}
		// Removal waits until every group has been merged, because the groups and the crossing
		// lookup refer to items by index.
		removed.Sort(Ordering.IndexComparer());
		for (int j = 0; j < removed.Count; j++)
		{
			items.RemoveAt((int)removed[j]);
		}
	}

	/// <summary>
	/// The group's segments are ordered by their left X or top Y, and each neighbouring pair of
	/// equal style closer than twice the gap width is joined. The combined segment replaces the
	/// later one and the earlier index is marked for removal, so a chain builds up in its last
	/// member. Example: widths 1 and 1 and no matching crossing segment give a gap width of 2, so
	/// pairs less than 4 apart merge.
	/// </summary>
	private void MergeGroup(bool horizontal, SegmentList list, SegmentList crossing, ArrayList group, ArrayList removed)
	{
		float[] keys = new float[group.Count];
		if (horizontal)
		{
			for (int i = 0; i < group.Count; i++)
			{
				keys[i] = list[(int)group[i]].GetLeft().X;
			}
		}
		else
		{
			for (int i = 0; i < group.Count; i++)
			{
				keys[i] = list[(int)group[i]].GetTop().Y;
			}
		}
		int[] order = Ordering.GetSortedIndices(keys);
		for (int j = 1; j < group.Count; j++)
		{
			do
			{
				Segment first = list[(int)group[order[j - 1]]];
				Segment second = list[(int)group[order[j]]];
				float distance;
				if (horizontal)
				{
					distance = Math.Min(Math.Abs(first.GetStart().X - second.GetStart().X), Math.Abs(first.GetEnd().X - second.GetStart().X));
				}
				else
				{
					distance = Math.Min(Math.Abs(first.GetStart().Y - second.GetStart().Y), Math.Abs(first.GetEnd().Y - second.GetStart().Y));
				}
				bool merge = Ordering.AreEqual(first.GetStyle(), second.GetStyle()) && distance < 2f * GetGapWidth(horizontal, first, second, crossing);
				if (!merge)
				{
					break;
				}
				list[(int)group[order[j]]] = Segment.Combine(second, first);
				removed.Add((int)group[order[j - 1]]);
				j++;
			}
			while (j != group.Count);
		}
	}

	/// <summary>
	/// The crossing list is sorted along the other axis, so its order runs along the direction of
	/// this list's segments.
	/// </summary>
	private void SortBoth(bool horizontal, SegmentList crossing)
	{
		if (horizontal)
		{
			SortVertically();
			crossing.SortHorizontally();
		}
		else
		{
			SortHorizontally();
			crossing.SortVertically();
		}
	}

	/// <summary>
	/// Takes the width of the first crossing segment whose start lies between the two segments,
	/// widened by that segment's own width, and adds both segments' widths. If none is found, only
	/// the two widths count.
	/// </summary>
	private float GetGapWidth(bool horizontal, Segment first, Segment second, SegmentList crossing)
	{
		float width = 0f;
		if (horizontal)
		{
			for (int i = 0; i < crossing.ItemCount; i++)
			{
				Segment segment = crossing[i];
				if (segment.GetStart().X <= second.GetLeft().X + segment.GetWidth() && segment.GetStart().X >= first.GetRight().X - segment.GetWidth())
				{
					width = segment.GetWidth();
					break;
				}
			}
		}
		else
		{
			for (int i = 0; i < crossing.ItemCount; i++)
			{
				Segment segment = crossing[i];
				if (segment.GetStart().Y <= first.GetBottom().Y + segment.GetWidth() && segment.GetStart().Y >= second.GetTop().Y - segment.GetWidth())
				{
					width = segment.GetWidth();
					break;
				}
			}
		}
		return width + first.GetWidth() + second.GetWidth();
	}

	/// <summary>
	/// Scans from the end backwards, so the merged indices come out in descending order and each
	/// RemoveAt leaves the lower indices still to be removed in place.
	/// </summary>
	internal void RebuildSegments(bool horizontal)
	{
		if (horizontal)
		{
			SortVertically();
		}
		else
		{
			SortHorizontally();
		}
		bool changed;
		do
		{
			ArrayList merged = new ArrayList();
			changed = false;
			for (int i = ItemCount - 1; i >= 1; i--)
			{
				Segment current = this[i];
				Segment previous = this[i - 1];
				// Pairs must overlap along their length, allowing slack equal to their combined
				// widths, and share a style.
				if (!IsNear(horizontal, current, previous, current.GetWidth() + previous.GetWidth()))
				{
					continue;
				}
				if (!Ordering.AreEqual(current.GetStyle(), previous.GetStyle()))
				{
					continue;
				}
				float shift;
				Segment combined;
				if (horizontal)
				{
					// The cross offset may be at most half the combined width. Example: starts at
					// Y 10 and 11 with widths 2 and 2 give an offset of 1 ≤ 2, so they merge into
					// a line at Y 10.5 with width 3.
					if (!(current.GetStart().Y - previous.GetStart().Y <= (current.GetWidth() + previous.GetWidth()) / 2f))
					{
						continue;
					}
					shift = current.GetStart().Y - previous.GetStart().Y;
					float y = previous.GetStart().Y + shift / 2f;
					PointF begpoint = new PointF(Math.Min(current.GetLeft().X, previous.GetLeft().X), y);
					combined = new Segment(begpoint, new PointF(Math.Max(current.GetRight().X, previous.GetRight().X), y));
				}
				else
				{
					if (!(current.GetStart().X - previous.GetStart().X <= (current.GetWidth() + previous.GetWidth()) / 2f))
					{
						continue;
					}
					shift = (current.GetStart().X - previous.GetStart().X) / 2f;
					float x = previous.GetStart().X + shift;
					PointF begpoint = new PointF(x, Math.Min(current.GetTop().Y, previous.GetTop().Y));
					combined = new Segment(begpoint, new PointF(x, Math.Max(current.GetBottom().Y, previous.GetBottom().Y)));
				}
				merged.Add(i);
				combined.SetWidth((current.GetWidth() + previous.GetWidth()) / 2f + shift);
				combined.SetPosition(Math.Min(current.GetPosition(), previous.GetPosition()));
				combined.SetStyle(current.GetStyle());
				// The combined segment takes the earlier slot, so on the next step it can be
				// merged again with the segment before it.
				this[i - 1] = combined;
				changed = true;
			}
			for (int j = 0; j < merged.Count; j++)
			{
				items.RemoveAt((int)merged[j]);
			}
		}
		while (changed);
	}

	/// <summary>
	/// True when the candidate's start or end falls inside the reference's extent along the run,
	/// widened on both sides by the tolerance.
	/// </summary>
	private static bool IsNear(bool horizontal, Segment reference, Segment candidate, float tolerance)
	{
		float min;
		float max;
		float start;
		float end;
		if (horizontal)
		{
			min = reference.GetLeft().X - tolerance;
			max = reference.GetRight().X + tolerance;
			start = candidate.GetLeft().X;
			end = candidate.GetRight().X;
		}
		else
		{
			min = reference.GetTop().Y - tolerance;
			max = reference.GetBottom().Y + tolerance;
			start = candidate.GetTop().Y;
			end = candidate.GetBottom().Y;
		}
		if (start >= min && start <= max)
		{
			return true;
		}
		if (!(end >= min))
		{
			return false;
		}
		return end <= max;
	}

	internal override void DrawIndices(Graphics graphics, PointF offset)
	{
		for (int i = 0; i < ItemCount; i++)
		{
			this[i].Draw(graphics, offset);
			// Each index label is drawn at the segment's top-left corner, shifted by the same
			// offset used to draw the segment.
			graphics.DrawString(i.ToString(), new Font(LanvoDex.Actions.PdfNamedAction.Decode("뵖ﰨ쨺崬", 15), 3f), new SolidBrush(Color.Black), this[i].GetLeft().X - offset.X, this[i].GetTop().Y - offset.Y);
		}
	}

	internal void SortHorizontally()
	{
		for (int i = 0; i < ItemCount; i++)
		{
			PointF start = this[i].GetStart();
			PointF end = this[i].GetEnd();
			// Each segment is reversed so its start has the smaller X, or the smaller Y when it is
			// vertical, which gives the comparer a consistent direction.
			if (start.X > end.X)
			{
				this[i].Reverse();
			}
			else if (start.X == end.X && start.Y > end.Y)
			{
				this[i].Reverse();
			}
		}
		items.Sort(Segment.HorizontalComparer());
	}

	internal void SortVertically()
	{
		for (int i = 0; i < ItemCount; i++)
		{
			PointF start = this[i].GetStart();
			PointF end = this[i].GetEnd();
			// Same normalization with the axes swapped: start gets the smaller Y, or the smaller X
			// when it is horizontal.
			if (start.Y > end.Y)
			{
				this[i].Reverse();
			}
			else if (start.Y == end.Y && start.X > end.X)
			{
				this[i].Reverse();
			}
		}
		items.Sort(Segment.VerticalComparer());
	}

	internal void Append(Segment segment)
	{
		// A segment that Segment.AreEqual matches to an existing item is ignored, so it changes
		// neither the bounds nor the owner.
		if (ContainsItem(segment))
		{
			return;
		}
		items.Add(segment);
		MinPosition = Math.Min(MinPosition, segment.GetPosition());
		MaxPosition = Math.Max(MaxPosition, segment.GetPosition());
		if (isOwned)
		{
			owner.AddSegment(segment);
		}
	}

	internal bool ContainsItem(Segment segment)
	{
		bool result = false;
		for (int i = 0; i < ItemCount; i++)
		{
			if (!Segment.AreEqual(this[i], segment))
			{
				continue;
			}
			result = true;
			break;
		}
		return result;
	}

	/// <summary>
	/// Removes only the last matching item and reports whether one was found.
	/// </summary>
	internal bool RemoveItem(Segment segment)
	{
		bool result = false;
		for (int num = ItemCount - 1; num >= 0; num--)
		{
			if (!Segment.AreEqual(this[num], segment))
			{
				continue;
			}
			items.RemoveAt(num);
			result = true;
			break;
		}
		return result;
	}

	/// <summary>
	/// Removes from this list one match for each segment of the other list and returns true if at
	/// least one was removed.
	/// </summary>
	internal bool ContainsAny(SegmentList other)
	{
		bool result = false;
		for (int num = 0; num < other.ItemCount; num++)
		{
			result |= RemoveItem(other[num]);
		}
		return result;
	}

	internal int ItemCount
	{
		get
		{
			return items.Count;
		}
	}
}
