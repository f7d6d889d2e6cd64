using System;

/// <summary>
/// This record contains a single BYTE value.
/// </summary>
internal class SingleBytePacket : PacketBase
{
    /// <summary>
    /// CTor
    /// </summary>
	internal SingleBytePacket(byte value) : base()
	{
		// Record type 0x1021 with a two-byte payload; the second byte stays zero.
		Tag(0x1021);
		Size(2);
		data = new Byte[2];
		data[0] = value;
	}
}
