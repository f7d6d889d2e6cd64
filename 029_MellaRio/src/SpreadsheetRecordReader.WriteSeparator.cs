// Written from its callers (SpreadsheetRecordReader.cs ReadRecords, SpreadsheetRecordReader.PositionRenderTarget ReadCellStyle), as the
// twin chart-substream reader does it (BiffSheetReader.cs ParseRecords / BiffSheetReader.9, out of the build):
// - the EOF record (0x0A) that ends the chart substream: its two-byte length (0) is stepped over (BiffSheetReader.9 EndSectionA)
//   before the read chart is settled;
// - a BOF record (0x809) met inside the chart substream: its length and 16-byte body are stepped over (EndSectionB);
// - a palette colour of a record: the 16-bit colour index at offset, looked up in the workbook palette (BiffSheetReader.9 /
//   SheetRecordReader.7 ReadPaletteColor; this reader's palette is formats, as ReadAreaColor uses it).
using System;
using System.Drawing;

internal partial class SpreadsheetRecordReader
{
	private void WriteSeparator()
	{
		reader.SkipBytes(2);
	}

	private void WriteDimensions()
	{
		reader.SkipBytes(18);
	}

	private Color ReadPaletteColor(byte[] data, int offset)
	{
		int index = BitConverter.ToInt16(data, offset);
		return formats.LookupColor(index);
	}
}
