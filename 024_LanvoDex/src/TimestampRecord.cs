/*
 * Reads and writes a record made of a marker byte that must be 2, an Int64 timestamp, and a
 * ReferenceTable built from that timestamp. WriteTo emits the same three parts in the same order.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class TimestampRecord : RecordBase {
    private long timestamp;
    private ReferenceTable file;

    internal long Timestamp {
        get { return timestamp; }
        set { timestamp = value; }
    }

    internal ReferenceTable File {
        get { return file; }
        set { file = value; }
    }

    public TimestampRecord() {
        file = new ReferenceTable();
    }

    protected override void ReadFrom(BinaryReader reader) {
        // Any other marker throws after only that one byte has been consumed.
        if (2 != reader.ReadByte()) {
            throw new Exception(PdfNamedAction.GetString("", 2));
        }
        Timestamp = BinaryHelper.ReadInt64(reader);
        // This replaces the constructor's table with one built from the timestamp just read,
        // before the table reads its own data.
        File = new ReferenceTable(Timestamp);
        File.Read(reader);
    }

    protected override void WriteTo(BinaryWriter writer) {
        if (File == null) {
            throw new Exception(PdfNamedAction.GetString("", 13));
        }
        writer.Write((byte)2);
        BinaryHelper.Write(writer, Timestamp);
        File.Write(writer);
    }
}
