/*
 * Positions a table row's rectangle horizontally and works out table and cell widths.
 * AlignRowRectangle shifts the row by its indent and alignment, then sets its width.
 * CalculateTableWidth sends fixed tables to UpdateTableLayoutWidth and auto-fit tables to
 * ApplyTableWidth. CollectCellWidths follows the same steps as ApplyTableWidth but returns the
 * cell widths. Each width pass uses a fresh LayoutContext2 and calls ApplyStyle, rjo,
 * FitTableWidth and CalculateCellWidths before the column widths are applied, then disposes the
 * context.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class TableLayoutEngine : LayoutBase2
{
		/// <summary>
		/// Text-box regions skip every shift and only get their width set. For other regions, the
		/// indent and alignment shifts add to X. In all cases the width ends equal to
		/// rgn.LayoutWidth.
		/// </summary>
		private void AlignRowRectangle(ref RectangleF bounds)
		{
			RowFormat format = this.rgn.TableFormat;
			MarginsF margins = this.GetOwnerSectionMargins();
			float width = this.rgn.LayoutWidth;

			if (!this.rgn.IsTextBox)
			{
				// The indent applies only when IndentFromLeft is not the float.MinValue marker,
				// the row is left-aligned and the row is not absolutely positioned.
				if (this.rgn.IndentFromLeft != float.MinValue
					&& format.HorizontalAlignment == RowAlignment.Left
					&& !this.rhf().UseAbsolutePosition)
				{
					TableCell ownerCell = this.rgn.OwnerTextBody as TableCell;
					// A table nested in a cell of a table that is not a text box takes the indent
					// unchanged.
					if (ownerCell != null && !ownerCell.OwnerRow.OwnerTable.IsTextBox)
					{
						bounds.X += this.rgn.IndentFromLeft;
					}
					else if (this.rgn.IsTextBox || this.rgn.Document.Settings.zid() <= 14)
					{
						bounds.X += this.rgn.IndentFromLeft - this.rhi();
					}
					else
					{
						bounds.X += this.rgn.IndentFromLeft;
					}
				}

				if (!this.rhf().UseAbsolutePosition && format.HorizontalAlignment == RowAlignment.Right)
				{
					// Both right edges are rounded to two decimals, so tiny float differences
					// compare as equal and cause no shift. Example: X=0, Width=500 gives
					// right=500; with width=400 and paddings of 5 each, tableRight=395, so X grows
					// by 105+10 to 115.
					float right = (float)Math.Round(bounds.Right, 2);
					RectangleF tableRect = new RectangleF(bounds.Location, bounds.Size);
					tableRect.Width = width - format.Paddings.Right;
					float tableRight = (float)Math.Round(tableRect.Right, 2);
					if (right > tableRight)
					{
						bounds.X += right - tableRight + format.Paddings.Left + format.Paddings.Right;
					}
					else if (right != tableRight)
					{
						bounds.X += right - tableRight;
					}
				}
				else if (!this.rhf().UseAbsolutePosition && format.HorizontalAlignment == RowAlignment.Center)
				{
					if (width > 0f)
					{
						Paddings paddings = new Paddings();
						TableCell ownerCell = this.rgn.Owner as TableCell;
						if (ownerCell != null)
						{
							// Cell paddings take precedence, then the owner table's paddings, and
							// otherwise empty paddings.
							if (!ownerCell.CellFormat.Paddings.IsEmpty)
							{
								paddings = ownerCell.CellFormat.Paddings;
							}
							else if (!ownerCell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
							{
								paddings = ownerCell.OwnerRow.OwnerTable.TableFormat.Paddings;
							}
							else
							{
								paddings = new Paddings();
							}
						}

						if (this.rgn.Owner is TableCell && paddings.Right != paddings.Left)
						{
							bounds.X += (bounds.Width - width - paddings.PaddingWidth) / 2f + paddings.Left;
						}
						else if ((this.rgn.PreferredTableWidth.voh() == WidthUnit2.Auto || this.rgn.PreferredTableWidth.voh() == WidthUnit2.None)
							&& format.LayoutType == LayoutType.AutoFit
							&& FloatComparer.taldaren(bounds.Width, width - format.Paddings.Left - format.Paddings.Right, 0.5f) > 0)
						{
							bounds.X += (bounds.Width - width + format.Paddings.Left + format.Paddings.Right) / 2f;
						}
						else
						{
							// Example: Width=500 and width=400 move X by 50.
							bounds.X += (bounds.Width - width) / 2f;
						}
					}
				}
				else if (this.rhf().UseAbsolutePosition && this.rgn.hj.__nf5ca38f748a1d6eaf726b8a4())
				{
					// An absolutely positioned row drops its current bounds for the stored rgu,
					// which ComputeTextBoxPosition then adjusts using the section margins.
					bounds = this.rgu;
					this.ComputeTextBoxPosition(this.rgn, margins, ref bounds);
				}
			}

			bounds.Width = width;
			if (bounds.Width == 0f)
			{
				bounds.Width = this.rgn.LayoutWidth;
			}
		}
		
		/// <summary>
		/// A null table yields an empty list. Each entry is a cell width times 20, truncated to an
		/// int, so 72.5 becomes 1450.
		/// </summary>
		internal ArrayList CollectCellWidths(Table table, float availableWidth)
		{
			ArrayList widths = new ArrayList();
			if (table == null)
			{
				return widths;
			}

			LayoutContext2 context = new LayoutContext2();
			try
			{
				table.ApplyStyle();
				context.rjo(table.TableFormat.LayoutType);
				float tableWidth = this.FitTableWidth(table, availableWidth);
				this.CalculateCellWidths(table, context, tableWidth);
				// The indent reduces the available width only for a left-aligned, non-wrapping
				// table whose indent is nonzero.
				if (table.IndentFromLeft != 0f
					&& !table.TableFormat.WrapTextAround
					&& table.TableFormat.HorizontalAlignment == RowAlignment.Left)
				{
					availableWidth -= table.TableFormat.RowIndent;
				}
				this.ApplyColumnWidths(table, context, tableWidth, availableWidth);
				foreach (CellLayout2 cell in context.rix())
				{
					widths.Add((int)(cell.ros() * 20f));
				}
			}
			finally
			{
				// The finally block disposes the context even when a step throws.
				if (context != null)
				{
					((IDisposable)context).Dispose();
				}
			}
			return widths;
		}
		
		internal float CalculateTableWidth(Table table, float availableWidth)
		{
			if (table == null)
			{
				return 0f;
			}

			// Once the flag is set, later calls return the stored LayoutWidth whatever
			// availableWidth is. Layout types other than Fixed and AutoFit only set the flag.
			if (table.IsHasCaculatedCellWidth)
			{
				return table.LayoutWidth;
			}

			switch (table.TableFormat.LayoutType)
			{
				case LayoutType.Fixed:
					this.UpdateTableLayoutWidth(table, availableWidth);
					break;
				case LayoutType.AutoFit:
					this.ApplyTableWidth(table, availableWidth);
					break;
			}

			table.IsHasCaculatedCellWidth = true;
			return table.LayoutWidth;
		}
		
		private float ApplyTableWidth(Table table, float availableWidth)
		{
			if (table == null)
			{
				throw new NullReferenceException("lk".PadLeft(49));
			}

			LayoutContext2 context = new LayoutContext2();
			try
			{
				table.ApplyStyle();
				context.rjo(table.TableFormat.LayoutType);
				float tableWidth = this.FitTableWidth(table, availableWidth);
				this.CalculateCellWidths(table, context, tableWidth);
				if (table.IndentFromLeft != 0f
					&& !table.TableFormat.WrapTextAround
					&& table.TableFormat.HorizontalAlignment == RowAlignment.Left)
				{
					availableWidth -= table.TableFormat.RowIndent;
				}

				float contentWidth = context.rkl();
				// The table grows to its content width only if that width still fits. Example:
				// table 300, content 350, available 400 gives 350. With content 450, the table
				// stays at 300.
				if (tableWidth < contentWidth && contentWidth <= availableWidth)
				{
					if (table.hj != null)
					{
						table.hj.__n4523540f1504cd17100c4835(true);
					}
					tableWidth = contentWidth;
					table.LayoutWidth = tableWidth;
				}

				this.ApplyColumnWidths(table, context, tableWidth, availableWidth);
				return table.LayoutWidth;
			}
			finally
			{
				if (context != null)
				{
					((IDisposable)context).Dispose();
				}
			}
		}
		
		private float UpdateTableLayoutWidth(Table table, float availableWidth)
		{
			if (table == null)
			{
				throw new NullReferenceException();
			}

			// LayoutWidth is stored before the cell widths are computed, so the return value
			// reflects whatever rhd leaves in it.
			float tableWidth = this.FitTableWidth(table, availableWidth);
			table.LayoutWidth = tableWidth;
			LayoutContext2 context = new LayoutContext2();
			try
			{
				context.rjo(table.TableFormat.LayoutType);
				this.CalculateCellWidths(table, context, tableWidth);
				this.rhd(table, context, tableWidth, availableWidth);
			}
			finally
			{
				if (context != null)
				{
					((IDisposable)context).Dispose();
				}
			}
			return table.LayoutWidth;
		}
}
