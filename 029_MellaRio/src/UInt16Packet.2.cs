using System;

internal class UInt16Packet : RecordBase
{
	internal UInt16Packet()
	{
		eml((short)22);
		emh(2);
		emd = new byte[2];
	}

	/// <summary>
	/// Byte order follows BitConverter, which is the machine's native order.
	/// </summary>
	internal void WriteUInt16(ushort value)
	{
		Array.Copy(BitConverter.GetBytes(value), 0, emd, 0, 2);
	}
}
