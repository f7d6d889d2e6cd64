/*
 * Reads and writes a PapxEntry preceded by one or two size bytes, and the second byte is present
 * only when the first is 0.
 */
using System.IO;

internal partial class ValueRecord : RecordBase2 {
	
	public ValueRecord() {
		recordArray = new PapxEntry();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal short Primary() {
		return (primary); }

	[System.Runtime.CompilerServices.SpecialName]
	internal void Primary(short value) {
		primary = value; }

	[System.Runtime.CompilerServices.SpecialName]
	internal short Secondary() {
		return secondary; }

	[System.Runtime.CompilerServices.SpecialName]
	internal void Secondary(short value) {
		secondary = value; }
	protected override void ReadContent(System.IO.BinaryReader reader) {
		Primary(ByteUtils.ReadByte(reader));
		if (0 == Primary()) {
			Secondary(ByteUtils.ReadByte(reader));
		}
		// Primary 3 passes 5; Primary 0 with Secondary 4 passes 8.
		recordArray.yth(Primary() != 0 ? 2 * Primary() - 1 : 2 * Secondary());
		recordArray.__n5feceb66ffc86f38d952786c(reader); }
	protected override void WriteContent(System.IO.BinaryWriter writer) {
		// Writing always uses the one-byte form: a ytj() of 5 gives Primary 3 by integer division,
		// and no Secondary byte is written.
		Primary((short)(recordArray.ytj() / 2 + 1));
		ByteUtils.WriteByte(writer, Primary());
		recordArray.__n353767b239099863e13ca954(writer); }
}
