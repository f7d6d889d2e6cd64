/*
 * Flag bits choosing what a resize-to-fit pass includes or keeps, combinable with OR.
 */
using System;

namespace Spire.Spreadsheet.Grid
{
	[Flags]
	public enum GridResizeToFitOptions
	{
		None = 0,
		ResizeCoveredCells = 1,
		NoShrinkSize = 2,
		IncludeHeaders = 4,
		IncludeCellsWithinCoveredRange = 8,
		IncludeHiddenCells = 0xA
	}
}
