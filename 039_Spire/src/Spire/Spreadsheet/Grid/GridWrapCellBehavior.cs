/*
 * Wrap behaviour bits (row 1, grid 2, next control 4), combinable with OR.
 */
using System;

namespace Spire.Spreadsheet.Grid
{
	[Flags]
	public enum GridWrapCellBehavior
	{
		None = 0,
		WrapRow = 1,
		WrapGrid = 2,
		NextControlInForm = 4
	}
}
