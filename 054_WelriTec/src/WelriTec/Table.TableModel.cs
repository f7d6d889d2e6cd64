// Written from its callers (the built table layouter TableLayoutEngine .2.3, .3.2, .4.2, .6.2,
// .7.2 and .11.2, which reach the table being laid out as the table model ITableModel (cells by row and column, rows,
// row and grid-column counts) and its layout state ITableLayout; the twins name the same model TableModel
// (TableRowLayout.4/.7/.9, FontResolver.DrawCellBorders): the table itself is both.
using WelriTec.Formatting;

namespace WelriTec
{
	public partial class Table : ITableModel, ITableLayout
	{
		// The column widths the layouter worked out for the table and which of them it left at their default.
		private float[] m_layoutCellsWidth;

		private bool[] m_layoutDefaultCells;

		private bool m_isHeaderValid = true;

		// The model: its layout state is the table itself.
		ITableLayout ITableModel.Layout()
		{
			return this;
		}

		int ITableModel.RowCount()
		{
			return Rows.Count;
		}

		// The number of the table's grid columns (the layouter sizes its per-column arrays with it): the grid the
		// readers keep, else the cells of the widest row.
		int ITableModel.ColumnCount()
		{
			if (TableGrid.Count > 1)
			{
				return TableGrid.Count - 1;
			}
			int count = 0;
			foreach (TableRow row in Rows)
			{
				if (row.Cells.Count > count)
				{
					count = row.Cells.Count;
				}
			}
			return count;
		}

		// The row the model starts at: a whole table starts at its first row (the split state of a table carried over
		// to the next page starts at its own row, ColumnSplitState).
		int ITableModel.StartRowIndex()
		{
			return 0;
		}

		// The cell at (row, column), null where the row has no such cell.
		IIndexedCollection ITableModel.GetCell(int row, int column)
		{
			if (row < 0 || row >= Rows.Count || column < 0 || column >= Rows[row].Cells.Count)
			{
				return null;
			}
			return Rows[row].Cells[column];
		}

		IIndexable ITableModel.GetRow(int index)
		{
			return Rows[index];
		}

		// The layout state.
		float ITableLayout.Width
		{
			get { return LayoutWidth; }
			set { LayoutWidth = value; }
		}

		float ITableLayout.Height
		{
			get { return TableBounds.Height; }
		}

		float[] ITableLayout.CellsWidth
		{
			get { return m_layoutCellsWidth; }
			set { m_layoutCellsWidth = value; }
		}

		// The rows repeated as header at the top of each page: the leading rows marked as header.
		int ITableLayout.HeadersRowCount
		{
			get
			{
				int count = 0;
				while (count < Rows.Count && Rows[count].IsHeader)
				{
					count++;
				}
				return count;
			}
		}

		bool[] ITableLayout.IsDefaultCells
		{
			get
			{
				if (m_layoutDefaultCells == null && m_layoutCellsWidth != null)
				{
					m_layoutDefaultCells = new bool[m_layoutCellsWidth.Length];
				}
				return m_layoutDefaultCells;
			}
		}

		double ITableLayout.CellSpacings
		{
			get { return TableFormat.CellSpacing; }
		}

		// The table's default cell padding across a cell (left and right).
		double ITableLayout.CellPaddings
		{
			get { return TableFormat.Paddings.PaddingWidth; }
		}

		bool ITableLayout.IsSplitted
		{
			get { return IsSplitted; }
			set { IsSplitted = value; }
		}

		bool ITableLayout.IsSplitFirstRow
		{
			get { return IsSplitFirstRow; }
			set { IsSplitFirstRow = value; }
		}

		bool ITableLayout.UseAbsolutePosition
		{
			get { return UseAbsolutePosition; }
		}

		// Whether the header rows may still be repeated (a layouter clears it when a header row itself is split).
		bool ITableLayout.IsHeaderValid
		{
			get { return m_isHeaderValid; }
			set { m_isHeaderValid = value; }
		}

		bool ITableLayout.IsFrame
		{
			get { return IsFrame; }
		}

		RowFormat.TablePositioning ITableLayout.TablePosition
		{
			get { return TableFormat.Positioning; }
		}
	}
}
