/*
 * Serializes a cell selection as record 152: kind at byte 0, then row, column and index at 4, 8
 * and 12, plus 16 bytes per range, so two ranges need 52 bytes.
 */
using System;

internal class HeaderRecord : BiffRecord
{
	internal HeaderRecord()
	{
		base.recordId = 152;
	}

	internal void WriteHeader(CellSelection selection)
	{
		base.data = new byte[20 + selection.Ranges2.Count * 16];
		base.data[0] = selection.Kind2;
		Array.Copy(BitConverter.GetBytes(selection.Row2), 0, base.data, 4, 4);
		Array.Copy(BitConverter.GetBytes(selection.Column2), 0, base.data, 8, 4);
		Array.Copy(BitConverter.GetBytes(selection.Index2), 0, base.data, 12, 4);
		BinaryCodec.WriteRegions(selection.Ranges2, base.data, 16);
	}
}
