/*
 * Serializes a formula segment into a record 2171 whose body starts with bytes 123 and 8.
 * WriteHeaderRecord instead writes a fixed 18-byte body carrying an index.
 */
using System;
internal class SeriesRecord2 : PacketBase
{
	internal SeriesRecord2()
	{
		SetRecordType((short)2171);
	}

	internal void WriteCellRecord(SegmentReader reader)
	{
		FormulaRecord2 formula = reader.Source;
		// The size is 18+8+17 = 43 fixed bytes, plus the serialized array when one exists.
		int size = 18;
		size += 8;
		if (reader.ArrayValues != null)
		{
			size += reader.GetSerializedSize();
		}
		size += 17;
		SetSize((short)size);
		data = new byte[size];
		data[0] = 123;
		data[1] = 8;
		int offset = 12;
		offset += 4;
		System.Array.Copy(System.BitConverter.GetBytes((short)reader.Id), 0, data, offset, 2);
		offset += 2;
		System.Array.Copy(System.BitConverter.GetBytes((short)reader.State), 0, data, offset, 2);
		offset += 2;
		int kind;
		// A nonzero token kind forces type code 6; otherwise the formula's own kind is mapped.
		if ((int)formula.TokenKind() != 0)
		{
			kind = 6;
		}
		else
		{
			kind = (int)formula.Kind();
		}
		data[offset] = CellRecordWriter3.ToTypeCode((MellaRio.ComparisonOperatorType)kind);
		offset++;
		data[offset] = (byte)FormulaRecordWriter.GetPtgCode(formula);
		offset++;
		System.Array.Copy(System.BitConverter.GetBytes((ushort)formula.Depth()), 0, data, offset, 2);
		offset += 2;
		// Bit 1 of this flags byte is always set; bit 2 is added for a marked formula.
		data[offset] = 1;
		if (formula.IsMarked())
		{
			data[offset] |= 2;
		}
		offset++;
		// Without array values this byte stays zero and is skipped. With them it is set to 1 and
		// the array constant follows.
		if (reader.ArrayValues == null)
		{
			offset++;
		}
		else
		{
			data[offset] = 1;
			offset++;
			offset = FormulaRecordWriter.WriteArrayConstant(reader.ArrayHeader, reader.ArrayValues, data, offset);
		}
		offset = FormulaRecordWriter.WriteFormulaHeader(formula, data, offset);
	}

	internal void WriteHeaderRecord(int index)
	{
		SetSize(18);
		data = new byte[GetSize()];
		data[0] = 123;
		data[1] = 8;
		data[12] = 1;
		System.Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, data, 16, 2);
	}
}
