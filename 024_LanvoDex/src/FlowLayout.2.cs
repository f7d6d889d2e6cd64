/*
 * Turns a group of page elements into a tree of layout blocks laid out either left to right
 * (inline) or top to bottom. BuildLayout first merges aligned nodes into their groups, then walks
 * the remaining nodes in flow order. It inserts spacer blocks for positive gaps and places each
 * node into a block under one root block. The lastElement field carries the most recently placed
 * element between PlaceNode calls, so following sequences can be folded into it.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class FlowLayout : ElementGroup
{
	private bool isInline;

	private ContentConverter items;

	private LayoutElement lastElement;

	internal FlowLayout(bool isInline)
	{
		this.isInline = isInline;
	}

	internal bool IsInline
	{
		get
		{
			return isInline;
		}
	}

	internal ContentConverter Items
	{
		get
		{
			return items;
		}
	}

	internal void SetItems(ContentConverter value)
	{
		items = value;
	}

	/// <summary>
	/// Any positive gap between consecutive nodes becomes a borderless spacer block. For example,
	/// with inline flow, a previous Right of 100 and a next Left of 130 give a spacer at x=100, 30
	/// wide, spanning the flow's full height.
	/// </summary>
	internal LayoutElement BuildLayout()
	{
		Compact();
		// The root block gets the opposite flag to the one used for child blocks.
		Block rootBlock = CreateBlock(Bounds, !IsInline);
		LayoutElement layout = new LayoutElement(rootBlock);
		MergeAlignedNodes();
		RectangleF previousBounds = RectangleF.Empty;
		NodeList lines = IsInline ? BuildLines(PageElementSortDimensionEnum.Left, false) : BuildLines(PageElementSortDimensionEnum.Top, false);
		foreach (IPageNode node in lines)
		{
			if (previousBounds != RectangleF.Empty)
			{
				float gap = IsInline ? node.Element.Bounds.Left - previousBounds.Right : node.Element.Bounds.Top - previousBounds.Bottom;
				if (gap > 0f)
				{
					RectangleF gapBounds = IsInline
						? new RectangleF(previousBounds.Right, Bounds.Top, gap, Bounds.Height)
						: new RectangleF(Bounds.Left, previousBounds.Bottom, Bounds.Width, gap);
					Block gapBlock = CreateBlock(gapBounds, IsInline);
					gapBlock.IsSpacer = true;
					gapBlock.HasBorder = false;
					LayoutElement gapElement = new LayoutElement(gapBlock);
					rootBlock.AddChild(gapBlock);
					layout.AddElement(gapElement);
				}
			}
			previousBounds = node.Element.Bounds;
			LayoutElement element = node.Element as LayoutElement;
			if (element == null)
			{
				PlaceNode(node, layout, rootBlock);
			}
			else if (rootBlock.IsSpacer == element.Container.IsSpacer)
			{
				layout.AddElement(WrapElement(element, rootBlock));
			}
			else
			{
				layout.AddElement(element);
				rootBlock.AddChild(element.Container);
			}
		}
		layout.ParagraphInfo = ParagraphInfo;
		return layout;
	}

	/// <summary>
	/// Creates a borderless block matching the element's bounds, attaches it to parentBlock, and
	/// nests the element and its container inside it.
	/// </summary>
	private LayoutElement WrapElement(LayoutElement element, Block parentBlock)
	{
		Block block = CreateBlock(element.Bounds, IsInline);
		block.HasBorder = false;
		LayoutElement wrapper = new LayoutElement(block);
		parentBlock.AddChild(block);
		wrapper.AddElement(element);
		block.AddChild(element.Container);
		return wrapper;
	}

	/// <summary>
	/// For each node that is not already a layout element, gathers nearby candidates and keeps
	/// those that are row-aligned (inline) or column-aligned. If the node is an ElementGroup, it
	/// moves their elements into it and detaches the candidates, so they drop out of later line
	/// building.
	/// </summary>
	private void MergeAlignedNodes()
	{
		foreach (IPageNode node in this)
		{
			if (node.Element is LayoutElement)
			{
				continue;
			}
			NodeList aligned = IsInline ? LayoutColumns(node, 0.5f, 0f) : LayoutCenteredNoClip(node, 0f, 0.5f);
			aligned.CopyFrom(SelectAligned(node, IsInline, aligned));
			if (aligned.IsEmpty)
			{
				continue;
			}
			ElementGroup group = node.Element as ElementGroup;
			if (group == null)
			{
				continue;
			}
			foreach (IPageNode other in aligned)
			{
				group.AddElement(other.Element);
				other.Detach();
			}
		}
	}

	private static NodeList SelectAligned(IPageNode target, bool inlineFlow, NodeList candidates)
	{
		NodeList result = new NodeList();
		foreach (IPageNode candidate in candidates)
		{
			bool aligned = inlineFlow
				? MeasureHelper.IsRowAligned(candidate.Element, target.Element)
				: MeasureHelper.IsColumnAligned(candidate.Element, target.Element);
			if (aligned)
			{
				result.Add(candidate);
			}
		}
		return result;
	}

	/// <summary>
	/// Keeps the rectangle's position along the flow and stretches it across the flow. Inline
	/// rectangles take the full height and top of Bounds; otherwise they take the full width and
	/// left edge.
	/// </summary>
	private RectangleF StretchToBounds(RectangleF rect)
	{
		if (IsInline)
		{
			rect.Height = Bounds.Height;
			rect.Location = new PointF(rect.Location.X, Bounds.Location.Y);
		}
		else
		{
			rect.Width = Bounds.Width;
			rect.Location = new PointF(Bounds.Location.X, rect.Location.Y);
		}
		return rect;
	}

	/// <summary>
	/// Splits the sequence into parts and arranges them in a new converter sized from an
	/// ItemsWrapper. Then it adds the arranged elements to target.
	/// </summary>
	private void AddSequence(ItemSequence sequence, ElementGroup target)
	{
		ArrayList parts = ItemsHelper.SplitItems(sequence, false);
		ContentConverter converter = new ContentConverter();
		foreach (ItemSequence part in parts)
		{
			converter.AddElement(part);
		}
		ItemsWrapper wrapper = new ItemsWrapper(converter);
		converter.SetBounds(wrapper.Bounds);
		ListUtil.Arrange(converter);
		foreach (IPageNode node in converter)
		{
			target.AddElement(node.Element);
		}
	}

	/// <summary>
	/// Projects second onto first's vertical span, so only x ranges matter. For example, X ranges
	/// 0–50 and 40–100 give 10.
	/// </summary>
	private static float HorizontalOverlap(RectangleF first, RectangleF second)
	{
		return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
	}

	private void PlaceNode(IPageNode node, LayoutElement layout, Block rootBlock)
	{
		// A sequence overlapping the previous placed element by more than one unit is merged into
		// it instead of getting its own block.
		if (lastElement != null && node.Element is ItemSequence)
		{
			float overlap = HorizontalOverlap(lastElement.Bounds, node.Element.Bounds);
			if (overlap > 1f)
			{
				foreach (IPageNode child in node.Element)
				{
					lastElement.AddElement(child.Element);
				}
				return;
			}
		}
		RectangleF bounds = StretchToBounds(node.Element.Bounds);
		Block block = CreateBlock(bounds, IsInline);
		block.HasBorder = false;
		LayoutElement element = new LayoutElement(block);
		rootBlock.AddChild(block);
		if (node.Element is ItemSequence)
		{
			AddSequence(node.Element as ItemSequence, element);
		}
		else if (node.Element is FlowLayout)
		{
			// Nested flows are rebuilt as inline flows, with sequences rearranged through
			// AddSequence.
			FlowLayout nested = new FlowLayout(true);
			nested.ParagraphInfo = node.Element.ParagraphInfo;
			foreach (IPageNode child in node.Element)
			{
				ItemSequence sequence = child.Element as ItemSequence;
				if (sequence != null)
				{
					AddSequence(sequence, nested);
				}
				else
				{
					nested.AddElement(child.Element);
				}
				element.AddElement(nested);
			}
		}
		else
		{
			element.AddElement(node.Element);
		}
		layout.AddElement(element);
		lastElement = element;
	}

	/// <summary>
	/// The corners from RectSplitter are passed in the order 3, 0, 1, 2.
	/// </summary>
	private static Block CreateBlock(RectangleF bounds, bool flag)
	{
		ItemKey[] corners = new RectSplitter(bounds).GetCorners();
		return new Block(corners[3], corners[0], corners[1], corners[2], flag);
	}

	internal override void Render(RenderContext context)
	{
		base.Render(context);
		ElementRenderer.DrawBounds(context, Bounds, ElementRenderer.FlowStyle);
	}

	/// <summary>
	/// Only inline flows can return true: that happens when some item's width ratio is below 1.3.
	/// </summary>
	internal bool HasNarrowItems()
	{
		bool result = false;
		if (IsInline)
		{
			foreach (IPageNode node in this)
			{
				if (MeasureHelper.WidthRatio(node.Element) < 1.3f)
				{
					result = true;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Non-inline flows return false. Inline flows return true unless some item's width ratio
	/// exceeds 1.3, so an empty inline flow returns true.
	/// </summary>
	internal bool HasWideItems()
	{
		bool result = true;
		if (!IsInline)
		{
			result = false;
		}
		else
		{
			foreach (IPageNode node in this)
			{
				if (MeasureHelper.WidthRatio(node.Element) > 1.3f)
				{
					result = false;
					break;
				}
			}
		}
		return result;
	}
}
