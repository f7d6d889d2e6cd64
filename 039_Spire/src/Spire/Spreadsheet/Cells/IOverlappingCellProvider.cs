/*
 * Overlapping-cell info lookup by row and column, with an IsEmpty flag.
 */
namespace Spire.Spreadsheet.Cells
{
	internal interface IOverlappingCellProvider
	{
		bool IsEmpty { get; }

		OverlappingCellInfo GetOverlappingCell(int rowIndex, int columnIndex);
	}
}
