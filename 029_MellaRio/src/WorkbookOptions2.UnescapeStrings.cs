// Rest of WorkbookOptions2 (src/WorkbookOptions2.cs), written from its callers.
using System;

internal partial class WorkbookOptions2
{
	// Raised while an .xlsx package is loaded (SessionRunner.RunSession, as its other rendering ScopedRunner raises
	// ahgo().abxj): the formula string encoders (RecordEncoder.WriteCellValue, 9.lonow, as CellReferenceParser.3 reads abxj) then
	// unescape the string literals of the formulas they read (CellTokenMapper.UnescapeName) before they encode them.
	internal bool UnescapeStrings;
}
