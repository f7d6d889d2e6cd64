/*
 * Holds a list of line segments and tidies them by orienting and sorting them, then joining
 * neighbours that lie close together and share a colour. Merge groups segments whose starts lie
 * within 3 units across the sort axis and joins them along the other axis. The gap allowed for a
 * join depends on segments in a second, crossing list. Optimize repeatedly fuses overlapping
 * neighbours into one midline segment until a pass changes nothing. AddSegment drops duplicates,
 * keeps a running minimum and maximum of each segment's hre value, and forwards new segments to an
 * owner if one was given.
 */
using System;
using System.Collections;
using System.Drawing;

internal class SegmentList : SegmentCollectionBase
{
	internal SegmentList()
	{
		// The running maximum and minimum start at the opposite ends of the 16-bit range, so the
		// first AddSegment sets both to that segment's hre value.
		afve = -32768;
		afvf = 32767;
		afvg = new ArrayList();
	}

	internal SegmentList(ChildList owner)
	{
		afve = -32768;
		afvf = 32767;
		afvg = new ArrayList();
		afvd = owner;
		// Only this constructor sets the flag, so only lists built with an owner forward new
		// segments to it.
		afvc = true;
	}

	internal LineSegment3 this[int index]
	{
		get
		{
			return (LineSegment3)afvg[index];
		}
		set
		{
			// An index at or past the end throws here, so the setter can replace a segment but
			// never append one.
			if (index < SegmentCount())
				afvg[index] = value;
			else
				throw new ArgumentException("");
		}
	}

	internal void Merge(bool horizontal, SegmentList other)
	{
		Align(horizontal, other);
		ArrayList group = new ArrayList();
		ArrayList removed = new ArrayList();
		int i = 1;
		// Each outer pass collects one run of consecutive indices whose start coordinates differ
		// by less than 3 from their neighbour. The pair that breaks a run is not grouped, and
		// scanning resumes with its second member. For example, starts at Y 10, 11, 12 and 20 give
		// the group {0,1,2}.
		while (i < SegmentCount())
		{
			group.Clear();
			do
			{
				LineSegment3 previous = this[i - 1];
				LineSegment3 current = this[i];
				bool close;
				if (horizontal)
				{
					close = Math.Abs(previous.Start().Y - current.Start().Y) < 3f;
				}
				else
				{
					close = Math.Abs(previous.Start().X - current.Start().X) < 3f;
				}
				if (!close)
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
			while (i != SegmentCount());
			// This is also called with an empty group when the very first pair of a pass is not
			// close.
			MergeGroup(horizontal, this, other, group, removed);
			i++;
		}
		// Indices are removed only after every group has been handled, so the indices stored in
		// groups stay valid while merging.
		removed.Sort(SegmentUtil.hsi());
		for (int j = 0; j < removed.Count; j++)
		{
			afvg.RemoveAt((int)removed[j]);
		}
	}

	private void MergeGroup(bool horizontal, SegmentList target, SegmentList other, ArrayList group, ArrayList removed)
	{
		float[] positions = new float[group.Count];
		if (horizontal)
		{
			for (int i = 0; i < group.Count; i++)
			{
				positions[i] = target[(int)group[i]].LeftEnd().X;
			}
		}
		else
		{
			for (int i = 0; i < group.Count; i++)
			{
				positions[i] = target[(int)group[i]].LowerEnd().Y;
			}
		}
		// The returned array is used as a permutation of group positions, visiting the group's
		// segments in the order of the coordinates gathered above.
		int[] order = SegmentUtil.hsi(positions);
		for (int i = 1; i < group.Count; i++)
		{
			LineSegment3 first = target[(int)group[order[i - 1]]];
			LineSegment3 second = target[(int)group[order[i]]];
			float distance;
			if (horizontal)
			{
				distance = Math.Min(Math.Abs(first.Start().X - second.Start().X), Math.Abs(first.End().X - second.Start().X));
			}
			else
			{
				distance = Math.Min(Math.Abs(first.Start().Y - second.Start().Y), Math.Abs(first.End().Y - second.Start().Y));
			}
			// For example, with widths 1 and 1 and a crossing segment of width 2 in the gap,
			// SpanBetween gives 4. A distance of 5 is then under 8, so the pair merges.
			bool merge = SegmentUtil.hsi(first.Color(), second.Color()) && distance < 2f * SpanBetween(horizontal, first, second, other);
			if (merge)
			{
				// The combined segment replaces the second one, so on the next step it acts as
				// first and merges can chain along the whole group.
				target[(int)group[order[i]]] = LineSegment3.__n5feceb66ffc86f38d952786c(second, first);
				removed.Add((int)group[order[i - 1]]);
			}
		}
	}

	private void Align(bool horizontal, SegmentList other)
	{
		if (horizontal)
		{
			AlignVertical();
			other.AlignHorizontal();
			return;
		}
		AlignHorizontal();
		other.AlignVertical();
	}

	private float SpanBetween(bool horizontal, LineSegment3 first, LineSegment3 second, SegmentList crossing)
	{
		float width = 0f;
		for (int i = 0; i < crossing.SegmentCount(); i++)
		{
			LineSegment3 segment = crossing[i];
			bool between;
			if (horizontal)
			{
				// Tests whether the crossing segment's start lies in the gap between the two
				// segments, widened on each side by its own width.
				between = segment.Start().X <= second.LeftEnd().X + segment.Width()
					&& segment.Start().X >= first.RightEnd().X - segment.Width();
			}
			else
			{
				between = segment.Start().Y <= first.UpperEnd().Y + segment.Width()
					&& segment.Start().Y >= second.LowerEnd().Y - segment.Width();
			}
			if (between)
			{
				width = segment.Width();
				break;
			}
		}
		// Only the first crossing segment found in the gap counts. With none found, the result is
		// just the sum of the two widths.
		return width + first.Width() + second.Width();
	}

	internal void Optimize(bool horizontal)
	{
		if (horizontal)
		{
			AlignVertical();
		}
		else
		{
			AlignHorizontal();
		}
		bool changed;
		do
		{
			ArrayList removed = new ArrayList();
			changed = false;
			// Walking backward lets a merged segment stored at i-1 be compared again with i-2 in
			// the same pass. It also collects indices in descending order.
			for (int i = SegmentCount() - 1; i >= 1; i--)
			{
				LineSegment3 current = this[i];
				LineSegment3 previous = this[i - 1];
				LineSegment3 merged = null;
				float offset = 0f;
				bool found = false;
				if (Overlaps(horizontal, current, previous, current.Width() + previous.Width()))
				{
					if (horizontal)
					{
						// The offset is signed, so this test passes whenever the current start
						// lies below the previous one. With Y 10 and 11 and widths 2 and 2, 1 is
						// at most 2, so they merge at Y 10.5.
						if (SegmentUtil.hsi(current.Color(), previous.Color()) && current.Start().Y - previous.Start().Y <= (current.Width() + previous.Width()) / 2f)
						{
							found = true;
							offset = current.Start().Y - previous.Start().Y;
							float y = previous.Start().Y + offset / 2f;
							merged = new LineSegment3(
								new PointF(Math.Min(current.LeftEnd().X, previous.LeftEnd().X), y),
								new PointF(Math.Max(current.RightEnd().X, previous.RightEnd().X), y));
						}
					}
					else if (SegmentUtil.hsi(current.Color(), previous.Color()) && current.Start().X - previous.Start().X <= (current.Width() + previous.Width()) / 2f)
					{
						found = true;
						offset = (current.Start().X - previous.Start().X) / 2f;
						float x = previous.Start().X + offset;
						merged = new LineSegment3(
							new PointF(x, Math.Min(current.LowerEnd().Y, previous.LowerEnd().Y)),
							new PointF(x, Math.Max(current.UpperEnd().Y, previous.UpperEnd().Y)));
					}
				}
				if (found)
				{
					removed.Add(i);
					merged.__n5feceb66ffc86f38d952786c((current.Width() + previous.Width()) / 2f + offset);
					merged.hrf(Math.Min(current.hre(), previous.hre()));
					merged.__n5feceb66ffc86f38d952786c(current.Color());
					this[i - 1] = merged;
					changed = true;
				}
			}
			// The indices are descending, so removing the larger one first keeps the smaller ones
			// in place.
			for (int j = 0; j < removed.Count; j++)
			{
				afvg.RemoveAt((int)removed[j]);
			}
		}
		while (changed);
	}

	private static bool Overlaps(bool horizontal, LineSegment3 segment, LineSegment3 other, float tolerance)
	{
		float min;
		float max;
		float start;
		float end;
		if (horizontal)
		{
			min = segment.LeftEnd().X - tolerance;
			max = segment.RightEnd().X + tolerance;
			start = other.LeftEnd().X;
			end = other.RightEnd().X;
		}
		else
		{
			min = segment.LowerEnd().Y - tolerance;
			max = segment.UpperEnd().Y + tolerance;
			start = other.LowerEnd().Y;
			end = other.UpperEnd().Y;
		}
		// Only the other segment's endpoints are tested against the widened range of the first
		// segment.
		if (start >= min && start <= max)
		{
			return true;
		}
		return end >= min && end <= max;
	}

	internal override void Draw(Graphics graphics, PointF offset)
	{
		for (int i = 0; i < SegmentCount(); i++)
		{
			this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
			Font font = new Font("", 3f);
			SolidBrush brush = new SolidBrush(Color.Black);
			// Each segment is labelled with its list index at its left and lower end, shifted by
			// the same offset.
			graphics.DrawString(i.ToString(), font, brush, this[i].LeftEnd().X - offset.X, this[i].LowerEnd().Y - offset.Y);
		}
	}

	internal void AlignHorizontal()
	{
		for (int i = 0; i < SegmentCount(); i++)
		{
			LineSegment3 segment = this[i];
			// Orients each segment so that it starts at its smaller X, or at its smaller Y when
			// both ends share an X, before sorting.
			if (segment.Start().X > segment.End().X)
			{
				segment.Swap();
			}
			else if (segment.Start().X == segment.End().X && segment.Start().Y > segment.End().Y)
			{
				segment.Swap();
			}
		}
		afvg.Sort(LineSegment3.ByYComparer());
	}

	internal void AlignVertical()
	{
		for (int i = 0; i < SegmentCount(); i++)
		{
			LineSegment3 segment = this[i];
			// Orients each segment so that it starts at its smaller Y, or at its smaller X when
			// both ends share a Y.
			if (segment.Start().Y > segment.End().Y)
			{
				segment.Swap();
			}
			else if (segment.Start().Y == segment.End().Y && segment.Start().X > segment.End().X)
			{
				segment.Swap();
			}
		}
		afvg.Sort(LineSegment3.__n5feceb66ffc86f38d952786c());
	}

	internal void AddSegment(LineSegment3 segment)
	{
		if (ContainsSegment(segment))
		{
			return;
		}
		afvg.Add(segment);
		// The range only grows; RemoveSegment does not shrink it.
		afvf = Math.Min(afvf, segment.hre());
		afve = Math.Max(afve, segment.hre());
		if (afvc)
		{
			afvd.__n5feceb66ffc86f38d952786c(segment);
		}
	}

	internal bool ContainsSegment(LineSegment3 segment)
	{
		for (int i = 0; i < SegmentCount(); i++)
		{
			if (LineSegment3.AreEqual(this[i], segment))
			{
				return true;
			}
		}
		return false;
	}

	internal bool RemoveSegment(LineSegment3 segment)
	{
		// Only the last equal segment is removed, so duplicates inserted through the indexer would
		// leave earlier copies.
		for (int i = SegmentCount() - 1; i >= 0; i--)
		{
			if (LineSegment3.AreEqual(this[i], segment))
			{
				afvg.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	internal bool Covers(SegmentList other)
	{
		bool removed = false;
		for (int i = 0; i < other.SegmentCount(); i++)
		{
			// Every segment of the other list is tried, and the result is true if at least one was
			// removed from this list.
			removed |= RemoveSegment(other[i]);
		}
		return removed;
	}

	internal int SegmentCount()
	{
		return afvg.Count;
	}
}
