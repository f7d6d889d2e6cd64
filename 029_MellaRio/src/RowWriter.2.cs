/*
 * Builds binary payloads for record code 2171. Both payloads start with the same two bytes.
 * WriteRecord packs a formula entry and its optional format; WriteVersion writes a fixed 18-byte
 * payload carrying an id.
 */
using System;

internal class RowWriter : PacketBase
{
	#region Constructors

	internal RowWriter()
	{
		SetRecordCode(2171);
	}

	#endregion

	#region Methods

	internal void WriteRecord(RecordSource2 source)
	{
		FormulaCell chart = source.Formula;
		// Size is 18 + 8 + 17 = 43 bytes, plus the format size when a format is present.
		int num = 18;
		num += 8;
		if (source.Format != null)
		{
			num += source.GetFormatSize();
		}
		num += 17;

		SetLength((short) num);
		Data = new byte[num];
		Data[0] = 123;
		Data[1] = 8;
		int offset = 12;
		offset += 4;
		Array.Copy(BitConverter.GetBytes((short) source.Id), 0, Data, offset, 2);
		offset += 2;
		Array.Copy(BitConverter.GetBytes((short) source.Index), 0, Data, offset, 2);
		offset += 2;
		// Any non-zero category forces kind 6.
		int kind = (int) chart.Category() == 0 ? (int) chart.Kind() : 6;
		Data[offset] = ((byte) RowSetWriter.GetOperatorCode((ValueKind8) kind));
		offset++;
		Data[offset] = ((byte) CellRecord6.GetTemplateIndex(chart));
		offset++;
		Array.Copy(BitConverter.GetBytes((ushort) chart.Offset()), 0, Data, offset, 2);
		offset += 2;
		// Bit 0 is always set; bit 1 marks a shared formula.
		Data[offset] = 1;
		if (chart.IsShared())
		{
			Data[offset] |= 2;
		}
		offset++;
		if (source.Format != null)
		{
			Data[offset] = 1;
			offset++;
			offset = CellRecord6.WriteFormat(source.Owner, source.Format, Data, offset);
		}
		else
		{
			// With no format, the presence byte is skipped and left zero.
			offset++;
		}
		offset = CellRecord6.WriteTemplateParameters(chart, Data, offset);
	}

	internal void WriteVersion(int id)
	{
		SetLength(18);
		Data = new byte[GetLength()];
		Data[0] = 123;
		Data[1] = 8;
		Data[12] = 1;
		// Writes the id as two bytes at offsets 16–17, in the machine's byte order.
		Array.Copy(BitConverter.GetBytes((ushort)id), 0, Data, 16, 2);
	}

	#endregion
}
