/*
 * Builds tag 2206 payloads that start with bytes 158, 8. Visibility and protection payloads put 10
 * or 12 at offset 12 and 4 at offset 18, then one property entry at offset 20.
 */
using System;

internal class RecordWriter6 : RecordBase
{
	internal RecordWriter6()
	{
		base.eml(2206);
	}

	internal void WriteBinaryPayload(byte[] data)
	{
		// For n data bytes the payload is 20 + n: the length goes at 12, the data at 16, and 4
		// trailing zero bytes follow.
		this.emh((short)(20 + data.Length));
		this.emd = new byte[this.emg()];
		this.emd[0] = 158;
		this.emd[1] = 8;
		Array.Copy(BitConverter.GetBytes(data.Length), 0, this.emd, 12, 4);
		Array.Copy(data, 0, this.emd, 16, data.Length);
	}

	internal void WriteVisibilityRecord(CellProperties properties)
	{
		// 30 = 20 header bytes + the 6-byte bool entry + 4 trailing bytes.
		this.emh(30);
		this.emd = new byte[this.emg()];
		this.emd[0] = 158;
		this.emd[1] = 8;
		int num = 12;
		this.emd[num] = 10;
		num += 6;
		this.emd[num] = 4;
		num += 2;
		RecordWriter6.WriteBoolRecord(!properties.IsFlagged(), 82, this.emd, num);
	}

	internal void WriteProtectionRecord(CellProperties properties)
	{
		// 32 = 20 header bytes + the 8-byte int entry + 4 trailing bytes.
		this.emh(32);
		this.emd = new byte[this.emg()];
		this.emd[0] = 158;
		this.emd[1] = 8;
		int num = 12;
		this.emd[num] = 12;
		num += 6;
		this.emd[num] = 4;
		num += 2;
		RecordWriter6.WriteIntRecord(properties.Index(), 81, this.emd, num);
	}

	/// <summary>
	/// Entry layout is type byte 4, id at +2 and the 4-byte value at +4; returns the entry length,
	/// 8.
	/// </summary>
	internal static int WriteIntRecord(int value, byte id, byte[] buffer, int offset)
	{
		buffer[offset] = 4;
		buffer[offset + 2] = id;
		Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset + 4, 4);
		return 8;
	}

	/// <summary>
	/// Writes type byte 2 and the id; returns the entry length, 6.
	/// </summary>
	internal static int WriteBoolRecord(bool value, byte id, byte[] buffer, int offset)
	{
		buffer[offset] = 2;
		buffer[offset + 2] = id;
		if (value)
		{
			buffer[offset + 4] = 0;
		}
		return 6;
	}
}
