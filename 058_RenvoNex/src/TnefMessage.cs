/*
 * Reads and writes TNEF data (media type application/ms-tnef) and converts it to and from
 * OutlookMessage2 objects. Reading goes through Read and AddAttribute, which split the data after
 * its header into message-level attribute records and one record list per attachment. Extraction,
 * body and conversion methods then parse the MAPI property blocks inside those records on demand
 * with ParseProperties. Building from an OutlookMessage2 fills the same lists; AddAttachments and
 * AddAlternateViews rewrite records in place, and WriteAttributes emits the header, the message
 * records and then the attachment records. The instance methods share messageAttributes,
 * attachmentList and header, so a read or a build must come before any other instance call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using RenvoNex;
using RenvoNex.Outlook;

/// <summary>
/// Holds one TNEF message as lists of attribute records; an instance comes from a stream, a MIME
/// attachment part or an OutlookMessage2.
/// </summary>
internal sealed class TnefMessage
{
    /// <summary>
    /// Same literal that IsTnefContent compares against, ignoring case.
    /// </summary>
    public const string TnefMediaType = "application/ms-tnef";

    /// <summary>
    /// Set only by the AttachmentPart constructor, from the part's name, and only after a
    /// successful Read.
    /// </summary>
    public string FileName;

    public bool IsSet;

    /// <summary>
    /// Message-level records in stream or build order. GetMessageBody, ExtractCompressedBody and
    /// GetTextBody take the first matching record, while BuildMessage lets later records overwrite
    /// earlier ones.
    /// </summary>
    private List<AttributeRecord> messageAttributes;

    /// <summary>
    /// Records of the attachment currently being read; AddAttribute clears it whenever an
    /// AttachRendData record starts a new attachment.
    /// </summary>
    private List<AttributeRecord> currentAttachment;

    /// <summary>
    /// One record list per attachment, in order; AddAttachments pairs entry i with the i-th
    /// attachment of the collection it is given.
    /// </summary>
    private List<List<AttributeRecord>> attachmentList;

    /// <summary>
    /// Filled by ReadHeader during Read; its code-page record supplies the text encoding in
    /// BuildMessage.
    /// </summary>
    private TnefHeader header = new TnefHeader();

    /// <summary>
    /// Leaves every list null; LoadFromStream fills them through Read.
    /// </summary>
    private TnefMessage()
    {
    }

    public TnefMessage(AttachmentPart part)
    {
        // Any exception from writing the part or from parsing is swallowed. A bad part therefore
        // yields an instance whose lists may be partial, or still null if WriteTo failed before
        // Read created them.
        try
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // After WriteTo the memory stream sits at its end; rewind true makes ReadHeader
                // seek back to offset 0 before it checks the signature.
                part.WriteTo(memoryStream);
                Read(memoryStream, true);
                // Reached only when Read returns normally, so FileName stays null for an
                // unreadable part.
                this.FileName = part.GetName();
            }
        }
        catch (Exception)
        {
        }
    }

    public TnefMessage(Stream stream)
    {
        try
        {
            // Parse failures are swallowed. Rewind true seeks the given stream to its start first,
            // and Read closes the stream in every case.
            Read(stream, true);
        }
        catch (Exception)
        {
        }
    }

    public TnefMessage(OutlookMessage2 msg)
    {
        // A fresh header whose version and code-page records stay null. WriteHeader then emits
        // only the signature and key, and the version and code page travel as the first two
        // message records instead.
        header = new TnefHeader();
        if (msg == null)
        {
            throw new ArgumentNullException("msg");
        }
        // Message records are built before attachment records, the same order WriteAttributes
        // writes them in.
        BuildMessageAttributes(msg);
        BuildAttachmentAttributes(msg);
    }

    public static bool IsTnefContent(BasePart part)
    {
        // Compares only the media type, ignoring case, so "Application/MS-TNEF" also matches.
        return part.GetHeaderContentType().MediaType.Equals("application/ms-tnef", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Builds one AttachmentPart per attachment record list and adds it to the collection. Records
    /// are applied in list order, so a later record can replace a name or append to content that an
    /// earlier record wrote.
    /// </summary>
    public void ExtractAttachments(RenvoNex.AttachmentCollection attachments)
    {
        foreach (List<AttributeRecord> item in attachmentList)
        {
            AttachmentPart part = new AttachmentPart(new MemoryStream(), "");
            foreach (AttributeRecord item2 in item)
            {
                switch (item2.GetAttributeCode())
                {
                    case Win32ErrorCode.AttachTitle:
                        {
                            int num = item2.GetAttributeData().Length;
                            // Drops the final byte, the zero terminator that ToAnsiZ writes,
                            // before decoding with the platform default encoding; the 6 bytes of
                            // "a.txt" plus a zero give the name "a.txt".
                            string value = Encoding.Default.GetString(item2.GetAttributeData(), 0, num - 1);
                            part.SetName(value);
                            break;
                        }
                    case Win32ErrorCode.AttachData:
                        {
                            part.GetContentStream().Write(item2.GetAttributeData(), 0, item2.GetAttributeData().Length);
                            // Rewinds after writing so ToAttachment and later readers start at the
                            // first byte.
                            part.GetContentStream().Position = 0L;
                            break;
                        }
                    case Win32ErrorCode.Attachment:
                        {
                            // Parses the attachment's MAPI property block; properties with no
                            // values are skipped below.
                            ArrayList arrayList = ParseProperties(item2.GetAttributeData());
                            byte[] array = null;
                            int attachMethod = 0;
                            string fileName = string.Empty;
                            string displayName = string.Empty;
                            foreach (MapiValue item3 in arrayList)
                            {
                                if (item3.GetValues().Count <= 0)
                                {
                                    continue;
                                }
                                switch (item3.GetTag())
                                {
                                    // Either tag sets the part name directly, replacing any name
                                    // taken from an AttachTitle record earlier in the list.
                                    case 923205662u:
                                    case 923205663u:
                                        part.SetName((string)item3.GetValues()[0]);
                                        break;
                                    case 923926559u:
                                        part.SetContentId((string)item3.GetValues()[0]);
                                        break;
                                    // fileName and displayName are kept only for the
                                    // compound-document branch below, where GuessContentType and
                                    // the presentation reader use them.
                                    case 923009054u:
                                    case 923009055u:
                                        fileName = (string)item3.GetValues()[0];
                                        break;
                                    case 923074563u:
                                        attachMethod = (int)item3.GetValues()[0];
                                        break;
                                    case 805371934u:
                                    case 805371935u:
                                        displayName = (string)item3.GetValues()[0];
                                        break;
                                    // These bytes carry the embedded object. After the 16 leading
                                    // bytes, which are skipped below, attachMethod decides whether
                                    // they are read as a nested TNEF stream or a compound
                                    // document.
                                    case 922812429u:
                                        array = (byte[])item3.GetValues()[0];
                                        break;
                                    // Binary data under this tag is appended to the content stream
                                    // and rewound, like an AttachData record.
                                    case 922812674u:
                                        {
                                            byte[] data = (byte[])item3.GetValues()[0];
                                            part.GetContentStream().Write(data, 0, data.Length);
                                            part.GetContentStream().Position = 0L;
                                            break;
                                        }
                                }
                            }
                            // Without embedded-object bytes the attachment keeps only what the
                            // loop set.
                            if (array == null)
                            {
                                break;
                            }
                            // Method 5: the bytes after the first 16 are converted with
                            // useCodePage false, so BuildMessage skips its code-page subject and
                            // RTF steps. The result is saved and appended to the content, and
                            // ".msg" is added to the name, e.g. "Report" becomes "Report.msg".
                            if (attachMethod == 5)
                            {
                                // The MemoryStream view starts at offset 16, so the nested
                                // constructor's rewind to position 0 lands on byte 16 of the
                                // array.
                                TnefMessage embedded = new TnefMessage(new MemoryStream(array, 16, array.Length - 16));
                                OutlookMessage2 message = ConvertToMessage(embedded, false);
                                MemoryStream memoryStream = new MemoryStream();
                                try
                                {
                                    message.Save(memoryStream);
                                    part.GetContentStream().Write(memoryStream.ToArray(), 0, (int)memoryStream.Length);
                                    part.SetName(part.GetName() + ".msg");
                                }
                                finally
                                {
                                    memoryStream.Dispose();
                                }
                            }
                            else if (attachMethod == 6)
                            {
                                // Method 6: the bytes after the first 16 are read as a compound
                                // document. The loop looks for the first non-empty root stream
                                // whose lower-cased name it handles, and stops there.
                                CompoundDocument document = new CompoundDocument(new MemoryStream(array, 16, array.Length - 16));
                                foreach (string key in document.Root().Keys)
                                {
                                    if (string.IsNullOrEmpty(key))
                                    {
                                        continue;
                                    }
                                    MemoryStream stream = document.Root()[key] as MemoryStream;
                                    if (stream == null || stream.Length == 0)
                                    {
                                        continue;
                                    }
                                    string lowerKey = key.ToLower();
                                    // The "contents" stream becomes the content itself. The name
                                    // falls back to the part's current name, and GuessContentType
                                    // may append an extension to it.
                                    if (lowerKey == "contents")
                                    {
                                        if (string.IsNullOrEmpty(fileName))
                                        {
                                            fileName = part.GetName();
                                        }
                                        RenvoNex.ContentType contentType = GuessContentType(displayName, ref fileName);
                                        part.SetContentStream(stream);
                                        part.SetContentType(contentType);
                                        part.SetName(fileName);
                                        break;
                                    }
                                    if (lowerKey == "workbook")
                                    {
                                        // Workbook and WordDocument only set the media type and
                                        // leave the content as it was. When nothing else filled
                                        // the content, the whole document is saved into it after
                                        // the loop.
                                        part.GetContentType().MediaType = "application/vnd.ms-excel";
                                        break;
                                    }
                                    if (lowerKey == "worddocument")
                                    {
                                        part.GetContentType().MediaType = "application/msword";
                                        break;
                                    }
                                    if (lowerKey == "\u0001ole10native")
                                    {
                                        ReadOle10Native(stream, part);
                                        break;
                                    }
                                    // The presentation stream is skipped when a non-empty
                                    // Ole10Native stream exists, so the loop goes on and lets that
                                    // stream supply the content; otherwise the presentation stream
                                    // is used as a fallback.
                                    if (lowerKey == "\u0002olepres000")
                                    {
                                        if (document.Root().Contains("\u0001ole10native"))
                                        {
                                            MemoryStream nativeStream = document.Root()["\u0001ole10native"] as MemoryStream;
                                            if (nativeStream != null && nativeStream.Length != 0)
                                            {
                                                continue;
                                            }
                                        }
                                        // The display name is used only when no name is set yet;
                                        // ReadPresentationStream appends its extension only to a
                                        // non-empty name.
                                        if (!string.IsNullOrEmpty(displayName) && string.IsNullOrEmpty(part.GetName()))
                                        {
                                            part.SetName(displayName);
                                        }
                                        ReadPresentationStream(stream, part);
                                        break;
                                    }
                                }
                                // When no branch produced content, the compound document is saved
                                // whole into the content stream and rewound.
                                if (part.GetContentStream().Length < 1L)
                                {
                                    new CompoundDocument(document.Root()).Save(part.GetContentStream());
                                    part.GetContentStream().Seek(0L, SeekOrigin.Begin);
                                }
                            }
                            break;
                        }
                }
            }
            // Each record list yields one attachment, even a list with none of the handled codes.
            attachments.Add(part.ToAttachment());
        }
    }

    /// <summary>
    /// Returns the raw bytes of the first Body record, or null when there is none; no decoding is
    /// done.
    /// </summary>
    public byte[] GetMessageBody()
    {
        foreach (AttributeRecord item in messageAttributes)
        {
            if (item.GetAttributeCode() == Win32ErrorCode.Body)
            {
                return item.GetAttributeData();
            }
        }
        return null;
    }

    /// <summary>
    /// Scans MsgProps records for the property with ID 4105 and returns what
    /// RtfCompression.TryDecompress puts out, which may be null. If TryDecompress throws, the
    /// method returns null.
    /// </summary>
    public byte[] ExtractCompressedBody()
    {
        foreach (AttributeRecord item in messageAttributes)
        {
            if (item.GetAttributeCode() != Win32ErrorCode.MsgProps)
            {
                continue;
            }
            ArrayList arrayList = ParseProperties(item.GetAttributeData());
            // ParseProperties never returns null, so only the empty check can skip here.
            if (arrayList == null || arrayList.Count <= 0)
            {
                continue;
            }
            byte[] array = null;
            foreach (MapiValue item2 in arrayList)
            {
                // Only the first matching property with a value is used; the method returns after
                // it whether or not TryDecompress reported success.
                if (item2.GetId() != 4105u || item2.GetValues().Count <= 0)
                {
                    continue;
                }
                try
                {
                    RtfCompression.TryDecompress((byte[])item2.GetValues()[0], out array);
                }
                catch
                {
                    return null;
                }
                return array;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first property with ID 4115 that yields a result: string types as UTF-8 bytes,
    /// binary as stored. Other types, or a null string, let the search go on.
    /// </summary>
    public byte[] GetTextBody()
    {
        foreach (AttributeRecord item in messageAttributes)
        {
            if (item.GetAttributeCode() != Win32ErrorCode.MsgProps)
            {
                continue;
            }
            ArrayList arrayList = ParseProperties(item.GetAttributeData());
            foreach (MapiValue item2 in arrayList)
            {
                if (item2.GetId() != 4115u || item2.GetValues().Count <= 0)
                {
                    continue;
                }
                FolderKind3 kind = item2.GetPropertyType();
                if (kind == FolderKind3.String8 || kind == FolderKind3.Unicode)
                {
                    string text = item2.GetValues()[0] as string;
                    if (text != null)
                    {
                        return Encoding.UTF8.GetBytes(text);
                    }
                }
                else if (kind == FolderKind3.Binary)
                {
                    return item2.GetValues()[0] as byte[];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Output layout: header, message records, then each attachment's records in list order;
    /// FileName is not written.
    /// </summary>
    public void WriteAttributes(Stream stream)
    {
        // The writer is flushed but not disposed, so the caller's stream stays open.
        BinaryWriter binaryWriter = new BinaryWriter(stream);
        // WriteHeader seeks to offset 0 first, so the output always starts at the stream's
        // beginning and overwrites any bytes already there.
        header.WriteHeader(binaryWriter);
        foreach (AttributeRecord item in messageAttributes)
        {
            item.Write(binaryWriter);
        }
        foreach (List<AttributeRecord> item2 in attachmentList)
        {
            foreach (AttributeRecord item3 in item2)
            {
                item3.Write(binaryWriter);
            }
        }
        binaryWriter.Flush();
        // Leaves the stream at offset 0, ready for the caller to read back what was written.
        binaryWriter.Seek(0, SeekOrigin.Begin);
    }

    /// <summary>
    /// Pushes names and contents from the given attachments back into the stored records, matching
    /// attachmentList entry i with attachments[i]; an empty collection changes nothing.
    /// </summary>
    public void AddAttachments(RenvoNex.AttachmentCollection attachments)
    {
        int index = 0;
        if (attachments == null)
        {
            throw new ArgumentNullException("attachments");
        }
        if (attachments.Count == 0)
        {
            return;
        }
        foreach (List<AttributeRecord> item in attachmentList)
        {
            foreach (AttributeRecord item2 in item)
            {
                switch (item2.GetAttributeCode())
                {
                    case Win32ErrorCode.AttachTitle:
                        // An empty store name leaves the old title in place.
                        if (!string.IsNullOrEmpty(attachments[index].GetStore().GetName()))
                        {
                            byte[] bytes = Encoding.Default.GetBytes(attachments[index].GetStore().GetName());
                            // The buffer is one byte longer than the name, which leaves a zero
                            // terminator; "a.txt" becomes 6 bytes.
                            byte[] array = new byte[bytes.Length + 1];
                            Buffer.BlockCopy(bytes, 0, array, 0, bytes.Length);
                            item2.SetData(array);
                        }
                        break;
                    case Win32ErrorCode.AttachData:
                        {
                            int num = (int)attachments[index].GetStore().GetContentStream().Length;
                            byte[] array2 = new byte[num];
                            // Reads Length bytes starting at the content stream's current
                            // position; one Read call fills the buffer only as far as that stream
                            // returns data.
                            attachments[index].GetStore().GetContentStream().Read(array2, 0, num);
                            item2.SetData(array2);
                            break;
                        }
                    case Win32ErrorCode.Attachment:
                        {
                            // Rewrites the property block as one count followed by every property,
                            // so several count-prefixed groups read by ParseProperties become one
                            // group with the total count.
                            ArrayList arrayList = ParseProperties(item2.GetAttributeData());
                            MemoryStream memoryStream = new MemoryStream();
                            try
                            {
                                BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
                                binaryWriter.Write(arrayList.Count);
                                foreach (MapiValue item3 in arrayList)
                                {
                                    // The first value of these three IDs is replaced by the store
                                    // name; all other properties are written back unchanged.
                                    if (item3.GetId() == 14084u || item3.GetId() == 14087u || item3.GetId() == 12289u)
                                    {
                                        item3.GetValues()[0] = attachments[index].GetStore().GetName();
                                    }
                                    item3.Write(binaryWriter);
                                }
                                binaryWriter.Flush();
                                item2.SetData(memoryStream.ToArray());
                                binaryWriter.Close();
                            }
                            finally
                            {
                                memoryStream.Dispose();
                            }
                            break;
                        }
                }
            }
            // index follows the position in attachmentList, not the record codes.
            index++;
        }
    }

    /// <summary>
    /// Replaces the compressed RTF property of each MsgProps record with the content of the last
    /// text/rtf view, packed by RtfCompression.CreateContainer. Returns without changes when no
    /// such view exists.
    /// </summary>
    public void AddAlternateViews(ItemCollection3 views)
    {
        if (views == null)
        {
            throw new ArgumentNullException("views");
        }
        byte[] array = null;
        // Each text/rtf view overwrites array, so the last one in the collection wins; each read
        // starts at that stream's current position.
        foreach (Attachment3 item in views)
        {
            if (item.GetContentType().MediaType == "text/rtf")
            {
                array = new byte[(int)item.GetContentStream().Length];
                item.GetContentStream().Read(array, 0, array.Length);
            }
        }
        if (array == null)
        {
            return;
        }
        foreach (AttributeRecord item2 in messageAttributes)
        {
            if (item2.GetAttributeCode() != Win32ErrorCode.MsgProps)
            {
                continue;
            }
            ArrayList arrayList = ParseProperties(item2.GetAttributeData());
            MemoryStream memoryStream = new MemoryStream();
            try
            {
                BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
                binaryWriter.Write(arrayList.Count);
                foreach (MapiValue item3 in arrayList)
                {
                    // Only properties with ID 4105 and at least one value change. Every MsgProps
                    // record is still re-serialized, which merges its property groups under one
                    // count.
                    if (item3.GetId() == 4105u && item3.GetValues().Count > 0)
                    {
                        item3.GetValues()[0] = RtfCompression.CreateContainer(array);
                    }
                    item3.Write(binaryWriter);
                }
                binaryWriter.Flush();
                item2.SetData(memoryStream.ToArray());
                binaryWriter.Close();
            }
            finally
            {
                memoryStream.Dispose();
            }
        }
    }

    /// <summary>
    /// Converts with useCodePage true, so the header's code page decodes the subject and RTF body.
    /// </summary>
    internal OutlookMessage2 ToMailItem()
    {
        return ConvertToMessage(this, true);
    }

    /// <summary>
    /// Reads from the stream's current position (rewind false) and returns the instance even when
    /// parsing threw, holding whatever records were read.
    /// </summary>
    private static TnefMessage LoadFromStream(Stream stream)
    {
        TnefMessage message = new TnefMessage();
        try
        {
            message.Read(stream, false);
        }
        catch (Exception)
        {
        }
        return message;
    }

    /// <summary>
    /// Parses count-prefixed groups of MapiValue entries until the data ends; a block starting with
    /// count 2 yields two values, then another count is read if bytes remain. A read error ends
    /// parsing but keeps the values already read, so the result is never null.
    /// </summary>
    private static ArrayList ParseProperties(byte[] data)
    {
        ArrayList arrayList = new ArrayList();
        BinaryReader binaryReader = new BinaryReader(new MemoryStream(data));
        try
        {
            try
            {
                while (binaryReader.BaseStream.Position < binaryReader.BaseStream.Length)
                {
                    uint num = binaryReader.ReadUInt32();
                    while (num > 0)
                    {
                        arrayList.Add(new MapiValue(binaryReader));
                        num--;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        finally
        {
            binaryReader.Close();
        }
        return arrayList;
    }

    /// <summary>
    /// Turns one attachment's record list into an OutlookAttachment; only AttachData and Attachment
    /// records contribute, and other codes are ignored.
    /// </summary>
    private static OutlookAttachment CreateAttachment(IEnumerable<AttributeRecord> attributes)
    {
        if (attributes == null)
        {
            throw new ArgumentNullException("attributes");
        }
        OutlookAttachment result = new OutlookAttachment();
        foreach (AttributeRecord item in attributes)
        {
            switch (item.GetAttributeCode())
            {
                case Win32ErrorCode.AttachData:
                    {
                        // The data is written as a binary record under AttachDataBinary, and a
                        // root entry records its length together with a fixed second value.
                        PropertyValue data = new PropertyValue(ConstantTable.AttachDataBinary, PropertyValue.DefaultKind, item.GetAttributeData());
                        result.WriteRecord(data, PropertyValue.DefaultKind, ConstantTable.AttachDataBinary);
                        result.GetRootStorage().GetEntries().Set(ConstantTable.AttachDataBinary, PropertyValue.CreateWithDataPair(ConstantTable.AttachDataBinary, data.Data().Length, 50391043L));
                        break;
                    }
                case Win32ErrorCode.Attachment:
                    {
                        ArrayList arrayList = ParseProperties(item.GetAttributeData());
                        foreach (MapiValue property in arrayList)
                        {
                            PropertyValue value = property.GetValue();
                            switch (property.GetPropertyType())
                            {
                                // Object values begin with a 16-byte GUID that selects the
                                // handling; a value with any other GUID adds nothing.
                                case FolderKind3.Object:
                                    {
                                        byte[] guid = new byte[16];
                                        Buffer.BlockCopy(value.Data(), 0, guid, 0, guid.Length);
                                        // When the GUID equals this value, the bytes after it are
                                        // parsed with LoadFromStream as nested TNEF and converted
                                        // recursively with useCodePage true. The result is saved
                                        // and stored as an EmbeddedMessage2 that carries the inner
                                        // message's properties.
                                        if (new Guid(guid) == new Guid("{00020307-0000-0000-c000-000000000046}"))
                                        {
                                            OutlookMessage2 inner = ConvertToMessage(LoadFromStream(new MemoryStream(value.Data(), 16, value.Data().Length - 16)), true);
                                            MemoryStream memoryStream = new MemoryStream();
                                            try
                                            {
                                                inner.Save(memoryStream);
                                                EmbeddedMessage2 embedded = new EmbeddedMessage2(property.GetTag());
                                                embedded.CopyDataFrom(memoryStream.ToArray());
                                                foreach (PropertyValue entry in inner.GetEntries().GetValues())
                                                {
                                                    embedded.GetProperties().Set(entry.Tag(), entry);
                                                }
                                                embedded.SetFormat(DocumentFormat.Outlook);
                                                result.WriteRecord(embedded, 6L, property.GetTag());
                                                result.GetRootStorage().GetEntries().Set((long)property.GetTag(), PropertyValue.CreateWithDataPair((long)property.GetTag(), 4294967295L, 16777216L));
                                            }
                                            finally
                                            {
                                                memoryStream.Dispose();
                                            }
                                        }
                                        else if (new Guid(guid) == new Guid("{0000000b-0000-0000-c000-000000000046}"))
                                        {
                                            EmbeddedMessage2 storage = new EmbeddedMessage2(property.GetTag());
                                            byte[] content = new byte[value.Data().Length - 16];
                                            Buffer.BlockCopy(value.Data(), 16, content, 0, content.Length);
                                            storage.CopyDataFrom(content);
                                            long index = 0L;
                                            CompoundDocument document = new CompoundDocument(new MemoryStream(content));
                                            foreach (string key in document.Root().Keys)
                                            {
                                                if (document.Root()[key] is MemoryStream)
                                                {
                                                    byte[] array = ((MemoryStream)document.Root()[key]).ToArray();
                                                    PropertyValue entry = new PropertyValue(key, index, 6L, array);
                                                    storage.GetProperties().Set(index, entry);
                                                    index++;
                                                }
                                            }
                                            storage.SetFormat(new DocumentFormat(document.Root().ClassId));
                                            result.WriteRecord(storage, 6L, property.GetTag());
                                            result.GetRootStorage().GetEntries().Set((long)property.GetTag(), PropertyValue.CreateWithDataPair((long)property.GetTag(), 4294967295L, 67108864L));
                                        }
                                        break;
                                    }
                                // String8 entries record the data length plus 1 and Unicode
                                // entries plus 2, e.g. 10 bytes of UTF-16 are recorded as 12;
                                // binary entries record the plain length.
                                case FolderKind3.String8:
                                    result.WriteRecord(value, PropertyValue.DefaultKind, property.GetTag());
                                    result.GetRootStorage().GetEntries().Set((long)property.GetTag(), PropertyValue.CreateWithTag((long)property.GetTag(), (long)(value.Data().Length + 1)));
                                    break;
                                case FolderKind3.Unicode:
                                    result.WriteRecord(value, PropertyValue.DefaultKind, property.GetTag());
                                    result.GetRootStorage().GetEntries().Set((long)property.GetTag(), PropertyValue.CreateWithTag((long)property.GetTag(), (long)(value.Data().Length + 2)));
                                    break;
                                case FolderKind3.Binary:
                                    result.WriteRecord(value, PropertyValue.DefaultKind, property.GetTag());
                                    result.GetRootStorage().GetEntries().Set((long)property.GetTag(), PropertyValue.CreateWithDataPair((long)property.GetTag(), (long)value.Data().Length, 50391043L));
                                    break;
                                // Other types go straight into the root entries without a separate
                                // record.
                                default:
                                    result.GetRootStorage().GetEntries().Set(property.GetTag(), value);
                                    break;
                            }
                        }
                        break;
                    }
            }
        }
        return result;
    }

    /// <summary>
    /// Builds the message from the message records, then converts each attachment list. Attachments
    /// are numbered 0, 1, 2 through AttachNumber in collection order before being added to the
    /// message.
    /// </summary>
    private static OutlookMessage2 ConvertToMessage(TnefMessage tnef, bool useCodePage)
    {
        if (tnef == null)
        {
            throw new ArgumentNullException("tnef");
        }
        int index = 0;
        OutlookMessage2 message = tnef.BuildMessage(useCodePage);
        OutlookAttachmentCollection collection = new OutlookAttachmentCollection(message);
        foreach (List<AttributeRecord> item in tnef.attachmentList)
        {
            collection.Add(CreateAttachment(item));
        }
        foreach (OutlookAttachment attachment in collection)
        {
            attachment.GetRootStorage().GetEntries().Set(ConstantTable.AttachNumber, PropertyValue.CreateWithTag(ConstantTable.AttachNumber, index));
            message.GetAttachments().Add(attachment);
            index++;
        }
        return message;
    }

    /// <summary>
    /// Picks a media type from words in the display name: "acrobat" gives application/pdf and
    /// ".pdf", "picture" gives image/jpeg and ".jpg", anything else application/octet-stream with
    /// no extension. The extension is appended to fileName unless it already ends with it, ignoring
    /// case. A non-empty fileName becomes a name parameter, e.g. "Acrobat Document" with "report"
    /// gives fileName "report.pdf" and type application/pdf; name="report.pdf".
    /// </summary>
    private static RenvoNex.ContentType GuessContentType(string displayName, ref string fileName)
    {
        string mt;
        string ext;
        if (displayName.ToLower().Contains("acrobat"))
        {
            mt = "application/pdf";
            ext = ".pdf";
        }
        else if (displayName.ToLower().Contains("picture"))
        {
            mt = "image/jpeg";
            ext = ".jpg";
        }
        else
        {
            mt = "application/octet-stream";
            ext = "";
        }
        if (!string.IsNullOrEmpty(ext) && !string.IsNullOrEmpty(fileName) && !fileName.EndsWith(ext, StringComparison.OrdinalIgnoreCase))
        {
            fileName += ext;
        }
        if (!string.IsNullOrEmpty(fileName))
        {
            mt = string.Format("{0}; name=\"{1}\"", mt, fileName);
        }
        return new RenvoNex.ContentType(mt);
    }

    /// <summary>
    /// Skips 6 bytes, two zero-terminated strings, 8 bytes and one more zero-terminated string. A
    /// 4-byte length, clamped by BoundedLength, then gives the bytes that become the part's
    /// content. The rest is decoded as UTF-16 and split on null characters, and the file-name part
    /// of the last non-empty piece becomes the part name.
    /// </summary>
    private static void ReadOle10Native(MemoryStream stream, AttachmentPart part)
    {
        byte[] array = new byte[10];
        stream.Read(array, 0, 6);
        // Each empty loop consumes bytes up to and including a zero byte, or up to the end of the
        // stream, where ReadByte returns -1.
        while (stream.ReadByte() > 0)
        {
        }
        while (stream.ReadByte() > 0)
        {
        }
        stream.Read(array, 0, 8);
        while (stream.ReadByte() > 0)
        {
        }
        stream.Read(array, 0, 4);
        // Clamped so that a stored length larger than the bytes left, or a negative one, cannot
        // over-allocate.
        int num = BoundedLength(stream, BitConverter.ToInt32(array, 0));
        array = new byte[num];
        // num becomes the count actually read, so only those bytes are written.
        num = stream.Read(array, 0, num);
        part.GetContentType().MediaType = "application/octet-stream";
        part.GetContentStream().Write(array, 0, num);
        part.GetContentStream().Seek(0L, SeekOrigin.Begin);
        num = (int)(stream.Length - stream.Position);
        array = new byte[num];
        stream.Read(array, 0, num);
        string s = Encoding.Unicode.GetString(array);
        // The one-element array holds '\0', the only separator.
        char[] separator = new char[1];
        string[] array2 = s.Split(separator, StringSplitOptions.RemoveEmptyEntries);
        if (array2.Length > 0)
        {
            // Path.GetFileName keeps the last path component, e.g. "docs/a.doc" gives "a.doc".
            part.SetName(Path.GetFileName(array2[array2.Length - 1]));
        }
    }

    /// <summary>
    /// The leading 4-byte value either equals uint.MaxValue or one below it, in which case a 4-byte
    /// code follows, or is the length of an ASCII name used as the extension. After that come a
    /// skipped length-prefixed block, 16 skipped bytes, two skipped 4-byte values and a 4-byte size
    /// whose bytes become the content.
    /// </summary>
    private static void ReadPresentationStream(MemoryStream stream, AttachmentPart part)
    {
        byte[] array = new byte[4];
        stream.Read(array, 0, array.Length);
        uint num = BitConverter.ToUInt32(array, 0);
        string text = string.Empty;
        if (num == uint.MaxValue || num == 4294967294u)
        {
            stream.Read(array, 0, array.Length);
            uint format = BitConverter.ToUInt32(array, 0);
            switch (format)
            {
                // Code 2 stops without content; codes 3, 8 and 14 pick the extensions wmf, dib and
                // emf, and any other code leaves the extension empty.
                case 2u:
                    return;
                case 3u:
                    text = "wmf";
                    break;
                case 8u:
                    text = "dib";
                    break;
                case 14u:
                    text = "emf";
                    break;
            }
        }
        else
        {
            // A zero name length stops without writing content.
            if (num == 0u)
            {
                return;
            }
            array = new byte[BoundedLength(stream, num)];
            stream.Read(array, 0, array.Length);
            text = Encoding.ASCII.GetString(array);
        }
        array = new byte[4];
        stream.Read(array, 0, array.Length);
        uint num2 = BitConverter.ToUInt32(array, 0);
        // The block is read only when its length is 5 or more; smaller values skip nothing.
        if (num2 >= 5u)
        {
            array = new byte[BoundedLength(stream, num2)];
            stream.Read(array, 0, array.Length);
        }
        array = new byte[16];
        stream.Read(array, 0, array.Length);
        array = new byte[4];
        // Three reads into the same 4-byte buffer; only the last is kept as the content size.
        stream.Read(array, 0, array.Length);
        stream.Read(array, 0, array.Length);
        stream.Read(array, 0, 4);
        int num3 = BitConverter.ToInt32(array, 0);
        array = new byte[BoundedLength(stream, num3)];
        stream.Read(array, 0, array.Length);
        part.GetContentType().MediaType = "application/octet-stream";
        part.GetContentStream().Write(array, 0, array.Length);
        part.GetContentStream().Seek(0L, SeekOrigin.Begin);
        // The extension is appended only to an existing name; with an empty extension the name
        // gains just a trailing dot, e.g. "chart" becomes "chart.".
        if (!string.IsNullOrEmpty(part.GetName()))
        {
            part.SetName(part.GetName() + string.Format(".{0}", text));
        }
    }

    /// <summary>
    /// Clamps a requested length to the bytes left after the stream's position: 1000 requested with
    /// 200 left gives 200, and a negative request gives 0.
    /// </summary>
    private static int BoundedLength(Stream stream, long length)
    {
        long remaining = stream.Length - stream.Position;
        if (length < 0L || remaining < 0L)
        {
            return 0;
        }
        return (int)Math.Min(length, remaining);
    }

    /// <summary>
    /// Gathers the message records into a property set: Subject and Body bytes (the last record
    /// wins), each MsgProps property keyed by tag, RTF decompressed from ID 4105, and recipients
    /// from RecipTable. Without message records it returns an empty message.
    /// </summary>
    private OutlookMessage2 BuildMessage(bool useCodePage)
    {
        if (this.messageAttributes == null)
        {
            return new OutlookMessage2();
        }
        LongKeyDictionary properties = new LongKeyDictionary();
        OutlookRecipientCollection recipients = null;
        byte[] subject = null;
        byte[] rtfBody = null;
        byte[] body = null;
        bool isUnicode = false;
        foreach (AttributeRecord item in this.messageAttributes)
        {
            switch (item.GetAttributeCode())
            {
                case Win32ErrorCode.Subject:
                    subject = item.GetAttributeData();
                    break;
                case Win32ErrorCode.Body:
                    body = item.GetAttributeData();
                    break;
                case Win32ErrorCode.MsgProps:
                    {
                        ArrayList arrayList = ParseProperties(item.GetAttributeData());
                        foreach (MapiValue property in arrayList)
                        {
                            PropertyValue value = property.GetValue();
                            if (value != null)
                            {
                                properties.Set(property.GetTag(), value);
                            }
                            // Once any Unicode property is seen, isUnicode stays true. It picks
                            // the StoreSupportMask value set after each MsgProps record and the
                            // body property used below.
                            if (property.GetPropertyType() == FolderKind3.Unicode)
                            {
                                isUnicode = true;
                            }
                            if (property.GetId() == 4105u && property.GetValues().Count > 0)
                            {
                                RtfCompression.TryDecompress((byte[])property.GetValues()[0], out rtfBody);
                            }
                        }
                        int storeSupportMask = isUnicode ? 265849 : 134777;
                        properties.Set(ConstantTable.StoreSupportMask, PropertyValue.CreateWithDataPair(ConstantTable.StoreSupportMask, storeSupportMask, 0L));
                        break;
                    }
                case Win32ErrorCode.RecipTable:
                    recipients = RecipientCollectionReader.ParseRecipients(item.GetAttributeData());
                    break;
            }
        }
        // For a non-Unicode message the raw Body record is stored as BodyAnsi unchanged. For a
        // Unicode message it is decoded with the platform default encoding and re-encoded as
        // UTF-16 under BodyUnicode. Both are skipped when useCodePage is false.
        if (useCodePage && body != null && body.Length > 0)
        {
            if (!isUnicode)
            {
                properties.Set(ConstantTable.BodyAnsi, new PropertyValue(ConstantTable.BodyAnsi, body));
            }
            else
            {
                properties.Set(ConstantTable.BodyUnicode, new PropertyValue(ConstantTable.BodyUnicode, Encoding.Unicode.GetBytes(Encoding.Default.GetString(body))));
            }
        }
        OutlookMessage2 message = OutlookMessage2.FromPropertySet(properties);
        if (recipients != null)
        {
            foreach (OutlookRecipient recipient in recipients)
            {
                message.GetRecipients().Add(recipient);
            }
        }
        // Without useCodePage the subject and RTF body stay as the property set gave them.
        if (!useCodePage)
        {
            return message;
        }
        // ASCII is used when the header's code-page record is missing, shorter than 4 bytes, or
        // names a code page the runtime rejects.
        Encoding encoding = Encoding.ASCII;
        if (header.Trailer() != null && header.Trailer().GetAttributeData() != null && header.Trailer().GetAttributeData().Length > 3)
        {
            int codePage = BitConverter.ToInt32(header.Trailer().GetAttributeData(), 0);
            try
            {
                encoding = Encoding.GetEncoding(codePage);
            }
            catch (ArgumentOutOfRangeException)
            {
                encoding = Encoding.ASCII;
            }
            catch (ArgumentException)
            {
                encoding = Encoding.ASCII;
            }
            catch (NotSupportedException)
            {
                encoding = Encoding.ASCII;
            }
        }
        // The Subject record only fills in a subject the properties did not supply.
        if (string.IsNullOrEmpty(message.GetSubject()) && subject != null && subject.Length > 0)
        {
            message.SetSubject(encoding.GetString(subject));
        }
        if (rtfBody != null && rtfBody.Length > 0)
        {
            message.SetBodyRtf(encoding.GetString(rtfBody));
        }
        return message;
    }

    /// <summary>
    /// Routes a record read from the stream: message records go to messageAttributes, attachment
    /// records to the open attachment, and anything else is dropped. AttachRendData opens a new
    /// list, and BuildAttachmentAttributeList writes that record first in each list, so written
    /// output regroups the same way when read back.
    /// </summary>
    private void AddAttribute(AttributeRecord attribute)
    {
        switch (attribute.GetAttributeType())
        {
            case MoveDirection.Message:
                messageAttributes.Add(attribute);
                return;
            case MoveDirection.Attachment:
                if (attribute.GetAttributeCode() == Win32ErrorCode.AttachRendData)
                {
                    currentAttachment.Clear();
                    attachmentList.Add(new List<AttributeRecord>());
                }
                currentAttachment.Add(attribute);
                attachmentList[attachmentList.Count - 1].Add(attribute);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Builds message records in a fixed order: version 1, OEM code page, a message class only for
    /// IPM.Note, priority, subject when non-empty, and sent date. Then come the modified date and
    /// message ID when present, and the serialized MAPI properties last.
    /// </summary>
    private void BuildMessageAttributes(OutlookMessage2 msg)
    {
        if (msg == null)
        {
            throw new ArgumentNullException("msg");
        }
        messageAttributes = new List<AttributeRecord>();
        messageAttributes.Add(new AttributeRecord(Win32ErrorCode.TnefVersion, MoveDirection.Message, BitConverter.GetBytes(1)));
        // Written as 8 bytes because the value is cast to long before GetBytes.
        messageAttributes.Add(new AttributeRecord(Win32ErrorCode.OemCodepage, MoveDirection.Message, BitConverter.GetBytes((long)msg.CodePageValue)));
        if (msg.GetMessageClass() == "IPM.Note")
        {
            messageAttributes.Add(new AttributeRecord(Win32ErrorCode.MessageClass, MoveDirection.Message, this.ToAnsiZ("IPM.Microsoft Mail.Note")));
        }
        byte[] priority;
        if (msg.GetEntries().ContainsKey(ConstantTable.Importance))
        {
            int? importance = msg.ReadInt(ConstantTable.Importance);
            // Priority is 3 minus the importance, so importance 2 gives 1 and 0 gives 3. A stored
            // but unreadable importance gives 1, and no importance entry gives 2.
            priority = BitConverter.GetBytes((short)(importance.HasValue ? 3 - importance.GetValueOrDefault() : 1));
        }
        else
        {
            priority = BitConverter.GetBytes((short)2);
        }
        messageAttributes.Add(new AttributeRecord(Win32ErrorCode.Priority, MoveDirection.Message, priority));
        if (!string.IsNullOrEmpty(msg.GetSubject()))
        {
            messageAttributes.Add(new AttributeRecord(Win32ErrorCode.Subject, MoveDirection.Message, this.ToAnsiZ(msg.GetSubject())));
        }
        messageAttributes.Add(new AttributeRecord(Win32ErrorCode.DateSent, MoveDirection.Message, this.ToTnefDate(msg.GetSentTime())));
        if (msg.GetEntries().ContainsKey(ConstantTable.LastModificationTime))
        {
            // A time that is present but unreadable is written as DateTime.MinValue.
            DateTime modified = msg.ReadDateTime(ConstantTable.LastModificationTime).HasValue ? msg.ReadDateTime(ConstantTable.LastModificationTime).GetValueOrDefault() : DateTime.MinValue;
            messageAttributes.Add(new AttributeRecord(Win32ErrorCode.DateModified, MoveDirection.Message, this.ToTnefDate(modified)));
        }
        if (msg.GetEntries().ContainsKey(ConstantTable.SearchKey))
        {
            // The search key is written as uppercase hex with no separators, zero-terminated.
            string value4 = this.ToHexString(msg.ReadBytes(ConstantTable.SearchKey));
            messageAttributes.Add(new AttributeRecord(Win32ErrorCode.MessageId, MoveDirection.Message, this.ToAnsiZ(value4)));
        }
        messageAttributes.Add(new AttributeRecord(Win32ErrorCode.MsgProps, MoveDirection.Message, this.SerializeMessageProperties(msg)));
    }

    private void BuildAttachmentAttributes(OutlookMessage2 msg)
    {
        if (msg == null)
        {
            throw new ArgumentNullException("msg");
        }
        attachmentList = new List<List<AttributeRecord>>();
        foreach (OutlookAttachment attachment in msg.GetAttachments())
        {
            this.attachmentList.Add(this.BuildAttachmentAttributeList(attachment));
        }
    }

    /// <summary>
    /// Builds one attachment's records, starting with AttachRendData so that AddAttribute opens a
    /// new attachment when the output is read back; the serialized properties come last.
    /// </summary>
    private List<AttributeRecord> BuildAttachmentAttributeList(OutlookAttachment att)
    {
        if (att == null)
        {
            throw new ArgumentNullException("att");
        }
        List<AttributeRecord> result = new List<AttributeRecord>();
        // A 14-byte record: a 16-bit 1 at offset 0, a 32-bit -1 at offset 2, and the remaining 8
        // bytes zero.
        byte[] value2 = new byte[14];
        BitConverter.GetBytes((short)1).CopyTo(value2, 0);
        BitConverter.GetBytes(-1).CopyTo(value2, 2);
        result.Add(new AttributeRecord(Win32ErrorCode.AttachRendData, MoveDirection.Attachment, value2));
        result.Add(new AttributeRecord(Win32ErrorCode.AttachData, MoveDirection.Attachment, att.GetData()));
        // The title uses the file name and falls back to the display name; with neither, no title
        // record is written.
        if (!string.IsNullOrEmpty(att.GetFileName()))
        {
            result.Add(new AttributeRecord(Win32ErrorCode.AttachTitle, MoveDirection.Attachment, this.ToAnsiZ(att.GetFileName())));
        }
        else if (!string.IsNullOrEmpty(att.GetDisplayName()))
        {
            result.Add(new AttributeRecord(Win32ErrorCode.AttachTitle, MoveDirection.Attachment, this.ToAnsiZ(att.GetDisplayName())));
        }
        if (att.GetEntries().ContainsKey(ConstantTable.AttachRendering))
        {
            result.Add(new AttributeRecord(Win32ErrorCode.AttachMetaFile, MoveDirection.Attachment, att.ReadBytes(ConstantTable.AttachRendering)));
        }
        if (att.GetEntries().ContainsKey(ConstantTable.CreationTime))
        {
            result.Add(new AttributeRecord(Win32ErrorCode.AttachCreateDate, MoveDirection.Attachment, this.ToTnefDate(att.ReadDateTime(ConstantTable.CreationTime).HasValue ? att.ReadDateTime(ConstantTable.CreationTime).GetValueOrDefault() : DateTime.MinValue)));
        }
        if (att.GetEntries().ContainsKey(ConstantTable.LastModificationTime))
        {
            result.Add(new AttributeRecord(Win32ErrorCode.AttachModifyDate, MoveDirection.Attachment, this.ToTnefDate(att.ReadDateTime(ConstantTable.LastModificationTime).HasValue ? att.ReadDateTime(ConstantTable.LastModificationTime).GetValueOrDefault() : DateTime.MinValue)));
        }
        if (att.GetEntries().ContainsKey(ConstantTable.AttachTransportName))
        {
            result.Add(new AttributeRecord(Win32ErrorCode.AttachTransportFilename, MoveDirection.Attachment, this.ToAnsiZ(att.ReadString(ConstantTable.AttachTransportName))));
        }
        result.Add(new AttributeRecord(Win32ErrorCode.Attachment, MoveDirection.Attachment, this.SerializeAttachmentProperties(att)));
        return result;
    }

    /// <summary>
    /// Serializes one property through MapiValue.Write into a new byte array.
    /// </summary>
    private byte[] SerializeProperty(PropertyValue property)
    {
        if (property == null)
        {
            throw new ArgumentNullException("property");
        }
        MapiValue mapiProperty = new MapiValue(property);
        MemoryStream memoryStream = new MemoryStream();
        try
        {
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            mapiProperty.Write(binaryWriter);
            binaryWriter.Flush();
            return memoryStream.ToArray();
        }
        finally
        {
            memoryStream.Dispose();
        }
    }

    /// <summary>
    /// Produces a 4-byte count followed by each property that has non-empty data, a tag high word
    /// below 32768, and a tag other than AttachDataBinary, whose bytes already travel in the
    /// AttachData record.
    /// </summary>
    private byte[] SerializeAttachmentProperties(OutlookAttachment attachment)
    {
        byte[] array = null;
        int num = 0;
        IEnumerator enumerator = attachment.GetEntries().GetValues().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                PropertyValue value = (PropertyValue)enumerator.Current;
                if (value.Data() != null && value.TagHighWord() < 32768 && value.Data().Length > 0 && value.Tag() != ConstantTable.AttachDataBinary)
                {
                    array = ByteUtil.Concat(array, SerializeProperty(value));
                    num++;
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        // The count is prepended after the loop, so it matches the number of properties actually
        // written.
        array = ByteUtil.Concat(BitConverter.GetBytes(num), array);
        return array;
    }

    /// <summary>
    /// Same layout as SerializeAttachmentProperties but leaves out RtfCompressed instead, then
    /// appends every named property entry from BuildPropertySet that has data; the single count
    /// covers both groups.
    /// </summary>
    private byte[] SerializeMessageProperties(OutlookMessage2 msg)
    {
        byte[] array = null;
        int num = 0;
        IEnumerator enumerator = msg.GetEntries().GetValues().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                PropertyValue value = (PropertyValue)enumerator.Current;
                if (value.Data() != null && value.TagHighWord() < 32768 && value.Data().Length > 0 && value.Tag() != ConstantTable.RtfCompressed)
                {
                    array = ByteUtil.Concat(array, SerializeProperty(value));
                    num++;
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        IEnumerator enumerator2 = msg.BuildPropertySet().GetValues().GetEnumerator();
        try
        {
            while (enumerator2.MoveNext())
            {
                NamedPropertyEntry entry = (NamedPropertyEntry)enumerator2.Current;
                bool flag = entry.Data() == null;
                if (!flag)
                {
                    flag = (entry.Data().Length == 0);
                }
                if (!flag)
                {
                    array = ByteUtil.Concat(array, SerializeProperty(entry));
                    num++;
                }
            }
        }
        finally
        {
            IDisposable disposable2 = enumerator2 as IDisposable;
            if (disposable2 != null)
            {
                disposable2.Dispose();
            }
        }
        array = ByteUtil.Concat(BitConverter.GetBytes(num), array);
        return array;
    }

    private string ToHexString(byte[] data)
    {
        // BitConverter.ToString gives "0A-FF"; removing the dashes yields "0AFF".
        return BitConverter.ToString(data).Replace("-", string.Empty);
    }

    private byte[] ToAnsiZ(string text)
    {
        // Appends a zero character before encoding with the platform default encoding, so the
        // result ends in a zero byte; "abc" gives four bytes under a single-byte encoding.
        return Encoding.Default.GetBytes(text + '\0');
    }

    /// <summary>
    /// Packs seven 16-bit fields: year, month, day, hour, minute, second and day of week with
    /// Sunday as 0; DateTime.MinValue gives 1, 1, 1, 0, 0, 0, 1.
    /// </summary>
    private byte[] ToTnefDate(DateTime date)
    {
        byte[] array = new byte[14];
        BitConverter.GetBytes((short)date.Year).CopyTo(array, 0);
        BitConverter.GetBytes((short)date.Month).CopyTo(array, 2);
        BitConverter.GetBytes((short)date.Day).CopyTo(array, 4);
        BitConverter.GetBytes((short)date.Hour).CopyTo(array, 6);
        BitConverter.GetBytes((short)date.Minute).CopyTo(array, 8);
        BitConverter.GetBytes((short)date.Second).CopyTo(array, 10);
        BitConverter.GetBytes((short)date.DayOfWeek).CopyTo(array, 12);
        return array;
    }

    /// <summary>
    /// Resets the three lists, validates the header, then passes each following attribute record to
    /// AddAttribute until no byte remains. The stream is closed whether reading succeeds or fails,
    /// both by the reader's disposal and by the finally block.
    /// </summary>
    private void Read(Stream stream, bool rewind)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        messageAttributes = new List<AttributeRecord>();
        currentAttachment = new List<AttributeRecord>();
        attachmentList = new List<List<AttributeRecord>>();
        try
        {
            using (BinaryReader binaryReader = new BinaryReader(stream))
            {
                // A failed signature check throws; the public constructors swallow that exception.
                if (!header.ReadHeader(binaryReader, rewind))
                {
                    throw new InvalidOperationException("Invalid TNEF format");
                }
                // PeekChar returns -1 at the end of the stream, which ends the loop.
                while (binaryReader.PeekChar() != -1)
                {
                    AddAttribute(new AttributeRecord(binaryReader));
                }
            }
        }
        finally
        {
            if (stream != null)
            {
                stream.Close();
                stream = null;
            }
        }
    }

    /// <summary>
    /// Reads and writes the fixed start of the stream: a 4-byte signature, a 16-bit key, then a
    /// version record and a code-page record.
    /// </summary>
    private class TnefHeader
    {
        /// <summary>
        /// Compared with the first Int32 that ReadHeader reads, and written first by WriteHeader.
        /// </summary>
        private const int Signature = 574529400;

        private uint legacyKey;

        private AttributeRecord versionAttribute;

        private AttributeRecord codePageAttribute;

        /// <summary>
        /// Returns the code-page record read after the version record; null until ReadHeader
        /// succeeds.
        /// </summary>
        internal AttributeRecord Trailer()
        {
            return codePageAttribute;
        }

        public bool ReadHeader(BinaryReader reader, bool rewind)
        {
            // With rewind the base stream moves to offset 0; without it reading starts at the
            // current position.
            if (rewind)
            {
                reader.BaseStream.Seek(0L, SeekOrigin.Begin);
            }
            int num = reader.ReadInt32();
            if (num != 574529400)
            {
                return false;
            }
            // The key is kept only here; WriteHeader writes a zero key instead.
            legacyKey = reader.ReadUInt16();
            versionAttribute = new AttributeRecord(reader);
            codePageAttribute = new AttributeRecord(reader);
            return true;
        }

        public void WriteHeader(BinaryWriter writer)
        {
            // Seeks to offset 0 so the header always begins the stream.
            writer.Seek(0, SeekOrigin.Begin);
            writer.Write(574529400);
            writer.Write((ushort)0);
            // Both records exist only after a successful ReadHeader. A header built for an
            // OutlookMessage2 has neither, so only the signature and key are written.
            if (this.versionAttribute != null && this.codePageAttribute != null)
            {
                this.versionAttribute.Write(writer);
                this.codePageAttribute.Write(writer);
            }
        }
    }
}
