/*
 * Escher property holding a 32-bit value, written as a 16-bit header followed by that value; Clone
 * copies the id, the blip flag and the value.
 */
using System;
using System.IO;

internal class FlaggedRecord : EscherPropertyBase
{
	private UInt32 flagValue;
	internal UInt32 FlagValue()
	{
		return flagValue;
	}
	internal void FlagValue(UInt32 value)
	{
		flagValue = value;
	}
	internal FlaggedRecord(int id, bool isBlipId, UInt32 value)
		: base(id, isBlipId)
	{
		flagValue = value;
	}
	/// <summary>
	/// The 16384 bit marks a blip id, so id 260 with the flag set writes header 16644.
	/// </summary>
	internal override void Write(Stream stream)
	{
		int header = this.Id();
		if(this.IsBlipId())
		{
			header |= 16384;
		}
		BinaryIoHelper.WriteInt16(stream, (Int16)header);
		BinaryIoHelper.WriteUInt32(stream, flagValue);
	}
	internal override EscherPropertyBase Clone()
	{
		return new FlaggedRecord(this.Id(), this.IsBlipId(), flagValue);
	}
}
