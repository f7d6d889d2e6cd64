/*
 * Represents one message attachment as a set of tagged properties and turns it back into a
 * compound storage or a file. The constructors choose a text encoding and a string flag, then pass
 * these to the SetAttachment overloads, which write every default property through SaveEntry.
 * SaveEntry routes each property by its type code into the fixed-size root storage, the
 * named-property map, or both, and also records it in Entries. The Content getter later reads
 * these two stores to build substreams, and SaveToFile reads Entries to write either the raw bytes
 * or the embedded message. The embedded-message path of SaveToFile needs SetDocument to have been
 * called first.
 */
using System;
using System.IO;
using System.Text;
using RenvoNex.Outlook;

internal partial class OutlookAttachment : CodePageStore, IOutlookAttachment
{
    #region Constructor

    /// <summary>
    /// Both stores start empty here, and every later SaveEntry, WriteRecord or WriteRecordAt call
    /// writes into them.
    /// </summary>
    internal OutlookAttachment()
        : base()
    {
        rootStorage = new PayloadBuilder();
        namedProperties = new LongKeyDictionary();
    }

    /// <summary>
    /// Unicode mode overrides any lcid-derived charset but still keeps a codePage set from the
    /// lcid. A flagCharSet of 1 is later added to string property tags so they select the Unicode
    /// string type.
    /// </summary>
    internal OutlookAttachment(string filename, byte[] buffer, int attachmentNumber, ResultOrder mailAttachmentType, bool isInline, int lcid)
        : this()
    {
        int flagCharSet = 0;
        Encoding charset = Encoding.ASCII;
        // An lcid of 0 leaves codePage untouched and the text as ASCII. A value that
        // Encoding.GetEncoding rejects also falls back to ASCII and leaves codePage untouched.
        if (lcid != 0)
        {
            try
            {
                charset = Encoding.GetEncoding(lcid);
                codePage = lcid;
            }
            catch
            {
                charset = Encoding.ASCII;
            }
        }
        // Runs after the lcid block so that Unicode always wins, whatever the lcid was.
        if (mailAttachmentType == ResultOrder.Unicode)
        {
            charset = Encoding.Unicode;
            flagCharSet = 1;
        }

        this.SetAttachment(filename, buffer, attachmentNumber, flagCharSet, charset, isInline);
    }

    /// <summary>
    /// Takes no lcid, so text is ASCII unless Unicode mode is requested, and codePage keeps
    /// whatever value it already had.
    /// </summary>
    internal OutlookAttachment(string longFileName, string contentId, byte[] buffer, int attachmentNumber, ResultOrder mailAttachmentType, bool isInline)
        : this()
    {
        int flagCharSet = 0;
        Encoding charset = Encoding.ASCII;
        if (mailAttachmentType == ResultOrder.Unicode)
        {
            charset = Encoding.Unicode;
            flagCharSet = 1;
        }

        this.SetAttachment(longFileName, contentId, buffer, attachmentNumber, flagCharSet, charset, isInline);
    }

    /// <summary>
    /// Follows the same encoding rules as the lcid constructor, but reads the code page from the
    /// message being embedded.
    /// </summary>
    internal OutlookAttachment(string filename, OutlookMessage2 document, int attachmentNumber, ResultOrder mailAttachmentType, bool isInline)
        : this()
    {
        int flagCharSet = 0;
        Encoding charset = Encoding.ASCII;
        if (document.CodePageValue != 0)
        {
            try
            {
                charset = Encoding.GetEncoding(document.CodePageValue);
                codePage = document.CodePageValue;
            }
            catch
            {
                charset = Encoding.ASCII;
            }
        }
        if (mailAttachmentType == ResultOrder.Unicode)
        {
            charset = Encoding.Unicode;
            flagCharSet = 1;
        }

        this.SetAttachment(filename, document, attachmentNumber, flagCharSet, charset, isInline);
    }

    #endregion Constructor

    #region IOutlookAttachment members

    string IOutlookAttachment.Extension
    {
        get
        {
            return this.ReadTextByKey(ConstantTable.PR_ATTACH_EXTENSION);
        }
    }

    public VersionedPropertyStore GetRootStorage()
    {
        return rootStorage;
    }

    public LongKeyDictionary GetNamedProperties()
    {
        return namedProperties;
    }

    string IOutlookAttachment.FileName
    {
        get
        {
            return this.ReadTextByKey(ConstantTable.PR_ATTACH_FILENAME);
        }
    }

    /// <summary>
    /// Starts at -1, which is returned unless TryGetInt writes a value for the size property.
    /// </summary>
    int IOutlookAttachment.Size
    {
        get
        {
            int value = -1;
            this.TryGetInt(ConstantTable.PR_ATTACH_SIZE, ref value);
            return value;
        }
    }

    string IOutlookAttachment.LongFileName
    {
        get
        {
            return this.ReadTextByKey(ConstantTable.PR_ATTACH_LONG_FILENAME);
        }
    }

    string IOutlookAttachment.LongPathName
    {
        get
        {
            return this.ReadTextByKey(ConstantTable.PR_ATTACH_PATHNAME);
        }
    }

    string IOutlookAttachment.DisplayName
    {
        get
        {
            return this.ReadTextByKey(ConstantTable.PR_DISPLAY_NAME);
        }
    }

    string IOutlookAttachment.MimeTag
    {
        get
        {
            return this.ReadTextByKey(ConstantTable.PR_ATTACH_MIME_TAG);
        }
    }

    byte[] IOutlookAttachment.AttachmentEncoding
    {
        get
        {
            return this.GetBytes2(ConstantTable.PR_ATTACH_ENCODING);
        }
    }

    byte[] IOutlookAttachment.Rendering
    {
        get
        {
            return this.GetBytes2(ConstantTable.PR_ATTACH_RENDERING);
        }
    }

    byte[] IOutlookAttachment.Data
    {
        get
        {
            return this.ReadBytes(ConstantTable.PR_ATTACH_DATA_BIN);
        }
        // Goes through SaveEntry, so the bytes are routed by the tag's type code like any other
        // property.
        set
        {
            if (value == null)
                throw new ArgumentNullException("value", "The binary data of attachment can not be null.");
            PropertyValue attachmentData = new PropertyValue(ConstantTable.PR_ATTACH_DATA_BIN, value);
            this.SaveEntry(attachmentData);
        }
    }

    object IOutlookAttachment.Content
    {
        get
        {
            // Builds one substream for each key in namedProperties, then adds the root storage's
            // state under the name returned by FormatVersion().
            CompoundStorage mainStreamContent = new CompoundStorage();
            foreach (long propertyTag in namedProperties.GetKeys())
            {
                // For example, tag 0x0037001F gives the stream name "__substg1.0_0037001F".
                string streamName = string.Format("__substg1.0_{0:X8}", propertyTag);

                // The low 16 bits of the tag hold the property type, and that type decides whether
                // the value is split across several streams.
                ContactKind2 type = (ContactKind2)(int)(propertyTag & 0xFFFF);
                if (type == ContactKind2.PT_MV_BINARY)
                {
                    PropertyValue structuredNode = namedProperties.GetEntry(propertyTag);
                    using (MemoryStream stream = new MemoryStream())
                    {
                        int index = 0;

                        foreach (object entryStreamContent in structuredNode.Values())
                        {
                            byte[] content = entryStreamContent as byte[];
                            // Values that are not byte arrays are skipped and do not use up an
                            // index, so the suffixes stay consecutive.
                            if (content != null)
                            {
                                // Each length-table entry is 8 bytes: the 4-byte int length in
                                // BitConverter byte order, followed by 4 zero bytes. For values of
                                // 10 and 300 bytes, the table is 16 bytes and the streams are
                                // suffixed -00000000 and -00000001.
                                byte[] streamLength = new byte[8];
                                Buffer.BlockCopy(BitConverter.GetBytes(content.Length), 0, streamLength, 0, 4);

                                stream.Write(streamLength, 0, streamLength.Length);
                                mainStreamContent.AddStream(string.Format("{0}-{1:X8}", streamName, index), new MemoryStream(content));
                                index++;
                            }
                        }

                        // The length table is stored under the plain stream name, next to the
                        // indexed value streams.
                        mainStreamContent.AddStream(streamName, new MemoryStream(stream.ToArray()));
                    }
                }
                else
                {
                    mainStreamContent.AddStream(streamName, new MemoryStream(namedProperties.GetEntry(propertyTag).Data()));
                }
            }

            mainStreamContent.Add(rootStorage.FormatVersion(), rootStorage.GetState());
            return mainStreamContent;
        }
    }

    public EmbeddedMessage2 GetEmbeddedMessage()
    {
        // The `as` cast gives null both when the entry is missing and when it is not an
        // EmbeddedMessage2.
        EmbeddedMessage2 msg = Entries.GetEntry(ConstantTable.PR_ATTACH_DATA_OBJ) as EmbeddedMessage2;
        if (msg == null)
            return null;
        else
            return msg;
    }

    /// <summary>
    /// Returns the raw bytes of the PR_ATTACH_DATA entry, or null when Entries has no such entry.
    /// </summary>
    private byte[] GetBinaryDataObject()
    {
        PropertyValue property = Entries.GetEntry(ConstantTable.PR_ATTACH_DATA);
        if (property == null)
            return null;
        else
            return property.Data();
    }

    #endregion

    /// <summary>
    /// FileMode.Create truncates an existing file, and the using block closes the file even if
    /// writing throws.
    /// </summary>
    public void SaveToFile(string filename)
    {
        if (filename == null)
            throw new ArgumentNullException("filename");

        using (Stream file = File.Open(filename, FileMode.Create, FileAccess.Write))
            ((IOutlookAttachment)this).SaveToFile(file);
    }

    /// <summary>
    /// Tries the possible sources in a fixed order: plain attachment bytes, then a CONTENTS child,
    /// then raw embedded data, and last a rebuilt embedded message.
    /// </summary>
    void IOutlookAttachment.SaveToFile(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");

        if (this.GetAttachmentBytes() != null)
        {
            // For image data, the first 128 bytes of the buffer are skipped and only the rest is
            // written.
            if (RtfTextConverter.IsImageData(this.GetAttachmentBytes()))
                stream.Write(this.GetAttachmentBytes(), 128, this.GetAttachmentBytes().Length - 128);
            else
                stream.Write(this.GetAttachmentBytes(), 0, this.GetAttachmentBytes().Length);
            return;
        }

        // With no attachment bytes, an embedded object with data is required, so an empty
        // attachment throws here.
        if (this.GetEmbeddedMessage() == null || this.GetEmbeddedMessage().Data() == null)
            throw new InvalidOperationException("The attachment is empty.");

        // Child key 3 only counts when its name is exactly "CONTENTS"; in that case its data is
        // written unchanged.
        if (this.GetEmbeddedMessage().GetChildren().ContainsKey(3L)
            && this.GetEmbeddedMessage().GetChildren().GetEntry(3L).Name() == "CONTENTS")
        {
            stream.Write(this.GetEmbeddedMessage().GetChildren().GetEntry(3L).Data(), 0, this.GetEmbeddedMessage().GetChildren().GetEntry(3L).Data().Length);
            return;
        }

        if (!this.GetEmbeddedMessage().IsEmbeddedMessage())
        {
            stream.Write(this.GetEmbeddedMessage().Data(), 0, this.GetEmbeddedMessage().Data().Length);
            return;
        }

        // Uses sourceMessage, so SetDocument must have run before this point or document will be
        // null inside SaveEmbeddedMessage.
        this.SaveEmbeddedMessage(sourceMessage, stream);
    }

    /// <summary>
    /// Both the property and its data must be non-null. The switch then dispatches on the type code
    /// returned by Id(), and any type not listed throws InvalidOperationException.
    /// </summary>
    public override void SaveEntry(PropertyValue property)
    {
        if (property == null)
            throw new ArgumentNullException("property", "The OutlookProperty could not be null.");
        if (property.Data() == null)
            throw new ArgumentException("The property data could not be null.", "property");

        int value = property.Id();
        switch (value)
        {
            // Fixed-size types go only to the root storage. If Entries already holds the tag, that
            // existing object's data is overwritten in place, so anyone holding it sees the new
            // value.
            case 0x0002:
            case 0x0003:
            case 0x000A:
            case 0x000B:
            case 0x0014:
            case 0x0040:
            case 0x0048:
            case 0x00FD:
            case 0x00FE:
                rootStorage.Entries.Put(property.Tag(), property);
                if (Entries.ContainsKey(property.Tag()))
                    Entries.GetEntry(property.Tag()).CopyDataFrom(property.Data());
                break;
            // 8-bit strings are decoded with the current codePage and Unicode strings with UTF-16,
            // and the resulting text is passed to WriteText along with the same encoding.
            case 0x001E:
                this.WriteText(namedProperties, rootStorage, property.Tag(), Encoding.GetEncoding(codePage).GetString(property.Data()), Encoding.GetEncoding(codePage));
                break;
            case 0x001F:
                this.WriteText(namedProperties, rootStorage, property.Tag(), Encoding.Unicode.GetString(property.Data()), Encoding.Unicode);
                break;
            // Variable-length binary and most multi-valued types are passed as raw bytes to
            // WriteBytes, together with a fixed constant.
            case 0x000D:
            case 0x0102:
            case 0x1002:
            case 0x1003:
            case 0x1004:
            case 0x1005:
            case 0x1006:
            case 0x1007:
            case 0x1014:
            case 0x1040:
            case 0x1048:
                this.WriteBytes(namedProperties, rootStorage, property.Tag(), property.Data(), 50391559L);
                break;
            // Multi-valued binary is merged into both the named-property map and the root storage,
            // so each keeps its own PropertyValue.
            case 0x1102:
                this.MergeProperty(namedProperties, property);
                this.MergeProperty((PayloadBuilder)GetRootStorage(), property);
                break;
            default:
                throw new InvalidOperationException("Non supported data type is specified in property tag.");
        }

        // Entries keeps the first object stored for a tag, so later SaveEntry calls with the same
        // tag do not replace it here.
        if (!Entries.ContainsKey(property.Tag()))
            Entries.Put(property.Tag(), property);
    }

    internal static void InjectPropertyForFileOnDisk(OutlookAttachment attachment)
    {
        PropertyValue streamNode = attachment.GetEntries().GetEntry(ConstantTable.PR_ATTACH_DATA_BIN);
    }

    /// <summary>
    /// Tag lookups are handed to the shared handler returned by
    /// DefaultHandlerFactory.GetInstance2().
    /// </summary>
    internal override IRemoteEntity FindEntry(string propertyTag)
    {
        return DefaultHandlerFactory.GetInstance2().Lookup(propertyTag);
    }

    /// <summary>
    /// Attachments cannot receive folder or page writes, so both of these overrides always throw
    /// NotSupportedException.
    /// </summary>
    internal override void WriteFolder(OutlookAttachment receiver, long propertyTag, long accessPermission)
    {
        throw new NotSupportedException();
    }

    internal override void WritePage(OutlookRecipient receiver, long propertyTag, long accessPermission)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Replaces the whole root storage; accessPermission and propertyTag are ignored, and a reader
    /// that is not a PayloadBuilder makes the cast throw InvalidCastException.
    /// </summary>
    internal override void WriteNote(VersionedPropertyStore propertyReader, long accessPermission, long propertyTag)
    {
        rootStorage = (PayloadBuilder)propertyReader;
    }

    /// <summary>
    /// Stores the same object in both maps and overwrites any earlier value; accessPermission is
    /// ignored.
    /// </summary>
    internal override void WriteRecord(PropertyValue streamStructure, long accessPermission, long propertyTag)
    {
        namedProperties.Put(propertyTag, streamStructure);
        Entries.Put(propertyTag, streamStructure);
    }

    /// <summary>
    /// Always overwrites the root-storage entry, but adds to Entries only when the tag is absent.
    /// </summary>
    internal override void WriteRecordAt(PropertyValue property, long accessPermission, long propertyTag)
    {
        rootStorage.Entries.Put(propertyTag, property);
        if (!Entries.ContainsKey(propertyTag))
            Entries.Put(propertyTag, property);
    }

    internal void SetDocument(OutlookMessage2 document)
    {
        sourceMessage = document;
    }

    /// <summary>
    /// Reloads the stored embedded object as a message, writes the given document's attachment
    /// collection into it, and saves the result to the stream.
    /// </summary>
    private void SaveEmbeddedMessage(OutlookMessage2 document, Stream stream)
    {
        OutlookMessage2 backingDoc = OutlookMessage2.FromStream(this.GetEmbeddedMessage());
        backingDoc.WriteExtended(document.GetAttachmentCollection());
        backingDoc.SaveToStream(stream);
    }

    /// <summary>
    /// Writes the shared default properties first, then marks the object as attached by value with
    /// the buffer and its length; buffer must be non-null because its Length is read.
    /// </summary>
    private void SetAttachment(string filename, byte[] buffer, int attachmentNumber, int stringFlags, Encoding charset, bool isInline)
    {
        this.SetAttachment(filename, attachmentNumber, stringFlags, charset, isInline);
        this.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_OBJECT_TYPE, 7L));
        this.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_ATTACH_METHOD, 1L));
        this.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.PR_ATTACH_DATA_BIN, buffer));
        this.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_ATTACH_SIZE, buffer.Length));
    }

    /// <summary>
    /// Same sequence as the filename overload, but the shared defaults also include a content id.
    /// </summary>
    private void SetAttachment(string longFileName, string contentId, byte[] buffer, int attachmentNumber, int stringFlags, Encoding charset, bool isInline)
    {
        this.SetAttachment(longFileName, contentId, attachmentNumber, stringFlags, charset, isInline);
        this.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_OBJECT_TYPE, 7L));
        this.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_ATTACH_METHOD, 1L));
        this.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.PR_ATTACH_DATA_BIN, buffer));
        this.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_ATTACH_SIZE, buffer.Length));
    }

    /// <summary>
    /// A null filename gets the same generated name the inner helper would give, such as
    /// "ATT00001.bin" for attachment number 0, because .msg trimming and the display name below
    /// need a non-null value.
    /// </summary>
    private void SetAttachment(string filename, OutlookMessage2 document, int attachmentNumber, int stringFlags, Encoding charset, bool isInline)
    {
        EmbeddedMessage2 msg;
        if (filename == null)
            filename = string.Format("ATT{0:D5}.bin", attachmentNumber + 1);
        this.SetAttachment(filename, attachmentNumber, stringFlags, charset, isInline);
        this.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_OBJECT_TYPE, 7L));
        this.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_ATTACH_METHOD, 5L));
        string fullFileName;
        // The check is case-sensitive: "Report.msg" gives the display name "Report", but
        // "Report.MSG" is left unchanged.
        if (filename.EndsWith(".msg"))
            fullFileName = filename.Substring(0, filename.Length - 4);
        else
            fullFileName = filename;
        // When the base tag type is 0x001E, adding stringFlags 1 gives 0x001F, which SaveEntry
        // decodes as UTF-16 to match the Unicode charset.
        this.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.PR_DISPLAY_NAME + stringFlags, charset.GetBytes(fullFileName)));
        MemoryStream stream = new MemoryStream();
        // The message is serialized once; its length becomes PR_ATTACH_SIZE and its bytes become
        // the embedded object's data.
        document.SaveToStream(stream);
        this.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_ATTACH_SIZE, stream.Length));
        msg = new EmbeddedMessage2(ConstantTable.PR_ATTACH_DATA_OBJ);
        msg.CopyDataFrom(stream.ToArray());
        // Copies each of the document's top-level properties into the embedded object's children,
        // keyed by tag.
        foreach (PropertyValue property in document.GetEntries().GetValues())
        {
            msg.GetChildren().Put(property.Tag(), property);
        }
        msg.SetFormat(DocumentFormat.Outlook);
        // WriteRecord places the embedded object in both namedProperties and Entries before the
        // root storage gets its own entry for the same tag.
        this.WriteRecord(msg, 6L, ConstantTable.PR_ATTACH_DATA_OBJ);
        GetRootStorage().GetEntries().Put(ConstantTable.PR_ATTACH_DATA_OBJ, PropertyValue.CreateWithDataPair(ConstantTable.PR_ATTACH_DATA_OBJ, 4294967295L, 16777216L));
    }

    /// <summary>
    /// Same property sequence as the five-argument helper, but it writes a content id and keeps the
    /// name as given: no short name and no extension entry.
    /// </summary>
    private void SetAttachment(string filename, string contentId, int attachmentNumber, int stringFlags, Encoding charset, bool isInline)
    {
        this.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_ATTACH_NUM, attachmentNumber));
        this.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_ACCESS, 2L));
        this.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_ACCESS_LEVEL, 0L));
        // 4294967295 has all 32 bits set, which is -1 as a 32-bit value.
        this.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_RENDERING_POSITION, 4294967295L));
        this.SaveEntry(PropertyValue.CreateWithDataPair(924057603L, 0L, 6L));
        this.SaveEntry(PropertyValue.CreateWithDataPair(2147090435L, 0L, 0L));
        this.SaveEntry(PropertyValue.CreateWithDataPair(2147287043L, 0L, 0L));
        this.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.PR_RECORD_KEY, RtfCompression.ToLittleEndianBytes(attachmentNumber)));
        this.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.PR_DISPLAY_NAME + stringFlags, charset.GetBytes(filename)));
        this.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.PR_ATTACH_ENCODING, new byte[0]));

        // Inline attachments get no timestamps; all four time properties are set from local
        // DateTime.Now.
        if (!isInline)
        {
            this.SaveEntry(PropertyValue.CreateWithFileTime(ConstantTable.PR_CREATION_TIME, DateTime.Now));
            this.SaveEntry(PropertyValue.CreateWithFileTime(ConstantTable.PR_LAST_MODIFICATION_TIME, DateTime.Now));
            this.SaveEntry(PropertyValue.CreateWithFileTime(2147156032L, DateTime.Now));
            this.SaveEntry(PropertyValue.CreateWithFileTime(2147221568L, DateTime.Now));
        }

        // The store support mask value depends only on whether Unicode strings are in use.
        long size = stringFlags == 1 ? 265849L : 134777L;
        this.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_STORE_SUPPORT_MASK, size));
        this.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.PR_ATTACH_CONTENT_ID + stringFlags, charset.GetBytes(contentId)));
        this.SaveEntry(PropertyValue.CreateWithDataPair(924057603L, 4L, 0L));

        // An empty filename leaves out the long filename property and skips the write below.
        if (string.IsNullOrEmpty(filename))
            return;

        this.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.PR_ATTACH_LONG_FILENAME + stringFlags, charset.GetBytes(filename)));
    }

    private void SetAttachment(string filename, int attachmentNumber, int stringFlags, Encoding charset, bool isInline)
    {
        // A null name becomes a generated one with the number shifted by one and zero-padded to
        // five digits, so attachment 4 becomes "ATT00005.bin".
        if (filename == null)
            filename = string.Format("ATT{0:D5}.bin", attachmentNumber + 1);
        this.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_ATTACH_NUM, attachmentNumber));
        this.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_ACCESS, 2L));
        this.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_ACCESS_LEVEL, 0L));
        this.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_RENDERING_POSITION, 4294967295L));
        this.SaveEntry(PropertyValue.CreateWithDataPair(924057603L, 0L, 6L));
        this.SaveEntry(PropertyValue.CreateWithDataPair(2147090435L, 0L, 0L));
        this.SaveEntry(PropertyValue.CreateWithDataPair(2147287043L, 0L, 0L));
        this.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.PR_RECORD_KEY, RtfCompression.ToLittleEndianBytes(attachmentNumber)));
        this.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.PR_DISPLAY_NAME + stringFlags, charset.GetBytes(filename)));
        this.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.PR_ATTACH_ENCODING, new byte[0]));

        if (!isInline)
        {
            this.SaveEntry(PropertyValue.CreateWithFileTime(ConstantTable.PR_CREATION_TIME, DateTime.Now));
            this.SaveEntry(PropertyValue.CreateWithFileTime(ConstantTable.PR_LAST_MODIFICATION_TIME, DateTime.Now));
            this.SaveEntry(PropertyValue.CreateWithFileTime(2147156032L, DateTime.Now));
            this.SaveEntry(PropertyValue.CreateWithFileTime(2147221568L, DateTime.Now));
        }

        long size = stringFlags == 1 ? 265849L : 134777L;
        this.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_STORE_SUPPORT_MASK, size));

        string extension = string.Empty;

        // The extension is the text after the last dot. A name with no dot yields a single part,
        // so "extension" is then the whole name.
        string[] fileNameParts = filename.Split(new char[] { '.' });
        extension = fileNameParts[fileNameParts.Length - 1];

        string fileName;
        // Builds a short name of at most 12 characters. For "QuarterlyReport.xlsx", the
        // 4-character extension leaves 12-4-1=7 characters of stem, giving "Quarter.xlsx"; a long
        // name with no usable extension is cut to its first 12 characters.
        if (filename.Length > 12)
        {
            if (extension.Length > 0 && extension.Length < 12)
                fileName = string.Concat(filename.Substring(0, 12 - extension.Length - 1), ".", extension);
            else
                fileName = filename.Substring(0, 12);
        }
        else
            fileName = filename;

        string longFileName = filename;
        this.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.PR_ATTACH_FILENAME + stringFlags, charset.GetBytes(fileName)));
        this.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.PR_ATTACH_LONG_FILENAME + stringFlags, charset.GetBytes(longFileName)));

        // The extension is stored with a leading dot and only when the name has a dot followed by
        // text, so "archive.tar.gz" gives ".gz" and "file." gives nothing.
        if (fileNameParts.Length > 1 && extension.Length > 0)
            this.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.PR_ATTACH_EXTENSION + stringFlags, charset.GetBytes(string.Concat(".", extension))));
    }

    /// <summary>
    /// Creates the entry when the tag is new. Otherwise it overwrites the existing entry's data and
    /// replaces its values in place, so references to that entry stay valid.
    /// </summary>
    private void MergeProperty(LongKeyDictionary streamType, PropertyValue streamProperty)
    {
        PropertyValue property = streamType.GetEntry(streamProperty.Tag());
        if (property == null)
        {
            property = new PropertyValue(streamProperty.Tag(), streamProperty.Values());
            streamType.Put(streamProperty.Tag(), property);
            return;
        }

        property.CopyDataFrom(streamProperty.Data());
        property.Values().Clear();
        foreach (object longData in streamProperty.Values())
            property.Values().Add(longData);
    }

    /// <summary>
    /// Unlike the map overload, a newly created root entry stores the data length as an Int64
    /// rather than the bytes, so 24 bytes of data become the value 24.
    /// </summary>
    private void MergeProperty(PayloadBuilder propertyType, PropertyValue streamProperty)
    {
        PropertyValue property = propertyType.GetEntries().GetEntry(streamProperty.Tag());
        if (property == null)
        {
            property = new PropertyValue(streamProperty.Tag(), streamProperty.Values());
            property.SetDataFromInt64(streamProperty.Data().Length);
            propertyType.GetEntries().Put(streamProperty.Tag(), property);
            return;
        }

        property.CopyDataFrom(streamProperty.Data());
        property.Values().Clear();
        foreach (object longData in streamProperty.Values())
            property.Values().Add(longData);
    }
}
