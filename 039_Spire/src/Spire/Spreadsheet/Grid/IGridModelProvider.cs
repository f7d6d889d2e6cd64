/*
 * Setter through which an implementer receives a SpreadDataTableModel.
 */
namespace Spire.Spreadsheet.Grid
{
	internal interface IGridModelProvider
	{
		void SetModel(SpreadDataTableModel model);
	}
}
