/*
 * Event handler signature taking the sender and SpreadCellComboValueChangedEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadCellComboValueChangedEventHandler(object sender, SpreadCellComboValueChangedEventArgs e);

}
