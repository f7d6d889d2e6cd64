/*
 * Keeps an ordered list of LineBox items and merges nearby ones along one axis. Add skips items
 * that LineBox.xan reports equal to one already held, updates the running hjz minimum and maximum,
 * and forwards new items to a ShapeSink when one was given. Group sorts with Arrange or Normalize
 * and then keeps fusing neighbouring items that overlap until a full pass finds nothing to fuse.
 * AdjustOverlaps sorts this list and a second list, gathers runs of neighbours whose xas
 * coordinates differ by under 3, and merges within each run using spacing taken from the second
 * list.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LineList : ElementBase2
{
	internal LineList()
	{
		// The bounds start inverted so the first Add sets both minValue and maxValue to that
		// item's hjz.
		maxValue = -32768;
		minValue = 32767;
		items = new ArrayList();
	}

	internal LineList(ShapeSink sink)
	{
		maxValue = -32768;
		minValue = 32767;
		items = new ArrayList();
		// With a target set, Add also passes each newly added item to the sink.
		target = sink;
		hasTarget = true;
	}

	internal LineBox this[int index]
	{
		get
		{
			return (LineBox)items[index];
		}
		set
		{
			// Indexes at or past Count throw ArgumentException; negative indexes are left to
			// ArrayList, which throws ArgumentOutOfRangeException.
			if (index >= Count)
			{
				throw new ArgumentException();
			}
			items[index] = value;
		}
	}

	internal void AdjustOverlaps(bool horizontal, LineList other)
	{
		this.SortLists(horizontal, other);
		ArrayList group = new ArrayList();
		ArrayList removed = new ArrayList();
		// The inner loop advances i through a run of close neighbours, so the outer loop resumes
		// at the item that ended the run.
		for (int i = 1; i < Count; i++)
		{
			group.Clear();
			while (true)
			{
				LineBox previous = this[i - 1];
				LineBox current = this[i];
				bool close;
				if (horizontal)
				{
					PointF pointF = previous.xas();
					close = Math.Abs(pointF.Y - current.xas().Y) < 3f;
				}
				else
				{
					PointF pointF = previous.xas();
					close = Math.Abs(pointF.X - current.xas().X) < 3f;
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
				if (i == Count)
				{
					break;
				}
			}
			// An empty group is passed when i-1 and i are not close; MergeGroup then does nothing.
			this.MergeGroup(horizontal, this, other, group, removed);
		}
		// Each RemoveAt shifts the items after it, so the order set by this comparer decides which
		// items are actually removed.
		removed.Sort(SortHelper.hld());
		for (int j = 0; j < removed.Count; j++)
		{
			items.RemoveAt((int)removed[j]);
		}
	}

	private void MergeGroup(bool horizontal, LineList list, LineList other, ArrayList group, ArrayList removed)
	{
		float[] keys = new float[group.Count];
		if (horizontal)
		{
			for (int j = 0; j < group.Count; j++)
			{
				keys[j] = list[(int)group[j]].xay().X;
			}
		}
		else
		{
			for (int j = 0; j < group.Count; j++)
			{
				keys[j] = list[(int)group[j]].xax().Y;
			}
		}
		// order holds positions within group, which is why each item is read as group[order[j]].
		int[] order = SortHelper.hld(keys);
		for (int j = 1; j < group.Count; j++)
		{
			LineBox previous = list[(int)group[order[j - 1]]];
			LineBox current = list[(int)group[order[j]]];
			float gap;
			if (horizontal)
			{
				PointF start = previous.xas();
				gap = Math.Min(Math.Abs(start.X - current.xas().X), Math.Abs(previous.xau().X - current.xas().X));
			}
			else
			{
				PointF start = previous.xas();
				gap = Math.Min(Math.Abs(start.Y - current.xas().Y), Math.Abs(previous.xau().Y - current.xas().Y));
			}
			// The threshold is twice GetSpacing; with item widths 1 and 1 and no matching line in
			// other, the gap must be under 4.
			bool merge = SortHelper.hld(previous.xat(), current.xat()) && gap < 2f * this.GetSpacing(horizontal, previous, current, other);
			if (merge)
			{
				// The merged item replaces the later one and can merge again with the next item in
				// the run; only the earlier index is marked for removal.
				list[(int)group[order[j]]] = LineBox.__n5feceb66ffc86f38d952786c(current, previous);
				removed.Add((int)group[order[j - 1]]);
			}
		}
	}

	private void SortLists(bool horizontal, LineList other)
	{
		if (horizontal)
		{
			Arrange();
			other.Normalize();
			return;
		}
		this.Normalize();
		other.Arrange();
	}

	private float GetSpacing(bool horizontal, LineBox first, LineBox second, LineList lines)
	{
		float width = 0f;
		if (horizontal)
		{
			for (int i = 0; i < lines.Count; i++)
			{
				LineBox line = lines[i];
				// The first line in lines whose xas falls in the window, widened by that line's
				// own xan, supplies the extra width; if none matches, only the two items' widths
				// are summed.
				if (line.xas().X <= second.xay().X + line.xan() && line.xas().X >= first.xaz().X - line.xan())
				{
					width = line.xan();
					break;
				}
			}
		}
		else
		{
			for (int i = 0; i < lines.Count; i++)
			{
				LineBox line = lines[i];
				if (line.xas().Y <= first.xar().Y + line.xan() && line.xas().Y >= second.xax().Y - line.xan())
				{
					width = line.xan();
					break;
				}
			}
		}
		return width + first.xan() + second.xan();
	}

	internal void Group(bool horizontal)
	{
		if (horizontal)
		{
			Arrange();
		}
		else
		{
			this.Normalize();
		}
		bool merged;
		do
		{
			ArrayList removed = new ArrayList();
			merged = false;
			// Walking from the end adds removed indices in descending order, so removing them in
			// list order leaves the lower indices still valid.
			for (int i = Count - 1; i >= 1; i--)
			{
				bool found = false;
				LineBox current = this[i];
				LineBox previous = this[i - 1];
				LineBox joined = null;
				float offset = 0f;
				if (Overlaps(horizontal, current, previous, current.xan() + previous.xan()) && SortHelper.hld(current.xat(), previous.xat()))
				{
					if (horizontal)
					{
						// Example: Y values of 12 and 10 with widths 2 and 2 give a difference of
						// 2, which is within 4/2, so the joined item sits at y = 11.
						if (current.xas().Y - previous.xas().Y <= (current.xan() + previous.xan()) / 2f)
						{
							found = true;
							offset = current.xas().Y - previous.xas().Y;
							float y = previous.xas().Y + offset / 2f;
							PointF start = new PointF(Math.Min(current.xay().X, previous.xay().X), y);
							joined = new LineBox(start, new PointF(Math.Max(current.xaz().X, previous.xaz().X), y));
						}
					}
					else if (current.xas().X - previous.xas().X <= (current.xan() + previous.xan()) / 2f)
					{
						found = true;
						// In this branch the offset is halved before use, whereas the horizontal
						// branch halves it only when placing y.
						offset = (current.xas().X - previous.xas().X) / 2f;
						float x = previous.xas().X + offset;
						PointF start = new PointF(x, Math.Min(current.xax().Y, previous.xax().Y));
						joined = new LineBox(start, new PointF(x, Math.Max(current.xar().Y, previous.xar().Y)));
					}
				}
				if (found)
				{
					removed.Add(i);
					joined.__n5feceb66ffc86f38d952786c((current.xan() + previous.xan()) / 2f + offset);
					joined.hka(Math.Min(current.hjz(), previous.hjz()));
					joined.__n5feceb66ffc86f38d952786c(current.xat());
					// The joined item replaces i-1, so in the next step it is compared with i-2
					// within the same pass.
					this[i - 1] = joined;
					merged = true;
				}
			}
			for (int j = 0; j < removed.Count; j++)
			{
				items.RemoveAt((int)removed[j]);
			}
		}
		while (merged);
	}

	private static bool Overlaps(bool horizontal, LineBox first, LineBox second, float tolerance)
	{
		float low;
		float high;
		float start;
		float end;
		if (horizontal)
		{
			PointF pointF2 = first.xay();
			low = pointF2.X - tolerance;
			PointF pointF3 = first.xaz();
			high = pointF3.X + tolerance;
			PointF pointF4 = second.xay();
			start = pointF4.X;
			PointF pointF5 = second.xaz();
			end = pointF5.X;
		}
		else
		{
			PointF pointF6 = first.xax();
			low = pointF6.Y - tolerance;
			PointF pointF7 = first.xar();
			high = pointF7.Y + tolerance;
			PointF pointF8 = second.xax();
			start = pointF8.Y;
			PointF pointF9 = second.xar();
			end = pointF9.Y;
		}
		// Example: first spanning X 10 to 20 with tolerance 2 gives the range 8 to 22, so a second
		// item starting at 21 overlaps. Only the second item's endpoints are tested against this
		// range.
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

	internal override void Draw(Graphics graphics, PointF offset)
	{
		for (int j = 0; j < Count; j++)
		{
			this[j].__n5feceb66ffc86f38d952786c(graphics, offset);
			// Each item is labelled with its index at its xay X and xax Y, shifted by the offset.
			graphics.DrawString(j.ToString(), new Font("宋体", 3f), new SolidBrush(Color.Black), this[j].xay().X - offset.X, this[j].xax().Y - offset.Y);
		}
	}

	internal void Normalize()
	{
		for (int i = 0; i < Count; i++)
		{
			PointF pointF = this[i].xas();
			// xaq is called when xas lies after xau by X, with ties decided by Y; the list is then
			// sorted with LineBox.xao().
			if (pointF.X > this[i].xau().X)
			{
				this[i].xaq();
			}
			else
			{
				pointF = this[i].xas();
				if (pointF.X == this[i].xau().X)
				{
					pointF = this[i].xas();
					if (pointF.Y > this[i].xau().Y)
					{
						this[i].xaq();
					}
				}
			}
		}
		items.Sort(LineBox.xao());
	}

	internal void Arrange()
	{
		for (int i = 0; i < Count; i++)
		{
			PointF pointF = this[i].xas();
			// Same pattern as Normalize, but Y is compared first and X breaks ties, and the sort
			// uses the other LineBox comparer.
			if (pointF.Y > this[i].xau().Y)
			{
				this[i].xaq();
			}
			else
			{
				pointF = this[i].xas();
				if (pointF.Y == this[i].xau().Y)
				{
					pointF = this[i].xas();
					if (pointF.X > this[i].xau().X)
					{
						this[i].xaq();
					}
				}
			}
		}
		items.Sort(LineBox.__n5feceb66ffc86f38d952786c());
	}

	internal void Add(LineBox line)
	{
		// A duplicate is ignored entirely: the bounds are not updated and it is not forwarded to
		// the target.
		if (!this.Contains(line))
		{
			items.Add(line);
			minValue = Math.Min(minValue, line.hjz());
			maxValue = Math.Max(maxValue, line.hjz());
			if (hasTarget)
			{
				target.__n5feceb66ffc86f38d952786c(line);
			}
		}
	}

	internal bool Contains(LineBox line)
	{
		bool result = false;
		for (int i = 0; i < Count; i++)
		{
			if (LineBox.xan(this[i], line))
			{
				result = true;
				break;
			}
		}
		return result;
	}

	internal bool RemoveItem(LineBox line)
	{
		int num = Count - 1;
		bool result = false;
		// The scan runs from the end, so only the last matching item is removed.
		while (num >= 0)
		{
			if (LineBox.xan(this[num], line))
			{
				items.RemoveAt(num);
				result = true;
				break;
			}
			num--;
		}
		return result;
	}

	internal bool RemoveAll(LineList lines)
	{
		bool result = false;
		for (int i = 0; i < lines.Count; i++)
		{
			// For each entry in lines, at most one match is removed; the result is true if any
			// removal happened.
			result = (result | RemoveItem(lines[i]));
		}
		return result;
	}

	internal int Count
	{
		get
		{
			return items.Count;
		}
	}
}
