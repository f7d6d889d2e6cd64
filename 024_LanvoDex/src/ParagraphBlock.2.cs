/*
 * Collects text lines into one paragraph and derives its line metrics. Visit takes incoming nodes
 * and merges each line-like node into an existing line on the same row, or adds it as a new child.
 * It unpacks paragraphs and other containers into their children and wraps bare runs in a
 * TextLine. Spacing, ContentHeight and BaselineOffset are read from the children's vertical
 * positions. Gaps between consecutive child Y locations feed the median-based values.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ParagraphBlock : LayoutElement
{
	/// <summary>
	/// A line-like node is tested for merging only when the overlap ratio reaches this value in
	/// either direction.
	/// </summary>
	internal static float MinOverlapRatio = 0.75f;

	internal static float LineTolerance = 1.5f;

	public ParagraphBlock()
	{
	}

	internal override void Draw(RenderContext context)
	{
		base.Draw(context);
		Painter.DrawFrame(context, Bounds2, Painter.FramePen);
	}

	internal override bool Visit(LayoutNode node)
	{
		bool accepted = true;
		if (node is TextLine || node is ILineItem)
		{
			if (Geometry.OverlapRatio(node, this) >= MinOverlapRatio || Geometry.OverlapRatio(this, node) >= MinOverlapRatio)
			{
				bool merged = false;
				// The first TextLine child whose location Y and bounds Y are both close to the
				// node's absorbs the node, and the search stops there.
				foreach (LayoutItem item in this)
				{
					PointF location = item.Node.Location;
					if (!Geometry.AreClose(location.Y, node.Location.Y))
					{
						continue;
					}
					RectangleF bounds = item.Node.Bounds2;
					if (!Geometry.AreClose(bounds.Y, node.Bounds2.Y, 1.5))
					{
						continue;
					}
					if (!(item.Node is TextLine))
					{
						continue;
					}
					((LayoutElement)(TextLine)item.Node).Visit(node);
					merged = true;
					break;
				}
				if (merged)
				{
					return accepted;
				}
			}
			// When overlap is too small or no row matches, the node becomes a new child through
			// the base Visit.
			base.Visit(node);
			return accepted;
		}

		// Nested paragraphs are flattened, so each of their children gets its own chance to merge
		// into an existing row.
		ParagraphBlock paragraph = node as ParagraphBlock;
		if (paragraph != null)
		{
			foreach (LayoutItem item in paragraph)
			{
				Visit(item.Node);
			}
			return accepted;
		}

		TextRun run = node as TextRun;
		if (run != null)
		{
			// A bare run is wrapped so it follows the same line-merging path as a TextLine.
			TextLine line = new TextLine(run);
			Visit(line);
			return accepted;
		}

		LayoutElement element = node as LayoutElement;
		if (element != null)
		{
			foreach (LayoutItem item in element)
			{
				Visit(item.Node);
			}
			return accepted;
		}

		// Any other node type is rejected and reported with false.
		accepted = false;
		return accepted;
	}

	internal override void VisitAll(ArrayList nodes)
	{
		foreach (LayoutNode node in nodes)
		{
			Visit(node);
		}
	}

	internal float Spacing
	{
		get
		{
			double spacing;
			// At least three children are needed, which gives two or more gaps; the median gap is
			// then divided by Scale.
			if (ChildCount > 2)
			{
				spacing = Statistics.Median(ComputeGaps());
				spacing /= Scale;
			}
			else
			{
				spacing = 0d;
			}
			return (float)spacing;
		}
	}

	/// <summary>
	/// Returns end - start - 1 Y differences between consecutive children, so start 0 and end 4
	/// give three values. It throws when the range falls outside the children.
	/// </summary>
	internal ArrayList BuildDifferences(int start, int end)
	{
		if (start < 0 || end > ChildCount)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 10) + ToString());
		}
		ArrayList differences = new ArrayList();
		int count = end - start - 1;
		for (int i = 0; i < count; i++)
		{
			float nextY = GetBlock(i + start + 1).Location.Y;
			double difference = nextY - GetBlock(i + start).Location.Y;
			differences.Add(difference);
		}
		return differences;
	}

	/// <summary>
	/// Gives one gap per adjacent pair, so children at Y 10, 24 and 38 give 14 and 14. Fewer than
	/// two children give an empty list.
	/// </summary>
	internal ArrayList ComputeGaps()
	{
		ArrayList gaps = new ArrayList();
		if (ChildCount > 1)
		{
			double previous = GetBlock(0).Location.Y;
			for (int i = 1; i < ChildCount; i++)
			{
				double current = GetBlock(i).Location.Y;
				gaps.Add(current - previous);
				previous = current;
			}
		}
		return gaps;
	}

	/// <summary>
	/// Returns i - 1 for a child whose Y exactly equals the node's Y, which is the index in
	/// ComputeGaps of the gap that ends at that child.
	/// </summary>
	internal int IndexOfChild(LayoutNode node)
	{
		for (int i = 1; i < ChildCount; i++)
		{
			double y = GetBlock(i).Location.Y;
			if (y == node.Location.Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	internal float ContentHeight
	{
		get
		{
			double height = 0d;
			if (ChildCount > 1)
			{
				ArrayList gaps = ComputeGaps();
				height = Statistics.Median(gaps);
				// Rounds to the nearest half: a median of 13.3 becomes 26.6, then 27, then 13.5,
				// and the final int cast yields 13.
				height *= 2d;
				height = Math.Round(height);
				height /= 2d;
			}
			else
			{
				// A single-line block inside a paragraph takes the parent's gap for its own row,
				// or the parent's content height when no row matches.
				ParagraphBlock parent = Parent as ParagraphBlock;
				if (parent != null)
				{
					ArrayList parentGaps = parent.ComputeGaps();
					int index = parent.IndexOfChild(this);
					if (index <= -1)
					{
						height = parent.ContentHeight;
					}
					else
					{
						height = (double)parentGaps[index];
					}
					// A gap below 6 that is more than 1 smaller than the block's own height is
					// replaced by that height.
					if (height < 6d && Bounds2.Height - height > 1d)
					{
						height = Bounds2.Height;
					}
				}
			}

			// Fallback order: the tallest ordinary item height plus 0.5, with line items counting
			// as 1, and otherwise a default of 12.
			if (height == 0d)
			{
				if (ChildCount == 1)
				{
					for (int i = 0; i < GetBlock(0).ItemCount; i++)
					{
						ILineItem lineItem = GetBlock(0).GetItem(i) as ILineItem;
						if (lineItem == null)
						{
							height = Math.Max(height, GetBlock(0).GetItem(i).Bounds2.Height + 0.5);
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
	}

	internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum Alignment
	{
		get
		{
			return GetDefaultAlignment();
		}
	}

	private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum GetDefaultAlignment()
	{
		return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
	}

	/// <summary>
	/// Returns false with empty lists if any item is an ILineItem. Otherwise it records left
	/// offsets for every child, and right and origin offsets for every child except the last,
	/// unless only one child exists.
	/// </summary>
	private bool CollectIndents(out ArrayList leftOffsets, out ArrayList originOffsets, out ArrayList rightOffsets)
	{
		bool result = true;
		leftOffsets = new ArrayList();
		originOffsets = new ArrayList();
		rightOffsets = new ArrayList();
		for (int blockIndex = 0; blockIndex < ChildCount; blockIndex++)
		{
			for (int itemIndex = 0; itemIndex < GetBlock(blockIndex).ItemCount; itemIndex++)
			{
				if (GetBlock(blockIndex).GetItem(itemIndex) is ILineItem)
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
		for (int index = 0; index < ChildCount; index++)
		{
			double left = GetBlock(index).Bounds2.Left;
			leftOffsets.Add(Math.Abs(left - Bounds2.Left));
			if (index != ChildCount - 1 || ChildCount == 1)
			{
				double right = GetBlock(index).Bounds2.Right;
				rightOffsets.Add(Math.Abs(right - Bounds2.Right));
				double originX = GetBlock(index).Origin.X;
				originOffsets.Add(Math.Abs(originX - Origin.X));
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Height of the tallest item on the first block, or 0 with no children.
	/// </summary>
	internal float BaselineOffset()
	{
		if (ChildCount == 0)
		{
			return 0f;
		}
		LayoutBlock block = GetBlock(0);
		return block.MaxItemHeight;
	}
}
