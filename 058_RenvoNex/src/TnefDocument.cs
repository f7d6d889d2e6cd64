/// <summary>
/// Converts between TNEF byte streams and Outlook message objects in both directions. Loading reads
/// a signed header and then a flat series of attribute blobs. Message-level blobs go into one list,
/// and each attachment's blobs go into its own group, which opens at a render-data blob. From these
/// lists the class can build an OutlookMessage (ConvertToMessage, CreateMessage, BuildAttachment),
/// pull attachments out as MIME parts (ExtractMessages), read body data, or rewrite names, content
/// and RTF in place before WriteTnef serialises everything again. The OutlookMessage constructor
/// goes the other way: it fills the same lists from a message, so WriteTnef works the same on both
/// paths.
/// </summary>
internal sealed class TnefDocument {
    public const string TnefMediaType = "application/ms-tnef";
    /// <summary>
    /// Set only by the AttachmentPart constructor, and only after Load returns without throwing.
    /// </summary>
    public string FileName;
    public bool IsComplete;
    /// <summary>
    /// Attributes whose target level is Message, kept in stream order; CreateMessage, GetBodyData
    /// and the RTF and plain-text readers scan this list.
    /// </summary>
    private System.Collections.Generic.List<AttributeBlob> messageAttributes;
    /// <summary>
    /// Attributes of the attachment currently being read; AddAttribute clears it at each
    /// render-data blob, so it holds a copy of the last group only and is never written out.
    /// </summary>
    private System.Collections.Generic.List<AttributeBlob> attachmentAttributes;
    /// <summary>
    /// One list per attachment, in stream order; ExtractMessages, EncodeAttachments and
    /// ConvertToMessage all rely on group N matching attachment N.
    /// </summary>
    private System.Collections.Generic.List<System.Collections.Generic.List<AttributeBlob>> attachmentGroups;
    /// <summary>
    /// Only filled by Load; a document built from an OutlookMessage keeps an empty header, so
    /// Write2 emits just the signature and key.
    /// </summary>
    private TnefDocument.TnefHeader header = new TnefDocument.TnefHeader();
    
    /// <summary>
    /// Used by FromStream, which calls Load itself without rewinding the stream.
    /// </summary>
    private TnefDocument() {
    }
    
    /// <summary>
    /// The whole attachment, as written by WriteTo, is buffered and then parsed from offset 0,
    /// since Load is called with rewind set. Any failure is swallowed, which leaves the lists
    /// holding whatever was read before the error.
    /// </summary>
    public TnefDocument(AttachmentPart attachment) {
        try {
            using (System.IO.MemoryStream buffer = new System.IO.MemoryStream()) {
                attachment.WriteTo(buffer);
                this.Load(buffer, true);
                this.FileName = attachment.GetName();
            }
        }
        catch (System.Exception) {
        }
    }
    
    /// <summary>
    /// Load rewinds the stream to its start and closes it when done, so the caller cannot reuse the
    /// stream afterwards.
    /// </summary>
    public TnefDocument(System.IO.Stream stream) {
        try {
            this.Load(stream, true);
        }
        catch (System.Exception) {
        }
    }
    
    /// <summary>
    /// The header is left empty on this path; the version and code page are written as ordinary
    /// message attributes by LoadMessageAttributes instead.
    /// </summary>
    public TnefDocument(OutlookMessage msg) {
        this.header = new TnefDocument.TnefHeader();
        if (msg == null) {
            throw new System.ArgumentNullException("msg");
        }
        // Must run before WriteTnef, which iterates both lists without checking them for null.
        this.LoadMessageAttributes(msg);
        this.LoadAttachments(msg);
    }
    
    public static bool IsTnefAttachment(MimePart mime) {
        // Compares with the media type case-insensitively, so "Application/MS-TNEF" also matches.
        return mime.GetContentType().MediaType.Equals("application/ms-tnef", System.StringComparison.OrdinalIgnoreCase);
    }
    
    /// <summary>
    /// Builds one AttachmentPart per attachment group and adds it to the collection. The part's
    /// name, content and type come from the group's title, data and property-list blobs, which are
    /// applied in stream order, so a later blob can overwrite what an earlier one set.
    /// </summary>
    public void ExtractMessages(RenvoNex.AttachmentCollection attachments) {
        foreach (System.Collections.Generic.List<AttributeBlob> group in this.attachmentGroups) {
            AttachmentPart part = new AttachmentPart(new System.IO.MemoryStream(), "");
            foreach (AttributeBlob attribute in group) {
                AttributeTypeToken token = attribute.GetTypeToken();
                if (token == AttributeTypeToken.AttachTitle) {
                    int length = attribute.GetData().Length;
                    // The title is stored with a trailing zero byte, so the last byte is dropped;
                    // for example, five data bytes give a four-character name.
                    string title = System.Text.Encoding.Default.GetString(attribute.GetData(), 0, length - 1);
                    part.SetName(title);
                }
                else if (token == AttributeTypeToken.AttachData) {
                    part.ContentStream().Write(attribute.GetData(), 0, attribute.GetData().Length);
                    // Rewinds after each write so that later readers of the part start at byte 0.
                    part.ContentStream().Position = 0L;
                }
                else if (token == AttributeTypeToken.Attachment) {
                    // All property records in the blob, read by ParseProperties; records with no
                    // values are skipped below.
                    System.Collections.ArrayList properties = ParseProperties(attribute.GetData());
                    byte[] objectData = null;
                    int attachMethod = 0;
                    string fileName = string.Empty;
                    string displayName = string.Empty;
                    foreach (MsgPropertyRecord record in properties) {
                        if (record.Values.Count <= 0) {
                            continue;
                        }
                        switch (record.PropertyTag) {
                            // Both string variants of this tag set the part name, which overrides
                            // any title set earlier in the group.
                            case 0x3707001E:
                            case 0x3707001F:
                                part.SetName((string)record.Values[0]);
                                break;
                            case 0x3712001F:
                                part.SetContentId((string)record.Values[0]);
                                break;
                            case 0x3704001E:
                            case 0x3704001F:
                                fileName = (string)record.Values[0];
                                break;
                            // The method value chooses how objectData is decoded after the loop: 5
                            // is parsed as TNEF and 6 as a compound file.
                            case 0x37050003:
                                attachMethod = (int)record.Values[0];
                                break;
                            case 0x3001001E:
                            case 0x3001001F:
                                displayName = (string)record.Values[0];
                                break;
                            case 0x3701000D:
                                objectData = (byte[])record.Values[0];
                                break;
                            // Binary content is written straight into the part, so a group
                            // carrying both this record and an AttachData blob has both appended
                            // to the content stream.
                            case 0x37010102: {
                                byte[] data = (byte[])record.Values[0];
                                part.ContentStream().Write(data, 0, data.Length);
                                part.ContentStream().Position = 0L;
                                break;
                            }
                        }
                    }
                    if (objectData != null) {
                        if (attachMethod == 5) {
                            // The first 16 bytes of the object data are skipped, and the rest is
                            // parsed as a nested TNEF stream. It is converted with complete set to
                            // false, so subject and body text are not decoded; then it is saved in
                            // message form, and ".msg" is appended to the part's name.
                            TnefDocument embedded = new TnefDocument(new System.IO.MemoryStream(objectData, 16, objectData.Length - 16));
                            OutlookMessage message = ConvertToMessage(embedded, false);
                            using (System.IO.MemoryStream output = new System.IO.MemoryStream()) {
                                message.Save(output);
                                part.ContentStream().Write(output.ToArray(), 0, (int)output.Length);
                                part.SetName(part.GetName() + ".msg");
                            }
                        }
                        else if (attachMethod == 6) {
                            // The object data minus its first 16 bytes is opened as a compound
                            // file. Root streams are checked in key order, and the first
                            // recognised name decides the part's type and content.
                            CompoundFile compoundFile = new CompoundFile(new System.IO.MemoryStream(objectData, 16, objectData.Length - 16));
                            foreach (string name in compoundFile.RootStorage().Keys) {
                                if (string.IsNullOrEmpty(name)) {
                                    continue;
                                }
                                System.IO.MemoryStream content = compoundFile.RootStorage()[name] as System.IO.MemoryStream;
                                if (content == null || content.Length == 0L) {
                                    continue;
                                }
                                // Names are compared in lower case, so "Contents" and "CONTENTS"
                                // are treated the same.
                                string lowerName = name.ToLower();
                                if (lowerName == "contents") {
                                    // With no file-name property, the name taken from the title or
                                    // long-name property is used, and GetContentType may append an
                                    // extension to it.
                                    if (string.IsNullOrEmpty(fileName)) {
                                        fileName = part.GetName();
                                    }
                                    RenvoNex.ContentType contentType = GetContentType(displayName, ref fileName);
                                    part.SetContentStream(content);
                                    part.SetContentType(contentType);
                                    part.SetName(fileName);
                                    break;
                                }
                                // Only the media type is set here; the content stays empty, so the
                                // fallback after the loop stores the whole compound file as the
                                // content.
                                if (lowerName == "workbook") {
                                    part.ContentType().MediaType = "application/vnd.ms-excel";
                                    break;
                                }
                                if (lowerName == "worddocument") {
                                    part.ContentType().MediaType = "application/msword";
                                    break;
                                }
                                if (lowerName == "\u0001ole10native") {
                                    ReadOle10Native(content, part);
                                    break;
                                }
                                // The presentation stream is used only when there is no non-empty
                                // native stream; otherwise the loop keeps going and picks up the
                                // native stream under its own name.
                                if (lowerName == "\u0002olepres000") {
                                    System.IO.MemoryStream nativeStream = null;
                                    if (compoundFile.RootStorage().Contains("\u0001ole10native")) {
                                        nativeStream = compoundFile.RootStorage()["\u0001ole10native"] as System.IO.MemoryStream;
                                    }
                                    if (nativeStream == null || nativeStream.Length == 0L) {
                                        // The display name is only a fallback, so
                                        // ReadOlePresentation has a base name to add its extension
                                        // to.
                                        if (!string.IsNullOrEmpty(displayName) && string.IsNullOrEmpty(part.GetName())) {
                                            part.SetName(displayName);
                                        }
                                        ReadOlePresentation(content, part);
                                        break;
                                    }
                                }
                            }
                            // Runs when no recognised stream filled the content, for example the
                            // workbook and word-document cases; the whole root storage is saved as
                            // a new compound file instead.
                            if (part.ContentStream().Length < 1L) {
                                new CompoundFile(compoundFile.RootStorage()).SaveToStream(part.ContentStream());
                                part.ContentStream().Seek(0L, System.IO.SeekOrigin.Begin);
                            }
                        }
                    }
                }
            }
            // Added even when the group gave no name or content, so the output has exactly one
            // attachment per group.
            attachments.Add(part.ToAttachment());
        }
    }
    
    /// <summary>
    /// Returns the data of the first Body attribute, with no decoding, or null when there is none.
    /// </summary>
    public byte[] GetBodyData() {
        foreach (AttributeBlob attribute in this.messageAttributes) {
            if (attribute.GetTypeToken() == AttributeTypeToken.Body) {
                return attribute.GetData();
            }
        }
        return null;
    }
    
    /// <summary>
    /// Decompresses the value of the first record with id 4105 in the first MsgProps attribute that
    /// has one. The result of TryDecompress is ignored: whatever it puts into the out value is
    /// returned, and only an exception turns into null.
    /// </summary>
    public byte[] GetDecompressedRtf() {
        foreach (AttributeBlob attribute in this.messageAttributes) {
            if (attribute.GetTypeToken() != AttributeTypeToken.MsgProps) {
                continue;
            }
            System.Collections.ArrayList properties = ParseProperties(attribute.GetData());
            foreach (MsgPropertyRecord record in properties) {
                if (record.PropertyId != 4105u || record.Values.Count <= 0) {
                    continue;
                }
                try {
                    byte[] decompressed;
                    RtfCompressionHelper.TryDecompress((byte[])record.Values[0], out decompressed);
                    return decompressed;
                }
                catch {
                    return null;
                }
            }
        }
        return null;
    }
    
    /// <summary>
    /// Returns the value of the first record with id 4115 that is of a usable type. String values
    /// are re-encoded as UTF-8 and binary values are returned as they are; records of other types,
    /// and null strings, are skipped so that the search continues.
    /// </summary>
    public byte[] GetPlainTextBody() {
        foreach (AttributeBlob attribute in this.messageAttributes) {
            if (attribute.GetTypeToken() != AttributeTypeToken.MsgProps) {
                continue;
            }
            System.Collections.ArrayList properties = ParseProperties(attribute.GetData());
            foreach (MsgPropertyRecord record in properties) {
                if (record.PropertyId != 4115u || record.Values.Count <= 0) {
                    continue;
                }
                FieldKind kind = record.PropertyType;
                if (kind == FieldKind.String8 || kind == FieldKind.Unicode) {
                    string text = record.Values[0] as string;
                    if (text == null) {
                        continue;
                    }
                    return System.Text.Encoding.UTF8.GetBytes(text);
                }
                if (kind != FieldKind.Binary) {
                    continue;
                }
                return record.Values[0] as byte[];
            }
        }
        return null;
    }
    
    /// <summary>
    /// Writes the header, then every message attribute, then each attachment group in order.
    /// Attachment blobs therefore follow all message blobs, which is the layout AddAttribute
    /// expects when it splits groups on reload.
    /// </summary>
    public void WriteTnef(System.IO.Stream stream) {
        System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
        // Write2 seeks to offset 0 first, so the output overwrites the stream from its start.
        this.header.Write2(writer);
        foreach (AttributeBlob attribute in this.messageAttributes) {
            attribute.Save(writer);
        }
        foreach (System.Collections.Generic.List<AttributeBlob> group in this.attachmentGroups) {
            foreach (AttributeBlob attribute in group) {
                attribute.Save(writer);
            }
        }
        writer.Flush();
        // Leaves the stream rewound so that the caller can read the result straight away; the
        // writer is not disposed, so the stream stays open.
        writer.Seek(0, System.IO.SeekOrigin.Begin);
    }
    
    /// <summary>
    /// Copies names and content from the collection back into the stored blobs, pairing group N
    /// with attachments[N]. The collection must therefore hold at least as many items as there are
    /// groups. An empty collection changes nothing.
    /// </summary>
    public void EncodeAttachments(RenvoNex.AttachmentCollection attachments) {
        int index = 0;
        if (attachments == null) {
            throw new System.ArgumentNullException("attachments");
        }
        if (attachments.Count == 0) {
            return;
        }
        foreach (System.Collections.Generic.List<AttributeBlob> group in this.attachmentGroups) {
            foreach (AttributeBlob attribute in group) {
                AttributeTypeToken token = attribute.GetTypeToken();
                if (token == AttributeTypeToken.AttachTitle) {
                    // An empty name keeps the old title blob rather than writing an empty one.
                    if (string.IsNullOrEmpty(attachments[index].GetPart().GetName())) {
                        continue;
                    }
                    byte[] nameBytes = System.Text.Encoding.Default.GetBytes(attachments[index].GetPart().GetName());
                    // One byte longer than the name, and zero-filled, so the copy leaves the
                    // trailing zero terminator that ExtractMessages strips again.
                    byte[] data = new byte[nameBytes.Length + 1];
                    System.Buffer.BlockCopy(nameBytes, 0, data, 0, nameBytes.Length);
                    attribute.SetData(data);
                }
                else if (token == AttributeTypeToken.AttachData) {
                    // The buffer is sized to the stream's full length but filled from its current
                    // position, so the stream should be rewound before this is called.
                    int length = (int)attachments[index].GetPart().ContentStream().Length;
                    byte[] data = new byte[length];
                    attachments[index].GetPart().ContentStream().Read(data, 0, length);
                    attribute.SetData(data);
                }
                else if (token == AttributeTypeToken.Attachment) {
                    System.Collections.ArrayList properties = ParseProperties(attribute.GetData());
                    using (System.IO.MemoryStream buffer = new System.IO.MemoryStream()) {
                        System.IO.BinaryWriter writer = new System.IO.BinaryWriter(buffer);
                        // All blocks parsed by ParseProperties are written back as a single block
                        // with one count prefix.
                        writer.Write(properties.Count);
                        foreach (MsgPropertyRecord record in properties) {
                            // These ids, 0x3704, 0x3707 and 0x3001, are the file-name, long-name
                            // and display-name tags that ExtractMessages reads, and each takes the
                            // part's current name.
                            if (record.PropertyId == 14084u || record.PropertyId == 14087u || record.PropertyId == 12289u) {
                                record.Values[0] = attachments[index].GetPart().GetName();
                            }
                            record.Write(writer);
                        }
                        writer.Flush();
                        attribute.SetData(buffer.ToArray());
                        writer.Close();
                    }
                }
            }
            index++;
        }
    }
    
    /// <summary>
    /// Puts the RTF from the collection's text/rtf view, wrapped by RtfCompressionHelper, into the
    /// record with id 4105 of every MsgProps attribute. If no such view exists, the attributes are
    /// left as they are.
    /// </summary>
    public void EncodeViews(DisposableCollection views) {
        if (views == null) {
            throw new System.ArgumentNullException("views");
        }
        byte[] rtf = null;
        foreach (MimePart2 view in views) {
            // The loop does not stop at the first match, so with several text/rtf views the last
            // one wins.
            if (view.ContentType().MediaType == "text/rtf") {
                rtf = new byte[(int)view.ContentStream().Length];
                view.ContentStream().Read(rtf, 0, rtf.Length);
            }
        }
        if (rtf == null) {
            return;
        }
        foreach (AttributeBlob attribute in this.messageAttributes) {
            if (attribute.GetTypeToken() != AttributeTypeToken.MsgProps) {
                continue;
            }
            System.Collections.ArrayList properties = ParseProperties(attribute.GetData());
            using (System.IO.MemoryStream buffer = new System.IO.MemoryStream()) {
                System.IO.BinaryWriter writer = new System.IO.BinaryWriter(buffer);
                // As in EncodeAttachments, the records are written back as one counted block;
                // records other than 4105 are written out again unchanged.
                writer.Write(properties.Count);
                foreach (MsgPropertyRecord record in properties) {
                    if (record.PropertyId == 4105u && record.Values.Count > 0) {
                        record.Values[0] = RtfCompressionHelper.WrapWithHeader(rtf);
                    }
                    record.Write(writer);
                }
                writer.Flush();
                attribute.SetData(buffer.ToArray());
                writer.Close();
            }
        }
    }
    
    /// <summary>
    /// Builds a full message, with subject and body text decoded, from this document and all its
    /// attachments.
    /// </summary>
    internal OutlookMessage ToMessage() {
        return ConvertToMessage(this, true);
    }
    
    /// <summary>
    /// Unlike the public constructors, this does not rewind, so a stream already positioned at
    /// nested TNEF data, such as one opened at offset 16 of an object, is read from there.
    /// </summary>
    private static TnefDocument FromStream(System.IO.Stream stream) {
        TnefDocument document = new TnefDocument();
        try {
            document.Load(stream, false);
        }
        catch (System.Exception) {
        }
        return document;
    }
    
    /// <summary>
    /// Reads one or more blocks, each a 32-bit count followed by that many records, until the end
    /// of the data. Any read failure stops parsing quietly and returns what was read: if a count
    /// says 2 but the data ends after the first record, the result holds 1 record.
    /// </summary>
    private static System.Collections.ArrayList ParseProperties(byte[] data) {
        System.Collections.ArrayList properties = new System.Collections.ArrayList();
        System.IO.BinaryReader reader = new System.IO.BinaryReader(new System.IO.MemoryStream(data));
        try {
            try {
                while (reader.BaseStream.Position < reader.BaseStream.Length) {
                    uint count = reader.ReadUInt32();
                    while (count > 0u) {
                        properties.Add(new MsgPropertyRecord(reader));
                        count--;
                    }
                }
            }
            catch (System.Exception) {
            }
        }
        finally {
            reader.Close();
        }
        return properties;
    }
    
    /// <summary>
    /// Converts one attachment group into an MsgAttachment. Each value goes into attachment
    /// storage, and an entry is added to the property list, sized from the value's length, that
    /// points to it. Blobs other than AttachData and Attachment are ignored.
    /// </summary>
    private static MsgAttachment BuildAttachment(System.Collections.Generic.IEnumerable<AttributeBlob> attributes) {
        if (attributes == null) {
            throw new System.ArgumentNullException("attributes");
        }
        MsgAttachment attachment = new MsgAttachment();
        foreach (AttributeBlob attribute in attributes) {
            AttributeTypeToken token = attribute.GetTypeToken();
            if (token == AttributeTypeToken.AttachData) {
                PropertyItem dataItem = new PropertyItem(Constants.AttachDataBinary, PropertyItem.DefaultTypeCode, attribute.GetData());
                attachment.StoreRecord(dataItem, PropertyItem.DefaultTypeCode, Constants.AttachDataBinary);
                // The list entry records the data's byte length next to a fixed flag value.
                attachment.GetPropertyList().GetRecords().Add(Constants.AttachDataBinary, PropertyItem.CreateFromLongPair(Constants.AttachDataBinary, dataItem.Bytes().Length, 50391043L));
            }
            else if (token == AttributeTypeToken.Attachment) {
                System.Collections.ArrayList properties = ParseProperties(attribute.GetData());
                foreach (MsgPropertyRecord record in properties) {
                    PropertyItem item = record.ToStorageProperty();
                    FieldKind kind = record.PropertyType;
                    if (kind == FieldKind.Object) {
                        // For object properties, the first 16 bytes of the value hold a GUID that
                        // decides how the bytes after it are read.
                        byte[] guidBytes = new byte[16];
                        System.Buffer.BlockCopy(item.Bytes(), 0, guidBytes, 0, guidBytes.Length);
                        if (new System.Guid(guidBytes) == new System.Guid("{00020307-0000-0000-c000-000000000046}")) {
                            // An embedded message: the bytes after the GUID are parsed recursively
                            // as TNEF, saved in message form, and stored with the nested message's
                            // own records attached.
                            OutlookMessage message = ConvertToMessage(FromStream(new System.IO.MemoryStream(item.Bytes(), 16, item.Bytes().Length - 16)), true);
                            using (System.IO.MemoryStream buffer = new System.IO.MemoryStream()) {
                                message.Save(buffer);
                                EmbeddedStreamProperty embedded = new EmbeddedStreamProperty(record.PropertyTag);
                                embedded.SetData(buffer.ToArray());
                                foreach (PropertyItem property in message.GetRecords().Values()) {
                                    embedded.Properties().Add(property.RawId(), property);
                                }
                                embedded.SetFormat(DocumentFormat.Outlook);
                                attachment.StoreRecord(embedded, 6L, record.PropertyTag);
                                attachment.GetPropertyList().GetRecords().Add(record.PropertyTag, PropertyItem.CreateFromLongPair(record.PropertyTag, 4294967295L, 16777216L));
                            }
                        }
                        else if (new System.Guid(guidBytes) == new System.Guid("{0000000b-0000-0000-c000-000000000046}")) {
                            // An embedded storage: each memory stream in the root storage becomes
                            // a numbered item, 0, 1, 2 and so on, in key order, and the storage's
                            // class id sets its format. Object values with any other GUID are
                            // dropped.
                            EmbeddedStreamProperty storage = new EmbeddedStreamProperty(record.PropertyTag);
                            byte[] storageData = new byte[item.Bytes().Length - 16];
                            System.Buffer.BlockCopy(item.Bytes(), 16, storageData, 0, storageData.Length);
                            storage.SetData(storageData);
                            long streamIndex = 0L;
                            CompoundFile compoundFile = new CompoundFile(new System.IO.MemoryStream(storageData));
                            foreach (string name in compoundFile.RootStorage().Keys) {
                                if (compoundFile.RootStorage()[name] is System.IO.MemoryStream) {
                                    byte[] streamData = ((System.IO.MemoryStream)compoundFile.RootStorage()[name]).ToArray();
                                    PropertyItem streamItem = new PropertyItem(name, streamIndex, 6L, streamData);
                                    storage.Properties().Add(streamIndex, streamItem);
                                    streamIndex++;
                                }
                            }
                            storage.SetFormat(new DocumentFormat(compoundFile.RootStorage().ClassId()));
                            attachment.StoreRecord(storage, 6L, record.PropertyTag);
                            attachment.GetPropertyList().GetRecords().Add(record.PropertyTag, PropertyItem.CreateFromLongPair(record.PropertyTag, 4294967295L, 67108864L));
                        }
                    }
                    else if (kind == FieldKind.String8) {
                        attachment.StoreRecord(item, PropertyItem.DefaultTypeCode, record.PropertyTag);
                        // The recorded length adds one byte to String8 values and two bytes to
                        // Unicode values, room for the terminator of each encoding.
                        attachment.GetPropertyList().GetRecords().Add(record.PropertyTag, PropertyItem.CreateFromLong(record.PropertyTag, item.Bytes().Length + 1));
                    }
                    else if (kind == FieldKind.Unicode) {
                        attachment.StoreRecord(item, PropertyItem.DefaultTypeCode, record.PropertyTag);
                        attachment.GetPropertyList().GetRecords().Add(record.PropertyTag, PropertyItem.CreateFromLong(record.PropertyTag, item.Bytes().Length + 2));
                    }
                    else if (kind == FieldKind.Binary) {
                        attachment.StoreRecord(item, PropertyItem.DefaultTypeCode, record.PropertyTag);
                        attachment.GetPropertyList().GetRecords().Add(record.PropertyTag, PropertyItem.CreateFromLongPair(record.PropertyTag, item.Bytes().Length, 50391043L));
                    }
                    else {
                        // Values of any other type go straight into the property list, with no
                        // separate storage entry.
                        attachment.GetPropertyList().GetRecords().Add(record.PropertyTag, item);
                    }
                }
            }
        }
        return attachment;
    }
    
    /// <summary>
    /// Builds the message from the message attributes, then adds one attachment per group,
    /// numbering them 0, 1, 2 and so on through the AttachNumber property in group order.
    /// </summary>
    private static OutlookMessage ConvertToMessage(TnefDocument tnef, bool complete) {
        if (tnef == null) {
            throw new System.ArgumentNullException("tnef");
        }
        int index = 0;
        OutlookMessage message = tnef.CreateMessage(complete);
        RenvoNex.Outlook.OutlookAttachmentCollection attachments = new RenvoNex.Outlook.OutlookAttachmentCollection(message);
        foreach (System.Collections.Generic.List<AttributeBlob> group in tnef.attachmentGroups) {
            attachments.Add(BuildAttachment(group));
        }
        foreach (MsgAttachment attachment in attachments) {
            attachment.GetPropertyList().GetRecords().Add(Constants.AttachNumber, PropertyItem.CreateFromLong(Constants.AttachNumber, index));
            message.Attachments().Add(attachment);
            index++;
        }
        return message;
    }
    
    /// <summary>
    /// Picks a media type and extension by keywords in the description and may extend the file name
    /// through the ref parameter. For example, description "Picture" with file name "scan" gives
    /// "scan.jpg" and the value image/jpeg; name="scan.jpg". An empty file name gives the bare
    /// media type.
    /// </summary>
    private static RenvoNex.ContentType GetContentType(string description, ref string fileName) {
        string mediaType;
        string extension;
        // A null description would throw here; callers pass a string that starts out empty.
        if (description.ToLower().Contains("acrobat")) {
            mediaType = "application/pdf";
            extension = ".pdf";
        }
        else if (description.ToLower().Contains("picture")) {
            mediaType = "image/jpeg";
            extension = ".jpg";
        }
        else {
            mediaType = "application/octet-stream";
            extension = "";
        }
        if (!string.IsNullOrEmpty(extension) && !string.IsNullOrEmpty(fileName) && !fileName.EndsWith(extension, System.StringComparison.OrdinalIgnoreCase)) {
            fileName = fileName + extension;
        }
        string value;
        if (string.IsNullOrEmpty(fileName)) {
            value = mediaType;
        }
        else {
            value = string.Format("{0}; name=\"{1}\"", mediaType, fileName);
        }
        return new RenvoNex.ContentType(value);
    }
    
    /// <summary>
    /// Skips a 6-byte prefix, two zero-terminated strings, 8 more bytes and a third zero-terminated
    /// string. A 4-byte size and that many bytes of data follow, and the data becomes the part's
    /// content. Whatever is left is read as UTF-16 text and split at NUL characters, and the
    /// file-name part of the last piece becomes the part name.
    /// </summary>
    private static void ReadOle10Native(System.IO.MemoryStream stream, AttachmentPart part) {
        byte[] buffer = new byte[10];
        stream.Read(buffer, 0, 6);
        while (stream.ReadByte() > 0) {
        }
        while (stream.ReadByte() > 0) {
        }
        stream.Read(buffer, 0, 8);
        while (stream.ReadByte() > 0) {
        }
        stream.Read(buffer, 0, 4);
        // The declared size is clamped to the bytes that remain, so a corrupt or negative size
        // cannot read past the end.
        int size = ClampToRemaining(stream, System.BitConverter.ToInt32(buffer, 0));
        buffer = new byte[size];
        size = stream.Read(buffer, 0, size);
        part.ContentType().MediaType = "application/octet-stream";
        part.ContentStream().Write(buffer, 0, size);
        part.ContentStream().Seek(0L, System.IO.SeekOrigin.Begin);
        size = (int)(stream.Length - stream.Position);
        buffer = new byte[size];
        stream.Read(buffer, 0, size);
        string text = System.Text.Encoding.Unicode.GetString(buffer);
        // new char[1] is a one-element array holding '\0', so the split is on NUL characters, and
        // the empty pieces between consecutive NULs are dropped.
        string[] parts = text.Split(new char[1], System.StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length > 0) {
            part.SetName(System.IO.Path.GetFileName(parts[parts.Length - 1]));
        }
    }
    
    /// <summary>
    /// Reads a presentation stream. The first 32-bit value is either a marker (0xFFFFFFFF or
    /// 0xFFFFFFFE) followed by a format code, or the length of an ASCII name that becomes the
    /// extension. Zero, or format code 2, leaves the part unchanged.
    /// </summary>
    private static void ReadOlePresentation(System.IO.MemoryStream stream, AttachmentPart part) {
        byte[] buffer = new byte[4];
        stream.Read(buffer, 0, buffer.Length);
        uint length = System.BitConverter.ToUInt32(buffer, 0);
        string extension = string.Empty;
        if (length == uint.MaxValue | length == 4294967294u) {
            stream.Read(buffer, 0, buffer.Length);
            uint format = System.BitConverter.ToUInt32(buffer, 0);
            if (format == 2u) {
                return;
            }
            if (format == 3u) {
                extension = "wmf";
            }
            else if (format == 8u) {
                extension = "dib";
            }
            else if (format == 14u) {
                extension = "emf";
            }
        }
        else if (length > 0u) {
            buffer = new byte[ClampToRemaining(stream, length)];
            stream.Read(buffer, 0, buffer.Length);
            extension = System.Text.Encoding.ASCII.GetString(buffer);
        }
        else {
            return;
        }
        buffer = new byte[4];
        stream.Read(buffer, 0, buffer.Length);
        // A header length of 5 or more is read and discarded; smaller values skip nothing more.
        uint headerLength = System.BitConverter.ToUInt32(buffer, 0);
        if (headerLength >= 5u) {
            buffer = new byte[ClampToRemaining(stream, headerLength)];
            stream.Read(buffer, 0, buffer.Length);
        }
        // Skips 16 bytes and two 4-byte fields; the third 4-byte value read is the data size.
        buffer = new byte[16];
        stream.Read(buffer, 0, buffer.Length);
        buffer = new byte[4];
        stream.Read(buffer, 0, buffer.Length);
        stream.Read(buffer, 0, buffer.Length);
        stream.Read(buffer, 0, 4);
        int size = ClampToRemaining(stream, System.BitConverter.ToInt32(buffer, 0));
        buffer = new byte[size];
        stream.Read(buffer, 0, buffer.Length);
        part.ContentType().MediaType = "application/octet-stream";
        part.ContentStream().Write(buffer, 0, buffer.Length);
        part.ContentStream().Seek(0L, System.IO.SeekOrigin.Begin);
        // The extension is added only to a part that already has a name, and the name may come
        // from the display-name fallback in ExtractMessages.
        if (!string.IsNullOrEmpty(part.GetName())) {
            part.SetName(part.GetName() + string.Format(".{0}", extension));
        }
    }
    
    /// <summary>
    /// Returns size, or the bytes left after the current position when size is negative or too
    /// large. With a length of 100 at position 40, size 80 gives 60, -1 gives 60 and 20 gives 20.
    /// </summary>
    private static int ClampToRemaining(System.IO.Stream stream, long size) {
        long remaining = System.Math.Max(0L, stream.Length - stream.Position);
        if (size < 0L || size > remaining) {
            return (int)remaining;
        }
        return (int)size;
    }
    
    /// <summary>
    /// Gathers the subject, body, property records and recipients from the message attributes into
    /// a PropertyTable, then builds the message from it. With complete false, it returns before the
    /// header's code page is used, so the subject and body text are not set.
    /// </summary>
    private OutlookMessage CreateMessage(bool complete) {
        if (this.messageAttributes == null) {
            return new OutlookMessage();
        }
        PropertyTable properties = new PropertyTable();
        RenvoNex.Outlook.OutlookRecipientCollection recipients = null;
        byte[] subject = null;
        byte[] body = null;
        byte[] bodyData = null;
        bool unicode = false;
        foreach (AttributeBlob attribute in this.messageAttributes) {
            AttributeTypeToken token = attribute.GetTypeToken();
            if (token == AttributeTypeToken.Subject) {
                subject = attribute.GetData();
            }
            else if (token == AttributeTypeToken.Body) {
                bodyData = attribute.GetData();
            }
            else if (token == AttributeTypeToken.MsgProps) {
                System.Collections.ArrayList records = ParseProperties(attribute.GetData());
                foreach (MsgPropertyRecord record in records) {
                    PropertyItem item = record.ToStorageProperty();
                    if (item != null) {
                        properties.Add(record.PropertyTag, item);
                    }
                    if (record.PropertyType == FieldKind.Unicode) {
                        // The flag stays set once any Unicode record is seen, and it affects both
                        // the support mask and how the Body attribute is stored.
                        unicode = true;
                    }
                    if (record.PropertyId == 4105u && record.Values.Count > 0) {
                        // The compressed RTF record is decompressed here, and the result is used
                        // later as the message body text.
                        RtfCompressionHelper.TryDecompress((byte[])record.Values[0], out body);
                    }
                }
                // Added once for each MsgProps attribute; the value depends on whether a Unicode
                // record has been seen by that point.
                int storeSupportMask = unicode ? 265849 : 134777;
                properties.Add(Constants.StoreSupportMask, PropertyItem.CreateFromLongPair(Constants.StoreSupportMask, storeSupportMask, 0L));
            }
            else if (token == AttributeTypeToken.RecipTable) {
                recipients = RecipientReader.ParseRecipients(attribute.GetData());
            }
        }
        if (complete && bodyData != null && bodyData.Length > 0) {
            if (!unicode) {
                properties.Add(Constants.Body, new PropertyItem(Constants.Body, bodyData));
            }
            else {
                // The raw body bytes are decoded with Encoding.Default and re-encoded as UTF-16
                // for the Unicode body property.
                properties.Add(Constants.BodyUnicode, new PropertyItem(Constants.BodyUnicode, System.Text.Encoding.Unicode.GetBytes(System.Text.Encoding.Default.GetString(bodyData))));
            }
        }
        OutlookMessage message = OutlookMessage.FromProperties(properties);
        if (recipients != null) {
            foreach (MapiRecipient recipient in recipients) {
                message.Recipients().Add(recipient);
            }
        }
        if (!complete) {
            return message;
        }
        System.Text.Encoding encoding = System.Text.Encoding.ASCII;
        // The first 4 bytes of the header's code-page attribute give the code page. A missing
        // attribute, one that is too short, or a code page the runtime rejects leaves ASCII in
        // use.
        if (this.header.GetValueAttribute() != null && this.header.GetValueAttribute().GetData() != null && this.header.GetValueAttribute().GetData().Length > 3) {
            int codePage = System.BitConverter.ToInt32(this.header.GetValueAttribute().GetData(), 0);
            try {
                encoding = System.Text.Encoding.GetEncoding(codePage);
            }
            catch (System.ArgumentOutOfRangeException) {
                encoding = System.Text.Encoding.ASCII;
            }
            catch (System.ArgumentException) {
                encoding = System.Text.Encoding.ASCII;
            }
            catch (System.NotSupportedException) {
                encoding = System.Text.Encoding.ASCII;
            }
        }
        // A subject already taken from the property records takes priority over the Subject
        // attribute.
        if (string.IsNullOrEmpty(message.GetSubject()) && subject != null && subject.Length > 0) {
            message.SetSubject(encoding.GetString(subject));
        }
        if (body != null && body.Length > 0) {
            message.SetBody(encoding.GetString(body));
        }
        return message;
    }
    
    /// <summary>
    /// Routes a parsed blob by target level. A render-data blob opens a new attachment group, and
    /// each attachment-level blob, the render-data blob included, joins the latest group. An
    /// attachment blob with no render-data blob before it therefore has no group to join.
    /// </summary>
    private void AddAttribute(AttributeBlob attribute) {
        AttributeLevel level = attribute.GetTargetKind();
        if (level == AttributeLevel.Message) {
            this.messageAttributes.Add(attribute);
        }
        else if (level == AttributeLevel.Attachment) {
            if (attribute.GetTypeToken() == AttributeTypeToken.AttachRendData) {
                this.attachmentAttributes.Clear();
                this.attachmentGroups.Add(new System.Collections.Generic.List<AttributeBlob>());
            }
            this.attachmentAttributes.Add(attribute);
            this.attachmentGroups[this.attachmentGroups.Count - 1].Add(attribute);
        }
    }
    
    private void LoadMessageAttributes(OutlookMessage msg) {
        if (msg == null) {
            throw new System.ArgumentNullException("msg");
        }
        this.messageAttributes = new System.Collections.Generic.List<AttributeBlob>();
        // Version is the 4-byte value 1 and the OEM code page an 8-byte value; these are written
        // as ordinary message attributes because the header stays empty on this path.
        this.messageAttributes.Add(new AttributeBlob(AttributeTypeToken.TnefVersion, AttributeLevel.Message, System.BitConverter.GetBytes(1)));
        this.messageAttributes.Add(new AttributeBlob(AttributeTypeToken.OemCodepage, AttributeLevel.Message, System.BitConverter.GetBytes((long)msg.currentCodePage)));
        if (msg.GetMessageClass() == "IPM.Note") {
            this.messageAttributes.Add(new AttributeBlob(AttributeTypeToken.MessageClass, AttributeLevel.Message, this.ToAsciiZ("IPM.Microsoft Mail.Note")));
        }
        short priority;
        if (msg.GetRecords().ContainsKey(Constants.Importance)) {
            int? importance = msg.ReadNullableInt(Constants.Importance);
            // An importance value v gives the priority 3 - v, so importance 2 becomes 1 and 0
            // becomes 3. A stored null gives 1, and a missing property gives 2.
            priority = (short)(importance.HasValue ? 3 - importance.GetValueOrDefault() : 1);
        }
        else {
            priority = 2;
        }
        this.messageAttributes.Add(new AttributeBlob(AttributeTypeToken.Priority, AttributeLevel.Message, System.BitConverter.GetBytes(priority)));
        if (!string.IsNullOrEmpty(msg.GetSubject())) {
            this.messageAttributes.Add(new AttributeBlob(AttributeTypeToken.Subject, AttributeLevel.Message, this.ToAsciiZ(msg.GetSubject())));
        }
        this.messageAttributes.Add(new AttributeBlob(AttributeTypeToken.DateSent, AttributeLevel.Message, this.ToTnefDate(msg.GetSentDate())));
        if (msg.GetRecords().ContainsKey(Constants.LastModificationTime)) {
            System.DateTime? modified = msg.ReadNullableDateTime(Constants.LastModificationTime);
            this.messageAttributes.Add(new AttributeBlob(AttributeTypeToken.DateModified, AttributeLevel.Message, this.ToTnefDate(modified.GetValueOrDefault(System.DateTime.MinValue))));
        }
        if (msg.GetRecords().ContainsKey(Constants.SearchKey)) {
            // The search key bytes become uppercase hex without separators, so bytes 0A FF give
            // "0AFF", which is stored as a zero-terminated string.
            string messageId = this.ToHex(msg.ReadRawBytes(Constants.SearchKey));
            this.messageAttributes.Add(new AttributeBlob(AttributeTypeToken.MessageId, AttributeLevel.Message, this.ToAsciiZ(messageId)));
        }
        // Must come after the simple attributes so that the property block follows them in the
        // written stream.
        this.messageAttributes.Add(new AttributeBlob(AttributeTypeToken.MsgProps, AttributeLevel.Message, this.EncodeMessageProperties(msg)));
    }
    
    private void LoadAttachments(OutlookMessage msg) {
        if (msg == null) {
            throw new System.ArgumentNullException("msg");
        }
        this.attachmentGroups = new System.Collections.Generic.List<System.Collections.Generic.List<AttributeBlob>>();
        foreach (MsgAttachment attachment in msg.Attachments()) {
            this.attachmentGroups.Add(this.CreateAttachmentAttributes(attachment));
        }
    }
    
    /// <summary>
    /// Builds one group of blobs for an attachment. The render-data blob must come first, because
    /// AddAttribute starts a new group only when it sees that blob, and reloading the written
    /// stream would otherwise merge attachments.
    /// </summary>
    private System.Collections.Generic.List<AttributeBlob> CreateAttachmentAttributes(MsgAttachment att) {
        if (att == null) {
            throw new System.ArgumentNullException("att");
        }
        System.Collections.Generic.List<AttributeBlob> attributes = new System.Collections.Generic.List<AttributeBlob>();
        // 14 bytes: the 16-bit value 1 at offset 0, the 32-bit value -1 (all FF bytes) at offset
        // 2, and zeros in the rest.
        byte[] renderData = new byte[14];
        System.BitConverter.GetBytes((short)1).CopyTo(renderData, 0);
        System.BitConverter.GetBytes(-1).CopyTo(renderData, 2);
        attributes.Add(new AttributeBlob(AttributeTypeToken.AttachRendData, AttributeLevel.Attachment, renderData));
        attributes.Add(new AttributeBlob(AttributeTypeToken.AttachData, AttributeLevel.Attachment, att.GetData()));
        // The long file name is preferred; with neither name set, the group gets no title blob.
        if (!string.IsNullOrEmpty(att.GetLongFileName())) {
            attributes.Add(new AttributeBlob(AttributeTypeToken.AttachTitle, AttributeLevel.Attachment, this.ToAsciiZ(att.GetLongFileName())));
        }
        else if (!string.IsNullOrEmpty(att.GetFileName())) {
            attributes.Add(new AttributeBlob(AttributeTypeToken.AttachTitle, AttributeLevel.Attachment, this.ToAsciiZ(att.GetFileName())));
        }
        if (att.GetRecords().ContainsKey(Constants.AttachRendering)) {
            attributes.Add(new AttributeBlob(AttributeTypeToken.AttachMetaFile, AttributeLevel.Attachment, att.ReadRawBytes(Constants.AttachRendering)));
        }
        if (att.GetRecords().ContainsKey(Constants.CreationTime)) {
            System.DateTime? created = att.ReadNullableDateTime(Constants.CreationTime);
            attributes.Add(new AttributeBlob(AttributeTypeToken.AttachCreateDate, AttributeLevel.Attachment, this.ToTnefDate(created.GetValueOrDefault(System.DateTime.MinValue))));
        }
        if (att.GetRecords().ContainsKey(Constants.LastModificationTime)) {
            System.DateTime? modified = att.ReadNullableDateTime(Constants.LastModificationTime);
            attributes.Add(new AttributeBlob(AttributeTypeToken.AttachModifyDate, AttributeLevel.Attachment, this.ToTnefDate(modified.GetValueOrDefault(System.DateTime.MinValue))));
        }
        if (att.GetRecords().ContainsKey(Constants.AttachTransportName)) {
            attributes.Add(new AttributeBlob(AttributeTypeToken.AttachTransportFilename, AttributeLevel.Attachment, this.ToAsciiZ(att.ReadRawString(Constants.AttachTransportName))));
        }
        // The property block comes last and carries every other non-empty property of the
        // attachment.
        attributes.Add(new AttributeBlob(AttributeTypeToken.Attachment, AttributeLevel.Attachment, this.EncodeAttachmentProperties(att)));
        return attributes;
    }
    
    /// <summary>
    /// Serialises a single property as one record, with no count prefix; the callers add the count.
    /// </summary>
    private byte[] EncodeProperty(PropertyItem property) {
        if (property == null) {
            throw new System.ArgumentNullException("property");
        }
        MsgPropertyRecord record = new MsgPropertyRecord(property);
        byte[] data;
        using (System.IO.MemoryStream buffer = new System.IO.MemoryStream()) {
            System.IO.BinaryWriter writer = new System.IO.BinaryWriter(buffer);
            record.Write(writer);
            writer.Flush();
            data = buffer.ToArray();
        }
        return data;
    }
    
    /// <summary>
    /// Encodes the attachment's properties as a 4-byte count followed by the records. It skips ids
    /// at or above 0x8000, empty values, and the data property, which is already carried in the
    /// AttachData blob.
    /// </summary>
    private byte[] EncodeAttachmentProperties(MsgAttachment att) {
        byte[] data = null;
        int count = 0;
        foreach (PropertyItem item in att.GetRecords().Values()) {
            if (item.PropertyId() >= 32768L) {
                continue;
            }
            if (item.Bytes() == null || item.Bytes().Length == 0) {
                continue;
            }
            if (item.RawId() == Constants.AttachDataBinary) {
                continue;
            }
            data = ByteUtil.Concat(data, this.EncodeProperty(item));
            count++;
        }
        // The count is prepended after the loop so that it matches the records written; with no
        // records the block is the 4-byte zero count alone.
        data = ByteUtil.Concat(System.BitConverter.GetBytes(count), data);
        return data;
    }
    
    /// <summary>
    /// Same layout as EncodeAttachmentProperties, but it also adds every non-empty entry from the
    /// message's ToPropertyList, and the count covers both sources.
    /// </summary>
    private byte[] EncodeMessageProperties(OutlookMessage msg) {
        byte[] data = null;
        int count = 0;
        foreach (PropertyItem item in msg.GetRecords().Values()) {
            if (item.PropertyId() >= 32768L) {
                continue;
            }
            if (item.Bytes() == null || item.Bytes().Length == 0) {
                continue;
            }
            if (item.RawId() == Constants.SkippedMessageProperty) {
                continue;
            }
            data = ByteUtil.Concat(data, this.EncodeProperty(item));
            count++;
        }
        foreach (MessagePart part in msg.ToPropertyList().Values()) {
            if (part.Bytes() == null || part.Bytes().Length == 0) {
                continue;
            }
            data = ByteUtil.Concat(data, this.EncodeProperty(part));
            count++;
        }
        data = ByteUtil.Concat(System.BitConverter.GetBytes(count), data);
        return data;
    }
    
    private string ToHex(byte[] data) {
        return System.BitConverter.ToString(data).Replace("-", string.Empty);
    }
    
    /// <summary>
    /// Encodes with Encoding.Default and adds a zero terminator, so "Hi" gives the bytes for 'H'
    /// and 'i' and then a 0.
    /// </summary>
    private byte[] ToAsciiZ(string value) {
        return System.Text.Encoding.Default.GetBytes(value + "\0");
    }
    
    /// <summary>
    /// Packs seven 16-bit values: year, month, day, hour, minute, second, then day of week counted
    /// from Sunday as 0, so a Tuesday writes 2 in the last slot.
    /// </summary>
    private byte[] ToTnefDate(System.DateTime date) {
        byte[] data = new byte[14];
        System.BitConverter.GetBytes((short)date.Year).CopyTo(data, 0);
        System.BitConverter.GetBytes((short)date.Month).CopyTo(data, 2);
        System.BitConverter.GetBytes((short)date.Day).CopyTo(data, 4);
        System.BitConverter.GetBytes((short)date.Hour).CopyTo(data, 6);
        System.BitConverter.GetBytes((short)date.Minute).CopyTo(data, 8);
        System.BitConverter.GetBytes((short)date.Second).CopyTo(data, 10);
        System.BitConverter.GetBytes((short)date.DayOfWeek).CopyTo(data, 12);
        return data;
    }
    
    /// <summary>
    /// Resets all three lists, checks the header, then reads blobs until PeekChar reports the end.
    /// A bad signature throws, and the stream is closed whether or not loading succeeds.
    /// </summary>
    private void Load(System.IO.Stream stream, bool rewind) {
        if (stream == null) {
            throw new System.ArgumentNullException("stream");
        }
        this.messageAttributes = new System.Collections.Generic.List<AttributeBlob>();
        this.attachmentAttributes = new System.Collections.Generic.List<AttributeBlob>();
        this.attachmentGroups = new System.Collections.Generic.List<System.Collections.Generic.List<AttributeBlob>>();
        try {
            using (System.IO.BinaryReader reader = new System.IO.BinaryReader(stream)) {
                if (!this.header.TryRead(reader, rewind)) {
                    throw new System.InvalidOperationException("Invalid TNEF format");
                }
                while (reader.PeekChar() != -1) {
                    this.AddAttribute(new AttributeBlob(reader));
                }
            }
        }
        finally {
            stream.Close();
        }
    }
    
    /// <summary>
    /// The signature and key, followed by two header attributes: the first read is kept as the
    /// version and the second as the code page, which CreateMessage reads through
    /// GetValueAttribute.
    /// </summary>
    private class TnefHeader {
        private const int Signature = 574529400;
        private uint key;
        private AttributeBlob versionAttribute;
        private AttributeBlob codePageAttribute;
        
        internal AttributeBlob GetValueAttribute() {
            return this.codePageAttribute;
        }
        
        /// <summary>
        /// With rewind set, it seeks to offset 0 first. A signature mismatch returns false before
        /// anything else is read, and the two attributes are read only after the 16-bit key.
        /// </summary>
        public bool TryRead(System.IO.BinaryReader reader, bool rewind) {
            if (rewind) {
                reader.BaseStream.Seek(0L, System.IO.SeekOrigin.Begin);
            }
            int signature = reader.ReadInt32();
            if (signature != Signature) {
                return false;
            }
            this.key = reader.ReadUInt16();
            this.versionAttribute = new AttributeBlob(reader);
            this.codePageAttribute = new AttributeBlob(reader);
            return true;
        }
        
        /// <summary>
        /// Always writes the signature and a zero key at offset 0. The two attributes follow only
        /// when both were read by TryRead, so a header that was never read produces just 6 bytes.
        /// </summary>
        public void Write2(System.IO.BinaryWriter writer) {
            writer.Seek(0, System.IO.SeekOrigin.Begin);
            writer.Write(Signature);
            writer.Write((ushort)0);
            if (this.versionAttribute == null || this.codePageAttribute == null) {
                return;
            }
            this.versionAttribute.Save(writer);
            this.codePageAttribute.Save(writer);
        }
        
        public TnefHeader() {
        }
    }
}
