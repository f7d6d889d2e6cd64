/*
 * Sorts layout elements into line-based groups by vertical position. Incoming text segments and
 * blocks that overlap this builder strongly are merged into an existing text segment on the same
 * line, or else added as children. Nested builders, text runs (wrapped as segments) and other
 * writers are flattened through recursive visits. Spacing and LineHeight are both derived from the
 * Y gaps between consecutive child origins.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class PageLayoutBuilder : IElementWriter
{
	internal static float OverlapThreshold = 0.75f;

	internal static float LineTolerance = 1.5f;

	internal override void Draw(GraphicsContext context)
	{
		base.Draw(context);
		PaintHelper.DrawOutline(context, Bounds(), PaintHelper.OutlineStyle);
	}

	internal override bool VisitChildren(LayoutElement element)
	{
		if (element is TextSegment || element is BlockElement)
		{
			// Overlap is tested in both directions, so the check passes when either element mostly
			// covers the other.
			if (LayoutMath.OverlapRatio(element, this) >= OverlapThreshold || LayoutMath.OverlapRatio(this, element) >= OverlapThreshold)
			{
				bool merged = false;
				// Only the first text segment whose origin Y and bounds Y both match absorbs the
				// element, and the break stops it from merging twice.
				foreach (ElementRef item in this)
				{
					PointF origin = item.Element().Origin();
					if (!LayoutMath.AreClose(origin.Y, element.Origin().Y))
					{
						continue;
					}
					RectangleF rect = item.Element().Bounds();
					if (!LayoutMath.AreClose(rect.Y, element.Bounds().Y, 1.5))
					{
						continue;
					}
					if (!(item.Element() is TextSegment))
					{
						continue;
					}
					((IElementWriter)item.Element()).VisitChildren(element);
					merged = true;
					break;
				}
				if (!merged)
				{
					base.VisitChildren(element);
				}
				return true;
			}
			// With low overlap the element skips line matching and becomes a direct child.
			base.VisitChildren(element);
			return true;
		}
		PageLayoutBuilder builder = element as PageLayoutBuilder;
		if (builder != null)
		{
			foreach (ElementRef item in builder)
			{
				VisitChildren(item.Element());
			}
			return true;
		}
		TextRun run = element as TextRun;
		if (run != null)
		{
			// Wrapping the run sends it back through the segment branch above.
			TextSegment segment = new TextSegment(run);
			VisitChildren(segment);
			return true;
		}
		IElementWriter writer = element as IElementWriter;
		if (writer != null)
		{
			foreach (ElementRef item in writer)
			{
				VisitChildren(item.Element());
			}
			return true;
		}
		// False tells the caller that the element was not taken.
		return false;
	}

	internal override void AddElements(ArrayList elements)
	{
		foreach (LayoutElement element in elements)
		{
			VisitChildren(element);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float Spacing()
	{
		double num = 0.0;
		// With fewer than three children the spacing is zero, and FontSize is not consulted.
		if (ElementCount() > 2)
		{
			num = StatisticsHelper.Average(ComputeSpacings());
			num /= FontSize();
		}
		else
		{
			num = 0.0;
		}
		return (float)num;
	}

	internal ArrayList ComputeGaps(int start, int end)
	{
		if (end > ElementCount())
		{
			throw new ArgumentException("index cant"+this);
		}
		if (start < 0)
		{
			throw new ArgumentException("index cant" + this);
		}
		ArrayList result = new ArrayList();
		// End is exclusive: start=0 and end=3 give two gaps, y1-y0 and y2-y1.
		int num = end - start - 1;
		int num2 = 0;
		while (num2 < num)
		{
			float y = ElementAt(num2 + start + 1).Origin().Y;
			double item = y - ElementAt(num2 + start).Origin().Y;
			result.Add(item);
			num2++;
		}
		return result;
	}

	internal ArrayList ComputeSpacings()
	{
		ArrayList arrayList = new ArrayList();
		if (ElementCount() > 1)
		{
			// For n children this yields n-1 gaps, with gap i-1 running from child i-1 to child i.
			double y = ElementAt(0).Origin().Y;
			for (int i = 1; i < ElementCount(); i++)
			{
				double y2 = ElementAt(i).Origin().Y;
				double item = y2 - y;
				arrayList.Add(item);
				y = y2;
			}
		}
		return arrayList;
	}

	internal int IndexOfNode(LayoutElement element)
	{
		// Returning i-1 points at the gap that ends at the matching child, which is the
		// ComputeSpacings index. The Y comparison is an exact float equality.
		for (int i = 1; i < ElementCount(); i++)
		{
			PointF pointF = ElementAt(i).Origin();
			if (pointF.Y == element.Origin().Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float LineHeight()
	{
		double a = 0.0;
		if (ElementCount() > 1)
		{
			ArrayList list = ComputeSpacings();
			a = StatisticsHelper.Average(list);
			a *= 2.0;
			a = Math.Round(a);
			a /= 2.0;
		}
		else if (Parent() != null)
		{
			PageLayoutBuilder parent = Parent() as PageLayoutBuilder;
			if (parent != null)
			{
				ArrayList spacings = parent.ComputeSpacings();
				int index = parent.IndexOfNode(this);
				if (index <= -1)
				{
					a = parent.LineHeight();
				}
				else
				{
					a = (double)spacings[index];
				}
				// A gap under 6 is replaced by this builder's own height when that height exceeds
				// the gap by more than 1.
				if (a < 6.0 && Bounds().Height - a > 1.0)
				{
					a = Bounds().Height;
				}
			}
		}
		if (a == 0.0)
		{
			if (ElementCount() == 1)
			{
				// A single child's height is taken as the tallest grandchild plus 0.5, with blocks
				// counting as 1. If nothing is found, 12 is used.
				for (int i = 0; i < ElementAt(0).ChildCount(); i++)
				{
					if (ElementAt(0).ElementAt(i) is BlockElement)
					{
						a = Math.Max(a, 1.0);
					}
					else
					{
						a = Math.Max(a, ElementAt(0).ElementAt(i).Bounds().Height + 0.5);
					}
				}
			}
			if (a == 0.0)
			{
				a = 12.0;
			}
		}
		if (a < 0.0)
		{
			return 0;
		}
		return (int)a;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal HorizontalAlignmentEnum Alignment()
	{
		return DefaultAlignment();
	}

	private HorizontalAlignmentEnum DefaultAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}
}
