/*
 * Record holding a 16-bit tag followed by a record group; the tag is handed to the group before
 * the group loads.
 */
using System.IO;

internal class MarkedRecord : BinaryRecord {
	private RecordGroup group = new RecordGroup();

	private ushort tag;

	protected override void Read(BinaryReader reader) {
		tag = reader.ReadUInt16();
		group.Tag = tag;
		group.Load(reader);
	}

	protected override void Write(BinaryWriter writer) {
        writer.Write(tag);
        group.Save(writer);
	}
}
