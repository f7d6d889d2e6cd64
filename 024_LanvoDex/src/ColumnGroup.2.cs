/*
 * Collects layout elements into a column, passing each incoming element either into an existing
 * text run on the same line or into the group itself, and works out vertical spacing from the
 * grouped elements' Y origins. IsAligned is the entry point: text runs and inline elements are
 * merged in, while nested groups, other sinks and text cells are unpacked and fed back through it
 * recursively. ComputeGaps supplies AverageSpacing and RowHeight. RowHeight can fall back to the
 * parent group's gaps, to the first element's child heights, or to a fixed 12.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ColumnGroup : IElementSink
{
	internal static float MinOverlapRatio;

	internal static float LineTolerance;

	public ColumnGroup()
	{
	}

	internal override void Draw(LayoutContext context)
	{
		base.Draw(context);
		LayoutPainter.DrawFrame(context, Bounds(), LayoutPainter.GroupColor);
	}

	internal override bool IsAligned(LayoutElement element)
	{
		if (element is RichTextRun || element is InlineElement)
		{
			// Overlap reaching MinOverlapRatio (0.75) in either direction is enough to try merging
			// into a run on the same line.
			if (GeometryUtil.OverlapRatio(element, this) >= MinOverlapRatio || GeometryUtil.OverlapRatio(this, element) >= MinOverlapRatio)
			{
				bool added = false;
				// The first child whose origin Y nearly matches, whose bounds Y is within 1.5 and
				// which is a text run absorbs the element, and the search stops there.
				foreach (ContentNode node in this)
				{
					PointF origin = node.Element().Origin();
					if (!GeometryUtil.NearlyEqual(origin.Y, element.Origin().Y))
					{
						continue;
					}
					RectangleF bounds = node.Element().Bounds();
					if (!GeometryUtil.NearlyEqual(bounds.Y, element.Bounds().Y, 1.5))
					{
						continue;
					}
					if (!(node.Element() is RichTextRun))
					{
						continue;
					}
					((IElementSink)(RichTextRun)node.Element()).IsAligned(element);
					added = true;
					break;
				}
				if (!added)
				{
					base.IsAligned(element);
				}
				return true;
			}
			// Text below the overlap threshold is still added directly to the group, so this
			// branch always accepts it.
			base.IsAligned(element);
			return true;
		}
		ColumnGroup group = element as ColumnGroup;
		if (group != null)
		{
			foreach (ContentNode node in group)
			{
				IsAligned(node.Element());
			}
			return true;
		}
		TextCell cell = element as TextCell;
		if (cell != null)
		{
			// A text cell is wrapped in a new run and re-enters this method through the text
			// branch.
			RichTextRun run = new RichTextRun(cell);
			IsAligned(run);
			return true;
		}
		IElementSink sink = element as IElementSink;
		if (sink == null)
		{
			// False is returned only for elements that are neither text, cells, groups nor sinks.
			return false;
		}
		foreach (ContentNode node in sink)
		{
			IsAligned(node.Element());
		}
		return true;
	}

	internal override void ApplyToElements(ArrayList elements)
	{
		foreach (LayoutElement element in elements)
		{
			IsAligned(element);
		}
	}

	internal float AverageSpacing()
	{
		double spacing;
		if (ElementCount() > 2)
		{
			spacing = MathUtil.Average(ComputeGaps());
			// The mean gap is scaled by ReferenceHeight. Groups with two or fewer elements report
			// 0.
			spacing /= ReferenceHeight();
		}
		else
		{
			spacing = 0.0;
		}
		return (float)spacing;
	}

	internal ArrayList ComputeDifferences(int start, int end)
	{
		if (start < 0 || end > ElementCount())
		{
			throw new ArgumentException(PdfNamedAction.b("劺", 19) + ToString());
		}
		ArrayList arrayList = new ArrayList();
		// Produces end - start - 1 consecutive Y differences. For example, start 2 and end 5 give
		// the differences for elements 2 to 3 and 3 to 4.
		int count = end - start - 1;
		for (int j = 0; j < count; j++)
		{
			float next = ElementAt(j + start + 1).Origin().Y;
			float y = ElementAt(j + start).Origin().Y;
			double difference = next - y;
			arrayList.Add(difference);
		}
		return arrayList;
	}

	internal ArrayList ComputeGaps()
	{
		ArrayList arrayList = new ArrayList();
		if (ElementCount() > 1)
		{
			double previous = ElementAt(0).Origin().Y;
			for (int j = 1; j < ElementCount(); j++)
			{
				double current = ElementAt(j).Origin().Y;
				double gap = current - previous;
				arrayList.Add(gap);
				previous = current;
			}
		}
		return arrayList;
	}

	internal int IndexOf(LayoutElement element)
	{
		// The scan starts at 1 and returns index - 1, which is the gap leading into the element
		// whose origin Y matches exactly. A match on element 0 is never reported.
		for (int index = 1; index < ElementCount(); index++)
		{
			PointF pointF = ElementAt(index).Origin();
			if (pointF.Y == element.Origin().Y)
			{
				return index - 1;
			}
		}
		return -1;
	}

	internal float RowHeight()
	{
		double height = 0.0;
		if (ElementCount() > 1)
		{
			ArrayList gaps = ComputeGaps();
			height = MathUtil.Average(gaps);
			// Rounds the mean gap to the nearest half. For example, 13.3 doubles to 26.6, rounds
			// to 27 and halves to 13.5.
			height *= 2.0;
			height = Math.Round(height);
			height /= 2.0;
		}
		else if (Parent() != null)
		{
			ColumnGroup parent = Parent() as ColumnGroup;
			if (parent != null)
			{
				ArrayList gaps = parent.ComputeGaps();
				int index = parent.IndexOf(this);
				if (index > -1)
				{
					height = (double)gaps[index];
				}
				else
				{
					height = parent.RowHeight();
				}
				// A gap under 6 that is more than 1 below this group's own height is replaced by
				// that height.
				if (height < 6.0 && Bounds().Height - height > 1.0)
				{
					height = Bounds().Height;
				}
			}
		}
		if (height == 0.0)
		{
			if (ElementCount() == 1)
			{
				// With a single element, the height is its tallest non-inline child plus 0.5, and
				// inline children count as at least 1.
				for (int i = 0; i < ElementAt(0).ChildCount(); i++)
				{
					InlineElement inline = ElementAt(0).ElementAt(i) as InlineElement;
					if (inline == null)
					{
						height = Math.Max(height, ElementAt(0).ElementAt(i).Bounds().Height + 0.5);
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
		if (height < 0.0)
		{
			return 0;
		}
		// Truncates toward zero, so a half-rounded 13.5 returns 13.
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

	static ColumnGroup()
	{
		MinOverlapRatio = 0.75f;
		LineTolerance = 1.5f;
	}
}
