/*
 * Keeps a set of styled line sides, without duplicates, and tidies them. Sides that nearly touch
 * along one line, or run side by side a small distance apart, are merged into single sides. AddBox
 * fills the list, skips sides already present, tracks the layer range and, when a context was
 * given, passes each new side on to it. AlignBoxes and MergeNeighbours both sort first, because
 * their neighbour tests only compare entries that sit next to each other after sorting.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class RectSideList : LayoutBase
{
	/// <summary>
	/// Start at the opposite extremes so the first AddBox sets both bounds; removals never shrink
	/// them.
	/// </summary>
	private int maxLayer = -32768;

	private int minLayer = 32767;

	private ArrayList items = new ArrayList();

	private LayoutContext2 context;

	private bool notifyContext;

	/// <summary>
	/// Without a context, notifyContext stays false and AddBox never touches the context field.
	/// </summary>
	internal RectSideList()
	{
	}

	internal RectSideList(LayoutContext2 context)
	{
		this.context = context;
		notifyContext = true;
	}

	internal RectSide this[int index]
	{
		get
		{
			return (RectSide)items[index];
		}
		set
		{
			// The setter only replaces existing entries and cannot append; an index at or past
			// ItemCount throws.
			if (index < ItemCount)
			{
				items[index] = value;
				return;
			}
			throw new ArgumentException(PdfNamedAction.DecryptString("", 14));
		}
	}

	internal int ItemCount
	{
		get
		{
			return items.Count;
		}
	}

	/// <summary>
	/// The sides are grouped in runs whose start coordinates across the line differ by less than 3
	/// units. Each run is then merged along the line. Indices freed by merges are collected and
	/// removed only at the end, so indices stay valid while groups are processed.
	/// </summary>
	internal void AlignBoxes(bool horizontal, RectSideList crossing)
	{
		SortBoth(horizontal, crossing);
		ArrayList group = new ArrayList();
		ArrayList removed = new ArrayList();
		int i = 1;
		while (i < ItemCount)
		{
			group.Clear();
			bool near;
			do
			{
				RectSide previous = this[i - 1];
				RectSide current = this[i];
				near = horizontal
					? Math.Abs(previous.GetStart().Y - current.GetStart().Y) < 3f
					: Math.Abs(previous.GetStart().X - current.GetStart().X) < 3f;
				// A run grows while each next side is near the previous one; when the first pair
				// is not near, the group stays empty and AlignGroup does nothing.
				if (near)
				{
					if (!group.Contains(i - 1))
					{
						group.Add(i - 1);
					}
					if (!group.Contains(i))
					{
						group.Add(i);
					}
					i++;
					if (i == ItemCount)
					{
						break;
					}
				}
			}
			while (near);
			AlignGroup(horizontal, this, crossing, group, removed);
			i++;
		}
		removed.Sort(GeometryUtil.IndexComparer());
		for (int j = 0; j < removed.Count; j++)
		{
			items.RemoveAt((int)removed[j]);
		}
	}

	/// <summary>
	/// Orders the group along the line and tests each consecutive pair. On a merge, the result
	/// replaces the later entry, so it becomes "first" for the next pair and a chain of touching
	/// pieces collapses into one side. The earlier index goes into removed.
	/// </summary>
	private void AlignGroup(bool horizontal, RectSideList target, RectSideList crossing, ArrayList group, ArrayList removed)
	{
		float[] positions = new float[group.Count];
		if (horizontal)
		{
			for (int i = 0; i < group.Count; i++)
			{
				positions[i] = target[(int)group[i]].GetLeft().X;
			}
		}
		else
		{
			for (int i = 0; i < group.Count; i++)
			{
				positions[i] = target[(int)group[i]].GetTop().Y;
			}
		}
		int[] order = GeometryUtil.SortedIndices(positions);
		for (int j = 1; j < group.Count; j++)
		{
			RectSide first = target[(int)group[order[j - 1]]];
			RectSide second = target[(int)group[order[j]]];
			float gap = horizontal
				? Math.Min(Math.Abs(first.GetStart().X - second.GetStart().X), Math.Abs(first.GetEnd().X - second.GetStart().X))
				: Math.Min(Math.Abs(first.GetStart().Y - second.GetStart().Y), Math.Abs(first.GetEnd().Y - second.GetStart().Y));
			// Example with widths 1 and 1 and no crossing side in the gap: the tolerance is 2, so
			// pieces merge when the gap is under 4.
			bool merge = GeometryUtil.SameStyle(first.GetStyle(), second.GetStyle()) && gap < 2f * GetTolerance(horizontal, first, second, crossing);
			if (merge)
			{
				target[(int)group[order[j]]] = RectSide.Merge(second, first);
				removed.Add((int)group[order[j - 1]]);
			}
		}
	}

	private void SortBoth(bool horizontal, RectSideList crossing)
	{
		if (horizontal)
		{
			SortByY();
			crossing.SortByX();
		}
		else
		{
			SortByX();
			crossing.SortByY();
		}
	}

	/// <summary>
	/// Adds to the two widths the width of the first crossing side whose start lies in the gap
	/// between the pair, widened by that side's own width. This lets a crossing line sitting in the
	/// gap be bridged.
	/// </summary>
	private float GetTolerance(bool horizontal, RectSide first, RectSide second, RectSideList crossing)
	{
		float extra = 0f;
		if (horizontal)
		{
			for (int i = 0; i < crossing.ItemCount; i++)
			{
				RectSide side = crossing[i];
				if (side.GetStart().X <= second.GetLeft().X + side.GetWidth() && side.GetStart().X >= first.GetRight().X - side.GetWidth())
				{
					extra = side.GetWidth();
					break;
				}
			}
		}
		else
		{
			for (int i = 0; i < crossing.ItemCount; i++)
			{
				RectSide side = crossing[i];
				if (side.GetStart().Y <= first.GetBottom().Y + side.GetWidth() && side.GetStart().Y >= second.GetTop().Y - side.GetWidth())
				{
					extra = side.GetWidth();
					break;
				}
			}
		}
		return extra + first.GetWidth() + second.GetWidth();
	}

	/// <summary>
	/// The list is scanned from the end and each side is combined with its predecessor when they
	/// overlap lengthwise, share a style and lie within half their summed widths across. Passes
	/// repeat until none merges.
	/// </summary>
	internal void MergeNeighbours(bool horizontal)
	{
		if (horizontal)
		{
			SortByY();
		}
		else
		{
			SortByX();
		}
		bool merged;
		do
		{
			ArrayList removed = new ArrayList();
			merged = false;
			for (int i = ItemCount - 1; i >= 1; i--)
			{
				RectSide current = this[i];
				RectSide previous = this[i - 1];
				RectSide combined = null;
				float shift = 0f;
				if (Overlaps(horizontal, current, previous, current.GetWidth() + previous.GetWidth()) && GeometryUtil.SameStyle(current.GetStyle(), previous.GetStyle()))
				{
					if (horizontal)
					{
						// Horizontal example: previous at Y 10 and current at Y 11, widths 2 and
						// 2. The difference 1 is at most 2, so shift is 1, the midline is 10.5,
						// and the width becomes 2 + 1 = 3.
						if (current.GetStart().Y - previous.GetStart().Y <= (current.GetWidth() + previous.GetWidth()) / 2f)
						{
							shift = current.GetStart().Y - previous.GetStart().Y;
							float middle = previous.GetStart().Y + shift / 2f;
							combined = new RectSide(new PointF(Math.Min(current.GetLeft().X, previous.GetLeft().X), middle), new PointF(Math.Max(current.GetRight().X, previous.GetRight().X), middle));
						}
					}
					else if (current.GetStart().X - previous.GetStart().X <= (current.GetWidth() + previous.GetWidth()) / 2f)
					{
						shift = (current.GetStart().X - previous.GetStart().X) / 2f;
						float middle = previous.GetStart().X + shift;
						combined = new RectSide(new PointF(middle, Math.Min(current.GetTop().Y, previous.GetTop().Y)), new PointF(middle, Math.Max(current.GetBottom().Y, previous.GetBottom().Y)));
					}
				}
				if (combined != null)
				{
					// Indices are added in descending order, so removing them in sequence does not
					// shift the ones still to come.
					removed.Add(i);
					combined.SetWidth((current.GetWidth() + previous.GetWidth()) / 2f + shift);
					combined.SetLayer(Math.Min(current.GetLayer(), previous.GetLayer()));
					combined.SetStyle(current.GetStyle());
					// The combined side takes the predecessor's slot, so the next iteration
					// compares it with the side before it.
					this[i - 1] = combined;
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

	/// <summary>
	/// True when either end of the second side lies within the first side's extent widened by
	/// tolerance on both ends. A second side whose ends both lie beyond that range is not counted.
	/// </summary>
	private static bool Overlaps(bool horizontal, RectSide first, RectSide second, float tolerance)
	{
		float low;
		float high;
		float start;
		float end;
		if (horizontal)
		{
			low = first.GetLeft().X - tolerance;
			high = first.GetRight().X + tolerance;
			start = second.GetLeft().X;
			end = second.GetRight().X;
		}
		else
		{
			low = first.GetTop().Y - tolerance;
			high = first.GetBottom().Y + tolerance;
			start = second.GetTop().Y;
			end = second.GetBottom().Y;
		}
		if (start >= low && start <= high)
		{
			return true;
		}
		return end >= low && end <= high;
	}

	internal override void DrawLabels(Graphics graphics, PointF offset)
	{
		for (int i = 0; i < ItemCount; i++)
		{
			this[i].Draw(graphics, offset);
			// Labels each side with its list index at its top-left corner, shifted by the offset.
			graphics.DrawString(i.ToString(), new Font(PdfNamedAction.DecryptString("", 16), 3f), new SolidBrush(Color.Black), this[i].GetLeft().X - offset.X, this[i].GetTop().Y - offset.Y);
		}
	}

	/// <summary>
	/// Each side is first turned so that it starts at its smaller X, or at its smaller Y when the X
	/// values tie, before sorting.
	/// </summary>
	internal void SortByX()
	{
		for (int i = 0; i < ItemCount; i++)
		{
			PointF start = this[i].GetStart();
			if (start.X > this[i].GetEnd().X)
			{
				this[i].Reverse();
			}
			else if (start.X == this[i].GetEnd().X && start.Y > this[i].GetEnd().Y)
			{
				this[i].Reverse();
			}
		}
		items.Sort(RectSide.XComparer());
	}

	/// <summary>
	/// Each side is first turned so that it starts at its smaller Y, or at its smaller X when the Y
	/// values tie.
	/// </summary>
	internal void SortByY()
	{
		for (int i = 0; i < ItemCount; i++)
		{
			PointF start = this[i].GetStart();
			if (start.Y > this[i].GetEnd().Y)
			{
				this[i].Reverse();
			}
			else if (start.Y == this[i].GetEnd().Y && start.X > this[i].GetEnd().X)
			{
				this[i].Reverse();
			}
		}
		items.Sort(RectSide.YComparer());
	}

	internal void AddBox(RectSide side)
	{
		if (ContainsBox(side))
		{
			return;
		}
		items.Add(side);
		minLayer = Math.Min(minLayer, side.GetLayer());
		maxLayer = Math.Max(maxLayer, side.GetLayer());
		if (notifyContext)
		{
			context.AddSide(side);
		}
	}

	internal bool ContainsBox(RectSide side)
	{
		for (int i = 0; i < ItemCount; i++)
		{
			if (RectSide.AreEqual(this[i], side))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Searches from the end and removes only one matching entry.
	/// </summary>
	internal bool RemoveBox(RectSide side)
	{
		for (int i = ItemCount - 1; i >= 0; i--)
		{
			if (RectSide.AreEqual(this[i], side))
			{
				items.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true if at least one side of the other list was found and removed here.
	/// </summary>
	internal bool RemoveAll(RectSideList other)
	{
		bool removed = false;
		for (int i = 0; i < other.ItemCount; i++)
		{
			removed |= RemoveBox(other[i]);
		}
		return removed;
	}
}
