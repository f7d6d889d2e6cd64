/*
 * Clipboard option bits combined with OR; for example, CopyText|PasteText is 1+4 = 5.
 */
using System;

namespace Spire.Spreadsheet.Grid
{
	[Flags]
	public enum CopyPaste
	{
		CopyText = 1,
		CopyCellData = 2,
		PasteText = 4,
		PasteCell = 8,
		CutText = 16,
		CutCell = 32,
		ExcludeCurrentCell = 64,
		IncludeStyle = 128,
		IncludeHeaders = 256,
		XmlCopyPaste = 512
	}
}
