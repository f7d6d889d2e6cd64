/*
 * Lookup of span-background entries by row and column, with an IsEmpty flag.
 */
using System.Collections.Generic;

namespace Spire.Spreadsheet.Cells
{
	internal interface ICellSpanBackgroundsProvider
	{
		bool IsEmpty { get; }

		List<CellSpanBackgroundInfo> GetCellSpanBackgrounds(int rowIndex, int columnIndex);
	}
}
