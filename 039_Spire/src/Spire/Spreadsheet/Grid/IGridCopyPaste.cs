/*
 * Builds a WPF DataObject from a GridRangeInfoList.
 */
using System.Windows;

namespace Spire.Spreadsheet.Grid
{
	internal interface IGridCopyPaste
	{
		DataObject CreateDataObject(GridRangeInfoList ranges);
	}
}
