/*
 * Delegate signature for handlers receiving the sender and ImportCellFromExcelEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void ImportSpreadCellFromExcelHandler(object sender, ImportCellFromExcelEventArgs e);

}
