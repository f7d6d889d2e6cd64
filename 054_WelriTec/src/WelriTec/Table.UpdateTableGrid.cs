// Written from its callers (the docx writer DocxPackageWriter.WriteDate WriteTable, which calls it before
// w:tblGrid (WriteTable2 writes TableGrid when the reader kept no _ColumnWidths) and the spans (CalculateCellSpan reads
// TableGrid); the out renderings DocumentXmlWriter.13.3 ("Add gridCol for OpenXml") and the .doc builder DocumentBuilder.2
// EndTable name it UpdateTableGrid; no folder holds its body). Built as the RTF reader's Table.CompleteTable:
// the grid edges are the right edges of the cells of every row. The plainest choice at each open point: (1) a table whose
// grid the docx reader kept (_ColumnWidths, what WriteTable2 writes as w:tblGrid) keeps its TableGrid, so the spans line up
// with the grid written; (2) every row's cells count (not the first row only), a row starting at its GridBeforeWidth when
// that is a fixed width (twips), else at the table's left edge, the cells' widths as the writers take them
// (GetCellWidth, twips; a continued vertical merge takes the cell above); (3) the edges are whole twips (w:gridCol is whole
// twips), and when no row gives a width the grid is left as it is.
using System.Collections.Generic;
using WelriTec.Documents;

namespace WelriTec
{
	public partial class Table
	{
		/// <summary>
		/// Fills the table's grid (TableGrid: the edges of the grid columns in twips from the table's left edge, the first 0)
		/// from the widths of the cells of its rows, for the writers of w:tblGrid and w:gridSpan.
		/// </summary>
		internal void UpdateTableGrid()
		{
			if (_ColumnWidths.Count > 0 && TableGrid.Count > 1)
			{
				return;
			}
			float tableWidth = GetTableWidth();
			SortedSet<float> edges = new SortedSet<float>();
			foreach (TableRow row in Rows)
			{
				float edge = 0f;
				PreferredWidth before = row.RowFormat.GridBeforeWidth;
				if (before.ResolvedWidthType == FtsWidth.Point && before.WidthValue > 0f)
				{
					edge = (float)System.Math.Round(before.WidthValue);
					edges.Add(edge);
				}
				foreach (TableCell cell in row.Cells)
				{
					edge += GetCellWidth(row, cell, tableWidth);
					edges.Add((float)System.Math.Round(edge));
				}
			}
			if (edges.Count == 0 || edges.Max <= 0f)
			{
				return;
			}
			TableGrid.Clear();
			TableGrid.Add(0f);
			foreach (float edge in edges)
			{
				if (edge > 0f)
				{
					TableGrid.Add(edge);
				}
			}
		}
	}
}
