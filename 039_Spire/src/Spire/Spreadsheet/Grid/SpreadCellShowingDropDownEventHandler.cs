/*
 * Event handler signature taking the sender and SpreadCellShowingDropDownEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadCellShowingDropDownEventHandler(object sender, SpreadCellShowingDropDownEventArgs e);

}
