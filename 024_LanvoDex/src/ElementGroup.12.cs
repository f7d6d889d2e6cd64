/*
 * Gathers page elements into a group, merging text that lies on the same line as an existing child
 * and flattening nested groups and containers, and measures the vertical spacing of its children.
 * VisitElement handles each element and VisitAll feeds a list through it in order. VisitElement
 * recurses into groups, containers and columns until each leaf is either added as a child or
 * merged into a child composite. ComputeYSteps supplies the Y differences that LineHeight,
 * AverageGap and IndexOfY build on.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ElementGroup : ElementContainer
{
	/// <summary>
	/// Minimum overlap ratio, 0.75, measured in either direction, that a text element or section
	/// needs before VisitElement tries to merge it into an existing child line.
	/// </summary>
	internal static readonly float minFraction;

	internal static readonly float tolerance;

	internal override void Paint(RenderContext context)
	{
		base.Paint(context);
		RenderHelper.DrawBounds(context, Bounds, RenderHelper.GroupFrameColor);
	}

	internal override bool VisitElement(Element element)
	{
		// Text elements and sections are always consumed here and return true: they are merged
		// into the first child composite whose Location Y passes NearlyEqual and whose Bounds Y is
		// within 1.5, and otherwise they are added through the base class.
		if (element is CompositeTextElement || element is Section)
		{
			if (GeometryUtil.OverlapRatio(element, this) >= minFraction || GeometryUtil.OverlapRatio(this, element) >= minFraction)
			{
				bool merged = false;
				foreach (ElementNode node in this)
				{
					PointF nodeLocation = node.Element.Location;
					if (!GeometryUtil.NearlyEqual(nodeLocation.Y, element.Location.Y))
					{
						continue;
					}
					RectangleF nodeBounds = node.Element.Bounds;
					if (!GeometryUtil.NearlyEqual(nodeBounds.Y, element.Bounds.Y, 1.5))
					{
						continue;
					}
					if (!(node.Element is CompositeTextElement))
					{
						continue;
					}
					((ElementContainer)(CompositeTextElement)node.Element).VisitElement(element);
					merged = true;
					// Stops at the first match so the element is merged into one line only.
					break;
				}
				if (!merged)
				{
					base.VisitElement(element);
				}
			}
			else
			{
				base.VisitElement(element);
			}
			return true;
		}

		ElementGroup group = element as ElementGroup;
		if (group != null)
		{
			foreach (ElementNode node in group)
			{
				VisitElement(node.Element);
			}
			return true;
		}

		Column column = element as Column;
		if (column != null)
		{
			// A column is wrapped in a new composite and sent back through VisitElement, so it
			// follows the text path above.
			CompositeTextElement composite = new CompositeTextElement(column);
			VisitElement((Element)composite);
			return true;
		}

		ElementContainer container = element as ElementContainer;
		if (container == null)
		{
			return false;
		}
		foreach (ElementNode node in container)
		{
			VisitElement(node.Element);
		}
		return true;
	}

	internal override void VisitAll(ArrayList elements)
	{
		foreach (Element element in elements)
		{
			// The boolean result is discarded, so elements that VisitElement rejects are simply
			// not added.
			VisitElement(element);
		}
	}

	internal float AverageGap
	{
		get
		{
			double gap = 0d;
			if (Count > 2)
			{
				gap = MathUtil.Mean(ComputeYSteps());
				gap /= Rotation;
			}
			return (float)gap;
		}
	}

	internal ArrayList ComputeDeltas(int start, int end)
	{
		// end may equal Count and the list holds end - start - 1 consecutive Y differences; start
		// 1 and end 4 give Y(2)-Y(1) and Y(3)-Y(2), and end at most start + 1 gives an empty list.
		if (start < 0 || end > Count)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 19) + ToString());
		}
		ArrayList deltas = new ArrayList();
		int steps = end - start - 1;
		for (int i = 0; i < steps; i++)
		{
			double delta = ItemAt(i + start + 1).Location.Y - ItemAt(i + start).Location.Y;
			deltas.Add(delta);
		}
		return deltas;
	}

	internal ArrayList ComputeYSteps()
	{
		// Holds Count - 1 boxed doubles, entry k being Y(k+1) - Y(k), and is empty when there are
		// fewer than two children.
		ArrayList steps = new ArrayList();
		if (Count > 1)
		{
			double previous = ItemAt(0).Location.Y;
			for (int i = 1; i < Count; i++)
			{
				double current = ItemAt(i).Location.Y;
				steps.Add(current - previous);
				previous = current;
			}
		}
		return steps;
	}

	internal int IndexOfY(Element element)
	{
		for (int i = 1; i < Count; i++)
		{
			PointF location = ItemAt(i).Location;
			if ((double)location.Y == element.Location.Y)
			{
				// Child 0 is never matched, and the comparison is exact equality; returning i - 1
				// makes the result index the ComputeYSteps entry that ends at child i, which
				// LineHeight relies on.
				return i - 1;
			}
		}
		return -1;
	}

	internal float LineHeight
	{
		get
		{
			double height = 0d;
			if (Count > 1)
			{
				ArrayList steps = ComputeYSteps();
				height = MathUtil.Mean(steps);
				// Doubling, rounding and halving snaps the mean to the nearest 0.5, and the int
				// cast then truncates: a mean of 13.3 becomes 26.6, then 27, then 13.5, and
				// finally 13.
				height *= 2d;
				height = Math.Round(height);
				height /= 2d;
			}
			else if (Parent != null)
			{
				// With at most one child, the height is the parent's step that ends at this group,
				// or the parent's own LineHeight when no child of the parent shares this group's
				// Y.
				ElementGroup parent = Parent as ElementGroup;
				if (parent != null)
				{
					ArrayList steps = parent.ComputeYSteps();
					int index = parent.IndexOfY(this);
					if (index > -1)
					{
						height = (double)steps[index];
					}
					else
					{
						height = parent.LineHeight;
					}
					if (height < 6d && Bounds.Height - height > 1d)
					{
						height = Bounds.Height;
					}
				}
			}
			if (height == 0d)
			{
				// With a single child, the fallback is the tallest of its items plus 0.5, with a
				// Section counting as 1; otherwise, or if the result is still zero, 12 is used.
				if (Count == 1)
				{
					for (int i = 0; i < ItemAt(0).Count; i++)
					{
						if (ItemAt(0).ItemAt(i) is Section)
						{
							height = Math.Max(height, 1d);
						}
						else
						{
							height = Math.Max(height, ItemAt(0).ItemAt(i).Bounds.Height + 0.5);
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

	internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum Alignment
	{
		get
		{
			return GetAlignment();
		}
	}

	private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum GetAlignment()
	{
		return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
	}

	private bool CollectOffsets(out ArrayList leftOffsets, out ArrayList anchorOffsets, out ArrayList rightOffsets)
	{
		// A Section in any child's items makes this return false with empty lists; the break
		// leaves only the inner loop.
		bool result = true;
		leftOffsets = new ArrayList();
		anchorOffsets = new ArrayList();
		rightOffsets = new ArrayList();
		for (int i = 0; i < Count; i++)
		{
			for (int j = 0; j < ItemAt(i).Count; j++)
			{
				if (ItemAt(i).ItemAt(j) is Section)
				{
					result = false;
					break;
				}
			}
		}
		if (!result)
		{
			return result;
		}
		result = false;
		for (int i = 0; i < Count; i++)
		{
			leftOffsets.Add(Math.Abs((double)ItemAt(i).Bounds.Left - Bounds.Left));
			// Each child adds a left offset, but the last child adds no right or anchor offset
			// unless it is the only child, so the result is true exactly when at least one child
			// exists.
			if (i != Count - 1 || Count == 1)
			{
				rightOffsets.Add(Math.Abs((double)ItemAt(i).Bounds.Right - Bounds.Right));
				anchorOffsets.Add(Math.Abs((double)ItemAt(i).Anchor.X - Anchor.X));
				result = true;
			}
		}
		return result;
	}

	internal float FirstHeight()
	{
		if (Count == 0)
		{
			return 0f;
		}
		ElementList first = ItemAt(0);
		return first.Height;
	}

	public ElementGroup()
	{
	}

	static ElementGroup()
	{
		minFraction = 0.75f;
		tolerance = 1.5f;
	}
}
