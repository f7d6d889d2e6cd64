/*
 * Moves overlapping data labels apart, using each label's angle to decide which way to push it.
 * Create builds a circular index of the labels from their mid angles. FindGroups then picks the
 * runs of labels that need separating: chains of neighbours that overlap or, when every checked
 * neighbour pair overlaps, runs of labels that share a push direction. ResolveGroups works outward
 * from each run's middle, pushing each label just past a growing union rectangle, and keeps going
 * past the run while the next neighbour still overlaps. Indices wrap around the label count, so a
 * run may cross the end of the index.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PageLayout
{
	private readonly PageIndex2 labels;

	/// <summary>
	/// Start and Length describe a run of consecutive labels; Start + Length may pass the label
	/// count because GetLabel wraps indices.
	/// </summary>
	private class PageSlot
	{
		public readonly int Start;
		public readonly int Length;

		public PageSlot(int start, int length)
		{
			this.Start = start;
			this.Length = length;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsEven()
		{
		    return Length % 2 == 0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public int GetMiddle()
		{
			if (!IsEven())
			{
				return Start + (int)System.Math.Floor((double)Length / 2.0);
			}
			return Start + Length / 2;
		}
	}

	private enum MoveDirection : int
	{
		Left,
		Right,
		Top,
		Bottom
	}

	private PageLayout(System.Collections.ArrayList items)
	{
		this.labels = BuildIndex(items);
	}

	/// <summary>
	/// A null or empty list leaves every label untouched.
	/// </summary>
	internal static void Create(System.Collections.ArrayList items)
	{
		PageLayout layout;
		if (items != null)
		{
			if (items.Count == 0)
			{
				return;
			}
			layout = new PageLayout(items);
			layout.Arrange();
		}
	}

	private void Arrange()
	{
		System.Collections.ArrayList groups = this.FindGroups();
		// Null means there are no labels, or no overlapping chain was found.
		if (groups == null)
		{
			return;
		}
		this.ResolveGroups(groups);
	}

	private System.Collections.ArrayList FindGroups()
	{
		int num = default(int);
		if (this.labels.alaj() == 0)
		{
			return null;
		}
		// Zero means every adjacent pair overlaps (or only one label exists), so grouping falls
		// back to push direction. Otherwise the overlap walk starts just after a gap, so no chain
		// is split where the index wraps.
		num = this.FindFirstSeparated();
		if (num != 0)
		{
			return this.GroupOverlaps(num);
		}
		return this.GroupByDirection();
	}

	/// <summary>
	/// Starting at the first direction change keeps a run from being cut at the wrap point. Trace
	/// for directions B,B,L,L,L: the walk starts at 2, records slot (2,3) on reaching index 0, then
	/// records slot (0,2) at the end.
	/// </summary>
	private System.Collections.ArrayList GroupByDirection()
	{
		System.Collections.ArrayList aRecords = new System.Collections.ArrayList(4);
		int num = this.FindDirectionChange();
		int startPageIndex = num;
		double num3 = this.GetAngle(num);
		MoveDirection startDirection = GetDirection(num3, true);
		int pageCount = 0;
		for (int i = 1; i < this.labels.alaj(); i++)
		{
			int pageIndex = this.NormalizeIndex(num + i);
			num3 = this.GetAngle(pageIndex);
			MoveDirection nextDirection = GetDirection(num3, true);
			if (nextDirection == startDirection)
			{
				pageCount++;
			}
			else
			{
				if (pageCount > 0)
				{
					// Only runs of two or more labels become slots; pageCount counts the labels
					// after the first one.
					aRecords.Add(new PageSlot(startPageIndex, pageCount + 1));
				}
				startPageIndex = pageIndex;
				pageCount = 0;
			}
			startDirection = nextDirection;
		}
		if (pageCount > 0)
		{
			aRecords.Add(new PageSlot(startPageIndex, pageCount + 1));
		}
		return aRecords;
	}

	private int FindDirectionChange()
	{
		int result = 0;
		double angle = this.GetAngle(result);
		MoveDirection firstDirection = GetDirection(angle, true);
		// When every label shares one direction, the result stays 0.
		for (int i = 0; i < this.labels.alaj(); i++)
		{
			angle = this.GetAngle(i);
			if (GetDirection(angle, true) != firstDirection)
			{
				result = i;
				break;
			}
		}
		return result;
	}

	private System.Collections.ArrayList GroupOverlaps(int startIndex)
	{
		System.Collections.ArrayList aRecords = new System.Collections.ArrayList();
		int firstPageIndex = startIndex;
		int pageCount = 0;
		DataLabelLayout rect = this.GetLabel(startIndex);
		for (int i = 1; i < this.labels.alaj(); i++)
		{
			int i2 = this.NormalizeIndex(startIndex + i);
			DataLabelLayout rect3 = this.GetLabel(i2);
			// Each label is compared with the one just before it, so a chain holds as long as
			// neighbours keep overlapping.
			if (Overlaps(rect, rect3))
			{
				pageCount++;
			}
			else
			{
				if (pageCount > 0)
				{
					aRecords.Add(new PageSlot(firstPageIndex, pageCount + 1));
				}
				firstPageIndex = i2;
				pageCount = 0;
			}
			rect = rect3;
		}
		if (pageCount > 0)
		{
			aRecords.Add(new PageSlot(firstPageIndex, pageCount + 1));
		}
		if (aRecords.Count > 0)
		{
			return aRecords;
		}
		return null;
	}

	private int FindFirstSeparated()
	{
		int num = 1;
		while (num < this.labels.alaj())
		{
			DataLabelLayout rect = this.GetLabel(num - 1);
			DataLabelLayout rect2 = this.GetLabel(num);
			if (!Overlaps(rect, rect2))
			{
				return num;
			}
			num++;
		}
		return 0;
	}

	private void ResolveGroups(System.Collections.ArrayList groups)
	{
		foreach (PageSlot slot in groups)
		{
			int next = slot.GetMiddle();
			// For an even Length the two middle labels form a pair; for an odd Length the middle
			// label alone seeds the union.
			int previous = slot.IsEven() ? next - 1 : next;
			RectangleF unionRect = this.SeparatePair(next, previous, slot.IsEven());
			// Two labels are pushed per step, one on each side. Length 5 from s seeds s+2 and
			// reaches s+1..s+3 and s+0..s+4; Length 4 seeds s+2 and s+1, then pushes s+3 and s.
			for (int num3 = 1; num3 <= (slot.Length - 1) / 2; num3++)
			{
				unionRect = this.PushLabel(next = next + 1, unionRect, true);
				unionRect = this.PushLabel(previous = previous - 1, unionRect, false);
			}
			// Labels beyond the run still get pushed while they overlap their inner neighbour.
			this.PushChain(next, unionRect, true);
			this.PushChain(previous, unionRect, false);
		}
	}

	private RectangleF SeparatePair(int firstIndex, int secondIndex, bool pair)
	{
		// An unpaired seed does not move; its bounds start the union.
		if (!pair)
		{
			return this.GetLabel(firstIndex).LabelBounds();
		}
		DataLabelLayout rect = this.GetLabel(firstIndex);
		DataLabelLayout rect2 = this.GetLabel(secondIndex);
		// Labels without a fallback anchor are never moved (see PushLabel). When both have one,
		// they are pushed in opposite directions from a zero-size point at the centre of their
		// overlap.
		if (rect.HasFallbackAnchor() && rect2.HasFallbackAnchor())
		{
			RectangleF rect3 = RectangleF.Intersect(rect.LabelBounds(), rect2.LabelBounds());
			float val = rect3.Left + rect3.Width / 2f;
			float val2 = rect3.Top + rect3.Height / 2f;
			RectangleF rectangleF = new RectangleF(val, val2, 0f, 0f);
			this.PushLabel(firstIndex, rectangleF, true);
			this.PushLabel(secondIndex, rectangleF, false);
		}
		else if (rect.HasFallbackAnchor())
		{
			this.PushLabel(firstIndex, rect2.LabelBounds(), true);
		}
		else if (rect2.HasFallbackAnchor())
		{
			this.PushLabel(secondIndex, rect.LabelBounds(), false);
		}
		// The push results are discarded; the union is read from both labels after any moves.
		return RectangleF.Union(rect.LabelBounds(), rect2.LabelBounds());
	}

	private void PushChain(int index, System.Drawing.RectangleF bounds, bool forward)
	{
		// At most count - 1 steps, and the walk stops at the first neighbour that does not overlap
		// the current label.
		for (int count = 1; count < this.labels.alaj(); count++)
		{
			if (!Overlaps(this.GetLabel(index), this.GetLabel(index + (forward ? 1 : (-1)))))
			{
				return;
			}
			index = ((!forward) ? (index - 1) : (index + 1));
			bounds = this.PushLabel(index, bounds, forward);
		}
	}

	/// <summary>
	/// Places the label just beyond the matching edge of bounds plus a gap. For Right with
	/// bounds.Right 100, label Left 90 and padding 8 divided by 2, offsetX is 100 - 90 + 4 = 14, so
	/// the label's Left becomes 104.
	/// </summary>
	private RectangleF PushLabel(int index, RectangleF bounds, bool forward)
	{
		DataLabelLayout rect = this.GetLabel(index);
		if (!rect.HasFallbackAnchor())
		{
			return RectangleF.Union(bounds, rect.LabelBounds());
		}
		MoveDirection mDir = GetDirection(this.GetAngle(index), forward);
		float offsetX = 0f;
		float offsetY = 0f;
		float paddingX = rect.LabelPadding();
		// The gap is a quarter of the padding when AngleMath.aixr on the span is true, and half of
		// it otherwise.
		float gapX = paddingX / (AngleMath.aixr(bounds.Width) ? 4 : 2);
		float paddingY = rect.LabelPadding();
		float gapY = paddingY / (AngleMath.aixr(bounds.Height) ? 4 : 2);
		switch (mDir)
		{
		case MoveDirection.Left:
			offsetX = bounds.Left - rect.LabelBounds().Right - gapX;
			break;
		case MoveDirection.Right:
			offsetX = bounds.Right - rect.LabelBounds().Left + gapX;
			break;
		case MoveDirection.Top:
			offsetY = bounds.Top - rect.LabelBounds().Bottom - gapY;
			break;
		case MoveDirection.Bottom:
			offsetY = bounds.Bottom - rect.LabelBounds().Top + gapY;
			break;
		}
		rect.MoveBy(offsetX, offsetY);
		rect.IsVisible = true;
		// The returned union includes the moved label, so the next push lands beyond it.
		return RectangleF.Union(bounds, rect.LabelBounds());
	}

	private int NormalizeIndex(int index)
	{
		// Wraps into 0..count-1: with 5 labels, -1 gives 4, 7 gives 2, and -7 gives -2 and then 3.
		if (Math.Abs(index) >= this.labels.alaj())
		{
			index %= this.labels.alaj();
		}
		if (index < 0)
		{
			index += this.labels.alaj();
		}
		return index;
	}

	private DataLabelLayout GetLabel(int index)
	{
		return (DataLabelLayout)this.labels.alam(this.NormalizeIndex(index));
	}

	private double GetAngle(int index)
	{
		return AngleMath.aixu(AngleFactory.alcw((double)this.labels.alap(this.NormalizeIndex(index))));
	}

	private static MoveDirection GetDirection(double angle, bool forward)
	{
		// The circle splits into four 90-degree sectors centred on 0, 90, 180 and 270. A backward
		// push gets the opposite of the forward direction; for example 100 degrees gives Left
		// forward and Right backward.
		if (angle >= 315.0 || angle < 45.0)
		{
			return forward ? MoveDirection.Bottom : MoveDirection.Top;
		}
		if (angle >= 45.0 && angle < 135.0)
		{
			return forward ? MoveDirection.Left : MoveDirection.Right;
		}
		if (angle >= 135.0 && angle < 225.0)
		{
			return forward ? MoveDirection.Top : MoveDirection.Bottom;
		}
		// Anything from 225 up to 315 lands here.
		return forward ? MoveDirection.Right : MoveDirection.Left;
	}

	private static PageIndex2 BuildIndex(System.Collections.ArrayList items)
	{
		PageIndex2 index = new PageIndex2();
		IEnumerator enumerator = items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DataLabelLayout label = (DataLabelLayout)enumerator.Current;
				// Each label is stored under an integer position computed from its mid angle.
				int position = (int)AngleFactory.aldk(AngleMath.aixu(label.MidAngleValue()));
				index.alam(position, label);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return index;
	}

	private static bool Overlaps(DataLabelLayout first, DataLabelLayout second)
	{
		// Rectangles that only touch edges intersect with zero width, which counts as no overlap.
		return !RectangleF.Intersect(first.LabelBounds(), second.LabelBounds()).IsEmpty;
	}
}
