using System;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Collections;

internal class TableLayoutEngine : LayoutBase2
{
    /// <summary>
    /// Picks the table's layout width from its preferred-width type and layout mode, writes it to
    /// table.LayoutWidth and returns it, so a later call starts from this stored value.
    /// </summary>
    private float FitTableWidth(WelriTec.Table table, float availableWidth)
	{
		if (table == null)
			throw new NullReferenceException("");
		float padding = table.TableFormat.Paddings.PaddingWidth;
		// Maximum width is the available width plus the table's horizontal padding, e.g. 500
		// available with 10 padding gives 510.
		float maxWidth = availableWidth + padding;
		float width = 0f;
		float cellPadding = 0f;
		// Outside a cell cellPadding stays 0; inside one it comes from the enclosing table when
		// the cell shares its paddings, otherwise from the cell.
		if (table.IsInCell)
		{
			WelriTec.TableCell ownerCell = table.Owner as WelriTec.TableCell;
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
		switch (table.PreferredTableWidth.GetWidthType())
		{
			case WidthUnit2.None:
			case WidthUnit2.Auto:
				{
					// Only Fixed and AutoFit assign a width here; any other layout type leaves
					// width at 0.
					WelriTec.LayoutType layoutType = table.TableFormat.LayoutType;
					if (layoutType == LayoutType.Fixed)
					{
						// A positive width from an earlier layout is kept; otherwise a nested
						// table fills its cell minus padding and a top-level table takes maxWidth.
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
					}
					else if (layoutType == LayoutType.AutoFit)
					{
						WelriTec.TableCell ownerCell = table.Owner as WelriTec.TableCell;
						if (table.IsInCell && ownerCell.LayoutWidth > 0f
							&& ownerCell.CellFormat.HorizontalMerge == CellMerge.None
							&& table.PreferredTableWidth.GetWidthType() == WidthUnit2.Auto)
						{
							// With a one-column span the nested table is capped at the cell's
							// inner width, e.g. cell 200, padding 10 and previous width 250 give
							// 190.
							if (table.LayoutWidth > 0f && ownerCell.GridSpanEx == 1)
							{
								width = System.Math.Min(ownerCell.LayoutWidth - cellPadding, table.LayoutWidth);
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
						else if (FloatComparer.Compare(table.LayoutWidth, maxWidth, 0.5f) < 0)
						{
							if (FloatComparer.Compare(table.LayoutWidth, padding, 0.5f) > 0 && table.HasFixedWidth())
							{
								if (table.IsInCell || table.IsTextBox)
								{
									width = table.LayoutWidth;
								}
								else
								{
									width = table.LayoutWidth + padding;
								}
							}
							else if (table.IsInCell)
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
							width = maxWidth;
						}
						// An indented, left-aligned, non-wrapping table shrinks so indent plus
						// width fits, e.g. maxWidth 510, indent 30 and width 500 give 480.
						if (table.IndentFromLeft != 0f
							&& !table.TableFormat.WrapTextAround
							&& table.TableFormat.HorizontalAlignment == RowAlignment.Left
							&& width + table.IndentFromLeft > maxWidth)
						{
							width = maxWidth - table.IndentFromLeft;
						}
					}
					break;
				}
			case WidthUnit2.Percent:
				{
					// The percentage is of availableWidth, e.g. 50 of 400 gives 200; in a cell the
					// padding is removed only if the result still exceeds the table padding.
					float percentWidth = availableWidth * table.PreferredTableWidth.GetWidthValue() / 100f;
					if (table.IsInCell)
					{
						if (percentWidth - cellPadding > padding)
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
						width = percentWidth + padding;
					}
					break;
				}
			case WidthUnit2.Twip:
				{
					// Twips divide by 20 to give points, e.g. 2880 becomes 144; a nested table
					// keeps a larger stored width.
					float pointWidth = table.PreferredTableWidth.GetWidthValue() / 20f;
					if (table.IsInCell && table.LayoutWidth > pointWidth)
					{
						width = table.LayoutWidth;
					}
					else
					{
						width = pointWidth;
					}
					break;
				}
		}
		if (!table.IsTextBox
			&& table.TableFormat.LayoutType == LayoutType.AutoFit
			&& !table.GrowAuotFit
			&& width > maxWidth)
		{
			WidthUnit2 widthType = table.PreferredTableWidth.GetWidthType();
			// The clamp skips Percent and Twip widths, so those can exceed maxWidth.
			if (widthType != WidthUnit2.Twip && widthType != WidthUnit2.Percent)
			{
				width = maxWidth;
			}
		}
		table.LayoutWidth = width;
		return width;
    }
}
