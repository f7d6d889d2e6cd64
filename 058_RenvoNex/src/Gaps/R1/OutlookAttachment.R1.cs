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
