/*
 * Holds a fixed 12-byte record whose first two payload bytes repeat its code 2131 (0x0853) in
 * little-endian order, followed by either a row and column range or a single byte.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System;

namespace MellaRio.Core.Spreadsheet.Collections
{
	internal class DimensionsRecord : PacketBase
	{
		internal DimensionsRecord()
		{
			SetCode((short)2131);
		}

		internal void WriteBounds(int firstRow, int lastRow, int firstColumn, int lastColumn)
		{
			SetLength(12);
			Data = new byte[(int)GetLength()];
			Data[0] = 83;
			Data[1] = 8;
			// Each bound is truncated to 16 bits, so row 70000 is stored as 4464.
			Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, Data, 4, 2);
			Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, Data, 6, 2);
			Array.Copy(BitConverter.GetBytes((ushort)firstColumn), 0, Data, 8, 2);
			Array.Copy(BitConverter.GetBytes((ushort)lastColumn), 0, Data, 10, 2);
		}

		internal void WriteIndex(int index)
		{
			SetLength(12);
			Data = new byte[(int)GetLength()];
			Data[0] = 83;
			Data[1] = 8;
			// Only the low byte is kept, so 300 becomes 44.
			Data[4] = (byte)index;
		}

		internal void WriteBounds(int value)
		{
			SetLength(12);
			Data = new byte[(int)GetLength()];
			Data[0] = 83;
			Data[1] = 8;
			Data[4] = (byte)value;
		}
	}
}
