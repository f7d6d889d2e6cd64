// Rest of SpreadsheetRecordReader (the .xls chart-sheet record reader), written from its callers for the .xls load
//.
using System;

internal partial class SpreadsheetRecordReader
{
	// The chart BEGIN (0x1033) and END (0x1034) records carry no data (MS-XLS 2.4.15, 2.4.109); the callers count the
	// nesting depth themselves and call these to step over the record, as the readers step over any other record.
	private void WriteEndOfBlock()
	{
		this.recordLength = this.reader.ReadUInt16(this.buffer);
		this.reader.SkipBytes(this.recordLength);
	}

	private void WriteTerminator()
	{
		this.recordLength = this.reader.ReadUInt16(this.buffer);
		this.reader.SkipBytes(this.recordLength);
	}
}
