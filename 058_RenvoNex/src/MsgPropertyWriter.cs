/*
 * Serializes a message model into a compound-file document: Write creates a root storage,
 * WriteMessage fills it, and the result is saved to the caller's stream. WriteMessage writes the
 * message's property stream, one sub-storage per recipient and one per attachment, and recurses
 * for attached messages with isRoot false. Every level shares one list of named properties, which
 * WriteProperties fills as it serializes. Only the root call turns that list into the name-id
 * storage, so that step has to come after every nested message has been written.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed partial class MsgPropertyWriter : ContentWriter
{
    public MsgPropertyWriter()
    {
    }

    public override void Write(Stream stream, MessageModel message)
    {
        if (stream is null)
        {
            throw new ArgumentNullException("stream");
        }
        if (message is null)
        {
            throw new ArgumentNullException("messageObjImpl");
        }

        CompoundStorage storage = new CompoundStorage(new Guid("{00020d0b-0000-0000-c000-000000000046}"));
        List<PropertyItem2> namedProperties = new List<PropertyItem2>();
        // The list starts empty, and every nested WriteMessage call adds to it before the root
        // writes it out.
        WriteMessage(storage, message, namedProperties, true);
        new CompoundDocument(storage).Save(stream);
    }

    private void WriteMessage(CompoundStorage storage, MessageModel message, List<PropertyItem2> namedProperties, bool isRoot)
    {
        EncodingOptions options = new EncodingOptions();
        // Each message, embedded ones included, encodes its strings with its own code page.
        options.Encoding(System.Text.Encoding.GetEncoding(message.GetCodePage()));
        WriteMessageProperties(storage, namedProperties, options, message, isRoot);
        WriteRecipients(storage, namedProperties, options, message.GetRecipients());
        WriteAttachments(storage, namedProperties, options, message.GetAttachments());
        // This runs after recipients and attachments, so the list already holds named properties
        // from embedded messages too.
        if (isRoot)
        {
            CompoundStorage nameIdStorage = new CompoundStorage();
            WriteNamedProperties(nameIdStorage, namedProperties);
            storage.AddStorage(SubstorageNames.NameIdStreamName(), nameIdStorage);
        }
    }

    private void WriteNamedProperties(CompoundStorage storage, List<PropertyItem2> namedProperties)
    {
        MemoryStream entryStream = new MemoryStream();
        MemoryStream stringStream = new MemoryStream();
        MemoryStream guidStream = new MemoryStream();
        // The three streams are added before the empty check, so the name-id storage holds them
        // even when there are no named properties, in which case they stay empty.
        storage.AddStream(SubstorageNames.Stream0003Name(), entryStream);
        storage.AddStream(SubstorageNames.Stream0002Name(), guidStream);
        storage.AddStream(SubstorageNames.Stream0004Name(), stringStream);
        if (namedProperties.Count == 0)
        {
            return;
        }

        // After sorting by index, the last index must equal 32768 plus the last position; for
        // example, three properties must end at index 32770. Only the last element is checked.
        namedProperties.Sort((x, y) => x.GetIndex() - y.GetIndex());
        int lastIndex = namedProperties.Count - 1;
        if (namedProperties[lastIndex].GetIndex() - 32768 != lastIndex)
        {
            throw new InvalidOperationException(
                "Named properties can't be written for this messageImpl object because their ids are not consistent.");
        }

        // Maps each property-set GUID to its index. The two built-in sets take 1 and 2 and are
        // never written to the GUID stream.
        Dictionary<Guid, int> dictionary = new Dictionary<Guid, int>();
        dictionary.Add(PropertySetIds.MessagePropertySetId, 1);
        dictionary.Add(PropertySetIds.AttachmentPropertySetId, 2);
        for (int i = 0; i < namedProperties.Count; i++)
        {
            PropertyItem2 property = namedProperties[i];
            // For an unseen GUID, TryGetValue leaves guidIndex at 0. The GUID then gets Count+1 (3
            // for the first one) and its 16 bytes are appended to the GUID stream.
            dictionary.TryGetValue(property.GetIdentifier(), out var guidIndex);
            if (guidIndex == 0)
            {
                guidIndex = dictionary.Count + 1;
                dictionary.Add(property.GetIdentifier(), guidIndex);
                Guid guid = property.GetIdentifier();
                guidStream.Write(guid.ToByteArray(), 0, 16);
            }

            uint nameOrId = property.GetFlags();
            uint crc = 0u;
            // This is the bucket for numeric names. For example, flags 5 with guidIndex 1 gives 5
            // ^ 2 = 7, and 7 % 31 = 7, so the stream id is 4103.
            long streamId = 4096L + (property.GetFlags() ^ (guidIndex << 1)) % 31L;
            if (property.GetParameters() == AvailabilityState.Value1) // string-named
            {
                // For a string name, the entry holds the name's offset in the string stream. That
                // stream receives a 4-byte length, the UTF-16 bytes and zero padding.
                nameOrId = (uint)stringStream.Position;
                byte[] bytes = System.Text.Encoding.Unicode.GetBytes(property.GetName() ?? string.Empty);
                stringStream.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
                stringStream.Write(bytes, 0, bytes.Length);
                // This adds 4 - length % 4 zero bytes: a 6-byte name gets 2, and an 8-byte name
                // gets 4.
                for (int j = 0; j < 4 - bytes.Length % 4; j++)
                {
                    stringStream.WriteByte(0);
                }

                crc = ByteUtil.ComputeCrc(bytes);
                // String names are bucketed by the CRC of their bytes, with the low bit set in the
                // GUID part.
                streamId = 4096L + (crc ^ ((guidIndex << 1) | 1)) % 31L;
            }

            // Each entry is 8 bytes: 4 for the name or id, 2 for the kind (the GUID index shifted
            // left with the parameters value in the low bit), and 2 for the position in the sorted
            // list.
            ushort kind = (ushort)((guidIndex << 1) | (int)property.GetParameters());
            byte[] kindBytes = BitConverter.GetBytes(kind);
            byte[] indexBytes = BitConverter.GetBytes((ushort)i);
            entryStream.Write(BitConverter.GetBytes(nameOrId), 0, 4);
            entryStream.Write(kindBytes, 0, 2);
            entryStream.Write(indexBytes, 0, 2);

            // Several properties can land in the same bucket, so an existing bucket stream is
            // reused and appended to at its end.
            string text = SubstorageNames.BuildSubstgName(streamId << 16 | 258L);
            MemoryStream memoryStream = storage.GetStream(text);
            if (memoryStream == null)
            {
                memoryStream = new MemoryStream();
                storage.AddStream(text, memoryStream);
            }
            else
            {
                memoryStream.Seek(0L, SeekOrigin.End);
            }

            // A bucket record stores the numeric id for Value0 names and the CRC otherwise,
            // followed by the same kind and index bytes as the entry. The CRC stays 0 unless the
            // property was Value1.
            memoryStream.Write(BitConverter.GetBytes((property.GetParameters() == AvailabilityState.Value0) ? property.GetFlags() : crc), 0, 4);
            memoryStream.Write(kindBytes, 0, 2);
            memoryStream.Write(indexBytes, 0, 2);
        }
    }

    private void WriteAttachments(CompoundStorage storage, List<PropertyItem2> namedProperties, EncodingOptions options,
        System.Collections.ObjectModel.Collection<EntryReference> attachments)
    {
        // Each attachment gets a sub-storage named from its position, holding a property stream
        // that starts with 8 zero bytes.
        for (int i = 0; i < attachments.Count; i++)
        {
            CompoundStorage attachmentStorage = new CompoundStorage();
            storage.AddStorage(SubstorageNames.BuildAttachmentName(i), attachmentStorage);
            MemoryStream memoryStream = new MemoryStream();
            attachmentStorage.AddStream(SubstorageNames.PropertiesStreamName(), memoryStream);
            memoryStream.Write(new byte[8], 0, 8);
            WriteProperties(attachmentStorage, memoryStream, namedProperties, options, attachments[i]);
            // Rewinds the property stream after all of its properties have been written.
            memoryStream.Position = 0L;

            // An attached message is written recursively as non-root, so its named properties join
            // the shared list and no name-id storage is written for it.
            if (attachments[i].Source() != null)
            {
                CompoundStorage embeddedStorage = new CompoundStorage();
                attachmentStorage.AddStorage(SubstorageNames.Stream3701Name(), embeddedStorage);
                WriteMessage(embeddedStorage, attachments[i].Source(), namedProperties, false);
            }
            else if (attachments[i].Target() != null)
            {
                // Otherwise each blob of the target is copied into its own stream, keyed by the
                // blob's name, under the same sub-storage name. An attachment that has neither
                // gets only its property stream.
                CompoundStorage objectStorage = new CompoundStorage();
                attachmentStorage.AddStorage(SubstorageNames.Stream3701Name(), objectStorage);
                foreach (string current in attachments[i].Target().Blobs.Keys)
                {
                    objectStorage.AddStream(current,
                        new MemoryStream(attachments[i].Target().Blobs[current]));
                }
            }
        }
    }

    private void WriteRecipients(CompoundStorage storage, List<PropertyItem2> namedProperties, EncodingOptions options,
        ItemCollection4 recipients)
    {
        // Recipients use the same layout as attachments: 8 zero bytes followed by the properties,
        // in a sub-storage named from the recipient's index.
        for (int i = 0; i < recipients.Count; i++)
        {
            CompoundStorage recipientStorage = new CompoundStorage();
            MemoryStream memoryStream = new MemoryStream();
            recipientStorage.AddStream(SubstorageNames.PropertiesStreamName(), memoryStream);
            memoryStream.Write(new byte[8], 0, 8);
            WriteProperties(recipientStorage, memoryStream, namedProperties, options, recipients[i]);
            memoryStream.Position = 0L;
            storage.AddStorage(SubstorageNames.BuildRecipientName(i), recipientStorage);
        }
    }

    private void WriteMessageProperties(CompoundStorage storage, List<PropertyItem2> namedProperties, EncodingOptions options,
        MessageModel message, bool isRoot)
    {
        MemoryStream memoryStream = new MemoryStream();
        storage.AddStream(SubstorageNames.PropertiesStreamName(), memoryStream);
        // The header holds 8 zero bytes, then the recipient and attachment counts written twice.
        // The root adds 8 more zero bytes, giving 32 header bytes against 24 for an embedded
        // message.
        memoryStream.Write(new byte[8], 0, 8);
        memoryStream.Write(BitConverter.GetBytes(message.GetRecipients().Count), 0, 4);
        memoryStream.Write(BitConverter.GetBytes(message.GetAttachments().Count), 0, 4);
        memoryStream.Write(BitConverter.GetBytes(message.GetRecipients().Count), 0, 4);
        memoryStream.Write(BitConverter.GetBytes(message.GetAttachments().Count), 0, 4);
        if (isRoot)
        {
            memoryStream.Write(new byte[8], 0, 8);
        }

        WriteProperties(storage, memoryStream, namedProperties, options, message);
        memoryStream.Position = 0L;
    }

    private void WriteProperties(CompoundStorage storage, Stream stream, List<PropertyItem2> namedProperties,
        EncodingOptions options, IItemProvider provider)
    {
        foreach (PropertyItem2 property in provider.Items)
        {
            // The factory throws for any type it has no case for, so one unknown type stops the
            // whole write.
            PropertySerializer serializer = PropertySerializerFactory.GetSerializer(property.GetCode());
            if (serializer != null)
            {
                serializer.Serialize(storage, stream, property, options);
            }

            // Extended-index properties are kept once per index across all messages, so a later
            // property with an index already in the list is not added, whatever its name.
            if (property.IsExtendedIndex() && !namedProperties.Exists(item => item.GetIndex() == property.GetIndex()))
            {
                namedProperties.Add(property);
            }
        }
    }
}
