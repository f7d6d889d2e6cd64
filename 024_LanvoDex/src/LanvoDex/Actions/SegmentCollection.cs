/*
 * Holds a list of line segments and merges the ones that line up along one axis. BuildSegments
 * sorts this collection and a crossing collection on opposite axes, groups neighbours whose xrf
 * coordinates differ by less than 3, and lets MergeGroup fuse them within a gap widened by any
 * crossing line. LayoutRows instead merges adjacent segments that sit close together in repeated
 * passes until none join. Add keeps the minimum and maximum hpj seen in adqp and adqo and, for a
 * collection built with a parent, passes each new segment to that parent.
 */
using System;
using System.Collections;
using System.Drawing;

namespace LanvoDex.Actions;

internal class SegmentCollection : GroupBase
{
	internal Segment this[int index]
	{
		get
		{
			return (Segment)adqq[index];
		}
		set
		{
			// Only the upper bound is checked here; a negative index passes and is left to
			// ArrayList to reject.
			if (index < ItemCount())
			{
				adqq[index] = value;
				return;
			}
			throw new ArgumentException(PdfNamedAction.b("", 2));
		}
	}

	internal SegmentCollection()
	{
		// Starting adqo at the lowest and adqp at the highest 16-bit value lets the first Add
		// overwrite both with that segment's hpj.
		adqo = -32768;
		adqp = 32767;
		adqq = new ArrayList();
	}

	internal SegmentCollection(ParentGroup parent)
	{
		adqo = -32768;
		adqp = 32767;
		adqq = new ArrayList();
		adqn = parent;
		adqm = true;
	}

	internal void BuildSegments(bool vertical, SegmentCollection crossing)
	{
		// The later index walk relies on this sort, which places segments with similar xrf
		// coordinates next to each other.
		SortPair(vertical, crossing);
		ArrayList group = new ArrayList();
		ArrayList removed = new ArrayList();
		int index = 1;
		while (index < ItemCount())
		{
			group.Clear();
			// Extends the run while each segment's xrf coordinate is within 3 of the one before,
			// so a chain such as 10, 12, 14 forms one group even though 10 and 14 differ by 4.
			while (true)
			{
				Segment previous = this[index - 1];
				Segment current = this[index];
				bool aligned;
				if (vertical)
				{
					aligned = Math.Abs(previous.xrf().Y - current.xrf().Y) < 3f;
				}
				else
				{
					aligned = Math.Abs(previous.xrf().X - current.xrf().X) < 3f;
				}
				if (!aligned)
				{
					break;
				}
				if (!group.Contains(index - 1))
				{
					group.Add(index - 1);
				}
				if (!group.Contains(index))
				{
					group.Add(index);
				}
				index++;
				if (index == ItemCount())
				{
					break;
				}
			}
			// An empty group, left when the first pair is not aligned, makes MergeGroup do
			// nothing.
			MergeGroup(vertical, this, crossing, group, removed);
			index++;
		}
		removed.Sort(Ordering.hqn());
		for (int i = 0; i < removed.Count; i++)
		{
			adqq.RemoveAt((int)removed[i]);
		}
	}

	private void MergeGroup(bool vertical, SegmentCollection target, SegmentCollection crossing, ArrayList group, ArrayList removed)
	{
		float[] positions = new float[group.Count];
		if (vertical)
		{
			for (int i = 0; i < group.Count; i++)
			{
				positions[i] = target[(int)group[i]].xrl().X;
			}
		}
		else
		{
			for (int i = 0; i < group.Count; i++)
			{
				positions[i] = target[(int)group[i]].xrk().Y;
			}
		}
		// Segments in a group are visited in the index order Ordering.hqn gives for their xrl X
		// (vertical) or xrk Y positions.
		int[] order = Ordering.hqn(positions);
		for (int i = 1; i < group.Count; i++)
		{
			Segment first = target[(int)group[order[i - 1]]];
			Segment second = target[(int)group[order[i]]];
			float distance;
			if (vertical)
			{
				distance = Math.Min(Math.Abs(first.xrf().X - second.xrf().X), Math.Abs(first.xrh().X - second.xrf().X));
			}
			else
			{
				distance = Math.Min(Math.Abs(first.xrf().Y - second.xrf().Y), Math.Abs(first.xrh().Y - second.xrf().Y));
			}
			bool merge = Ordering.hqn(first.xrg(), second.xrg()) && distance < 2f * GapAllowance(vertical, first, second, crossing);
			if (merge)
			{
				// The merged segment replaces the later one, so it can merge again with the next
				// in order, and the earlier index is queued for removal after the scan.
				target[(int)group[order[i]]] = Segment.__n5feceb66ffc86f38d952786c(second, first);
				removed.Add((int)group[order[i - 1]]);
			}
		}
	}

	private void SortPair(bool vertical, SegmentCollection other)
	{
		if (vertical)
		{
			SortVertically();
			other.SortHorizontally();
			return;
		}
		SortHorizontally();
		other.SortVertically();
	}

	private float GapAllowance(bool vertical, Segment first, Segment second, SegmentCollection crossing)
	{
		float allowance = 0f;
		if (vertical)
		{
			for (int i = 0; i < crossing.ItemCount(); i++)
			{
				Segment line = crossing[i];
				// Finds the first crossing segment whose xrf point lies between the two segments,
				// widened by its own xra; if none matches, that segment adds nothing.
				if (line.xrf().X <= second.xrl().X + line.xra() && line.xrf().X >= first.xrm().X - line.xra())
				{
					allowance = line.xra();
					break;
				}
			}
		}
		else
		{
			for (int i = 0; i < crossing.ItemCount(); i++)
			{
				Segment line = crossing[i];
				if (line.xrf().Y <= first.xre().Y + line.xra() && line.xrf().Y >= second.xrk().Y - line.xra())
				{
					allowance = line.xra();
					break;
				}
			}
		}
		// Example: xra values of 1 and 1 plus a crossing xra of 0.5 give 2.5, so MergeGroup merges
		// only when the distance is under 5.
		return allowance + first.xra() + second.xra();
	}

	internal void LayoutRows(bool vertical)
	{
		if (vertical)
		{
			SortVertically();
		}
		else
		{
			SortHorizontally();
		}
		bool merged;
		do
		{
			ArrayList removed = new ArrayList();
			merged = false;
			// Walking from the end lets a merged segment, stored at index - 1, become the current
			// segment on the next step and merge again in the same pass.
			for (int index = ItemCount() - 1; index >= 1; index--)
			{
				bool joined = false;
				Segment current = this[index];
				Segment previous = this[index - 1];
				Segment combined = null;
				float offset = 0f;
				if (Overlaps(vertical, current, previous, current.xra() + previous.xra()) && Ordering.hqn(current.xrg(), previous.xrg()))
				{
					if (vertical)
					{
						// Example, vertical: Y values 10 and 11 with xra 2 and 2 give a difference
						// of 1, which is within 2, so the segment sits at Y 10.5 and receives 2 +
						// 1 = 3.
						if (current.xrf().Y - previous.xrf().Y <= (current.xra() + previous.xra()) / 2f)
						{
							joined = true;
							offset = current.xrf().Y - previous.xrf().Y;
							float y = previous.xrf().Y + offset / 2f;
							combined = new Segment(new PointF(Math.Min(current.xrl().X, previous.xrl().X), y), new PointF(Math.Max(current.xrm().X, previous.xrm().X), y));
						}
					}
					else if (current.xrf().X - previous.xrf().X <= (current.xra() + previous.xra()) / 2f)
					{
						joined = true;
						// Unlike the vertical branch, offset here is already half the difference,
						// so X values 10 and 11 with xra 2 and 2 give 10.5 and a value of 2 + 0.5
						// = 2.5.
						offset = (current.xrf().X - previous.xrf().X) / 2f;
						float x = previous.xrf().X + offset;
						combined = new Segment(new PointF(x, Math.Min(current.xrk().Y, previous.xrk().Y)), new PointF(x, Math.Max(current.xre().Y, previous.xre().Y)));
					}
				}
				if (joined)
				{
					removed.Add(index);
					combined.__n5feceb66ffc86f38d952786c((current.xra() + previous.xra()) / 2f + offset);
					combined.hpk(Math.Min(current.hpj(), previous.hpj()));
					combined.__n5feceb66ffc86f38d952786c(current.xrg());
					this[index - 1] = combined;
					merged = true;
				}
			}
			// The indexes were collected in descending order, so each RemoveAt leaves the indexes
			// still to be removed unchanged.
			for (int i = 0; i < removed.Count; i++)
			{
				adqq.RemoveAt((int)removed[i]);
			}
		}
		while (merged);
	}

	private static bool Overlaps(bool vertical, Segment first, Segment second, float tolerance)
	{
		float low;
		float high;
		float start;
		float end;
		if (vertical)
		{
			low = first.xrl().X - tolerance;
			high = first.xrm().X + tolerance;
			start = second.xrl().X;
			end = second.xrm().X;
		}
		else
		{
			low = first.xrk().Y - tolerance;
			high = first.xre().Y + tolerance;
			start = second.xrk().Y;
			end = second.xre().Y;
		}
		// True when either end of the second segment falls inside the first segment's extent
		// widened by tolerance on both sides.
		if (start >= low && start <= high)
		{
			return true;
		}
		return end >= low && end <= high;
	}

	internal override void Draw(Graphics graphics, PointF origin)
	{
		for (int i = 0; i < ItemCount(); i++)
		{
			this[i].__n5feceb66ffc86f38d952786c(graphics, origin);
			Font font = new Font(PdfNamedAction.b("", 11), 3f);
			SolidBrush brush = new SolidBrush(Color.Black);
			// Labels each segment with its list index at its xrl X and xrk Y, shifted by origin.
			graphics.DrawString(i.ToString(), font, brush, this[i].xrl().X - origin.X, this[i].xrk().Y - origin.Y);
		}
	}

	internal void SortHorizontally()
	{
		for (int i = 0; i < ItemCount(); i++)
		{
			PointF start = this[i].xrf();
			PointF end = this[i].xrh();
			// Segments whose xrf point lies after their xrh point in X, with Y breaking ties, get
			// xrd called before the sort.
			if (start.X > end.X || (start.X == end.X && start.Y > end.Y))
			{
				this[i].xrd();
			}
		}
		adqq.Sort(Segment.xrb());
	}

	internal void SortVertically()
	{
		for (int i = 0; i < ItemCount(); i++)
		{
			PointF start = this[i].xrf();
			PointF end = this[i].xrh();
			if (start.Y > end.Y || (start.Y == end.Y && start.X > end.X))
			{
				this[i].xrd();
			}
		}
		adqq.Sort(Segment.__n5feceb66ffc86f38d952786c());
	}

	internal void Add(Segment segment)
	{
		// A segment equal to one already held, as judged by Segment.xra, is ignored, so the bounds
		// and the parent are not updated again.
		if (Contains(segment))
		{
			return;
		}
		adqq.Add(segment);
		adqp = Math.Min(adqp, segment.hpj());
		adqo = Math.Max(adqo, segment.hpj());
		if (adqm)
		{
			adqn.__n5feceb66ffc86f38d952786c(segment);
		}
	}

	internal bool Contains(Segment segment)
	{
		for (int i = 0; i < ItemCount(); i++)
		{
			if (Segment.xra(this[i], segment))
			{
				return true;
			}
		}
		return false;
	}

	internal bool Remove(Segment segment)
	{
		// Only the last matching segment is removed, even if several match.
		for (int i = ItemCount() - 1; i >= 0; i--)
		{
			if (Segment.xra(this[i], segment))
			{
				adqq.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	internal bool Intersects(SegmentCollection other)
	{
		bool result = false;
		for (int i = 0; i < other.ItemCount(); i++)
		{
			// Removes every segment of other from this collection and reports true if at least one
			// was found.
			result |= Remove(other[i]);
		}
		return result;
	}

	internal int ItemCount()
	{
		return adqq.Count;
	}
}
