internal partial class ProfileRecord : RecordBase {
    [System.Runtime.CompilerServices.SpecialName]
    public ProfileTag Tag() {
        return tag;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public long Offset() {
        return offset;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Offset(long value) {
        offset = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public long Length() {
        return length;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Length(long value) {
        length = value;
    }

    /// <summary>
    /// Accepts only a tag with version 0, record type 61460, instance 0 and length 8, and throws on
    /// any other value. Subclasses override this to accept a different record type.
    /// </summary>
    protected virtual void Validate() {
        int key = 12;
        if (Tag().Version() != 0
            || Tag().RecordType() != 61460
            || Tag().Instance() != 0
            || Tag().Length() != 8L) {
            throw new System.Exception(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        }
    }

    /// <summary>
    /// Validation runs right after the tag and before offset and length are read. A bad tag
    /// therefore stops reading with the stream just past the tag.
    /// </summary>
    protected override void Deserialize(System.IO.BinaryReader reader) {
        Tag().Deserialize(reader);
        Validate();
        Offset(BinaryHelper.ReadInt64(reader));
        Length(BinaryHelper.ReadInt64(reader));
    }

    /// <summary>
    /// Writing does no validation; Offset and Length are written as stored.
    /// </summary>
    protected override void Serialize(System.IO.BinaryWriter writer) {
        Tag().Serialize(writer);
        BinaryHelper.WriteValue(writer, Offset());
        BinaryHelper.WriteValue(writer, Length());
    }

    public ProfileRecord() {
    }
}
