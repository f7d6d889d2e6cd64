/*
 * Keeps an ordered list of Region2 items and combines items that lie close together along one
 * axis. Add skips matching items, tracks the smallest and largest hmw() values seen, and passes
 * new items on to an optional ItemSink. Layout and MergeInto first sort the list along the chosen
 * axis and then fold neighbouring items into one. They collect the indices to delete and remove
 * them only after the scan, so indices stay valid while scanning. MergeInto also sorts a second,
 * crossing list, and nearby crossing items allow a larger gap between two items.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class PositionedList : BaseCollection
{
	internal PositionedList()
	{
		// The bounds start inverted, so the first Add sets both of them to that item's hmw()
		// value.
		this.MaxPosition = -32768;
		this.MinPosition = 32767;
		this.Items2 = new ArrayList();
	}

	internal PositionedList(ItemSink target) : this()
	{
		this.Target = target;
		// Add forwards items to Target only when this constructor was used.
		this.HasTarget = true;
	}

	internal Region2 this[int index]
	{
		get
		{
			return (Region2)this.Items2[index];
		}
		set
		{
			// Any index at or past Count is rejected here. A negative index reaches ArrayList,
			// which throws its own exception.
			if (index >= this.Count)
			{
				throw new ArgumentException("Location is not exist.");
			}
			this.Items2[index] = value;
		}
	}

	internal void MergeInto(bool horizontal, PositionedList crossing)
	{
		this.SortPair(horizontal, crossing);
		ArrayList group = new ArrayList();
		ArrayList removed = new ArrayList();
		int index = 1;
		// Each pass of the outer loop collects one run of neighbours whose ygr coordinates differ
		// by less than 3. For example, Y values 10, 11.5 and 20 give the group {0, 1}, and the run
		// stops at index 2. If nothing is aligned, the group stays empty and MergeGroup does
		// nothing.
		while (index < this.Count)
		{
			group.Clear();
			do
			{
				Region2 previous = this[index - 1];
				Region2 current = this[index];
				bool aligned;
				if (horizontal)
				{
					aligned = Math.Abs(previous.ygr().Y - current.ygr().Y) < 3f;
				}
				else
				{
					aligned = Math.Abs(previous.ygr().X - current.ygr().X) < 3f;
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
			}
			while (index != this.Count);
			this.MergeGroup(horizontal, this, crossing, group, removed);
			index++;
		}
		// The removed indices are sorted with the PositionMath.hoa() comparer before they are
		// deleted one by one.
		removed.Sort(PositionMath.hoa());
		for (int i = 0; i < removed.Count; i++)
		{
			this.Items2.RemoveAt((int)removed[i]);
		}
	}

	private void MergeGroup(bool horizontal, PositionedList target, PositionedList crossing, ArrayList group, ArrayList removed)
	{
		float[] keys = new float[group.Count];
		if (horizontal)
		{
			for (int i = 0; i < group.Count; i++)
			{
				keys[i] = target[(int)group[i]].ygx().X;
			}
		}
		else
		{
			for (int i = 0; i < group.Count; i++)
			{
				keys[i] = target[(int)group[i]].ygw().Y;
			}
		}
		// The result is used as a list of positions into keys. Pairs are compared in that order
		// rather than in list order.
		int[] order = PositionMath.hoa(keys);
		for (int i = 1; i < group.Count; i++)
		{
			Region2 first = target[(int)group[order[i - 1]]];
			Region2 second = target[(int)group[order[i]]];
			float gap;
			if (horizontal)
			{
				gap = Math.Min(Math.Abs(first.ygr().X - second.ygr().X), Math.Abs(first.ygt().X - second.ygr().X));
			}
			else
			{
				gap = Math.Min(Math.Abs(first.ygr().Y - second.ygr().Y), Math.Abs(first.ygt().Y - second.ygr().Y));
			}
			// The allowed gap is twice the threshold. For example, ygm values of 1 and 1 plus a
			// crossing item's 2 give a threshold of 4, so the gap must be under 8.
			if (PositionMath.hoa(first.ygs(), second.ygs()) && gap < 2f * this.GetMergeThreshold(horizontal, first, second, crossing))
			{
				// The merged item replaces second, so the next pair in the loop compares against
				// it and whole chains can merge.
				target[(int)group[order[i]]] = Region2.__n5feceb66ffc86f38d952786c(second, first);
				removed.Add((int)group[order[i - 1]]);
			}
		}
	}

	private void SortPair(bool horizontal, PositionedList other)
	{
		if (horizontal)
		{
			this.SortByY();
			other.SortByX();
		}
		else
		{
			this.SortByX();
			other.SortByY();
		}
	}

	private float GetMergeThreshold(bool horizontal, Region2 first, Region2 second, PositionedList crossing)
	{
		float extra = 0f;
		if (horizontal)
		{
			for (int i = 0; i < crossing.Count; i++)
			{
				Region2 line = crossing[i];
				// Only the first crossing item whose ygr coordinate falls between the pair,
				// widened by its own ygm(), adds to the threshold.
				if (line.ygr().X <= second.ygx().X + line.ygm() && line.ygr().X >= first.ygy().X - line.ygm())
				{
					extra = line.ygm();
					break;
				}
			}
		}
		else
		{
			for (int i = 0; i < crossing.Count; i++)
			{
				Region2 line = crossing[i];
				if (line.ygr().Y <= first.ygq().Y + line.ygm() && line.ygr().Y >= second.ygw().Y - line.ygm())
				{
					extra = line.ygm();
					break;
				}
			}
		}
		return extra + first.ygm() + second.ygm();
	}

	internal void Layout(bool horizontal)
	{
		if (horizontal)
		{
			this.SortByY();
		}
		else
		{
			this.SortByX();
		}
		bool changed;
		do
		{
			ArrayList removed = new ArrayList();
			changed = false;
			// The scan runs downward, so removed fills in descending order. Removing in that order
			// never shifts an index that is still waiting to be removed.
			for (int index = this.Count - 1; index >= 1; index--)
			{
				Region2 current = this[index];
				Region2 previous = this[index - 1];
				Region2 merged = null;
				float offset = 0f;
				if (RangesOverlap(horizontal, current, previous, current.ygm() + previous.ygm()) && PositionMath.hoa(current.ygs(), previous.ygs()))
				{
					if (horizontal)
					{
						if (current.ygr().Y - previous.ygr().Y <= (current.ygm() + previous.ygm()) / 2f)
						{
							offset = current.ygr().Y - previous.ygr().Y;
							float y = previous.ygr().Y + offset / 2f;
							merged = new Region2(new PointF(Math.Min(current.ygx().X, previous.ygx().X), y), new PointF(Math.Max(current.ygy().X, previous.ygy().X), y));
						}
					}
					else if (current.ygr().X - previous.ygr().X <= (current.ygm() + previous.ygm()) / 2f)
					{
						offset = (current.ygr().X - previous.ygr().X) / 2f;
						float x = previous.ygr().X + offset;
						merged = new Region2(new PointF(x, Math.Min(current.ygw().Y, previous.ygw().Y)), new PointF(x, Math.Max(current.ygq().Y, previous.ygq().Y)));
					}
				}
				if (merged != null)
				{
					removed.Add(index);
					merged.__n5feceb66ffc86f38d952786c((current.ygm() + previous.ygm()) / 2f + offset);
					merged.hmx(Math.Min(current.hmw(), previous.hmw()));
					merged.__n5feceb66ffc86f38d952786c(current.ygs());
					this[index - 1] = merged;
					changed = true;
				}
			}
			for (int i = 0; i < removed.Count; i++)
			{
				this.Items2.RemoveAt((int)removed[i]);
			}
		}
		while (changed);
	}

	private static bool RangesOverlap(bool horizontal, Region2 first, Region2 second, float tolerance)
	{
		float low;
		float high;
		float start;
		float end;
		if (horizontal)
		{
			low = first.ygx().X - tolerance;
			high = first.ygy().X + tolerance;
			start = second.ygx().X;
			end = second.ygy().X;
		}
		else
		{
			low = first.ygw().Y - tolerance;
			high = first.ygq().Y + tolerance;
			start = second.ygw().Y;
			end = second.ygq().Y;
		}
		// Only second's two endpoints are tested against first's span widened by tolerance. For
		// example, a span of 10..20 with tolerance 2 becomes 8..22, so a second item spanning
		// 21..40 counts as overlapping.
		if (start >= low && start <= high)
		{
			return true;
		}
		return end >= low && end <= high;
	}

	internal override void Draw(Graphics graphics, PointF offset)
	{
		for (int i = 0; i < this.Count; i++)
		{
			this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
			// Each item's index is written at its ygx().X and ygw().Y corner, shifted by offset.
			graphics.DrawString(i.ToString(), new Font(FontFamily.GenericSansSerif, 3f), new SolidBrush(Color.Black), this[i].ygx().X - offset.X, this[i].ygw().Y - offset.Y);
		}
	}

	internal void SortByX()
	{
		for (int i = 0; i < this.Count; i++)
		{
			// Before sorting, ygp() is called on each item whose ygr point lies after its ygt
			// point in X, or at the same X with a larger Y.
			if (this[i].ygr().X > this[i].ygt().X)
			{
				this[i].ygp();
			}
			else if (this[i].ygr().X == this[i].ygt().X && this[i].ygr().Y > this[i].ygt().Y)
			{
				this[i].ygp();
			}
		}
		this.Items2.Sort(Region2.ygn());
	}

	internal void SortByY()
	{
		for (int i = 0; i < this.Count; i++)
		{
			if (this[i].ygr().Y > this[i].ygt().Y)
			{
				this[i].ygp();
			}
			else if (this[i].ygr().Y == this[i].ygt().Y && this[i].ygr().X > this[i].ygt().X)
			{
				this[i].ygp();
			}
		}
		this.Items2.Sort(Region2.__n5feceb66ffc86f38d952786c());
	}

	internal void Add(Region2 item)
	{
		// Duplicates are found with Region2.ygm. When a match is found, the list, the bounds and
		// Target are all left unchanged.
		if (this.Contains(item))
		{
			return;
		}
		this.Items2.Add(item);
		this.MinPosition = Math.Min(this.MinPosition, item.hmw());
		this.MaxPosition = Math.Max(this.MaxPosition, item.hmw());
		if (this.HasTarget)
		{
			this.Target.__n5feceb66ffc86f38d952786c(item);
		}
	}

	internal bool Contains(Region2 item)
	{
		for (int i = 0; i < this.Count; i++)
		{
			if (Region2.ygm(this[i], item))
			{
				return true;
			}
		}
		return false;
	}

	internal bool Remove(Region2 item)
	{
		// The scan runs from the end, so only the last matching item is removed.
		for (int i = this.Count - 1; i >= 0; i--)
		{
			if (Region2.ygm(this[i], item))
			{
				this.Items2.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	internal bool ContainsAny(PositionedList other)
	{
		bool result = false;
		for (int i = 0; i < other.Count; i++)
		{
			// Each item of other that is found here gets removed. The result is true if at least
			// one item was removed.
			result |= this.Remove(other[i]);
		}
		return result;
	}

	internal int Count
	{
		get
		{
			return this.Items2.Count;
		}
	}
}
