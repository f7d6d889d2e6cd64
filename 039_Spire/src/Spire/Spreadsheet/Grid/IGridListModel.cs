/*
 * Exposes a GridListModel and syncs a style's choice list, reporting through an out flag whether
 * it changed.
 */
namespace Spire.Spreadsheet.Grid
{
	internal interface IGridListModel
	{
		GridListModel ListModel { get; }

		void SyncChoiceList(GridStyleInfo style, out bool changed);
	}
}
