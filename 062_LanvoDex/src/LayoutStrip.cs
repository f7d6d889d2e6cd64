/*
 * Turns a strip of page elements into a LayoutRegion tree along one axis, chosen by the
 * isHorizontal flag that AllValid returns. HasFormattedElements reflows the strip and merges
 * neighboring items into groups. It then sorts the items along the axis, adds a hidden, marked gap
 * region wherever consecutive items leave positive space, and hangs a region node for each item
 * under one root RegionNode. The lastRegion field carries over between AddItemRegion calls, so a
 * list that overlaps the previous region is merged into it.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal partial class LayoutStrip : ElementGroup2
{
	internal LayoutStrip(bool horizontal)
	{
		isHorizontal = horizontal;
	}

	internal LayoutRegion HasFormattedElements()
	{
		Reflow();
		// The root's orientation flag is the inverse of the strip's, while every child node below
		// gets the strip's own flag.
		RegionNode root = CreateNode(Bounds(), !AllValid());
		LayoutRegion result = new LayoutRegion(root);
		// Neighbors are merged before sorting, so the sort sees the groups as they stand after
		// absorption.
		AbsorbNeighbors();
		// An empty rectangle marks that no item has been seen yet, so no gap is measured before
		// the first item.
		RectangleF previous = RectangleF.Empty;
		PageElementList sorted = base.GetSortedItems(AllValid() ? PageElementSortDimensionEnum.Left : PageElementSortDimensionEnum.Top, false);
		foreach (LayoutItem item in sorted)
		{
			if (previous != RectangleF.Empty)
			{
				float gap;
				if (AllValid())
				{
					RectangleF bounds = item.Element().Bounds();
					gap = bounds.Left - previous.Right;
				}
				else
				{
					RectangleF bounds = item.Element().Bounds();
					gap = bounds.Top - previous.Bottom;
				}
				// Example: previous right edge 100 and next left edge 120 give gap 20, so the gap
				// region spans x 100–120 over the strip's full height; touching or overlapping
				// items add nothing.
				if (gap > 0f)
				{
					RectangleF gapBounds;
					if (AllValid())
					{
						gapBounds = new RectangleF(previous.Right, Bounds().Top, gap, Bounds().Height);
					}
					else
					{
						gapBounds = new RectangleF(Bounds().Left, previous.Bottom, Bounds().Width, gap);
					}
					RegionNode gapNode = CreateNode(gapBounds, AllValid());
					gapNode.SetMarked(true);
					gapNode.SetVisible(false);
					LayoutRegion gapRegion = new LayoutRegion(gapNode);
					root.AddChild(gapNode);
					result.AddElement(gapRegion);
				}
			}
			// Updated for every item, so each gap is measured from the item directly before it.
			previous = item.Element().Bounds();
			LayoutRegion region = item.Element() as LayoutRegion;
			if (region == null)
			{
				AddItemRegion(item, result, root);
			}
			else if (root.IsLeaf() == region.Source().IsLeaf())
			{
				result.AddElement(WrapRegion(region, root));
			}
			else
			{
				result.AddElement(region);
				root.AddChild(region.Source());
			}
		}
		result.Parent(Parent());
		return result;
	}

	/// <summary>
	/// Adds an invisible node with the region's bounds under parentNode and nests the region's
	/// source node beneath it, pushing the region one level deeper.
	/// </summary>
	private LayoutRegion WrapRegion(LayoutRegion region, RegionNode parentNode)
	{
		RegionNode node = CreateNode(region.Bounds(), AllValid());
		node.SetVisible(false);
		LayoutRegion wrapper = new LayoutRegion(node);
		parentNode.AddChild(node);
		wrapper.AddElement(region);
		node.AddChild(region.Source());
		return wrapper;
	}

	/// <summary>
	/// For each item that is not already a region, this collects nearby items along the strip's
	/// axis and drops those reported as separated. What remains is moved into the item and
	/// detached, but only when the item is an ElementGroup2.
	/// </summary>
	private void AbsorbNeighbors()
	{
		foreach (LayoutItem item in this)
		{
			if (item.Element() is LayoutRegion)
			{
				continue;
			}
			PageElementList neighbors = AllValid() ? LayoutColumns(item, 0.5f, 0f) : LayoutPlain(item, 0f, 0.5f);
			neighbors.RemoveRange(FilterSeparated(item, AllValid(), neighbors));
			if (neighbors.IsEmpty())
			{
				continue;
			}
			ElementGroup2 group = item.Element() as ElementGroup2;
			if (group == null)
			{
				continue;
			}
			foreach (LayoutItem neighbor in neighbors)
			{
				group.AddElement(neighbor.Element());
				neighbor.Detach();
			}
		}
	}

	/// <summary>
	/// Returns the subset of candidates that are separated from item on the chosen axis; the caller
	/// removes exactly these.
	/// </summary>
	private static PageElementList FilterSeparated(LayoutItem item, bool horizontal, PageElementList candidates)
	{
		PageElementList separated = new PageElementList();
		foreach (LayoutItem candidate in candidates)
		{
			bool isSeparated = horizontal
				? LayoutGeometry.IsSeparatedHorizontally(candidate.Element(), item.Element())
				: LayoutGeometry.IsSeparatedVertically(candidate.Element(), item.Element());
			if (isSeparated)
			{
				separated.AddElement(candidate);
			}
		}
		return separated;
	}

	/// <summary>
	/// Example, horizontal strip at (0,0,200,80): rect (10,50,30,5) becomes (10,0,30,80), keeping
	/// its own x-extent and taking the strip's full height.
	/// </summary>
	private RectangleF StretchToBounds(RectangleF rect)
	{
		if (AllValid())
		{
			RectangleF rectangleF = Bounds();
			rect.Height = rectangleF.Height;
			rect.Location = new PointF(rect.Location.X, Bounds().Location.Y);
		}
		else
		{
			RectangleF rectangleF2 = Bounds();
			rect.Width = rectangleF2.Width;
			rect.Location = new PointF(Bounds().Location.X, rect.Location.Y);
		}
		return rect;
	}

	/// <summary>
	/// Clustering replaces the context's contents before Arrange runs, so only the clustered
	/// elements are arranged and then copied into target.
	/// </summary>
	private void AddFittedSegments(ElementList2 list, ElementGroup2 target)
	{
		ArrayList segments = CurveFitter.BuildSegments(list, false);
		LayoutContext layoutContext = new LayoutContext();
		foreach (ElementList2 segment in segments)
		{
			layoutContext.AddElement(segment);
		}
		LayoutClusterer clusterer = new LayoutClusterer(layoutContext);
		layoutContext.CopyFrom(clusterer.Result());
		LayoutArranger.Arrange(layoutContext);
		foreach (LayoutItem item in layoutContext)
		{
			target.AddElement(item.Element());
		}
	}

	private static float GetHorizontalOverlap(RectangleF first, RectangleF second)
	{
		// Projects second onto first's vertical span, so only x-extents count: x 0–50 against x
		// 40–100 gives 10, and disjoint spans give 0.
		return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
	}

	private void AddItemRegion(LayoutItem item, LayoutRegion target, RegionNode parentNode)
	{
		// A list overlapping the last region by more than one unit has its children merged into
		// that region, and no new region is made.
		if (lastRegion != null && item.Element() is ElementList2)
		{
			float overlap = GetHorizontalOverlap(lastRegion.Bounds(), item.Element().Bounds());
			if (overlap > 1f)
			{
				foreach (LayoutItem child in item.Element())
				{
					lastRegion.AddElement(child.Element());
				}
				return;
			}
		}
		RectangleF bounds = StretchToBounds(item.Element().Bounds());
		RegionNode node = CreateNode(bounds, AllValid());
		node.SetVisible(false);
		LayoutRegion region = new LayoutRegion(node);
		parentNode.AddChild(node);
		if (item.Element() is ElementList2)
		{
			AddFittedSegments((ElementList2)item.Element(), region);
		}
		else if (item.Element() is LayoutStrip)
		{
			// A nested strip is rebuilt as a horizontal strip with the same parent, fitting any
			// list children and copying the others as they are.
			LayoutStrip strip = new LayoutStrip(true);
			strip.Parent(item.Element().Parent());
			foreach (LayoutItem child in item.Element())
			{
				ElementList2 list = child.Element() as ElementList2;
				if (list != null)
				{
					AddFittedSegments(list, strip);
				}
				else
				{
					strip.AddElement(child.Element());
				}
				region.AddElement(strip);
			}
		}
		else
		{
			region.AddElement(item.Element());
		}
		target.AddElement(region);
		// Set only when a new region is created; the merge path returns before reaching this line.
		lastRegion = region;
	}

	private static RegionNode CreateNode(RectangleF bounds, bool horizontal)
	{
		LineSegment[] segments = new HighlightShape(bounds).Segments();
		return new RegionNode(segments[3], segments[0], segments[1], segments[2], horizontal);
	}

	internal bool AllValid()
	{
		return isHorizontal;
	}

	internal override void Accept(ElementRenderer renderer)
	{
		base.Accept(renderer);
		PageWriter.DrawBounds(renderer, Bounds(), PageWriter.RegionColor);
	}

	/// <summary>
	/// Vertical strips always answer false; otherwise true as soon as one item's ratio is below
	/// 1.3.
	/// </summary>
	internal bool HasNarrowEntries()
	{
		if (!AllValid())
		{
			return false;
		}
		foreach (LayoutItem item in this)
		{
			if (LayoutGeometry.GetHeightToUnitRatio(item.Element()) < 1.3f)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Vertical strips answer false; otherwise true only if no item's ratio exceeds 1.3, so an
	/// empty strip also yields true.
	/// </summary>
	internal bool HasWideEntries()
	{
		if (!AllValid())
		{
			return false;
		}
		foreach (LayoutItem item in this)
		{
			if (LayoutGeometry.GetHeightToUnitRatio(item.Element()) > 1.3f)
			{
				return false;
			}
		}
		return true;
	}

	internal LayoutContext Context()
	{
		return context;
	}

	internal void Context(LayoutContext value)
	{
		context = value;
	}
}
