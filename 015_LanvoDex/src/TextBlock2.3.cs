/*
 * A TextBlock2 collects text lines and images into one block and derives layout measures from the
 * vertical positions of its lines. TryAdd routes each incoming element by type: nested blocks and
 * text elements are flattened into their children, and block elements are wrapped in a TextBlock.
 * Text blocks or images that overlap this block are merged into an existing line at the same
 * height when one is found. Spacing, Height and the gap helpers all read line Y positions through
 * GetPoint and LineCount.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class TextBlock2 : TextElement
{
	/// <summary>
	/// Minimum overlap ratio, checked in both directions, for an incoming text block or image to be
	/// merged into an existing line rather than simply appended.
	/// </summary>
	internal static float OverlapThreshold;

	internal static float LineTolerance;

	static TextBlock2()
	{
		OverlapThreshold = 0.75f;
		LineTolerance = 1.5f;
	}

	public TextBlock2()
	{
	}

	internal override void Render(RenderContext context)
	{
		base.Render(context);
		BoundsPainter.Draw(context, Bounds(), BoundsPainter.BlockColor);
	}

	/// <summary>
	/// Returns false only for elements that are none of the handled types, and every other path
	/// returns true whatever the nested TryAdd calls report.
	/// </summary>
	internal override bool TryAdd(FlowElement element)
	{
		bool added = true;
		if (element is TextBlock || element is ImageElement)
		{
			if (GeometryHelper.OverlapRatio(element, this) >= OverlapThreshold || GeometryHelper.OverlapRatio(this, element) >= OverlapThreshold)
			{
				bool merged = false;
				// Looks for a wrapped TextBlock whose location and top edge both line up with the
				// new element, and only the first match receives it.
				foreach (IElementWrapper wrapper in this)
				{
					PointF location = wrapper.Element().Location();
					if (!GeometryHelper.AreClose(location.Y, element.Location().Y))
					{
						continue;
					}
					RectangleF bounds = wrapper.Element().Bounds();
					if (!GeometryHelper.AreClose(bounds.Y, element.Bounds().Y, 1.5))
					{
						continue;
					}
					if (wrapper.Element() is TextBlock)
					{
						((TextBlock)wrapper.Element()).TryAdd(element);
						merged = true;
						break;
					}
				}
				if (!merged)
				{
					base.TryAdd(element);
				}
			}
			else
			{
				base.TryAdd(element);
			}
			return added;
		}
		// Checked before TextElement so that each child of a nested block goes back through this
		// method and its overlap and merge rules.
		TextBlock2 block = element as TextBlock2;
		if (block != null)
		{
			foreach (IElementWrapper wrapper in block)
			{
				TryAdd(wrapper.Element());
			}
			return added;
		}
		BlockElement blockElement = element as BlockElement;
		if (blockElement != null)
		{
			// Wrapping the block element in a TextBlock makes the recursive call take the first
			// branch.
			TextBlock textBlock = new TextBlock(blockElement);
			TryAdd(textBlock);
			return added;
		}
		TextElement textElement = element as TextElement;
		if (textElement == null)
		{
			return false;
		}
		foreach (IElementWrapper wrapper in textElement)
		{
			TryAdd(wrapper.Element());
		}
		return added;
	}

	internal override void AddRange(ArrayList elements)
	{
		foreach (FlowElement element in elements)
		{
			TryAdd(element);
		}
	}

	internal float Spacing()
	{
		double spacing;
		// With two or fewer lines there are too few gaps to average, so the spacing is 0.
		if (LineCount() > 2)
		{
			spacing = Statistics.Mean(ComputeLineGaps());
			spacing /= Angle();
		}
		else
		{
			spacing = 0d;
		}
		return (float)spacing;
	}

	internal ArrayList ComputeDeltas(int start, int end)
	{
		if (start < 0 || end > LineCount())
		{
			throw new ArgumentException(PdfNamedAction.b("", 2) + ToString());
		}
		ArrayList deltas = new ArrayList();
		int count = end - start - 1;
		for (int i = 0; i < count; i++)
		{
			double delta = GetPoint(i + start + 1).Location().Y - GetPoint(i + start).Location().Y;
			deltas.Add(delta);
		}
		return deltas;
	}

	/// <summary>
	/// Gap i is the Y distance from line i to line i + 1, so n lines give n - 1 gaps, and a block
	/// with one line or none gives no gaps.
	/// </summary>
	internal ArrayList ComputeLineGaps()
	{
		ArrayList gaps = new ArrayList();
		if (LineCount() <= 1)
		{
			return gaps;
		}
		double previous = GetPoint(0).Location().Y;
		for (int i = 1; i < LineCount(); i++)
		{
			double current = GetPoint(i).Location().Y;
			double gap = current - previous;
			gaps.Add(gap);
			previous = current;
		}
		return gaps;
	}

	internal int IndexOfRow(FlowElement element)
	{
		for (int row = 1; row < LineCount(); row++)
		{
			double y = GetPoint(row).Location().Y;
			if (y == element.Location().Y)
			{
				return row - 1;
			}
		}
		return -1;
	}

	/// <summary>
	/// Takes, in order, the rounded mean line gap, a gap borrowed from the previous block, the
	/// tallest item on a single line, and finally 12. The result is truncated to a whole number,
	/// and negative values become 0.
	/// </summary>
	internal float Height()
	{
		double height = 0d;
		if (LineCount() > 1)
		{
			ArrayList gaps = ComputeLineGaps();
			height = Statistics.Mean(gaps);
			// Rounds to the nearest half: a mean of 13.3 becomes 26.6, then 27, then 13.5, and the
			// final cast makes it 13.
			height *= 2d;
			height = Math.Round(height);
			height /= 2d;
		}
		else if (Previous() != null)
		{
			TextBlock2 previous = Previous() as TextBlock2;
			if (previous != null)
			{
				ArrayList gaps = previous.ComputeLineGaps();
				int row = previous.IndexOfRow(this);
				if (row <= -1)
				{
					height = previous.Height();
				}
				else
				{
					height = (double)gaps[row];
				}
				// A borrowed gap under 6 that is more than 1 smaller than this block's own height
				// is replaced by that height.
				if (height < 6d && Bounds().Height - height > 1d)
				{
					height = Bounds().Height;
				}
			}
		}
		if (height == 0d)
		{
			if (LineCount() == 1)
			{
				for (int i = 0; i < GetPoint(0).PointCount(); i++)
				{
					ImageElement image = GetPoint(0).GetPoint(i) as ImageElement;
					if (image == null)
					{
						// Text items count with 0.5 added to their height, while images count only
						// as 1.
						height = Math.Max(height, GetPoint(0).GetPoint(i).Bounds().Height + 0.5);
					}
					else
					{
						height = Math.Max(height, 1d);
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

	internal HorizontalAlignmentEnum Alignment()
	{
		return DefaultAlignment();
	}

	private HorizontalAlignmentEnum DefaultAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}

	/// <summary>
	/// Returns false without measuring anything if any line holds an image.
	/// </summary>
	private bool MeasureOffsets(out ArrayList leftOffsets, out ArrayList indents, out ArrayList rightOffsets)
	{
		bool result = true;
		leftOffsets = new ArrayList();
		indents = new ArrayList();
		rightOffsets = new ArrayList();
		for (int row = 0; row < LineCount(); row++)
		{
			for (int i = 0; i < GetPoint(row).PointCount(); i++)
			{
				if (GetPoint(row).GetPoint(i) is ImageElement)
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
		for (int row = 0; row < LineCount(); row++)
		{
			leftOffsets.Add(Math.Abs((double)GetPoint(row).Bounds().Left - Bounds().Left));
			// The last line of a multi-line block is left out of the right offsets and indents.
			// Result becomes true only once a row is recorded, so an empty block returns false.
			if (row != LineCount() - 1 || LineCount() == 1)
			{
				rightOffsets.Add(Math.Abs((double)GetPoint(row).Bounds().Right - Bounds().Right));
				indents.Add(Math.Abs((double)GetPoint(row).StartPoint().X - StartPoint().X));
				result = true;
			}
		}
		return result;
	}
}
