// OutlookAttachment's stores: the constructor makes them, GetRootStorage()/GetNamedProperties()
// return them; no half declares them.
internal partial class OutlookAttachment
{
    private VersionedPropertyStore rootStorage;
    private LongKeyDictionary namedProperties;
}

// The attachment's raw bytes (the attach-data property), as SaveToFile reads them.
internal partial class OutlookAttachment
{
    internal byte[] GetAttachmentBytes()
    {
        return ((RenvoNex.Outlook.IOutlookAttachment)this).Data;
    }
}

// The names MimeConverter and NameIdEntry (written against the other rendering's attachment) call;
// each forwards to the member doing that work here.
internal partial class OutlookAttachment
{
    private RenvoNex.Outlook.IOutlookAttachment Item
    {
        get { return this; }
    }

    public LongKeyDictionary GetRecords()
    {
        return GetEntries();
    }

    public EmbeddedMessage2 GetEmbeddedObject()
    {
        return GetEmbeddedMessage();
    }

    public byte[] Data()
    {
        return Item.Data;
    }

    public string LongFileName()
    {
        return Item.LongFileName;
    }

    public string FileName()
    {
        return Item.FileName;
    }

    public string DisplayName()
    {
        return Item.DisplayName;
    }

    public string MimeTag()
    {
        return Item.MimeTag;
    }

    // A record read from storage goes into both tables (the other copy's StoreRecord).
    internal void StoreRecord(PropertyValue item, long typeCode, long key)
    {
        WriteRecord(item, typeCode, key);
    }

    public string ReadRawString(long key)
    {
        return ReadString(key);
    }

    internal int currentCodePage
    {
        get { return this.CodePageValue; }
        set { this.CodePageValue = value; }
    }
}
