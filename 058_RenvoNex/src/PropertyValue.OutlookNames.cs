// The names OutlookMessage2 reads a property by (as the named-property entries it merges).
internal partial class PropertyValue
{
    public long GetTag()
    {
        return Tag();
    }

    // The value type: the low 16 bits of the tag.
    public int GetKind()
    {
        return Id();
    }

    public byte[] GetData()
    {
        return Data();
    }

    // The property id: the high 16 bits of the tag (0x8000 and up for named properties).
    public long GetPropertyId()
    {
        return TagHighWord();
    }

    public long PropertyId()
    {
        return TagHighWord();
    }

    // The coded names BlobStore (a pst store/folder's text and blob properties) and the .msg readers (MessageConverter,
    // MessageWriter2.2) call a value by: its bytes, its text by its own string type (PT_UNICODE as UTF-16, PT_STRING8 as
    // ASCII, as ToString2 reads strings; BlobStore.WriteText writes them back with the same two encodings), a new byte value.
    public byte[] __n535fa30d7e25dd8a49f15367()
    {
        return Data();
    }

    public string __n4a44dc15364204a80fe80e90()
    {
        return ReadMultiValueText();
    }

    internal void ayj(byte[] value)
    {
        SetDataReference(value);
    }

    // The value as text by its type (ToString2's switch), as the twin MapiProperty's ToString override forwards to its
    // ToString3: the section readers take string values with GetEntry(tag).ToString().
    public override string ToString()
    {
        return ToString2();
    }
}
