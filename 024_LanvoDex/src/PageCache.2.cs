/*
 * Gathers text runs from nested elements into one block, merging runs that sit on an existing
 * styled run's line, and measures the vertical spacing between its columns. Visit is the entry
 * point: it flattens nested caches and containers, wraps paragraphs as styled runs and recurses
 * until it reaches text runs. The gap helpers compare consecutive columns' Location.Y, and
 * MinimumHeight builds on them, falling back to the parent cache's gaps and then to element
 * heights.
 */
#region Using Directives

using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System;
using System.Collections;

#endregion

internal class PageCache : ContainerElement
{
	internal static readonly float OverlapThreshold;
	internal static readonly float LineTolerance;

	public PageCache()
	{
	}

	static PageCache()
	{
		OverlapThreshold = 0.75f;
		LineTolerance = 1.5f;
	}

	internal override void Draw(Canvas canvas)
	{
		base.Draw(canvas);
		Painter.DrawRectangle(canvas, Bounds, Painter.BlockPen);
	}

	/// <summary>
	/// Text runs are tested first because a StyledTextRun is also a ContainerElement and would
	/// otherwise be flattened by the last branch. Returns false only for elements of none of the
	/// handled kinds.
	/// </summary>
	internal override bool Visit(Element element)
	{
		if (element is StyledTextRun || element is TextRun)
		{
			// A run that overlaps this block by less than 75% from both sides is added as its own
			// item; otherwise it is merged into the first styled run on the same line, or added if
			// none matches.
			if (ElementGeometry.OverlapRatio(element, this) < OverlapThreshold && ElementGeometry.OverlapRatio(this, element) < OverlapThreshold)
			{
				base.Visit(element);
				return true;
			}
			bool merged = false;
			foreach (LayoutItem item in this)
			{
				if (!ElementGeometry.NearlyEqual(item.Content().Location.Y, element.Location.Y))
				{
					continue;
				}
				if (!ElementGeometry.NearlyEqual(item.Content().Bounds.Y, element.Bounds.Y, 1.5))
				{
					continue;
				}
				if (item.Content() is StyledTextRun)
				{
					((ContainerElement)(StyledTextRun)item.Content()).Visit(element);
					merged = true;
					break;
				}
			}
			if (!merged)
			{
				base.Visit(element);
			}
			return true;
		}
		PageCache cache = element as PageCache;
		if (cache != null)
		{
			foreach (LayoutItem item in cache)
			{
				Visit(item.Content());
			}
			return true;
		}
		ParagraphElement paragraph = element as ParagraphElement;
		if (paragraph != null)
		{
			// The wrapped paragraph re-enters Visit as a text run and goes through the overlap and
			// merge checks.
			StyledTextRun run = new StyledTextRun(paragraph);
			Visit(run);
			return true;
		}
		ContainerElement container = element as ContainerElement;
		if (container != null)
		{
			foreach (LayoutItem item in container)
			{
				Visit(item.Content());
			}
			return true;
		}
		return false;
	}

	internal override void VisitAll(ArrayList elements)
	{
		foreach (Element item in elements)
		{
			Visit(item);
		}
	}

	internal float AverageGap
	{
		get
		{
			double gap;
			if (ColumnCount() > 2)
			{
				// Column tops at 0, 10 and 30 give gaps 10 and 20, average 15, which is then
				// divided by Indent.
				gap = MathUtil.Average(ColumnGaps());
				gap /= Indent;
			}
			else
			{
				gap = 0d;
			}
			return (float)gap;
		}
	}

	internal ArrayList GapsBetween(int start, int end)
	{
		if (start < 0 || end > ColumnCount())
		{
			throw new ArgumentException("" + ToString());
		}
		ArrayList gaps = new ArrayList();
		// One gap per adjacent pair from start to end - 1: start 1, end 4 gives two gaps (columns
		// 1 to 2 and 2 to 3); none when end - start is 1 or less.
		int count = end - start - 1;
		for (int i = 0; i < count; i++)
		{
			double gap = GetColumn(i + start + 1).Location.Y - GetColumn(i + start).Location.Y;
			gaps.Add(gap);
		}
		return gaps;
	}

	internal ArrayList ColumnGaps()
	{
		ArrayList gaps = new ArrayList();
		if (ColumnCount() <= 1)
		{
			return gaps;
		}
		double previous = GetColumn(0).Location.Y;
		for (int i = 1; i < ColumnCount(); i++)
		{
			double current = GetColumn(i).Location.Y;
			double gap = current - previous;
			gaps.Add(gap);
			previous = current;
		}
		return gaps;
	}

	internal int IndexOf(Element element)
	{
		// Starts at 1 so the result indexes ColumnGaps: a match at column i returns the gap that
		// ends there. The Y comparison is exact.
		for (int i = 1; i < ColumnCount(); i++)
		{
			double y = GetColumn(i).Location.Y;
			if (y == element.Location.Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	internal float MinimumHeight
	{
		get
		{
			double height = 0d;
			if (ColumnCount() > 1)
			{
				ArrayList gaps = ColumnGaps();
				height = MathUtil.Average(gaps);
				// Rounds the average to the nearest half with Math.Round's default half-to-even
				// rule; gaps 12 and 13 average 12.5, stay 12.5, and the final int cast returns 12.
				height *= 2d;
				height = Math.Round(height);
				height /= 2d;
			}
			else if (Parent() != null)
			{
				PageCache parent = Parent() as PageCache;
				if (parent != null)
				{
					ArrayList gaps = parent.ColumnGaps();
					int index = parent.IndexOf(this);
					if (index <= -1)
					{
						height = parent.MinimumHeight;
					}
					else
					{
						height = (double)gaps[index];
					}
					if (height < 6d && Bounds.Height - height > 1d)
					{
						height = Bounds.Height;
					}
				}
			}
			if (height == 0d)
			{
				if (ColumnCount() == 1)
				{
					for (int i = 0; i < GetColumn(0).ElementCount(); i++)
					{
						TextRun run = GetColumn(0).GetElement(i) as TextRun;
						if (run != null)
						{
							height = Math.Max(height, 1d);
						}
						else
						{
							// Text runs count as 1 and other elements as their height plus 0.5; if
							// this still leaves zero, 12 is used.
							height = Math.Max(height, GetColumn(0).GetElement(i).Bounds.Height + 0.5);
						}
					}
				}
				if (height == 0d)
				{
					height = 12d;
				}
			}
			if (height < 0d)
			{
				return 0;
			}
			return (int)height;
		}
	}

	internal HorizontalAlignmentEnum Alignment
	{
		get
		{
			return ResolveAlignment();
		}
	}

	private HorizontalAlignmentEnum ResolveAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}

	internal float FirstHeight()
	{
		if (ColumnCount() == 0)
		{
			return 0f;
		}
		Column column = GetColumn(0);
		return column.Height();
	}
}
