// Rest of WorkbookOptions2 (src/WorkbookOptions2.cs), written from its callers.
using System;

internal partial class WorkbookOptions2
{
	// Set by the .xls reader when the compound file it reads holds the stream it looks up by name (RecordParser4.ReadDocument:
	// xjt(true)); the .xls writer (SpreadsheetWriter2) reads it back as xjs(): off, it drops that stream from the file it
	// writes; on, it keeps it, taking the streams from the built-in template when the file has none.
	private bool hasTemplateStream;

	internal void xjt(bool value)
	{
		hasTemplateStream = value;
	}

	internal bool xjs()
	{
		return hasTemplateStream;
	}
}
