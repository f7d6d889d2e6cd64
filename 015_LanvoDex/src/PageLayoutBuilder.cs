/*
 * Groups a node's child elements into rows, or into columns when flipped, and returns them as a
 * ShapeWrapper2 tree whose LayoutItem nodes mirror that grouping. BuildRows applies nested
 * content, lets GroupItems move neighbours into the element they sit beside, then walks the
 * children sorted by top edge (or left edge when flipped). Positive gaps between consecutive
 * elements become invisible, marked spacer items. Shapes are attached or wrapped, and every other
 * element goes through AddLocation. AddLocation keeps the last row it built in lastRow, so a later
 * list can be merged into that row.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

/// <summary>
/// Builds rows (or columns when flipped) out of the child elements of a node.
/// </summary>
internal partial class PageLayoutBuilder : ContentNode2
{
	#region Fields

	/// <summary>
	/// Set once by the constructor; false stacks rows top to bottom, true places columns left to
	/// right.
	/// </summary>
	private bool isFlipped;
	/// <summary>
	/// Written only by AddLocation; an ElementList3 whose horizontal extent overlaps this row's by
	/// more than 1 unit is appended to it instead of getting a row of its own.
	/// </summary>
	private ShapeWrapper2 lastRow;
	private TextFlowLayout items;

	#endregion

	#region Constructor

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="flipped">true to lay the elements out in columns</param>
	internal PageLayoutBuilder(bool flipped)
	{
		this.isFlipped = flipped;
	}

	#endregion

	#region Properties

	internal bool IsFlipped
	{
		get { return this.isFlipped; }
	}

	internal TextFlowLayout Items
	{
		get { return this.items; }
		set { this.items = value; }
	}

	#endregion

	#region Internal Methods

	/// <summary>
	/// Creates the row structure, with spacers for the gaps between the elements.
	/// </summary>
	internal ShapeWrapper2 BuildRows()
	{
		ApplyNested();
		// The root takes the opposite flag to the spacer and row items created with IsFlipped
		// below.
		LayoutItem rootItem = CreateItem(Bounds(), !IsFlipped);
		ShapeWrapper2 rows = new ShapeWrapper2(rootItem);
		this.GroupItems();
		// Empty marks the first pass, so no spacer is put before the first element.
		RectangleF previous = RectangleF.Empty;

		ElementCollection3 sorted;
		if (IsFlipped)
		{
			sorted = this.Arrange(PageElementSortDimensionEnum.Left, false);
		}
		else
		{
			sorted = this.Arrange(PageElementSortDimensionEnum.Top, false);
		}

		foreach (ItemLocation location in sorted)
		{
			if (previous != RectangleF.Empty)
			{
				// Example in row mode: a previous bottom of 100 and a current top of 112 give a
				// gap of 12; a gap of zero or less (touching or overlapping) adds no spacer.
				float gap;
				if (IsFlipped)
				{
					RectangleF current = location.Item.Bounds();
					gap = current.Left - previous.Right;
				}
				else
				{
					RectangleF current = location.Item.Bounds();
					gap = current.Top - previous.Bottom;
				}

				if (gap > 0f)
				{
					RectangleF gapRect;
					if (IsFlipped)
					{
						gapRect = new RectangleF(previous.Right, Bounds().Top, gap, Bounds().Height);
					}
					else
					{
						RectangleF bounds = Bounds();
						// Spacer spans the node's full width from the previous bottom; for the
						// example above its height is 12.
						gapRect = new RectangleF(bounds.Left, previous.Bottom, Bounds().Width, gap);
					}

					LayoutItem spacer = CreateItem(gapRect, IsFlipped);
					spacer.SetMarked(true);
					spacer.SetVisible(false);
					ShapeWrapper2 spacerShape = new ShapeWrapper2(spacer);
					rootItem.AddChild(spacer);
					rows.Add(spacerShape);
				}
			}

			// Updated only after the gap is measured, so each gap is taken against the element
			// just before it in sorted order.
			previous = location.Item.Bounds();

			if (location.Item is ShapeWrapper2)
			{
				ShapeWrapper2 shape = (ShapeWrapper2)location.Item;
				// The root item takes the other orientation flag than the items made here: a shape whose
				// item has the root's flag gets wrapped in an invisible item; others are attached directly.
				if (rootItem.IsLeaf() == shape.Layout.IsLeaf())
				{
					rows.Add(this.WrapShape(shape, rootItem));
				}
				else
				{
					rows.Add(shape);
					rootItem.AddChild(shape.Layout);
				}
			}
			else
			{
				this.AddLocation(location, rows, rootItem);
			}
		}

		// The built rows get this node's parent, placing them at the same level in the tree.
		rows.SetParent(GetParent());
		return rows;
	}

	internal override void Render(SizedShape shape)
	{
		base.Render(shape);
		ColorPalette2.FillRectangle(shape, Bounds(), ColorPalette2.RedFill);
	}

	/// <summary>
	/// Whether any element is narrower than the limit (only in flipped layout).
	/// </summary>
	internal bool HasNarrowItem()
	{
		// Non-flipped layout always yields false; an empty node also yields false.
		bool found = false;
		if (IsFlipped)
		{
			foreach (ItemLocation location in this)
			{
				if (GeometryComparer.AspectRatio(location.Item) < 1.3f)
				{
					found = true;
					break;
				}
			}
		}
		return found;
	}

	/// <summary>
	/// Whether no element is wider than the limit (only in flipped layout).
	/// </summary>
	internal bool AllNarrow()
	{
		// Empty flipped node yields true; a ratio of exactly 1.3 counts neither as narrow here nor
		// as narrow in HasNarrowItem.
		bool allNarrow = true;
		if (IsFlipped)
		{
			foreach (ItemLocation location in this)
			{
				if (GeometryComparer.AspectRatio(location.Item) > 1.3f)
				{
					allNarrow = false;
					break;
				}
			}
		}
		else
		{
			allNarrow = false;
		}
		return allNarrow;
	}

	#endregion

	#region Private Methods

	private ShapeWrapper2 WrapShape(ShapeWrapper2 shape, LayoutItem parentItem)
	{
		// Invisible item with the shape's bounds and the IsFlipped flag; it sits under parentItem
		// and the shape's layout sits under it.
		LayoutItem item = CreateItem(shape.Bounds(), IsFlipped);
		item.SetVisible(false);
		ShapeWrapper2 wrapper = new ShapeWrapper2(item);
		parentItem.AddChild(item);
		wrapper.Add(shape);
		item.AddChild(shape.Layout);
		return wrapper;
	}

	/// <summary>
	/// Moves the neighbours that share a row (or column) into the element they belong to.
	/// </summary>
	private void GroupItems()
	{
		foreach (ItemLocation location in this)
		{
			if (location.Item is ShapeWrapper2)
			{
				continue;
			}

			// Flipped layout searches by column with (0.5, 0); row layout uses LayoutRowTight with
			// (0, 0.5).
			ElementCollection3 neighbours;
			if (IsFlipped)
			{
				neighbours = LayoutColumn(location, 0.5f, 0f);
			}
			else
			{
				neighbours = LayoutRowTight(location, 0f, 0.5f);
			}

			// Candidates are filtered with CollectAligned before anything is moved; with no
			// neighbours left, the element is skipped.
			neighbours.RemoveEachFrom(CollectAligned(location, IsFlipped, neighbours));
			if (neighbours.IsEmpty())
			{
				continue;
			}

			ContentNode2 node = location.Item as ContentNode2;
			if (node == null)
			{
				continue;
			}

			foreach (ItemLocation neighbour in neighbours)
			{
				node.Add(neighbour.Item);
				// Each moved neighbour's location is reset once its item belongs to the node.
				neighbour.Reset();
			}
		}
	}

	private static ElementCollection3 CollectAligned(ItemLocation location, bool flipped, ElementCollection3 candidates)
	{
		ElementCollection3 result = new ElementCollection3();
		foreach (ItemLocation candidate in candidates)
		{
			bool aligned;
			if (flipped)
			{
				// Columns test vertical overlap and rows test horizontal overlap, each against the
				// element being grouped.
				aligned = GeometryComparer.OverlapsVertically(candidate.Item, location.Item);
			}
			else
			{
				aligned = GeometryComparer.OverlapsHorizontally(candidate.Item, location.Item);
			}

			if (aligned)
			{
				result.Add(candidate);
			}
		}
		return result;
	}

	/// <summary>
	/// Stretches the rectangle over the whole height (flipped) or width of this node.
	/// </summary>
	private RectangleF SpanBounds(RectangleF rect)
	{
		// Example with node bounds (0,0,500,800) and rect (40,120,200,30): flipped gives
		// (40,0,200,800); row mode gives (0,120,500,30).
		if (IsFlipped)
		{
			RectangleF bounds = Bounds();
			rect.Height = bounds.Height;
			PointF location = rect.Location;
			float x = location.X;
			RectangleF outer = Bounds();
			PointF outerLocation = outer.Location;
			rect.Location = new PointF(x, outerLocation.Y);
		}
		else
		{
			RectangleF bounds = Bounds();
			rect.Width = bounds.Width;
			RectangleF outer = Bounds();
			PointF outerLocation = outer.Location;
			float x = outerLocation.X;
			PointF location = rect.Location;
			rect.Location = new PointF(x, location.Y);
		}
		return rect;
	}

	private void FlowSegments(ElementList3 list, ContentNode2 target)
	{
		// Segments are merged by RegionMerger and aligned until stable, then added to target in
		// the flow's order.
		ArrayList segments = StrokeSimplifier.SplitSegments(list, false);
		TextFlowLayout flow = new TextFlowLayout();
		foreach (ElementList3 segment in segments)
		{
			flow.Add(segment);
		}

		RegionMerger merger = new RegionMerger(flow);
		flow.ReplaceItems(merger.Results());
		LayoutAligner.AlignUntilStable(flow);

		foreach (ItemLocation location in flow)
		{
			target.Add(location.Item);
		}
	}

	private static float HorizontalOverlap(RectangleF first, RectangleF second)
	{
		// Only X ranges count: second is moved onto first's Y band. First (0,0,100,20) and second
		// (80,50,60,10) give 20.
		return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
	}

	private void AddLocation(ItemLocation location, ShapeWrapper2 rows, LayoutItem rowItem)
	{
		if (this.lastRow != null && location.Item is ElementList3)
		{
			// Overlap must exceed 1 unit, so lists that merely touch the last row start a new one.
			float overlap = HorizontalOverlap(this.lastRow.Bounds(), location.Item.Bounds());
			if (overlap > 1f)
			{
				foreach (ItemLocation part in location.Item)
				{
					this.lastRow.Add(part.Item);
				}
				return;
			}
		}

		RectangleF rect = SpanBounds(location.Item.Bounds());
		LayoutItem item = CreateItem(rect, IsFlipped);
		item.SetVisible(false);
		ShapeWrapper2 row = new ShapeWrapper2(item);
		rowItem.AddChild(item);

		if (location.Item is ElementList3)
		{
			ElementList3 list = (ElementList3)location.Item;
			this.FlowSegments(list, row);
		}
		else if (location.Item is PageLayoutBuilder)
		{
			// A nested builder becomes a flipped builder; list children are flowed into it and any
			// other child is added as is.
			PageLayoutBuilder nested = new PageLayoutBuilder(true);
			nested.SetParent(location.Item.GetParent());
			foreach (ItemLocation child in location.Item)
			{
				ElementList3 childList = child.Item as ElementList3;
				if (childList != null)
				{
					this.FlowSegments(childList, nested);
				}
				else
				{
					nested.Add(child.Item);
				}
				row.Add(nested);
			}
		}
		else
		{
			row.Add(location.Item);
		}

		rows.Add(row);
		// Remembered so that the next list element can be merged into this row.
		this.lastRow = row;
	}

	private static LayoutItem CreateItem(RectangleF rect, bool flipped)
	{
		// The four edges from ShapeRegion are passed to LayoutItem in the order 3, 0, 1, 2.
		LineSegment3[] edges = new ShapeRegion(rect).Edges();
		return new LayoutItem(edges[3], edges[0], edges[1], edges[2], flipped);
	}

	#endregion
}
