/*
 * Reads a message held in a structured-storage file: the top-level property stream, numbered
 * recipient and attachment sub-storages, and embedded messages, which a child instance of this
 * class reads. Initialize runs from every constructor. It reads the header counts and the code
 * page that sets up the shared string codec. Each property stream is a fixed header followed by
 * 16-byte entries. Every reader puts the stream back to position 0 afterwards.
 */
using System;
using System.IO;
using System.Text;

using RenvoNex.Implementation.Parsing.Outlook.Message;

/// <summary>
/// Reads the properties, recipients and attachments of a message held in structured storage.
/// </summary>
internal sealed class PropertyStorage : StorageEntryBase, IDisposable
{
	#region Fields

	private StreamStorage storage;
	private StreamStorage namedProperties;
	private bool disposed;
	private int storageFlags;
	private int recipientCount;
	private int propertyCount;
	private int namedPropertyCount;
	private int dataOffset;
	private int recordHeaderSize;
	private int entryHeaderSize;
	private int childOffset;
	private int entrySize;
	private IWriteContext stringCodec;

	#endregion

	#region Constructors

	/// <summary>
	/// Header sizes are 32 bytes for a top-level message, 8 for attachment and recipient streams,
	/// and 24 for an embedded message. Every entry after the header is 16 bytes.
	/// </summary>
	private PropertyStorage()
	{
		dataOffset = 32;
		recordHeaderSize = 8;
		entryHeaderSize = 8;
		childOffset = 24;
		entrySize = 16;
		stringCodec = new IWriteContext();
	}

	public PropertyStorage(Stream stream) : this()
	{
		if (stream == null)
			throw new ArgumentNullException("stream");
		StructuredStorageFile file = new StructuredStorageFile(stream);
		// The file root serves as both the message storage and the named-property container.
		Initialize(file.Root, file.Root);
	}

	/// <summary>
	/// Used for embedded messages: the parent's storage becomes the named-property container, and
	/// offset replaces the 32-byte header size.
	/// </summary>
	private PropertyStorage(StreamStorage root, StreamStorage namedPropertiesContainer, int offset) : this()
	{
		dataOffset = offset;
		Initialize(root, namedPropertiesContainer);
	}

	#endregion

	#region Methods

	private void Initialize(StreamStorage root, StreamStorage namedPropertiesContainer)
	{
		if (root == null)
			throw new ArgumentNullException("root");
		if (namedPropertiesContainer == null)
			throw new ArgumentNullException("namedPropertiesContainer");

		storage = root;
		namedProperties = namedPropertiesContainer;
		MemoryStream stream = storage.GetStream(StreamNames.PropertiesStreamName());
		if (stream == null)
			throw new ArgumentException("No message object data");

		// Header Int32 fields sit at bytes 8 to 20. The values at 16 and 20 later bound the
		// recipient loop and the attachment loop.
		storageFlags = StreamUtil.ReadInt32(stream, 8L);
		recipientCount = StreamUtil.ReadInt32(stream, 12L);
		propertyCount = StreamUtil.ReadInt32(stream, 16L);
		namedPropertyCount = StreamUtil.ReadInt32(stream, 20L);
		byte[] entry = FindPropertyEntry(ConstantHolder.CodePage, stream, dataOffset);
		if (entry != null)
		{
			// The code page is read from byte 8 of the entry. An unknown code page makes
			// GetEncoding throw, which is ignored, so the codec keeps its existing encoding.
			int codePage = BitConverter.ToInt32(entry, 8);
			try
			{
				Encoding encoding = Encoding.GetEncoding(codePage);
				stringCodec.SetEncoding(encoding);
			}
			catch (Exception)
			{
			}
		}
		stream.Position = 0L;
	}

	/// <inheritdoc />
	public override ExemptionKeyedCollection GetRootEntry()
	{
		ThrowIfDisposed();
		return ReadProperties(storage, dataOffset);
	}

	/// <inheritdoc />
	public override AttachmentList GetHeaderBlock()
	{
		ThrowIfDisposed();
		AttachmentList attachments = new AttachmentList();
		for (int i = 0; i < namedPropertyCount; i++)
		{
			// Missing numbered sub-storages are skipped, so gaps in the numbering don't end the
			// loop.
			StreamStorage attachmentStorage = storage.GetStorage(StreamNames.AttachmentVersionName(i));
			if (attachmentStorage == null)
				continue;

			ItemReference attachment = new ItemReference(ReadProperties(attachmentStorage, recordHeaderSize));
			attachments.Add(attachment);

			bool hasData = attachmentStorage.ContainsKey(StreamNames.AttachDataStreamName());
			StreamStorage dataStorage = hasData ? attachmentStorage[StreamNames.AttachDataStreamName()] as StreamStorage : null;
			// An attachment data entry that exists but is not a storage is treated as corruption.
			if (hasData && dataStorage == null)
				throw new CorruptFileException("Invalid structure");
			if (dataStorage == null)
				continue;

			OutlookProperty attachMethod = attachment.GetProperties().Find(ConstantHolder.AttachMethod);
			if (attachMethod == null)
				continue;

			int method = attachMethod.AsInt32();
			// Method 5 reads the data storage as an embedded message with a 24-byte header,
			// recursing through its own attachments. The child is disposed once its parts are
			// read.
			if (method == 5)
			{
				EmbeddingContext embedded = null;
				using (PropertyStorage child = new PropertyStorage(dataStorage, storage, childOffset))
				{
					embedded = new EmbeddingContext(child.GetRootEntry(), child.GetRecipients(), child.GetHeaderBlock());
				}
				attachment.SetEmbeddedMessage(embedded);
			}
			else if (method == 6)
			{
				// Method 6 copies every stream in the data storage into a blob store keyed by
				// stream name. Other methods keep only the attachment's properties.
				BlobStore blobs = new BlobStore();
				foreach (string key in dataStorage.Keys)
				{
					MemoryStream stream = dataStorage.GetStream(key);
					blobs.Blobs.Add(key, stream.ToArray());
				}
				attachment.SetAttachedData(blobs);
			}
		}
		return attachments;
	}

	/// <inheritdoc />
	public override AllocationTable ReadRecipients()
	{
		ThrowIfDisposed();
		AllocationTable recipients = new AllocationTable();
		for (int i = 0; i < propertyCount; i++)
		{
			StreamStorage recipientStorage = storage.GetStorage(StreamNames.RecipientVersionName(i));
			if (recipientStorage == null)
				continue;
			RecipientEntry recipient = new RecipientEntry(ReadProperties(recipientStorage, entryHeaderSize));
			recipients.Add(recipient);
		}
		return recipients;
	}

	private byte[] FindPropertyEntry(long tag, MemoryStream stream, int offset)
	{
		stream.Position = (long)offset;
		byte[] entry = new byte[16];
		// The entry count truncates, so a trailing partial entry is ignored. One 16-byte buffer is
		// reused for every entry and returned on a match.
		for (int i = 0; i < (stream.Length - offset) / entrySize; i++)
		{
			stream.Read(entry, 0, entrySize);
			long entryTag = BitConverter.ToUInt32(entry, 0);
			if (entryTag == tag)
			{
				stream.Position = 0L;
				return entry;
			}
		}
		stream.Position = 0L;
		return null;
	}

	private ExemptionKeyedCollection ReadProperties(StreamStorage container, int offset)
	{
		ExemptionKeyedCollection properties = new ExemptionKeyedCollection();
		MemoryStream stream = container.GetStream(StreamNames.PropertiesStreamName());
		if (stream == null)
			return properties;

		stream.Position = (long)offset;
		for (int i = 0; i < (stream.Length - offset) / entrySize; i++)
		{
			// A fresh buffer per entry means no two properties share an array. The low 16 bits of
			// the first four bytes choose the property type.
			byte[] entry = new byte[16];
			stream.Read(entry, 0, entrySize);
			OutlookType type = (OutlookType)BitConverter.ToUInt16(entry, 0);
			OutlookProperty property = PropertyTypeFactory.GetPropertyType(type).Create(container, namedProperties, stringCodec, entry);
			properties.Add(property);
		}
		stream.Position = 0L;
		return properties;
	}

	private void ThrowIfDisposed()
	{
		if (disposed)
			throw new ObjectDisposedException("Disposed");
	}

	/// <inheritdoc />
	public override void Dispose6()
	{
		ReleaseResources(true);
	}

	protected void ReleaseResources(bool disposing)
	{
		// Calling this again has no further effect. After the first call, GetRootEntry,
		// GetHeaderBlock and ReadRecipients throw ObjectDisposedException.
		if (!disposed)
		{
			storage = null;
			disposed = true;
		}
	}

	#endregion
}
