/*
 * Covered-cell info lookup by row and column, with an IsEmpty flag.
 */
namespace Spire.Spreadsheet.Cells
{
	internal interface ICoveredCellsProvider
	{
		bool IsEmpty { get; }

		CoveredCellInfo GetCoveredCell(int rowIndex, int columnIndex);
	}
}
