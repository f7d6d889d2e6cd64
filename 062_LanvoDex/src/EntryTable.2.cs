/*
 * Keyed table whose keys are numbers encoded by NumberCodec and whose values are TableEntry
 * records, each read as a fixed-size slot; the base table calls these overrides for each key and
 * value.
 */
using System.IO;

internal class EntryTable : KeyValueTable {
	internal EntryTable(long capacity) : base(capacity) {
		SetKeySize(4L);
	}

	internal System.Collections.ArrayList Keys {
		get {
			return keys;
		}
	}

	internal System.Collections.ArrayList Values {
		get {
			return values;
		}
	}

	protected override object ReadKey(BinaryReader reader) {
        return NumberCodec.Read(reader);
	}

	protected override object ReadValue(BinaryReader reader) {
		long position = reader.BaseStream.Position;
		TableEntry entry = new TableEntry();
		entry.Load(reader);
        // Jumps to the slot's end however much Load consumed, so each value takes exactly
        // EntrySize() bytes and the next key starts in step.
        reader.BaseStream.Position = position + EntrySize();
		return entry;
	}

	protected override void WriteKey(BinaryWriter writer, object key) {
        // Key must be a boxed long; any other type fails the cast.
        NumberCodec.Write(writer, (long)key);
	}

	protected override void WriteValue(BinaryWriter writer, object value) {
		TableEntry entry = (TableEntry)value;
		entry.Save(writer);
	}
}
