/// <summary>
/// Record of an id and three strings, read from and written to a binary stream after a leading
/// 32-bit size.
/// </summary>
internal class StringRecord {
    internal int Id;
    internal string Key = "";
    internal string Label = "";
    internal string Note = "";
    internal StringRecord(int id, string key, string label) {
        Id = id;
        Key = key;
        Label = label;
    }

    internal StringRecord(System.IO.BinaryReader reader) {
        // The leading size is skipped, and only the low 16 bits of the id are kept, so 0x12345
        // reads as 0x2345.
        reader.ReadInt32();
        Id = reader.ReadInt32() & 65535;
        Key = StringIO.qab(reader);
        Label = StringIO.qab(reader);
        Note = StringIO.qab(reader);
    }

    internal void Write(System.IO.BinaryWriter writer) {
        // The size counts the 4-byte id plus the value the StringIO.qab overload returns for each
        // of the three strings.
        int size = 4 + StringIO.qab(Key) + StringIO.qab(Label) + StringIO.qab(Note);
        writer.Write(size);
        writer.Write(Id);
        StringIO.qab(writer, Key);
        StringIO.qab(writer, Label);
        StringIO.qab(writer, Note);
    }

    public override string ToString() {
        string format = WelriTec.BookmarkStart.b("", 7);
        object[] args = new object[] { Id, Key, Label, Note };
        return string.Format(format, args);
    }
}
