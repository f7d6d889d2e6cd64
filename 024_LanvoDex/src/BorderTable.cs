/*
 * Turns a table's elements into a tree of CellNode objects whose CellShape outlines mirror the
 * node tree. BuildCells is the entry point. It calls PrepareEntries and creates a root shape over
 * the table bounds with the opposite orientation flag. AdjustBorders then moves overlapping
 * neighbours into group elements. Finally it walks the elements in order along the table axis.
 * Between spaced elements it inserts hidden gap cells. Nested cells are either adopted or wrapped.
 * Every other element goes to AddCell, which stretches it across the table and splits paths into
 * merged lines. The previousCell field carries state from one AddCell call to the next.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

/// <summary>
/// 表格
/// </summary>
internal class BorderTable : ElementGroup
{
	/// <summary>
	/// Fixed at construction. When true, elements are ordered and spaced by Left and Right, and new
	/// cells take the table's full height. When false, they are ordered by Top and Bottom, and
	/// cells take the full width.
	/// </summary>
	private bool isVertical;
	/// <summary>
	/// Last cell created by AddCell, kept between calls so that a following path overlapping it
	/// horizontally can be merged into it.
	/// </summary>
	private CellNode previousCell;
	private LineSet lineSet;

	internal BorderTable(bool vertical) 
	{
		this.isVertical = vertical;
	}

	internal CellNode BuildCells()
	{
		// The order matters: entries are prepared and regrouped by AdjustBorders before GetSorted
		// runs, so the walk below sees the regrouped elements.
		this.PrepareEntries();
		CellShape tableShape = BorderTable.CreateShape(this.GetBounds(), (!this.IsVertical()));
		CellNode root = new CellNode(tableShape);
		this.AdjustBorders();
		RectangleF previous = RectangleF.Empty;
		ElementList sorted = this.GetSorted((this.IsVertical() ? PageElementSortDimensionEnum.Left : PageElementSortDimensionEnum.Top), false);
		IEnumerator enumerator = sorted.GetEnumerator();
		try 
		{
			while (enumerator.MoveNext())
			{
				ElementEntry entry = (ElementEntry) enumerator.Current;
				// previous is still Empty for the first element, so no gap cell can come before
				// it.
				if (previous != RectangleF.Empty) 
				{
					float gap;
					if (this.IsVertical()) 
					{
						gap = entry.GetElement().GetBounds().Left - previous.Right;
					}
					else
					{
						gap = (entry.GetElement().GetBounds().Top - previous.Bottom);
					}
					// Example for a horizontal table: previous bottom 100 and next top 112 give a
					// gap of 12. This produces a hidden gap cell at y=100, 12 high and as wide as
					// the table. Touching or overlapping elements (gap <= 0) get no gap cell.
					if (gap > 0) 
					{
						RectangleF gapBounds = ((!this.IsVertical()) ? new RectangleF(this.GetBounds().Left, previous.Bottom, this.GetBounds().Width, gap) : new RectangleF(previous.Right, this.GetBounds().Top, gap, this.GetBounds().Height));
						CellShape gapShape = BorderTable.CreateShape(gapBounds, this.IsVertical());
						// Gap cells are flagged and invisible. Their shape is added to the root
						// shape and their node to the root node, so both trees stay parallel.
						gapShape.SetIsGap(true);
						gapShape.SetVisible(false);
						CellNode gapCell = new CellNode(gapShape);
						tableShape.AddChild(gapShape);
						root.Add(gapCell);
					}
				}
				// Updated for every element, nested cells included, so the next gap is measured
				// from whatever came just before.
				previous = entry.GetElement().GetBounds();
				if (entry.GetElement() is CellNode) 
				{
					CellNode nested = (CellNode) entry.GetElement();
					// A nested cell whose gap flag matches the root shape's is wrapped in a new
					// invisible cell. Otherwise it is attached directly and its shape is adopted
					// by the root shape.
					if (tableShape.IsGap() == nested.GetShape().IsGap())
					{
						root.Add(this.WrapNested(nested, tableShape));
					}
					else
					{
						root.Add(nested);
						tableShape.AddChild(nested.GetShape());
					}
				}
				else
				{
					this.AddCell(entry, root, tableShape);
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (null != disposable) disposable.Dispose();
		}
		// The table's properties are set on the root only after all children are attached.
		root.SetProperties(this.GetProperties());
		return root;
	}

	CellNode WrapNested(CellNode nested, CellShape parentShape)
	{
		// The wrapper takes the nested cell's bounds and this table's orientation. Its shape is
		// registered under parentShape and becomes parent of the nested shape, matching the node
		// nesting.
		CellShape shape = BorderTable.CreateShape(nested.GetBounds(), this.IsVertical());
		shape.SetVisible(false);
		CellNode wrapper = new CellNode(shape);
		parentShape.AddChild(shape);
		wrapper.Add(nested);
		shape.AddChild(nested.GetShape());
		return (wrapper);
	}

	/// <summary>
	/// 调整边框
	/// </summary>
	void AdjustBorders()
	{
		// Skips entries that are already cells. When vertical, it collects row neighbours with
		// arguments 0.5 and 0; otherwise it collects column neighbours with 0 and 0.5. Only the
		// neighbours that overlap the entry are kept, and an ElementGroup entry absorbs them.
		IEnumerator enumerator = this.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementEntry entry = (ElementEntry) enumerator.Current;
				if (entry.GetElement() is CellNode)
				{
					continue;
				}
				ElementList neighbours;
				if (this.IsVertical())
				{
					neighbours = this.CollectRowNeighbours(entry, 0.5f, 0f);
				}
				else
				{
					neighbours = this.CollectColumnNeighbours(entry, 0f, 0.5f);
				}
				// The neighbour list is refilled with only the candidates that pass
				// FilterOverlapping.
				neighbours.Reset(BorderTable.FilterOverlapping(entry, this.IsVertical(), neighbours));
				if (neighbours.IsEmpty())
				{
					continue;
				}
				ElementGroup group = entry.GetElement() as ElementGroup;
				// Entries that are not groups cannot take children, so their neighbours stay where
				// they are.
				if (group == null)
				{
					continue;
				}
				IEnumerator neighbourEnumerator = neighbours.GetEnumerator();
				try 
				{
					while (neighbourEnumerator.MoveNext())
					{
						ElementEntry neighbour = (ElementEntry) neighbourEnumerator.Current;
						group.Add(neighbour.GetElement());
						// Each neighbour is added to the group first and then detached from this
						// table.
						neighbour.Detach();
					}
				}
				finally
				{
					IDisposable disposable = neighbourEnumerator as IDisposable;
					if (null != disposable) disposable.Dispose();
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (null != disposable) disposable.Dispose();
		}
	}

	static ElementList FilterOverlapping(ElementEntry entry, bool vertical, ElementList candidates)
	{
		// Builds a new list and leaves candidates unchanged. Vertical tables test vertical
		// overlap, horizontal ones horizontal overlap, and empty input gives an empty list.
		ElementList result = new ElementList();
		IEnumerator enumerator = candidates.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementEntry candidate = (ElementEntry) enumerator.Current;
				bool overlaps;
				if (vertical) 
				{
					overlaps = GeometryHelper.OverlapsVertically(candidate.GetElement(), entry.GetElement());
				}
				else
				{
					overlaps = GeometryHelper.OverlapsHorizontally(candidate.GetElement(), entry.GetElement());
				}
				if (!overlaps)
				{
					continue;
				}
				result.AddEntry(candidate);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (null != disposable) disposable.Dispose();
		}
		return (result);
	}

	RectangleF ExpandToTable(RectangleF bounds)
	{
		// Keeps the element's position along the table axis but takes the table's cross-axis start
		// and size. Example: in a horizontal table at (0,0,200,50), element bounds (30,10,20,5)
		// become (0,10,200,5).
		if (this.IsVertical())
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

	/// <summary>
	/// 拆分出行的边再放入row表格中
	/// </summary>
	void AddSplitPath(PathElement path, ElementGroup target)
	{
		// The path is split into segments, and LineMerger's result replaces the set before
		// normalising. Only the resulting lines are added to target, never the original path.
		ArrayList segments = PathSplitter.Split(path, false);
		LineSet lines = new LineSet();
		IEnumerator segmentEnumerator = segments.GetEnumerator();
		try
		{
			while (segmentEnumerator.MoveNext())
			{
				PathElement segment = (PathElement) segmentEnumerator.Current;
				lines.Add(segment);
			}
		}
		finally
		{
			IDisposable disposable = segmentEnumerator as IDisposable;
			if (null != disposable) disposable.Dispose();
		}
		LineMerger merger = new LineMerger(lines);
		lines.SetLines(merger.GetResult());
		LineNormalizer.Normalize(lines);
		IEnumerator lineEnumerator = lines.GetEnumerator();
		try
		{
			while (lineEnumerator.MoveNext())
			{
				ElementEntry line = (ElementEntry) lineEnumerator.Current;
				target.Add(line.GetElement());
			}
		}
		finally
		{
			IDisposable disposable = lineEnumerator as IDisposable;
			if (null != disposable) disposable.Dispose();
		}
	}

	static float HorizontalOverlap(RectangleF first, RectangleF second)
	{
		// Second is moved onto first's Y and height so that only the X ranges decide the result.
		// Example: X ranges 0–50 and 40–100 give 10. Disjoint ranges give 0 because Intersect
		// returns an empty rectangle.
		return (RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width);
	}

	void AddCell(ElementEntry entry, CellNode cells, CellShape tableShape)
	{
		// A path overlapping the last created cell horizontally by more than 1 unit is treated as
		// its continuation. Its children are added to that cell, no new cell is made, and
		// previousCell stays the same.
		if (this.previousCell != null && entry.GetElement() is PathElement) 
		{
			float overlap = BorderTable.HorizontalOverlap(this.previousCell.GetBounds(), entry.GetElement().GetBounds());
			if (overlap > 1f)
			{
				IEnumerator partEnumerator = entry.GetElement().GetEnumerator();
				try 
				{
					while (partEnumerator.MoveNext())
					{
						ElementEntry part = (ElementEntry) partEnumerator.Current;
						this.previousCell.Add(part.GetElement());
					}
				}
				finally
				{
					IDisposable disposable = partEnumerator as IDisposable;
					if (null != disposable) disposable.Dispose();
				}
				return;
			}
		}
		// Otherwise an invisible cell is created over the element's bounds, stretched across the
		// table by ExpandToTable.
		RectangleF bounds = this.ExpandToTable(entry.GetElement().GetBounds());
		CellShape shape = BorderTable.CreateShape(bounds, this.IsVertical());
		shape.SetVisible(false);
		CellNode cell = new CellNode(shape);
		tableShape.AddChild(shape);
		// Paths are split into lines. A BorderTable element is rebuilt as a new vertical table
		// with its properties, splitting its path items and copying the rest. Any other element is
		// added unchanged.
		if (entry.GetElement() is PathElement) 
		{
			PathElement path = (PathElement) entry.GetElement();
			this.AddSplitPath(path, cell);
		}
		else if (entry.GetElement() is BorderTable)
		{
			BorderTable nestedTable = new BorderTable(true);
			nestedTable.SetProperties(entry.GetElement().GetProperties());
			IEnumerator itemEnumerator = entry.GetElement().GetEnumerator();
			try 
			{
				while (itemEnumerator.MoveNext())
				{
					ElementEntry item = (ElementEntry) itemEnumerator.Current;
					PathElement itemPath = item.GetElement() as PathElement;
					if (itemPath != null) 
					{
						this.AddSplitPath(itemPath, nestedTable);
					}
					else
					{
						nestedTable.Add(item.GetElement());
					}
					cell.Add(nestedTable);
				}
			}
			finally
			{
				IDisposable disposable = itemEnumerator as IDisposable;
				if (null != disposable) disposable.Dispose();
			}
		}
		else
		{
			cell.Add(entry.GetElement());
		}
		cells.Add(cell);
		// Updated only when a new cell is created, so merged paths keep pointing at the same cell.
		this.previousCell = cell;
	}

	static CellShape CreateShape(RectangleF bounds, bool vertical)
	{
		// CellShape receives the outline's fourth edge first, then the first three in order.
		RectangleOutline outline = new RectangleOutline(bounds);
		Edge[] edges = outline.GetEdges();
		return (new CellShape(edges[3], edges[0], edges[1], edges[2], vertical));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsVertical()
	{
		return isVertical;
	}

	internal override void ApplyLayout(LayoutSettings settings)
	{
		base.ApplyLayout(settings);
		// Base layout runs first; the helper then applies the settings to this table's bounds with
		// the default option.
		LayoutHelper.Apply(settings, this.GetBounds(), LayoutHelper.Default);
	}

	internal bool HasThinLines()
	{
		// True only for a vertical table holding at least one element with a line width below 1.3.
		// Horizontal tables give false.
		bool found = false;
		IEnumerator enumerator = this.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementEntry entry = (ElementEntry) enumerator.Current;
				if (!this.IsVertical()) 
				{
					continue;
				}
				if (GeometryHelper.GetLineWidth(entry.GetElement()) >= 1.3f) 
				{
					continue;
				}
				found = true;
				break;
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (null != disposable) disposable.Dispose();
		}
		return found;
	}

	internal bool AreAllLinesThin()
	{
		// Horizontal tables give false at once. For vertical ones the result is true unless some
		// width exceeds 1.3, so an empty table gives true. Example: widths 1.0 and 1.3 make both
		// this method and HasThinLines return true.
		bool allThin = true;
		if (!this.IsVertical())
		{
			allThin = false;
			return allThin;
		}
		IEnumerator enumerator = this.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementEntry entry = (ElementEntry) enumerator.Current;
				if (GeometryHelper.GetLineWidth(entry.GetElement()) <= 1.3f) 
				{
					continue;
				}
				allThin = false;
				break;
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (null != disposable) disposable.Dispose();
		}
		return allThin;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal LineSet GetLineSet()
	{
		return this.lineSet;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLineSet(LineSet value)
	{
		this.lineSet = value;
	}
}
