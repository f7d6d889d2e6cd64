/*
 * Works out a table's layout width and moves its layout rectangle horizontally. ResolveLayoutWidth
 * computes the width once per table, guarded by IsHasCaculatedCellWidth. It hands Fixed layouts to
 * ApplyLayoutWidth and AutoFit layouts to MeasureTableWidth. Both begin with ComputeTableWidth,
 * which stores its result in LayoutWidth, then lay out the cells in a TableGrid2 that is disposed
 * afterwards. PositionHorizontally reads LayoutWidth, shifts bounds.X for indent, page-relative
 * absolute position or alignment, and then sets bounds.Width.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System;
using System.Drawing;

internal partial class TableLayouter : LayoutBase
{
	/// <summary>
	/// Text-box tables skip every X adjustment and only get their width set at the end.
	/// </summary>
	private void PositionHorizontally(ref RectangleF bounds)
	{
		RowFormat tableFormat = table.TableFormat;
		MarginsF margins = GetPageMargins();
		float width = table.LayoutWidth;
		if (!table.IsTextBox)
		{
			// The indent applies only to left-aligned tables whose IndentFromLeft is not
			// float.MinValue. Left padding is subtracted except where the table sits in a cell and
			// is not itself placed from that cell's edge.
			if (table.IndentFromLeft != float.MinValue && tableFormat.HorizontalAlignment == RowAlignment.Left)
			{
				if (get_LayoutResult().UseAbsolutePosition)
				{
					if (table.TableFormat.Positioning.HorizPositionAbs == HorizontalPosition.Left && table.TableFormat.Positioning.HorizPosition == 0f)
					{
						if (table.OwnerTextBody is TableCell && bounds.Width > width)
						{
							bounds.X += table.IndentFromLeft;
						}
						else
						{
							bounds.X += table.IndentFromLeft - get_LeftPadding();
						}
					}
					else
					{
						bounds.X += table.IndentFromLeft;
					}
				}
				else if (table.OwnerTextBody is TableCell && !((TableCell)table.OwnerTextBody).OwnerRow.OwnerTable.IsTextBox)
				{
					bounds.X += table.IndentFromLeft;
				}
				else
				{
					bounds.X += table.IndentFromLeft - get_LeftPadding();
				}
			}
			// Absolute, page-relative, right-hand placement with zero offset. For example, a width
			// of 500 from ᜍ, both margins 72, table width 100 and right padding 5: 105 is not
			// below 72, so X = 500 + 72 + 72 - 100 - 5 = 539.
			if (get_LayoutResult().UseAbsolutePosition
				&& table.TableFormat.Positioning.HorizPosition == 0f
				&& table.TableFormat.Positioning.HorizPositionAbs == HorizontalPosition.Right
				&& table.TableFormat.Positioning.HorizRelationTo == HorizontalRelation.Page
				&& !(table.OwnerTextBody is TableCell)
				&& margins != null)
			{
				RectangleF pageBounds = (bog as sprₔ).ᜍ();
				if (width + tableFormat.Paddings.Right < margins.Right)
				{
					bounds.X = pageBounds.Width + margins.Left;
				}
				else
				{
					bounds.X = pageBounds.Width + margins.Left + margins.Right - width - tableFormat.Paddings.Right;
				}
			}
			else if (get_LayoutResult().UseAbsolutePosition
				&& table.TableFormat.Positioning.HorizPositionAbs == HorizontalPosition.Left
				&& table.TableFormat.Positioning.HorizPosition == 0f
				&& table.TableFormat.Positioning.HorizRelationTo == HorizontalRelation.Page
				&& !(table.OwnerTextBody is TableCell)
				&& margins != null)
			{
				// A table that fits inside the left margin is pulled into it. For example, left
				// margin 72, width 50, padding 5 and indent 10: 65 < 72, so X = 72 - 50 - 5 - 10 =
				// 7.
				if (width + tableFormat.Paddings.Left + table.IndentFromLeft < margins.Left)
				{
					bounds.X = margins.Left - width - tableFormat.Paddings.Left - table.IndentFromLeft;
				}
				else
				{
					bounds.X = table.IndentFromLeft;
				}
			}
			else if (table.IsFrame || !get_LayoutResult().UseAbsolutePosition)
			{
				if (tableFormat.HorizontalAlignment == RowAlignment.Right)
				{
					// Both right edges are rounded to two decimals, so float noise does not cause
					// a shift. For example, bounds at X 0 with width 500 and a table width of 300
					// with right padding 5 give 500 against 295, a shift of 205.
					float right = (float)Math.Round(bounds.Right, 2);
					RectangleF alignedBounds = new RectangleF(bounds.Location, bounds.Size);
					alignedBounds.Width = width - tableFormat.Paddings.Right;
					float alignedRight = (float)Math.Round(alignedBounds.Right, 2);
					if (right != alignedRight)
					{
						bounds.X += right - alignedRight;
					}
				}
				else if (tableFormat.HorizontalAlignment == RowAlignment.Center && width > 0f)
				{
					// For centering, paddings come from the owner cell, or else from the cell's
					// table. They stay empty when both are empty or there is no owner cell.
					Paddings paddings = new Paddings();
					TableCell ownerCell = table.Owner as TableCell;
					if (ownerCell != null)
					{
						if (!ownerCell.CellFormat.Paddings.IsEmpty)
						{
							paddings = ownerCell.CellFormat.Paddings;
						}
						else if (!ownerCell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
						{
							paddings = ownerCell.OwnerRow.OwnerTable.TableFormat.Paddings;
						}
					}
					if (ownerCell == null || paddings.Right == paddings.Left)
					{
						// For example, bounds width 400 and table width 300 shift X by 50.
						bounds.X += (bounds.Width - width) / 2f;
					}
					else
					{
						// With uneven paddings, for example Left 10 and PaddingWidth 40: (400 -
						// 300 - 40) / 2 + 10 = 40.
						bounds.X += (bounds.Width - width - paddings.PaddingWidth) / 2f + paddings.Left;
					}
				}
			}
		}
		bounds.Width = width;
		if (bounds.Width == 0f)
		{
			bounds.Width = table.LayoutWidth;
		}
	}

	/// <summary>
	/// Returns 0 for a null table. Layout types other than Fixed and AutoFit keep the current
	/// LayoutWidth, but the table is still marked as calculated, so later calls return the cached
	/// value.
	/// </summary>
	internal float ResolveLayoutWidth(Table targetTable, float clientWidth)
	{
		LayoutType layoutType;
		if (targetTable == null)
		{
			return 0f;
		}
		if (targetTable.IsHasCaculatedCellWidth)
		{
			return targetTable.LayoutWidth;
		}
		layoutType = targetTable.TableFormat.LayoutType;
		switch (layoutType)
		{
		case LayoutType.Fixed:
			ApplyLayoutWidth(targetTable, clientWidth);
			break;
		case LayoutType.AutoFit:
			MeasureTableWidth(targetTable, clientWidth);
			break;
		}
		targetTable.IsHasCaculatedCellWidth = true;
		return targetTable.LayoutWidth;
	}

	/// <summary>
	/// Throws for a null table. The available width shrinks by RowIndent for indented, left-aligned
	/// tables without text wrapping, and this happens only after the cells have been laid out at
	/// the computed width.
	/// </summary>
	private float MeasureTableWidth(Table targetTable, float clientWidth)
	{
		if (targetTable == null)
		{
			throw new NullReferenceException();
		}
		float result;
		using (TableGrid2 grid = new TableGrid2())
		{
			targetTable.bgt();
			grid.ᜀ(targetTable.TableFormat.LayoutType);
			float tableWidth = ComputeTableWidth(targetTable, clientWidth);
			LayoutTableCells(targetTable, grid, tableWidth);
			if (!targetTable.TableFormat.WrapTextAround && targetTable.IndentFromLeft != 0f && targetTable.TableFormat.HorizontalAlignment == RowAlignment.Left)
			{
				clientWidth -= targetTable.TableFormat.RowIndent;
			}
			FitTableToWidth(targetTable, grid, tableWidth, clientWidth);
			result = targetTable.LayoutWidth;
		}
		return result;
	}

	/// <summary>
	/// Throws for a null table. The computed width is stored before the cells are laid out, so the
	/// column widths work from it.
	/// </summary>
	private float ApplyLayoutWidth(Table targetTable, float clientWidth)
	{
		if (targetTable == null)
		{
			throw new NullReferenceException();
		}
		float tableWidth = ComputeTableWidth(targetTable, clientWidth);
		targetTable.LayoutWidth = tableWidth;
		using (TableGrid2 grid = new TableGrid2())
		{
			grid.ᜀ(targetTable.TableFormat.LayoutType);
			LayoutTableCells(targetTable, grid, tableWidth);
			ApplyColumnWidths(targetTable, grid, tableWidth, clientWidth);
		}
		return targetTable.LayoutWidth;
	}

	/// <summary>
	/// Throws for a null table. For a nested table, cellPadding holds the owner cell's padding
	/// width, or the owner table's when the cell uses the same paddings as the table.
	/// </summary>
	private float ComputeTableWidth(Table targetTable, float clientWidth)
	{
		if (targetTable == null)
		{
			throw new NullReferenceException();
		}
		float tablePadding = targetTable.TableFormat.Paddings.PaddingWidth;
		float paddedWidth = clientWidth + tablePadding;
		float width = 0f;
		float cellPadding = 0f;
		if (targetTable.IsInCell)
		{
			TableCell ownerCell = targetTable.Owner as TableCell;
			Table ownerTable = ownerCell.OwnerRow.OwnerTable;
			if (ownerCell.CellFormat.SamePaddingsAsTable)
			{
				cellPadding = ownerTable.TableFormat.Paddings.PaddingWidth;
			}
			else
			{
				cellPadding = ownerCell.CellFormat.Paddings.PaddingWidth;
			}
		}
		switch (targetTable.PreferredTableWidth.ᜀ())
		{
		case FtsWidth.None:
		case FtsWidth.Auto:
			switch (targetTable.TableFormat.LayoutType)
			{
			// An existing positive LayoutWidth takes priority. Otherwise a nested table fills the
			// client width minus cell padding, and a top-level table gets the client width plus
			// table padding.
			case LayoutType.Fixed:
				if (targetTable.LayoutWidth > 0f)
				{
					width = targetTable.LayoutWidth;
				}
				else if (targetTable.IsInCell)
				{
					width = clientWidth - cellPadding;
				}
				else
				{
					width = paddedWidth;
				}
				break;
			case LayoutType.AutoFit:
			{
				TableCell cell = targetTable.Owner as TableCell;
				// A nested table in an unmerged cell with a known width, whose preferred width is
				// Auto, is capped by the cell width minus the cell padding.
				if (targetTable.IsInCell && cell.LayoutWidth > 0f && cell.CellFormat.HorizontalMerge == CellMerge.None && targetTable.PreferredTableWidth.ᜀ() == FtsWidth.Auto)
				{
					if (targetTable.LayoutWidth > 0f)
					{
						width = Math.Min(cell.LayoutWidth - cellPadding, targetTable.LayoutWidth);
					}
					else
					{
						width = cell.LayoutWidth - cellPadding;
					}
				}
				else if (targetTable.LayoutWidth > tablePadding)
				{
					// A LayoutWidth larger than the table padding is reused. Only top-level,
					// non-text-box tables add the padding on top of it.
					if (targetTable.IsInCell || targetTable.IsTextBox)
					{
						width = targetTable.LayoutWidth;
					}
					else
					{
						width = targetTable.LayoutWidth + tablePadding;
					}
				}
				else if (targetTable.IsInCell)
				{
					width = clientWidth - cellPadding;
				}
				else
				{
					width = paddedWidth;
				}
				// For example, a padded width of 500, indent 50 and width 480 give 530 > 500, so
				// the width becomes 450.
				if (targetTable.IndentFromLeft != 0f && !targetTable.TableFormat.WrapTextAround && targetTable.TableFormat.HorizontalAlignment == RowAlignment.Left && width + targetTable.IndentFromLeft > paddedWidth)
				{
					width = paddedWidth - targetTable.IndentFromLeft;
				}
				break;
			}
			}
			break;
		case FtsWidth.Percentage:
		{
			// For example, a client width of 400 and a value of 50 give 200. Table padding is then
			// added at the top level, or cell padding is subtracted when nested.
			float percentWidth = clientWidth * targetTable.PreferredTableWidth.ᜁ() / 100f;
			if (targetTable.IsInCell)
			{
				width = percentWidth - cellPadding;
			}
			else
			{
				width = percentWidth + tablePadding;
			}
			break;
		}
		case FtsWidth.Point:
		{
			// For example, a value of 2000 gives 100. A nested table that is already wider keeps
			// its LayoutWidth.
			float pointWidth = targetTable.PreferredTableWidth.ᜁ() / 20f;
			if (targetTable.IsInCell && targetTable.LayoutWidth > pointWidth)
			{
				width = targetTable.LayoutWidth;
			}
			else
			{
				width = pointWidth;
			}
			break;
		}
		}
		// AutoFit widths are capped at the padded client width, except for text boxes, GrowAuotFit
		// tables, and Point or Percentage preferred widths.
		if (!targetTable.IsTextBox
			&& targetTable.TableFormat.LayoutType == LayoutType.AutoFit
			&& !targetTable.GrowAuotFit
			&& width > paddedWidth
			&& targetTable.PreferredTableWidth.ᜀ() != FtsWidth.Point
			&& targetTable.PreferredTableWidth.ᜀ() != FtsWidth.Percentage)
		{
			width = paddedWidth;
		}
		// The result is stored in LayoutWidth, which ResolveLayoutWidth and PositionHorizontally
		// then read.
		targetTable.LayoutWidth = width;
		return width;
	}
}
