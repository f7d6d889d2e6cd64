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
}
