/// <summary>
/// Eight-byte header of a 32-bit type followed by a 32-bit size, read and written in that order;
/// Type is another name for Kind.
/// </summary>
internal class RecordHeader2 : RecordBase2, IBinarySerializable {
    internal const int HeaderSize = 8;
    internal RecordHeader2() {
    }

    internal RecordHeader2(System.IO.BinaryReader reader) {
        Type = reader.ReadInt32();
        Size = reader.ReadInt32();
    }

    void IBinarySerializable.Write(System.IO.BinaryWriter writer) {
        writer.Write(Type);
        writer.Write(Size);
    }

    internal int Type {
        get {
            return Kind;
        }
        set {
            Kind = value;
        }
    }
}
