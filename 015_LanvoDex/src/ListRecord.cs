/*
 * Version-tagged list that pairs 32-bit values with OptionalEntry records of fixed stride. After
 * reading each record, the reader seeks to the record's start plus GetVersion, so every record
 * consumes that many bytes whatever the entry itself read.
 */
using System.IO;
using System.Collections;
internal class ListRecord : ListRecord2 {
    internal ListRecord(long version) : base(version) {
        SetVersion(8L);
    }
    internal ListRecord() {
    }
    internal int DataSize {
        // Four bytes per offset and eight per length entry; for example, 2 offsets and 3 lengths
        // give 8 + 24 = 32.
        get { return Offsets.Count * 4 + Lengths.Count * 8; }
    }
    internal System.Collections.ArrayList Offsets {
        get { return entries; }
    }
    internal System.Collections.ArrayList Lengths {
        get { return items; }
    }
    protected override object ReadValue(System.IO.BinaryReader reader) {
        return BinaryHelper.ReadUInt32AsLong(reader);
    }
    protected override object ReadRecord(System.IO.BinaryReader reader) {
        long start = reader.BaseStream.Position;
        OptionalEntry entry = new OptionalEntry();
        entry.Read(reader);
        reader.BaseStream.Position = start + GetVersion();
        return entry;
    }
    protected override void WriteValue(System.IO.BinaryWriter writer, object value) {
        BinaryHelper.WriteInt32FromLong(writer, (long)value);
    }
    protected override void WriteRecord(System.IO.BinaryWriter writer, object value) {
        OptionalEntry entry = (OptionalEntry)value;
        entry.Write(writer);
    }
}
