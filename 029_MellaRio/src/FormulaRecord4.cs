/*
 * Builds the tag-2171 record for a formula cell. WriteFormula sizes the buffer from fixed parts
 * plus the length of any state entries. It then writes the header, the state's position and state,
 * the encoded kind, token size, cell position and flags, the optional entry values and finally the
 * tokens. WriteSheetIndex builds a separate fixed 18-byte form.
 */
using System;

internal class FormulaRecord4 : PacketBase
{
	internal FormulaRecord4()
	{
		Tag(2171);
	}

	internal void WriteFormula(ContainerState state)
	{
		FormulaCell3 cell = state.Item;
		// The size is 18 + 8 + 17 plus the entries' length, so 43 bytes when there are no entries.
		int num = 18;
		num += 8;
		if (state.Entries != null)
		{
			num += state.ComputeLength();
		}
		num += 17;
		Size((short)num);
		data = new byte[num];
		data[0] = 123;
		data[1] = 8;
		int num2 = 12;
		num2 += 4;
		Array.Copy(BitConverter.GetBytes((short)state.Position), 0, data, num2, 2);
		num2 += 2;
		Array.Copy(BitConverter.GetBytes((short)state.State), 0, data, num2, 2);
		num2 += 2;
		byte[] bytedata = data;
		int num3 = num2;
		// A nonzero ValueType replaces the cell's own kind with 6 before it is encoded.
		int num4 = (cell.ValueType == 0) ? (int)cell.Kind : 6;
		bytedata[num3] = SegmentWriter.EncodeKind((PhaseKind)num4);
		num2++;
		data[num2] = (byte)RecordWriter4.GetTokenSize(cell);
		num2++;
		Array.Copy(BitConverter.GetBytes((ushort)cell.Position), 0, data, num2, 2);
		num2 += 2;
		// Bit 0 of this flag byte is always set; bit 1 is added for shared cells.
		data[num2] = 1;
		if (cell.IsShared)
		{
			data[num2] |= 2;
		}
		num2++;
		// A marker byte of 1 precedes the entry values. Without entries that byte stays zero and
		// is skipped, so the tokens start at the same relative place either way.
		if (state.Entries != null)
		{
			data[num2] = 1;
			num2++;
			num2 = RecordWriter4.WriteValue(state.Writer, state.Entries, data, num2);
		}
		else
		{
			num2++;
		}
		num2 = RecordWriter4.WriteTokens(cell, data, num2);
	}

	/// <summary>
	/// Shares the first bytes of WriteFormula's header, sets byte 12 and stores the sheet index at
	/// bytes 16–17.
	/// </summary>
	internal void WriteSheetIndex(int sheetIndex)
	{
		Size(18);
		data = new byte[Size()];
		data[0] = 123;
		data[1] = 8;
		data[12] = 1;
		Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, this.data, 16, 2);
	}
}
