using System;
using System.Collections;
using System.Drawing;

internal class LayoutBuilder : ElementGroup2
{
	/// <summary>
	/// When true, children are ordered by Left and gaps are measured horizontally, and gap cells
	/// span the builder's full height; when false, children are ordered by Top and gaps are
	/// measured vertically.
	/// </summary>
	private bool isWrapEnabled;

	/// <summary>
	/// Column most recently created by AddElement. A later ElementGroup3 that overlaps it
	/// horizontally by more than 1 unit is merged into it. BuildLayout does not clear it.
	/// </summary>
	private ColumnList lastColumn;

	private ElementBucket collector;

	internal LayoutBuilder(bool wrapEnabled)
	{
		this.isWrapEnabled = wrapEnabled;
	}

	/// <summary>
	/// Turns the children into a ColumnList under one root cell. Children are walked in axis order,
	/// and a gap column is inserted wherever the next child starts past the end of the previous
	/// one.
	/// </summary>
	internal ColumnList BuildLayout()
	{
		Normalize();
		// The root cell gets the opposite flag to the child cells, which are all created with
		// WrapEnabled().
		CellInfo cell = CreateCell(this.Bounds(), !this.WrapEnabled());
		ColumnList result = new ColumnList(cell);
		// Runs before sorting, so the ordered list sees the groups after they have absorbed their
		// nearby elements.
		this.AttachNeighbours();
		// An empty rectangle marks the first element, which never gets a gap before it.
		RectangleF previous = RectangleF.Empty;
		PageElementList ordered = this.WrapEnabled()
			? this.Paginate(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false)
			: this.Paginate(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top, false);
		IEnumerator enumerator = ordered.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ListCursor cursor = (ListCursor)enumerator.Current;
				if (previous != RectangleF.Empty)
				{
					// Example with wrapping: previous.Right = 100 and the next Left = 130 give a
					// gap of 30, producing a gap strip from X = 100, 30 wide, over the builder's
					// full height. A zero or negative gap (touching or overlapping) adds nothing.
					float gap = this.WrapEnabled()
						? (cursor.Current.Bounds().Left - previous.Right)
						: (cursor.Current.Bounds().Top - previous.Bottom);
					if (gap > 0f)
					{
						RectangleF gapRect;
						if (this.WrapEnabled())
						{
							RectangleF bounds = this.Bounds();
							gapRect = new RectangleF(previous.Right, bounds.Top, gap, bounds.Height);
						}
						else
						{
							RectangleF bounds = this.Bounds();
							gapRect = new RectangleF(bounds.Left, previous.Bottom, bounds.Width, gap);
						}
						CellInfo gapCell = CreateCell(gapRect, this.WrapEnabled());
						gapCell.tjf(true);
						gapCell.tjd(false);
						ColumnList gapColumn = new ColumnList(gapCell);
						cell.tjd(gapCell);
						result.Add(gapColumn);
					}
				}
				// Updated for every element, including ones that AddElement merges into
				// lastColumn.
				previous = cursor.Current.Bounds();
				object current = cursor.Current;
				ColumnList column = current as ColumnList;
				if (column == null)
				{
					// Plain elements go through AddElement, which may merge them or create a
					// stretched column.
					this.AddElement(cursor, result, cell);
				}
				else if (cell.tjf() == column.__n5feceb66ffc86f38d952786c().tjf())
				{
					// A nested column whose cell flag matches the root's is wrapped in an extra
					// column, giving root cell → wrapper cell → column cell.
					result.Add(this.WrapColumn(column, cell));
				}
				else
				{
					// A column with a differing flag is added as is, and its cell is registered
					// directly with the root.
					result.Add(column);
					cell.tjd(column.__n5feceb66ffc86f38d952786c());
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		// The result takes over this builder's parent.
		result.SetParent(this.GetParent());
		return result;
	}

	private ColumnList WrapColumn(ColumnList column, CellInfo parentCell)
	{
		CellInfo cell = CreateCell(column.Bounds(), this.WrapEnabled());
		cell.tjd(false);
		ColumnList wrapper = new ColumnList(cell);
		parentCell.tjd(cell);
		wrapper.Add(column);
		cell.tjd(column.__n5feceb66ffc86f38d952786c());
		return wrapper;
	}

	/// <summary>
	/// For each child that is not a ColumnList, finds nearby elements and drops those that
	/// CollectAligned reports as aligned. If the child is an ElementGroup2, it moves the rest into
	/// that child. Non-group children absorb nothing.
	/// </summary>
	private void AttachNeighbours()
	{
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ListCursor cursor = (ListCursor)enumerator.Current;
				object current = cursor.Current;
				if (current is ColumnList)
				{
					continue;
				}
				// The 0.5 tolerance is on the flow axis: horizontal when wrapping, vertical
				// otherwise.
				PageElementList nearby = this.WrapEnabled()
					? LayoutBlocks(cursor, 0.5f, 0f)
					: LayoutCompact(cursor, 0f, 0.5f);
				nearby.RemoveAllOf(CollectAligned(cursor, this.WrapEnabled(), nearby));
				if (nearby.IsEmpty())
				{
					continue;
				}
				ElementGroup2 group = current as ElementGroup2;
				if (group == null)
				{
					continue;
				}
				IEnumerator inner = nearby.GetEnumerator();
				try
				{
					while (inner.MoveNext())
					{
						ListCursor item = (ListCursor)inner.Current;
						group.Add(item.Current);
						item.Initialize();
					}
				}
				finally
				{
					IDisposable disposable = inner as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
		}
		finally
		{
			IDisposable disposable2 = enumerator as IDisposable;
			if (disposable2 != null)
			{
				disposable2.Dispose();
			}
		}
	}

	/// <summary>
	/// Returns the candidates that the FloatComparer check pairs with the cursor's element: ajjq
	/// when wrapping, ajjr otherwise. An empty candidate list gives an empty result.
	/// </summary>
	private static PageElementList CollectAligned(ListCursor cursor, bool wrapEnabled, PageElementList candidates)
	{
		PageElementList result = new PageElementList();
		IEnumerator enumerator = candidates.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ListCursor item = (ListCursor)enumerator.Current;
				bool aligned = wrapEnabled
					? FloatComparer.ajjq(item.Current, cursor.Current)
					: FloatComparer.ajjr(item.Current, cursor.Current);
				if (aligned)
				{
					result.Add(item);
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Keeps the extent along the flow axis and spans the builder along the cross axis. Example
	/// with wrapping: builder Y = 10, H = 500, and rect (40, 60, 20, 30) becomes (40, 10, 20, 500).
	/// RectangleF is a struct, so the caller's value is unchanged.
	/// </summary>
	private RectangleF StretchToBounds(RectangleF rect)
	{
		if (this.WrapEnabled())
		{
			rect.Height = this.Bounds().Height;
			rect.Location = new PointF(rect.Location.X, this.Bounds().Location.Y);
		}
		else
		{
			rect.Width = this.Bounds().Width;
			rect.Location = new PointF(this.Bounds().Location.X, rect.Location.Y);
		}
		return rect;
	}

	/// <summary>
	/// Collects the ElementGroup3 items from Helper.ankx, reorders them with Ordering, runs
	/// ConsolidateLines over them, and then appends them to target in the resulting order.
	/// </summary>
	private void AddSortedRows(ElementGroup3 source, ElementGroup2 target)
	{
		ArrayList arrayList = Helper.ankx(source, false);
		ElementBucket bucket = new ElementBucket();
		IEnumerator enumerator = arrayList.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementGroup3 item = (ElementGroup3)enumerator.Current;
				bucket.Add(item);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		Ordering ordering = new Ordering(bucket);
		bucket.__n5feceb66ffc86f38d952786c(ordering.ajkj());
		LineMerger.ConsolidateLines(bucket);
		IEnumerator enumerator2 = bucket.GetEnumerator();
		try
		{
			while (enumerator2.MoveNext())
			{
				ListCursor cursor = (ListCursor)enumerator2.Current;
				target.Add(cursor.Current);
			}
		}
		finally
		{
			IDisposable disposable2 = enumerator2 as IDisposable;
			if (disposable2 != null)
			{
				disposable2.Dispose();
			}
		}
	}

	/// <summary>
	/// Moves second into first's vertical band so that only the X extents matter. Example: X 0..100
	/// against X 80..150 gives 20, and disjoint ranges give 0.
	/// </summary>
	private static float HorizontalOverlap(RectangleF first, RectangleF second)
	{
		return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
	}

	private void AddElement(ListCursor cursor, ColumnList result, CellInfo parentCell)
	{
		object current = cursor.Current;
		if (this.lastColumn != null && current is ElementGroup3)
		{
			float overlap = HorizontalOverlap(this.lastColumn.Bounds(), cursor.Current.Bounds());
			// The >1 threshold keeps touching or barely overlapping blocks apart. A merge moves
			// the element's children, not the element itself, and returns without creating a
			// column or updating lastColumn.
			if (overlap > 1f)
			{
				IEnumerator enumerator = cursor.Current.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						ListCursor item = (ListCursor)enumerator.Current;
						this.lastColumn.Add(item.Current);
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				return;
			}
		}
		RectangleF rectangleF = this.StretchToBounds(cursor.Current.Bounds());
		CellInfo cell = CreateCell(rectangleF, this.WrapEnabled());
		cell.tjd(false);
		ColumnList column = new ColumnList(cell);
		parentCell.tjd(cell);
		if (current is ElementGroup3)
		{
			this.AddSortedRows((ElementGroup3)current, column);
		}
		else if (current is LayoutBuilder)
		{
			// The nested builder always wraps, whatever the source builder's flag. ElementGroup3
			// children are sorted into it as rows, and other children are added unchanged.
			LayoutBuilder nested = new LayoutBuilder(true);
			nested.SetParent(cursor.Current.GetParent());
			IEnumerator enumerator2 = cursor.Current.GetEnumerator();
			try
			{
				while (enumerator2.MoveNext())
				{
					ListCursor item = (ListCursor)enumerator2.Current;
					object child = item.Current;
					ElementGroup3 group = child as ElementGroup3;
					if (group != null)
					{
						this.AddSortedRows(group, nested);
					}
					else
					{
						nested.Add(item.Current);
					}
					column.Add(nested);
				}
			}
			finally
			{
				IDisposable disposable2 = enumerator2 as IDisposable;
				if (disposable2 != null)
				{
					disposable2.Dispose();
				}
			}
		}
		else
		{
			column.Add(cursor.Current);
		}
		result.Add(column);
		this.lastColumn = column;
	}

	/// <summary>
	/// ContentRun.hjc must return at least four edges, which are passed to CellInfo in the order 3,
	/// 0, 1, 2.
	/// </summary>
	private static CellInfo CreateCell(RectangleF bounds, bool wrapEnabled)
	{
		LineSegment3[] edges = new ContentRun(bounds).hjc();
		return new CellInfo(edges[3], edges[0], edges[1], edges[2], wrapEnabled);
	}

	internal bool WrapEnabled()
	{
		return this.isWrapEnabled;
	}

	internal override void ApplyStyle(Block block)
	{
		base.Render(block);
		// Draws over the base rendering by filling the builder's bounds in red.
		ColorPalette2.FillRectangle(block, this.Bounds(), ColorPalette2.RedColor);
	}

	/// <summary>
	/// True only when wrapping and some child's ajiy value is below 1.3. It is false when wrapping
	/// is off or there are no children.
	/// </summary>
	internal bool HasOversizedLine()
	{
		bool result = false;
		if (this.WrapEnabled())
		{
			IEnumerator enumerator = GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					ListCursor cursor = (ListCursor)enumerator.Current;
					if (FloatComparer.ajiy(cursor.Current) < 1.3f)
					{
						result = true;
						break;
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		return result;
	}

	/// <summary>
	/// False when wrapping is off. Otherwise true unless some child's ajiy value exceeds 1.3, so no
	/// children gives true. A value of exactly 1.3 passes both this check and HasOversizedLine as
	/// "not oversized".
	/// </summary>
	internal bool IsWide()
	{
		if (!this.WrapEnabled())
		{
			return false;
		}
		bool result = true;
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ListCursor cursor = (ListCursor)enumerator.Current;
				if (FloatComparer.ajiy(cursor.Current) > 1.3f)
				{
					result = false;
					break;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// A plain holder that nothing in this class reads or writes.
	/// </summary>
	internal ElementBucket Collector
	{
		get
		{
			return this.collector;
		}
		set
		{
			this.collector = value;
		}
	}
}
