/*
 * Reads and writes TNEF streams, which are a header followed by attributes. Message-level
 * attributes go into one list, and attachment attributes go into per-attachment groups, each
 * opened by an AttachRendData attribute. Load fills this state from a MIME part or stream, while
 * LoadAttributes and LoadAttachments fill it from an OutlookMessage, and every other method reads
 * the two lists and the header. Packed MAPI property lists inside attributes are decoded by
 * ReadValues and written back as a count followed by values. CreateMessage and BuildOutlookMessage
 * turn the parsed data into an OutlookMessage, and ExtractAttachments turns each group into a MIME
 * attachment. The Build methods rewrite attribute data before WriteTo serializes everything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

using RenvoNex;
using RenvoNex.Implementation.Messages;
using RenvoNex.Outlook;

internal sealed class TnefMessage
{
    #region Class Fields

    /// <summary>
    /// MIME media type that IsTnefPart compares against without regard to case.
    /// </summary>
    public const string TnefMediaType = "application/ms-tnef";

    /// <summary>
    /// Copied from the MIME part's file name by the MimePart constructor, but only after Load
    /// returns without error.
    /// </summary>
    public string FileName;

    public bool IsValid;

    /// <summary>
    /// Message-level attributes in stream order. GetBody, GetRtfBody, GetHtmlBody and
    /// BuildOutlookMessage read them, and BuildBodyViews rewrites them in place.
    /// </summary>
    private List<TnefAttribute> attributes;

    /// <summary>
    /// Attachment-level attributes of the group currently being loaded; LoadAttribute clears it at
    /// each AttachRendData.
    /// </summary>
    private List<TnefAttribute> ignored;

    /// <summary>
    /// One list per attachment, each holding that attachment's attributes in stream order. A
    /// group's index is the attachment's position, which ExtractAttachments,
    /// BuildAttachmentAttributes and CreateMessage all rely on.
    /// </summary>
    private List<List<TnefAttribute>> rendering;

    /// <summary>
    /// Holds the version and code page attributes that follow the signature; the code page data
    /// later picks the text encoding in BuildOutlookMessage.
    /// </summary>
    private TnefHeader header = new TnefHeader();

    #endregion

    #region Constructors

    /// <summary>
    /// Leaves all lists null; only LoadFrom uses it, and it fills them through Load.
    /// </summary>
    private TnefMessage()
    { }

    /// <summary>
    /// Serializes the whole part into a buffer and parses it from the start. Any failure is
    /// swallowed, so the object may hold partly loaded lists, or null lists if the failure came
    /// before Load created them.
    /// </summary>
    public TnefMessage(MimePart part)
    {
        try
        {
            using (MemoryStream memory = new MemoryStream())
            {
                part.WriteTo(memory);
                // Rewind is needed because WriteTo leaves the buffer positioned at its end;
                // ReadHeader seeks back to zero first.
                this.Load(memory, true);
                this.FileName = part.FileName;
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Parses from the start of the stream, and Load closes the stream afterwards. Errors are
    /// swallowed as in the MimePart constructor.
    /// </summary>
    public TnefMessage(Stream stream)
    {
        try
        {
            this.Load(stream, true);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Builds TNEF attributes from an existing message instead of parsing. The header stays empty,
    /// so WriteTo emits only the signature and a zero key before the attributes.
    /// </summary>
    public TnefMessage(OutlookMessage msg)
    {
        this.header = new TnefHeader();
        if (msg == null)
        {
            throw new ArgumentNullException("msg");
        }

        // Message attributes come first, then one attachment group per message attachment.
        this.LoadAttributes(msg);
        this.LoadAttachments(msg);
    }

    #endregion

    /// <summary>
    /// The match ignores case, so "Application/MS-TNEF" also counts.
    /// </summary>
    public static bool IsTnefPart(MimeBodyPart part)
    {
        return part.ContentType.MediaType.Equals(TnefMediaType, StringComparison.OrdinalIgnoreCase);
    }

    #region Class methods

    /// <summary>
    /// Turns each attachment group into a MIME attachment and adds it to the collection, one per
    /// group even when a group yields no content. Attributes are applied in group order, so a later
    /// title or file-name property overwrites an earlier one.
    /// </summary>
    public void ExtractAttachments(AttachmentCollection attachments)
    {
        foreach (List<TnefAttribute> currView in this.rendering)
        {
            // A fresh empty part per group; the steps below fill its name, content and type.
            MimePart part = new MimePart(new MemoryStream(), "");

            foreach (TnefAttribute attr in currView)
            {
                TNEFAttributeId id = attr.AttributeId;
                if (id == TNEFAttributeId.AttachTitle)
                {
                    // Title data ends with a NUL, as GetAttributeData writes it, so the last byte
                    // is dropped. For example, "a.txt" stored as six bytes comes back as "a.txt".
                    int length = attr.AttributeData.Length;
                    part.FileName = Encoding.Default.GetString(attr.AttributeData, 0, length - 1);
                }
                else if (id == TNEFAttributeId.AttachData)
                {
                    part.ContentStream.Write(attr.AttributeData, 0, attr.AttributeData.Length);
                    // Rewound so the attachment reads the bytes just written from the start.
                    part.ContentStream.Position = 0;
                }
                else if (id == TNEFAttributeId.Attachment)
                {
                    // Packed property list of this attachment; values without entries are skipped
                    // below.
                    ArrayList values = ReadValues(attr.AttributeData);
                    byte[] objectData = null;
                    int attachMethod = 0;
                    string fileName = string.Empty;
                    string displayName = string.Empty;

                    foreach (MapiValue value in values)
                    {
                        if (value.Values.Count <= 0)
                        {
                            continue;
                        }

                        // Paired tags differ only in their low 16 bits and feed the same target.
                        // The 0x3707, 0x3704 and 0x3001 ids are the ones BuildAttachmentAttributes
                        // overwrites with the file name.
                        switch (value.Tag)
                        {
                            case 0x3707001E:
                            case 0x3707001F:
                                part.FileName = (string)value.Values[0];
                                break;
                            case 0x3704001E:
                            case 0x3704001F:
                                fileName = (string)value.Values[0];
                                break;
                            // Object data is only collected here and handled after the loop, so
                            // attachMethod is known whatever order the properties come in.
                            case 0x3701000D:
                                objectData = (byte[])value.Values[0];
                                break;
                            // The binary variant is appended straight to the content.
                            case 0x37010102:
                                byte[] content = (byte[])value.Values[0];
                                part.ContentStream.Write(content, 0, content.Length);
                                part.ContentStream.Position = 0;
                                break;
                            case 0x3001001E:
                            case 0x3001001F:
                                displayName = (string)value.Values[0];
                                break;
                            case 0x37050003:
                                attachMethod = (int)value.Values[0];
                                break;
                            case 0x3712001F:
                                part.ContentId = (string)value.Values[0];
                                break;
                        }
                    }

                    // Without object data the method value has no effect and the part keeps
                    // whatever the other tags set.
                    if (objectData == null)
                    {
                        continue;
                    }

                    switch (attachMethod)
                    {
                        // Method 5: the object data is a 16-byte prefix followed by a nested TNEF
                        // stream. The nested message is rebuilt without its body text, saved, and
                        // named with ".msg" added, so "Report" becomes "Report.msg".
                        case 5:
                            TnefMessage embedded = new TnefMessage(new MemoryStream(objectData, 16, objectData.Length - 16));
                            OutlookMessage message = CreateMessage(embedded, false);
                            using (MemoryStream memory = new MemoryStream())
                            {
                                message.Save(memory);
                                part.ContentStream.Write(memory.ToArray(), 0, (int)memory.Length);
                                part.FileName = part.FileName + ".msg";
                            }
                            break;

                        // Method 6: the data after the 16-byte prefix is a structured storage
                        // file. The first root entry matching one of the names below decides the
                        // content and stops the loop. The exception is the presentation entry,
                        // which yields to a non-empty native entry.
                        case 6:
                            StructuredStorageFile storage = new StructuredStorageFile(new MemoryStream(objectData, 16, objectData.Length - 16));
                            foreach (string key in storage.Root.Keys)
                            {
                                if (string.IsNullOrEmpty(key))
                                {
                                    continue;
                                }

                                MemoryStream entry = storage.Root[key] as MemoryStream;
                                if ((entry == null) || (entry.Length == 0))
                                {
                                    continue;
                                }

                                // Names are compared lower-cased, so "Contents" and "CONTENTS"
                                // both match.
                                string name = key.ToLower();
                                if (name == "contents")
                                {
                                    // Falls back to the name set earlier from the title or tags,
                                    // so GetContentType can add an extension to it.
                                    if (string.IsNullOrEmpty(fileName))
                                    {
                                        fileName = part.FileName;
                                    }
                                    ContentType contentType = GetContentType(displayName, ref fileName);
                                    // Replaces the part's stream with the storage entry itself
                                    // instead of copying bytes.
                                    part.ContentStream = entry;
                                    part.ContentType = contentType;
                                    part.FileName = fileName;
                                    break;
                                }
                                if (name == "workbook")
                                {
                                    // Only the media type changes here; the content stays empty
                                    // and is filled by the whole-storage save below.
                                    part.ContentType.MediaType = "application/vnd.ms-excel";
                                    break;
                                }
                                if (name == "worddocument")
                                {
                                    part.ContentType.MediaType = "application/msword";
                                    break;
                                }
                                if (name == "\u0001ole10native")
                                {
                                    ReadOleNative(entry, part);
                                    break;
                                }
                                if (name == "\u0002olepres000")
                                {
                                    // Skipping here lets the non-empty native entry, reached in
                                    // another iteration, supply the content instead.
                                    if (storage.Root.Contains("\u0001ole10native"))
                                    {
                                        MemoryStream native = storage.Root["\u0001ole10native"] as MemoryStream;
                                        if ((native != null) && (native.Length != 0))
                                        {
                                            continue;
                                        }
                                    }
                                    // The display name is used only when no file name was found,
                                    // so ReadOlePresentation can append the format extension to
                                    // it.
                                    if (!string.IsNullOrEmpty(displayName) && string.IsNullOrEmpty(part.FileName))
                                    {
                                        part.FileName = displayName;
                                    }
                                    ReadOlePresentation(entry, part);
                                    break;
                                }
                            }

                            // When no entry produced content, the whole storage root is re-saved
                            // as the attachment body and rewound.
                            if (part.ContentStream.Length < 1)
                            {
                                new StructuredStorageFile(storage.Root).Save(part.ContentStream);
                                part.ContentStream.Seek(0, SeekOrigin.Begin);
                            }
                            break;
                    }
                }
            }

            // One attachment per group, added in group order.
            attachments.Add(part.CreateAttachment());
        }
    }

    /// <summary>
    /// Returns the raw, undecoded bytes of the first Body attribute, or null when there is none.
    /// </summary>
    public byte[] GetBody()
    {
        foreach (TnefAttribute attr in this.attributes)
        {
            if (attr.AttributeId == TNEFAttributeId.Body)
            {
                return attr.AttributeData;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the decompressed RTF from the first value with id 0x1009 in any MsgProps attribute.
    /// It returns null when no such value exists or when decompression throws.
    /// </summary>
    public byte[] GetRtfBody()
    {
        foreach (TnefAttribute attr in this.attributes)
        {
            if (attr.AttributeId != TNEFAttributeId.MsgProps)
            {
                continue;
            }

            ArrayList values = ReadValues(attr.AttributeData);
            // An empty property list moves on to the next MsgProps attribute.
            if ((values == null) || (values.Count <= 0))
            {
                continue;
            }

            foreach (MapiValue value in values)
            {
                // 0x1009 is the same id that BuildOutlookMessage decompresses and BuildBodyViews
                // replaces with compressed RTF.
                if (value.PropertyId != 0x1009)
                {
                    continue;
                }
                if (value.Values.Count <= 0)
                {
                    continue;
                }

                byte[] rtf;
                try
                {
                    RtfCompression.DecompressRtf((byte[])value.Values[0], out rtf);
                }
                catch
                {
                    // A failed decompression ends the search instead of trying later values or
                    // attributes.
                    return null;
                }
                return rtf;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns HTML from the first usable value with id 0x1013. String types are re-encoded as
    /// UTF-8, binary data is returned as stored, and other types are skipped; the result is null
    /// when nothing matches.
    /// </summary>
    public byte[] GetHtmlBody()
    {
        foreach (TnefAttribute attr in this.attributes)
        {
            if (attr.AttributeId != TNEFAttributeId.MsgProps)
            {
                continue;
            }

            ArrayList values = ReadValues(attr.AttributeData);
            foreach (MapiValue value in values)
            {
                if (value.PropertyId != 0x1013)
                {
                    continue;
                }
                if (value.Values.Count <= 0)
                {
                    continue;
                }

                TNEFPropertyType type = value.PropertyType;
                if ((type == TNEFPropertyType.TypeString8) || (type == TNEFPropertyType.TypeUnicode))
                {
                    string html = value.Values[0] as string;
                    if (html == null)
                    {
                        // A non-string value under a string type moves on to the next value.
                        continue;
                    }
                    return Encoding.UTF8.GetBytes(html);
                }
                if (type != TNEFPropertyType.TypeBinary)
                {
                    continue;
                }
                return value.Values[0] as byte[];
            }
        }
        return null;
    }

    /// <summary>
    /// Writes the header, then the message attributes, then every attachment group in order, which
    /// is the layout Load reads back. The writer is flushed but not closed, so the stream stays
    /// open, positioned at zero.
    /// </summary>
    public void WriteTo(Stream stream)
    {
        BinaryWriter writer = new BinaryWriter(stream);

        // WriteHeader seeks to the start itself, so output always begins at offset zero and
        // overwrites anything already there.
        this.header.WriteHeader(writer);
        foreach (TnefAttribute curr in this.attributes)
        {
            curr.WriteAttribute(writer);
        }
        foreach (List<TnefAttribute> currView in this.rendering)
        {
            foreach (TnefAttribute currAttr in currView)
            {
                currAttr.WriteAttribute(writer);
            }
        }
        writer.Flush();
        writer.Seek(0, SeekOrigin.Begin);
    }

    /// <summary>
    /// Copies names and contents from the attachments back into the attribute groups, pairing group
    /// i with attachments[i]. An empty collection leaves everything unchanged; otherwise the
    /// collection needs at least as many entries as there are groups.
    /// </summary>
    public void BuildAttachmentAttributes(AttachmentCollection attachments)
    {
        if (attachments == null)
        {
            throw new ArgumentNullException("attachments");
        }

        if (attachments.Count == 0)
        {
            return;
        }

        int currAttachment = 0;

        foreach (List<TnefAttribute> currView in this.rendering)
        {
            foreach (TnefAttribute attr in currView)
            {
                TNEFAttributeId id = attr.AttributeId;
                if (id == TNEFAttributeId.AttachTitle)
                {
                    // An empty file name keeps the stored title.
                    if (!String.IsNullOrEmpty(attachments[currAttachment].Part.FileName))
                    {
                        byte[] name = Encoding.Default.GetBytes(attachments[currAttachment].Part.FileName);
                        // One byte longer than the name, so the last byte stays zero and matches
                        // the NUL-terminated title that ExtractAttachments strips.
                        byte[] data = new byte[name.Length + 1];
                        Buffer.BlockCopy(name, 0, data, 0, name.Length);
                        attr.SetAttributeData(data);
                    }
                }
                else if (id == TNEFAttributeId.AttachData)
                {
                    int length = (int)attachments[currAttachment].Part.ContentStream.Length;
                    byte[] buffer = new byte[length];
                    // Reads from the stream's current position, so the content stream is expected
                    // to be at its start.
                    attachments[currAttachment].Part.ContentStream.Read(buffer, 0, length);
                    attr.SetAttributeData(buffer);
                }
                else if (id == TNEFAttributeId.Attachment)
                {
                    ArrayList values = ReadValues(attr.AttributeData);
                    using (MemoryStream memory = new MemoryStream())
                    {
                        BinaryWriter writer = new BinaryWriter(memory);
                        // Rewritten as a single count followed by all values, the layout
                        // ReadValues reads back.
                        writer.Write(values.Count);
                        foreach (MapiValue value in values)
                        {
                            // These are the ids whose values ExtractAttachments reads into the
                            // storage file name, the part name and the display name; all three
                            // receive the same file name.
                            if ((value.PropertyId == 0x3704) ||
                                (value.PropertyId == 0x3707) ||
                                (value.PropertyId == 0x3001))
                            {
                                value.Values[0] = attachments[currAttachment].Part.FileName;
                            }
                            value.Write(writer);
                        }
                        writer.Flush();
                        attr.SetAttributeData(memory.ToArray());
                        writer.Close();
                    }
                }
            }

            // Advances once per group, which keeps each group paired with the attachment at the
            // same index.
            currAttachment++;
        }
    }

    /// <summary>
    /// Compresses the RTF from the views into every value with id 0x1009 in each MsgProps
    /// attribute. Without a text/rtf view nothing changes, and all other values are rewritten
    /// unchanged.
    /// </summary>
    public void BuildBodyViews(AlternateViewCollection views)
    {
        if (views == null)
        {
            throw new ArgumentNullException("views");
        }

        byte[] rtf = null;
        // When several views are text/rtf, the last one wins because each overwrites rtf.
        foreach (MimePart3 view in views)
        {
            if (view.ContentType.MediaType == "text/rtf")
            {
                // Reads from the content stream's current position.
                rtf = new byte[(int)view.ContentStream.Length];
                view.ContentStream.Read(rtf, 0, rtf.Length);
            }
        }

        if (rtf == null)
        {
            return;
        }

        foreach (TnefAttribute attr in this.attributes)
        {
            if (attr.AttributeId != TNEFAttributeId.MsgProps)
            {
                continue;
            }

            ArrayList values = ReadValues(attr.AttributeData);
            using (MemoryStream memory = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(memory);
                // A single count plus all values, matching what ReadValues expects.
                writer.Write(values.Count);
                foreach (MapiValue value in values)
                {
                    // Only values that already exist are replaced; no 0x1009 value is added when
                    // one is missing.
                    if ((value.PropertyId == 0x1009) && (value.Values.Count > 0))
                    {
                        value.Values[0] = RtfCompression.CompressRtf(rtf);
                    }
                    value.Write(writer);
                }
                writer.Flush();
                attr.SetAttributeData(memory.ToArray());
                writer.Close();
            }
        }
    }

    /// <summary>
    /// Full conversion, including plain body, subject and RTF text.
    /// </summary>
    internal OutlookMessage ToMailMessage()
    {
        return CreateMessage(this, true);
    }

    #endregion

    #region Class Methods

    /// <summary>
    /// Parses from the stream's current position without rewinding, which suits nested data sliced
    /// out after a 16-byte prefix. Failures are swallowed and the partly filled object is returned.
    /// </summary>
    private static TnefMessage LoadFrom(Stream stream)
    {
        TnefMessage message = new TnefMessage();
        try
        {
            message.Load(stream, false);
        }
        catch (Exception)
        {
        }
        return message;
    }

    /// <summary>
    /// Decodes a packed property list made of blocks, each a 32-bit count followed by that many
    /// values, until the data ends. A read error stops parsing and the values read so far are
    /// returned; empty data yields an empty list.
    /// </summary>
    private static ArrayList ReadValues(byte[] data)
    {
        ArrayList values = new ArrayList();
        BinaryReader reader = new BinaryReader(new MemoryStream(data));
        try
        {
            try
            {
                while (reader.BaseStream.Position < reader.BaseStream.Length)
                {
                    uint count = reader.ReadUInt32();
                    while (count > 0)
                    {
                        values.Add(new MapiValue(reader));
                        count--;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        finally
        {
            reader.Close();
        }
        return values;
    }

    /// <summary>
    /// Builds an OutlookAttachment from one attribute group. Attachment data becomes a binary
    /// entry, and each packed property is stored according to its type. Object properties are kept
    /// only when their first 16 bytes match one of the two GUIDs below; other objects are dropped.
    /// </summary>
    private static OutlookAttachment CreateAttachment(IEnumerable<TnefAttribute> attributes)
    {
        if (attributes == null)
        {
            throw new ArgumentNullException("attributes");
        }

        OutlookAttachment attachment = new OutlookAttachment();
        foreach (TnefAttribute attr in attributes)
        {
            TNEFAttributeId id = attr.AttributeId;
            if (id == TNEFAttributeId.AttachData)
            {
                // The content is written as an entry, and its tag in the property store records
                // the data length.
                MapiProperty property = new MapiProperty(ConstantHolder.AttachDataTag, MapiProperty.DefaultKind, attr.AttributeData);
                attachment.WriteEntry(property, MapiProperty.DefaultKind, ConstantHolder.AttachDataTag);
                attachment.GetProperties().GetStore().Set(
                    ConstantHolder.AttachDataTag,
                    MapiProperty.CreateFromLongPair(ConstantHolder.AttachDataTag, property.Data.Length, 50391043L));
            }
            else if (id == TNEFAttributeId.Attachment)
            {
                ArrayList values = ReadValues(attr.AttributeData);
                foreach (MapiValue value in values)
                {
                    MapiProperty property = value.ToProperty();
                    TNEFPropertyType type = value.PropertyType;
                    long tag = (long)value.Tag;

                    // The first 16 bytes of object data identify the object's kind; the payload
                    // follows them.
                    if (type == TNEFPropertyType.TypeObject)
                    {
                        byte[] guid = new byte[16];
                        Buffer.BlockCopy(property.Data, 0, guid, 0, guid.Length);
                        if (new Guid(guid) == new Guid("{00020307-0000-0000-c000-000000000046}"))
                        {
                            // The nested TNEF payload is parsed and converted with its body, then
                            // saved and wrapped as embedded storage whose properties copy the
                            // nested message's store.
                            OutlookMessage message = CreateMessage(
                                LoadFrom(new MemoryStream(property.Data, 16, property.Data.Length - 16)),
                                true);
                            using (MemoryStream memory = new MemoryStream())
                            {
                                message.Save(memory);
                                EmbeddedStorage storage = new EmbeddedStorage(value.Tag);
                                storage.SetData(memory.ToArray());
                                foreach (MapiProperty item in message.GetStore().Values())
                                {
                                    storage.GetProperties().Set(item.Tag, item);
                                }
                                // The embedded message is stamped with the current time.
                                storage.SetClock(ClockSource.Now());
                                attachment.WriteEntry(storage, 6L, tag);
                                attachment.GetProperties().GetStore().Set(
                                    tag,
                                    MapiProperty.CreateFromLongPair(tag, 4294967295L, 16777216L));
                            }
                        }
                        else if (new Guid(guid) == new Guid("{0000000b-0000-0000-c000-000000000046}"))
                        {
                            // Structured storage payload: each root stream entry becomes an
                            // indexed property numbered 0, 1, 2 in enumeration order. Entries that
                            // are not streams are skipped and take no index.
                            EmbeddedStorage storage = new EmbeddedStorage(value.Tag);
                            byte[] data = new byte[property.Data.Length - 16];
                            Buffer.BlockCopy(property.Data, 16, data, 0, data.Length);
                            storage.SetData(data);
                            long index = 0;
                            StructuredStorageFile file = new StructuredStorageFile(new MemoryStream(data));
                            foreach (string key in file.Root.Keys)
                            {
                                if (file.Root[key] is MemoryStream)
                                {
                                    byte[] content = ((MemoryStream)file.Root[key]).ToArray();
                                    MapiProperty entry = new MapiProperty(key, index, 6L, content);
                                    storage.GetProperties().Set(index, entry);
                                    index++;
                                }
                            }
                            // The timestamp comes from the storage root rather than the current
                            // time.
                            storage.SetClock(new ClockSource(file.Root.GetTimestamp()));
                            attachment.WriteEntry(storage, 6L, tag);
                            attachment.GetProperties().GetStore().Set(
                                tag,
                                MapiProperty.CreateFromLongPair(tag, 4294967295L, 67108864L));
                        }
                    }
                    else if (type == TNEFPropertyType.TypeString8)
                    {
                        // The recorded size is one more than the data length, so 5 bytes give 6;
                        // the Unicode branch adds 2 instead.
                        attachment.WriteEntry(property, MapiProperty.DefaultKind, tag);
                        attachment.GetProperties().GetStore().Set(
                            tag,
                            MapiProperty.CreateFromLong(tag, property.Data.Length + 1));
                    }
                    else if (type == TNEFPropertyType.TypeUnicode)
                    {
                        attachment.WriteEntry(property, MapiProperty.DefaultKind, tag);
                        attachment.GetProperties().GetStore().Set(
                            tag,
                            MapiProperty.CreateFromLong(tag, property.Data.Length + 2));
                    }
                    else if (type == TNEFPropertyType.TypeBinary)
                    {
                        attachment.WriteEntry(property, MapiProperty.DefaultKind, tag);
                        attachment.GetProperties().GetStore().Set(
                            tag,
                            MapiProperty.CreateFromLongPair(tag, property.Data.Length, 50391043L));
                    }
                    else
                    {
                        // Remaining types go directly into the property store without a separate
                        // entry.
                        attachment.GetProperties().GetStore().Set(tag, property);
                    }
                }
            }
        }
        return attachment;
    }

    /// <summary>
    /// Builds the message from the message-level attributes, then adds one attachment per group.
    /// Each attachment is numbered 0, 1, 2 in group order through the attach number property before
    /// it is added.
    /// </summary>
    private static OutlookMessage CreateMessage(TnefMessage tnef, bool withBody)
    {
        if (tnef == null)
        {
            throw new ArgumentNullException("tnef");
        }

        int index = 0;
        OutlookMessage message = tnef.BuildOutlookMessage(withBody);
        // Attachments are collected here first so the numbering follows group order.
        OutlookAttachmentCollection collection = new OutlookAttachmentCollection(message);
        foreach (List<TnefAttribute> currView in tnef.rendering)
        {
            collection.Add(CreateAttachment(currView));
        }

        foreach (IOutlookAttachment item in collection)
        {
            OutlookAttachment attachment = (OutlookAttachment)item;
            attachment.GetProperties().GetStore().Set(
                ConstantHolder.AttachNumberTag,
                MapiProperty.CreateFromLong(ConstantHolder.AttachNumberTag, index));
            message.GetAttachments().Add(attachment);
            index++;
        }
        return message;
    }

    /// <summary>
    /// Picks a media type from words in the display name and appends the matching extension to
    /// fileName when it is missing. The returned type carries a name parameter when a file name
    /// exists. For example, display name "Picture" with file name "scan" gives "scan.jpg" and
    /// "image/jpeg; name=\"scan.jpg\"". displayName must not be null.
    /// </summary>
    private static ContentType GetContentType(string displayName, ref string fileName)
    {
        string mediaType;
        string extension;
        // The "acrobat" check runs first, so it wins when both words appear.
        if (displayName.ToLower().Contains("acrobat"))
        {
            mediaType = "application/pdf";
            extension = ".pdf";
        }
        else if (displayName.ToLower().Contains("picture"))
        {
            mediaType = "image/jpeg";
            extension = ".jpg";
        }
        else
        {
            mediaType = "application/octet-stream";
            extension = "";
        }

        // The generic type adds no extension. A name that already ends in the extension, in any
        // case such as "SCAN.JPG", is left alone.
        if (!string.IsNullOrEmpty(extension) && !string.IsNullOrEmpty(fileName))
        {
            if (!fileName.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
            {
                fileName = fileName + extension;
            }
        }

        string value;
        if (string.IsNullOrEmpty(fileName))
        {
            value = mediaType;
        }
        else
        {
            value = string.Format("{0}; name=\"{1}\"", mediaType, fileName);
        }
        return new ContentType(value);
    }

    /// <summary>
    /// Parses a native OLE entry. It skips 6 bytes, two NUL-terminated strings, 8 bytes and a third
    /// NUL-terminated string, then reads a 4-byte length and that many content bytes. The remaining
    /// bytes are decoded as UTF-16, and the last non-empty NUL-separated piece, without its
    /// directory, becomes the file name.
    /// </summary>
    private static void ReadOleNative(MemoryStream stream, MimePart part)
    {
        byte[] buffer = new byte[10];
        stream.Read(buffer, 0, 6);
        // Each loop consumes bytes through the next zero byte, or to the end of the stream, where
        // ReadByte returns -1.
        while (stream.ReadByte() > 0)
        {
        }
        while (stream.ReadByte() > 0)
        {
        }
        stream.Read(buffer, 0, 8);
        while (stream.ReadByte() > 0)
        {
        }

        stream.Read(buffer, 0, 4);
        // The length is clamped to the bytes left: a length of 1000 with 300 bytes remaining reads
        // 300, and a negative length reads nothing.
        int size = ClampToRemaining(stream, BitConverter.ToInt32(buffer, 0));
        buffer = new byte[size];
        // Only the count actually read is written to the part.
        size = stream.Read(buffer, 0, size);
        part.ContentType.MediaType = "application/octet-stream";
        part.ContentStream.Write(buffer, 0, size);
        part.ContentStream.Seek(0, SeekOrigin.Begin);

        // Everything after the content is treated as text. For example, pieces "a" and "dir/a.bin"
        // give the name "a.bin".
        size = (int)(stream.Length - stream.Position);
        buffer = new byte[size];
        stream.Read(buffer, 0, size);
        string text = Encoding.Unicode.GetString(buffer);
        string[] names = text.Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
        if (names.Length > 0)
        {
            part.FileName = Path.GetFileName(names[names.Length - 1]);
        }
    }

    /// <summary>
    /// Parses a presentation entry. It reads a format marker, skips a target block and 24 fixed
    /// bytes, then takes a 4-byte length and that many bytes as content, and finally appends the
    /// format extension to an existing file name.
    /// </summary>
    private static void ReadOlePresentation(MemoryStream stream, MimePart part)
    {
        byte[] buffer = new byte[4];
        stream.Read(buffer, 0, buffer.Length);
        uint formatLength = BitConverter.ToUInt32(buffer, 0);
        string extension = string.Empty;

        // The markers 0xFFFFFFFF and 0xFFFFFFFE mean a numeric format id follows. Format 2 ends
        // parsing with no content; 3, 8 and 14 set wmf, dib and emf; any other number leaves the
        // extension empty.
        if (formatLength == uint.MaxValue | formatLength == 0xFFFFFFFE)
        {
            stream.Read(buffer, 0, buffer.Length);
            uint format = BitConverter.ToUInt32(buffer, 0);
            switch (format)
            {
                case 2:
                    return;
                case 3:
                    extension = "wmf";
                    break;
                case 8:
                    extension = "dib";
                    break;
                case 14:
                    extension = "emf";
                    break;
            }
        }
        else
        {
            // Otherwise the marker is the byte length of an ASCII format name used as the
            // extension; a zero length ends parsing with no content.
            if (formatLength == 0)
            {
                return;
            }
            buffer = new byte[ClampToRemaining(stream, formatLength)];
            int read = stream.Read(buffer, 0, buffer.Length);
            extension = Encoding.ASCII.GetString(buffer, 0, read);
        }

        buffer = new byte[4];
        stream.Read(buffer, 0, buffer.Length);
        uint targetLength = BitConverter.ToUInt32(buffer, 0);
        // A target length below 5 skips nothing beyond the 4-byte length field itself.
        if (targetLength >= 5)
        {
            buffer = new byte[ClampToRemaining(stream, targetLength)];
            stream.Read(buffer, 0, buffer.Length);
        }

        // Skips 16 bytes, then two 4-byte fields; the third 4-byte read holds the content length.
        buffer = new byte[16];
        stream.Read(buffer, 0, buffer.Length);
        buffer = new byte[4];
        stream.Read(buffer, 0, buffer.Length);
        stream.Read(buffer, 0, buffer.Length);
        stream.Read(buffer, 0, 4);
        int size = ClampToRemaining(stream, BitConverter.ToInt32(buffer, 0));
        buffer = new byte[size];
        stream.Read(buffer, 0, buffer.Length);
        part.ContentType.MediaType = "application/octet-stream";
        part.ContentStream.Write(buffer, 0, buffer.Length);
        part.ContentStream.Seek(0, SeekOrigin.Begin);

        // For example, file name "chart" with extension "emf" gives "chart.emf". Without a file
        // name nothing is appended.
        if (!string.IsNullOrEmpty(part.FileName))
        {
            part.FileName = part.FileName + string.Format(".{0}", extension);
        }
    }

    /// <summary>
    /// Limits a declared length to the bytes left in the stream and to the int range; negative
    /// lengths give 0. For example, 4294967295 passed from a uint with 10 bytes left gives 10,
    /// because widening to long keeps the value positive.
    /// </summary>
    private static int ClampToRemaining(Stream stream, long size)
    {
        long remaining = Math.Max(stream.Length - stream.Position, 0L);
        if (size < 0)
        {
            return 0;
        }
        return (int)Math.Min(Math.Min(size, remaining), int.MaxValue);
    }

    /// <summary>
    /// Collects subject, plain body, packed properties and recipients from the message-level
    /// attributes into a property bag and builds the message from it. With withBody it then sets
    /// the body, subject and RTF text using the header's code page. Without attributes an empty
    /// message is returned; without withBody none of body, subject or RTF text is set.
    /// </summary>
    private OutlookMessage BuildOutlookMessage(bool withBody)
    {
        if (this.attributes == null)
        {
            return new OutlookMessage();
        }

        PropertyBag2 properties = new PropertyBag2();
        OutlookRecipientCollection recipients = null;
        byte[] bufferTitle = null;
        byte[] bufferRtfBody = null;
        byte[] bufferBody = null;
        bool unicode = false;

        foreach (TnefAttribute curr in this.attributes)
        {
            TNEFAttributeId id = curr.AttributeId;
            if (id == TNEFAttributeId.Subject)
            {
                // A later Subject or Body attribute replaces an earlier one.
                bufferTitle = curr.AttributeData;
            }
            else if (id == TNEFAttributeId.Body)
            {
                bufferBody = curr.AttributeData;
            }
            else if (id == TNEFAttributeId.MsgProps)
            {
                ArrayList values = ReadValues(curr.AttributeData);
                foreach (MapiValue value in values)
                {
                    MapiProperty property = value.ToProperty();
                    if (property != null)
                    {
                        // Properties that convert to null are skipped, and later values with the
                        // same tag overwrite earlier ones.
                        properties.Set((long)value.Tag, property);
                    }
                    if (value.PropertyType == TNEFPropertyType.TypeUnicode)
                    {
                        unicode = true;
                    }
                    if ((value.PropertyId == 0x1009) && (value.Values.Count > 0))
                    {
                        // Every value with id 0x1009 is decompressed here, and a failure is not
                        // caught in this method.
                        RtfCompression.DecompressRtf((byte[])value.Values[0], out bufferRtfBody);
                    }
                }
                // The store support mask depends on whether any Unicode value has been seen so
                // far, including in earlier MsgProps attributes. It is set again after each
                // MsgProps attribute, so the last one wins.
                int storeSupport = unicode ? 265849 : 134777;
                properties.Set(
                    ConstantHolder.StoreSupportMaskTag,
                    MapiProperty.CreateFromLongPair(ConstantHolder.StoreSupportMaskTag, storeSupport, 0L));
            }
            else if (id == TNEFAttributeId.RecipTable)
            {
                recipients = RecipientTable.Parse(curr.AttributeData);
            }
        }

        if (withBody && (bufferBody != null) && (bufferBody.Length > 0))
        {
            if (!unicode)
            {
                properties.Set(ConstantHolder.BodyTag, new MapiProperty(ConstantHolder.BodyTag, bufferBody));
            }
            else
            {
                // The body bytes are decoded with the system default encoding and re-encoded as
                // UTF-16 for the Unicode tag.
                properties.Set(ConstantHolder.BodyUnicodeTag, new MapiProperty(ConstantHolder.BodyUnicodeTag, Encoding.Unicode.GetBytes(Encoding.Default.GetString(bufferBody))));
            }
        }

        OutlookMessage message = OutlookMessage.FromProperties(properties);
        if (recipients != null)
        {
            foreach (IOutlookRecipient item in recipients)
            {
                Recipient recipient = (Recipient)item;
                message.GetRecipients().Add(recipient);
            }
        }

        if (!withBody)
        {
            return message;
        }

        Encoding encoding = Encoding.ASCII;
        // The header's code page attribute supplies an encoding id in its first 4 bytes. A
        // missing, short or unknown code page falls back to ASCII.
        byte[] codePageData = (this.header.Payload != null) ? this.header.Payload.AttributeData : null;
        if ((codePageData != null) && (codePageData.Length > 3))
        {
            int id = BitConverter.ToInt32(codePageData, 0);
            try
            {
                encoding = Encoding.GetEncoding(id);
            }
            catch (System.ArgumentOutOfRangeException)
            {
                encoding = Encoding.ASCII;
            }
            catch (System.ArgumentException)
            {
                encoding = Encoding.ASCII;
            }
            catch (System.NotSupportedException)
            {
                encoding = Encoding.ASCII;
            }
        }

        // The Subject attribute is used only when the packed properties gave no subject.
        if (string.IsNullOrEmpty(message.GetSubject()) && (bufferTitle != null) && (bufferTitle.Length > 0))
        {
            message.SetSubject(encoding.GetString(bufferTitle));
        }

        if ((bufferRtfBody != null) && (bufferRtfBody.Length > 0))
        {
            // The RTF bytes are decoded with the same encoding chosen from the header.
            message.SetRtfBody(encoding.GetString(bufferRtfBody));
        }

        return message;
    }

    /// <summary>
    /// Routes an attribute by level: message-level attributes go to attributes, attachment-level
    /// ones to the current group, and AttachRendData starts a new group. Attributes at any other
    /// level are dropped.
    /// </summary>
    private void LoadAttribute(TnefAttribute attr)
    {
        switch (attr.AttributeLevel)
        {
            case TNEFAttributeLevel.Message:
                this.attributes.Add(attr);
                break;

            case TNEFAttributeLevel.Attachment:
                if (attr.AttributeId == TNEFAttributeId.AttachRendData)
                {
                    this.ignored.Clear();
                    // The new group is created before the AttachRendData itself is added, so each
                    // group begins with it.
                    this.rendering.Add(new List<TnefAttribute>());
                }
                this.ignored.Add(attr);
                this.rendering[this.rendering.Count - 1].Add(attr);
                break;
        }
    }

    /// <summary>
    /// Builds the message-level attributes from an OutlookMessage in a fixed order: version, code
    /// page, class, priority, subject, sent date, modification date, message id, and finally the
    /// packed properties.
    /// </summary>
    private void LoadAttributes(OutlookMessage msg)
    {
        if (msg == null)
        {
            throw new ArgumentNullException("msg");
        }

        this.attributes = new List<TnefAttribute>();
        this.attributes.Add(new TnefAttribute(TNEFAttributeId.TnefVersion, TNEFAttributeLevel.Message, BitConverter.GetBytes(1)));
        // The code page is written as 8 bytes because it is cast to long first.
        this.attributes.Add(new TnefAttribute(TNEFAttributeId.OemCodepage, TNEFAttributeLevel.Message, BitConverter.GetBytes((long)msg.codePageCache)));

        // Only the exact class "IPM.Note" produces a MessageClass attribute; other classes get
        // none.
        if (msg.GetMessageClass() == "IPM.Note")
        {
            this.attributes.Add(new TnefAttribute(TNEFAttributeId.MessageClass, TNEFAttributeLevel.Message, this.GetAttributeData("IPM.Microsoft Mail.Note")));
        }

        byte[] priority;
        if (msg.GetStore().Contains(ConstantHolder.ImportanceTag))
        {
            int? importance = msg.ReadInt(ConstantHolder.ImportanceTag);
            // Importance maps to 3 - importance, so 0 gives 3, 1 gives 2 and 2 gives 1. An
            // unreadable value gives 1 and a missing one gives 2.
            priority = BitConverter.GetBytes((short)(importance.HasValue ? 3 - importance.Value : 1));
        }
        else
        {
            priority = BitConverter.GetBytes((short)2);
        }
        this.attributes.Add(new TnefAttribute(TNEFAttributeId.Priority, TNEFAttributeLevel.Message, priority));

        if (!string.IsNullOrEmpty(msg.GetSubject()))
        {
            this.attributes.Add(new TnefAttribute(TNEFAttributeId.Subject, TNEFAttributeLevel.Message, this.GetAttributeData(msg.GetSubject())));
        }

        // The sent date is written unconditionally in the 14-byte date layout.
        this.attributes.Add(new TnefAttribute(TNEFAttributeId.DateSent, TNEFAttributeLevel.Message, this.GetAttributeData(msg.GetSentDate())));

        if (msg.GetStore().Contains(ConstantHolder.LastModificationTimeTag))
        {
            DateTime? modified = msg.ReadDate(ConstantHolder.LastModificationTimeTag);
            // An unreadable date is stored as DateTime.MinValue.
            this.attributes.Add(new TnefAttribute(TNEFAttributeId.DateModified, TNEFAttributeLevel.Message, this.GetAttributeData(modified.HasValue ? modified.Value : DateTime.MinValue)));
        }

        if (msg.GetStore().Contains(ConstantHolder.SearchKeyTag))
        {
            // The search key bytes become uppercase hex text, stored NUL-terminated.
            string messageId = this.ToHexString(msg.ReadRaw(ConstantHolder.SearchKeyTag));
            this.attributes.Add(new TnefAttribute(TNEFAttributeId.MessageId, TNEFAttributeLevel.Message, this.GetAttributeData(messageId)));
        }

        this.attributes.Add(new TnefAttribute(TNEFAttributeId.MsgProps, TNEFAttributeLevel.Message, this.GetMessageData(msg)));
    }

    /// <summary>
    /// Replaces rendering with one group per attachment, in the message's attachment order.
    /// </summary>
    private void LoadAttachments(OutlookMessage msg)
    {
        if (msg == null)
        {
            throw new ArgumentNullException("msg");
        }

        this.rendering = new List<List<TnefAttribute>>();

        foreach (IOutlookAttachment item in msg.GetAttachments())
        {
            OutlookAttachment attachment = (OutlookAttachment)item;
            this.rendering.Add(this.LoadAttributes(attachment));
        }
    }

    /// <summary>
    /// Builds one attachment group in the order WriteTo emits it. Rendering data comes first, so
    /// Load starts a new group there; then contents, title, an optional metafile, dates, transport
    /// name and packed properties follow.
    /// </summary>
    private List<TnefAttribute> LoadAttributes(OutlookAttachment att)
    {
        if (att == null)
        {
            throw new ArgumentNullException("att");
        }

        List<TnefAttribute> attributes = new List<TnefAttribute>();

        // 14 bytes: a 16-bit 1 at offset 0, a 32-bit -1 at offset 2, and zeros after.
        byte[] renderData = new byte[14];
        BitConverter.GetBytes((short)1).CopyTo(renderData, 0);
        BitConverter.GetBytes(-1).CopyTo(renderData, 2);
        attributes.Add(new TnefAttribute(TNEFAttributeId.AttachRendData, TNEFAttributeLevel.Attachment, renderData));
        attributes.Add(new TnefAttribute(TNEFAttributeId.AttachData, TNEFAttributeLevel.Attachment, att.GetData()));

        // The long file name is preferred and the short name is used only when it is empty; no
        // title is added when both are empty.
        if (!String.IsNullOrEmpty(att.GetLongFileName()))
        {
            attributes.Add(
                new TnefAttribute(
                    TNEFAttributeId.AttachTitle,
                    TNEFAttributeLevel.Attachment,
                    GetAttributeData(att.GetLongFileName())));
        }
        else
        {
            if (!String.IsNullOrEmpty(att.GetFileName()))
            {
                attributes.Add(
                    new TnefAttribute(
                        TNEFAttributeId.AttachTitle,
                        TNEFAttributeLevel.Attachment,
                        GetAttributeData(att.GetFileName())));
            }
        }

        if (att.GetStore().Contains(ConstantHolder.AttachRenderingTag))
        {
            attributes.Add(new TnefAttribute(TNEFAttributeId.AttachMetaFile, TNEFAttributeLevel.Attachment, att.ReadRaw(ConstantHolder.AttachRenderingTag)));
        }

        if (att.GetStore().Contains(ConstantHolder.CreationTimeTag))
        {
            DateTime? created = att.ReadDate(ConstantHolder.CreationTimeTag);
            attributes.Add(new TnefAttribute(TNEFAttributeId.AttachCreateDate, TNEFAttributeLevel.Attachment, GetAttributeData(created.HasValue ? created.Value : DateTime.MinValue)));
        }

        if (att.GetStore().Contains(ConstantHolder.LastModificationTimeTag))
        {
            DateTime? modified = att.ReadDate(ConstantHolder.LastModificationTimeTag);
            attributes.Add(new TnefAttribute(TNEFAttributeId.AttachModifyDate, TNEFAttributeLevel.Attachment, GetAttributeData(modified.HasValue ? modified.Value : DateTime.MinValue)));
        }

        if (att.GetStore().Contains(ConstantHolder.AttachTransportNameTag))
        {
            // The transport name is written as NUL-terminated text from the decoded value.
            attributes.Add(
                new TnefAttribute(
                    TNEFAttributeId.AttachTransportFilename,
                    TNEFAttributeLevel.Attachment,
                    GetAttributeData(att.ReadDecoded(ConstantHolder.AttachTransportNameTag))));
        }

        attributes.Add(
            new TnefAttribute(
                TNEFAttributeId.Attachment,
                TNEFAttributeLevel.Attachment,
                this.GetAttachmentData(att)));

        return attributes;
    }

    /// <summary>
    /// Serializes one property through MapiValue into a standalone byte array, one value of the
    /// packed list layout.
    /// </summary>
    private byte[] GetPropertyData(MapiProperty property)
    {
        if (property == null)
        {
            throw new ArgumentNullException("property");
        }

        MapiValue value = new MapiValue(property);
        using (MemoryStream memory = new MemoryStream())
        {
            BinaryWriter writer = new BinaryWriter(memory);
            value.Write(writer);
            writer.Flush();
            return memory.ToArray();
        }
    }

    /// <summary>
    /// Packs the attachment's properties as a 32-bit count followed by each serialized value, the
    /// layout ReadValues reads. Properties of size 32768 or more, properties without data, and the
    /// attachment data tag are left out; contents travel in the AttachData attribute instead.
    /// </summary>
    private byte[] GetAttachmentData(OutlookAttachment attachment)
    {
        byte[] buffer = null;
        int count = 0;
        foreach (MapiProperty property in attachment.GetStore().Values())
        {
            if (property.Size >= 32768)
            {
                continue;
            }
            if ((property.Data == null) || (property.Data.Length == 0))
            {
                continue;
            }
            if (property.Tag == ConstantHolder.AttachDataTag)
            {
                continue;
            }
            buffer = ByteArrayHelper.Concat(buffer, this.GetPropertyData(property));
            count++;
        }
        // The count goes in front after the loop, because only then is it known.
        buffer = ByteArrayHelper.Concat(BitConverter.GetBytes(count), buffer);
        return buffer;
    }

    /// <summary>
    /// Packs message properties the same way as GetAttachmentData, skipping large, empty and
    /// excluded-tag properties, then appends named properties that have data. Both sets share one
    /// count.
    /// </summary>
    private byte[] GetMessageData(OutlookMessage message)
    {
        byte[] buffer = null;
        int count = 0;
        foreach (MapiProperty property in message.GetStore().Values())
        {
            if (property.Size >= 32768)
            {
                continue;
            }
            if ((property.Data == null) || (property.Data.Length == 0))
            {
                continue;
            }
            if (property.Tag == ConstantHolder.ExcludedMessageTag)
            {
                continue;
            }
            buffer = ByteArrayHelper.Concat(buffer, this.GetPropertyData(property));
            count++;
        }

        // Named properties have no size filter, only the empty-data check.
        foreach (HeaderField field in message.CollectNamedProperties().Values())
        {
            if ((field.Data == null) || (field.Data.Length == 0))
            {
                continue;
            }
            buffer = ByteArrayHelper.Concat(buffer, this.GetPropertyData((MapiProperty)field));
            count++;
        }

        buffer = ByteArrayHelper.Concat(BitConverter.GetBytes(count), buffer);
        return buffer;
    }

    /// <summary>
    /// For example, bytes 0x0A and 0xFF give "0AFF".
    /// </summary>
    private string ToHexString(byte[] data)
    {
        return BitConverter.ToString(data).Replace("-", string.Empty);
    }

    /// <summary>
    /// Text in the system default encoding with a trailing NUL; ExtractAttachments drops that last
    /// byte when reading titles.
    /// </summary>
    private byte[] GetAttributeData(string value)
    {
        return Encoding.Default.GetBytes(value + '\0');
    }

    /// <summary>
    /// Packs a date as seven 16-bit fields, 14 bytes in all: year, month, day, hour, minute,
    /// second, and day of week with Sunday as 0.
    /// </summary>
    private byte[] GetAttributeData(DateTime A_0)
    {
        byte[] buffer = new byte[14];
        BitConverter.GetBytes((short)A_0.Year).CopyTo(buffer, 0);
        BitConverter.GetBytes((short)A_0.Month).CopyTo(buffer, 2);
        BitConverter.GetBytes((short)A_0.Day).CopyTo(buffer, 4);
        BitConverter.GetBytes((short)A_0.Hour).CopyTo(buffer, 6);
        BitConverter.GetBytes((short)A_0.Minute).CopyTo(buffer, 8);
        BitConverter.GetBytes((short)A_0.Second).CopyTo(buffer, 10);
        BitConverter.GetBytes((short)A_0.DayOfWeek).CopyTo(buffer, 12);
        return buffer;
    }

    /// <summary>
    /// Resets all three lists, reads the header, then reads attributes until the reader reports the
    /// end, routing each through LoadAttribute. A bad signature throws, and the stream is closed on
    /// both success and failure.
    /// </summary>
    private void Load(Stream stream, bool rewind)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }

        this.attributes = new List<TnefAttribute>();
        this.ignored = new List<TnefAttribute>();
        this.rendering = new List<List<TnefAttribute>>();

        try
        {
            using (BinaryReader reader = new BinaryReader(stream))
            {
                if (!this.header.ReadHeader(reader, rewind))
                {
                    throw new InvalidOperationException("Invalid TNEF format");
                }

                // PeekChar returns -1 at the end of the stream, which ends the loop.
                while (reader.PeekChar() != -1)
                {
                    this.LoadAttribute(new TnefAttribute(reader));
                }
            }
        }
        finally
        {
            stream.Close();
        }
    }

    #endregion

    /// <summary>
    /// Reads and writes the TNEF header: a 32-bit signature, a 16-bit key and two attributes.
    /// </summary>
    private class TnefHeader
    {
        /// <summary>
        /// Compared against the first 32-bit value read; any other value makes ReadHeader fail.
        /// </summary>
        private const int Signature = 0x223E9F78;

        /// <summary>
        /// Read from input but not written back; WriteHeader writes zero in its place.
        /// </summary>
        private uint key;

        private TnefAttribute version;

        private TnefAttribute codePage;

        /// <summary>
        /// Exposes the second header attribute, whose first 4 bytes BuildOutlookMessage uses as a
        /// code page id.
        /// </summary>
        internal TnefAttribute Payload
        {
            get
            {
                return this.codePage;
            }
        }

        /// <summary>
        /// Returns false on a signature mismatch without reading further. Otherwise it reads the
        /// key and the two attributes in order; with rewind, the stream is first moved to its
        /// start.
        /// </summary>
        public bool ReadHeader(BinaryReader reader, bool rewind)
        {
            if (rewind)
            {
                reader.BaseStream.Seek(0, SeekOrigin.Begin);
            }

            int signature = reader.ReadInt32();
            if (signature != Signature)
            {
                return false;
            }

            this.key = reader.ReadUInt16();
            this.version = new TnefAttribute(reader);
            this.codePage = new TnefAttribute(reader);
            return true;
        }

        /// <summary>
        /// Always writes from offset zero. The two attributes are written only when both were
        /// loaded, which is not the case for a header built from an OutlookMessage.
        /// </summary>
        public void WriteHeader(BinaryWriter writer)
        {
            writer.Seek(0, SeekOrigin.Begin);
            writer.Write(Signature);
            writer.Write((ushort)0);
            if ((this.version != null) && (this.codePage != null))
            {
                this.version.WriteAttribute(writer);
                this.codePage.WriteAttribute(writer);
            }
        }

        public TnefHeader()
        {
        }
    }
}
