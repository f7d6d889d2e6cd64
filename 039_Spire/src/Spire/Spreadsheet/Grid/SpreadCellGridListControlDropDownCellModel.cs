/*
 * Cell model that ties cells to the grid-list drop-down renderer and adds nothing else.
 */
namespace Spire.Spreadsheet.Grid {
	class SpreadCellGridListControlDropDownCellModel : SpreadCellDropDownCellModel<SpreadCellGridListControlDropDownCellRenderer> {}
}
