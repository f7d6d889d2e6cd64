/*
 * Flag bits for the kinds of selection allowed, combined with OR; Any is 255, the low eight bits.
 */
using System;
using System.ComponentModel;

namespace Spire.Spreadsheet.Grid
{
	[Flags]
	public enum GridSelectionFlags
	{
		None = 0,
		Row = 1,
		Column = 2,
		Table = 4,
		Cell = 8,
		Multiple = 0x10,
		Shift = 0x20,
		Keyboard = 0x40,
		MixRangeType = 0x100,
		[Browsable(false)]
		Any = 255
	}
}
