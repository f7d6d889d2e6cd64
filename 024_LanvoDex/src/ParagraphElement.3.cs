/*
 * Gathers text and cell elements into a paragraph by vertical overlap and line position, then
 * measures line spacing and width from the vertical origins of its rows. ProcessElement decides
 * where each element goes. Styled text and table cells either merge into an existing StyledText
 * row on the same line or are added through the base class. Paragraphs, source documents and other
 * collections are flattened recursively into the same path. The spacing helpers take differences
 * between the origins of consecutive rows, and the ratio and width methods reduce those
 * differences with a median.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ParagraphElement : ElementCollectionBase
{
	private static float minSpacing = 0.75f;
	private static float tolerance = 1.5f;

	internal override void Render(RenderContext context)
	{
		base.Render(context);
		Painter.DrawFrame(context, Bounds(), Painter.ParagraphColor);
	}

	internal override bool ProcessElement(PageElement2 element)
	{
		bool handled = true;
		// An element counts as overlapping when OverlapRatio, taken in either direction, reaches
		// minSpacing (0.75).
		if (element is StyledText || element is TableCell)
		{
			if (GeometryHelper.OverlapRatio(element, this) >= minSpacing
				|| GeometryHelper.OverlapRatio(this, element) >= minSpacing)
			{
				bool merged = false;
				foreach (ElementContainer container in this)
				{
					PointF origin = container.Element().Origin();
					// A row matches only when its origin Y and its bounds top are both close to
					// the element's and the row is StyledText. The first match absorbs the element
					// and the search stops.
					if (!GeometryHelper.AreClose(origin.Y, element.Origin().Y))
						continue;
					RectangleF bounds = container.Element().Bounds();
					if (!GeometryHelper.AreClose(bounds.Y, element.Bounds().Y, 1.5))
						continue;
					if (!(container.Element() is StyledText))
						continue;
					((ElementCollectionBase)container.Element()).ProcessElement(element);
					merged = true;
					break;
				}
				// Without a matching row, or without enough overlap, the element becomes a new
				// child through the base class.
				if (!merged)
					base.ProcessElement(element);
			}
			else
			{
				base.ProcessElement(element);
			}
			return handled;
		}

		ParagraphElement paragraph = element as ParagraphElement;
		if (paragraph != null)
		{
			foreach (ElementContainer container in paragraph)
			{
				ProcessElement(container.Element());
			}
			return handled;
		}

		SourceDocument source = element as SourceDocument;
		if (source != null)
		{
			// A source document is wrapped as StyledText and run through again, so it gets the
			// same overlap and line matching.
			StyledText text = new StyledText(source);
			ProcessElement(text);
			return handled;
		}

		ElementCollectionBase collection = element as ElementCollectionBase;
		if (collection != null)
		{
			foreach (ElementContainer container in collection)
			{
				ProcessElement(container.Element());
			}
			return handled;
		}

		// Any other element type is left alone and reported as unhandled.
		handled = false;
		return handled;
	}

	internal override void ProcessElements(ArrayList elements)
	{
		foreach (PageElement2 element in elements)
		{
			ProcessElement(element);
		}
	}

	internal float SpacingRatio()
	{
		double ratio;
		// With three or more rows, the median row gap is divided by Indent(); fewer rows give 0.
		if (ElementCount() > 2)
		{
			ratio = StatisticsHelper.Median(ComputeSpacings());
			ratio /= Indent();
		}
		else
		{
			ratio = 0d;
		}
		return (float)ratio;
	}

	internal ArrayList ComputeGaps(int first, int last)
	{
		if (first < 0 || last > ElementCount())
			throw new ArgumentException(ToString());
		ArrayList gaps = new ArrayList();
		// Gaps run between consecutive rows from first up to last-1, so first=2, last=5 gives
		// row3-row2 and row4-row3.
		int count = last - first - 1;
		for (int i = 0; i < count; i++)
		{
			double gap = ElementAt(i + first + 1).Origin().Y - ElementAt(i + first).Origin().Y;
			gaps.Add(gap);
		}
		return gaps;
	}

	internal ArrayList ComputeSpacings()
	{
		ArrayList spacings = new ArrayList();
		if (ElementCount() > 1)
		{
			// Rows at Y 10, 24 and 38 give spacings 14 and 14. Spacing i-1 is the gap that ends at
			// row i.
			double previous = ElementAt(0).Origin().Y;
			for (int i = 1; i < ElementCount(); i++)
			{
				double current = ElementAt(i).Origin().Y;
				double spacing = current - previous;
				spacings.Add(spacing);
				previous = current;
			}
		}
		return spacings;
	}

	internal int FindRowIndex(PageElement2 element)
	{
		// Returns the spacing index of the first row from index 1 whose origin Y exactly equals
		// the element's.
		for (int i = 1; i < ElementCount(); i++)
		{
			PointF origin = ElementAt(i).Origin();
			if (origin.Y == element.Origin().Y)
				return i - 1;
		}
		return -1;
	}

	internal float ComputedWidth()
	{
		double value = 0d;
		if (ElementCount() > 1)
		{
			ArrayList spacings = ComputeSpacings();
			value = StatisticsHelper.Median(spacings);
			// Doubling, rounding and halving snap the median to 0.5 steps. For example, 13.3
			// becomes 26.6, then 27, then 13.5, and the final cast truncates that to 13.
			value *= 2d;
			value = Math.Round(value);
			value /= 2d;
		}
		else if (Parent() != null)
		{
			ParagraphElement parent = Parent() as ParagraphElement;
			if (parent != null)
			{
				ArrayList spacings = parent.ComputeSpacings();
				int index = parent.FindRowIndex(this);
				if (index > -1)
					value = (double)spacings[index];
				else
					value = parent.ComputedWidth();
				// A single-row paragraph borrows its spacing from the parent. A spacing below 6
				// gives way to the paragraph's own height when that height is more than 1 larger.
				if (value < 6d && Bounds().Height - value > 1d)
					value = Bounds().Height;
			}
		}

		if (value == 0d)
		{
			// If the value is still zero, take the tallest non-cell child height plus 0.5, or at
			// least 1 when a child is a cell. If that also gives nothing, use 12.
			if (ElementCount() == 1)
			{
				for (int i = 0; i < ElementAt(0).ChildCount(); i++)
				{
					TableCell cell = ElementAt(0).ElementAt(i) as TableCell;
					if (cell == null)
						value = Math.Max(value, ElementAt(0).ElementAt(i).Bounds().Height + 0.5);
					else
						value = Math.Max(value, 1d);
				}
			}
			if (value == 0d)
				value = 12d;
		}

		if (value < 0d)
			return 0;
		return (int)value;
	}

	internal HorizontalAlignmentEnum HorizontalAlignment()
	{
		return HAlignment();
	}

	private HorizontalAlignmentEnum HAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}

	private bool CollectRowOffsets(out ArrayList lefts, out ArrayList positions,
		out ArrayList rights)
	{
		// A table cell among any row's children makes the method return false with empty lists.
		bool result = true;
		lefts = new ArrayList();
		positions = new ArrayList();
		rights = new ArrayList();
		for (int j = 0; j < ElementCount(); j++)
		{
			for (int k = 0; k < ElementAt(j).ChildCount(); k++)
			{
				if (ElementAt(j).ElementAt(k) is TableCell)
				{
					result = false;
					break;
				}
			}
		}
		if (!result)
			return result;

		result = false;
		for (int j = 0; j < ElementCount(); j++)
		{
			lefts.Add(Math.Abs((double)ElementAt(j).Bounds().Left - Bounds().Left));
			// The last row adds no right or position offset unless it is the only row. The result
			// becomes true once either offset is added.
			if (j != ElementCount() - 1 || ElementCount() == 1)
			{
				rights.Add(Math.Abs((double)ElementAt(j).Bounds().Right - Bounds().Right));
				positions.Add(Math.Abs((double)ElementAt(j).Position().X - Position().X));
				result = true;
			}
		}
		return result;
	}
}
