/*
 * Sets a table's horizontal layout: it works out the table's LayoutWidth and shifts the table's
 * bounds for indent, page-relative absolute position or alignment. ResolveTableLayoutWidth
 * measures each table at most once, guarded by IsHasCaculatedCellWidth, and sends Fixed tables to
 * UpdateTableLayoutWidth and AutoFit tables to MeasureTableWidth2. Both of those call
 * ComputeTableWidth, which writes LayoutWidth, then lay out cells on a TableGrid2 that is disposed
 * in a finally block. PositionTableRectangle reads CurrentTable.LayoutWidth and sets it as the
 * width of the bounds.
 */
using System;

using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;


using WelriTec;

using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.Versioning;


using Image = System.Drawing.Image;
using Brush = System.Drawing.Brush;
using Size = System.Drawing.Size;
using Point = System.Drawing.Point;
using Char = System.Char;
using Math = System.Math;
using WelriTec.Documents;
using WelriTec.Formatting;



internal partial class FloatingTableLayout :LayoutBase
{
	
	/// <summary>
	/// Moves bounds.X and then sets bounds.Width to the table width; text-box tables skip every
	/// horizontal shift and only get the width.
	/// </summary>
	private void PositionTableRectangle(ref RectangleF bounds)
	{
		RowFormat 
			rowFormat=CurrentTable.TableFormat;
		MarginsF 
			measureContainer=GetCurrentSectionMargins();
		float 
			sixthMarginWidth=CurrentTable.LayoutWidth;
		Paddings 
			paddings;

		if (!CurrentTable.IsTextBox)
		{
			// An IndentFromLeft equal to Single.MinValue skips the indent step, and only
			// left-aligned rows get it.
			if (CurrentTable.IndentFromLeft != Single.MinValue
				&& rowFormat.HorizontalAlignment == RowAlignment.Left)
			{
				if (GetLayoutOptions().UseAbsolutePosition)
				{
					// With absolute positioning, a nested table at left offset 0 whose bounds are
					// wider than the table gets the full indent; any other case subtracts
					// GetRowCellInstance() from the indent.
					if (CurrentTable.TableFormat.Positioning.HorizPositionAbs == HorizontalPosition.Left
						&& CurrentTable.TableFormat.Positioning.HorizPosition == 0.0f
						&& (CurrentTable.OwnerTextBody) is TableCell
						&& bounds.Width > sixthMarginWidth)
					{
						bounds.X += CurrentTable.IndentFromLeft;
					}
					else
					{
						bounds.X += CurrentTable.IndentFromLeft - GetRowCellInstance() ;
					}
				}
				else if((CurrentTable.OwnerTextBody) is TableCell
					&& !(CurrentTable.OwnerTextBody as TableCell).OwnerRow.OwnerTable.IsTextBox)
				{
					// A table nested in a cell whose own table is not a text box gets the full
					// indent.
					bounds.X += CurrentTable.IndentFromLeft;
				}
				else
				{
					bounds.X += CurrentTable.IndentFromLeft - GetRowCellInstance() ;
				}
			}

			// Covers a right-anchored table at offset 0 relative to the page and not in a cell;
			// measureContainer must be non-null because its Left and Right are read.
			if (GetLayoutOptions().UseAbsolutePosition
				&& CurrentTable.TableFormat.Positioning.HorizPosition == 0.0f
				&& CurrentTable.TableFormat.Positioning.HorizPositionAbs == HorizontalPosition.Right
				&& CurrentTable.TableFormat.Positioning.HorizRelationTo == HorizontalRelation.Page
				&& !((CurrentTable.OwnerTextBody) is TableCell)
				&& measureContainer != null)
			{
				RectangleF clientBounds = (Context as LayoutContext).GetClientBounds();

				// Example: client width 400, margins 72 and 72, table 100, right padding 5. Since
				// 105 is not below 72, X = 400+72+72-100-5 = 439, so the table plus padding ends
				// at 544, the outer edge of the right margin.
				if (sixthMarginWidth + rowFormat.Paddings.Right < measureContainer.Right)
				{
					bounds.X = clientBounds.Width + measureContainer.Left;
				}
				else
				{
					bounds.X = clientBounds.Width + measureContainer.Left + measureContainer.Right - sixthMarginWidth - rowFormat.Paddings.Right;
				}
			}
			else if (GetLayoutOptions().UseAbsolutePosition
				&& CurrentTable.TableFormat.Positioning.HorizPositionAbs == HorizontalPosition.Left
				&& CurrentTable.TableFormat.Positioning.HorizPosition == 0.0f
				&& CurrentTable.TableFormat.Positioning.HorizRelationTo == HorizontalRelation.Page
				&& !((CurrentTable.OwnerTextBody) is TableCell)
				&& measureContainer != null)
			{
				// Example: left margin 72, table 50, left padding 5, indent 10. Since 65 < 72, X =
				// 72-50-5-10 = 7, which places the table inside the left margin. Otherwise X is
				// just the indent.
				if (sixthMarginWidth + rowFormat.Paddings.Left + CurrentTable.IndentFromLeft < measureContainer.Left)
				{
					bounds.X = measureContainer.Left - sixthMarginWidth - rowFormat.Paddings.Left - CurrentTable.IndentFromLeft;
				}
				else
				{
					bounds.X = CurrentTable.IndentFromLeft;
				}
			}
			else if (rowFormat.HorizontalAlignment == RowAlignment.Right) 
			{
				// Both right edges are rounded to two decimals so tiny float differences cause no
				// shift. Example: X 0, bounds width 500, table 300, right padding 5 gives edges
				// 500 and 295, so X moves by 205.
				float width = (float) Math.Round((double) bounds.Right, 2);
				RectangleF parentCellBounds = new RectangleF( bounds.Location, bounds.Size );
				parentCellBounds.Width = sixthMarginWidth - rowFormat.Paddings.Right;
				float parentCellsWidth = (float) Math.Round((double) parentCellBounds.Right, 2);
				
				if(width != parentCellsWidth)
				{
					bounds.X += width - parentCellsWidth;
				}
			}
			else if (rowFormat.HorizontalAlignment == RowAlignment.Center && sixthMarginWidth > 0)
			{
				// Paddings come from the owning cell, else from that cell's table, else stay
				// empty; a table not in a cell keeps empty paddings.
				paddings = new Paddings();

				if((CurrentTable.Owner) is TableCell)
				{
					if (!(CurrentTable.Owner as TableCell).CellFormat.Paddings.IsEmpty )
					{
						paddings =(CurrentTable.Owner as TableCell).CellFormat.Paddings;
					}
					else if (!(CurrentTable.Owner as TableCell).OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
					{
						paddings = (CurrentTable.Owner as TableCell).OwnerRow.OwnerTable.TableFormat.Paddings;
					}
					else
					{
						paddings = new Paddings();
					}
				}

				// Unequal side paddings centre the table in the space left after paddings.
				// Example: bounds 400, table 200, PaddingWidth 40, Left 10 gives (400-200-40)/2+10
				// = 90; without this branch it is (400-200)/2 = 100.
				if ((CurrentTable.Owner) is TableCell && paddings.Right != paddings.Left)
				{
					bounds.X += ( bounds.Width - sixthMarginWidth - paddings.PaddingWidth ) / 2 + paddings.Left;
				}
				else
				{
					bounds.X += (bounds.Width - sixthMarginWidth) / 2;
				}
			}
		}

		bounds.Width = sixthMarginWidth;

		if (bounds.Width == 0.0f)
		{
			bounds.Width = CurrentTable.LayoutWidth;
		}
	}

	/// <summary>
	/// A null table gives 0. Once the flag is set, repeat calls return the stored LayoutWidth.
	/// Layout types other than Fixed and AutoFit still set the flag and keep LayoutWidth unchanged.
	/// </summary>
	private float ResolveTableLayoutWidth(Table table, float clientWidth)  {
		if (table == null) return 0.0f;
		if (table.IsHasCaculatedCellWidth) return table.LayoutWidth;
		switch (table.TableFormat.LayoutType)
		{
			case LayoutType.Fixed:
				UpdateTableLayoutWidth(table, clientWidth);
				break;
			case LayoutType.AutoFit:
				MeasureTableWidth2(table, clientWidth);
				break;
		}
		table.IsHasCaculatedCellWidth = true;
		return table.LayoutWidth;
	}

	/// <summary>
	/// Throws for a null table. The style is applied before any format value is read. Cells are
	/// laid out twice: first with the table width, then with clientWidth reduced by RowIndent for
	/// indented, left-aligned, non-wrapping tables. The result is LayoutWidth as those calls leave
	/// it.
	/// </summary>
	private float MeasureTableWidth2(Table table, float clientWidth) {
		if (table == null)
			throw new NullReferenceException();

		TableGrid2 grid = new TableGrid2();
		try
		{
			table.ApplyStyle();
			grid.SetLayoutType(table.TableFormat.LayoutType);
			float tableWidth = this.ComputeTableWidth(table, clientWidth);
			this.LayoutTableCells(table, grid, tableWidth);

			if (table.IndentFromLeft != 0f
				&& !table.TableFormat.WrapTextAround
				&& table.TableFormat.HorizontalAlignment == RowAlignment.Left)
			{
				clientWidth -= table.TableFormat.RowIndent;
			}

			this.LayoutTableCells(table, grid, tableWidth, clientWidth);
			float layoutWidth = table.LayoutWidth;
			return layoutWidth;
		}
		finally
		{
			if (grid != null)
			{
				((IDisposable) grid).Dispose();
			}
		}
	}

	/// <summary>
	/// Stores the computed width in LayoutWidth before the cell layout, then calls ApplyCellWidths,
	/// and returns LayoutWidth as read after both calls.
	/// </summary>
	private float UpdateTableLayoutWidth(Table table, float clientWidth) {
		if (table == null)
			throw new NullReferenceException();
		float tableWidth = ComputeTableWidth(table, clientWidth);
		table.LayoutWidth = tableWidth;
		TableGrid2 grid = new TableGrid2();
		try
		{
			grid.SetLayoutType(table.TableFormat.LayoutType);
			this.LayoutTableCells(table, grid, tableWidth);
			this.ApplyCellWidths(table, grid, tableWidth, clientWidth);
		}
		finally
		{
			if (grid != null)
				((IDisposable) grid).Dispose();
		}

		return table.LayoutWidth;
	}

	/// <summary>
	/// Picks a width from the preferred width type and layout type, clamps it, stores it in
	/// LayoutWidth and returns it. maxWidth is the client width plus the table's own paddings.
	/// </summary>
	private float ComputeTableWidth(Table table, float clientWidth) {
		if (table == null)
			throw new NullReferenceException();

		float tablePaddings = table.TableFormat.Paddings.PaddingWidth;
		float maxWidth = clientWidth + tablePaddings;
		float width = 0.0f;
		float cellPaddings = 0.0f;

		// A nested table takes its padding width from the owning table when the cell uses the same
		// paddings as the table, and from the cell otherwise.
		if (table.IsInCell)
		{
			TableCell ownerCell = table.Owner as TableCell;
			Table ownerTable = ownerCell.OwnerRow.OwnerTable;

			if (ownerCell.CellFormat.SamePaddingsAsTable)
			{
				cellPaddings = ownerTable.TableFormat.Paddings.PaddingWidth;
			}
			else
			{
				cellPaddings = ownerCell.CellFormat.Paddings.PaddingWidth;
			}
		}

		switch (table.PreferredTableWidth.GetWidthType())
		{
			case FtsWidth.None:
			case FtsWidth.Auto:
				switch (table.TableFormat.LayoutType)
				{
					case LayoutType.Fixed:
						// A Fixed table that already has a positive LayoutWidth keeps it.
						if (table.LayoutWidth > 0f)
						{
							width = table.LayoutWidth;
						}
						else
						{
							width = table.IsInCell ? clientWidth - cellPaddings : maxWidth;
						}
						break;
					case LayoutType.AutoFit:
						// Example: unmerged cell 300 wide, cell paddings 10, current LayoutWidth
						// 250 gives min(290, 250) = 250.
						if (table.IsInCell
							&& (table.Owner as TableCell).LayoutWidth > 0f
							&& (table.Owner as TableCell).CellFormat.HorizontalMerge == CellMerge.None
							&& table.PreferredTableWidth.GetWidthType() == FtsWidth.Auto)
						{
							width = Math.Min((table.Owner as TableCell).LayoutWidth - cellPaddings, table.LayoutWidth);
						}
						else if (table.LayoutWidth > 0f)
						{
							width = (table.IsInCell || table.IsTextBox) ? table.LayoutWidth : table.LayoutWidth + tablePaddings;
						}
						else
						{
							width = table.IsInCell ? clientWidth - cellPaddings : maxWidth;
						}

						// Example: maxWidth 500, indent 40, width 480. Since 520 > 500, width
						// becomes 460.
						if (table.TableFormat.LayoutType == LayoutType.AutoFit
							&& table.IndentFromLeft != 0f
							&& !table.TableFormat.WrapTextAround
							&& table.TableFormat.HorizontalAlignment == RowAlignment.Left
							&& width + table.IndentFromLeft > maxWidth)
						{
							width = maxWidth - table.IndentFromLeft;
						}
						break;
				}
				break;
			case FtsWidth.Percentage:
				// Example: 50 percent of client width 400 is 200. A nested table subtracts the
				// cell paddings from it; any other table adds its own paddings.
				float percentWidth = clientWidth * table.PreferredTableWidth.GetWidthValue() / 100f;
				width = table.IsInCell ? percentWidth - cellPaddings : percentWidth + tablePaddings;
				break;
			case FtsWidth.Point:
				// The value is divided by 20, so 2880 becomes 144. A nested table whose
				// LayoutWidth is already larger keeps that LayoutWidth.
				float pointWidth = table.PreferredTableWidth.GetWidthValue() / 20f;
				width = (table.IsInCell && table.LayoutWidth > pointWidth) ? table.LayoutWidth : pointWidth;
				break;
		}

		// The final clamp to maxWidth applies only to AutoFit tables that are not text boxes, lack
		// GrowAuotFit and have neither a point nor a percentage preferred width.
		if (!table.IsTextBox
			&& table.TableFormat.LayoutType == LayoutType.AutoFit
			&& !table.GrowAuotFit
			&& width > maxWidth
			&& table.PreferredTableWidth.GetWidthType() != FtsWidth.Point
			&& table.PreferredTableWidth.GetWidthType() != FtsWidth.Percentage)
		{
			width = maxWidth;
		}

		table.LayoutWidth = width;
		return width;
	}
}
