/*
 * Wraps a RecordList2 behind a 16-bit flags word. Reading stores the flags and hands them to the
 * list before the list reads its own data. Writing emits the stored flags first, then the list.
 */
using System;
using System.IO;
internal partial class BodyRecord : SerializableBase {
    public RecordList2 Body {
        get { return body; }
        set { body = value; }
    }
    protected override void SerializeBody(System.IO.BinaryReader reader) {
        flags = reader.ReadUInt16();
        body.Flags = flags;
        body.Read(reader);
    }
    protected override void SerializeBody(System.IO.BinaryWriter writer) {
        writer.Write(flags);
        body.Write(writer);
    }
    public BodyRecord() {
        body = new RecordList2();
    }
}
