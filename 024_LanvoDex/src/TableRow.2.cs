/*
 * Gathers page elements into a table row, measures the vertical spacing between the row's children
 * and derives a row height and margins from that spacing. Incoming elements are either handed to a
 * cell they line up with or kept by the row. Other rows, columns and containers are broken down
 * and their parts are routed the same way. The height calculation falls back to a parent row's
 * gaps, then to the child's contents, and finally to a fixed value.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System;
using System.Collections;
using System.Drawing;

internal partial class TableRow : Element
{
	/// <summary>
	/// Runs the base visit first, then passes this row's bounds and Painter.abaa to Painter.abad.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c(IElementVisitor visitor)
	{
		base.__n5feceb66ffc86f38d952786c(visitor);
		Painter.abad(visitor, Bounds(), Painter.abaa);
	}

	internal override bool __n5feceb66ffc86f38d952786c(ElementBase element)
	{
		if (element is PageLayoutElement || element is TextSegment)
		{
			// When either acgl measure reaches MinGap (0.75), the element is offered to a cell
			// whose content lines up with it in Y; otherwise the row keeps it directly.
			if (LayoutMath.acgl(element, this) >= MinGap || LayoutMath.acgl(this, element) >= MinGap)
			{
				bool added = false;
				foreach (Cell cell in this)
				{
					PointF location = cell.jgu().__nd4735e3a265e16eee03f5971();
					if (!LayoutMath.acge(location.Y, element.__nd4735e3a265e16eee03f5971().Y))
					{
						continue;
					}

					RectangleF bounds = cell.jgu().Bounds();
					// The bounds test passes 1.5 as the acge tolerance, in addition to the
					// location test above.
					if (!LayoutMath.acge(bounds.Y, element.Bounds().Y, 1.5))
					{
						continue;
					}

					// Only the first matching cell whose content is a PageLayoutElement takes the
					// element, and the break stops it from being added twice.
					if (cell.jgu() is PageLayoutElement)
					{
						((Element)(PageLayoutElement)cell.jgu()).__n5feceb66ffc86f38d952786c(element);
						added = true;
						break;
					}
				}

				if (!added)
				{
					base.__n5feceb66ffc86f38d952786c(element);
				}
			}
			else
			{
				base.__n5feceb66ffc86f38d952786c(element);
			}

			return true;
		}

		// Another row is flattened: each cell's content is re-added one at a time, so each piece
		// goes through the routing above.
		TableRow row = element as TableRow;
		if (row != null)
		{
			foreach (Cell cell in row)
			{
				__n5feceb66ffc86f38d952786c(cell.jgu());
			}

			return true;
		}

		Column column = element as Column;
		if (column != null)
		{
			// A column is wrapped in a new PageLayoutElement, so it re-enters this method through
			// the first branch.
			__n5feceb66ffc86f38d952786c((ElementBase)new PageLayoutElement(column));
			return true;
		}

		Element container = element as Element;
		if (container == null)
		{
			// Only inputs that are not an Element are refused, and the caller gets false.
			return false;
		}

		foreach (Cell cell in container)
		{
			__n5feceb66ffc86f38d952786c(cell.jgu());
		}

		return true;
	}

	internal override void __n5feceb66ffc86f38d952786c(ArrayList elements)
	{
		foreach (ElementBase element in elements)
		{
			__n5feceb66ffc86f38d952786c(element);
		}
	}

	internal float AverageGap()
	{
		double average;
		// Yields 0 for two or fewer children; otherwise wje over the gap list, divided by the
		// result of __n3fdba35f04dc8c462986c992.
		if (hfk() > 2)
		{
			average = StatisticsHelper.wje(GetGapSizes());
			average /= __n3fdba35f04dc8c462986c992();
		}
		else
		{
			average = 0.0;
		}

		return (float)average;
	}

	/// <summary>
	/// Returns the Y differences between consecutive children from index first up to but not
	/// including last. For example, first 1 and last 4 give child2−child1 and child3−child2; if
	/// last − first is 1 or less, the list is empty.
	/// </summary>
	internal ArrayList GetGapSizes(int first, int last)
	{
		if (first < 0 || last > hfk())
		{
			throw new ArgumentException("" + ToString());
		}

		ArrayList gaps = new ArrayList();
		int count = last - first - 1;
		for (int i = 0; i < count; i++)
		{
			PointF next = __n5feceb66ffc86f38d952786c(i + first + 1).__nd4735e3a265e16eee03f5971();
			PointF current = __n5feceb66ffc86f38d952786c(i + first).__nd4735e3a265e16eee03f5971();
			double gap = next.Y - current.Y;
			gaps.Add(gap);
		}

		return gaps;
	}

	internal ArrayList GetGapSizes()
	{
		ArrayList gaps = new ArrayList();
		// Builds n−1 gaps for n children, each being the next child's Y minus the previous one;
		// with zero or one child the list stays empty.
		if (hfk() > 1)
		{
			double previous = __n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971().Y;
			for (int i = 1; i < hfk(); i++)
			{
				double current = __n5feceb66ffc86f38d952786c(i).__nd4735e3a265e16eee03f5971().Y;
				double gap = current - previous;
				gaps.Add(gap);
				previous = current;
			}
		}

		return gaps;
	}

	internal int IndexOf(ElementBase element)
	{
		// Starts at 1 and returns i−1, so the result indexes the gap in GetGapSizes() that ends at
		// the matching child. Child 0 is never matched, and the Y comparison is exact.
		for (int i = 1; i < hfk(); i++)
		{
			PointF location = __n5feceb66ffc86f38d952786c(i).__nd4735e3a265e16eee03f5971();
			if (location.Y == element.__nd4735e3a265e16eee03f5971().Y)
			{
				return i - 1;
			}
		}

		return -1;
	}

	internal float PreferredHeight()
	{
		double height = 0.0;
		// With several children, wje of the gaps is rounded to the nearest half. For example, 13.3
		// doubles to 26.6, rounds to 27 and halves to 13.5.
		if (hfk() > 1)
		{
			ArrayList gaps = GetGapSizes();
			height = StatisticsHelper.wje(gaps);
			height *= 2.0;
			height = Math.Round(height);
			height /= 2.0;
		}
		else if (hek() != null)
		{
			// A row with at most one child inside another row takes the parent's gap that ends at
			// this row, or the parent's preferred height if no gap matches.
			TableRow parent = hek() as TableRow;
			if (parent != null)
			{
				ArrayList parentGaps = parent.GetGapSizes();
				int index = parent.IndexOf(this);
				if (index > -1)
				{
					height = (double)parentGaps[index];
				}
				else
				{
					height = parent.PreferredHeight();
				}

				// A height under 6 that is more than 1 short of this row's own bounds height is
				// replaced by the bounds height.
				if (height < 6.0 && Bounds().Height - height > 1.0)
				{
					height = Bounds().Height;
				}
			}
		}

		if (height == 0.0)
		{
			// If the height is still zero, a one-child row takes the tallest non-text item of that
			// child plus 0.5, and text segments count as at least 1. If nothing sets it, 12 is
			// used.
			if (hfk() == 1)
			{
				for (int i = 0; i < __n5feceb66ffc86f38d952786c(0).qgl(); i++)
				{
					TextSegment segment = __n5feceb66ffc86f38d952786c(0).__n5feceb66ffc86f38d952786c(i) as TextSegment;
					if (segment == null)
					{
						RectangleF bounds = __n5feceb66ffc86f38d952786c(0).__n5feceb66ffc86f38d952786c(i).Bounds();
						height = Math.Max(height, bounds.Height + 0.5);
					}
					else
					{
						height = Math.Max(height, 1.0);
					}
				}
			}

			if (height == 0.0)
			{
				height = 12.0;
			}
		}

		// Negative results are clamped to 0, and the cast drops any fraction.
		if (height < 0.0)
		{
			return 0;
		}

		return (int)height;
	}

	internal HorizontalAlignmentEnum Alignment()
	{
		return DetectAlignment();
	}

	/// <summary>
	/// Always reports Left; nothing is measured.
	/// </summary>
	private HorizontalAlignmentEnum DetectAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}

	/// <summary>
	/// Returns false when any child holds a TextSegment. Otherwise leftMargins gets one distance
	/// per child, while rightMargins and offsets skip the last child unless it is the only one. The
	/// result is then true whenever at least one child exists.
	/// </summary>
	private bool GetMargins(out ArrayList leftMargins, out ArrayList offsets, out ArrayList rightMargins)
	{
		bool result = true;
		leftMargins = new ArrayList();
		offsets = new ArrayList();
		rightMargins = new ArrayList();
		for (int i = 0; i < hfk(); i++)
		{
			for (int j = 0; j < __n5feceb66ffc86f38d952786c(i).qgl(); j++)
			{
				if (__n5feceb66ffc86f38d952786c(i).__n5feceb66ffc86f38d952786c(j) is TextSegment)
				{
					result = false;
				}
			}
		}

		if (!result)
		{
			return false;
		}

		result = false;
		for (int i = 0; i < hfk(); i++)
		{
			leftMargins.Add(Math.Abs((double)__n5feceb66ffc86f38d952786c(i).Bounds().Left - Bounds().Left));
			if (i != hfk() - 1 || hfk() == 1)
			{
				rightMargins.Add(Math.Abs((double)__n5feceb66ffc86f38d952786c(i).Bounds().Right - Bounds().Right));
				offsets.Add(Math.Abs((double)__n5feceb66ffc86f38d952786c(i).hej().X - hej().X));
				result = true;
			}
		}

		return result;
	}

	static TableRow()
	{
		// MinGap is the threshold for both acgl checks in the element-routing method.
		MinGap = 0.75f;
		Tolerance = 1.5f;
	}
}
