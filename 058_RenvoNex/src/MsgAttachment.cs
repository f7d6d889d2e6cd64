/*
 * Models one attachment of an Outlook message and turns its properties into the streams of an
 * attachment storage. The constructors resolve an encoding, then hand off to SetAttachment and
 * SetBaseProperties, which build each property and pass it to Process. Process sorts each property
 * by its type code into propertyList, namedProperties or a multi-value merge, and records the
 * first item seen for each id in the shared records table. The Content getter later writes
 * namedProperties out as named streams plus the propertyList stream. SaveToFile reads the data
 * back, preferring raw binary content over an embedded object, and for an embedded message it
 * needs SetOwner to have been called first.
 */
using System;
using System.Text;
using System.IO;

using RenvoNex.Outlook;

/// <summary>
/// The Attachment class.
/// </summary>
internal partial class MsgAttachment : RecordTableBase, IOutlookAttachment
{
    /// <summary>
    /// Holds the entries written by SaveBytes, SaveText, MergeMultiValue and StoreRecord, keyed by
    /// raw property id; Content turns each one into its own stream.
    /// </summary>
    private PropertyTable namedProperties;
    /// <summary>
    /// Holds the per-type property list whose stream Content adds under its VersionKey; StoreNode
    /// can swap in a different writer.
    /// </summary>
    private BinaryPayloadWriter propertyList;
    /// <summary>
    /// The message that contains this attachment; only SaveEmbeddedMessage reads it, so it must be
    /// set through SetOwner before an embedded message is saved.
    /// </summary>
    private OutlookMessage owner;

    #region Constructor
    internal MsgAttachment()
    {
        propertyList = new BinaryPayloadWriter();
        namedProperties = new PropertyTable();
    }

    internal MsgAttachment(string fileName, byte[] content, int index, AttachmentKind format,
        bool isRelated, int codePage)
        : this()
    {
        // The value 1 marks the Unicode form. SetBaseProperties adds it to string tags and uses it
        // to pick the support mask.
        int lcid = 0;
        Encoding encoding = Encoding.ASCII;
        // A code page of zero keeps ASCII; a code page that cannot be resolved falls back to ASCII,
        // which then becomes the current code page.
        if (codePage != 0)
        {
            try
            {
                currentCodePage = codePage;
                encoding = Encoding.GetEncoding(codePage);
            }
            catch
            {
                encoding = Encoding.ASCII;
                currentCodePage = encoding.CodePage;
            }
        }

        // Unicode format overrides whatever encoding the code page produced, but currentCodePage
        // keeps the resolved page, which Process still uses for 8-bit text.
        if (format == AttachmentKind.Unicode)
        {
            encoding = Encoding.Unicode;
            lcid = 1;
        }
        this.SetAttachment(fileName, content, index, lcid, encoding, isRelated);
    }

    internal MsgAttachment(string fileName, string contentId, byte[] content,
        int index, AttachmentKind format, bool isRelated)
        : this()
    {
        // Code pages are not consulted here, so currentCodePage keeps its earlier value and ASCII
        // is used unless Unicode format is asked for.
        int ds = 0;
        Encoding encoding = Encoding.ASCII;
        if (format == AttachmentKind.Unicode)
        {
            encoding = Encoding.Unicode;
            ds = 1;
        }
        this.SetAttachment(fileName, contentId, content, index, ds, encoding, isRelated);
    }

    internal MsgAttachment(string fileName, OutlookMessage message, int index, AttachmentKind format,
        bool isRelated)
        : this()
    {
        int lcid = 0;
        Encoding encoding = Encoding.ASCII;

        // Follows the same fallback as the file-content constructor, but takes the code page from
        // the message being embedded.
        if (message.currentCodePage != 0)
        {
            try
            {
                currentCodePage = message.currentCodePage;
                encoding = Encoding.GetEncoding(message.currentCodePage);
            }
            catch
            {
                encoding = Encoding.ASCII;
                currentCodePage = encoding.CodePage;
            }
        }

        if (format == AttachmentKind.Unicode)
        {
            encoding = Encoding.Unicode;
            lcid = 1;
        }

        this.SetAttachment(fileName, message, index, lcid, encoding, isRelated);
    }
    #endregion


    #region Properties

    string IOutlookAttachment.Extension
    {
        get
        {
            return ReadText(Constants.AttachExtension);
        }
    }

    public PropertyBag GetPropertyList()
    {
        return propertyList;
    }

    public PropertyTable GetNamedProperties()
    {
        return namedProperties;
    }

    string IOutlookAttachment.FileName
    {
        get
        {
            return ReadText(Constants.AttachFilename);
        }
    }

    /// <summary>
    /// The -1 starting value is what comes back unless TryReadInt writes a value through the ref
    /// argument.
    /// </summary>
    int IOutlookAttachment.Size
    {
        get
        {
            int result = -1;
            TryReadInt(Constants.AttachSize, ref result);
            return result;
        }
    }

    string IOutlookAttachment.LongFileName
    {
        get
        {
            return ReadText(Constants.AttachLongFilename);
        }
    }

    string IOutlookAttachment.LongPathName
    {
        get
        {
            return ReadText(Constants.AttachLongPathname);
        }
    }

    string IOutlookAttachment.DisplayName
    {
        get
        {
            return ReadText(Constants.DisplayName);
        }
    }

    string IOutlookAttachment.MimeTag
    {
        get
        {
            return ReadText(Constants.AttachMimeTag);
        }
    }

    byte[] IOutlookAttachment.AttachmentEncoding
    {
        get
        {
            return ReadBytes(Constants.AttachEncoding);
        }
    }

    byte[] IOutlookAttachment.Rendering
    {
        get
        {
            return ReadBytes(Constants.AttachRendering);
        }
    }

    byte[] IOutlookAttachment.Data
    {
        get
        {
            return ReadRawBytes(Constants.AttachDataBinary);
        }

        // A null value throws. Otherwise the bytes are wrapped as the binary-data property and
        // sent through Process, so they take the same type dispatch and record update as the
        // constructors' content.
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value", "The binary data of attachment can not be null.");
            }
            PropertyItem property = new PropertyItem(Constants.AttachDataBinary, value);
            this.Process(property);
        }
    }

    /// <summary>
    /// Each time it is read, builds a new StreamStorage with one stream per named property. The
    /// name is the key as eight hex digits after "__substg1.0_", so key 0x0037001F gives
    /// "__substg1.0_0037001F". The low 16 bits of the key choose the layout.
    /// </summary>
    object IOutlookAttachment.Content
    {
        get
        {
            StreamStorage set = new StreamStorage();
            foreach (object current in namedProperties.GetKeys())
            {
                long key = (long)current;
                String name = String.Format("__substg1.0_{0:X8}", key);
                AlertKind flag = (AlertKind)(int)(key & 0xFFFF);
                // For a multi-value binary property, each byte[] child becomes its own stream with
                // a "-" and an eight-hex-digit index after the name. An index stream gets eight
                // bytes per child: the length in the first four bytes, the rest zero. Two children
                // of 10 and 20 bytes give streams "-00000000" and "-00000001" and a 16-byte index.
                // Children that are not byte[] are skipped and do not use up an index.
                if (flag == AlertKind.MultipleBinary)
                {
                    PropertyItem oleProp = namedProperties.EntryByKey(key);
                    using (MemoryStream stream = new MemoryStream())
                    {
                        byte[] itemValueBin = null;
                        int j = 0;
                        foreach (object obj in oleProp.ChildList())
                        {
                            itemValueBin = obj as byte[];
                            if (itemValueBin != null)
                            {
                                byte[] lengthField = new byte[8];
                                System.Buffer.BlockCopy(BitConverter.GetBytes(itemValueBin.Length), 0, lengthField, 0, 4);
                                stream.Write(lengthField, 0, 8);
                                set.AddStream(String.Format("{0}-{1:X8}", name, j), new MemoryStream(itemValueBin));
                                j++;
                            }
                        }
                        set.AddStream(name, new MemoryStream(stream.ToArray()));
                    }
                }
                else
                {
                    set.AddStream(name, new MemoryStream(namedProperties.EntryByKey(key).Bytes()));
                }
            }

            // The fixed-size property list goes in last, as a single stream produced by the
            // writer.
            set.Add(propertyList.VersionKey(), propertyList.GetStream());
            return set;
        }
    }

    public EmbeddedStreamProperty GetEmbeddedObject()
    {
        // Returns null both when no data-object entry exists and when the entry is not an
        // EmbeddedStreamProperty.
        EmbeddedStreamProperty msg = records.EntryByKey(Constants.AttachDataObject)
            as EmbeddedStreamProperty;
        if (msg == null)
        {
            return null;
        }
        return msg;
    }

    private byte[] TagData
    {
        get
        {
            // Null when no tag entry is recorded; otherwise the raw bytes of that entry.
            PropertyItem property = records.EntryByKey(Constants.AttachTag);
            if (property == null)
            {
                return null;
            }
            return property.Bytes();
        }
    }
    #endregion


    #region Public Method

    /// <summary>
    /// Save the attachment data to a file.
    /// </summary>
    /// <param name="filename"></param>
    public void SaveToFile(string filename)
    {
        // File.Create truncates an existing file, and the using block closes it even when the
        // stream overload throws.
        if (filename == null)
        {
            throw new ArgumentNullException("filename");
        }

        using (FileStream stream = File.Create(filename))
        {
            ((IOutlookAttachment)this).SaveToFile(stream);
        }
    }

    /// <summary>
    /// Save the attachment data to a stream.
    /// </summary>
    /// <param name="stream"></param>
    void IOutlookAttachment.SaveToFile(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }

        // Raw binary content takes priority, and the embedded object is only looked at when there
        // is none. Content that IsJpegFile recognises is written without its first 128 bytes, so
        // it has to be at least that long.
        if (GetRawContent() != null)
        {
            if (TextTransforms.IsJpegFile(GetRawContent()))
            {
                stream.Write(GetRawContent(), 128, GetRawContent().Length - 128);
                return;
            }
            stream.Write(GetRawContent(), 0, GetRawContent().Length);
            return;
        }

        // With neither raw content nor embedded bytes there is nothing to write, so the call
        // throws rather than leaving an empty stream.
        if (GetEmbeddedObject() == null || GetEmbeddedObject().Bytes() == null)
        {
            throw new InvalidOperationException("The attachment is empty.");
        }

        // The checks run in order: an embedded entry under key 3 whose text is "CONTENTS" is
        // written as is; next, an embedded message is re-saved as a message; otherwise the
        // embedded object's own bytes are written.
        if (GetEmbeddedObject().GetProperties().ContainsKey(3L) &&
            GetEmbeddedObject().GetProperties().EntryByKey(3L).Text() == "CONTENTS")
        {
            stream.Write(GetEmbeddedObject().GetProperties().EntryByKey(3L).Bytes(), 0,
                GetEmbeddedObject().GetProperties().EntryByKey(3L).Bytes().Length);
            return;
        }

        if (GetEmbeddedObject().IsMessage())
        {
            this.SaveEmbeddedMessage(owner, stream);
            return;
        }

        stream.Write(GetEmbeddedObject().Bytes(), 0, GetEmbeddedObject().Bytes().Length);
    }
    #endregion


    #region Overrides
    /// <summary>
    /// Null properties and properties without data are rejected first, so every branch below can
    /// rely on property.Bytes() being non-null.
    /// </summary>
    public override void Process(PropertyItem property)
    {
        if (property == null)
        {
            throw new ArgumentNullException(
                "property", "The OutlookProperty could not be null.");
        }

        if (property.Bytes() == null)
        {
            throw new ArgumentException("The property data could not be null.", "property");
        }

        int type = property.Kind();
        switch (type)
        {
            // These type codes only go into propertyList's records, replacing any entry with that
            // id. If records already holds an item with that id, its data is overwritten in place,
            // so the object other code holds stays the same.
            case 2:
            case 3:
            case 10:
            case 11:
            case 20:
            case 64:
            case 72:
            case 253:
            case 254:
                {
                    propertyList.records.SetEntry(property.RawId(), property);
                    if (records.ContainsKey(property.RawId()))
                    {
                        records.EntryByKey(property.RawId()).SetData(property.Bytes());
                    }
                }
                break;
            // Binary and multi-value types are written through SaveBytes into both tables together
            // with the fixed number this call passes.
            case 13:
            case 258:
            case 4098:
            case 4099:
            case 4100:
            case 4101:
            case 4102:
            case 4103:
            case 4116:
            case 4160:
            case 4168:
                {
                    SaveBytes(namedProperties, propertyList, property.RawId(), property.Bytes(), 50391559L);
                }
                break;
            case 30:
                {
                    // 8-bit strings are decoded with the current code page; this throws if that
                    // code page cannot be resolved.
                    SaveText(namedProperties, propertyList, property.RawId(),
                        Encoding.GetEncoding(currentCodePage).GetString(property.Bytes()),
                        Encoding.GetEncoding(currentCodePage));
                }
                break;
            // Unicode text is decoded as UTF-16 little-endian and stored with Encoding.Unicode, so
            // it does not depend on currentCodePage.
            case 31:
                {
                    SaveText(namedProperties, propertyList, property.RawId(),
                        Encoding.Unicode.GetString(property.Bytes()), Encoding.Unicode);
                }
                break;
            // This type is merged into namedProperties and into propertyList separately, so an
            // existing entry in either keeps its object and gets new contents.
            case 4354:
                {
                    this.MergeMultiValue(namedProperties, property);
                    this.MergeMultiValue((BinaryPayloadWriter)GetPropertyList(), property);
                }
                break;
            // Any other type code throws before records is touched, so an unsupported property
            // leaves records unchanged.
            default:
                {
                    throw new InvalidOperationException(
                        "Non supported data type is specified in property tag.");
                }
        }

        // Only the first item for an id goes into records; later items with the same id leave the
        // existing entry in place.
        if (!records.ContainsKey(property.RawId()))
        {
            records.SetEntry(property.RawId(), property);
        }
    }

    internal override PropertyValue ResolveName(string name)
    {
        return SingletonFactory.GetInstance2().Resolve(name);
    }

    /// <summary>
    /// An attachment has no nested attachments or recipients, so these two storage callbacks always
    /// throw.
    /// </summary>
    internal override void StoreSection(MsgAttachment A_1, long A_2, long A_3)
    {
        throw new NotSupportedException();
    }

    internal override void StoreBlock(MapiRecipient A_1, long A_2, long A_3)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Replaces the whole property list; the cast throws InvalidCastException for any bag that is
    /// not a BinaryPayloadWriter.
    /// </summary>
    internal override void StoreNode(PropertyBag A_1, long A_2, long A_3)
    {
        propertyList = (BinaryPayloadWriter)A_1;
    }

    /// <summary>
    /// Overwrites the entry for id A_3 in both namedProperties and records. A_2 is ignored.
    /// </summary>
    internal override void StoreRecord(PropertyItem A_1, long A_2, long A_3)
    {
        namedProperties.SetEntry(A_3, A_1);
        records.SetEntry(A_3, A_1);
    }

    /// <summary>
    /// The property list always takes the new item, while records keeps an earlier item with the
    /// same id, as Process does.
    /// </summary>
    internal override void ApplyProperty(PropertyItem A_1, long A_2, long A_3)
    {
        propertyList.records.SetEntry(A_3, A_1);
        if (!records.ContainsKey(A_3))
        {
            records.SetEntry(A_3, A_1);
        }
    }
    #endregion

    #region Static Method
    internal static void ParseInAttachment(MsgAttachment attachment)
    {
        PropertyItem property = attachment.GetRecords().EntryByKey(Constants.AttachDataBinary);
    }
    #endregion

    #region Private Method

    internal void SetOwner(OutlookMessage message)
    {
        owner = message;
    }

    /// <summary>
    /// Reopens the embedded object as a message, clears its header against the parent's storage,
    /// and writes it out, so parent must not be null.
    /// </summary>
    private void SaveEmbeddedMessage(OutlookMessage parent, Stream stream)
    {
        OutlookMessage message = OutlookMessage.Open(GetEmbeddedObject());
        message.ClearHeader(parent.Storage());
        message.SaveToStream(stream);
    }

    /// <summary>
    /// content must not be null, because its Length becomes the size property; the size is taken
    /// from the array length before any write.
    /// </summary>
    private void SetAttachment(string fileName, byte[] content, int index, int lcid, Encoding encoding, bool isRelated)
    {
        this.SetBaseProperties(fileName, index, lcid, encoding, isRelated);
        Process(PropertyItem.CreateFromLong(Constants.ObjectType, 7L));
        Process(PropertyItem.CreateFromLong(Constants.AttachMethod, 1L));
        Process(PropertyItem.CreateFromBytes(Constants.AttachDataBinary, content));
        Process(PropertyItem.CreateFromLong(Constants.AttachSize, (long)content.Length));
    }

    private void SetAttachment(string fileName, string contentId, byte[] content, int index, int lcid, Encoding encoding, bool isRelated)
    {
        this.SetBaseProperties(fileName, contentId, index, lcid, encoding, isRelated);
        Process(PropertyItem.CreateFromLong(Constants.ObjectType, 7L));
        Process(PropertyItem.CreateFromLong(Constants.AttachMethod, 1L));
        Process(PropertyItem.CreateFromBytes(Constants.AttachDataBinary, content));
        Process(PropertyItem.CreateFromLong(Constants.AttachSize, (long)content.Length));
    }

    /// <summary>
    /// fileName must not be null here, since EndsWith is called on it after SetBaseProperties has
    /// run.
    /// </summary>
    private void SetAttachment(string fileName, OutlookMessage message, int index, int lcid, Encoding encoding, bool isRelated)
    {
        this.SetBaseProperties(fileName, index, lcid, encoding, isRelated);
        Process(PropertyItem.CreateFromLong(Constants.ObjectType, 7L));
        Process(PropertyItem.CreateFromLong(Constants.AttachMethod, 5L));

        string displayName;
        // The match is case-sensitive: "Report.msg" gives the display name "Report", while
        // "Report.MSG" is kept whole.
        if (fileName.EndsWith(".msg"))
        {
            displayName = fileName.Substring(0, fileName.Length - 4);
        }
        else
        {
            displayName = fileName;
        }
        // Processed after SetBaseProperties has set the display name from the full file name, so
        // the existing records entry gets this shorter value through SetData only if the type code
        // falls in the first group of Process.
        Process(PropertyItem.CreateFromBytes(Constants.DisplayName + lcid, encoding.GetBytes(displayName)));

        // The message is serialised once here, and that buffer supplies both the size property and
        // the embedded bytes, so the two always agree.
        MemoryStream stream = new MemoryStream();
        message.SaveToStream(stream);
        Process(PropertyItem.CreateFromLong(Constants.AttachSize, stream.Length));

        EmbeddedStreamProperty embedded = new EmbeddedStreamProperty(Constants.AttachDataObject);
        embedded.SetData(stream.ToArray());
        // The embedded property also carries the message's records keyed by raw id, which
        // SaveToFile later checks for the "CONTENTS" entry and uses to detect a message.
        foreach (PropertyItem item in message.GetRecords().GetValues())
        {
            embedded.GetProperties().SetEntry(item.RawId(), item);
        }

        embedded.SetFormat(DocumentFormat.Outlook);
        // StoreRecord puts the embedded property into namedProperties and records directly,
        // bypassing Process, and the property list gets a long-pair entry for the same id.
        StoreRecord(embedded, 6L, Constants.AttachDataObject);
        GetPropertyList().GetRecords().SetEntry(Constants.AttachDataObject,
            PropertyItem.CreateFromLongPair(Constants.AttachDataObject, 4294967295L, 16777216L));
    }

    /// <summary>
    /// Both fileName and contentId must not be null, because each is passed to Encoding.GetBytes,
    /// which throws ArgumentNullException on null. An empty fileName still gets a display name but
    /// no long file name.
    /// </summary>
    private void SetBaseProperties(string fileName, string contentId, int index, int lcid, Encoding encoding, bool isRelated)
    {
        Process(PropertyItem.CreateFromLong(Constants.AttachNumber, (long)index));
        Process(PropertyItem.CreateFromLong(Constants.Access, 2L));
        Process(PropertyItem.CreateFromLong(Constants.AccessLevel, 0L));
        Process(PropertyItem.CreateFromLong(Constants.RenderingPosition, 4294967295L));
        Process(PropertyItem.CreateFromLongPair(924057603L, 0L, 6L));
        Process(PropertyItem.CreateFromLongPair(2147090435L, 0L, 0L));
        Process(PropertyItem.CreateFromLongPair(2147287043L, 0L, 0L));
        Process(PropertyItem.CreateFromBytes(Constants.RecordKey, RtfCompressionHelper.ToLittleEndianBytes((long)index)));
        Process(PropertyItem.CreateFromBytes(Constants.DisplayName + lcid, encoding.GetBytes(fileName)));
        Process(PropertyItem.CreateFromBytes(Constants.AttachEncoding, new byte[0]));

        // The four date properties use DateTime.Now and are skipped for related attachments.
        if (!isRelated)
        {
            Process(PropertyItem.CreateFromDate(Constants.CreationTime, DateTime.Now));
            Process(PropertyItem.CreateFromDate(Constants.LastModificationTime, DateTime.Now));
            Process(PropertyItem.CreateFromDate(2147156032L, DateTime.Now));
            Process(PropertyItem.CreateFromDate(2147221568L, DateTime.Now));
        }

        long supportMask;
        if (lcid == 1)
        {
            supportMask = 265849;
        }
        else
        {
            supportMask = 134777;
        }
        Process(PropertyItem.CreateFromLong(Constants.StoreSupportMask, supportMask));
        Process(PropertyItem.CreateFromBytes(Constants.AttachContentId + lcid, encoding.GetBytes(contentId)));
        Process(PropertyItem.CreateFromLongPair(924057603L, 4L, 0L));

        if (!string.IsNullOrEmpty(fileName))
        {
            Process(PropertyItem.CreateFromBytes(Constants.AttachLongFilename + lcid, encoding.GetBytes(fileName)));
        }
    }

    /// <summary>
    /// A null name becomes "ATT" plus index+1 padded to five digits, so index 0 gives
    /// "ATT00001.bin". The name is replaced only inside this method.
    /// </summary>
    private void SetBaseProperties(string fileName, int index, int lcid, Encoding encoding, bool isRelated)
    {
        if (fileName == null)
        {
            fileName = string.Format("ATT{0:D5}.bin", index + 1);
        }
        Process(PropertyItem.CreateFromLong(Constants.AttachNumber, (long)index));
        Process(PropertyItem.CreateFromLong(Constants.Access, 2L));
        Process(PropertyItem.CreateFromLong(Constants.AccessLevel, 0L));
        Process(PropertyItem.CreateFromLong(Constants.RenderingPosition, 4294967295L));
        Process(PropertyItem.CreateFromLongPair(924057603L, 0L, 6L));
        Process(PropertyItem.CreateFromLongPair(2147090435L, 0L, 0L));
        Process(PropertyItem.CreateFromLongPair(2147287043L, 0L, 0L));
        Process(PropertyItem.CreateFromBytes(Constants.RecordKey, RtfCompressionHelper.ToLittleEndianBytes((long)index)));
        Process(PropertyItem.CreateFromBytes(Constants.DisplayName + lcid, encoding.GetBytes(fileName)));
        Process(PropertyItem.CreateFromBytes(Constants.AttachEncoding, new byte[0]));

        if (!isRelated)
        {
            Process(PropertyItem.CreateFromDate(Constants.CreationTime, DateTime.Now));
            Process(PropertyItem.CreateFromDate(Constants.LastModificationTime, DateTime.Now));
            Process(PropertyItem.CreateFromDate(2147156032L, DateTime.Now));
            Process(PropertyItem.CreateFromDate(2147221568L, DateTime.Now));
        }

        long supportMask;
        if (lcid == 1)
        {
            supportMask = 265849;
        }
        else
        {
            supportMask = 134777;
        }
        Process(PropertyItem.CreateFromLong(Constants.StoreSupportMask, supportMask));

        string extension = string.Empty;
        if (fileName == null)
        {
            fileName = string.Format("ATT{0:D5}.bin", index + 1);
        }

        // The extension is whatever follows the last dot. A name without a dot yields the whole
        // name, and a name ending in a dot yields an empty string.
        string[] parts = fileName.Split(new char[] { '.' });
        extension = parts[parts.Length - 1];

        string shortName;
        // Names over 12 characters are shortened to 12. "QuarterlyReport.xlsx" has a
        // four-character extension, so it keeps 12-4-1 = 7 characters and becomes "Quarter.xlsx".
        // With an empty extension or one of 12 or more characters, the first 12 characters are
        // kept.
        if (fileName.Length > 12)
        {
            if (extension.Length > 0 && extension.Length < 12)
            {
                shortName = string.Concat(fileName.Substring(0, 12 - extension.Length - 1), ".", extension);
            }
            else
            {
                shortName = fileName.Substring(0, 12);
            }
        }
        else
        {
            shortName = fileName;
        }

        string longName = fileName;
        Process(PropertyItem.CreateFromBytes(Constants.AttachFilename + lcid, encoding.GetBytes(shortName)));
        Process(PropertyItem.CreateFromBytes(Constants.AttachLongFilename + lcid, encoding.GetBytes(longName)));

        // The extension property is written only when the name contains a dot and something
        // follows the last one, so "data" and "data." get none.
        if (parts.Length > 1 && extension.Length > 0)
        {
            Process(PropertyItem.CreateFromBytes(Constants.AttachExtension + lcid,
                encoding.GetBytes(string.Concat(".", extension))));
        }
    }

    /// <summary>
    /// A new entry is built from the id and the child list. An existing entry is updated in place:
    /// its data is replaced and its child list is cleared and refilled, so anyone holding that
    /// object sees the new values.
    /// </summary>
    private void MergeMultiValue(PropertyTable table, PropertyItem property)
    {
        PropertyItem existing = table.EntryByKey(property.RawId());
        if (existing == null)
        {
            PropertyItem copy = new PropertyItem(property.RawId(), property.ChildList());
            table.SetEntry(property.RawId(), copy);
            return;
        }

        existing.SetData(property.Bytes());
        existing.ChildList().Clear();
        foreach (object value in property.ChildList())
        {
            existing.ChildList().Add(value);
        }
    }

    /// <summary>
    /// Same merge as the table version, but a new entry also gets the byte length of the data as
    /// its long value; an existing entry's long value is not changed.
    /// </summary>
    private void MergeMultiValue(BinaryPayloadWriter writer, PropertyItem property)
    {
        PropertyItem existing = writer.GetRecords().EntryByKey(property.RawId());
        if (existing == null)
        {
            PropertyItem copy = new PropertyItem(property.RawId(), property.ChildList());
            copy.SetLongData((long)property.Bytes().Length);
            writer.GetRecords().SetEntry(property.RawId(), copy);
            return;
        }

        existing.SetData(property.Bytes());
        existing.ChildList().Clear();
        foreach (object value in property.ChildList())
        {
            existing.ChildList().Add(value);
        }
    }
    #endregion
}
