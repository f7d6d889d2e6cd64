/*
 * Call InitializePayload before SetAddress, because SetAddress writes a 16-bit value at offset 6
 * of the ten-byte payload that InitializePayload creates.
 */
using System;

internal class StatusPacket : RecordBase
{
    /// <summary>
    /// Ctor
    /// </summary>
	internal StatusPacket() : base()
	{
		eml(0x1022);
	}
	internal void InitializePayload()
	{
		emh(10);
		emd = new Byte[10];
		emd[8] = 15;
	}

    internal void SetAddress(int value)
	{
		Array.Copy(BitConverter.GetBytes((UInt16)value),0,this.emd,6,2);
	}
}
