/*
 * Fills one fixed 8-byte payload for a tagged record. The methods write overlapping offsets, so
 * byte 4 keeps whatever the last call wrote: WriteIndex followed by WriteEndMarker leaves 2.
 */
using System;

internal class CellRangeRecord2 : PacketBase
{
	internal CellRangeRecord2()
	{
		Tag(4102);
		Size(8);
		data = new byte[8];
	}

	internal void WriteEndMarker()
	{
		data[4] = 2;
	}

	internal void WriteRange(int first, int last)
	{
		data[0] = byte.MaxValue;
		data[1] = byte.MaxValue;
		// The ushort casts keep only the low 16 bits, so 70000 is stored as 4464.
		Array.Copy(BitConverter.GetBytes((ushort)first), 0, data, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)last), 0, data, 4, 2);
	}

	internal void WriteIndex(int index)
	{
		data[0] = byte.MaxValue;
		data[1] = byte.MaxValue;
		Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, 2, 2);
		data[4] = 1;
	}

	internal void WriteFlag(bool enabled)
	{
		if (enabled)
		{
			data[6] |= 1;
		}
	}

	internal void WriteRecordType(FunctionId id)
	{
		int kind = (int)id;
		switch (kind)
		{
		default:
			// The unsigned subtraction is at most 3 only for kinds 69 through 72. Negative kinds
			// wrap to large values and fall through to the marker bytes.
			if ((uint)(kind - 69) <= 3u)
			{
				throw new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			}
			data[4] = 253;
			data[5] = byte.MaxValue;
			break;
		case 0:
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
		case 10:
		case 11:
		case 14:
		case 15:
		case 16:
		case 17:
		case 18:
		case 19:
		case 20:
			throw new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		// Kinds 12 and 13 get the same two bytes as unlisted kinds outside 69..72.
		case 12:
		case 13:
			data[4] = 253;
			data[5] = byte.MaxValue;
			break;
		}
	}
}
