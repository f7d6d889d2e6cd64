/*
 * Serializes a message into a compound file. Write creates a root storage with a fixed class id,
 * and WriteMessage fills it with the message's properties stream, one sub-storage per attachment
 * and recipient, and, for the top-level call only, a name-id storage. A single list of named
 * properties is shared through the whole recursion, embedded messages included. The name-id
 * storage is therefore built only after every nested item has added to that list. WriteItem picks
 * a writer for each property by type and records each named property once per id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using RenvoNex.Implementation.Parsing.Outlook.Message;

/// <summary>
/// Writes a message, its attachments, recipients and named property mapping into a compound file.
/// </summary>
internal sealed class NamedPropertyWriter2 : MessageWriterBase
{
    public override void Write(Stream stream, EmbeddingContext message)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        if (message == null)
            throw new ArgumentNullException("messageObjImpl");

        StreamStorage root = new StreamStorage(new Guid("{00020d0b-0000-0000-c000-000000000046}"));
        List<OutlookProperty> namedProperties = new List<OutlookProperty>();
        // Passing true marks the root call, so the name-id storage is written here and never
        // inside an embedded message.
        WriteMessage(root, message, namedProperties, true);
        StructuredStorageFile file = new StructuredStorageFile(root);
        file.Save(stream);
    }

    private void WriteMessage(StreamStorage storage, EmbeddingContext message, List<OutlookProperty> namedProperties, bool isTopLevel)
    {
        IWriteContext context = new IWriteContext();
        // Each nested message gets its own context, so an embedded message's items use that
        // message's code page rather than the parent's.
        context.Encoding = Encoding.GetEncoding(message.CodePage);
        WriteProperties(storage, namedProperties, context, message, isTopLevel);
        WriteAttachments(storage, namedProperties, context, message.Attachments);
        WriteRecipients(storage, namedProperties, context, message.Recipients);
        // This runs after attachments, so named properties from embedded messages written by the
        // recursive calls are already in the list.
        if (isTopLevel)
        {
            StreamStorage nameIdStorage = new StreamStorage();
            WriteNamedProperties(nameIdStorage, namedProperties);
            storage.AddStorage(StreamNames.NameIdStreamName(), nameIdStorage);
        }
    }

    private void WriteNamedProperties(StreamStorage storage, List<OutlookProperty> properties)
    {
        MemoryStream entryStream = new MemoryStream();
        MemoryStream stringStream = new MemoryStream();
        MemoryStream guidStream = new MemoryStream();
        // The streams are added before the empty check, so a message without named properties
        // still gets a name-id storage holding three empty streams.
        storage.AddStream(StreamNames.BinaryStreamName(), entryStream);
        storage.AddStream(StreamNames.StringStreamName(), guidStream);
        storage.AddStream(StreamNames.UnicodeStreamName(), stringStream);

        if (properties.Count == 0)
            return;

        properties.Sort((x, y) => x.Id - y.Id);
        int last = properties.Count - 1;
        // After the ascending sort, the highest id must equal 32768 plus count minus one; with ids
        // 32768, 32769 and 32770, last is 2 and 32770 - 32768 is 2, so writing goes on.
        if (properties[last].Id - 32768 != last)
            throw new InvalidOperationException("Named properties can't be written for this messageImpl object because their ids are not consistent.");

        // Two well-known property sets hold the fixed indexes 1 and 2; each other GUID gets the
        // next free index from 3 upward and has its 16 bytes appended to guidStream once.
        Dictionary<Guid, int> guidIndexes = new Dictionary<Guid, int>();
        guidIndexes.Add(PropertySetIds.MessagePropertySetId, 1);
        guidIndexes.Add(PropertySetIds.AttachmentPropertySetId, 2);

        for (int i = 0; i < properties.Count; i++)
        {
            OutlookProperty property = properties[i];
            int guidIndex;
            guidIndexes.TryGetValue(property.Guid, out guidIndex);
            // TryGetValue leaves 0 for an unknown GUID, and 0 is never stored as an index, so 0
            // means the GUID is new.
            if (guidIndex == 0)
            {
                guidIndex = guidIndexes.Count + 1;
                guidIndexes.Add(property.Guid, guidIndex);
                guidStream.Write(property.Guid.ToByteArray(), 0, 16);
            }

            uint nameOrId = property.Size;
            uint crc = 0u;
            // Shift binds tighter than XOR, so this is Size ^ (guidIndex << 1); for Size 5 and
            // guidIndex 1 that is 5 ^ 2 = 7, 7 % 31 = 7, giving 4103.
            long streamId = 4096L + ((long)property.Size ^ guidIndex << 1) % 31L;

            if (property.NamedType == NamedPropertyDataType.String)
            {
                // String entries store the name's byte offset in the string stream in place of a
                // numeric id.
                nameOrId = (uint)stringStream.Position;
                byte[] nameBytes = Encoding.Unicode.GetBytes(property.Name ?? string.Empty);
                stringStream.Write(BitConverter.GetBytes(nameBytes.Length), 0, 4);
                stringStream.Write(nameBytes, 0, nameBytes.Length);
                // Padding is 4 minus the length modulo 4, so a 6-byte name gets 2 zero bytes and a
                // 4-byte name gets a full 4.
                for (int pad = 0; pad < 4 - nameBytes.Length % 4; pad++)
                    stringStream.WriteByte(0);
                crc = ByteArrayHelper.Crc32(nameBytes);
                // The low bit of the XOR operand is set here, unlike the numerical case, and the
                // name's CRC replaces Size as the hashed value.
                streamId = 4096L + ((long)crc ^ (guidIndex << 1 | 1)) % 31L;
            }

            // kind holds guidIndex shifted left one bit, ORed with the named-type value; guidIndex
            // 3 gives 6 before the OR.
            ushort kind = (ushort)(guidIndex << 1 | (int)property.NamedType);
            byte[] kindBytes = BitConverter.GetBytes(kind);
            // The index is the property's position in the sorted list, cut to 16 bits.
            byte[] indexBytes = BitConverter.GetBytes((ushort)i);
            // Each entry is 8 bytes: name offset or id, then kind, then index.
            entryStream.Write(BitConverter.GetBytes(nameOrId), 0, 4);
            entryStream.Write(kindBytes, 0, 2);
            entryStream.Write(indexBytes, 0, 2);

            // streamId fills the bits above the low 16, which are fixed at 258.
            string streamName = StreamNames.PropertyStreamName(streamId << 16 | 258L);
            // Several properties can hash to the same streamId, so an existing bucket stream is
            // reused and appended to at its end.
            MemoryStream idStream = storage.GetStream(streamName);
            if (idStream == null)
            {
                idStream = new MemoryStream();
                storage.AddStream(streamName, idStream);
            }
            else
            {
                idStream.Seek(0L, SeekOrigin.End);
            }

            // Bucket entries carry the numeric id, or the name's CRC for string names, followed by
            // the same kind and index as the entry stream.
            idStream.Write(BitConverter.GetBytes(property.NamedType == NamedPropertyDataType.Numerical ? property.Size : crc), 0, 4);
            idStream.Write(kindBytes, 0, 2);
            idStream.Write(indexBytes, 0, 2);
        }
    }

    private void WriteAttachments(StreamStorage storage, List<OutlookProperty> namedProperties, IWriteContext context, AttachmentList attachments)
    {
        for (int i = 0; i < attachments.Count; i++)
        {
            StreamStorage attachmentStorage = new StreamStorage();
            storage.AddStorage(StreamNames.AttachmentVersionName(i), attachmentStorage);
            MemoryStream propertiesStream = new MemoryStream();
            attachmentStorage.AddStream(StreamNames.PropertiesStreamName(), propertiesStream);
            // Attachment and recipient property streams start with 8 zero bytes, shorter than the
            // message header.
            propertiesStream.Write(new byte[8], 0, 8);
            WriteItem(attachmentStorage, propertiesStream, namedProperties, context, attachments[i]);
            propertiesStream.Position = 0L;

            // An embedded message takes precedence over attached storage; it is written
            // recursively as a non-top-level message into the same shared named-property list.
            if (attachments[i].EmbeddedMessage != null)
            {
                StreamStorage embeddedStorage = new StreamStorage();
                attachmentStorage.AddStorage(StreamNames.AttachDataStreamName(), embeddedStorage);
                WriteMessage(embeddedStorage, attachments[i].EmbeddedMessage, namedProperties, false);
            }
            else if (attachments[i].AttachedStorage != null)
            {
                StreamStorage dataStorage = new StreamStorage();
                attachmentStorage.AddStorage(StreamNames.AttachDataStreamName(), dataStorage);
                // Each attached stream's bytes become a new memory stream of the same name in the
                // data sub-storage.
                foreach (string name in attachments[i].AttachedStorage.Streams.Keys)
                    dataStorage.AddStream(name, new MemoryStream(attachments[i].AttachedStorage.Streams[name]));
            }
        }
    }

    private void WriteRecipients(StreamStorage storage, List<OutlookProperty> namedProperties, IWriteContext context, AllocationTable recipients)
    {
        for (int i = 0; i < recipients.Count; i++)
        {
            StreamStorage recipientStorage = new StreamStorage();
            MemoryStream propertiesStream = new MemoryStream();
            recipientStorage.AddStream(StreamNames.PropertiesStreamName(), propertiesStream);
            propertiesStream.Write(new byte[8], 0, 8);
            // Recipients are cast to the attachment item type so the same WriteItem loop writes
            // their properties.
            WriteItem(recipientStorage, propertiesStream, namedProperties, context, (Attachment2)recipients[i]);
            propertiesStream.Position = 0L;
            storage.AddStorage(StreamNames.RecipientVersionName(i), recipientStorage);
        }
    }

    private void WriteProperties(StreamStorage storage, List<OutlookProperty> namedProperties, IWriteContext context, EmbeddingContext message, bool isTopLevel)
    {
        MemoryStream propertiesStream = new MemoryStream();
        storage.AddStream(StreamNames.PropertiesStreamName(), propertiesStream);
        // Message header: eight reserved bytes, then recipient and attachment counts written twice
        // as next-id and count fields.
        propertiesStream.Write(new byte[8], 0, 8);
        propertiesStream.Write(BitConverter.GetBytes(message.Recipients.Count), 0, 4);
        propertiesStream.Write(BitConverter.GetBytes(message.Attachments.Count), 0, 4);
        propertiesStream.Write(BitConverter.GetBytes(message.Recipients.Count), 0, 4);
        propertiesStream.Write(BitConverter.GetBytes(message.Attachments.Count), 0, 4);
        // The top-level header gets 8 more reserved bytes, making it 32 bytes against 24 for an
        // embedded message.
        if (isTopLevel)
            propertiesStream.Write(new byte[8], 0, 8);
        WriteItem(storage, propertiesStream, namedProperties, context, message);
        propertiesStream.Position = 0L;
    }

    private void WriteItem(StreamStorage storage, Stream stream, List<OutlookProperty> namedProperties, IWriteContext context, Attachment2 item)
    {
        foreach (OutlookProperty property in item.Properties)
        {
            // GetHandler throws for any type it doesn't list, so one unknown property type stops
            // the whole write.
            ItemWriterBase writer = PropertyHandlerRegistry.GetHandler(property.PropertyType);
            if (writer != null)
                writer.Write(storage, stream, property, context);

            // Only the first property seen with a given id is kept; Exists scans the list linearly
            // for each named property.
            if (property.IsNamedId() && !namedProperties.Exists(p => p.Id == property.Id))
                namedProperties.Add(property);
        }
    }
}
