/*
 * Handler delegate taking a sender and GridQueryOleDataSourceDataEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridQueryOleDataSourceDataEventHandler(object sender, GridQueryOleDataSourceDataEventArgs e);
}
