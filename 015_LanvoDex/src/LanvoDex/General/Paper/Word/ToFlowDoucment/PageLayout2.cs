/*
 * Turns the page elements held in this container into a tree of LayoutBlock and LayoutRegion
 * objects. Top-level instances lay items out left to right, and nested ones lay them out top to
 * bottom. BuildLayout first calls Prepare. It then runs GroupNeighbours to fold aligned neighbours
 * into container items. Finally it walks the sorted items, inserting spacer regions into gaps and
 * placing each item through WrapBlock or PlaceItem. PlaceItem reflows PageLayout content through
 * AddReflowed and records each new block in LastBlock, which later items check to decide whether
 * to merge into it.
 */
using System;
using System.Collections;
using System.Drawing;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment
{
	internal class PageLayout2 : LayoutContainer
	{
		internal LayoutItemList Items()
		{
			return this.items;
		}

		internal void SetItems(LayoutItemList value)
		{
			this.items = value;
		}

		internal PageLayout2(bool topLevel)
		{
			this.isTopLevel = topLevel;
		}

		internal LayoutBlock BuildLayout()
		{
			this.Prepare();
			// The root region gets the negated top-level flag as its orientation, while the spacer
			// and child regions created below get the flag itself.
			LayoutRegion region = PageLayout2.CreateRegion(this.Bounds(), !this.IsTopLevel());
			LayoutBlock block = new LayoutBlock(region);
			this.GroupNeighbours();
			RectangleF previous = RectangleF.Empty;
			// Sorting by Left or Top puts items in the order the gap arithmetic below depends on:
			// each item is measured against the one placed just before it.
			ElementCollection sorted = this.IsTopLevel()
				? base.SortBy(PageElement.PageElementSortDimensionEnum.Left, false)
				: base.SortBy(PageElement.PageElementSortDimensionEnum.Top, false);
			foreach (LayoutItem item in sorted)
			{
				// The first item has no predecessor, so it never gets a spacer before it.
				if (previous != RectangleF.Empty)
				{
					RectangleF current = item.Element().Bounds();
					// For example, if the previous item ends at Right 100 and the current one
					// starts at Left 130, the gap is 30. A spacer then starts at X 100, is 30 wide
					// and spans the full container height. Touching or overlapping items give a
					// gap of zero or less and get no spacer.
					float gap = this.IsTopLevel() ? current.Left - previous.Right : current.Top - previous.Bottom;
					if (gap > 0f)
					{
						RectangleF gapBounds;
						if (this.IsTopLevel())
						{
							gapBounds = new RectangleF(previous.Right, this.Bounds().Top, gap, this.Bounds().Height);
						}
						else
						{
							gapBounds = new RectangleF(this.Bounds().Left, previous.Bottom, this.Bounds().Width, gap);
						}
						LayoutRegion spacer = PageLayout2.CreateRegion(gapBounds, this.IsTopLevel());
						spacer.SetSpacer(true);
						spacer.SetRoot(false);
						LayoutBlock spacerBlock = new LayoutBlock(spacer);
						region.AddChild(spacer);
						block.Add(spacerBlock);
					}
				}
				previous = item.Element().Bounds();
				LayoutBlock childBlock = item.Element() as LayoutBlock;
				if (childBlock != null)
				{
					// A child block whose orientation matches this region's is wrapped in an extra
					// region. A child with the other orientation is attached directly.
					if (region.Orientation() == childBlock.Region().Orientation())
					{
						block.Add(this.WrapBlock(childBlock, region));
					}
					else
					{
						block.Add(childBlock);
						region.AddChild(childBlock.Region());
					}
				}
				else
				{
					this.PlaceItem(item, block, region);
				}
			}
			block.SetProperties(this.Properties());
			return block;
		}

		/// <summary>
		/// Creates a non-root region matching the inner block's bounds, hangs it under parentRegion
		/// and nests the inner block's region beneath it.
		/// </summary>
		private LayoutBlock WrapBlock(LayoutBlock inner, LayoutRegion parentRegion)
		{
			LayoutRegion region = PageLayout2.CreateRegion(inner.Bounds(), this.IsTopLevel());
			region.SetRoot(false);
			LayoutBlock block = new LayoutBlock(region);
			parentRegion.AddChild(region);
			block.Add(inner);
			region.AddChild(inner.Region());
			return block;
		}

		/// <summary>
		/// Skips items that are already blocks. Neighbours are moved into an item only when that
		/// item's element is a LayoutContainer, and each moved neighbour is removed from this
		/// collection.
		/// </summary>
		private void GroupNeighbours()
		{
			LayoutContainer container = null;
			ElementCollection neighbours = null;
			foreach (LayoutItem item in this)
			{
				if (item.Element() is LayoutBlock)
				{
					continue;
				}
				if (this.IsTopLevel())
				{
					neighbours = this.NeighboursBeside(item, 0.5f, 0f);
				}
				else
				{
					neighbours = this.NeighboursBelow(item, 0f, 0.5f);
				}
				neighbours.Replace(PageLayout2.FilterAligned(item, this.IsTopLevel(), neighbours));
				if (neighbours.IsEmpty())
				{
					continue;
				}
				container = item.Element() as LayoutContainer;
				if (container == null)
				{
					continue;
				}
				foreach (LayoutItem neighbour in neighbours)
				{
					container.Add(neighbour.Element());
					neighbour.Remove();
				}
			}
		}

		/// <summary>
		/// At top level, keeps only candidates that overlap the reference vertically. Otherwise,
		/// keeps only those that overlap it horizontally.
		/// </summary>
		private static ElementCollection FilterAligned(LayoutItem reference, bool topLevel, ElementCollection candidates)
		{
			ElementCollection result = new ElementCollection();
			foreach (LayoutItem candidate in candidates)
			{
				bool aligned;
				if (topLevel)
				{
					aligned = Comparer.OverlapsVertically(candidate.Element(), reference.Element());
				}
				else
				{
					aligned = Comparer.OverlapsHorizontally(candidate.Element(), reference.Element());
				}
				if (aligned)
				{
					result.Add(candidate);
				}
			}
			return result;
		}

		/// <summary>
		/// Given container bounds (0,0,500,800) at top level, item bounds (100,50,80,20) become
		/// (100,0,80,800).
		/// </summary>
		private RectangleF Stretch(RectangleF bounds)
		{
			if (this.IsTopLevel())
			{
				bounds.Height = this.Bounds().Height;
				bounds.Location = new PointF(bounds.Location.X, this.Bounds().Location.Y);
			}
			else
			{
				bounds.Width = this.Bounds().Width;
				bounds.Location = new PointF(this.Bounds().Location.X, bounds.Location.Y);
			}
			return bounds;
		}

		private void AddReflowed(PageLayout page, LayoutContainer target)
		{
			// Each collected object is cast to PageLayout, so any other type throws
			// InvalidCastException.
			ArrayList arrayList = ChildCollector.Collect(page, false);
			LayoutItemList list = new LayoutItemList();
			foreach (object obj in arrayList)
			{
				PageLayout child = (PageLayout)obj;
				list.Add(child);
			}
			list.Add(new ItemWrapper(list).Build());
			LayoutEngine.ReflowPages(list);
			foreach (LayoutItem item in list)
			{
				target.Add(item.Element());
			}
		}

		private static float HorizontalOverlap(RectangleF first, RectangleF second)
		{
			// Projects second onto first's vertical span, so only X extents count. For example, X
			// ranges 0–100 and 80–200 give 20, and disjoint ranges give 0.
			RectangleF rectangleF = RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height));
			return rectangleF.Width;
		}

		private void PlaceItem(LayoutItem item, LayoutBlock parent, LayoutRegion parentRegion)
		{
			if (this.LastBlock != null && item.Element() is PageLayout)
			{
				float overlap = PageLayout2.HorizontalOverlap(this.LastBlock.Bounds(), item.Element().Bounds());
				// An overlap above 1 unit merges this page's children into the previous block, and
				// no new region is created.
				if (overlap > 1f)
				{
					foreach (LayoutItem child in item.Element())
					{
						this.LastBlock.Add(child.Element());
					}
					return;
				}
			}
			RectangleF bounds = this.Stretch(item.Element().Bounds());
			LayoutRegion region = PageLayout2.CreateRegion(bounds, this.IsTopLevel());
			region.SetRoot(false);
			LayoutBlock block = new LayoutBlock(region);
			parentRegion.AddChild(region);
			if (item.Element() is PageLayout)
			{
				PageLayout page = (PageLayout)item.Element();
				this.AddReflowed(page, (LayoutContainer)block);
			}
			else if (item.Element() is PageLayout2)
			{
				PageLayout2 nested = new PageLayout2(true);
				nested.SetProperties(item.Element().Properties());
				foreach (LayoutItem child in item.Element())
				{
					PageLayout childPage = child.Element() as PageLayout;
					if (childPage != null)
					{
						this.AddReflowed(childPage, nested);
					}
					else
					{
						nested.Add(child.Element());
					}
					block.Add(nested);
				}
			}
			else
			{
				block.Add(item.Element());
			}
			parent.Add(block);
			// LastBlock is updated only when a new block is created, not after a merge.
			this.LastBlock = block;
		}

		private static LayoutRegion CreateRegion(RectangleF bounds, bool orientation)
		{
			RegionPoint[] corners = new RectangleSplitter(bounds).Corners();
			// Corner 3 from RectangleSplitter is passed first, followed by corners 0, 1 and 2.
			return new LayoutRegion(corners[3], corners[0], corners[1], corners[2], orientation);
		}

		internal bool IsTopLevel()
		{
			return this.isTopLevel;
		}

		internal override void Accept(RenderContext context)
		{
			base.Accept(context);
			// Draws the base content first, then outlines this container's bounds with BoundsPen.
			ElementRenderer.DrawBounds(context, base.Bounds(), ElementRenderer.BoundsPen);
		}

		/// <summary>
		/// Always false for non-top-level instances. Otherwise true as soon as one item's aspect
		/// ratio is under 1.3, and false for an empty container.
		/// </summary>
		internal bool AnyBelowThreshold()
		{
			bool result = false;
			if (!this.IsTopLevel())
			{
				return result;
			}
			foreach (LayoutItem item in this)
			{
				if (Comparer.AspectRatio(item.Element()) < 1.3f)
				{
					result = true;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// False for non-top-level instances. Otherwise true when no item's ratio exceeds 1.3,
		/// including an empty container. A ratio of exactly 1.3 passes this check but not
		/// AnyBelowThreshold.
		/// </summary>
		internal bool AllBelowThreshold()
		{
			bool result = true;
			if (!this.IsTopLevel())
			{
				return false;
			}
			foreach (LayoutItem item in this)
			{
				if (Comparer.AspectRatio(item.Element()) > 1.3f)
				{
					result = false;
					break;
				}
			}
			return result;
		}

		private LayoutItemList items;

		private bool isTopLevel;
	}
}
