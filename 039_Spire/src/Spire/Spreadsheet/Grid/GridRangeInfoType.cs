/*
 * Range kind bits; Table is Rows plus Cols (2|4 = 6).
 */
using System;
using System.ComponentModel;

namespace Spire.Spreadsheet.Grid
{
	[Flags]
	public enum GridRangeInfoType
	{
		Empty = 0,
		Cells = 1,
		Rows = 2,
		Cols = 4,
		[Browsable(false)]
		Table = 6
	}
}
