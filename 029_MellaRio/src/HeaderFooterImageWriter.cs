/*
 * Writes header/footer image data as chunked records in which every chunk, first or continuation,
 * carries the HeaderFooterImage type and starts with a fixed header, so the payload room per
 * record is the base 8224 limit minus that header's length.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
internal class HeaderFooterImageWriter : RecordChunkWriter
{
	public override int MaximumRecordSize => 8224 - HeaderFooterImageRecord.HeaderLength;

	public HeaderFooterImageWriter(RecordTable3 table)
		: base(table)
	{
		ContinueType = TBIFFRecord.HeaderFooterImage;
		RecordType = TBIFFRecord.HeaderFooterImage;
	}

	public override int Write(byte[] data, int offset, int count)
	{
		int chunks = 0;
		if (!WouldOverflow(count))
		{
			Output.Write(WritePosition, data, offset, count);
			Advance(count);
		}
		else
		{
			int end = offset + count;
			for (int current = offset; current < end; current += MaxChunkSize)
			{
				PatchRecordLength();
				CompleteRecord();
				chunks++;
				// Each new chunk repeats the header before its payload, so HeaderLength plus the
				// payload never exceeds 8224 bytes.
				Output.Write(WritePosition, HeaderFooterImageRecord.HeaderBytes, 0, HeaderFooterImageRecord.HeaderLength);
				Advance(HeaderFooterImageRecord.HeaderLength);
				int length = (end - current < MaxChunkSize) ? (end - current) : MaxChunkSize;
				Output.Write(WritePosition, data, current, length);
				Advance(length);
			}
		}
		PatchRecordLength();
		return chunks;
	}
}
