/*
 * Groups layout elements into lines and measures their vertical spacing. Accept sorts each
 * incoming element: text blocks and annotations that overlap this block enough join a line they
 * share a vertical position with, or are added as new entries, while nested blocks and other
 * collections are flattened and runs are wrapped in a TextBlock first. The gap and height methods
 * work only from the Y origins of the elements in their current order. The line height is the mean
 * gap rounded to the nearest half, falling back to the parent block's gap, the tallest child, or
 * 12.
 */
using System;
using System.Collections;
using System.Drawing;

internal class LayoutBlock : ElementCollectionBase
{
	#region static member var

	internal static readonly float OverlapThreshold = 0.75f;
	internal static readonly float SpacingTolerance = 1.5f;

	#endregion

	public LayoutBlock()
	{
	}

	#region public method

	internal override void Render(RenderTarget target)
	{
		// Base rendering comes first, then the block outline is drawn on top.
		base.Render(target);
		ElementWriter.DrawRectangle(target, Bounds(), ElementWriter.BlockColor);
	}

	internal override bool Accept(LayoutElement element)
	{
		bool accepted = true;

		// Every handled kind returns true. Only elements matching none of the branches return
		// false.
		if (element is TextBlock || element is Annotation)
		{
			// Overlap is tested both ways, so a small element inside a large block qualifies, and
			// so does a large element that contains the block.
			if (GeometryUtil.OverlapRatio(element, this) >= OverlapThreshold
				|| GeometryUtil.OverlapRatio(this, element) >= OverlapThreshold)
			{
				bool merged = false;
				foreach (ElementWrapper wrapper in this)
				{
					PointF origin = wrapper.Element().Origin();
					if (!GeometryUtil.AreClose(origin.Y, element.Origin().Y))
					{
						continue;
					}
					RectangleF bounds = wrapper.Element().Bounds();
					// Both the origin Y and the top of the bounds must be close. The second check
					// uses a tolerance of 1.5. Only the first TextBlock that passes both checks
					// receives the element.
					if (!GeometryUtil.AreClose(bounds.Y, element.Bounds().Y, 1.5))
					{
						continue;
					}
					if (wrapper.Element() is TextBlock)
					{
						ElementCollectionBase line = (TextBlock)wrapper.Element();
						line.Accept(element);
						merged = true;
						break;
					}
				}
				if (!merged)
				{
					base.Accept(element);
				}
			}
			else
			{
				base.Accept(element);
			}
			return accepted;
		}

		LayoutBlock block = element as LayoutBlock;
		if (block != null)
		{
			foreach (ElementWrapper wrapper in block)
			{
				// Recursion flattens the nested block, so its elements are added here, not the
				// block itself.
				Accept(wrapper.Element());
			}
			return accepted;
		}

		Run run = element as Run;
		if (run != null)
		{
			TextBlock textBlock = new TextBlock(run);
			// The wrapped run then takes the TextBlock branch above.
			Accept(textBlock);
			return accepted;
		}

		ElementCollectionBase collection = element as ElementCollectionBase;
		if (collection != null)
		{
			foreach (ElementWrapper wrapper in collection)
			{
				Accept(wrapper.Element());
			}
			return accepted;
		}

		accepted = false;
		return accepted;
	}

	internal override void AcceptEach(ArrayList elements)
	{
		foreach (LayoutElement element in elements)
		{
			Accept(element);
		}
	}

	internal float GetAverageGap()
	{
		double gap = 0d;
		// Blocks with two or fewer elements report a gap of 0.
		if (ElementCount() > 2)
		{
			gap = MathUtil.Mean(ComputeGaps());
			gap /= ReferenceSize();
		}
		return (float)gap;
	}

	internal ArrayList ComputeDifferences(int start, int end)
	{
		if (start < 0 || end > ElementCount())
		{
			throw new ArgumentException(string.Concat("", ToString()));
		}

		ArrayList differences = new ArrayList();
		// The result has end − start − 1 entries. For example, start 0 and end 3 give two Y
		// differences.
		int count = end - start - 1;
		for (int i = 0; i < count; i++)
		{
			PointF next = ElementAt(i + start + 1).Origin();
			PointF current = ElementAt(i + start).Origin();
			double difference = next.Y - current.Y;
			differences.Add(difference);
		}
		return differences;
	}

	internal ArrayList ComputeGaps()
	{
		ArrayList gaps = new ArrayList();
		if (ElementCount() > 1)
		{
			double previous = ElementAt(0).Origin().Y;
			for (int i = 1; i < ElementCount(); i++)
			{
				double y = ElementAt(i).Origin().Y;
				double gap = y - previous;
				gaps.Add(gap);
				previous = y;
			}
		}
		return gaps;
	}

	internal int IndexOf(LayoutElement element)
	{
		// The search starts at 1 and returns i − 1, so the result indexes the ComputeGaps entry
		// that ends at the matching element. Element 0 never matches.
		for (int i = 1; i < ElementCount(); i++)
		{
			PointF origin = ElementAt(i).Origin();
			if (origin.Y == element.Origin().Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	internal float GetLayoutHeight()
	{
		double height = 0d;

		if (ElementCount() > 1)
		{
			ArrayList gaps = ComputeGaps();
			height = MathUtil.Mean(gaps);
			// Rounds to the nearest half. For example, a mean of 13.3 becomes 26.6, then 27, then
			// 13.5, and the final cast gives 13.
			height *= 2d;
			height = Math.Round(height);
			height /= 2d;
		}
		else if (Parent() != null)
		{
			LayoutBlock parent = Parent() as LayoutBlock;
			if (parent != null)
			{
				ArrayList parentGaps = parent.ComputeGaps();
				int index = parent.IndexOf(this);
				if (index <= -1)
				{
					height = parent.GetLayoutHeight();
				}
				else
				{
					height = (double)parentGaps[index];
				}

				// A gap under 6 that is more than 1 below this block's own height is replaced by
				// that height.
				if (height < 6d && Bounds().Height - height > 1d)
				{
					height = Bounds().Height;
				}
			}
		}

		if (height == 0d)
		{
			// A single line falls back to its tallest child plus 0.5, and annotations count as 1.
			if (ElementCount() == 1)
			{
				for (int i = 0; i < ElementAt(0).ChildCount(); i++)
				{
					if (ElementAt(0).ElementAt(i) is Annotation)
					{
						height = Math.Max(height, 1d);
					}
					else
					{
						RectangleF bounds = ElementAt(0).ElementAt(i).Bounds();
						height = Math.Max(height, bounds.Height + 0.5);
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
			// Negative gaps, from elements ordered upward, give 0.
			return 0;
		}
		return (int)height;
	}

	internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum GetHorizontalAlignment()
	{
		return ResolveHorizontalAlignment();
	}

	#endregion

	#region private method

	private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum ResolveHorizontalAlignment()
	{
		return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
	}

	#endregion
}
