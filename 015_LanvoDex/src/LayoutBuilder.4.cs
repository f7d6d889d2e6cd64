/*
 * Turns this builder's child elements into a tree of LayoutBlocks. Children are sorted by left
 * edge in compact mode and by top edge otherwise. Where two consecutive items leave a positive gap
 * along that axis, a filler block is inserted. Each remaining item is wrapped in a block whose
 * area spans the builder's full cross extent. The lastBlock field carries state between
 * AppendElement calls, so a content item whose horizontal overlap with the previous block exceeds
 * one unit is merged into that block.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class LayoutBuilder : sprᾤ
{
	private bool isCompact;

	private LayoutBlock lastBlock;

	private Canvas target;

	internal LayoutBuilder(bool compact)
	{
		isCompact = compact;
	}

	internal LayoutBlock BuildElementLayout()
	{
		Prune();
		spr᳔ rootArea = CreateArea(Bounds(), !IsCompact());
		LayoutBlock result = new LayoutBlock(rootArea);
		ResolveRelativePositions();
		// Starts empty so that no filler is made before the first item; after that it holds the
		// bounds of the last item placed.
		RectangleF previous = RectangleF.Empty;
		sprᤩ ordered;
		if (IsCompact())
		{
			ordered = SortBy(PageElementSortDimensionEnum.Left, false);
		}
		else
		{
			ordered = SortBy(PageElementSortDimensionEnum.Top, false);
		}
		foreach (sprᵰ item in ordered)
		{
			if (previous != RectangleF.Empty)
			{
				float gap;
				if (IsCompact())
				{
					gap = item.ᜇ().ᜇ().Left - previous.Right;
				}
				else
				{
					gap = item.ᜇ().ᜇ().Top - previous.Bottom;
				}
				// Touching or overlapping items give no filler. For example, a previous bottom of
				// 100 and a next top of 130 give a 30-high filler at y=100 across the builder's
				// width.
				if (gap > 0f)
				{
					RectangleF gapBounds;
					if (IsCompact())
					{
						gapBounds = new RectangleF(previous.Right, Bounds().Top, gap, Bounds().Height);
					}
					else
					{
						gapBounds = new RectangleF(Bounds().Left, previous.Bottom, Bounds().Width, gap);
					}
					spr᳔ gapArea = CreateArea(gapBounds, IsCompact());
					gapArea.ᜁ(true);
					gapArea.ᜀ(false);
					LayoutBlock gapBlock = new LayoutBlock(gapArea);
					rootArea.ᜀ(gapArea);
					result.AddElement(gapBlock);
				}
			}
			previous = item.ᜇ().ᜇ();
			if (item.ᜇ() is LayoutBlock)
			{
				LayoutBlock block = (LayoutBlock)item.ᜇ();
				// When the two areas' ᜁ() values are equal, the block is wrapped in a new block;
				// otherwise its own area is attached straight under the root.
				if (rootArea.ᜁ() == block.ᜀ().ᜁ())
				{
					result.AddElement(ToAncestorFlowBlocks(block, rootArea));
				}
				else
				{
					result.AddElement(block);
					rootArea.ᜀ(block.ᜀ());
				}
			}
			else
			{
				AppendElement(item, result, rootArea);
			}
		}
		result.ᜅ(ᜧ());
		return result;
	}

	/// <summary>
	/// Puts block inside a new block whose area matches the block's bounds, and links that area
	/// under parentArea with the block's area beneath it.
	/// </summary>
	private LayoutBlock ToAncestorFlowBlocks(LayoutBlock block, spr᳔ parentArea)
	{
		spr᳔ area = CreateArea(block.Bounds(), IsCompact());
		area.ᜀ(false);
		LayoutBlock wrapper = new LayoutBlock(area);
		parentArea.ᜀ(area);
		wrapper.AddElement(block);
		area.ᜀ(block.ᜀ());
		return wrapper;
	}

	private void ResolveRelativePositions()
	{
		foreach (sprᵰ item in this)
		{
			if (item.ᜇ() is LayoutBlock)
			{
				continue;
			}
			sprᤩ neighbors;
			if (IsCompact())
			{
				neighbors = GroupColumnsLoose(item, 0.5f, 0f);
			}
			else
			{
				neighbors = GroupColumnsOrdered(item, 0f, 0.5f);
			}
			// Keeps only candidates that also pass GetBrothers; in compact mode this uses the
			// vertical test.
			neighbors.ᜁ(GetBrothers(item, IsCompact(), neighbors));
			if (neighbors.ᜇ())
			{
				continue;
			}
			sprᾤ group = item.ᜇ() as sprᾤ;
			if (group == null)
			{
				continue;
			}
			// Each neighbour is moved into the item's group, and its entry then gets ᜆ().
			foreach (sprᵰ neighbor in neighbors)
			{
				group.AddElement(neighbor.ᜇ());
				neighbor.ᜆ();
			}
		}
	}

	private static sprᤩ GetBrothers(sprᵰ item, bool vertical, sprᤩ candidates)
	{
		sprᤩ result = new sprᤩ();
		foreach (sprᵰ candidate in candidates)
		{
			bool matches;
			// The flag picks GeometryUtil.ᜋ when true and ᜊ when false; candidate order is
			// preserved.
			if (vertical)
			{
				matches = GeometryUtil.ᜋ(candidate.ᜇ(), item.ᜇ());
			}
			else
			{
				matches = GeometryUtil.ᜊ(candidate.ᜇ(), item.ᜇ());
			}
			if (matches)
			{
				result.ᜄ(candidate);
			}
		}
		return result;
	}

	/// <summary>
	/// For example, with builder bounds (10,0,200,500) and item (50,40,30,20), non-compact mode
	/// gives (10,40,200,20).
	/// </summary>
	private RectangleF EnsureCurrentArea(RectangleF area)
	{
		if (!IsCompact())
		{
			area.Width = Bounds().Width;
			area.Location = new PointF(Bounds().Location.X, area.Location.Y);
			return area;
		}
		area.Height = Bounds().Height;
		area.Location = new PointF(area.Location.X, Bounds().Location.Y);
		return area;
	}

	private void UpdateColumnPosition(ContentWalker walker, sprᾤ destination)
	{
		ArrayList flattened = ElementFlattener.ᜀ(walker, false);
		Canvas canvas = new Canvas();
		foreach (ContentWalker part in flattened)
		{
			canvas.AddElement(part);
		}
		// The canvas must be fully filled before sprṊ is built from it and zv.ᜂ runs.
		canvas.ᜀ(new sprṊ(canvas).ᜇ());
		zv.ᜂ(canvas);
		foreach (sprᵰ entry in canvas)
		{
			destination.AddElement(entry.ᜇ());
		}
	}

	/// <summary>
	/// Horizontal overlap: the element's x-span is projected onto the area's rows and intersected.
	/// An area over x 0..100 and an element over x 80..150 give 20; with no overlap the result is
	/// 0.
	/// </summary>
	private static float GetWidth(RectangleF area, RectangleF element)
	{
		return RectangleF.Intersect(area, new RectangleF(element.X, area.Y, element.Width, area.Height)).Width;
	}

	private void AppendElement(sprᵰ entry, LayoutBlock parent, spr᳔ parentArea)
	{
		if (lastBlock != null && entry.ᜇ() is ContentWalker)
		{
			float overlap = GetWidth(lastBlock.Bounds(), entry.ᜇ().ᜇ());
			if (overlap > 1f)
			{
				foreach (sprᵰ child in (ContentWalker)entry.ᜇ())
				{
					lastBlock.AddElement(child.ᜇ());
				}
				return;
			}
		}
		// Only reached when there is no previous block, the entry is not a ContentWalker, or the
		// overlap is at most 1.
		RectangleF bounds = EnsureCurrentArea(entry.ᜇ().ᜇ());
		spr᳔ area = CreateArea(bounds, IsCompact());
		area.ᜀ(false);
		LayoutBlock block = new LayoutBlock(area);
		parentArea.ᜀ(area);
		if (entry.ᜇ() is ContentWalker walker)
		{
			UpdateColumnPosition(walker, block);
		}
		else if (entry.ᜇ() is LayoutBuilder nested)
		{
			// A nested builder is rebuilt as a compact builder, with its walkers flattened through
			// UpdateColumnPosition.
			LayoutBuilder group = new LayoutBuilder(true);
			group.ᜅ(nested.ᜧ());
			foreach (sprᵰ child in nested)
			{
				ContentWalker childWalker = child.ᜇ() as ContentWalker;
				if (childWalker == null)
				{
					group.AddElement(child.ᜇ());
				}
				else
				{
					UpdateColumnPosition(childWalker, group);
				}
				block.AddElement(group);
			}
		}
		else
		{
			block.AddElement(entry.ᜇ());
		}
		parent.AddElement(block);
		// lastBlock is updated only when a new block is created, not when content is merged.
		lastBlock = block;
	}

	private static spr᳔ CreateArea(RectangleF bounds, bool sideways)
	{
		SideSegment[] sides = new RectangleSplitter(bounds).ᜋ();
		// The splitter's sides are passed in rotated order, index 3 first and then 0, 1, 2.
		return new spr᳔(sides[3], sides[0], sides[1], sides[2], sideways);
	}

	internal bool IsCompact()
	{
		return isCompact;
	}

	internal override void Accept(ILayoutSink sink)
	{
		base.Accept(sink);
		spr្.ᜀ(sink, Bounds(), spr្.ᜄ);
	}

	/// <summary>
	/// Only in compact mode: true if any item's GeometryUtil.ᜁ value is below 1.3. It is false for
	/// an empty builder.
	/// </summary>
	internal bool HasNarrowItems()
	{
		bool result = false;
		if (IsCompact())
		{
			foreach (sprᵰ item in this)
			{
				if (GeometryUtil.ᜁ(item.ᜇ()) < 1.3f)
				{
					result = true;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Only in compact mode: true unless some item exceeds 1.3, so an empty compact builder gives
	/// true.
	/// </summary>
	internal bool HasWideItems()
	{
		if (!IsCompact())
		{
			return false;
		}
		bool result = true;
		foreach (sprᵰ item in this)
		{
			if (GeometryUtil.ᜁ(item.ᜇ()) > 1.3f)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	internal Canvas Target()
	{
		return target;
	}

	internal void SetTarget(Canvas value)
	{
		target = value;
	}
}
