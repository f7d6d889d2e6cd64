using System;

/// <summary>
/// This record contains a single BYTE value.
/// </summary>
internal class SingleBytePacket : RecordBase
{
    /// <summary>
    /// CTor
    /// </summary>
	internal SingleBytePacket(byte value) : base()
	{
		// Record type 0x1021 with a two-byte payload; the second byte stays zero.
		eml(0x1021);
		emh(2);
		emd = new Byte[2];
		emd[0] = value;
	}
}
