/*
 * Decodes fixed-layout binary cell records into sheet cells. Each reader loads the payload into
 * the shared recordData and recordLength through ReadRecordPayload, checks its size with
 * HasPayload, then reads row, column, state and value at fixed offsets and applies them through
 * ResolveCellValue. ReadNameEntry instead passes the payload to the workbook and may consume one
 * following record to set the last hyperlink's screen tip.
 */
using System;
using System.Text;

internal partial class RecordParser4
{
	private bool HasPayload(int size)
	{
		// True only when the buffer holds the whole record and the record is at least size bytes,
		// so reads at offsets below size stay in bounds.
		return recordData != null && recordLength >= size && recordData.Length >= recordLength;
	}

	private void ReadFloatEntry(BinaryRecordReader reader)
	{
		ReadRecordPayload(reader);
		// 14 bytes cover the double at offsets 6 to 13.
		if (!HasPayload(14))
		{
			return;
		}
		ushort row = BitConverter.ToUInt16(recordData, 0);
		byte column = recordData[2];
		ushort state = BitConverter.ToUInt16(recordData, 4);
		double value = BitConverter.ToDouble(recordData, 6);
		Cell cell = ResolveCellValue(row, column);
		cell.SetState(state);
		cell.SetDoubleValue(value);
	}

	private void ReadNumericEntry(BinaryRecordReader reader)
	{
		ReadRecordPayload(reader);
		if (!HasPayload(10))
		{
			return;
		}
		ushort row = BitConverter.ToUInt16(recordData, 0);
		byte column = recordData[2];
		ushort state = BitConverter.ToUInt16(recordData, 4);
		int raw = BitConverter.ToInt32(recordData, 6);
		double value = 0d;
		// With bit 1 clear, the upper 30 bits become the high half of a double, so raw 0x3FF00000
		// gives 1.0. With bit 1 set, the shift gives an integer, so raw 4939 gives 1234, and bit 0
		// then turns it into 12.34.
		if ((raw & 2) == 0)
		{
			long bits = (raw & 4294967292L) << 32;
			value = BitConverter.Int64BitsToDouble(bits);
		}
		else
		{
			value = raw >> 2;
		}
		if ((raw & 1) != 0)
		{
			value /= 100d;
		}
		Cell cell = ResolveCellValue(row, column);
		cell.SetState(state);
		cell.SetDoubleValue(value);
	}

	private void ReadEntryTable(BinaryRecordReader reader)
	{
		ReadRecordPayload(reader);
		if (!HasPayload(6))
		{
			return;
		}
		ushort row = BitConverter.ToUInt16(recordData, 0);
		EnsureRecord(row);
		ushort firstColumn = BitConverter.ToUInt16(recordData, 2);
		// Entries are 6 bytes each from offset 4, state then value, for consecutive columns;
		// recordLength 18 gives 2 entries.
		int count = (recordLength - 6) / 6;
		for (int index = 0; index < count; index++)
		{
			ushort state = BitConverter.ToUInt16(recordData, 4 + 6 * index);
			int raw = BitConverter.ToInt32(recordData, 6 + 6 * index);
			double value = 0d;
			if ((raw & 2) == 0)
			{
				long bits = (raw & 4294967292L) << 32;
				value = BitConverter.Int64BitsToDouble(bits);
			}
			else
			{
				value = raw >> 2;
			}
			if ((raw & 1) != 0)
			{
				value /= 100d;
			}
			Cell cell = ResolveCellValue(row, firstColumn + index);
			cell.SetState(state);
			cell.SetDoubleValue(value);
		}
	}

	private void ReadIntEntry(BinaryRecordReader reader)
	{
		ReadRecordPayload(reader);
		if (!HasPayload(10))
		{
			return;
		}
		ushort row = BitConverter.ToUInt16(recordData, 0);
		byte column = recordData[2];
		ushort state = BitConverter.ToUInt16(recordData, 4);
		int value = BitConverter.ToInt32(recordData, 6);
		Cell cell = ResolveCellValue(row, column);
		cell.SetState(state);
		Drawings.Host.ReportEntry(cell, value);
	}

	private void ReadNameEntry(BinaryRecordReader reader)
	{
		ReadRecordPayload(reader);
		CurrentSheet.Workbook().aqyt(recordData);
		recordType = reader.ReadUInt16(headerBuffer);
		if (recordType != 2048)
		{
			// Steps back over the type just read so the next record is processed normally.
			reader.SkipBytes(-2);
			return;
		}
		ReadRecordPayload(reader);
		if (CurrentSheet.Workbook().Count == 0)
		{
			return;
		}
		if (recordData == null || recordData.Length < 12)
		{
			return;
		}
		Hyperlink hyperlink = CurrentSheet.Workbook().aqyr(CurrentSheet.Workbook().Count - 1);
		// The text starts at offset 10 and leaves out the final two bytes.
		hyperlink.ScreenTip(Encoding.Unicode.GetString(recordData, 10, recordData.Length - 12));
	}
}
