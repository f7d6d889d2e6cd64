/// <summary>
/// Spreads apart layout items whose rectangles overlap, treating the items as a ring so that
/// indices wrap through Normalize. Arrange builds a keyed collection from the list, then Run finds
/// spans of consecutive items. When some adjacent pair does not overlap, a span is a run of
/// pairwise-overlapping neighbours, found starting at that gap. Otherwise a span is a run of items
/// whose angles give the same move direction. SeparateSpans then works outward from each span's
/// middle, moving one side forward and the other backward while growing a union rectangle, and
/// finally pushes any still-overlapping neighbours past the span ends.
/// </summary>
internal class ItemArranger
{
	private readonly ItemCollection items;

	private ItemArranger(System.Collections.ArrayList layoutItems)
	{
		items = BuildCollection(layoutItems);
	}

	internal static void Arrange(System.Collections.ArrayList layoutItems)
	{
		ItemArranger arranger;
		if (layoutItems == null)
		{
			return;
		}
		if (layoutItems.Count == 0)
		{
			return;
		}
		arranger = new ItemArranger(layoutItems);
		arranger.Run();
	}

	private void Run()
	{
		// FindSpans returns null when there are no items or no overlap span was found; the
		// direction path always returns a list, possibly empty.
		System.Collections.ArrayList spans = FindSpans();
		if (spans == null)
		{
			return;
		}
		SeparateSpans(spans);
	}

	private System.Collections.ArrayList FindSpans()
	{
		if (items.aliw() == 0)
		{
			return null;
		}
		// Zero means every adjacent pair overlaps (or there is at most one item), so no gap exists
		// to start an overlap search from.
		int start = FindFirstSeparatedIndex();
		if (start != 0)
		{
			return FindOverlapSpans(start);
		}
		return FindDirectionSpans();
	}

	private System.Collections.ArrayList FindDirectionSpans()
	{
		System.Collections.ArrayList spans = new System.Collections.ArrayList(4);
		// Starting at the first direction change means a run that wraps past index 0 is not split
		// in two.
		int start = FindDirectionChange();
		int spanStart = start;
		double angle = GetAngle(start);
		ItemArranger.MoveDirection previous = GetDirection(angle, true);
		// Counts matching adjacent pairs, so a span holds count + 1 items: pairs at 3-4 and 4-5
		// give count 2 and Span(3, 3).
		int count = 0;
		for (int offset = 1; offset < items.aliw(); offset++)
		{
			int index = Normalize(start + offset);
			angle = GetAngle(index);
			ItemArranger.MoveDirection current = GetDirection(angle, true);
			if (current == previous)
			{
				count++;
			}
			else
			{
				if (count > 0)
				{
					spans.Add(new ItemArranger.Span(spanStart, count + 1));
				}
				spanStart = index;
				count = 0;
			}
			previous = current;
		}
		if (count > 0)
		{
			spans.Add(new ItemArranger.Span(spanStart, count + 1));
		}
		return spans;
	}

	private int FindDirectionChange()
	{
		ItemArranger.MoveDirection first = GetDirection(GetAngle(0), true);
		for (int index = 0; index < items.aliw(); index++)
		{
			ItemArranger.MoveDirection current = GetDirection(GetAngle(index), true);
			if (current != first)
			{
				return index;
			}
		}
		// Zero is returned both when item 0 itself differs and when all items share one direction.
		return 0;
	}

	private System.Collections.ArrayList FindOverlapSpans(int start)
	{
		System.Collections.ArrayList spans = new System.Collections.ArrayList();
		int spanStart = start;
		int count = 0;
		LayoutItem previous = GetItem(start);
		// Starting at a gap means the first run counted is never the tail of one that wraps around
		// the end.
		for (int offset = 1; offset < items.aliw(); offset++)
		{
			int index = Normalize(start + offset);
			LayoutItem current = GetItem(index);
			if (Overlaps(previous, current))
			{
				count++;
			}
			else
			{
				if (count > 0)
				{
					spans.Add(new ItemArranger.Span(spanStart, count + 1));
				}
				spanStart = index;
				count = 0;
			}
			previous = current;
		}
		if (count > 0)
		{
			spans.Add(new ItemArranger.Span(spanStart, count + 1));
		}
		if (spans.Count > 0)
		{
			return spans;
		}
		return null;
	}

	private int FindFirstSeparatedIndex()
	{
		for (int index = 1; index < items.aliw(); index++)
		{
			LayoutItem previous = GetItem(index - 1);
			LayoutItem current = GetItem(index);
			if (!Overlaps(previous, current))
			{
				return index;
			}
		}
		return 0;
	}

	private void SeparateSpans(System.Collections.ArrayList spans)
	{
		foreach (ItemArranger.Span span in spans)
		{
			// For odd lengths forward and backward are the same middle item; for even lengths they
			// are the two middle items, e.g. Span(3, 4) gives forward 5 and backward 4.
			int forward = span.GetMidpoint();
			int backward = span.IsEvenLength() ? forward - 1 : forward;
			System.Drawing.RectangleF bounds = SeparatePair(forward, backward, span.IsEvenLength());
			// Each step moves one more item on each side, so Span(3, 5) moves 6, 7 forward and 4,
			// 3 backward, covering the whole span; indices past the end wrap in GetItem.
			for (int step = 1; step <= (span.Length - 1) / 2; step++)
			{
				bounds = MoveItem(++forward, bounds, true);
				bounds = MoveItem(--backward, bounds, false);
			}
			PushNeighbours(forward, bounds, true);
			PushNeighbours(backward, bounds, false);
		}
	}

	private System.Drawing.RectangleF SeparatePair(int first, int second, bool isPair)
	{
		// A single middle item stays put and its rectangle seeds the growing bounds.
		if (!isPair)
		{
			return GetItem(first).aqam();
		}
		LayoutItem firstItem = GetItem(first);
		LayoutItem secondItem = GetItem(second);
		if (firstItem.aqaq() && secondItem.aqaq())
		{
			System.Drawing.RectangleF overlap = System.Drawing.RectangleF.Intersect(firstItem.aqam(), secondItem.aqam());
			float x = overlap.Left + overlap.Width / 2f;
			float y = overlap.Top + overlap.Height / 2f;
			// A zero-size rectangle at the centre of the overlap lets both items move apart from
			// the same point.
			System.Drawing.RectangleF center = new System.Drawing.RectangleF(x, y, 0f, 0f);
			MoveItem(first, center, true);
			MoveItem(second, center, false);
		}
		else if (firstItem.aqaq())
		{
			MoveItem(first, secondItem.aqam(), true);
		}
		else if (secondItem.aqaq())
		{
			MoveItem(second, firstItem.aqam(), false);
		}
		// Only the items whose aqaq() is true are moved; the union of both rectangles is taken
		// after any move.
		return System.Drawing.RectangleF.Union(firstItem.aqam(), secondItem.aqam());
	}

	private void PushNeighbours(int index, System.Drawing.RectangleF bounds, bool forward)
	{
		// Limits the walk to one lap of the ring, stopping early at the first neighbour that does
		// not overlap.
		for (int step = 1; step < items.aliw(); step++)
		{
			int next = index + (forward ? 1 : (-1));
			LayoutItem current = GetItem(index);
			LayoutItem neighbour = GetItem(next);
			if (!Overlaps(current, neighbour))
			{
				return;
			}
			index = next;
			bounds = MoveItem(index, bounds, forward);
		}
	}

	private System.Drawing.RectangleF MoveItem(int index, System.Drawing.RectangleF bounds, bool forward)
	{
		LayoutItem item = GetItem(index);
		if (!item.aqaq())
		{
			// Items whose aqaq() is false are not moved but still widen the bounds, so later items
			// are placed past them.
			return System.Drawing.RectangleF.Union(bounds, item.aqam());
		}
		ItemArranger.MoveDirection direction = GetDirection(GetAngle(index), forward);
		float dx = 0f;
		float dy = 0f;
		// The gap is aqah() divided by 4 or 2 depending on ajfw of the bounds size.
		float horizontalGap = item.aqah() / (MathHelper2.ajfw((double)bounds.Width) ? 4 : 2);
		float verticalGap = item.aqah() / (MathHelper2.ajfw((double)bounds.Height) ? 4 : 2);
		switch (direction)
		{
		case ItemArranger.MoveDirection.Left:
			// Places the item's right edge one gap left of the bounds: bounds.Left 100, item Right
			// 110, gap 5 gives dx -15 and a new right edge of 95.
			dx = bounds.Left - item.aqam().Right - horizontalGap;
			break;
		case ItemArranger.MoveDirection.Right:
			dx = bounds.Right - item.aqam().Left + horizontalGap;
			break;
		case ItemArranger.MoveDirection.Top:
			dy = bounds.Top - item.aqam().Bottom - verticalGap;
			break;
		case ItemArranger.MoveDirection.Bottom:
			dy = bounds.Bottom - item.aqam().Top + verticalGap;
			break;
		}
		item.apzz(dx, dy);
		item.apzz(true);
		return System.Drawing.RectangleF.Union(bounds, item.aqam());
	}

	private int Normalize(int index)
	{
		// Wraps in both directions: with 5 items, -7 becomes -2 after the remainder and then 3; 12
		// becomes 2.
		if (System.Math.Abs(index) >= items.aliw())
		{
			index %= items.aliw();
		}
		if (index < 0)
		{
			index += items.aliw();
		}
		return index;
	}

	private LayoutItem GetItem(int index)
	{
		return (LayoutItem)items.aliz(Normalize(index));
	}

	private double GetAngle(int index)
	{
		int normalized = Normalize(index);
		return MathHelper2.ajfz(AngleHelper.allj((double)items.aljc(normalized)));
	}

	private static ItemArranger.MoveDirection GetDirection(double angle, bool forward)
	{
		// Four 90-degree sectors; forward and backward give opposite directions, so the two halves
		// of a span move apart. Angles outside the first three ranges fall through to the last
		// case.
		if (angle >= 315.0 || angle < 45.0)
		{
			return forward ? ItemArranger.MoveDirection.Bottom : ItemArranger.MoveDirection.Top;
		}
		if (angle >= 45.0 && angle < 135.0)
		{
			return forward ? ItemArranger.MoveDirection.Left : ItemArranger.MoveDirection.Right;
		}
		if (angle >= 135.0 && angle < 225.0)
		{
			return forward ? ItemArranger.MoveDirection.Top : ItemArranger.MoveDirection.Bottom;
		}
		return forward ? ItemArranger.MoveDirection.Right : ItemArranger.MoveDirection.Left;
	}

	private static ItemCollection BuildCollection(System.Collections.ArrayList layoutItems)
	{
		ItemCollection collection = new ItemCollection();
		foreach (LayoutItem item in layoutItems)
		{
			// The collection key is the angle from aqap(), passed through the helpers and
			// truncated to an int.
			int key = (int)AngleHelper.allx(MathHelper2.ajfz(item.aqap()));
			collection.aliz(key, item);
		}
		return collection;
	}

	private static bool Overlaps(LayoutItem first, LayoutItem second)
	{
		// Rectangles that only touch at an edge give an empty intersection and so do not count as
		// overlapping.
		return !System.Drawing.RectangleF.Intersect(first.aqam(), second.aqam()).IsEmpty;
	}

	private class Span
	{
		public readonly int Start;

		public readonly int Length;

		public Span(int start, int length)
		{
			Start = start;
			Length = length;
		}

		public bool IsEvenLength()
		{
			return Length % 2 == 0;
		}

		public int GetMidpoint()
		{
			if (!IsEvenLength())
			{
				return Start + (int)System.Math.Floor((double)Length / 2.0);
			}
			return Start + Length / 2;
		}
	}

	private enum MoveDirection
	{
		Left,
		Right,
		Top,
		Bottom
	}
}
