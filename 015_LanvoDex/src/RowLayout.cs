/*
 * Turns a group of page elements into a tree of layout nodes along one axis, horizontal or
 * vertical as set by the constructor. BuildRows calls Prepare, builds a root frame of the opposite
 * orientation over the group's bounds, folds cross-axis neighbours into groups, then walks the
 * elements sorted by left or top edge. A gap between consecutive elements becomes an invisible
 * spacer frame. Elements that are not layout nodes go through AddSlot and are wrapped in invisible
 * frames stretched across the row, while nested layout nodes are attached directly or wrapped.
 * previousNode carries state between AddSlot calls, so an overlapping alignment layout can join
 * the node before it.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class RowLayout : ElementGroup
{
	/// <summary>
	/// Set once in the constructor and read through IsHorizontal.
	/// </summary>
	private bool isHorizontal;

	private FlowItemList items;

	private LayoutNode previousNode;

	internal RowLayout(bool horizontal)
	{
		isHorizontal = horizontal;
	}

	internal LayoutNode BuildRows()
	{
		Prepare();
		// The root frame takes the orientation opposite to the row's own flag.
		RegionFrame frame = CreateFrame(Bounds(), !IsHorizontal);
		LayoutNode root = new LayoutNode(frame);
		// Merging runs before sorting, so neighbours absorbed and detached here no longer appear
		// in the sorted line.
		MergeNeighbours();
		RectangleF previous = RectangleF.Empty;
		ElementLine line = IsHorizontal
			? base.LayoutByDimension(PageElementSortDimensionEnum.Left, false)
			: base.LayoutByDimension(PageElementSortDimensionEnum.Top, false);
		foreach (ElementSlot slot in line)
		{
			// Empty marks the first slot, which gets no spacer in front of it.
			if (previous != RectangleF.Empty)
			{
				// Example: previous right edge 100 and next left edge 120 give a gap of 20, so the
				// spacer is 20 wide and spans the row's full height. Touching or overlapping items
				// give a gap of 0 or less and no spacer.
				float gap = IsHorizontal
					? slot.Item().Bounds().Left - previous.Right
					: slot.Item().Bounds().Top - previous.Bottom;
				if (gap > 0f)
				{
					RectangleF spacerBounds = IsHorizontal
						? new RectangleF(previous.Right, Bounds().Top, gap, Bounds().Height)
						: new RectangleF(Bounds().Left, previous.Bottom, Bounds().Width, gap);
					RegionFrame spacerFrame = CreateFrame(spacerBounds, IsHorizontal);
					spacerFrame.SetSpacer(true);
					spacerFrame.SetVisible(false);
					LayoutNode spacer = new LayoutNode(spacerFrame);
					frame.AddChild(spacerFrame);
					root.AddElement((IFlowItem)spacer);
				}
			}
			// Updated even when the gap was negative, so each gap is measured from the item just
			// before it.
			previous = slot.Item().Bounds();
			if (!(slot.Item() is LayoutNode))
			{
				AddSlot(slot, root, frame);
				continue;
			}
			LayoutNode node = (LayoutNode)slot.Item();
			// A node whose orientation matches the root frame is wrapped in a frame of the row
			// orientation. Otherwise its own frame is attached directly.
			if (frame.Orientation() == node.Node().Orientation())
			{
				root.AddElement((IFlowItem)WrapNode(node, frame));
			}
			else
			{
				root.AddElement((IFlowItem)node);
				frame.AddChild(node.Node());
			}
		}
		root.Attributes(Attributes());
		return root;
	}

	private LayoutNode WrapNode(LayoutNode node, RegionFrame parentFrame)
	{
		RegionFrame wrapperFrame = CreateFrame(node.Bounds(), IsHorizontal);
		wrapperFrame.SetVisible(false);
		LayoutNode wrapper = new LayoutNode(wrapperFrame);
		parentFrame.AddChild(wrapperFrame);
		wrapper.AddElement((IFlowItem)node);
		wrapperFrame.AddChild(node.Node());
		return wrapper;
	}

	private void MergeNeighbours()
	{
		foreach (ElementSlot slot in this)
		{
			if (slot.Item() is LayoutNode)
			{
				continue;
			}
			// Candidates come from the same row or column, and only those that also overlap this
			// slot on the cross axis are kept.
			ElementLine neighbours = IsHorizontal ? NeighboursInRow(slot, 0.5f, 0f) : NeighboursInColumn(slot, 0f, 0.5f);
			neighbours.Assign(FilterOverlapping(slot, IsHorizontal, neighbours));
			if (neighbours.IsEmpty())
			{
				continue;
			}
			// Only groups can absorb neighbours, and each absorbed neighbour is detached from this
			// group.
			ElementGroup group = slot.Item() as ElementGroup;
			if (group == null)
			{
				continue;
			}
			foreach (ElementSlot neighbour in neighbours)
			{
				group.AddElement(neighbour.Item());
				neighbour.Detach();
			}
		}
	}

	private static ElementLine FilterOverlapping(ElementSlot slot, bool horizontal, ElementLine line)
	{
		ElementLine result = new ElementLine();
		foreach (ElementSlot candidate in line)
		{
			// A horizontal row keeps candidates that overlap vertically.
			bool overlaps = horizontal
				? GeometryHelper.OverlapsVertically(candidate.Item(), slot.Item())
				: GeometryHelper.OverlapsHorizontally(candidate.Item(), slot.Item());
			if (overlaps)
			{
				result.Add(candidate);
			}
		}
		return result;
	}

	/// <summary>
	/// Keeps the item's own position and size along the row axis and takes the row's extent on the
	/// other axis. Example: an item at y 30 with height 10, in a horizontal row spanning y 0 to
	/// 100, becomes y 0 with height 100.
	/// </summary>
	private RectangleF StretchToRow(RectangleF bounds)
	{
		if (IsHorizontal)
		{
			bounds.Height = Bounds().Height;
			bounds.Location = new PointF(bounds.Location.X, Bounds().Location.Y);
		}
		else
		{
			bounds.Width = Bounds().Width;
			bounds.Location = new PointF(Bounds().Location.X, bounds.Location.Y);
		}
		return bounds;
	}

	private void ArrangeAlignment(AlignmentLayout alignment, ElementGroup target)
	{
		// The flattened layouts are arranged together within their combined bounds, then moved
		// into target.
		ArrayList layouts = ElementQuery.Flatten(alignment, false);
		FlowItemList list = new FlowItemList();
		foreach (AlignmentLayout layout in layouts)
		{
			((ElementGroup)list).AddElement((IFlowItem)layout);
		}
		ItemGroup group = new ItemGroup(list);
		list.SetExtent(group.Bounds());
		LayoutEngine.Arrange(list);
		foreach (ElementSlot slot in list)
		{
			target.AddElement(slot.Item());
		}
	}

	private static float HorizontalOverlap(RectangleF bounds, RectangleF other)
	{
		// Other is projected onto the band of bounds so only x ranges count. Example: x 0–50
		// against x 40–90 gives 10.
		return RectangleF.Intersect(bounds, new RectangleF(other.X, bounds.Y, other.Width, bounds.Height)).Width;
	}

	private void AddSlot(ElementSlot slot, LayoutNode root, RegionFrame rootFrame)
	{
		if (previousNode != null && slot.Item() is AlignmentLayout)
		{
			float overlap = HorizontalOverlap(previousNode.Bounds(), slot.Item().Bounds());
			// If the horizontal overlap exceeds 1, the alignment's children join the previous node
			// and no new frame is made.
			if (overlap > 1f)
			{
				foreach (ElementSlot child in slot.Item())
				{
					previousNode.AddElement(child.Item());
				}
				return;
			}
		}
		RectangleF bounds = StretchToRow(slot.Item().Bounds());
		RegionFrame frame = CreateFrame(bounds, IsHorizontal);
		frame.SetVisible(false);
		LayoutNode node = new LayoutNode(frame);
		rootFrame.AddChild(frame);
		if (slot.Item() is AlignmentLayout)
		{
			AlignmentLayout alignment = (AlignmentLayout)slot.Item();
			ArrangeAlignment(alignment, (ElementGroup)node);
		}
		else if (slot.Item() is RowLayout)
		{
			// A nested row is rebuilt as a new horizontal RowLayout that keeps its attributes, and
			// its alignment children are arranged into it.
			RowLayout row = new RowLayout(true);
			row.Attributes(slot.Item().Attributes());
			foreach (ElementSlot child in slot.Item())
			{
				AlignmentLayout childAlignment = child.Item() as AlignmentLayout;
				if (childAlignment != null)
				{
					ArrangeAlignment(childAlignment, (ElementGroup)row);
				}
				else
				{
					((ElementGroup)row).AddElement(child.Item());
				}
				node.AddElement((IFlowItem)row);
			}
		}
		else
		{
			node.AddElement(slot.Item());
		}
		root.AddElement((IFlowItem)node);
		previousNode = node;
	}

	private static RegionFrame CreateFrame(RectangleF bounds, bool orientation)
	{
		FrameEdge[] edges = new RectangleSplitter(bounds).Edges();
		// Takes the splitter's edges in the order 3, 0, 1, 2.
		return new RegionFrame(edges[3], edges[0], edges[1], edges[2], orientation);
	}

	internal bool IsHorizontal
	{
		get
		{
			return isHorizontal;
		}
	}

	internal override void Draw(RenderContext2 context)
	{
		base.Draw(context);
		DebugPainter.DrawBounds(context, Bounds(), DebugPainter.RowColor);
	}

	/// <summary>
	/// True only for a horizontal row that has an item with an aspect ratio below 1.3, so an empty
	/// row gives false.
	/// </summary>
	internal bool IsCompact()
	{
		bool result = false;
		if (IsHorizontal)
		{
			foreach (ElementSlot slot in this)
			{
				if (GeometryHelper.AspectRatio(slot.Item()) < 1.3f)
				{
					result = true;
					break;
				}
			}
		}
		return result;
	}

	internal bool HasLargeGap()
	{
		if (!IsHorizontal)
		{
			return false;
		}
		// A horizontal row with no item above 1.3, including an empty row, gives true.
		bool result = true;
		foreach (ElementSlot slot in this)
		{
			if (GeometryHelper.AspectRatio(slot.Item()) > 1.3f)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	internal FlowItemList Items
	{
		get
		{
			return items;
		}
		set
		{
			items = value;
		}
	}
}
