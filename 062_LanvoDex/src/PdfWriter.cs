/*
 * Collects named byte buffers and writes them as one container. The output is a header carrying
 * the constructor's length and the entry count, then one table record per entry (name, length,
 * offset, checksum), then each buffer followed by padding to 4-byte alignment. GetBuffer renders
 * the same output into memory.
 */
using System;
using System.Collections;
using System.IO;

internal class PdfWriter
{
	// Fields
	private readonly int maximumCharacter;
	private readonly OrderedHashtable fdfContainer;

	// Methods
	public PdfWriter(int length)
	{
		this.maximumCharacter = length;
		this.fdfContainer = new OrderedHashtable(true);
	}

	public void AddFdf(string fileName, byte[] fdfBuffer)
	{
		this.fdfContainer.Add(fileName, fdfBuffer);
		return;
	}

	public byte[] GetBuffer()
	{
		byte[] bytes;
		using (MemoryStream stream = new MemoryStream())
		{
			WriteFdf(stream);
			bytes = stream.ToArray();
		}

		return bytes;
	}

	public void WriteFdf(Stream destination)
	{
		PdfContext context = new PdfContext(destination);
		PdfXRefTableHeader header = new PdfXRefTableHeader();
		header.TrailerDictionaryVersion = this.maximumCharacter;
		header.RecordCount = (ushort) this.fdfContainer.Count;
		header.Export(context);
		// Data starts right after the record table, with 16 bytes allowed per record. If the
		// header ends at 12 and there are 3 entries, the first buffer's offset is 12 + 48 = 60.
		uint num = (uint) (destination.Position + (0x10 * this.fdfContainer.Count));
		long position = destination.Position;
		foreach (DictionaryEntry entry in this.fdfContainer)
		{
		  // Two cursors alternate: position is the next table slot and num is the next data
		  // offset. Each pass writes a record, jumps to num to write the data and padding, then
		  // saves where the next buffer will begin.
		  destination.Position = position;
		  byte[] data = (byte[]) entry.Value;
		  PdfXRefTableSubSectionRecord record = new PdfXRefTableSubSectionRecord();
		  record.FileName = (string) entry.Key;
		  record.Length = (uint) data.Length;
		  record.OffSet = num;
		  record.Checksum = PdfXRefTableSubSectionRecord.GetCheckSumByte(data);
		  record.Export(context);
		  position = destination.Position;
		  destination.Position = num;
		  context.Write(data, 0, data.Length);
		  this.CreateFdfRecordTrailer(context);
		  num = (uint) destination.Position;
		}
	}

	private void CreateFdfRecordTrailer(PdfContext context)
	{
		Utils.PadStreamToAlignment(context.GetStream(), 4);
	}
}
