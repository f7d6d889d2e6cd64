internal partial class TableLayoutEngine : TableLayoutBase
{
	/// <summary>
	/// Moves or narrows the table's bounds around each recorded floating region whose horizontal
	/// span lies within 16 units of the anchor and which overlaps the table vertically. Each change
	/// is followed by ApplyCellSpacing and SetLayoutBounds, and later regions are tested against
	/// the bounds as already changed.
	/// </summary>
	private void ComputeFreeRegion(System.Drawing.SizeF size, ref System.Drawing.RectangleF bounds)
	{
		// Text boxes that may overlap, sit behind or in front of text, or carry ShapeInfo keep
		// their bounds.
		if (table.IsTextBox)
		{
			if (table.TextBoxFormat.AllowOverlap
				|| table.TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind
				|| table.TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText
				|| (table.TextBox as WelriTec.Fields.TextBox).ShapeInfo != null)
			{
				return;
			}
		}
		// With no floating regions, wrapping disabled, or a frame table, the bounds stay as given.
		if (DocumentLayouter2.FloatingBounds.Count <= 0)
		{
			return;
		}
		if ((LayoutServices as LayoutContext).IsWrappingDisabled())
		{
			return;
		}
		if (table.IsFrame)
		{
			return;
		}
		System.Drawing.RectangleF anchor = (LayoutServices as LayoutContext).GetAnchorBounds();
		for (int i = 0; i < DocumentLayouter2.FloatingBounds.Count; i++)
		{
			System.Drawing.RectangleF region = DocumentLayouter2.FloatingBounds[i];
			// A region is skipped when the anchor lies more than 16 units to either side of it;
			// for example, anchor.X 200 against a region ending at 180 is skipped because 200 >
			// 196.
			if (anchor.X > region.Right + 16f || anchor.Right < region.X - 16f)
			{
				continue;
			}
			float bottom = bounds.Y + size.Height;
			// The table counts as overlapping only when its top or its computed bottom falls
			// within [region.Y, region.Bottom).
			bool overlaps = (bounds.Y >= region.Y && bounds.Y < region.Bottom) || (bottom >= region.Y && bottom < region.Bottom);
			if (!overlaps)
			{
				continue;
			}
			WelriTec.Documents.TextWrappingStyle wrapStyle = DocumentLayouter2.FloatingWrapStyles[i];
			if (wrapStyle == WelriTec.Documents.TextWrappingStyle.TopAndBottom)
			{
				// Moving below the region shrinks the height by the distance moved; for example, Y
				// 100, Bottom 160 and Height 500 become Y 160 and Height 440.
				bounds.Height = bounds.Height - (region.Bottom - bounds.Y);
				bounds.Y = region.Bottom;
				ApplyCellSpacing(ref bounds);
				SetLayoutBounds(bounds);
				continue;
			}
			// These styles do not displace the table, so the region is ignored.
			if (wrapStyle == WelriTec.Documents.TextWrappingStyle.Inline
				|| wrapStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText
				|| wrapStyle == WelriTec.Documents.TextWrappingStyle.Behind)
			{
				continue;
			}
			if (bounds.X >= region.X && bounds.X < region.Right)
			{
				// When the table starts inside the region and bounds.Width minus region.Right is
				// less than LayoutWidth, the table drops below the region.
				if (bounds.Width - region.Right < table.LayoutWidth)
				{
					bounds.Height = bounds.Height - (region.Bottom - bounds.Y);
					bounds.Y = region.Bottom;
				}
				else
				{
					// This is the width left past the region's right edge. Under 16 units, with
					// the container too narrow, the table drops below the region; otherwise it is
					// placed at region.Right, or centred in the gap. For example, a container
					// right of 600, region right of 200 and width of 300 give an offset of 50 and
					// an X of 250.
					float remaining = bounds.Width - (region.Right - bounds.X);
					if (remaining < 16f && containerBounds.Right - region.Right < bounds.Width)
					{
						bounds.Height = bounds.Height - (region.Bottom - bounds.Y);
						bounds.Y = region.Bottom;
					}
					else if (table.TableFormat.HorizontalAlignment != WelriTec.Documents.RowAlignment.Center)
					{
						bounds.X = region.Right;
					}
					else
					{
						float offset = (containerBounds.Right - region.Right - bounds.Width) / 2f;
						bounds.X = region.Right + offset;
					}
				}
				ApplyCellSpacing(ref bounds);
				SetLayoutBounds(bounds);
				continue;
			}
			// The inside case was taken above, so here the second test means the table starts left
			// of region.X, and the first means its right edge passes region.Left; the table then
			// drops below the region.
			if (bounds.Right - region.Left > 0f
				&& bounds.Right - region.Right < bounds.Width
				&& (bounds.Y >= region.Y || bounds.Y + size.Height >= region.Y))
			{
				bounds.Height = bounds.Height - (region.Bottom - bounds.Y);
				bounds.Y = region.Bottom;
				ApplyCellSpacing(ref bounds);
				SetLayoutBounds(bounds);
				continue;
			}
			if (region.X > bounds.X && bounds.Right > region.X)
			{
				bounds.Width = region.X - bounds.X;
				if (bounds.Width < 16f)
				{
					bounds.Width = PageGeometry.ResolvedBounds().Right - region.Right;
					if (bounds.Width < 16f)
					{
						bounds.Height = bounds.Height - (region.Bottom - bounds.Y);
						bounds.Y = region.Bottom;
						ApplyCellSpacing(ref bounds);
						SetLayoutBounds(bounds);
					}
					else
					{
						bounds.X = region.Right;
						ApplyCellSpacing(ref bounds);
						SetLayoutBounds(bounds);
					}
				}
				else
				{
					ApplyCellSpacing(ref bounds);
					SetLayoutBounds(bounds);
				}
				continue;
			}
			// A table lying wholly right of the region is widened to reach the page's right edge.
			if (bounds.X > region.X && bounds.X > region.Right)
			{
				bounds.Width = PageGeometry.ResolvedBounds().Right - bounds.X;
				ApplyCellSpacing(ref bounds);
				SetLayoutBounds(bounds);
				continue;
			}
			if (bounds.X > region.X && bounds.X < region.Right)
			{
				bounds.Width = bounds.Width - (region.Right - bounds.X);
				bounds.X = region.Right;
				ApplyCellSpacing(ref bounds);
				SetLayoutBounds(bounds);
			}
		}
	}

	/// <summary>
	/// Pulls the left edge out by twice a positive CellSpacingEx while keeping the right edge
	/// fixed; for example, X 100, width 400 and spacing 3 give X 94 and width 406. Zero or negative
	/// spacing leaves the bounds unchanged.
	/// </summary>
	private void ApplyCellSpacing(ref System.Drawing.RectangleF bounds)
	{
		float spacing;
		if (table.TableFormat.CellSpacingEx > 0f)
		{
			spacing = table.TableFormat.CellSpacingEx * 2f;
		}
		else
		{
			spacing = 0f;
		}
		bounds = new System.Drawing.RectangleF(bounds.X - spacing, bounds.Y, bounds.Width + spacing, bounds.Height);
	}

	/// <summary>
	/// Turns the cumulative column offsets into per-column widths; for example, offsets 100, 250
	/// and 400 give widths 100, 150 and 150. Columns beyond the offset list get 0, and columnExtras
	/// stays all zero.
	/// </summary>
	private void ComputeCellWidthDeltas()
	{
		int columnCount = GetHost().ColumnCount();
		columnWidths = new double[columnCount];
		columnExtras = new double[columnCount];
		System.Collections.ArrayList offsets = BuildColumnOffsets(table);
		for (int i = columnWidths.Length - 1; i >= 1; i--)
		{
			if (i >= offsets.Count)
			{
				columnWidths[i] = 0d;
			}
			else
			{
				columnWidths[i] = System.Convert.ToDouble(offsets[i]) - System.Convert.ToDouble(offsets[i - 1]);
			}
		}
		columnWidths[0] = System.Convert.ToDouble(offsets[0]);
	}

	/// <summary>
	/// Resetting cellIndex to -1 makes the next row's cells start from its first cell. The row is
	/// read with GetSelectedIndex after ProcessHeaderRows runs, and its box starts at the page
	/// location with zero size.
	/// </summary>
	private bool TryAdvanceCell()
	{
		if (GetSelectedIndex() + 1 < GetHost().RowCount())
		{
			cellIndex = -1;
			ProcessHeaderRows();
			currentRow = new LayoutBox3(GetHost().GetRow(GetSelectedIndex()));
			currentRow.Bounds(new System.Drawing.RectangleF(PageGeometry.ResolvedBounds().Location, default(System.Drawing.SizeF)));
			currentRow.Container().Refresh();
			return true;
		}
		return false;
	}

	private void LayoutRowCells()
	{
		cellContainers = new LayoutContainer[table.Rows[GetSelectedIndex()].Cells.Count];
		// Grid widths are stored in twips, and dividing by 20 gives points; for example, 360 twips
		// becomes 18.
		if (table.Rows[GetSelectedIndex()].RowFormat.GridBeforeWidth.GetTwips() > 0f
			|| table.Rows[GetSelectedIndex()].RowFormat.GridAfterWidth.GetTwips() > 0f)
		{
			hadGridOffsets = true;
			System.Drawing.RectangleF rowBounds = new System.Drawing.RectangleF(availableBounds.X, PageGeometry.ResolvedBounds().Y, availableBounds.Width, PageGeometry.ResolvedBounds().Height);
			float before = 0f;
			float after = 0f;
			if (table.Rows[GetSelectedIndex()].RowFormat.GridBeforeWidth.GetTwips() > 0f)
			{
				before = table.Rows[GetSelectedIndex()].RowFormat.GridBeforeWidth.GetTwips() / 20f;
				rowBounds.X = rowBounds.X + before;
				rowBounds.Width = rowBounds.Width - before;
			}
			if (table.Rows[GetSelectedIndex()].RowFormat.GridAfterWidth.GetTwips() > 0f)
			{
				after = table.Rows[GetSelectedIndex()].RowFormat.GridAfterWidth.GetTwips() / 20f;
				rowBounds.Width = rowBounds.Width - after;
			}
			// Centre alignment shifts the row by (after - before) / 2 and right alignment by the
			// full difference; for example, with before 18 and Center, the row starts at
			// availableBounds.X + 9.
			float offset = 0f;
			switch (table.TableFormat.HorizontalAlignment)
			{
			case WelriTec.Documents.RowAlignment.Center:
				if (before > 0f)
				{
					offset -= before / 2f;
				}
				if (after > 0f)
				{
					offset += after / 2f;
				}
				rowBounds = new System.Drawing.RectangleF(rowBounds.X + offset, rowBounds.Y, rowBounds.Width, rowBounds.Height);
				break;
			case WelriTec.Documents.RowAlignment.Right:
				if (before > 0f)
				{
					offset -= before;
				}
				if (after > 0f)
				{
					offset += after;
				}
				rowBounds = new System.Drawing.RectangleF(rowBounds.X + offset, rowBounds.Y, rowBounds.Width, rowBounds.Height);
				break;
			}
			ApplyCellSpacing(ref rowBounds);
			LayoutArea(rowBounds, PageGeometry.ContentBounds());
		}
		else if (hadGridOffsets)
		{
			hadGridOffsets = false;
			System.Drawing.RectangleF rowBounds = new System.Drawing.RectangleF(availableBounds.X, PageGeometry.ResolvedBounds().Y, availableBounds.Width, PageGeometry.ResolvedBounds().Height);
			ApplyCellSpacing(ref rowBounds);
			LayoutArea(rowBounds, PageGeometry.ContentBounds());
		}
		do
		{
			TableLayoutBase cellLayouter = CreateCellLayouter();
			if (cellLayouter == null)
			{
				return;
			}
			CellFormat3 cellFormat = cellLayouter.Content().GetFirst() as CellFormat3;
			bool merged = false;
			if (cellFormat != null)
			{
				merged = cellFormat.IsMerged();
			}
			// Each cell's layout area is moved right and narrowed by the cell's left margin.
			LayoutBox2 cellBounds = GetCellBounds(merged, GetSelectedIndex(), cellIndex);
			CellLayoutInfo cellInfo = cellLayouter.LayoutInfo() as CellLayoutInfo;
			float left = (float)(cellBounds.ResolvedBounds().Left + cellLayouter.LayoutInfo().Margins().Left());
			float top = cellBounds.ResolvedBounds().Top;
			float width = (float)(cellBounds.ResolvedBounds().Width - cellLayouter.LayoutInfo().Margins().Left());
			cellInfo.Update(new System.Drawing.RectangleF(left, top, width, cellBounds.ResolvedBounds().Height));
			// If the cell's base height exceeds the height left on the page (tolerance 0.005),
			// that height is not the full content height, and the table is not a frame, the cell
			// is marked not fitted instead of being arranged.
			if (FloatComparer.Compare(cellBounds.BaseHeight(), (double)PageGeometry.ResolvedBounds().Height, 0.005) > 0
				&& FloatComparer.Compare((double)PageGeometry.ResolvedBounds().Height, (double)PageGeometry.ContentBounds().Height, 0.005) != 0
				&& !table.IsFrame)
			{
				(cellLayouter.Content().GetFirst() as CellLayoutInfo).Update(false);
				state = Spire.Layouting.LayoutState.NotFitted;
			}
			else
			{
				ArrangeCells(cellLayouter, cellBounds.ContentBounds());
				CompleteCell(cellLayouter);
			}
		}
		while ((int)GetLayoutMode() == 0);
	}
}
