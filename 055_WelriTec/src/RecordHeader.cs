/*
 * A fixed 6-byte binary record: two 16-bit values, then a Tag byte and a Mark byte, read and
 * written in that order. Explicit layout puts Combined and Low at the same offset 0, so setting
 * either one changes the other.
 */
using System;
using System.Runtime.InteropServices;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
[System.CLSCompliant(false)]
internal class RecordHeader
	: BinaryRecordBase {
	private const int HeaderSize = 6;

	[System.Runtime.InteropServices.FieldOffset(0)]
	internal short Combined;
	[System.Runtime.InteropServices.FieldOffset(0)]
	internal short Low;
	[System.Runtime.InteropServices.FieldOffset(2)]
	internal short High;
	[System.Runtime.InteropServices.FieldOffset(4)]
	internal byte Tag;
	[System.Runtime.InteropServices.FieldOffset(5)]
	internal byte Mark;

	internal override int SerializedSize {
		get {
			return HeaderSize;
		}
	}

	/// <summary>
	/// The offset is a local copy, so the caller must add SerializedSize itself to move past the
	/// record.
	/// </summary>
	internal override void Read(byte[] data, int offset) {
		Low = BinaryRecordBase.ReadInt16(data, ref offset);
		High = BinaryRecordBase.ReadInt16(data, ref offset);
		Tag = data[offset];
		offset++;
		Mark = data[offset];
		offset++;
	}

	/// <summary>
	/// Returns the number of bytes written, always 6, so the caller can advance by it.
	/// </summary>
	internal override int Write(byte[] data, int offset) {
		BinaryRecordBase.WriteInt16(data, ref offset, Low);
		BinaryRecordBase.WriteInt16(data, ref offset, High);
		data[offset] = Tag;
		offset++;
		data[offset] = Mark;
		offset++;
		return HeaderSize;
	}
}
