/*
 * Builds a page-level group of text lines and derives line spacing from the vertical origins of
 * those lines. AddElement flattens its input: lines and breaks are either appended or merged into
 * an existing line at the same height, nested layouters and other groups are unpacked child by
 * child, and containers are wrapped in a new line first. The gap helpers measure Y differences
 * between consecutive lines. ContentHeight turns these gaps into a line height, falling back on
 * the parent layouter's gaps, the tallest element, or a default of 12.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PageLayouter : ElementGroup
{
	internal static float overlapThreshold;
	internal static float lineTolerance;

	internal override void Draw(IPageCanvas canvas)
	{
		base.Draw(canvas);
		OutlinePainter.DrawOutline(canvas, GetBounds(), OutlinePainter.GroupColor);
	}

	internal override bool AddElement(Element2 element)
	{
		bool flag;
		if (element is TextLine || element is BreakElement)
		{
			// An element whose overlap ratio stays below the threshold (0.75 by default) in both
			// directions is appended as a new child, without any search for a line to join.
			if (!(MeasureHelper.OverlapRatio(element, this) >= overlapThreshold)
				&& !(MeasureHelper.OverlapRatio(this, element) >= overlapThreshold))
			{
				base.AddElement(element);
				return true;
			}
			flag = false;
			IEnumerator enumerator = GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					LayoutNode current = (LayoutNode)enumerator.Current;
					PointF pFs = current.GetElement().GetOrigin();
					if (!MeasureHelper.NearlyEqual(pFs.Y, element.GetOrigin().Y))
					{
						continue;
					}
					RectangleF rect = current.GetElement().GetBounds();
					// Tops must agree within 1.5, while the origin check above uses NearlyEqual's
					// default tolerance.
					if (!MeasureHelper.NearlyEqual(rect.Y, element.GetBounds().Y, 1.5))
					{
						continue;
					}
					// Only a TextLine child can absorb the element; a matching child of any other
					// kind is skipped, and the search continues.
					if (current.GetElement() is TextLine)
					{
						((ElementGroup)(TextLine)current.GetElement()).AddElement(element);
						flag = true;
						break;
					}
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
			// No line matched, so the overlapping element becomes a new child.
			if (!flag)
			{
				base.AddElement(element);
			}
			return true;
		}
		// A nested layouter is dissolved, and each of its children goes back through AddElement,
		// so its lines can merge with lines already here.
		if (element is PageLayouter)
		{
			PageLayouter group = (PageLayouter)element;
			IEnumerator enumerator2 = group.GetEnumerator();
			try
			{
				while (enumerator2.MoveNext())
				{
					LayoutNode node = (LayoutNode)enumerator2.Current;
					AddElement(node.GetElement());
				}
			}
			finally
			{
				IDisposable disposable2 = enumerator2 as IDisposable;
				if (disposable2 != null)
				{
					disposable2.Dispose();
				}
			}
			return true;
		}
		Container container = element as Container;
		if (container != null)
		{
			// Wrapping the container in a TextLine routes it through the line branch above.
			TextLine line = new TextLine(container);
			AddElement(line);
			return true;
		}
		ElementGroup elementGroup = element as ElementGroup;
		if (elementGroup == null)
		{
			// Anything that is not a line, break, container or group is rejected with false.
			return false;
		}
		IEnumerator enumerator1 = elementGroup.GetEnumerator();
		try
		{
			while (enumerator1.MoveNext())
			{
				LayoutNode node1 = (LayoutNode)enumerator1.Current;
				AddElement(node1.GetElement());
			}
		}
		finally
		{
			IDisposable disposable1 = enumerator1 as IDisposable;
			if (disposable1 != null)
			{
				disposable1.Dispose();
			}
		}
		return true;
	}

	internal override void AddRange(ArrayList inst_ArlLine)
	{
		// Every item must be an Element2, or the foreach cast throws InvalidCastException; false
		// results from AddElement are ignored.
		foreach (Element2 obj in inst_ArlLine)
		{
			AddElement(obj);
		}
	}

	/// <summary>
	/// 获取group内部的每一行与它的前行的垂直距离的平均值，并除以group的高度。
	/// </summary>
	internal float AverageGapRatio()
	{
		double ratio = 0;
		// This needs more than two lines; with two or fewer, the ratio stays 0 and GetHeight is
		// never called.
		if (GetElementCount() > 2)
		{
			ratio = Units.Average(ColumnGaps());
			ratio = ratio / GetHeight();
		}
		return (float)ratio;
	}

	internal ArrayList GapsBetween(int i, int j)
	{
		ArrayList arrayLists = new ArrayList();
		// This yields the j-i-1 gaps from line i up to line j-1. For example, i=1 and j=4 give
		// line2-line1 and line3-line2, and the result is empty when j <= i+1.
		if (i >= 0 && j <= GetElementCount())
		{
			int num = j - i - 1;
			int num1 = 0;
			while (num1 < num)
			{
				float y = GetLine(num1 + i + 1).GetOrigin().Y;
				double pFs = y - GetLine(num1 + i).GetOrigin().Y;
				arrayLists.Add(pFs);
				num1++;
			}
			return arrayLists;
		}
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 6) + ToString());
	}

	internal ArrayList ColumnGaps()
	{
		ArrayList arrayLists = new ArrayList();
		if (GetElementCount() > 1)
		{
			// With lines at Y 10, 24 and 38, the gaps are 14 and 14, so n lines yield n-1 gaps.
			double y = (double)GetLine(0).GetOrigin().Y;
			for (int i = 1; i < GetElementCount(); i++)
			{
				double y1 = (double)GetLine(i).GetOrigin().Y;
				arrayLists.Add(y1 - y);
				y = y1;
			}
		}
		return arrayLists;
	}

	/// <summary>
	/// 获取input中的line在group中的前一行的行号
	/// </summary>
	internal int IndexOfMatch(Element2 element)
	{
		// The loop starts at 1, so a match is never below 0. It returns the index just before the
		// first line with exactly the element's origin Y, which is also that line's incoming gap
		// index in ColumnGaps.
		for (int i = 1; i < GetElementCount(); i++)
		{
			if (GetLine(i).GetOrigin().Y != element.GetOrigin().Y)
			{
				continue;
			}
			return i - 1;
		}
		return -1;
	}

	internal float ContentHeight()
	{
		double val = 0;
		if (GetElementCount() <= 1)
		{
			if (GetParent() != null && GetParent() is PageLayouter)
			{
				PageLayouter group = GetParent() as PageLayouter;
				ArrayList gaps = group.ColumnGaps();
				int w = group.IndexOfMatch(this);

				// When no parent line shares this group's Y, the parent's own content height is
				// used instead.
				if (w <= -1)
				{
					val = (double)((float)group.ContentHeight());
				}
				else
				{
					val = (double)gaps[w];
				}

				// A gap under 6 that is more than 1 below this group's height is replaced by the
				// height.
				if (val < 6)
				{
					RectangleF rectangleF = GetBounds();
					if (rectangleF.Height - val > 1)
					{
						val = rectangleF.Height;
					}
				}
			}
		}
		else
		{
			ArrayList numArray = ColumnGaps();
			val = Units.Average(numArray);
			// Rounds the average gap to the nearest half: 13.3 doubles to 26.6, rounds to 27, and
			// halves to 13.5.
			val *= 2;
			val = Math.Round(val);
			val /= 2;
		}

		// A single line with no usable gap takes its tallest element's height plus 0.5, with break
		// elements counting as 1.
		if (val == 0 && GetElementCount() == 1)
		{
			for (int f = 0; f < GetLine(0).Count(); f++)
			{
				BreakElement breakElement = GetLine(0).GetElement(f) as BreakElement;
				if (breakElement == null)
				{
					val = Math.Max(val, GetLine(0).GetElement(f).GetBounds().Height + 0.5);
				}
				else
				{
					val = Math.Max(val, 1);
				}
			}
		}

		if (val == 0)
		{
			val = 12;
		}

		if (val < 0)
		{
			return 0;
		}
		// The cast truncates, so 13.5 returns 13.
		return (int)val;
	}

	internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum Alignment()
	{
		return ComputeAlignment();
	}

	private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum ComputeAlignment()
	{
		// The result is always Left, whatever the content.
		return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
	}

	public PageLayouter()
	{
	}

	static PageLayouter()
	{
		PageLayouter.overlapThreshold = 0.75f;
		PageLayouter.lineTolerance = 1.5f;
	}
}
