/*
 * Collects lines and shapes into a paragraph and derives its vertical spacing and leading from
 * them. Matches is the entry point. A line or shape within MaxJoinDistance in both directions goes
 * straight to the base Matches. Otherwise it is merged into a FlowLine child that sits on the same
 * row. Nested paragraphs and containers are flattened recursively, and blocks are first wrapped in
 * a FlowLine. GetGaps measures the vertical steps between consecutive children, and AverageSpacing
 * and LeadingHeight build on those steps.
 */
using LanvoDex.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.UE.Typography;
using System;
using System.Collections;
using System.Drawing;

internal class ParagraphLayout : ElementContainer
{
	/// <summary>
	/// Join threshold, set to 0.75 by the static constructor.
	/// </summary>
	internal static float MaxJoinDistance;

	internal static float LineTolerance;

	internal override void Draw(RenderContext context)
	{
		base.Draw(context);
		// The frame is drawn after the base content, so it lies over the children.
		ElementPainter.DrawFrame(context, Bounds(), ElementPainter.ParagraphPen);
	}

	internal override bool Matches(BaseElement element)
	{
		if (element is FlowLine || element is ShapeElement)
		{
			// Distance is tested with both argument orders, and each result must be under the
			// threshold.
			if (GeometryUtil.Distance(element, this) < MaxJoinDistance && GeometryUtil.Distance(this, element) < MaxJoinDistance)
			{
				base.Matches(element);
				return true;
			}
			bool added = false;
			// Otherwise the element looks for a row match: location Y nearly equal and top edges
			// within 1.5. Only the first matching FlowLine absorbs it.
			foreach (ElementItem item in this)
			{
				PointF location = item.Element().Location();
				if (!GeometryUtil.NearlyEqual(location.Y, element.Location().Y))
				{
					continue;
				}
				RectangleF bounds = item.Element().Bounds();
				if (!GeometryUtil.NearlyEqual(bounds.Y, element.Bounds().Y, 1.5))
				{
					continue;
				}
				if (item.Element() is FlowLine)
				{
					(item.Element() as FlowLine).TryAddElement(element);
					added = true;
					break;
				}
			}
			if (!added)
			{
				base.Matches(element);
			}
			// Lines and shapes are always accepted, whether or not a row match was found.
			return true;
		}
		ParagraphLayout paragraph = element as ParagraphLayout;
		if (paragraph != null)
		{
			// Each child of another paragraph is re-matched on its own, so its lines can merge
			// into existing rows.
			foreach (ElementItem item in paragraph)
			{
				Matches(item.Element());
			}
			return true;
		}
		Block block = element as Block;
		if (block != null)
		{
			// A block takes the line path inside a new FlowLine.
			FlowLine line = new FlowLine(block);
			Matches(line);
			return true;
		}
		ElementContainer container = element as ElementContainer;
		if (container == null)
		{
			// Any element that is not a container is rejected.
			return false;
		}
		foreach (ElementItem item in container)
		{
			Matches(item.Element());
		}
		return true;
	}

	internal override void VisitEach(ArrayList elements)
	{
		foreach (BaseElement item in elements)
		{
			Matches(item);
		}
	}

	internal new float AverageSpacing()
	{
		// At least three children are needed, which gives two gaps. For example, Y values 10, 22
		// and 34 at font size 12 give gaps of 12, so the result is 1.0.
		if (ChildCount() <= 2)
		{
			return 0f;
		}
		double num = MathUtil.Average(GetGaps());
		num /= (double)FontSize();
		return (float)num;
	}

	internal ArrayList GetGapsInRange(int start, int end)
	{
		// The end index may equal ChildCount. The method returns end-start-1 gaps; for example,
		// start 2 and end 5 give the gaps 2→3 and 3→4.
		if (start >= 0 && end <= ChildCount())
		{
			ArrayList arrayList = new ArrayList();
			int num = end - start - 1;
			int num2 = 0;
			while (num2 < num)
			{
				PointF pointF = ChildAt(num2 + start + 1).Location();
				PointF pointF2 = ChildAt(num2 + start).Location();
				double value = pointF.Y - pointF2.Y;
				arrayList.Add(value);
				num2++;
			}
			return arrayList;
		}
		throw new ArgumentException("İṓİơİờİấİĈİĕİŭİŷİụİơİỡİưİŷİü " + ToString());
	}

	internal ArrayList GetGaps()
	{
		ArrayList arrayList = new ArrayList();
		if (ChildCount() > 1)
		{
			// Gaps can be negative when a child sits above the one before it. Fewer than two
			// children give an empty list.
			PointF pointF = ChildAt(0).Location();
			double previous = pointF.Y;
			int num2 = 1;
			while (num2 < ChildCount())
			{
				PointF pointF2 = ChildAt(num2).Location();
				double current = pointF2.Y;
				double value = current - previous;
				arrayList.Add(value);
				previous = current;
				num2++;
			}
			return arrayList;
		}
		return arrayList;
	}

	internal int FindIndex(BaseElement element)
	{
		// Returning i-1 gives the index of the gap that ends at the matching child, which lines up
		// with GetGaps. The Y values are compared for exact equality.
		for (int i = 1; i < ChildCount(); i++)
		{
			if (ChildAt(i).Location().Y == element.Location().Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	internal new float LeadingHeight()
	{
		double num = 0.0;
		if (ChildCount() > 1)
		{
			ArrayList arrayList = GetGaps();
			num = MathUtil.Average(arrayList);
			// The average is rounded to the nearest half: 12.3 becomes 24.6, then 25, then 12.5,
			// and the final int cast makes it 12.
			num *= 2.0;
			num = Math.Round(num);
			num /= 2.0;
		}
		else if (Parent() != null)
		{
			// A paragraph with one child borrows the parent's gap at its own position, or else the
			// parent's leading.
			ParagraphLayout parent = Parent() as ParagraphLayout;
			if (parent != null)
			{
				ArrayList gaps = parent.GetGaps();
				int index = parent.FindIndex(this);
				if (index > -1)
				{
					num = (double)gaps[index];
				}
				else
				{
					num = parent.LeadingHeight();
				}
				// A borrowed value under 6 gives way to this paragraph's own height when that
				// height is more than 1 larger.
				if (num < 6.0 && Bounds().Height - num > 1.0)
				{
					RectangleF rectangleF = Bounds();
					num = rectangleF.Height;
				}
			}
		}
		if (num == 0.0)
		{
			if (ChildCount() == 1)
			{
				// For a single line, the fallback is the tallest non-shape part plus 0.5; each
				// shape counts as at least 1.
				for (int i = 0; i < ChildAt(0).ElementCount(); i++)
				{
					ShapeElement shape = ChildAt(0).ChildAt(i) as ShapeElement;
					if (shape != null)
					{
						num = Math.Max(num, 1.0);
					}
					else
					{
						RectangleF rectangleF = ChildAt(0).ChildAt(i).Bounds();
						num = Math.Max(num, rectangleF.Height + 0.5);
					}
				}
			}
			if (num == 0.0)
			{
				num = 12.0;
			}
		}
		// Negative results are clamped to 0, and the cast truncates any fraction.
		if (num < 0.0)
		{
			return 0;
		}
		return (int)num;
	}

	internal new HorizontalAlignmentEnum HorizontalAlignment()
	{
		return DefaultAlignment();
	}

	private HorizontalAlignmentEnum DefaultAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}

	/// <summary>
	/// Returns false straight away if any line contains a shape. The right and origin offsets leave
	/// out the last line unless it is the only one.
	/// </summary>
	private bool CollectOffsets(out ArrayList leftOffsets, out ArrayList originOffsets, out ArrayList rightOffsets)
	{
		bool result = true;
		leftOffsets = new ArrayList();
		originOffsets = new ArrayList();
		rightOffsets = new ArrayList();
		int line = 0;
		while (line < ChildCount())
		{
			int index = 0;
			while (index < ChildAt(line).ElementCount())
			{
				if (ChildAt(line).ChildAt(index) is ShapeElement)
				{
					result = false;
					break;
				}
				index++;
			}
			line++;
		}
		if (!result)
		{
			return result;
		}
		result = false;
		int num = 0;
		while (num < ChildCount())
		{
			leftOffsets.Add(Math.Abs((double)ChildAt(num).Bounds().Left - Bounds().Left));
			if (num != ChildCount() - 1 || ChildCount() == 1)
			{
				rightOffsets.Add(Math.Abs((double)ChildAt(num).Bounds().Right - Bounds().Right));
				originOffsets.Add(Math.Abs((double)ChildAt(num).Origin().X - Origin().X));
				result = true;
			}
			num++;
		}
		return result;
	}

	public ParagraphLayout()
	{
	}

	static ParagraphLayout()
	{
		MaxJoinDistance = 0.75f;
		LineTolerance = 1.5f;
	}
}
