/*
 * A fixed six-byte record with an explicit layout: a short at offset 0, a short at 2 and single
 * bytes at 4 and 5. KeyRaw and Key share offset 0, so writing one changes the other.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit), CLSCompliant(false)]
internal class PropertyRecord : RecordBase
{
	private const int Size = 6;

	[FieldOffset(0)]
	internal short KeyRaw;

	[FieldOffset(0)]
	internal short Key;

	[FieldOffset(2)]
	internal short ValueLow;

	[FieldOffset(4)]
	internal byte ValueByte3;

	[FieldOffset(5)]
	internal byte ValueByte4;

	internal override int GetSize
	{
		get
		{
			return 6;
		}
	}

	internal override void ReadFrom(byte[] data, int offset)
	{
		// Fields are read and written in layout order, with offset moved forward by ref, so data
		// needs six bytes from offset.
		this.Key = RecordBase.ᜄ(data, ref offset);
		this.ValueLow = RecordBase.ᜄ(data, ref offset);
		this.ValueByte3 = data[offset++];
		this.ValueByte4 = data[offset++];
	}

	internal override int WriteTo(byte[] data, int offset)
	{
		RecordBase.ᜀ(data, ref offset, this.Key);
		RecordBase.ᜀ(data, ref offset, this.ValueLow);
		data[offset++] = this.ValueByte3;
		data[offset++] = this.ValueByte4;
		// Returns the same fixed 6 as GetSize, whatever offset was given.
		return 6;
	}
}
