/*
 * Reasons for scrolling the current cell into view, valued as bits (GridFocus 1, BeginEdit 2),
 * with Any as 0xFFF covering all twelve.
 */
using System;

namespace Spire.Spreadsheet.Grid
{
	public enum GridScrollCurrentCellReason
	{
		None,
		GridFocus,
		BeginEdit,
		KeyPress = 4,
		Modified = 8,
		Activate = 0x10,
		Click = 0x20,
		MoveTo = 0x40,
		Error = 0x80,
		Action = 0x100,
		ResizedCells = 0x200,
		FindText = 0x400,
		SynchronizeRecord = 0x800,
		Any = 0xFFF
	}
}
