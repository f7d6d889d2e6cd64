/*
 * Groups page text elements into lines of a paragraph by position and derives vertical spacing
 * metrics from the origin Y of its entries. VisitAll feeds each item to VisitChildren.
 * VisitChildren joins a TextLine or sprἘ to a matching existing TextLine when it overlaps the
 * paragraph enough. It flattens nested paragraphs and containers by recursion and wraps sprỈ spans
 * in new lines. ComputeDeltas and ComputeGaps take Y differences between consecutive entries, and
 * LineHeight and AverageGap reduce those differences to one number.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System;
using System.Collections;
using System.Drawing;

internal class TextParagraph : IElementContainer
{
	/// <summary>
	/// Minimum overlap ratio, tested in both directions, before an element may join an existing
	/// line.
	/// </summary>
	private static readonly float OverlapThreshold = 0.75f;

	/// <summary>
	/// Tolerance for comparing the bounds Y of an existing line with the element's bounds Y.
	/// </summary>
	private static readonly float LineTolerance = 1.5f;

	internal override void Render(IDrawContext context)
	{
		base.Render(context);
		spr᪳.ᜀ(context, Bounds(), spr᪳.ᜃ);
	}

	internal override bool VisitChildren(ElementVisitor element)
	{
		bool result = true;
		if (element is TextLine || element is sprἘ)
		{
			if (GeometryHelper.ᜑ(element, this) >= OverlapThreshold || GeometryHelper.ᜑ(this, element) >= OverlapThreshold)
			{
				bool merged = false;
				IEnumerator enumerator = GetEnumerator();
				try
				{
					// Uses the first item that passes the origin Y check, the bounds Y check and
					// the TextLine type check, then stops.
					while (enumerator.MoveNext())
					{
						IPageItem item = (IPageItem)enumerator.Current;
						PointF origin = item.ᜇ().Origin();
						if (!GeometryHelper.ᜀ(origin.Y, element.Origin().Y))
						{
							continue;
						}
						RectangleF bounds = item.ᜇ().Bounds();
						if (!GeometryHelper.ᜀ(bounds.Y, element.Bounds().Y, LineTolerance))
						{
							continue;
						}
						TextLine line = item.ᜇ() as TextLine;
						if (line == null)
						{
							continue;
						}
						line.TryAddElement(element);
						merged = true;
						break;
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
				// If no line matched, or the overlap is too small, the element is added through
				// the base container.
				if (!merged)
				{
					base.VisitChildren(element);
				}
			}
			else
			{
				base.VisitChildren(element);
			}
			// Returns true whether the element was merged or added.
			return result;
		}
		TextParagraph paragraph = element as TextParagraph;
		if (paragraph != null)
		{
			IEnumerator enumerator2 = paragraph.GetEnumerator();
			try
			{
				while (enumerator2.MoveNext())
				{
					IPageItem item2 = (IPageItem)enumerator2.Current;
					// Recursion sends each child of the nested paragraph through the same rules,
					// so the nested paragraph itself is never kept.
					VisitChildren(item2.ᜇ());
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
			return result;
		}
		sprỈ span = element as sprỈ;
		if (span != null)
		{
			// Wrapping the span in a TextLine sends it down the TextLine branch on the recursive
			// call.
			TextLine newLine = new TextLine(span);
			VisitChildren(newLine);
			return result;
		}
		IElementContainer container = element as IElementContainer;
		if (container != null)
		{
			IEnumerator enumerator3 = container.GetEnumerator();
			try
			{
				while (enumerator3.MoveNext())
				{
					IPageItem item3 = (IPageItem)enumerator3.Current;
					VisitChildren(item3.ᜇ());
				}
			}
			finally
			{
				IDisposable disposable3 = enumerator3 as IDisposable;
				if (disposable3 != null)
				{
					disposable3.Dispose();
				}
			}
			return result;
		}
		// Types not handled by any branch are rejected with false.
		result = false;
		return result;
	}

	internal override void VisitAll(ArrayList items)
	{
		IEnumerator enumerator = items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementVisitor item = (ElementVisitor)enumerator.Current;
				VisitChildren(item);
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
	}

	internal float AverageGap()
	{
		double num = 0.0;
		// Needs eab() above 2. Otherwise the result stays 0.
		if (eab() > 2)
		{
			num = MetricsCalculator.ᜀ(ComputeDeltas());
			num /= ᜍ();
		}
		return (float)num;
	}

	internal ArrayList ComputeGaps(int start, int end)
	{
		if (start < 0 || end > eab())
		{
			throw new ArgumentException(string.Concat(PdfNamedAction.b("", 2), ToString()));
		}
		ArrayList arrayList = new ArrayList();
		// Gives end - start - 1 differences. For example, start 1 and end 4 yields two gaps. The
		// list is empty when end <= start + 1.
		int count = end - start - 1;
		for (int i = 0; i < count; i++)
		{
			PointF pointF = ᜀ(i + start + 1).Origin();
			float y = pointF.Y;
			PointF pointF2 = ᜀ(i + start).Origin();
			double gap = y - pointF2.Y;
			arrayList.Add(gap);
		}
		return arrayList;
	}

	internal ArrayList ComputeDeltas()
	{
		ArrayList arrayList = new ArrayList();
		if (eab() > 1)
		{
			PointF first = ᜀ(0).Origin();
			double previous = first.Y;
			for (int i = 1; i < eab(); i++)
			{
				PointF pointF = ᜀ(i).Origin();
				double current = pointF.Y;
				// For origin Y values 100, 114 and 128, the list is 14, 14.
				double delta = current - previous;
				arrayList.Add(delta);
				previous = current;
			}
		}
		return arrayList;
	}

	internal int FindRowIndex(ElementVisitor element)
	{
		for (int i = 1; i < eab(); i++)
		{
			PointF pointF = ᜀ(i).Origin();
			double y = pointF.Y;
			// This is an exact float match. Index 0 is never tested, and the result i - 1 is the
			// delta that ends at entry i.
			if (y == element.Origin().Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	internal float LineHeight()
	{
		double num = 0.0;
		if (eab() > 1)
		{
			ArrayList deltas = ComputeDeltas();
			num = MetricsCalculator.ᜀ(deltas);
			// Rounds to the nearest 0.5. For example, 13.3 becomes 26.6, then 27, then 13.5.
			num *= 2.0;
			num = Math.Round(num);
			num /= 2.0;
		}
		else if (ᜦ() != null)
		{
			TextParagraph parent = ᜦ() as TextParagraph;
			if (parent != null)
			{
				ArrayList parentDeltas = parent.ComputeDeltas();
				int row = parent.FindRowIndex(this);
				if (row > -1)
				{
					num = (double)parentDeltas[row];
				}
				else
				{
					num = parent.LineHeight();
				}
				// A height below 6 that is more than 1 shorter than this paragraph's own bounds is
				// replaced by the bounds height.
				if (num < 6.0)
				{
					RectangleF bounds = Bounds();
					if (bounds.Height - num > 1.0)
					{
						RectangleF ownBounds = Bounds();
						num = ownBounds.Height;
					}
				}
			}
		}
		if (num == 0.0)
		{
			if (eab() == 1)
			{
				for (int i = 0; i < ᜀ(0).ᜌ(); i++)
				{
					sprἘ glyph = ᜀ(0).ᜀ(i) as sprἘ;
					if (glyph != null)
					{
						// sprἘ children count as height 1. Other children count as their bounds
						// height plus 0.5.
						num = Math.Max(num, 1.0);
					}
					else
					{
						RectangleF childBounds = ᜀ(0).ᜀ(i).Bounds();
						num = Math.Max(num, childBounds.Height + 0.5);
					}
				}
			}
			if (num == 0.0)
			{
				// A default of 12 applies when no other source gives a nonzero height.
				num = 12.0;
			}
		}
		if (num < 0.0)
		{
			return 0;
		}
		// The cast truncates, so 13.5 returns as 13.
		return (int)num;
	}

	internal HorizontalAlignmentEnum Alignment()
	{
		return GetDefaultAlignment();
	}

	private HorizontalAlignmentEnum GetDefaultAlignment()
	{
		// Always Left.
		return HorizontalAlignmentEnum.Left;
	}
}
