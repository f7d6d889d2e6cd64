/*
 * Turns a block's child elements into a tree of ElementWrapper objects, each tied to a
 * LayoutRegion, so the content can be laid out in flow order. BuildWrapper is the entry point. It
 * builds a root region over the block, folds overlapping neighbours together and walks the
 * children sorted by Left for continuation blocks or by Top otherwise. It inserts generated spacer
 * regions into positive gaps and sends plain children to PlaceNode. PlaceNode keeps the last
 * wrapper it made in lastWrapper, so a following container that overlaps it horizontally is merged
 * into it instead of getting its own region. ElementWrapper takes its bounds from its region, not
 * from its children.
 */
using System.Collections;
using System.Drawing;

internal class FlowLayoutBlock : CompositeElement
{
	/// <summary>
	/// Decides the axis the block works along: true means children run left to right, false means
	/// top to bottom.
	/// </summary>
	private bool continuationFlag;

	private ElementGroup itemStore;

	/// <summary>
	/// Survives between PlaceNode calls and between BuildWrapper calls on the same instance; it
	/// stays null until the first PlaceNode call that does not merge.
	/// </summary>
	private ElementWrapper lastWrapper;

	internal FlowLayoutBlock(bool isContinuation)
	{
		continuationFlag = isContinuation;
	}

	internal ElementWrapper BuildWrapper()
	{
		PrepareLayout();
		// The root region gets the opposite orientation flag from the child regions created below.
		LayoutRegion region = CreateRegion(Bounds(), !IsContinuation());
		ElementWrapper wrapper = new ElementWrapper(region);
		// Must run before sorting so that absorbed neighbours are no longer separate nodes in the
		// list.
		MergeNeighbours();
		RectangleF empty = RectangleF.Empty;
		ElementList nodes = IsContinuation()
			? base.GetSortedNodes(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false)
			: base.GetSortedNodes(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top, false);
		foreach (ElementNode item in nodes)
		{
			// empty holds the previous item's bounds; on the first item it is still
			// RectangleF.Empty, so no spacer is made.
			if (empty != RectangleF.Empty)
			{
				float gap = IsContinuation()
					? item.Element().Bounds().Left - empty.Right
					: item.Element().Bounds().Top - empty.Bottom;
				// Example for a vertical block: previous Bottom 100, next Top 120 gives gap 20 and
				// a spacer at y 100, height 20, over the block's full width. Touching or
				// overlapping items give a gap of zero or less and no spacer.
				if (gap > 0f)
				{
					RectangleF area = IsContinuation()
						? new RectangleF(empty.Right, Bounds().Top, gap, Bounds().Height)
						: new RectangleF(Bounds().Left, empty.Bottom, Bounds().Width, gap);
					LayoutRegion spacer = CreateRegion(area, IsContinuation());
					spacer.SetGenerated(true);
					spacer.SetDestroyable(false);
					ElementWrapper spacerWrapper = new ElementWrapper(spacer);
					region.AddChild(spacer);
					wrapper.Add((FlowElement)spacerWrapper);
				}
			}
			empty = item.Element().Bounds();
			if (item.Element() is ElementWrapper)
			{
				ElementWrapper inner = (ElementWrapper)item.Element();
				// A nested wrapper with the same orientation gets its own intermediate region; one
				// with the other orientation is attached directly.
				if (region.IsHorizontal() == inner.Block().IsHorizontal())
				{
					wrapper.Add((FlowElement)WrapInRegion(inner, region));
				}
				else
				{
					wrapper.Add((FlowElement)inner);
					region.AddChild(inner.Block());
				}
			}
			else
			{
				PlaceNode(item, wrapper, region);
			}
		}
		wrapper.SetProperties(Properties());
		return wrapper;
	}

	private ElementWrapper WrapInRegion(ElementWrapper inner, LayoutRegion parentRegion)
	{
		LayoutRegion region = CreateRegion(inner.Bounds(), IsContinuation());
		region.SetDestroyable(false);
		ElementWrapper wrapper = new ElementWrapper(region);
		parentRegion.AddChild(region);
		wrapper.Add((FlowElement)inner);
		region.AddChild(inner.Block());
		return wrapper;
	}

	private void MergeNeighbours()
	{
		// Absorbed neighbours are unlinked from this block, so later steps no longer see them as
		// separate nodes.
		foreach (ElementNode item in this)
		{
			if (item.Element() is ElementWrapper)
			{
				continue;
			}
			ElementList neighbours = IsContinuation()
				? FindHorizontalNeighbours(item, 0.5f, 0f)
				: FindVerticalNeighbours(item, 0f, 0.5f);
			neighbours.Assign(FilterOverlapping(item, IsContinuation(), neighbours));
			if (neighbours.IsEmpty())
			{
				continue;
			}
			// If the node is not composite, its neighbours are found but left where they are.
			CompositeElement target = item.Element() as CompositeElement;
			if (target != null)
			{
				foreach (ElementNode neighbour in neighbours)
				{
					target.Add(neighbour.Element());
					neighbour.Unlink();
				}
			}
		}
	}

	private static ElementList FilterOverlapping(ElementNode node, bool horizontal, ElementList candidates)
	{
		ElementList result = new ElementList();
		bool flag = false;
		foreach (ElementNode item in candidates)
		{
			// Checks overlap on the axis across the flow: vertical overlap for horizontal blocks
			// and horizontal overlap otherwise.
			flag = ((!horizontal) ? Geometry.OverlapsHorizontally(item.Element(), node.Element()) : Geometry.OverlapsVertically(item.Element(), node.Element()));
			if (flag)
			{
				result.Add(item);
			}
		}
		return result;
	}

	private RectangleF StretchToBounds(RectangleF area)
	{
		// Keeps the position and size along the flow axis and stretches the other axis to the
		// block. Example for a vertical block: (30, 50, 10, 20) inside (0, 0, 200, 400) becomes
		// (0, 50, 200, 20).
		if (IsContinuation())
		{
			area.Height = Bounds().Height;
			area.Location = new PointF(area.Location.X, Bounds().Location.Y);
		}
		else
		{
			area.Width = Bounds().Width;
			area.Location = new PointF(Bounds().Location.X, area.Location.Y);
		}
		return area;
	}

	private void AddSortedContainers(ContainerElement container, CompositeElement target)
	{
		// The found containers are gathered into a temporary group, sorted and ordered, then
		// copied into target in that order.
		ArrayList found = ElementFinder.FindContainers(container, false);
		ElementGroup group = new ElementGroup();
		foreach (ContainerElement item in found)
		{
			((CompositeElement)group).Add((FlowElement)item);
		}
		GroupSorter sorter = new GroupSorter(group);
		group.SetNodes(sorter.GetResult());
		ElementOrdering.Apply(group);
		foreach (ElementNode item in group)
		{
			target.Add(item.Element());
		}
	}

	private static float OverlapWidth(RectangleF first, RectangleF second)
	{
		// Moves second onto first's vertical span so that only horizontal overlap counts. Example:
		// first X 0 width 50, second X 40 width 30 gives 10.
		return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
	}

	private void PlaceNode(ElementNode node, ElementWrapper parent, LayoutRegion parentRegion)
	{
		if (lastWrapper != null && node.Element() is ContainerElement)
		{
			float overlap = OverlapWidth(lastWrapper.Bounds(), node.Element().Bounds());
			// Overlaps of 1 or less are ignored, so edges that only touch still get a new region.
			if (overlap > 1f)
			{
				// Only the container's children move into lastWrapper. The container itself is not
				// added, and lastWrapper is left as it is.
				foreach (ElementNode item in node.Element())
				{
					lastWrapper.Add(item.Element());
				}
				return;
			}
		}
		RectangleF area = StretchToBounds(node.Element().Bounds());
		LayoutRegion region = CreateRegion(area, IsContinuation());
		region.SetDestroyable(false);
		ElementWrapper wrapper = new ElementWrapper(region);
		parentRegion.AddChild(region);
		if (node.Element() is ContainerElement)
		{
			AddSortedContainers((ContainerElement)node.Element(), wrapper);
		}
		else if (node.Element() is FlowLayoutBlock)
		{
			// A nested block is rebuilt as a continuation block, with its child containers
			// flattened into sorted order.
			FlowLayoutBlock block = new FlowLayoutBlock(true);
			block.SetProperties(node.Element().Properties());
			foreach (ElementNode item in node.Element())
			{
				ContainerElement container = item.Element() as ContainerElement;
				if (container != null)
				{
					AddSortedContainers(container, block);
				}
				else
				{
					((CompositeElement)block).Add(item.Element());
				}
				wrapper.Add((FlowElement)block);
			}
		}
		else
		{
			wrapper.Add(node.Element());
		}
		parent.Add((FlowElement)wrapper);
		lastWrapper = wrapper;
	}

	private static LayoutRegion CreateRegion(RectangleF area, bool horizontal)
	{
		RegionPoint[] array = new RegionQuad(area).GetCorners();
		return new LayoutRegion(array[3], array[0], array[1], array[2], horizontal);
	}

	internal bool IsContinuation()
	{
		return continuationFlag;
	}

	internal override void Render(RenderContext context)
	{
		base.Render(context);
		ElementWriter.DrawFrame(context, Bounds(), ElementWriter.FramePen);
	}

	/// <summary>
	/// Returns false for blocks that are not continuation blocks and for empty ones.
	/// </summary>
	internal bool HasShortSegment()
	{
		bool result = false;
		foreach (ElementNode item in this)
		{
			if (!IsContinuation())
			{
				continue;
			}
			if (Geometry.AspectRatio(item.Element()) < 1.3f)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// True only for a continuation block in which no child's aspect ratio exceeds 1.3. An empty
	/// continuation block also gives true.
	/// </summary>
	internal bool CanStayOnLine()
	{
		bool result = true;
		if (!IsContinuation())
		{
			result = false;
			return result;
		}
		foreach (ElementNode item in this)
		{
			if (Geometry.AspectRatio(item.Element()) > 1.3f)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	internal ElementGroup Items()
	{
		return itemStore;
	}

	internal void SetItems(ElementGroup items)
	{
		itemStore = items;
	}
}
internal class ElementWrapper : CompositeElement
{
	private RectangleF boundsCache;

	private LayoutRegion wrappedBlock;

	/// <summary>
	/// Makes this wrapper the region's owner and records the region's bounds at this moment as the
	/// cached value.
	/// </summary>
	internal ElementWrapper(LayoutRegion block)
	{
		wrappedBlock = block;
		wrappedBlock.SetOwner((CompositeElement)this);
		boundsCache = wrappedBlock.GetBounds();
	}

	internal override void Render(RenderContext context)
	{
		base.Render(context);
		BorderFactory border = BorderFactory.Create(Bounds());
		border.SetLineStyle(new LineStyle(LineKind.Dotted));
		context.AddContent((ContentPart)border);
	}

	internal LayoutRegion Block()
	{
		return wrappedBlock;
	}

	/// <summary>
	/// Reads the region's current bounds, so later changes to the region show here while
	/// boundsCache stays as it was.
	/// </summary>
	internal override RectangleF Bounds()
	{
		return wrappedBlock.GetBounds();
	}

	internal override PointF Location()
	{
		return wrappedBlock.GetBounds().Location;
	}

	/// <summary>
	/// Ignores the call, because the position comes only from the wrapped region.
	/// </summary>
	internal override void SetLocation(PointF location)
	{
	}

	internal override bool IsCollapsed()
	{
		return false;
	}

	internal RectangleF CachedBounds()
	{
		return boundsCache;
	}

	internal void SetCachedBounds(RectangleF bounds)
	{
		boundsCache = bounds;
	}
}
