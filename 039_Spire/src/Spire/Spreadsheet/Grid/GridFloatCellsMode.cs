/*
 * Float-cell modes: none, or calculated on demand.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum GridFloatCellsMode
	{
		None,
		OnDemandCalculation
	}
}
