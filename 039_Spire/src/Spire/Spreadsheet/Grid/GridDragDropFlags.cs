/*
 * Drag-and-drop option bits combined with OR, where Disabled (0) clears them all; CheckRangeDim is
 * 0x100 although it is declared after OutlineAppendCols (0x1000).
 */
using System;

namespace Spire.Spreadsheet.Grid
{
	[Flags]
	public enum GridDragDropFlags
	{
		Disabled = 0,
		ColHeader = 1,
		RowHeader = 2,
		Multiple = 4,
		Text = 8,
		Styles = 0x10,
		Compose = 0x20,
		AutoScroll = 0x40,
		EdgeScroll = 0x80,
		NoAppendRows = 0x200,
		NoAppendCols = 0x400,
		OutlineAppendRows = 0x800,
		OutlineAppendCols = 0x1000,
		CheckRangeDim = 0x100,
		Move = 0x2000,
		Copy = 0x4000
	}
}
