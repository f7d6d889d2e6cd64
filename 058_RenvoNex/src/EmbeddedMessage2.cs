using System.IO;

/// <summary>
/// An attachment's embedded object, stored under PR_ATTACH_DATA_OBJ: the object's bytes (an
/// embedded .msg, or an OLE compound file), its own entries (the embedded message's property values
/// keyed by tag, or the OLE storage's streams keyed by index and named after the stream) and the
/// format of its storage (DocumentFormat.Outlook for a message, else the OLE storage's class id).
/// OutlookAttachment, TnefMessage and PstStore fill it; OutlookMessage2 writes it back into the
/// attachment's "__substg1.0_3701000D" storage.
/// </summary>
internal class EmbeddedMessage2 : PropertyValue, IRangeCursor
{
    private readonly LongKeyDictionary properties = new LongKeyDictionary();
    private DocumentFormat format = DocumentFormat.None;
    private readonly System.Collections.Generic.List<object> objectValues = new System.Collections.Generic.List<object>();

    public EmbeddedMessage2(long propertyTag)
        : base(propertyTag, null)
    {
    }

    public LongKeyDictionary GetProperties()
    {
        return properties;
    }

    public LongKeyDictionary GetChildren()
    {
        return properties;
    }

    /// <summary>
    /// The entries that a .msg storage keeps in their own "__substg1.0_" streams: strings, binary,
    /// objects, class ids and every multi-valued property. Fixed-size values live only in the
    /// property stream.
    /// </summary>
    public LongKeyDictionary GetStreamProperties()
    {
        LongKeyDictionary result = new LongKeyDictionary();
        foreach (long tag in properties.GetKeys())
        {
            long type = tag & 0xFFFF;
            if ((type & PropertyValue.MultiValueFlag) != 0 || type == PropertyValue.AnsiStringType || type == PropertyValue.UnicodeStringType
                || type == PropertyValue.BinaryType || type == PropertyValue.ObjectType || type == PropertyValue.GuidType)
                result.Set(tag, properties.GetEntry(tag));
        }
        return result;
    }

    public void SetFormat(DocumentFormat value)
    {
        format = value;
    }

    public DocumentFormat GetFormat()
    {
        return format;
    }

    /// <summary>True when the object is an embedded Outlook message (its entries are message properties).</summary>
    public bool IsPropertyBased()
    {
        return DocumentFormat.Outlook.Equals(format);
    }

    public bool IsEmbeddedMessage()
    {
        return IsPropertyBased();
    }

    public bool IsMessage()
    {
        return IsPropertyBased();
    }

    /// <summary>The entries (for an OLE object its streams, keyed by index).</summary>
    public LongKeyDictionary GetStreams()
    {
        return properties;
    }

    // The coded names the msg -> mail conversion (MessageConverter) calls the same members by.
    public bool njn()
    {
        return IsPropertyBased();
    }

    public LongKeyDictionary njp()
    {
        return properties;
    }

    /// <summary>
    /// The handler for one entry of the object's storage (KeyedSegment loads each child entry through
    /// it), found by entry name as MsgReader and CodePageStore.FindEntry find them.
    /// </summary>
    public IRemoteEntity GetEntry(string key)
    {
        return MsgNodeFactory.GetInstance().Lookup(key);
    }

    /// <summary>
    /// The values the object's format handler gives when the storage is read (KeyedSegment adds its
    /// header first, then its label).
    /// </summary>
    public void AddValue(object value)
    {
        objectValues.Add(value);
    }

    /// <summary>
    /// The object's name: the label its format handler gave (the second value added), or null when no
    /// handler named it (MessageConverter then keeps the file name it has).
    /// </summary>
    public string ObjectName()
    {
        return objectValues.Count > 1 ? objectValues[1] as string : null;
    }

    // The coded name MessageConverter calls ObjectName by.
    public string njr()
    {
        return ObjectName();
    }

    public bool IsLoaded()
    {
        return properties.Count > 0;
    }

    /// <summary>
    /// The embedded message's "__properties_version1.0" stream: the message's own property stream
    /// with the 24-byte header an embedded message storage has (the top-level header's last 8
    /// reserved bytes dropped).
    /// </summary>
    public MemoryStream GetPropertyStream(OutlookMessage2 message)
    {
        MemoryStream top = (MemoryStream)message.GetPropertyStore().GetState();
        byte[] bytes = top.ToArray();
        MemoryStream result = new MemoryStream();
        if (bytes.Length < 32)
        {
            result.Write(bytes, 0, bytes.Length);
            return result;
        }
        result.Write(bytes, 0, 24);
        result.Write(bytes, 32, bytes.Length - 32);
        return result;
    }

    // IRangeCursor: KeyedSegment loads the entries of the object's storage into it through the entry
    // handlers. Property values land in the entries by tag or key (KeyedLabel gives "\x01Ole",
    // "\x01CompObj", "CONTENTS" and "MailStream" the keys 1 to 4, which OutlookAttachment and
    // MessageConverter read back), as CodePageStore keeps them. The property stream, recipient,
    // attachment and named-property storages of an embedded message are not kept apart: the storage
    // is kept whole in the data its format handler serializes, and OutlookMessage2.FromStream reads
    // the message from there.
    LongKeyDictionary IRangeCursor.Entries
    {
        get { return properties; }
    }

    LongKeyDictionary IRangeCursor.GetEntries()
    {
        return properties;
    }

    void IRangeCursor.Write(PropertyValue value, long flags, long tag)
    {
        properties.Put(tag, value);
    }

    void IRangeCursor.MoveTo(PropertyValue value, long flags, long tag)
    {
        properties.Put(tag, value);
    }

    void IRangeCursor.Rewind(PropertyValue value, long flags, long tag)
    {
        properties.Put(tag, value);
    }

    void IRangeCursor.Write(OutlookAttachment attachment, long flags, long tag)
    {
    }

    void IRangeCursor.Write(OutlookRecipient recipient, long flags, long tag)
    {
    }

    void IRangeCursor.Write(VersionedPropertyStore store, long flags, long tag)
    {
    }

    void IRangeCursor.MoveTo(VersionedPropertyStore store, long flags, long tag)
    {
    }

    void IRangeCursor.Write(long value, long flags, long tag)
    {
    }

    void IRangeCursor.MoveTo(long value, long flags, long tag)
    {
    }

    void IRangeCursor.Write(NamedPropertyStore store)
    {
    }

    IRemoteEntity ILookupService.Lookup(string key)
    {
        return GetEntry(key);
    }
}
