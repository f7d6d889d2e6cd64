// Rest of RecordParser4's sheet reader (Reader.cs ParseRecords), written from the writers of the same records
//.
using System;

internal partial class RecordParser4
{
	// The zoom of the sheet's current view from its SCL record (160); Reader.cs sets it and zoomRead, FinishSheet applies it.
	private int sheetZoom;

	// At the sheet's EOF record: the SCL zoom (CacheWriter writes it from Worksheet2.Direction(), the zoom of the view
	// TextDirection() names) goes to the view the WINDOW2 and PLV records chose, now that both have been read.
	private void FinishSheet(bool zoomRead)
	{
		if (zoomRead)
		{
			CurrentSheet.SetDirection(sheetZoom);
		}
	}

	// FEAT record (2152) of a protected range, as StringTableRecord2.WriteStringTable writes it from a NameDefinition of
	// Worksheet2.Columns(): range count at 19, the ranges from 27 (FirstX, LastX, FirstY, LastY), then a flag (1 = the
	// trailing raw data is present), the password hash (SheetIndex) 4 bytes on, the title (length, high-byte flag, chars)
	// 4 bytes further, and the raw data after the title.
	private void ReadProtectionFeature()
	{
		NameDefinition definition = new NameDefinition(CurrentSheet.Columns());
		int count = BitConverter.ToUInt16(recordData, 19);
		int offset = 27;
		for (int i = 0; i < count; i++)
		{
			RangeBounds bounds = default(RangeBounds);
			bounds.FirstX = BitConverter.ToUInt16(recordData, offset);
			bounds.LastX = BitConverter.ToUInt16(recordData, offset + 2);
			bounds.FirstY = BitConverter.ToUInt16(recordData, offset + 4);
			bounds.LastY = BitConverter.ToUInt16(recordData, offset + 6);
			definition.AddArea(bounds);
			offset += 8;
		}
		bool hasRawData = recordData[offset] == 1;
		offset += 4;
		definition.SheetIndex = BitConverter.ToUInt16(recordData, offset);
		offset += 4;
		int length = BitConverter.ToUInt16(recordData, offset);
		bool unicode = recordData[offset + 2] == 1;
		offset += 3;
		if (unicode)
		{
			definition.Name = System.Text.Encoding.Unicode.GetString(recordData, offset, length * 2);
			offset += length * 2;
		}
		else
		{
			char[] chars = new char[length];
			for (int i = 0; i < length; i++)
			{
				chars[i] = (char)recordData[offset + i];
			}
			definition.Name = new string(chars);
			offset += length;
		}
		if (hasRawData)
		{
			definition.RawData = new byte[recordData.Length - offset];
			Array.Copy(recordData, offset, definition.RawData, 0, definition.RawData.Length);
		}
		CurrentSheet.Columns().Add(definition);
	}

	// FEAT record (2152) of ignored errors, as EntryListPacket.SerializeEntries writes it from a RecordList3 of
	// Worksheet2.PrintSetup: range count at 19, the ranges from 27 (FirstX, LastX, FirstY, LastY), then the flags.
	private void ReadErrorCheckFeature()
	{
		PrintSetup2 lists = CurrentSheet.PrintSetup2();
		RecordList3 list = lists[lists.AddItem()];
		int count = BitConverter.ToUInt16(recordData, 19);
		int offset = 27;
		for (int i = 0; i < count; i++)
		{
			RangeBounds bounds = default(RangeBounds);
			bounds.FirstX = BitConverter.ToUInt16(recordData, offset);
			bounds.LastX = BitConverter.ToUInt16(recordData, offset + 2);
			bounds.FirstY = BitConverter.ToUInt16(recordData, offset + 4);
			bounds.LastY = BitConverter.ToUInt16(recordData, offset + 6);
			list.Add(bounds);
			offset += 8;
		}
		list.flags = BitConverter.ToInt32(recordData, offset);
	}

	// The table feature record (2161, list type 5): its writer (PairWriter2's instance akkt, CacheWriter.WriteRecords) is
	// written nowhere, so its layout and the SheetRegion members it fills are not shown; the caller has read the record
	// and nothing of it is kept.
	private void ReadListFeatureHeader(BinaryRecordReader reader)
	{
	}

	// The table feature's continuation record (2162): no writer shows its layout and its table is not kept (see
	// ReadListFeatureHeader), so the record is skipped.
	private void ReadTableFeature(BinaryRecordReader reader)
	{
		recordLength = reader.ReadUInt16(headerBuffer);
		reader.SkipBytes(recordLength);
	}

	// The table's List12 record (2167, FormulaRecordWriter): it belongs to the SheetRegion the table feature record makes,
	// which is not read (see ReadListFeatureHeader), so the record is skipped.
	private void ReadListRecord(BinaryRecordReader reader)
	{
		recordLength = reader.ReadUInt16(headerBuffer);
		reader.SkipBytes(recordLength);
	}

	// PLV record (2187), as FormatRecord5.BuildFormatRecord writes it from the sheet: the page layout view's zoom
	// (Worksheet2.Margins2()[2]) at byte 12; byte 14 bit 0 = page layout view (TextDirection() VeryHidden), bit 1 =
	// IsRowSelectable().
	private void ReadPageLayoutView(BinaryRecordReader reader)
	{
		ReadRecordPayload(reader);
		int zoom = BitConverter.ToUInt16(recordData, 12);
		if (zoom != 0)
		{
			CurrentSheet.Margins2()[2] = zoom;
		}
		if ((recordData[14] & 1) != 0)
		{
			CurrentSheet.SetTextDirection(SheetState.VeryHidden);
		}
		CurrentSheet.SetRowSelectable((recordData[14] & 2) != 0);
	}
}
