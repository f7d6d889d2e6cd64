/*
 * Gathers page elements into a paragraph, merging or flattening them as they arrive, and derives
 * line spacing from the vertical positions of its columns. Visit decides where each element goes:
 * overlapping groups and images on the same line join an existing group, nested paragraphs and
 * flow blocks are unpacked, and section groups are wrapped before being visited. ComputeGaps
 * supplies the Y differences that AverageGap, IndexOf and PreferredHeight build on. When a block
 * has only one column, PreferredHeight falls back first to the parent paragraph's gaps and then to
 * item heights.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;

internal class ParagraphBlock : FlowBlock
{
	/// <summary>
	/// Minimum overlap ratio, checked in either direction, for an incoming group or image to take
	/// the merge path; the static constructor sets it to 0.75.
	/// </summary>
	internal static float overlapThreshold;

	internal static float lineTolerance;

	internal override void Layout(DrawingVisitor visitor)
	{
		base.Layout(visitor);
		LayoutHelper.DrawBounds(visitor, Bounds(), LayoutHelper.BlockColor);
	}

	internal override bool Visit(ElementBase element)
	{
		if (element is ElementGroup || element is ImageRun)
		{
			if (GeometryUtil.OverlapRatio(element, this) >= overlapThreshold || GeometryUtil.OverlapRatio(this, element) >= overlapThreshold)
			{
				bool merged = false;
				// An entry qualifies only when its location Y and its bounds Y both nearly match
				// the incoming element's, the bounds within 1.5. The first qualifying ElementGroup
				// receives the element, and qualifying entries of other kinds are passed over.
				foreach (ElementEntry entry in this)
				{
					PointF location = entry.Element().Location();
					if (!GeometryUtil.NearlyEqual(location.Y, element.Location().Y))
					{
						continue;
					}
					RectangleF entryBounds = entry.Element().Bounds();
					if (!GeometryUtil.NearlyEqual(entryBounds.Y, element.Bounds().Y, 1.5))
					{
						continue;
					}
					if (entry.Element() is ElementGroup)
					{
						((FlowBlock)(ElementGroup)entry.Element()).Visit(element);
						merged = true;
						break;
					}
				}
				// With no matching group the element is added to this block directly; this path
				// and the non-overlapping one both report the element as accepted.
				if (!merged)
				{
					base.Visit(element);
				}
				return true;
			}
			base.Visit(element);
			return true;
		}
		ParagraphBlock paragraph = element as ParagraphBlock;
		if (paragraph != null)
		{
			foreach (ElementEntry entry in paragraph)
			{
				Visit(entry.Element());
			}
			return true;
		}
		SectionGroup section = element as SectionGroup;
		if (section != null)
		{
			// The section is wrapped in an ElementGroup so that the recursive call takes the group
			// branch above.
			ElementGroup group = new ElementGroup(section);
			Visit(group);
			return true;
		}
		FlowBlock block = element as FlowBlock;
		// Elements of any other kind are refused with false.
		if (block == null)
		{
			return false;
		}
		foreach (ElementEntry entry in block)
		{
			Visit(entry.Element());
		}
		return true;
	}

	internal override void VisitEach(ArrayList elements)
	{
		foreach (ElementBase element in elements)
		{
			Visit(element);
		}
	}

	internal float AverageGap()
	{
		double gap = 0d;
		// With two or fewer columns the result is 0; otherwise the mean gap is expressed in units
		// of Margin().
		if (ColumnCount() > 2)
		{
			gap = MathUtil2.Mean(ComputeGaps());
			gap /= Margin();
		}
		return (float)gap;
	}

	internal ArrayList DiffsBetween(int start, int end)
	{
		if (start < 0 || end > ColumnCount())
		{
			throw new ArgumentException(string.Concat(LanvoDex.Actions.PdfNamedAction.b("", 7), ToString()));
		}
		ArrayList diffs = new ArrayList();
		// Yields one difference per adjacent pair among columns start to end-1. For example, start
		// 1 and end 4 compare column 2 with column 1 and column 3 with column 2, giving two
		// values, and an end at or below start+1 yields an empty list.
		int count = end - start - 1;
		for (int i = 0; i < count; i++)
		{
			PointF next = GetColumn(i + start + 1).Location();
			float y = next.Y;
			PointF current = GetColumn(i + start).Location();
			double diff = y - current.Y;
			diffs.Add(diff);
		}
		return diffs;
	}

	internal ArrayList ComputeGaps()
	{
		ArrayList gaps = new ArrayList();
		if (ColumnCount() <= 1)
		{
			return gaps;
		}
		// Example: column Ys of 10, 24 and 38 give gaps of 14 and 14.
		double previous = GetColumn(0).Location().Y;
		for (int i = 1; i < ColumnCount(); i++)
		{
			double current = GetColumn(i).Location().Y;
			double gap = current - previous;
			gaps.Add(gap);
			previous = current;
		}
		return gaps;
	}

	internal int IndexOf(ElementBase element)
	{
		// The scan starts at column 1 and returns i-1, so the result indexes the ComputeGaps entry
		// that ends at the matching column. Column 0 is never matched, and the Y comparison is
		// exact.
		for (int i = 1; i < ColumnCount(); i++)
		{
			PointF location = GetColumn(i).Location();
			if (location.Y == element.Location().Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	internal float PreferredHeight()
	{
		double height = 0d;
		if (ColumnCount() > 1)
		{
			ArrayList gaps = ComputeGaps();
			height = MathUtil2.Mean(gaps);
			// Rounds the mean gap to the nearest half point: 13.3 doubles to 26.6, rounds to 27
			// and halves to 13.5. Math.Round sends exact midpoints to the even value.
			height *= 2d;
			height = Math.Round(height);
			height /= 2d;
		}
		else if (Parent() != null)
		{
			ParagraphBlock parent = Parent() as ParagraphBlock;
			if (parent != null)
			{
				ArrayList parentGaps = parent.ComputeGaps();
				// When this block is not found among the parent's columns, the parent's own
				// preferred height is used instead.
				int index = parent.IndexOf(this);
				if (index <= -1)
				{
					height = parent.PreferredHeight();
				}
				else
				{
					height = (double)parentGaps[index];
				}
				// A spacing under 6 that is more than 1 below this block's own height is replaced
				// by that height, so 4 against a height of 10 becomes 10.
				if (height < 6d && Bounds().Height - height > 1d)
				{
					RectangleF ownBounds = Bounds();
					height = ownBounds.Height;
				}
			}
		}
		if (height == 0d)
		{
			// Single-column fallback: the tallest item height plus 0.5, with each image counting
			// as 1.
			if (ColumnCount() == 1)
			{
				for (int i = 0; i < GetColumn(0).ItemCount(); i++)
				{
					ImageRun image = GetColumn(0).GetItem(i) as ImageRun;
					if (image != null)
					{
						height = Math.Max(height, 1d);
					}
					else
					{
						RectangleF itemBounds = GetColumn(0).GetItem(i).Bounds();
						height = Math.Max(height, itemBounds.Height + 0.5);
					}
				}
			}
			if (height == 0d)
			{
				// Default used when nothing gives a nonzero value, including a block with no
				// columns and no parent.
				height = 12d;
			}
		}
		if (height < 0d)
		{
			return 0f;
		}
		// The cast to int truncates, so a rounded 13.5 is returned as 13.
		return (int)height;
	}

	internal HorizontalAlignmentEnum Alignment()
	{
		return DefaultAlignment();
	}

	private HorizontalAlignmentEnum DefaultAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}

	internal float FirstLineHeight()
	{
		// Returns 0 for a paragraph with no columns instead of reading column 0.
		if (ColumnCount() == 0)
		{
			return 0f;
		}
		ColumnBox column = GetColumn(0);
		return column.LineHeight();
	}

	static ParagraphBlock()
	{
		overlapThreshold = 0.75f;
		lineTolerance = 1.5f;
	}
}
