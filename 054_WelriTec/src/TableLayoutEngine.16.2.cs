/*
 * Computes a table's layout width from its preferred width type, its layout type and whether it is
 * nested in a cell, then stores the result in table.LayoutWidth and returns it. The available
 * width plus the table's own padding forms the bound maxWidth. For nested tables, the padding of
 * the owner cell, or of the owner table when the cell shares its paddings, is subtracted. Earlier
 * LayoutWidth values feed several branches, so repeated calls build on the previous result.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal class TableLayoutEngine : TableLayoutBase
{
	private float CalculateTableWidth(Table table, float availableWidth)
	{
		float tablePadding = 0f;
		float maxWidth = 0f;
		float width = 0f;
		float cellPadding = 0f;
		TableCell ownerCell = null;
		Table ownerTable = null;
		float percentWidth = 0f;
		float pointWidth = 0f;
		FtsWidth widthType = FtsWidth.None;
		LayoutType layoutType = LayoutType.Fixed;
		if (table == null)
		{
			throw new NullReferenceException(ColumnCollection.b("虺巻年帶緀儂ᘂ崄ᘆ崈俊簍囏", 16));
		}
		tablePadding = table.TableFormat.Paddings.PaddingWidth;
		// maxWidth is the outer bound; for example, availableWidth 400 with padding 10 gives 410.
		maxWidth = availableWidth + tablePadding;
		width = 0f;
		cellPadding = 0f;
		// A nested table assumes Owner is a TableCell with an owning row and table.
		if (table.IsInCell)
		{
			ownerCell = table.Owner as TableCell;
			ownerTable = ownerCell.OwnerRow.OwnerTable;
			if (ownerCell.CellFormat.SamePaddingsAsTable)
			{
				cellPadding = ownerTable.TableFormat.Paddings.PaddingWidth;
			}
			else
			{
				cellPadding = ownerCell.CellFormat.Paddings.PaddingWidth;
			}
		}
		// Types outside the four handled cases leave width at 0 before the final check.
		widthType = table.PreferredTableWidth.aewr();
		switch (widthType)
		{
		case FtsWidth.None:
		case FtsWidth.Auto:
			layoutType = table.TableFormat.LayoutType;
			switch (layoutType)
			{
			// A positive LayoutWidth from an earlier pass is kept; other layout types leave width
			// at 0.
			case LayoutType.Fixed:
				if (table.LayoutWidth > 0f)
				{
					width = table.LayoutWidth;
				}
				else if (table.IsInCell)
				{
					width = availableWidth - cellPadding;
				}
				else
				{
					width = maxWidth;
				}
				break;
			case LayoutType.AutoFit:
				// An auto-fit table in an unmerged, already laid-out cell follows that cell; it
				// takes the smaller of the cell width minus padding and its own width only when
				// the cell spans one grid column.
				if (table.IsInCell && ownerCell.LayoutWidth > 0f && ownerCell.CellFormat.HorizontalMerge == CellMerge.None && table.PreferredTableWidth.aewr() == FtsWidth.Auto)
				{
					if (table.LayoutWidth > 0f && ownerCell.GridSpanEx == 1)
					{
						width = Math.Min(ownerCell.LayoutWidth - cellPadding, table.LayoutWidth);
					}
					else if (table.LayoutWidth > 0f)
					{
						width = table.LayoutWidth;
					}
					else
					{
						width = ownerCell.LayoutWidth - cellPadding;
					}
				}
				else if (FloatComparer.aayf(table.LayoutWidth, maxWidth, 0.5f) < 0)
				{
					// If aayf does not rank LayoutWidth above tablePadding, the full space is
					// used; otherwise a top-level table adds its padding to the kept width.
					if (FloatComparer.aayf(table.LayoutWidth, tablePadding, 0.5f) <= 0)
					{
						if (table.IsInCell)
						{
							width = availableWidth - cellPadding;
						}
						else
						{
							width = maxWidth;
						}
					}
					else if (table.IsInCell || table.IsTextBox)
					{
						width = table.LayoutWidth;
					}
					else
					{
						width = table.LayoutWidth + tablePadding;
					}
				}
				else if (table.IsInCell || table.IsTextBox)
				{
					width = table.LayoutWidth;
				}
				else
				{
					width = maxWidth;
				}
				// A left-aligned, non-wrapping indented table is narrowed so indent plus width
				// stays within maxWidth; for example, indent 30, width 400 and maxWidth 410 give
				// 380.
				if (table.IndentFromLeft != 0f && !table.TableFormat.WrapTextAround && table.TableFormat.HorizontalAlignment == RowAlignment.Left && width + table.IndentFromLeft > maxWidth)
				{
					width = maxWidth - table.IndentFromLeft;
				}
				break;
			}
			break;
		case FtsWidth.Point:
			// The aewp value is divided by 20, so 2880 gives 144; a nested table that is already
			// wider keeps its LayoutWidth.
			pointWidth = table.PreferredTableWidth.aewp() / 20f;
			if (table.IsInCell && table.LayoutWidth > pointWidth)
			{
				width = table.LayoutWidth;
			}
			else
			{
				width = pointWidth;
			}
			break;
		case FtsWidth.Percentage:
			// For example, availableWidth 400 and aewp 50 give 200; a top-level table adds its
			// padding (210), and a nested table subtracts cell padding only if the result stays
			// above tablePadding.
			percentWidth = availableWidth * table.PreferredTableWidth.aewp() / 100f;
			if (table.IsInCell)
			{
				if (percentWidth - cellPadding > tablePadding)
				{
					width = percentWidth - cellPadding;
				}
				else
				{
					width = percentWidth;
				}
			}
			else
			{
				width = percentWidth + tablePadding;
			}
			break;
		}
		// Point and percentage widths, growing tables and text boxes may still exceed maxWidth.
		if (!table.IsTextBox && table.TableFormat.LayoutType == LayoutType.AutoFit && !table.GrowAuotFit && width > maxWidth && table.PreferredTableWidth.aewr() != FtsWidth.Point && table.PreferredTableWidth.aewr() != FtsWidth.Percentage)
		{
			width = maxWidth;
		}
		// Stored so that the next call reads it back as LayoutWidth.
		table.LayoutWidth = width;
		return width;
	}
}
