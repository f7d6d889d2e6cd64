/*
 * Holds a 12-byte record made of one unsigned flag word and two signed integers at byte offsets 0,
 * 4 and 8, and copies it to and from a byte array through the RecordBase helpers.
 */
using WelriTec.Documents;
using System;
using System.Runtime.InteropServices;

[CLSCompliant(false)]
[StructLayout(LayoutKind.Explicit)]
internal class CharFormatInfo : RecordBase
{
	private const int Size = 12;

	[FieldOffset(0)]
	internal uint Flags;

	[FieldOffset(4)]
	internal int FirstValue;

	[FieldOffset(8)]
	internal int SecondValue;

	internal override int GetSize()
	{
		return 12;
	}

	internal override void Read(byte[] data, int offset)
	{
		// Each helper moves the local offset past the field it handles, so these three calls must
		// stay in this order to match the layout.
		Flags = RecordBase.ReadUInt32(data, ref offset);
		FirstValue = RecordBase.ReadInt32(data, ref offset);
		SecondValue = RecordBase.ReadInt32(data, ref offset);
	}

	internal override int Write(byte[] data, int offset)
	{
		RecordBase.WriteValue(data, ref offset, Flags);
		RecordBase.WriteValue(data, ref offset, FirstValue);
		RecordBase.WriteValue(data, ref offset, SecondValue);
		// Returns the number of bytes written, which equals GetSize.
		return 12;
	}
}
