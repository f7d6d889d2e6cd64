using System;

/// <summary>
/// Fixed 8-byte record 128; each setter writes one slot at its own offset.
/// </summary>
internal class ShortFieldPacket : RecordBase
{
	internal ShortFieldPacket()
	{
		eml(128);
		emh(8);
		emd = new byte[8];
	}

	internal void SetPayloadWord(ushort value)
	{
		Array.Copy(BitConverter.GetBytes(value), 0, emd, 2, 2);
	}

	internal void SetPayloadByte(byte value)
	{
		emd[6] = value;
	}

	internal void SetLeadingWord(ushort value)
	{
		Array.Copy(BitConverter.GetBytes(value), 0, emd, 0, 2);
	}

	internal void SetLeadingByte(byte value)
	{
		emd[4] = value;
	}
}
