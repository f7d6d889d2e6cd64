internal partial class TableLayoutEngine : LayoutBase2
{
	private void ApplyTextWrapping(System.Drawing.SizeF itemSize, ref System.Drawing.RectangleF bounds, System.Drawing.RectangleF floatingBounds, System.Drawing.RectangleF obstacleBounds, WelriTec.Documents.TextWrappingStyle wrappingStyle)
	{
		// A floating item that starts more than 16pt to the right of the obstacle, or ends more
		// than 16pt to its left, is far enough away that the bounds stay as they are.
		if (floatingBounds.X > obstacleBounds.Right + 16f)
		{
			return;
		}
		if (floatingBounds.Right < obstacleBounds.X - 16f)
		{
			return;
		}
		// With no items in ColumnBalancer there is nothing to wrap, so the bounds are left
		// unchanged.
		if (ColumnBalancer.Items.Count <= 0)
		{
			return;
		}
		// Counts as overlapping only when the row's top edge or its bottom edge (Y plus the item
		// height) lies in the obstacle's vertical span [Y, Bottom).
		bool overlaps = (bounds.Y >= obstacleBounds.Y && bounds.Y < obstacleBounds.Bottom)
			|| (bounds.Y + itemSize.Height >= obstacleBounds.Y && bounds.Y + itemSize.Height < obstacleBounds.Bottom);
		// Only styles other than these four let the row sit beside the obstacle; TopAndBottom is
		// handled separately below.
		if (overlaps
			&& wrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline
			&& wrappingStyle != WelriTec.Documents.TextWrappingStyle.TopAndBottom
			&& wrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
			&& wrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind)
		{
			// The row starts inside the obstacle's horizontal span.
			if (bounds.X >= obstacleBounds.X && bounds.X < obstacleBounds.Right)
			{
				if (bounds.Width - obstacleBounds.Right < m_table.LayoutWidth)
				{
					// Moves the row below the obstacle and shortens it by the height the obstacle
					// covers; e.g. Y 100, Bottom 150, Height 500 gives Y 150, Height 450.
					bounds.Height = bounds.Height - (obstacleBounds.Bottom - bounds.Y);
					bounds.Y = obstacleBounds.Bottom;
					ExpandForCellSpacing(ref bounds);
					CommitBounds(bounds);
					return;
				}
				float remainingWidth = bounds.Width - (obstacleBounds.Right - bounds.X);
				// Under 16pt of row width is left past the obstacle, and the client area right of
				// the obstacle is narrower than the row, so the row drops below the obstacle
				// instead.
				if (remainingWidth < 16f && m_clientBounds.Right - obstacleBounds.Right < bounds.Width)
				{
					bounds.Height = bounds.Height - (obstacleBounds.Bottom - bounds.Y);
					bounds.Y = obstacleBounds.Bottom;
					ExpandForCellSpacing(ref bounds);
					CommitBounds(bounds);
					return;
				}
				if (m_table.TableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Center)
				{
					// Centres the row in the space between the obstacle and the client's right
					// edge; e.g. client right 600, obstacle right 200, width 300 gives offset 50
					// and X 250.
					float offset = (m_clientBounds.Right - obstacleBounds.Right - bounds.Width) / 2f;
					bounds.X = obstacleBounds.Right + offset;
				}
				else
				{
					bounds.X = obstacleBounds.Right;
				}
				ExpandForCellSpacing(ref bounds);
				CommitBounds(bounds);
				return;
			}
			// The row's right part reaches into the obstacle, so the row moves below it, but only
			// if positive height (beyond a 0.005 tolerance) would remain.
			if (bounds.Right - obstacleBounds.Left > 0f
				&& bounds.Right - obstacleBounds.Right < bounds.Width
				&& (bounds.Y >= obstacleBounds.Y || bounds.Y + itemSize.Height >= obstacleBounds.Y))
			{
				float bottom = obstacleBounds.Bottom;
				float remainingHeight = bounds.Height - (bottom - bounds.Y);
				if (FloatComparer.Compare(remainingHeight, 0d, 0.005) > 0)
				{
					bounds.Y = bottom;
					bounds.Height = remainingHeight;
				}
				ExpandForCellSpacing(ref bounds);
				CommitBounds(bounds);
				return;
			}
			// The obstacle begins inside the row, so the row first narrows to the gap on the
			// obstacle's left.
			if (obstacleBounds.X > bounds.X && bounds.Right > obstacleBounds.X)
			{
				bounds.Width = obstacleBounds.X - bounds.X;
				// A gap under 16pt left of the obstacle is too narrow; the row tries the space
				// right of it and moves there when that is at least 16pt wide.
				if (bounds.Width < 16f)
				{
					// Measures the width from the obstacle's right edge to the right edge of the
					// current layout bounds.
					bounds.Width = LayoutHelper.GetBounds().Right - obstacleBounds.Right;
					if (!(bounds.Width < 16f))
					{
						bounds.X = obstacleBounds.Right;
					}
					else
					{
						// Neither side has 16pt, so the row goes below the obstacle, shortened by
						// the covered height.
						bounds.Height = bounds.Height - (obstacleBounds.Bottom - bounds.Y);
						bounds.Y = obstacleBounds.Bottom;
					}
				}
				ExpandForCellSpacing(ref bounds);
				CommitBounds(bounds);
				return;
			}
			// The row lies wholly right of the obstacle and is widened to reach the right edge of
			// the layout bounds.
			if (bounds.X > obstacleBounds.X && bounds.X > obstacleBounds.Right)
			{
				bounds.Width = LayoutHelper.GetBounds().Right - bounds.X;
				ExpandForCellSpacing(ref bounds);
				CommitBounds(bounds);
			}
			return;
		}
		// TopAndBottom never places the row beside the obstacle; an overlapping row is always
		// pushed below it.
		if (overlaps && wrappingStyle == WelriTec.Documents.TextWrappingStyle.TopAndBottom)
		{
			bounds.Height = bounds.Height - (obstacleBounds.Bottom - bounds.Y);
			bounds.Y = obstacleBounds.Bottom;
			ExpandForCellSpacing(ref bounds);
			CommitBounds(bounds);
		}
	}

	/// <summary>
	/// Shifts the left edge out by twice the cell spacing and widens by the same amount, so the
	/// right edge stays put; e.g. spacing 2 gives X-4 and Width+4. Zero or negative spacing changes
	/// nothing.
	/// </summary>
	private void ExpandForCellSpacing(ref System.Drawing.RectangleF bounds)
	{
		float spacing = m_table.TableFormat.CellSpacingEx > 0f ? m_table.TableFormat.CellSpacingEx * 2f : 0f;
		bounds = new System.Drawing.RectangleF(bounds.X - spacing, bounds.Y, bounds.Width + spacing, bounds.Height);
	}

	/// <summary>
	/// Turns the cumulative column offsets into per-column widths; e.g. offsets [50,120,200] give
	/// deltas [50,70,80]. Grid columns beyond the offset count get 0.
	/// </summary>
	private void BuildGridDeltas()
	{
		int columnCount = GetRowSource().GetGridColumnCount();
		m_gridDeltas = new double[columnCount];
		m_gridWidths = new double[columnCount];
		System.Collections.ArrayList offsets = GetColumnOffsets(m_table);
		for (int i = m_gridDeltas.Length - 1; i >= 1; i--)
		{
			if (i >= offsets.Count)
			{
				m_gridDeltas[i] = 0d;
			}
			else
			{
				m_gridDeltas[i] = System.Convert.ToDouble(offsets[i]) - System.Convert.ToDouble(offsets[i - 1]);
			}
		}
		// The first column's width is its offset measured from zero.
		m_gridDeltas[0] = System.Convert.ToDouble(offsets[0]);
	}

	private bool TryAdvanceRow()
	{
		// Returns false when no row follows the current one, leaving the row state untouched.
		if (GetRowIndex() + 1 >= GetRowSource().GetRowCount())
		{
			return false;
		}
		// Resets the cell cursor to -1, before the first cell.
		m_cellIndex = -1;
		UpdateHeaderRows();
		m_rowItem = new LayoutItem(GetRowSource().GetRow(GetRowIndex()));
		// The new row item starts at the layout bounds' location with zero size.
		m_rowItem.Initialize(new System.Drawing.RectangleF(LayoutHelper.GetBounds().Location, default(System.Drawing.SizeF)));
		m_rowItem.GetContent().Reset();
		return true;
	}

	private void LayoutRowCells()
	{
		m_cellNodes = new LayoutNode[m_table.Rows[GetRowIndex()].Cells.Count];
		// Rows with grid-before or grid-after widths are laid out in a narrowed band of the table
		// bounds.
		if (m_table.Rows[GetRowIndex()].RowFormat.GridBeforeWidth.GetTwips() > 0f
			|| m_table.Rows[GetRowIndex()].RowFormat.GridAfterWidth.GetTwips() > 0f)
		{
			m_gridOffsetApplied = true;
			System.Drawing.RectangleF rowBounds = new System.Drawing.RectangleF(m_tableBounds.X, LayoutHelper.GetBounds().Y, m_tableBounds.Width, LayoutHelper.GetBounds().Height);
			float beforeWidth = 0f;
			float afterWidth = 0f;
			if (m_table.Rows[GetRowIndex()].RowFormat.GridBeforeWidth.GetTwips() > 0f)
			{
				// Twips are divided by 20 to get points; e.g. 720 twips gives 36pt.
				beforeWidth = m_table.Rows[GetRowIndex()].RowFormat.GridBeforeWidth.GetTwips() / 20f;
				rowBounds.X = rowBounds.X + beforeWidth;
				rowBounds.Width = rowBounds.Width - beforeWidth;
			}
			if (m_table.Rows[GetRowIndex()].RowFormat.GridAfterWidth.GetTwips() > 0f)
			{
				afterWidth = m_table.Rows[GetRowIndex()].RowFormat.GridAfterWidth.GetTwips() / 20f;
				rowBounds.Width = rowBounds.Width - afterWidth;
			}
			float offset = 0f;
			switch (m_table.TableFormat.HorizontalAlignment)
			{
			// Centre shifts by half of each width and Right by the whole width, so e.g. Centre
			// with 36pt before gives X = table X + 18.
			case WelriTec.Documents.RowAlignment.Center:
				if (beforeWidth > 0f)
				{
					offset -= beforeWidth / 2f;
				}
				if (afterWidth > 0f)
				{
					offset += afterWidth / 2f;
				}
				rowBounds = new System.Drawing.RectangleF(rowBounds.X + offset, rowBounds.Y, rowBounds.Width, rowBounds.Height);
				break;
			case WelriTec.Documents.RowAlignment.Right:
				if (beforeWidth > 0f)
				{
					offset -= beforeWidth;
				}
				if (afterWidth > 0f)
				{
					offset += afterWidth;
				}
				rowBounds = new System.Drawing.RectangleF(rowBounds.X + offset, rowBounds.Y, rowBounds.Width, rowBounds.Height);
				break;
			}
			ExpandForCellSpacing(ref rowBounds);
			this.SetBounds(rowBounds, LayoutHelper.GetClientBounds());
		}
		else if (m_gridOffsetApplied)
		{
			m_gridOffsetApplied = false;
			System.Drawing.RectangleF rowBounds = new System.Drawing.RectangleF(m_tableBounds.X, LayoutHelper.GetBounds().Y, m_tableBounds.Width, LayoutHelper.GetBounds().Height);
			ExpandForCellSpacing(ref rowBounds);
			this.SetBounds(rowBounds, LayoutHelper.GetClientBounds());
		}
		do
		{
			LayoutBase2 item = FindNextItem();
			CellBounds cellBounds = null;
			if (item == null)
			{
				// No further cell item means the row is complete.
				return;
			}
			CellContext context = item.GetParentNode().Clone() as CellContext;
			CellLayout cellLayout = item.GetCellLayout() as CellLayout;
			// A null context counts as not merged.
			bool isMerged = context != null ? context.IsMerged() : false;
			cellBounds = GetCellBounds(isMerged, GetRowIndex(), m_cellIndex);
			cellLayout.SetFitWidth((float)cellBounds.GetWidth());
			// Left padding both moves the left edge and reduces the width.
			float left = (float)(cellBounds.GetBounds().Left + item.GetCellLayout().GetPaddings().GetLeft());
			float top = cellBounds.GetBounds().Top;
			float width = (float)(cellBounds.GetBounds().Width - item.GetCellLayout().GetPaddings().GetLeft());
			cellLayout.SetLayoutBounds(new System.Drawing.RectangleF(left, top, width, cellBounds.GetBounds().Height));
			// A cell taller than the remaining height splits the row, unless the available height
			// equals the full client height or the table is a frame.
			if (FloatComparer.Compare(cellBounds.GetHeight(), LayoutHelper.GetBounds().Height, 0.005) > 0
				&& FloatComparer.Compare(LayoutHelper.GetBounds().Height, LayoutHelper.GetClientBounds().Height, 0.005) != 0
				&& !m_table.IsFrame)
			{
				cellLayout.SetFitWidth(false);
				Status = LayoutStatus.Split;
			}
			else
			{
				// The cell fits, so its content is laid out in the cell's client bounds and the
				// item is routed; the loop goes on while status stays Fitted.
				LayoutRowCells(item, cellBounds.GetClientBounds());
				RouteItem(item);
			}
		}
		while (GetLayoutStatus() == LayoutStatus.Fitted);
	}
}
