internal partial class HeaderRecord : RecordBase {
    /// <summary>
    /// Major and Minor get and set the two 16-bit values that open the record. Deserialize and
    /// Serialize go through these accessors rather than the fields.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal short Major() {
        return major;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Major(short value) {
        major = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal short Minor() {
        return minor;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Minor(short value) {
        minor = value;
    }

    /// <summary>
    /// Size and Position are the two 32-bit values that follow. They are stored exactly as read and
    /// are not checked against the stream's actual length.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int Size() {
        return size;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Size(int value) {
        size = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Position() {
        return position;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Position(int value) {
        position = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal DataBlock Header() {
        return header;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Header(DataBlock value) {
        header = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal DataBlock Footer() {
        return footer;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Footer(DataBlock value) {
        footer = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal DataBlock Body() {
        return body;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Body(DataBlock value) {
        body = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal DataBlock Trailer() {
        return trailer;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Trailer(DataBlock value) {
        trailer = value;
    }

    /// <summary>
    /// Reads the fields in one fixed order that Serialize repeats exactly: two shorts, two ints
    /// through BinaryHelper, 10 skipped bytes, the four blocks from header to trailer, then 4
    /// skipped bytes. Reordering either method breaks round trips.
    /// </summary>
    protected override void Deserialize(System.IO.BinaryReader reader) {
        Major(reader.ReadInt16());
        Minor(reader.ReadInt16());
        Size(BinaryHelper.ReadInt32(reader));
        Position(BinaryHelper.ReadInt32(reader));
        // The 10 skipped bytes are dropped, and Serialize writes zeros in their place, so their
        // original contents do not survive a round trip.
        reader.ReadBytes(10);
        // Each block fills the DataBlock the constructor allocated. If a setter stored null in one
        // of them, this call throws.
        Header().Deserialize(reader);
        Footer().Deserialize(reader);
        Body().Deserialize(reader);
        Trailer().Deserialize(reader);
        reader.ReadBytes(4);
    }

    protected override void Serialize(System.IO.BinaryWriter writer) {
        writer.Write(Major());
        writer.Write(Minor());
        BinaryHelper.WriteValue(writer, Size());
        BinaryHelper.WriteValue(writer, Position());
        var padding = new byte[10];
        writer.Write(padding);
        Header().Serialize(writer);
        Footer().Serialize(writer);
        Body().Serialize(writer);
        Trailer().Serialize(writer);
        // Four zero bytes close the record, matching the 4 bytes Deserialize skips at the end.
        var trailingPadding = new byte[4];
        writer.Write(trailingPadding);
    }

    public HeaderRecord() {
        header = new DataBlock();
        footer = new DataBlock();
        body = new DataBlock();
        trailer = new DataBlock();
    }
}
