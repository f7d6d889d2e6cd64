/*
 * Option bits for setting the current cell, combined with OR; None is zero.
 */
using System;

namespace Spire.Spreadsheet.Grid
{
	[Flags]
	public enum GridSetCurrentCellOptions
	{
		None = 0,
		NoSelectRange = 1,
		ScrollInView = 2,
		NoSyncCurrentCell = 0x10,
		ForceRefresh = 0x20,
		NoActivate = 0x80
	}
}
