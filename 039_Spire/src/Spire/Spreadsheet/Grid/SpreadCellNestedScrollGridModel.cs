using System.ComponentModel;

namespace Spire.Spreadsheet.Grid
{
	/// <summary>
	/// Model for a cell that hosts a scrollable nested grid.
	/// </summary>
	[DesignTimeVisible(false)]
	internal class SpreadCellNestedScrollGridModel : SpreadCellModel<SpreadCellNestedScrollGridRenderer>
	{
		public SpreadCellNestedScrollGridModel()
		{
		}
	}
}
