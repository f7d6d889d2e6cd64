// Written from its caller: Resources1436.bin's ReadRecord (the chart data-format reader) steps
// over the whole BEGIN/END block of a point index 0xFFFE as its twin BiffSheetReader.ParseRecord does with ReadRecords:
// BEGIN (4147) and END (4148) are counted until the depth is back to 0, any other record is skipped by its length.
using System.IO;

internal partial class SpreadsheetRecordReader
{
	private void ReadNextRecord()
	{
		int depth = 0;
		while (true)
		{
			this.recordId = this.reader.ReadUInt16(this.buffer);
			ushort id = this.recordId;
			if ((id == 10) || (id == 574))
			{
				throw new IOException();
			}
			switch (id)
			{
				case 4147:
					this.WriteEndOfBlock();
					depth++;
					break;
				case 4148:
					this.WriteTerminator();
					depth--;
					if (depth == 0)
					{
						return;
					}
					break;
				default:
					this.recordLength = this.reader.ReadUInt16(this.buffer);
					this.reader.SkipBytes(this.recordLength);
					break;
			}
		}
	}
}
