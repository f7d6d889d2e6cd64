/*
 * Encodes a PivotRange as a two-byte record tagged 216, packing its auto flags and group level
 * into the first byte.
 */
using MellaRio.Core.Converter.Spreadsheet.PivotTable;
using System;

internal class PivotRangeRecord : PacketBase
{
	internal PivotRangeRecord(PivotRange range)
	{
		Tag(216);
		Size(2);
		data = new byte[2];
		byte b = 0;
		if (range.autoStart)
		{
			b = (byte)(b | 1u);
		}
		if (range.autoEnd)
		{
			b = (byte)(b | 2u);
		}
		int level = SpreadsheetCodec.KindToInt(range.groupLevel);
		b = (byte)(b | (uint)(level << 2));
		Array.Copy(range.flagBytes, data, 2);
		// This overwrites the first byte copied from flagBytes, so only its second byte is kept.
		data[0] = b;
	}
}
