/*
 * Groups text runs and inline elements into a paragraph and joins elements that share a line into
 * an existing CompositeTextRun. AddElement works by type: composite runs and inline elements are
 * placed, and plain TextRuns are wrapped and then re-added. Nested paragraphs and other
 * ElementCollection3 instances are flattened by re-adding their children, and any other type is
 * refused with false. Spacing and height come from differences in Location.Y between neighbouring
 * children. ComputedHeight falls back to the parent's gaps, the children's heights, or 12 when
 * there is nothing to measure.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ParagraphElement : ElementCollection3
{
	/// <summary>
	/// This is the minimum overlap ratio, in either direction, that an element needs before a merge
	/// is tried. The field is static and writable, so changing it affects every paragraph.
	/// </summary>
	internal static float CoverageThreshold = 0.75f;

	internal override void RenderTo(Canvas canvas)
	{
		base.RenderTo(canvas);
		ElementPainter.DrawBounds(canvas, this.Bounds, ElementPainter.ParagraphColor);
	}

	internal override bool AddElement(LayoutElement element)
	{
		if (element is CompositeTextRun || element is InlineElement)
		{
			if (GeometryHelper.OverlapRatio(element, this) >= CoverageThreshold || GeometryHelper.OverlapRatio(this, element) >= CoverageThreshold)
			{
				bool merged = false;
				foreach (ElementHolder holder in this)
				{
					PointF location = holder.Element.Location;
					// A child qualifies only when its Y position is close to the element's, its
					// bounds top is within 1.5, and it is a CompositeTextRun. The first child that
					// qualifies takes the element.
					if (!GeometryHelper.AreClose(location.Y, element.IsEnabled().Y))
					{
						continue;
					}
					RectangleF bounds = holder.Element.Bounds;
					if (!GeometryHelper.AreClose(bounds.Y, element.Bounds().Y, 1.5))
					{
						continue;
					}
					if (!(holder.Element is CompositeTextRun))
					{
						continue;
					}
					(holder.Element as ElementCollection3).AddElement(element);
					merged = true;
					break;
				}
				if (!merged)
				{
					base.AddElement(element);
				}
				// Returns true whether the element was merged or appended.
				return true;
			}
			base.AddElement(element);
			return true;
		}
		ParagraphElement paragraph = element as ParagraphElement;
		if (paragraph != null)
		{
			foreach (ElementHolder holder in paragraph)
			{
				this.AddElement(holder.Element);
			}
			return true;
		}
		TextRun run = element as TextRun;
		if (run != null)
		{
			// The wrapped run goes back through AddElement and takes the first branch. Because
			// that branch is tested first, a CompositeTextRun is never flattened by the branches
			// below.
			CompositeTextRun composite = new CompositeTextRun(run);
			this.AddElement(composite);
			return true;
		}
		ElementCollection3 collection = element as ElementCollection3;
		if (collection != null)
		{
			foreach (ElementHolder holder in collection)
			{
				this.AddElement(holder.Element);
			}
			return true;
		}
		return false;
	}

	internal override void SetElements(ArrayList elements)
	{
		foreach (LayoutElement value in elements)
		{
			this.AddElement(value);
		}
	}

	internal float AverageSpacing
	{
		get
		{
			double spacing;
			// For child Y positions 0, 12 and 24, the gaps are 12 and 12, so the average is 12.
			// With an AverageWidth of 6, the result is 2.
			if (this.ElementCount <= 2)
			{
				spacing = 0.0;
			}
			else
			{
				spacing = StatisticsHelper.Average(this.GetVerticalGaps());
				spacing /= this.AverageWidth;
			}
			return (float)spacing;
		}
	}

	internal ArrayList GetGaps(int start, int end)
	{
		// This returns the end - start - 1 gaps between children start through end - 1. For start
		// 1 and end 4, it gives Y[2] - Y[1] and Y[3] - Y[2]. If end - start is 1 or less, the list
		// is empty.
		if (start >= 0 && end <= this.ElementCount)
		{
			ArrayList arrayList = new ArrayList();
			int count = end - start - 1;
			for (int i = 0; i < count; i++)
			{
				PointF location = this.GetElement(i + start + 1).Location;
				PointF location2 = this.GetElement(i + start).Location;
				double value = location.Y - location2.Y;
				arrayList.Add(value);
			}
			return arrayList;
		}
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("ٚٙػٺٽ\u077f\u05c1ۢله٦٧ٰٰ\u05ef\u0606\u0616ٰٯٺܼܮݧ段रউ঳਷८ೣ೦೮൲", 2) + this.ToString());
	}

	internal ArrayList GetVerticalGaps()
	{
		ArrayList arrayList = new ArrayList();
		// Returns one value fewer than there are children. A value is negative wherever a child
		// sits above the child before it.
		if (this.ElementCount > 1)
		{
			double previous = this.GetElement(0).Location.Y;
			for (int i = 1; i < this.ElementCount; i++)
			{
				PointF location = this.GetElement(i).Location;
				double current = location.Y;
				double value = current - previous;
				arrayList.Add(value);
				previous = current;
			}
		}
		return arrayList;
	}

	internal int IndexOf(LayoutElement element)
	{
		// The search starts at 1 and returns i - 1, so the result indexes the GetVerticalGaps
		// entry that ends at the matching child. The Y test uses exact equality, and child 0 never
		// matches.
		for (int i = 1; i < this.ElementCount; i++)
		{
			if (this.GetElement(i).Location.Y == element.IsEnabled().Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	internal float ComputedHeight
	{
		get
		{
			double height = 0.0;
			if (this.ElementCount > 1)
			{
				ArrayList gaps = this.GetVerticalGaps();
				height = StatisticsHelper.Average(gaps);
				// Doubling, rounding and halving snaps the value to the nearest 0.5, so 12.3
				// becomes 12.5. The final integer cast then truncates that to 12.
				height *= 2.0;
				height = Math.Round(height);
				height /= 2.0;
			}
			else if (this.Parent != null)
			{
				ParagraphElement parent = this.Parent as ParagraphElement;
				if (parent != null)
				{
					ArrayList parentGaps = parent.GetVerticalGaps();
					// A paragraph with one child takes the parent's gap that ends at its own
					// position. Failing that, it takes the parent's own height, which can recurse
					// further up.
					int index = parent.IndexOf(this);
					if (index > -1)
					{
						height = (double)parentGaps[index];
					}
					else
					{
						height = parent.ComputedHeight;
					}
					// For a gap of 4 and a bounds height of 10, the bounds height 10 is used.
					if (height < 6.0 && this.Bounds.Height - height > 1.0)
					{
						height = this.Bounds.Height;
					}
				}
			}
			if (height == 0.0)
			{
				if (this.ElementCount == 1)
				{
					// Grandchildren add their height plus 0.5, while inline elements add at least
					// 1.
					for (int i = 0; i < this.GetElement(0).ChildCount; i++)
					{
						InlineElement inline = this.GetElement(0).GetElement(i) as InlineElement;
						if (inline == null)
						{
							height = Math.Max(height, this.GetElement(0).GetElement(i).Bounds.Height + 0.5);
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
			// A negative result comes from a negative average gap and is clamped to 0.
			if (height < 0.0)
			{
				return 0f;
			}
			return (int)height;
		}
	}

	internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum Alignment
	{
		get
		{
			// Always returns Left.
			return this.GetDefaultAlignment();
		}
	}

	private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum GetDefaultAlignment()
	{
		return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
	}
}
