// OutlookAttachment's stores: the constructor makes them, GetRootStorage()/GetNamedProperties()
// return them; no half declares them.
internal partial class OutlookAttachment
{
    private VersionedPropertyStore rootStorage;
    private LongKeyDictionary namedProperties;
    // The message this attachment belongs to (SetDocument); SaveToStream writes an embedded message with it.
    private OutlookMessage2 sourceMessage;

    // The attachment's code page is the store's own (CodePageStore.CodePageValue, what CodePage reads).
    private int codePage
    {
        get { return CodePageValue; }
        set { CodePageValue = value; }
    }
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

    // TnefWriter's names for the same three (attachment data, file name, display name).
    public byte[] GetData()
    {
        return Item.Data;
    }

    public string GetFileName()
    {
        return Item.FileName;
    }

    public string GetDisplayName()
    {
        return Item.DisplayName;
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

// The coded names the .msg -> mail conversion (MessageConverter) reads an attachment by; its twin
// MimeConverter.ConvertAttachment reads the same values as LongFileName, FileName, Data, MimeTag
// and DisplayName.
internal partial class OutlookAttachment
{
    internal string __nd4735e3a265e16eee03f5971()
    {
        return Item.LongFileName;
    }

    internal string __n8527a891e224136950ff32ca()
    {
        return Item.FileName;
    }

    internal byte[] __n3fdba35f04dc8c462986c992()
    {
        return Item.Data;
    }

    internal string __n6b86b273ff34fce19d6b804e()
    {
        return Item.MimeTag;
    }

    internal string __n19581e27de7ced00ff1ce50b()
    {
        return Item.DisplayName;
    }
}
