// Written from its callers (RtfDocumentReader.TableCells StartCellContent/OpenTableCell/EnsureTableNesting, the table state
// TableStateTransition, DocxReader.ReadTable).
using WelriTec.Collections;
using WelriTec.Formatting;

internal abstract partial class DocumentWriterBase
{
	/// <summary>
	/// What a paragraph's table depth (RTF \itap) does to the open tables: go deeper (open nested tables), come back out
	/// (close tables down to the depth), or stay.
	/// </summary>
	internal enum PrepareTableState
	{
		NoChange,
		EnterTable,
		LeaveTable,
	}
}

namespace WelriTec
{
	public partial class Table
	{
		/// <summary>
		/// Appends a row; <paramref name="copyFormat" /> takes the last row's format, <paramref name="addCells" /> gives it
		/// as many empty cells as the last row has (at least one).
		/// </summary>
		public TableRow AddRow(bool copyFormat, bool addCells)
		{
			TableRow last = LastRow;
			TableRow row = new TableRow(Document);
			if (m_defaultRowHeight > 0)
			{
				row.Height = m_defaultRowHeight;
			}
			Rows.Add(row);
			if (copyFormat && last != null)
			{
				row.RowFormat.ImportContainer(last.RowFormat);
			}
			if (addCells)
			{
				int cellCount = last != null ? last.Cells.Count : System.Math.Max(1, m_defaultColumnsNumber);
				for (int i = 0; i < cellCount; i++)
				{
					TableCell cell = row.AddCell();
					if (copyFormat && last != null && i < last.Cells.Count)
					{
						cell.CellFormat.ImportContainer(last.Cells[i].CellFormat);
					}
				}
			}
			return row;
		}
	}

	public partial class TableRow
	{
		/// <summary>
		/// Appends an empty cell; <paramref name="copyFormat" /> takes the format of the row's last cell.
		/// </summary>
		public TableCell AddCell(bool copyFormat)
		{
			TableCell last = Cells.LastItem as TableCell;
			TableCell cell = AddCell();
			if (copyFormat && last != null)
			{
				cell.CellFormat.ImportContainer(last.CellFormat);
			}
			return cell;
		}
	}
}
