/*
 * Builds a tree of LayoutBlocks and LayoutRegions from page elements that flow along one axis.
 * BuildLayout first folds overlapping neighbours into container nodes. It then sorts the remaining
 * nodes by left or top edge and walks them in order, inserting invisible spacer regions into
 * positive gaps. Each node is either wrapped, attached directly or passed to AddNode. AddNode
 * keeps lastBlock between calls, so a text element that overlaps the previous block's horizontal
 * span by more than one unit is merged into that block. Text elements are split and run through
 * TextBlockAnalyzer and TextBlockProcessor before being placed.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class FlowGroup : ElementContainer
{
	/// <summary>
	/// Picks the sort edge, the gap direction, the overlap search and which cross-axis
	/// StretchToBounds fills.
	/// </summary>
	private bool horizontal;

	private TextBlock currentTextBlock;

	/// <summary>
	/// Set at the end of each AddNode call that creates a block; BuildLayout does not reset it, so
	/// it persists between calls.
	/// </summary>
	private LayoutBlock lastBlock;

	internal FlowGroup(bool isHorizontal)
	{
		this.horizontal = isHorizontal;
	}

	internal LayoutBlock BuildLayout()
	{
		this.Prepare();
		// The outer region takes the opposite orientation flag to the group, while spacer and
		// child regions keep the group's own flag.
		LayoutRegion region = FlowGroup.CreateRegion(this.GetBounds(), !this.IsHorizontal());
		LayoutBlock block = new LayoutBlock(region);
		// Merging runs before sorting, so nodes absorbed and detached here are not sorted and laid
		// out again.
		this.MergeOverlappingNodes();
		// Empty means no node has been seen yet, so the first node never gets a leading spacer.
		RectangleF previous = RectangleF.Empty;
		NodeList nodes;
		if (this.IsHorizontal())
		{
			nodes = base.GetSortedNodes(PageElementSortDimensionEnum.Left, false);
		}
		else
		{
			nodes = base.GetSortedNodes(PageElementSortDimensionEnum.Top, false);
		}
		foreach (LayoutNode node in nodes)
		{
			if (previous != RectangleF.Empty)
			{
				float gap;
				if (this.IsHorizontal())
				{
					RectangleF current = node.GetElement().GetBounds();
					// Example: previous Right 100 and current Left 120 give a gap of 20; touching
					// or overlapping nodes give zero or less and no spacer.
					gap = current.Left - previous.Right;
				}
				else
				{
					RectangleF current = node.GetElement().GetBounds();
					gap = current.Top - previous.Bottom;
				}
				if (gap > 0f)
				{
					RectangleF gapBounds;
					if (this.IsHorizontal())
					{
						// The spacer spans the group's full height across the gap, e.g. (100,
						// groupTop, 20, groupHeight).
						gapBounds = new RectangleF(previous.Right, this.GetBounds().Top, gap, this.GetBounds().Height);
					}
					else
					{
						gapBounds = new RectangleF(this.GetBounds().Left, previous.Bottom, this.GetBounds().Width, gap);
					}
					LayoutRegion gapRegion = FlowGroup.CreateRegion(gapBounds, this.IsHorizontal());
					gapRegion.SetSpacer(true);
					gapRegion.SetVisible(false);
					LayoutBlock gapBlock = new LayoutBlock(gapRegion);
					// The spacer goes into both the region tree and the block list, so the two
					// stay in the same order.
					region.AddChild(gapRegion);
					block.Add((LayoutElement)gapBlock);
				}
			}
			// This is updated for every node, including text later merged into lastBlock by
			// AddNode.
			previous = node.GetElement().GetBounds();
			if (node.GetElement() is LayoutBlock)
			{
				LayoutBlock child = (LayoutBlock)node.GetElement();
				// If the child's region has the same id as this group's region, the child is
				// wrapped in an extra region rather than having that region added as a child of
				// itself.
				if (region.GetId() == child.GetRegion().GetId())
				{
					block.Add((LayoutElement)this.WrapBlock(child, region));
				}
				else
				{
					block.Add((LayoutElement)child);
					region.AddChild(child.GetRegion());
				}
			}
			else
			{
				this.AddNode(node, block, region);
			}
		}
		block.SetPage(this.GetPage());
		return block;
	}

	private LayoutBlock WrapBlock(LayoutBlock child, LayoutRegion parentRegion)
	{
		// The wrapper gets the child's bounds; the parent region holds the wrapper, and the
		// wrapper holds the child's own region.
		LayoutRegion region = FlowGroup.CreateRegion(child.GetBounds(), this.IsHorizontal());
		region.SetVisible(false);
		LayoutBlock block = new LayoutBlock(region);
		parentRegion.AddChild(region);
		block.Add((LayoutElement)child);
		region.AddChild(child.GetRegion());
		return block;
	}

	private void MergeOverlappingNodes()
	{
		foreach (LayoutNode node in this)
		{
			// Block nodes never absorb neighbours.
			if (node.GetElement() is LayoutBlock)
			{
				continue;
			}
			NodeList overlapping;
			if (this.IsHorizontal())
			{
				overlapping = this.FindHorizontalOverlaps(node, 0.5f, 0f);
			}
			else
			{
				overlapping = this.FindVerticalOverlaps(node, 0f, 0.5f);
			}
			// The overlap search results are narrowed to nodes beside the reference (horizontal)
			// or below it (vertical).
			overlapping.SetNodes(FlowGroup.FilterNodes(node, this.IsHorizontal(), overlapping));
			if (overlapping.IsEmpty())
			{
				continue;
			}
			// Only container elements can absorb; for other elements the overlaps found are
			// dropped.
			ElementContainer container = node.GetElement() as ElementContainer;
			if (container == null)
			{
				continue;
			}
			foreach (LayoutNode other in overlapping)
			{
				container.Add(other.GetElement());
				// Detaching removes the absorbed node from this group after its element has been
				// copied into the container.
				other.Detach();
			}
		}
	}

	private static NodeList FilterNodes(LayoutNode reference, bool horizontal, NodeList candidates)
	{
		// This is a new list in candidate order; an empty candidate list gives an empty result.
		NodeList result = new NodeList();
		foreach (LayoutNode node in candidates)
		{
			bool matches;
			if (horizontal)
			{
				matches = GeometryHelper.IsBeside(node.GetElement(), reference.GetElement());
			}
			else
			{
				matches = GeometryHelper.IsBelow(node.GetElement(), reference.GetElement());
			}
			if (matches)
			{
				result.Add(node);
			}
		}
		return result;
	}

	private RectangleF StretchToBounds(RectangleF bounds)
	{
		// RectangleF is a struct, so the caller's value is untouched. For a horizontal group at Y
		// 50 with height 200, (30,80,40,20) becomes (30,50,40,200).
		if (this.IsHorizontal())
		{
			bounds.Height = this.GetBounds().Height;
			bounds.Location = new PointF(bounds.Location.X, this.GetBounds().Location.Y);
		}
		else
		{
			bounds.Width = this.GetBounds().Width;
			bounds.Location = new PointF(this.GetBounds().Location.X, bounds.Location.Y);
		}
		return bounds;
	}

	private void AddTextElement(TextElement element, ElementContainer target)
	{
		ArrayList parts = TextSplitter.Split(element, false);
		// The parts are collected in a temporary TextBlock so analysis and processing see them
		// together; only the resulting nodes reach the target.
		TextBlock textBlock = new TextBlock();
		foreach (TextElement part in parts)
		{
			((ElementContainer)textBlock).Add((LayoutElement)part);
		}
		TextBlockAnalyzer analyzer = new TextBlockAnalyzer(textBlock);
		textBlock.Apply(analyzer.GetResult());
		TextBlockProcessor.Process(textBlock);
		foreach (LayoutNode node in textBlock)
		{
			target.Add(node.GetElement());
		}
	}

	private static float GetOverlapWidth(RectangleF first, RectangleF second)
	{
		// Second is moved onto first's vertical span, so only horizontal overlap counts. X 0..100
		// against 90..150 gives 10, and no overlap gives 0.
		return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
	}

	private void AddNode(LayoutNode node, LayoutBlock parentBlock, LayoutRegion parentRegion)
	{
		if (this.lastBlock != null && node.GetElement() is TextElement)
		{
			float overlap = FlowGroup.GetOverlapWidth(this.lastBlock.GetBounds(), node.GetElement().GetBounds());
			// The overlap must exceed one unit; the text element's child nodes are then added to
			// lastBlock and no new region is made.
			if (overlap > 1f)
			{
				foreach (LayoutNode child in node.GetElement())
				{
					this.lastBlock.Add(child.GetElement());
				}
				return;
			}
		}
		// The node's own block is stretched across the group's cross-axis before its region is
		// built.
		RectangleF bounds = this.StretchToBounds(node.GetElement().GetBounds());
		LayoutRegion region = FlowGroup.CreateRegion(bounds, this.IsHorizontal());
		region.SetVisible(false);
		LayoutBlock block = new LayoutBlock(region);
		parentRegion.AddChild(region);
		if (node.GetElement() is TextElement)
		{
			TextElement text = (TextElement)node.GetElement();
			this.AddTextElement(text, (ElementContainer)block);
		}
		else if (node.GetElement() is FlowGroup)
		{
			// A nested group is rebuilt as a horizontal FlowGroup, whatever its own orientation,
			// with its text children split through AddTextElement.
			FlowGroup group = new FlowGroup(true);
			group.SetPage(node.GetElement().GetPage());
			foreach (LayoutNode child in node.GetElement())
			{
				TextElement childText = child.GetElement() as TextElement;
				if (childText != null)
				{
					this.AddTextElement(childText, (ElementContainer)group);
				}
				else
				{
					((ElementContainer)group).Add(child.GetElement());
				}
				block.Add((LayoutElement)group);
			}
		}
		else
		{
			block.Add(node.GetElement());
		}
		parentBlock.Add((LayoutElement)block);
		this.lastBlock = block;
	}

	private static LayoutRegion CreateRegion(RectangleF bounds, bool horizontal)
	{
		Vertex[] corners = new RectangleShape(bounds).GetCorners();
		// The corners are passed starting at index 3, then 0, 1 and 2.
		return new LayoutRegion(corners[3], corners[0], corners[1], corners[2], horizontal);
	}

	internal bool IsHorizontal()
	{
		return this.horizontal;
	}

	internal override void Draw(PageCanvas canvas)
	{
		base.Draw(canvas);
		// The group outline is drawn after the base drawing, so it lies on top of the children.
		BoundsPainter.DrawBounds(canvas, this.GetBounds(), BoundsPainter.GroupColor);
	}

	internal bool HasElementBelowRatio()
	{
		if (this.IsHorizontal())
		{
			bool result = false;
			foreach (LayoutNode node in this)
			{
				// This is true only for a horizontal group with an element whose ratio is under
				// 1.3; vertical or empty groups give false.
				if (GeometryHelper.GetAspectRatio(node.GetElement()) < 1.3f)
				{
					result = true;
					break;
				}
			}
			return result;
		}
		return false;
	}

	internal bool AreAllElementsWithinRatio()
	{
		bool result;
		if (this.IsHorizontal())
		{
			result = true;
			foreach (LayoutNode node in this)
			{
				// A horizontal group with no elements gives true; a ratio of exactly 1.3 counts as
				// within.
				if (GeometryHelper.GetAspectRatio(node.GetElement()) > 1.3f)
				{
					result = false;
					break;
				}
			}
		}
		else
		{
			result = false;
		}
		return result;
	}

	internal TextBlock GetTextBlock()
	{
		return this.currentTextBlock;
	}

	internal void SetTextBlock(TextBlock value)
	{
		this.currentTextBlock = value;
	}
}
