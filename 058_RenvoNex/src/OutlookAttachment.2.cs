/*
 * Builds and reads the property set of one Outlook message attachment, either a file with binary
 * data or an embedded message. Each constructor picks a string encoding and a Unicode flag, then
 * calls a BuildAttachment overload. That overload calls BuildCommonProperties and then Commit once
 * per property. Commit sends each property by its type into messageProperties,
 * attachmentProperties and the inherited store. The interface getters read that shared state back;
 * Content turns attachmentProperties into named streams, and SaveToFile writes the payload from
 * the store or the embedded storage.
 */
using System;
using System.IO;
using System.Text;

using RenvoNex.Outlook;
using RenvoNex.Implementation.Parsing.Outlook.Mapi;

/// <summary>
/// Represent the object with the attachment data feature.
/// </summary>
internal partial class OutlookAttachment : StringTableBase, IOutlookAttachment
{
    /// <summary>
    /// Creates both property containers; every other constructor chains here first, because the
    /// BuildAttachment calls that follow commit into these containers.
    /// </summary>
    internal OutlookAttachment()
    {
        this.messageProperties = new ItemStreamSerializer();
        this.attachmentProperties = new PropertyBag2();
    }

    /// <summary>
    /// Create an instance of the <see cref="OutlookAttachment"/> as a file.
    /// </summary>
    /// <param name="filename">The associated file name.</param>
    /// <param name="dibdata">The binary data of attachment.</param>
    /// <param name="dibRenderingPosition">The rendering position of this attachment.</param>
    /// <param name="format">The format of string data.</param>
    /// <param name="isEmbeded">When true, no time stamps are written.</param>
    /// <param name="codepage">The code page of string data.</param>
    internal OutlookAttachment(string filename, byte[] dibdata, int dibRenderingPosition,
    OutlookMessageFormat format,
    bool isEmbeded, int codepage)
        : this()
    {
        // Starts as ASCII with flag 0; a valid code page replaces the encoding, and the Unicode
        // format overrides both.
        int flagUnicode = 0;

        System.Text.Encoding encode = System.Text.Encoding.ASCII;

        // A code page of 0 keeps ASCII and leaves codePageCache unset.
        if (codepage != 0)
        {
            try
            {
                // The code page is cached only after the lookup succeeds, so a code page that
                // GetEncoding rejects is never cached. Case 30 in Commit resolves it again from
                // the cache.
                encode = System.Text.Encoding.GetEncoding(codepage);
                this.codePageCache = codepage;
            }
            catch
            {
                encode = System.Text.Encoding.ASCII;
            }
        }

        // Unicode format wins over any code page: strings are encoded as UTF-16 and the flag of 1
        // is later added to string property tags, which selects the Unicode variant of each tag.
        if (format == OutlookMessageFormat.Unicode)
        {
            encode = System.Text.Encoding.Unicode;
            flagUnicode = 1;
        }

        this.BuildAttachment(filename,
                          dibdata,
                          dibRenderingPosition,
                          flagUnicode,
                          encode,
                          isEmbeded);
    }

    /// <summary>
    /// Same encoding choice as the file constructor, but without a code page, so codePageCache is
    /// never set here and ASCII is the only non-Unicode encoding.
    /// </summary>
    internal OutlookAttachment(string filename, string longfilename,
                          byte[] dibdata,
                          int dibRenderingPosition,
                          OutlookMessageFormat format, bool isEmbeded)
        : this()
    {
        int flagUnicode = 0;

        System.Text.Encoding encode = System.Text.Encoding.ASCII;

        if (format == OutlookMessageFormat.Unicode)
        {
            encode = System.Text.Encoding.Unicode;
            flagUnicode = 1;
        }

        this.BuildAttachment(filename, longfilename,
                         dibdata, dibRenderingPosition,
                         flagUnicode, encode, isEmbeded);
    }

    /// <summary>
    /// Create an instance of the <see cref="OutlookAttachment" /> as an embedded msg.
    /// </summary>
    internal OutlookAttachment(string filename, OutlookMessage msg,
    int dibRenderingPosition,
    OutlookMessageFormat format,
    bool isEmbeded)
        : this()
    {
        int flagUnicode = 0;

        System.Text.Encoding encode = System.Text.Encoding.ASCII;

        // The code page comes from the embedded message instead of a parameter.
        if (msg.codePageCache != 0)
        {
            try
            {
                // Here the code page is cached before the lookup, so it stays cached even when
                // GetEncoding throws and the encoding falls back to ASCII.
                this.codePageCache = msg.codePageCache;
                encode = System.Text.Encoding.GetEncoding(msg.codePageCache);
            }
            catch
            {
                encode = System.Text.Encoding.ASCII;
            }
        }

        if (format == OutlookMessageFormat.Unicode)
        {
            encode = System.Text.Encoding.Unicode;
            flagUnicode = 1;
        }

        this.BuildAttachment(filename, msg,
                         dibRenderingPosition,
                         flagUnicode,
                         encode,
                         isEmbeded);
    }

    #region IOutlookAttachment Members

    string IOutlookAttachment.Extension
    {
        get
        {
            return this.ReadAuto(ConstantHolder.AttachExtension);
        }
    }

    public PropertyStreamBase GetProperties()
    {
        return this.messageProperties;
    }

    public PropertyBag2 GetAttachmentProperties()
    {
        return this.attachmentProperties;
    }

    /// <summary>
    /// The full name and without path of the attachment file name
    /// </summary>
    string IOutlookAttachment.FileName
    {
        get
        {
            return this.ReadAuto(ConstantHolder.AttachFileName);
        }
    }

    int IOutlookAttachment.Size
    {
        get
        {

            // Returns -1 when TryReadInt leaves the value unchanged.
            int size = -1;

            this.TryReadInt(ConstantHolder.AttachSize, ref size);

            return size;
        }
    }

    string IOutlookAttachment.LongFileName
    {
        get
        {
            return this.ReadAuto(ConstantHolder.AttachLongFileName);
        }
    }

    string IOutlookAttachment.LongPathName
    {
        get
        {
            return this.ReadAuto(ConstantHolder.AttachLongPathName);
        }
    }

    string IOutlookAttachment.DisplayName
    {
        get
        {
            return this.ReadAuto(ConstantHolder.DisplayName);
        }
    }

    string IOutlookAttachment.MimeTag
    {
        get
        {
            return this.ReadAuto(ConstantHolder.AttachMimeTag);
        }
    }

    byte[] IOutlookAttachment.AttachmentEncoding
    {
        get
        {
            return this.ReadBytes(ConstantHolder.AttachEncoding);
        }
    }

    byte[] IOutlookAttachment.Rendering
    {
        get
        {
            return this.ReadBytes(ConstantHolder.AttachRendering);
        }
    }

    byte[] IOutlookAttachment.Data
    {
        get
        {
            return this.ReadRaw(ConstantHolder.AttachDataBinary);
        }
        set
        {
            // Null is rejected here, before Commit, which would reject null data with a different
            // exception type.
            if (value == null)
            {
                throw new ArgumentNullException("value", "The binary data of attachment can not be null.");
            }
            MapiProperty prop =
              new MapiProperty(ConstantHolder.AttachDataBinary, value);
            this.Commit(prop);
        }
    }

    object IOutlookAttachment.Content
    {
        get
        {
            StreamStorage prop = new StreamStorage();
            // Each tag becomes one stream named from the tag in eight hex digits; multi-valued
            // binary tags also get one stream per value.
            var keys = this.attachmentProperties.GetPropertyTags();

            foreach (Int64 key in keys)
            {
                string prefix = string.Format("__substg1.0_{0:X8}", key);
                // The low 16 bits of the tag hold the property type.
                var type = (OutlookPropertyType)(key & 0xffff);
                if (type == OutlookPropertyType.PT_MV_BINARY)
                {
                    MapiProperty data = this.attachmentProperties.Get(key);
                    using (var memoryStream = new MemoryStream())
                    {
                        // Counts only the values that are byte arrays, so a skipped non-array
                        // value leaves no gap in the stream suffixes.
                        int i = 0;
                        foreach (object value in data.Values())
                        {
                            byte[] api = value as byte[];
                            if (api == null)
                                continue;

                            // Each entry in the length stream is 8 bytes: the value length in the
                            // first 4 and zeros after. For example, values of 5 and 3 bytes give a
                            // 16-byte length stream and the streams with suffixes -00000000 and
                            // -00000001.
                            var lengthdata = new byte[8];
                            Buffer.BlockCopy(BitConverter.GetBytes(api.Length), 0, lengthdata, 0, 4);
                            memoryStream.Write(lengthdata, 0, 8);

                            prop.AddStream(string.Format("{0}-{1:X8}", prefix, i),
                            new MemoryStream(api));
                            i++;
                        }
                        // The length stream is added after the loop, once every value is counted.
                        prop.AddStream(prefix, new MemoryStream(memoryStream.ToArray()));
                    }
                }
                else
                {
                    prop.AddStream(prefix, new MemoryStream(this.attachmentProperties.Get(key).Data()));
                }
            }
            // The shared message properties are added last, under the serializer's own version
            // tag.
            prop.Add(this.messageProperties.VersionTag(), this.messageProperties.PropertyContent());
            return prop;
        }
    }

    /// <summary>
    /// Get the internal embedded storage, if the attachment is not an embedded object,
    /// the return value will be null.
    /// </summary>
    public EmbeddedStorage GetEmbeddedStorage()
    {
        // The as cast yields null when the entry is missing or is not embedded storage.
        EmbeddedStorage data = this.store.Get(ConstantHolder.AttachDataObject) as EmbeddedStorage;
        if (data == null)
        {
            return null;
        }
        return data;
    }

    private byte[] BinaryData
    {
        get
        {
            // Payload bytes of a plain file attachment; null when the content tag is absent, which
            // sends SaveToFile to the embedded-storage branches.
            MapiProperty data = this.store.Get(ConstantHolder.AttachContent);
            if (data == null)
            {
                return null;
            }
            return data.Data();
        }
    }

    public void SaveToFile(string filename)
    {
        if (filename == null)
            throw new ArgumentNullException("filename");

        // File.Create overwrites an existing file; the using block closes it even if writing
        // throws.
        using (FileStream stream = File.Create(filename))
        {
            ((IOutlookAttachment)this).SaveToFile(stream);
        }
    }

    void IOutlookAttachment.SaveToFile(Stream stream)
    {
        if (stream == null)

            throw new ArgumentNullException("stream");

        // BinaryData is looked up from the store on each access here, not cached.
        if (this.BinaryData != null)
        {
            // When TextCodec reports JPEG data, the first 128 bytes are skipped. The rest is
            // written, so the data must be at least 128 bytes long.
            if (TextCodec.IsJpegData(this.BinaryData))
            {
                stream.Write(
                    this.BinaryData,
                    128,
                    this.BinaryData.Length - 128);
                return;
            }

            stream.Write(
                this.BinaryData,
                0,
                this.BinaryData.Length);
            return;
        }

        // With no binary content and no embedded data there is nothing to write, so the call fails
        // instead of writing an empty file.
        if (this.GetEmbeddedStorage() == null || this.GetEmbeddedStorage().Data() == null)
        {
            throw new InvalidOperationException("The attachment is empty.");
        }

        // An embedded OLE object whose child tag 3 is labelled CONTENTS is written as that child's
        // raw bytes.
        if (
            this.GetEmbeddedStorage().GetChildProperties().ContainsKey(3L) &&
            this.GetEmbeddedStorage().GetChildProperties().Get(3L).Label() ==
            "CONTENTS")
        {
            stream.Write(
            this.GetEmbeddedStorage().GetChildProperties().Get(3L).Data(),
            0,
            this.GetEmbeddedStorage().GetChildProperties().Get(3L).Data().Length);
            return;
        }

        // Embedded storage with child properties is written as a whole message. SetSourceMessage
        // must have been called first, since the source message is dereferenced there.
        if (this.GetEmbeddedStorage().HasChildProperties())
        {
            this.SaveEmbeddedMessage(this.sourceMessage, stream);
            return;
        }

        // Fallback: the embedded storage's own bytes are written unchanged.
        stream.Write(
            this.GetEmbeddedStorage().Data(),
            0,
            this.GetEmbeddedStorage().Data().Length);
    }

    #endregion

    #region Property Adding
    /// <summary>
    /// Routes one property into the containers by its type. The type decides whether the value goes
    /// into the shared message properties, is re-encoded as text, is stored as bytes, or is merged
    /// as a multi-valued property. Unknown types throw.
    /// </summary>
    public override void Commit(MapiProperty property)
    {
        if (property == null)
            throw new ArgumentNullException("property", "The OutlookProperty could not be null.");
        if (property.Data() == null)
            throw new ArgumentException("The property data could not be null.", "property");

        // A type not listed in any case throws InvalidOperationException, and then the store is
        // not touched.
        int type = property.Type();
        switch (type)
        {
            case 2:
            case 3:
            case 10:
            case 11:
            case 20:
            case 64:
            case 72:
            case 253:
            case 254:
                // Fixed-size values go into the message properties. If the store already holds the
                // tag, its entry is updated in place, so other holders of that entry see the new
                // data.
                this.messageProperties.store.Add(property.Tag(), property);
                if (this.store.ContainsKey(property.Tag()))
                {
                    this.store.Get(property.Tag()).SetData(property.Data());
                }
                break;
            // Bytes are decoded with the cached code page and handed on with the same encoding, so
            // the code page must be resolvable when this case runs.
            case 30:
                this.WriteText(this.attachmentProperties, this.messageProperties, property.Tag(),
                    Encoding.GetEncoding(this.codePageCache).GetString(property.Data()),
                    Encoding.GetEncoding(this.codePageCache));
                break;
            // Bytes are decoded as UTF-16 and written back with Unicode encoding.
            case 31:
                this.WriteText(this.attachmentProperties, this.messageProperties, property.Tag(),
                    Encoding.Unicode.GetString(property.Data()), Encoding.Unicode);
                break;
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
                // The listed binary and multi-valued types are written as bytes into both
                // containers, with the constant passed through to WriteBytes unchanged.
                this.WriteBytes(this.attachmentProperties, this.messageProperties, property.Tag(),
                    property.Data(), 50391559L);
                break;
            // Merged into both containers so that an existing entry is updated rather than
            // duplicated.
            case 4354:
                this.MergeProperty(this.attachmentProperties, property);
                this.MergeProperty((ItemStreamSerializer)this.GetProperties(), property);
                break;
            default:
                throw new InvalidOperationException("Non supported data type is specified in property tag.");
        }

        // The store takes only the first property for a tag; a later commit with the same tag does
        // not replace the entry here.
        if (!this.store.ContainsKey(property.Tag()))
        {
            this.store.Add(property.Tag(), property);
        }
    }

    internal static void WriteOleMessage(OutlookAttachment att)
    {
        var prop = att.GetStore().Get(ConstantHolder.AttachDataBinary);
    }

    /// <summary>
    /// Property entries are created by name through the shared PropertyFactory instance.
    /// </summary>
    internal override IPropertyValue LoadResource(string name)
    {
        return PropertyFactory.Instance().CreateEntryForName(name);
    }

    /// <summary>
    /// Attachments cannot hold nested attachments or recipients, so both writers refuse.
    /// </summary>
    internal override void WriteRef(OutlookAttachment property, Int64 propKind, Int64 propTag)
    {
        throw new NotSupportedException();
    }

    internal override void WriteLink(Recipient property, Int64 propKind, Int64 propTag)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Replaces the shared message properties outright; the cast throws InvalidCastException if the
    /// stream is of another type.
    /// </summary>
    internal override void WriteTable(PropertyStreamBase property, Int64 propKind, Int64 propTag)
    {
        this.messageProperties = (ItemStreamSerializer)property;
    }

    /// <summary>
    /// Adds to both the attachment bag and the store, with no duplicate check in this method.
    /// </summary>
    internal override void WriteEntry(MapiProperty property, Int64 propKind, Int64 propTag)
    {
        this.attachmentProperties.Add(propTag, property);
        this.store.Add(propTag, property);
    }

    /// <summary>
    /// Shared entries always go into the message properties, but reach the store only if the tag is
    /// new, matching Commit.
    /// </summary>
    internal override void WriteSharedEntry(MapiProperty property, Int64 propKind, Int64 propTag)
    {
        this.messageProperties.store.Add(propTag, property);
        if (!this.store.ContainsKey(propTag))
        {
            this.store.Add(propTag, property);
        }
    }

    /// <summary>
    /// Must be called before saving an embedded message with child properties, because
    /// SaveEmbeddedMessage uses this message.
    /// </summary>
    internal void SetSourceMessage(OutlookMessage message)
    {
        this.sourceMessage = message;
    }

    /// <summary>
    /// Reloads the embedded storage as a message, removes the key given by the source message's
    /// resolver, and saves the result to the stream.
    /// </summary>
    private void SaveEmbeddedMessage(OutlookMessage source, Stream stream)
    {
        OutlookMessage msg = OutlookMessage.Load(this.GetEmbeddedStorage());
        msg.RemoveKey(source.GetPropertyResolver());
        msg.Save(stream);
    }
    #endregion

    #region Build Attachments

    /// <summary>
    /// Build a <see cref="OutlookAttachment" /> as a file with binary data.
    /// </summary>
    /// <param name="filename">The associated file name.</param>
    /// <param name="dibdata">the binary data of attachment.</param>
    /// <param name="dibRenderingPosition"></param>
    /// <param name="unicodeFlag">specify the reading format.</param>
    /// <param name="encoding">The string encoding of property specified.</param>
    /// <param name="isEmbeded"></param>
    private void BuildAttachment(string filename, byte[] dibdata, int dibRenderingPosition,
        int unicodeFlag, Encoding encoding, bool isEmbeded)
    {
        // The common properties come first, then the object type, the attach method, the data and
        // the size. dibdata must not be null, because its Length is read for the size.
        this.BuildCommonProperties(
            filename, dibRenderingPosition, unicodeFlag, encoding, isEmbeded);

        this.Commit(MapiProperty.CreateFromLong(ConstantHolder.ObjectType, 7L));
        this.Commit(MapiProperty.CreateFromLong(ConstantHolder.AttachMethod, 1L));
        this.Commit(MapiProperty.CreateFromBytes(ConstantHolder.AttachDataBinary, dibdata));
        // The size is the byte count of the data, for example 2048 for a 2048-byte array.
        this.Commit(MapiProperty.CreateFromLong(ConstantHolder.AttachSize, (Int64)dibdata.Length));

    }

    private void BuildAttachment(string name, string longname,
        byte[] dibdata, int dibRenderingPosition,
        int unicodeFlag, Encoding encoding, bool isEmbeded)
    {
        this.BuildCommonProperties(
            name, longname, dibRenderingPosition, unicodeFlag, encoding, isEmbeded);

        this.Commit(MapiProperty.CreateFromLong(ConstantHolder.ObjectType, 7L));
        this.Commit(MapiProperty.CreateFromLong(ConstantHolder.AttachMethod, 1L));
        this.Commit(MapiProperty.CreateFromBytes(ConstantHolder.AttachDataBinary, dibdata));
        this.Commit(MapiProperty.CreateFromLong(ConstantHolder.AttachSize, (Int64)dibdata.Length));

    }

    /// <summary>
    /// Build an <see cref="OutlookAttachment" /> as an embedded msg.
    /// </summary>
    private void BuildAttachment(string name, OutlookMessage msg, int renderingPosition,
        int unicodeFlag, Encoding encoding, bool isEmbeded)
    {
        // A missing name becomes ATT plus the one-based position in five digits plus .bin;
        // position 0 gives ATT00001.bin.
        if (name == null)
        {
            name = string.Format("ATT{0:D5}.bin", renderingPosition + 1);
        }

        this.BuildCommonProperties(name, renderingPosition, unicodeFlag, encoding, isEmbeded);

        this.Commit(MapiProperty.CreateFromLong(ConstantHolder.ObjectType, 7L));
        // Attach method 5 is used here, against 1 for file attachments; the size and embedded
        // storage below also differ.
        this.Commit(MapiProperty.CreateFromLong(ConstantHolder.AttachMethod, 5L));

        // The display name drops a trailing .msg, matched case-sensitively, so Report.msg becomes
        // Report. It is committed after the common properties, which committed the full name under
        // the same tag.
        string displayName = name.EndsWith(".msg") ? name.Substring(0, name.Length - 4) : name;
        this.Commit(MapiProperty.CreateFromBytes(ConstantHolder.DisplayName + unicodeFlag,
            encoding.GetBytes(displayName)));

        // The message is saved once to memory. The stream length becomes the size, and the bytes
        // become the storage data.
        MemoryStream stream = new MemoryStream();
        msg.Save(stream);
        this.Commit(MapiProperty.CreateFromLong(ConstantHolder.AttachSize, stream.Length));

        // Each property in the message's store is also copied into the storage's children by tag,
        // which lets SaveToFile choose the child-property branch later.
        EmbeddedStorage storage = new EmbeddedStorage(ConstantHolder.AttachDataObject);
        storage.SetData(stream.ToArray());
        foreach (MapiProperty property in msg.GetStore().GetAll())
        {
            storage.GetChildProperties().Add(property.Tag(), property);
        }
        storage.SetClock(ClockSource.GetDefault());

        // Added through WriteEntry rather than Commit, so no type switch or null-data check
        // applies to the storage.
        this.WriteEntry(storage, 6L, ConstantHolder.AttachDataObject);
        // The message properties get a separate fixed-value entry for the same tag.
        this.GetProperties().GetStore().Add(ConstantHolder.AttachDataObject,
            MapiProperty.CreateFromLongPair(ConstantHolder.AttachDataObject, 4294967295L, 16777216L));
    }

    /// <summary>
    /// Variant with an explicit long file name. It applies no default name and derives no short
    /// name or extension, so both names must be non-null: Encoding.GetBytes throws on a null
    /// string.
    /// </summary>
    private void BuildCommonProperties(string filename, string longfilename,
        int dibRenderingPosition,
        int unicodeFlag, Encoding encoding, bool isEmbeded)
    {
        this.Commit(MapiProperty.CreateFromLong(ConstantHolder.AttachNumber, (Int64)dibRenderingPosition));
        this.Commit(MapiProperty.CreateFromLong(ConstantHolder.Access, 2L));
        this.Commit(MapiProperty.CreateFromLong(ConstantHolder.AccessLevel, 0L));
        // Properties are committed in a fixed order, and for the same tag the store keeps the
        // first one committed.
        this.Commit(MapiProperty.CreateFromLong(ConstantHolder.RenderingPosition, 4294967295L));
        this.Commit(MapiProperty.CreateFromLongPair(924057603L, 0L, 6L));
        this.Commit(MapiProperty.CreateFromLongPair(2147090435L, 0L, 0L));
        this.Commit(MapiProperty.CreateFromLongPair(2147287043L, 0L, 0L));
        this.Commit(MapiProperty.CreateFromBytes(ConstantHolder.RecordKey,
            RtfCompression.EncodeInt32((Int64)dibRenderingPosition)));
        // The flag is added to the tag, so the same logical property gets a different tag in
        // Unicode format.
        this.Commit(MapiProperty.CreateFromBytes(ConstantHolder.DisplayName + unicodeFlag,
            encoding.GetBytes(filename)));
        this.Commit(MapiProperty.CreateFromBytes(ConstantHolder.AttachEncoding, new byte[0]));

        // Time stamps are written only for non-embedded attachments. Each one reads DateTime.Now
        // separately in local time, so their values can differ by a few ticks.
        if (!isEmbeded)
        {
            this.Commit(MapiProperty.CreateFromDateTime(ConstantHolder.CreationTime, System.DateTime.Now));
            this.Commit(MapiProperty.CreateFromDateTime(ConstantHolder.LastModificationTime, System.DateTime.Now));
            this.Commit(MapiProperty.CreateFromDateTime(2147156032L, System.DateTime.Now));
            this.Commit(MapiProperty.CreateFromDateTime(2147221568L, System.DateTime.Now));
        }

        // The support mask depends only on the Unicode flag.
        Int64 supportMask = unicodeFlag == 1 ? 265849 : 134777;
        this.Commit(MapiProperty.CreateFromLong(ConstantHolder.StoreSupportMask, supportMask));
        this.Commit(MapiProperty.CreateFromBytes(ConstantHolder.AttachContentId + unicodeFlag,
            encoding.GetBytes(longfilename)));
        this.Commit(MapiProperty.CreateFromLongPair(924057603L, 4L, 0L));

        // An empty file name skips only the long-file-name property; the display name above was
        // already written from it.
        if (string.IsNullOrEmpty(filename))
        {
            return;
        }
        this.Commit(MapiProperty.CreateFromBytes(ConstantHolder.AttachLongFileName + unicodeFlag,
            encoding.GetBytes(filename)));
    }

    /// <summary>
    /// Build an <see cref="OutlookAttachment"/> as a normal file.
    /// </summary>
    /// <param name="filename">The full name of the file name.</param>
    /// <param name="dibRenderingPosition">the position in this attachment.</param>
    /// <param name="unicodeFlag">Specify the creation format.</param>
    /// <param name="encoding">The string encoding of property specified.</param>
    /// <param name="isEmbeded">When true, no time stamps are written.</param>
    private void BuildCommonProperties(string filename, int dibRenderingPosition,
        int unicodeFlag, Encoding encoding, bool isEmbeded)
    {
        // A null name gets the same ATT default as embedded messages; position 4 gives
        // ATT00005.bin.
        if (filename == null)
        {
            filename = string.Format("ATT{0:D5}.bin", dibRenderingPosition + 1);
        }

        this.Commit(MapiProperty.CreateFromLong(ConstantHolder.AttachNumber, (Int64)dibRenderingPosition));
        this.Commit(MapiProperty.CreateFromLong(ConstantHolder.Access, 2L));
        this.Commit(MapiProperty.CreateFromLong(ConstantHolder.AccessLevel, 0L));
        this.Commit(MapiProperty.CreateFromLong(ConstantHolder.RenderingPosition, 4294967295L));
        this.Commit(MapiProperty.CreateFromLongPair(924057603L, 0L, 6L));
        this.Commit(MapiProperty.CreateFromLongPair(2147090435L, 0L, 0L));
        this.Commit(MapiProperty.CreateFromLongPair(2147287043L, 0L, 0L));
        this.Commit(MapiProperty.CreateFromBytes(ConstantHolder.RecordKey,
            RtfCompression.EncodeInt32((Int64)dibRenderingPosition)));
        this.Commit(MapiProperty.CreateFromBytes(ConstantHolder.DisplayName + unicodeFlag,
            encoding.GetBytes(filename)));
        this.Commit(MapiProperty.CreateFromBytes(ConstantHolder.AttachEncoding, new byte[0]));

        if (!isEmbeded)
        {
            this.Commit(MapiProperty.CreateFromDateTime(ConstantHolder.CreationTime, System.DateTime.Now));
            this.Commit(MapiProperty.CreateFromDateTime(ConstantHolder.LastModificationTime, System.DateTime.Now));
            this.Commit(MapiProperty.CreateFromDateTime(2147156032L, System.DateTime.Now));
            this.Commit(MapiProperty.CreateFromDateTime(2147221568L, System.DateTime.Now));
        }

        Int64 supportMask = unicodeFlag == 1 ? 265849 : 134777;
        this.Commit(MapiProperty.CreateFromLong(ConstantHolder.StoreSupportMask, supportMask));

        string extension = string.Empty;

        // The extension is the text after the last dot. A name without a dot yields the whole
        // name, and a trailing dot yields an empty extension.
        string[] parts = filename.Split(new char[] { '.' });
        extension = parts[parts.Length - 1];

        string shortName;
        // Names over 12 characters are shortened to 12. If the extension is 1 to 11 characters it
        // is kept: quarterly-report.xlsx has 21 characters and extension xlsx, so it gives the
        // first 7 characters plus .xlsx, which is quarter.xlsx. Otherwise the first 12 characters
        // are taken.
        if (filename.Length > 12)
        {
            if (extension.Length > 0 && extension.Length < 12)
            {
                shortName = string.Concat(filename.Substring(0, 12 - extension.Length - 1), ".", extension);
            }
            else
            {
                shortName = filename.Substring(0, 12);
            }
        }
        else
        {
            shortName = filename;
        }

        // The long name is the full name unchanged, short or not.
        string longName = filename;
        this.Commit(MapiProperty.CreateFromBytes(ConstantHolder.AttachFileName + unicodeFlag,
            encoding.GetBytes(shortName)));
        this.Commit(MapiProperty.CreateFromBytes(ConstantHolder.AttachLongFileName + unicodeFlag,
            encoding.GetBytes(longName)));

        // The extension property needs a real dot and a non-empty suffix, and it is stored with a
        // leading dot, such as .xlsx.
        if (parts.Length > 1 && extension.Length > 0)
        {
            this.Commit(MapiProperty.CreateFromBytes(ConstantHolder.AttachExtension + unicodeFlag,
                encoding.GetBytes(string.Concat(".", extension))));
        }
    }
    #endregion

    #region Fix
    /// <summary>
    /// Set the values of the stored property by the given one.
    /// </summary>
    /// <param name="container"></param>
    /// <param name="property"></param>
    private void MergeProperty(PropertyBag2 container, MapiProperty property)
    {
        // A missing tag gets a new property built from the incoming tag and values.
        MapiProperty existing = container.Get(property.Tag());
        if (existing == null)
        {
            MapiProperty copy = new MapiProperty(property.Tag(), property.Values());
            container.Add(property.Tag(), copy);
            return;
        }

        // An existing entry is updated in place: its data is replaced and its value list is
        // cleared and refilled, so any other holder of the same object sees the new values.
        existing.SetData(property.Data());
        existing.Values().Clear();
        foreach (object value in property.Values())
        {
            existing.Values().Add(value);
        }
    }

    /// <summary>
    /// Set the values of the stored property by the given one.
    /// </summary>
    /// <param name="container"></param>
    /// <param name="property"></param>
    private void MergeProperty(ItemStreamSerializer container, MapiProperty property)
    {
        // Same merge as the bag version, but through the serializer's store.
        MapiProperty existing = container.GetStore().Get(property.Tag());
        if (existing == null)
        {
            MapiProperty copy = new MapiProperty(property.Tag(), property.Values());
            // A new entry in the serializer records the byte length of the data as a long, for
            // example 24 for 24 bytes. An existing entry instead gets the full data in the update
            // below.
            copy.SetLongData((Int64)property.Data().Length);
            container.GetStore().Add(property.Tag(), copy);
            return;
        }

        existing.SetData(property.Data());
        existing.Values().Clear();
        foreach (object value in property.Values())
        {
            existing.Values().Add(value);
        }
    }
    #endregion
}
