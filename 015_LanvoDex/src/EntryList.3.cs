/*
 * Reads and writes a list of SprmRecord entries framed by a 16-bit byte count that covers the
 * entries but not the count itself.
 */
using System.IO;

internal partial class EntryList : RecordBase2 {
	
	internal EntryList() {
		entries = new System.Collections.ArrayList();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Collections.ArrayList Entries() {
		return entries; }
	protected override void ReadContent(System.IO.BinaryReader reader) {
		short length = reader.ReadInt16();
		// Records are read until the position reaches the counted end, so a count of 0 reads none.
		long end = reader.BaseStream.Position + length;
		
		while (reader.BaseStream.Position < end) {
		    SprmRecord record = new SprmRecord();
		    record.__n5feceb66ffc86f38d952786c(reader);
		    Entries().Add(record);
		}
	}
	protected override void WriteContent(System.IO.BinaryWriter writer) {
		long end;
		long start = writer.BaseStream.Position;
		writer.Write((short) (0));
		
		foreach (SprmRecord record in Entries()) {
		    record.__n353767b239099863e13ca954(writer);
		}
		end = writer.BaseStream.Position;
		// Back-patching needs a seekable stream: 10 bytes of entries give end - start = 12 and a
		// stored count of 10.
		writer.BaseStream.Position = start;
		writer.Write((short) (end - start - 2));
		writer.BaseStream.Position = end; }
}
