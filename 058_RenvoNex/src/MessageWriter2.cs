/*
 * Serializes a Folder message into a compound file whose root storage carries a fixed class id.
 * The message gets a property stream, one substorage per recipient and attachment, and nested
 * storages for embedded messages, written by recursing into WriteMessage. Every WriteProperties
 * call, at any depth, adds custom properties to one shared list. Only after the whole top-level
 * tree is written does WriteMessage turn that list into the name-ID storage. SerializerFactory
 * chooses the writer for each property by its kind.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class MessageWriter2 : ContentWriterBase
{
	public override void Write(Stream stream, Folder messageObjImpl)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		if (messageObjImpl == null)
		{
			throw new ArgumentNullException("messageObjImpl");
		}
		StreamStorage root = new StreamStorage(new Guid("{00020d0b-0000-0000-c000-000000000046}"));
		// One list serves every recursion level, so named properties found in embedded messages
		// end up in the single top-level name-ID storage.
		List<ContentLine2> namedProperties = new List<ContentLine2>();
		WriteMessage(root, messageObjImpl, namedProperties, true);
		new CompoundFile(root).SaveToStream(stream);
	}

	private void WriteMessage(StreamStorage storage, Folder message, List<ContentLine2> namedProperties, bool isTopLevel)
	{
		TextEncodingSettings settings = new TextEncodingSettings();
		// Strings are encoded with each message's own code page, so a nested message may use a
		// different encoding from its parent.
		settings.Encoding(System.Text.Encoding.GetEncoding(message.CodePage()));
		WriteMessageProperties(storage, namedProperties, settings, message, isTopLevel);
		WriteItems(storage, namedProperties, settings, message.Recipients());
		WriteItems(storage, namedProperties, settings, message.Attachments());
		// This runs last, after recipients and attachments have had their chance to add named
		// properties to the shared list.
		if (isTopLevel)
		{
			StreamStorage nameIdStorage = new StreamStorage();
			WriteNamedProperties(nameIdStorage, namedProperties);
			storage.AddStorage(MapiStreamNames.NameIdStreamName(), nameIdStorage);
		}
	}

	private void WriteNamedProperties(StreamStorage storage, List<ContentLine2> namedProperties)
	{
		MemoryStream entryStream = new MemoryStream();
		MemoryStream stringStream = new MemoryStream();
		MemoryStream guidStream = new MemoryStream();
		// The three streams are added before the empty check, so a message with no named
		// properties still gets all three, left empty.
		storage.AddStream(MapiStreamNames.BinaryStreamName0003(), entryStream);
		storage.AddStream(MapiStreamNames.BinaryStreamName0002(), guidStream);
		storage.AddStream(MapiStreamNames.BinaryStreamName0004(), stringStream);
		if (namedProperties.Count == 0)
		{
			return;
		}
		namedProperties.Sort((x, y) => x.Index() - y.Index());
		int last = namedProperties.Count - 1;
		// Each entry records its sorted position i as its index, so the highest Index must equal
		// 32768 plus count minus one; for example, three properties must end at 32770.
		if (namedProperties[last].Index() - 32768 != last)
		{
			throw new InvalidOperationException("Named properties can't be written for this messageImpl object because their ids are not consistent.");
		}
		// Indexes 1 and 2 are reserved for the two known GUIDs, which are never written to the
		// GUID stream. Other GUIDs get 3, 4 and so on in the order first seen, so the k-th GUID in
		// the stream has index k+2. A zero from TryGetValue means the GUID is not yet known.
		Dictionary<Guid, int> guidIndexes = new Dictionary<Guid, int>();
		guidIndexes.Add(KnownGuids.MessageGuid, 1);
		guidIndexes.Add(KnownGuids.AttachmentGuid, 2);
		for (int i = 0; i < namedProperties.Count; i++)
		{
			ContentLine2 property = namedProperties[i];
			int guidIndex;
			guidIndexes.TryGetValue(property.Identifier(), out guidIndex);
			if (guidIndex == 0)
			{
				guidIndex = guidIndexes.Count + 1;
				guidIndexes.Add(property.Identifier(), guidIndex);
				Guid guid = property.Identifier();
				guidStream.Write(guid.ToByteArray(), 0, 16);
			}
			uint nameOrId;
			uint crc;
			long streamId;
			// String-named property: the label is stored as a 4-byte byte count followed by its
			// UTF-16 bytes, and nameOrId is the offset where that count begins.
			if (property.Owner() == ToggleState.On)
			{
				string text = property.Label() ?? string.Empty;
				nameOrId = (uint)stringStream.Position;
				byte[] bytes = System.Text.Encoding.Unicode.GetBytes(text);
				stringStream.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
				stringStream.Write(bytes, 0, bytes.Length);
				// This writes 4 - len%4 zero bytes, so a 6-byte name gets 2 and an 8-byte name
				// gets 4.
				for (int j = 0; j < 4 - bytes.Length % 4; j++)
				{
					stringStream.WriteByte(0);
				}
				crc = ByteUtil.Crc32(bytes);
				// Bucket number is 4096 + ((crc XOR (guidIndex*2 + 1)) mod 31), so it lies in 4096 to
				// 4126.
				streamId = 4096L + ((crc ^ (uint)(guidIndex << 1 | 1)) % 31);
			}
			else
			{
				// Numeric property: its Sequence is both the id and the bucket input, with bit 0
				// of the GUID term clear. For example, Sequence 5 with guidIndex 1 gives 5^2=7,
				// 7%31=7, so bucket 4103.
				nameOrId = property.Sequence();
				crc = 0u;
				streamId = 4096L + ((property.Sequence() ^ (uint)(guidIndex << 1)) % 31);
			}
			// Bit 0 holds Owner's integer value and the GUID index sits above it; for example,
			// guidIndex 3 with Owner On gives 3<<1|1 = 7.
			ushort kindAndGuid = (ushort)(guidIndex << 1 | (int)property.Owner());
			byte[] kindBytes = BitConverter.GetBytes(kindAndGuid);
			byte[] indexBytes = BitConverter.GetBytes((ushort)i);
			// Each entry is 8 bytes: name offset or id, then kind-and-GUID, then the sorted
			// position.
			entryStream.Write(BitConverter.GetBytes(nameOrId), 0, 4);
			entryStream.Write(kindBytes, 0, 2);
			entryStream.Write(indexBytes, 0, 2);
			// The bucket goes in the high 16 bits and 258 in the low bits; bucket 4103 gives
			// (4103<<16)|258.
			string streamName = MapiStreamNames.FormatPropertyStreamName((streamId << 16) | 258);
			// Several properties can land in the same bucket, so an existing stream is appended to
			// rather than replaced.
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
			// Numeric properties store their Sequence here, and string-named ones the CRC of their
			// name bytes.
			idStream.Write(BitConverter.GetBytes((property.Owner() == 0) ? property.Sequence() : crc), 0, 4);
			idStream.Write(kindBytes, 0, 2);
			idStream.Write(indexBytes, 0, 2);
		}
	}

	private void WriteItems(StreamStorage storage, List<ContentLine2> namedProperties, TextEncodingSettings settings, AttachmentCollection4 attachments)
	{
		for (int i = 0; i < attachments.Count; i++)
		{
			StreamStorage attachmentStorage = new StreamStorage();
			storage.AddStorage(MapiStreamNames.FormatAttachmentStreamName(i), attachmentStorage);
			MemoryStream propertiesStream = new MemoryStream();
			attachmentStorage.AddStream(MapiStreamNames.PropertiesStreamName(), propertiesStream);
			// Attachment and recipient property streams start with an 8-byte zero header before
			// the properties.
			propertiesStream.Write(new byte[8], 0, 8);
			WriteProperties(attachmentStorage, propertiesStream, namedProperties, settings, attachments[i]);
			propertiesStream.Position = 0L;
			// An embedded message takes precedence over an OLE object, and both use the same
			// substorage name. The nested message is written as non-top-level, so it shares
			// namedProperties and gets neither a name-ID storage nor the extra header bytes.
			if (attachments[i].EmbeddedMessage() != null)
			{
				StreamStorage messageStorage = new StreamStorage();
				attachmentStorage.AddStorage(MapiStreamNames.ObjectStreamName3701(), messageStorage);
				WriteMessage(messageStorage, attachments[i].EmbeddedMessage(), namedProperties, false);
			}
			else if (attachments[i].OleObject() != null)
			{
				StreamStorage objectStorage = new StreamStorage();
				attachmentStorage.AddStorage(MapiStreamNames.ObjectStreamName3701(), objectStorage);
				// The OLE object's streams are copied under their own names, each wrapping its
				// byte array.
				foreach (string key in attachments[i].OleObject().Streams().Keys)
				{
					objectStorage.AddStream(key, new MemoryStream(attachments[i].OleObject().Streams()[key]));
				}
			}
		}
	}

	private void WriteItems(StreamStorage storage, List<ContentLine2> namedProperties, TextEncodingSettings settings, AttachmentCollection3 recipients)
	{
		for (int i = 0; i < recipients.Count; i++)
		{
			StreamStorage recipientStorage = new StreamStorage();
			MemoryStream propertiesStream = new MemoryStream();
			recipientStorage.AddStream(MapiStreamNames.PropertiesStreamName(), propertiesStream);
			propertiesStream.Write(new byte[8], 0, 8);
			WriteProperties(recipientStorage, propertiesStream, namedProperties, settings, recipients[i]);
			propertiesStream.Position = 0L;
			storage.AddStorage(MapiStreamNames.FormatRecipientStreamName(i), recipientStorage);
		}
	}

	private void WriteMessageProperties(StreamStorage storage, List<ContentLine2> namedProperties, TextEncodingSettings settings, Folder message, bool isTopLevel)
	{
		MemoryStream memoryStream = new MemoryStream();
		storage.AddStream(MapiStreamNames.PropertiesStreamName(), memoryStream);
		memoryStream.Write(new byte[8], 0, 8);
		// The header is 8 zero bytes, then the recipient and attachment counts, written twice as 4
		// bytes each. The top level adds 8 more zero bytes, so the header is 32 bytes there and 24
		// in nested messages.
		memoryStream.Write(BitConverter.GetBytes(message.Recipients().Count), 0, 4);
		memoryStream.Write(BitConverter.GetBytes(message.Attachments().Count), 0, 4);
		memoryStream.Write(BitConverter.GetBytes(message.Recipients().Count), 0, 4);
		memoryStream.Write(BitConverter.GetBytes(message.Attachments().Count), 0, 4);
		if (isTopLevel)
		{
			memoryStream.Write(new byte[8], 0, 8);
		}
		WriteProperties(storage, memoryStream, namedProperties, settings, message);
		memoryStream.Position = 0L;
	}

	private void WriteProperties(StreamStorage storage, Stream stream, List<ContentLine2> namedProperties, TextEncodingSettings settings, ICurrentItem item)
	{
		foreach (ContentLine2 property in item.Properties())
		{
			// GetSerializer throws for kinds it does not map, which aborts the whole write.
			PropertyWriter writer = SerializerFactory.GetSerializer(property.Kind());
			if (writer != null)
			{
				writer.Write(storage, stream, property, settings);
			}
			// Custom properties are recorded once per Index across the whole tree, and the first
			// occurrence is kept.
			if (property.IsCustom() && !namedProperties.Exists(p => property.Index() == p.Index()))
			{
				namedProperties.Add(property);
			}
		}
	}
}
