/*
 * Reads and writes a fixed 12-byte record: a 16-bit version, a signed 32-bit offset, a 16-bit
 * reserved value and a 32-bit extra value.
 */
using System.IO;
using System.Windows;

internal partial class HeaderRecord : RecordBase2 {

	[System.Runtime.CompilerServices.SpecialName]
	internal int Offset() {
		return offset; }

	[System.Runtime.CompilerServices.SpecialName]
	internal void Offset(int value) {
		offset = value; }
	protected override void ReadContent(System.IO.BinaryReader reader) {
		version = ByteUtils.ReadUInt16(reader);
		Offset(reader.ReadInt32());
		reserved = ByteUtils.ReadUInt16(reader);
		extra = ByteUtils.ReadUInt32(reader); }
	protected override void WriteContent(System.IO.BinaryWriter writer) {
		// Field order must match ReadContent.
		ByteUtils.WriteUInt16(writer, version);
		writer.Write(Offset());
		ByteUtils.WriteUInt16(writer, reserved);
		ByteUtils.WriteUInt32(writer, extra); }
}
