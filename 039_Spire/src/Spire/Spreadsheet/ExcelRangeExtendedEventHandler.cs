/*
 * Handler delegate taking a sender and ExcelRangeExtendedEventArgs.
 */
namespace Spire.Spreadsheet
{
	public delegate void ExcelRangeExtendedEventHandler(object sender, ExcelRangeExtendedEventArgs e);
}
