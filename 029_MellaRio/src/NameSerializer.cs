/*
 * Builds the payload of record 156 for a sheet. Byte 0 holds visibility: 0 if visible, 2 if very
 * hidden, otherwise 1, with bytes 1-3 left zero. The sheet index goes at offset 4. Then come a
 * generated string ending in the sheet index and the workbook name.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class NameSerializer : BiffRecord
{
	internal NameSerializer()
	{
		recordId = 156;
	}

	internal void SerializeName(PackageWriter4 A_0)
	{
		int num = 8;
		string text = RecordTableEnumerator.b("", 13) + A_0.SheetIndex;
		num += 4 + text.Length * 2;
		num += 4 + A_0.Workbook.GetName().Length * 2;
		data = new byte[num];
		if (A_0.Workbook.IsVisible())
		{
			data[0] = 0;
		}
		else if (A_0.Workbook.IsVeryHidden())
		{
			data[0] = 2;
		}
		else
		{
			data[0] = 1;
		}
		Array.Copy(BitConverter.GetBytes(A_0.SheetIndex), 0, data, 4, 4);
		int destinationIndex = 8;
		BinaryCodec.WriteString(data, ref destinationIndex, text);
		BinaryCodec.WriteString(data, ref destinationIndex, A_0.Workbook.GetName());
	}
}
