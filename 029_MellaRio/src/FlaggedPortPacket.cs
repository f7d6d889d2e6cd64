using System;

internal class FlaggedPortPacket : RecordBase
{
	/// <summary>
	/// Payload is four bytes: port as a little-endian ushort in bytes 0-1, flag byte at 2.
	/// </summary>
	internal FlaggedPortPacket(bool enabled, int port)
	{
		eml(4163);
		emh(4);
		emd = new byte[4];
		if (!enabled)
		{
			emd[2] = 2;
		}
		else
		{
			emd[2] |= 1;
		}
		Array.Copy(BitConverter.GetBytes((ushort)port), 0, emd, 0, 2);
	}
}
