using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

internal partial class BoxLayout : ElementBase3
{
	/// <summary>
	/// The order bounds start at the ends of the 16-bit range, so the first AddBox sets both
	/// minOrder and maxOrder to that segment's Order.
	/// </summary>
	internal BoxLayout()
	{
		maxOrder = -32768;
		minOrder = 32767;
		boxes = new ArrayList();
	}

	/// <summary>
	/// Same as the default constructor, but it also keeps the panel and sets updatesPanel, so
	/// AddBox reports each new segment's bounds to it.
	/// </summary>
	internal BoxLayout(LayoutPanel lineCountIdentity)
	{
		maxOrder = -32768;
		minOrder = 32767;
		boxes = new ArrayList();
		layoutPanel = lineCountIdentity;
		updatesPanel = true;
	}

	internal LineSegment this[int index]
	{
		get
		{
			return (LineSegment)this.boxes[index];
		}
		// Only existing slots can be replaced; an index at or past BoxCount throws
		// ArgumentException instead of growing the list.
		set
		{
			if (index < BoxCount)
			{
				this.boxes[index] = value;
			}
			else
			{
				throw new ArgumentException("");
			}
		}
	}

	/// <summary>
	/// After sorting, consecutive segments whose start coordinates across the line direction differ
	/// by less than 3 form a group, and each group goes to MergeGroup. Index i-1 is removed once
	/// i-1 and i have been merged, so removal waits until all groups are done; the indices are
	/// sorted first, then removed.
	/// </summary>
	internal void MergeInto(bool horizontal, BoxLayout other)
	{
		ArrayList group = new ArrayList();
		ArrayList removed = new ArrayList();
		this.SortForMerge(horizontal, other);
		int index = 1;
		while (index < BoxCount)
		{
			group.Clear();
			while (true)
			{
				LineSegment previous = this[index - 1];
				LineSegment current = this[index];
				bool aligned;
				if (horizontal)
				{
					aligned = Math.Abs(previous.Start.Y - current.Start.Y) < 3f;
				}
				else
				{
					aligned = Math.Abs(previous.Start.X - current.Start.X) < 3f;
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
				if (index == BoxCount)
				{
					break;
				}
			}
			this.MergeGroup(horizontal, this, other, group, removed);
			// This skips the first non-aligned segment, so that segment becomes the previous
			// element of the next group.
			index++;
		}
		removed.Sort(Utilities.CreateComparer());
		for (int j = 0; j < removed.Count; j++)
		{
			this.boxes.RemoveAt((int)removed[j]);
		}
	}

	/// <summary>
	/// The group's members are ordered along the line by their left or top point. Each adjacent
	/// pair with similar colours and a gap under twice GetCrossingGap is merged. The merged segment
	/// replaces the later slot, so it is compared with the next member in the following step and
	/// runs of segments chain together.
	/// </summary>
	private void MergeGroup(bool horizontal, BoxLayout target, BoxLayout other, ArrayList group, ArrayList removed)
	{
		float[] positions = new float[group.Count];
		if (horizontal)
		{
			for (int i = 0; i < group.Count; i++)
			{
				positions[i] = target[(int)group[i]].LeftPoint.X;
			}
		}
		else
		{
			for (int i = 0; i < group.Count; i++)
			{
				positions[i] = target[(int)group[i]].TopPoint.Y;
			}
		}
		int[] order = Utilities.SortIndices(positions);
		for (int k = 1; k < group.Count; k++)
		{
			LineSegment previous = target[(int)group[order[k - 1]]];
			LineSegment current = target[(int)group[order[k]]];
			float distance;
			if (horizontal)
			{
				distance = Math.Min(Math.Abs(previous.Start.X - current.Start.X), Math.Abs(previous.End.X - current.Start.X));
			}
			else
			{
				distance = Math.Min(Math.Abs(previous.Start.Y - current.Start.Y), Math.Abs(previous.End.Y - current.Start.Y));
			}
			bool merge = Utilities.AreColorsSimilar(previous.LineColor, current.LineColor) && distance < 2f * this.GetCrossingGap(horizontal, previous, current, other);
			if (merge)
			{
				target[(int)group[order[k]]] = LineSegment.Merge(current, previous);
				removed.Add((int)group[order[k - 1]]);
			}
		}
	}

	/// <summary>
	/// Segments in this layout are sorted along the cross axis so that parallel lines come next to
	/// each other, and the other layout's segments are sorted the other way.
	/// </summary>
	private void SortForMerge(bool horizontal, BoxLayout other)
	{
		if (horizontal)
		{
			this.SortBoxesVertically();
			other.SortBoxes();
			return;
		}
		this.SortBoxes();
		other.SortBoxesVertically();
	}

	/// <summary>
	/// The first segment in other whose start lies between first's far end and second's near end,
	/// widened by that segment's width, counts as the crossing line. For example, widths 1, 1 and a
	/// crossing width 2 give 4, so MergeGroup merges when the gap is below 8. The result is 0 plus
	/// both widths when nothing crosses.
	/// </summary>
	private float GetCrossingGap(bool horizontal, LineSegment first, LineSegment second, BoxLayout other)
	{
		float crossingWidth = 0f;
		if (horizontal)
		{
			for (int i = 0; i < other.BoxCount; i++)
			{
				LineSegment crossing = other[i];
				if (crossing.Start.X <= second.LeftPoint.X + crossing.Width && crossing.Start.X >= first.RightPoint.X - crossing.Width)
				{
					crossingWidth = crossing.Width;
					break;
				}
			}
		}
		else
		{
			for (int i = 0; i < other.BoxCount; i++)
			{
				LineSegment crossing = other[i];
				if (crossing.Start.Y <= first.BottomPoint.Y + crossing.Width && crossing.Start.Y >= second.TopPoint.Y - crossing.Width)
				{
					crossingWidth = crossing.Width;
					break;
				}
			}
		}
		return crossingWidth + first.Width + second.Width;
	}

	/// <summary>
	/// Overlapping, similar-coloured neighbours lying within half their summed widths are
	/// repeatedly fused into one line centred between them, until a pass changes nothing.
	/// </summary>
	internal void BuildBoxes(bool horizontal)
	{
		if (horizontal)
		{
			this.SortBoxesVertically();
		}
		else
		{
			this.SortBoxes();
		}
		bool merged;
		do
		{
			ArrayList removed = new ArrayList();
			merged = false;
			// Walking down from the end collects removed indices in descending order, so each
			// RemoveAt leaves the indices still waiting to be removed valid.
			for (int i = BoxCount - 1; i >= 1; i--)
			{
				LineSegment current = this[i];
				LineSegment previous = this[i - 1];
				LineSegment combined = null;
				float offset = 0f;
				if (!Overlaps(horizontal, current, previous, current.Width + previous.Width))
				{
					continue;
				}
				if (!Utilities.AreColorsSimilar(current.LineColor, previous.LineColor))
				{
					continue;
				}
				if (horizontal)
				{
					if (!(current.Start.Y - previous.Start.Y <= (current.Width + previous.Width) / 2f))
					{
						continue;
					}
					// For example, starts at Y 10 and 11 with widths 2 and 2 pass the check (1 <=
					// 2), giving a line at y = 10.5 and width 2 + 1 = 3.
					offset = current.Start.Y - previous.Start.Y;
					float y = previous.Start.Y + offset / 2f;
					combined = new LineSegment(new PointF(Math.Min(current.LeftPoint.X, previous.LeftPoint.X), y), new PointF(Math.Max(current.RightPoint.X, previous.RightPoint.X), y));
				}
				else
				{
					if (!(current.Start.X - previous.Start.X <= (current.Width + previous.Width) / 2f))
					{
						continue;
					}
					offset = (current.Start.X - previous.Start.X) / 2f;
					float x = previous.Start.X + offset;
					combined = new LineSegment(new PointF(x, Math.Min(current.TopPoint.Y, previous.TopPoint.Y)), new PointF(x, Math.Max(current.BottomPoint.Y, previous.BottomPoint.Y)));
				}
				removed.Add(i);
				combined.Width = (current.Width + previous.Width) / 2f + offset;
				combined.Order = Math.Min(current.Order, previous.Order);
				combined.LineColor = current.LineColor;
				this[i - 1] = combined;
				merged = true;
			}
			for (int j = 0; j < removed.Count; j++)
			{
				this.boxes.RemoveAt((int)removed[j]);
			}
		}
		while (merged);
	}

	/// <summary>
	/// The range of first is widened by tolerance at both ends. The segments count as overlapping
	/// when either endpoint of second falls inside it; for example, first 0..10 with tolerance 3
	/// accepts second 12..20.
	/// </summary>
	private static bool Overlaps(bool horizontal, LineSegment first, LineSegment second, float tolerance)
	{
		float low;
		float high;
		float secondStart;
		float secondEnd;
		if (horizontal)
		{
			low = first.LeftPoint.X - tolerance;
			high = first.RightPoint.X + tolerance;
			secondStart = second.LeftPoint.X;
			secondEnd = second.RightPoint.X;
		}
		else
		{
			low = first.TopPoint.Y - tolerance;
			high = first.BottomPoint.Y + tolerance;
			secondStart = second.TopPoint.Y;
			secondEnd = second.BottomPoint.Y;
		}
		if (secondStart >= low && secondStart <= high)
		{
			return true;
		}
		if (!(secondEnd >= low))
		{
			return false;
		}
		return secondEnd <= high;
	}

	/// <summary>
	/// Draws each segment and writes its list index in a small black font at its left and top
	/// point, moved by offset.
	/// </summary>
	internal override void DrawLabels(Graphics graphics, PointF offset)
	{
		for (int i = 0; i < BoxCount; i++)
		{
			this[i].Draw(graphics, offset);
			graphics.DrawString(i.ToString(), new Font("", 3f), new SolidBrush(Color.Black), this[i].LeftPoint.X - offset.X, this[i].TopPoint.Y - offset.Y);
		}
	}

	/// <summary>
	/// The segments are first flipped so Start is the leftmost point, or the upper one for vertical
	/// lines, so the comparer compares consistent ends.
	/// </summary>
	internal void SortBoxes()
	{
		for (int i = 0; i < BoxCount; i++)
		{
			PointF start = this[i].Start;
			if (start.X > this[i].End.X)
			{
				this[i].Reverse();
			}
			else if (start.X == this[i].End.X && start.Y > this[i].End.Y)
			{
				this[i].Reverse();
			}
		}
		boxes.Sort(LineSegment.XComparer());
	}

	/// <summary>
	/// The segments are first flipped so Start is the upper point, or the left one for horizontal
	/// lines.
	/// </summary>
	internal void SortBoxesVertically()
	{
		for (int i = 0; i < BoxCount; i++)
		{
			PointF start = this[i].Start;
			if (start.Y > this[i].End.Y)
			{
				this[i].Reverse();
			}
			else if (start.Y == this[i].End.Y && start.X > this[i].End.X)
			{
				this[i].Reverse();
			}
		}
		boxes.Sort(LineSegment.YComparer());
	}

	/// <summary>
	/// A segment already present is ignored, so the order range and the panel bounds change only
	/// for new segments.
	/// </summary>
	internal void AddBox(LineSegment segment)
	{
		if (!ContainsBox(segment))
		{
			boxes.Add(segment);
			minOrder = Math.Min(minOrder, segment.Order);
			maxOrder = Math.Max(maxOrder, segment.Order);
			if (updatesPanel)
			{
				layoutPanel.UpdateBounds(segment);
			}
		}
	}

	internal bool ContainsBox(LineSegment segment)
	{
		bool result = false;
		for (int i = 0; i < BoxCount; i++)
		{
			if (this[i] == segment)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// The search runs from the end, so only the last matching entry is removed.
	/// </summary>
	internal bool RemoveBox(LineSegment segment)
	{
		bool result = false;
		for (int i = BoxCount - 1; i >= 0; i--)
		{
			if (this[i] == segment)
			{
				boxes.RemoveAt(i);
				result = true;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Removes each of other's segments from this layout and returns true if at least one removal
	/// happened.
	/// </summary>
	internal bool ContainsAll(BoxLayout other)
	{
		bool removedAny = false;
		for (int i = 0; i < other.BoxCount; i++)
		{
			removedAny |= this.RemoveBox(other[i]);
		}
		return removedAny;
	}

	internal int BoxCount
	{
		get
		{
			return this.boxes.Count;
		}
	}
}
