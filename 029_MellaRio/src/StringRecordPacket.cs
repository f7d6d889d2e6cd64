using System;

/// <summary>
/// Record type 516 carrying a cell position, a format index and optional text.
/// </summary>
internal class StringRecordPacket : RecordBase
{
	internal StringRecordPacket()
	{
		eml(516);
	}

	/// <summary>
	/// Empty text gives a 9-byte payload with zero length; otherwise 9 header bytes are followed by
	/// the encoded text.
	/// </summary>
	internal void WriteStringHeader(ushort row, ushort column, ushort formatIndex, string text)
	{
		if (text == "")
		{
			emh(9);
			emd = new byte[emg()];
			Array.Copy(BitConverter.GetBytes(row), 0, emd, 0, 2);
			Array.Copy(BitConverter.GetBytes(column), 0, emd, 2, 2);
			Array.Copy(BitConverter.GetBytes(formatIndex), 0, emd, 4, 2);
			return;
		}
		byte[] array = TextHelper.ayjo(text);
		emh((short)(9 + array.Length));
		emd = new byte[emg()];
		Array.Copy(BitConverter.GetBytes(row), 0, emd, 0, 2);
		Array.Copy(BitConverter.GetBytes(column), 0, emd, 2, 2);
		Array.Copy(BitConverter.GetBytes(formatIndex), 0, emd, 4, 2);
		Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, emd, 6, 2);
		// A byte count that differs from the character count marks the text as wide, for example
		// "ab" encoded as 4 bytes sets byte 8 to 1.
		if (text.Length != array.Length)
		{
			emd[8] = 1;
		}
		Array.Copy(array, 0, emd, 9, array.Length);
	}

	/// <summary>
	/// Overwrites bytes 2-3, the column slot, so a header must be written first.
	/// </summary>
	internal void SetStatus(ushort value)
	{
		Array.Copy(BitConverter.GetBytes(value), 0, emd, 2, 2);
	}
}
