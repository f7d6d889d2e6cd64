/*
 * Holds a grid's rows and builds new ones to match it: each added row gets one empty cell per grid
 * column and the grid's style if that is a row style. It also sets cell spans and applies a cell
 * or row style across the whole grid.
 */
using System;
using System.Collections.Generic;
namespace LanvoDex.Grid
{
	public class PdfGridRowCollection : List<PdfGridRow>
	{
		private PdfGrid grid;
		internal PdfGridRowCollection(PdfGrid A_0)
		{
			this.grid = A_0;
		}
		public PdfGridRow Add()
		{
			PdfGridRow pdfGridRow = new PdfGridRow(this.grid);
			{
				// The as cast leaves the row style null when the grid style is not a
				// PdfGridRowStyle.
				pdfGridRow.Style = (((object)this.grid.Style) as PdfGridRowStyle);
				for (int i = 0; i < this.grid.Columns.Count; i++)
				{
					pdfGridRow.Cells.ᜀ(new PdfGridCell());
				}
			}
			base.Add(pdfGridRow);
			return pdfGridRow;
		}
		public void SetSpan(int rowIndex, int cellIndex, int rowSpan, int colSpan)
		{
			// Only the upper bounds are checked against the grid's row and column counts.
			if (rowIndex >= this.grid.Rows.Count)
			{
				throw new IndexOutOfRangeException("rowIndex");
			}
			if (cellIndex >= this.grid.Columns.Count)
			{
				throw new IndexOutOfRangeException("cellIndex");
			}
			this.grid.Rows[rowIndex].Cells[cellIndex].RowSpan = rowSpan;
			this.grid.Rows[rowIndex].Cells[cellIndex].ColumnSpan = colSpan;
		}
		public void ApplyStyle(PdfGridStyleBase style)
		{
			// A cell style goes onto every cell of every row, a row style onto every row, and any
			// other style type changes nothing.
			if (style is PdfGridCellStyle)
			{
				foreach (PdfGridRow current in this.grid.Rows)
				{
					foreach (PdfGridCell pdfGridCell in current.Cells)
					{
						pdfGridCell.Style = (style as PdfGridCellStyle);
					}
				}
				return;
			}
			if (style is PdfGridRowStyle)
			{
				foreach (PdfGridRow current2 in this.grid.Rows)
				{
					current2.Style = (style as PdfGridRowStyle);
				}
			}
		}
	}
}
