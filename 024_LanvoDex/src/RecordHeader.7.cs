/*
 * Reads and writes four header fields in a fixed order: field1, a 32-bit Version, field2 and
 * field3. Read takes field3 through hnu, while Write uses hnt for every helper field.
 */
using System;

internal partial class RecordHeader : SerializableBase {
    internal int Version {
        get { return version; }
        set { version = value; }
    }

    protected override void Read(System.IO.BinaryReader reader) {
        field1 = BinaryHelpers.hnv(reader);
        Version = reader.ReadInt32();
        field2 = BinaryHelpers.hnv(reader);
        field3 = BinaryHelpers.hnu(reader);
    }

    protected override void Write(System.IO.BinaryWriter writer) {
        BinaryHelpers.hnt(writer, field1);
        writer.Write(Version);
        BinaryHelpers.hnt(writer, field2);
        BinaryHelpers.hnt(writer, field3);
    }
}
