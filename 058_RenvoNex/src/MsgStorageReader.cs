/*
 * Reads a message stored as a compound file. The root storage's properties stream holds counters
 * and fixed 16-byte property entries, and type-specific handlers turn each entry into a line.
 * Construction parses the header and, when present, the message code-page property to choose the
 * text encoding. After that, GetReader returns the message's own properties, ReadAttachments walks
 * the recipient storages and GetWriter walks the attachment storages. Attachments with method 5
 * are parsed by a nested reader that shares the top-level named-property container. Once Dispose8
 * has run, each public read throws ObjectDisposedException.
 */
using System;
using System.IO;
using System.Text;

internal sealed class MsgStorageReader : ResourceScope, IDisposable
{
    private StreamStorage root;
    private StreamStorage namedPropertiesContainer;
    private bool disposed;
    private int nextRecipientId;
    private int nextAttachmentId;
    private int recipientCount;
    private int attachmentCount;
    /// <summary>
    /// These header sizes are the bytes skipped before the first 16-byte entry in a properties
    /// stream: 32 for a top-level message, 8 for attachments and recipients, and 24 for embedded
    /// messages.
    /// </summary>
    private int headerSize;
    private int attachmentHeaderSize;
    private int recipientHeaderSize;
    private int embeddedMessageHeaderSize;
    private int propertyEntrySize;
    private TextEncodingSettings textEncoding;

    private MsgStorageReader()
    {
        // The private constructor's defaults run first through this(), so the embedded-message
        // constructor can overwrite headerSize afterwards.
        headerSize = 32;
        attachmentHeaderSize = 8;
        recipientHeaderSize = 8;
        embeddedMessageHeaderSize = 24;
        propertyEntrySize = 16;
        textEncoding = new TextEncodingSettings();
    }

    public MsgStorageReader(Stream stream) : this()
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        CompoundFile file = new CompoundFile(stream);
        // A top-level message uses its root storage both for its own properties and for
        // named-property lookup.
        Initialize(file.RootStorage, file.RootStorage);
    }

    private MsgStorageReader(StreamStorage storage, StreamStorage namedProperties, int messageHeaderSize) : this()
    {
        headerSize = messageHeaderSize;
        Initialize(storage, namedProperties);
    }

    private void Initialize(StreamStorage rootStorage, StreamStorage namedProperties)
    {
        if (rootStorage == null)
        {
            throw new ArgumentNullException("root");
        }
        if (namedProperties == null)
        {
            throw new ArgumentNullException("namedPropertiesContainer");
        }
        root = rootStorage;
        namedPropertiesContainer = namedProperties;
        MemoryStream stream = root.GetStream(MapiStreamNames.PropertiesStreamName);
        if (stream == null)
        {
            throw new ArgumentException("No message object data");
        }
        // The counters sit at fixed offsets 8, 12, 16 and 20, ahead of the first property entry.
        nextRecipientId = BufferHelper.ReadInt32(stream, 8L);
        nextAttachmentId = BufferHelper.ReadInt32(stream, 12L);
        recipientCount = BufferHelper.ReadInt32(stream, 16L);
        attachmentCount = BufferHelper.ReadInt32(stream, 20L);
        // The code page is the entry's value field, which starts at byte 8 of the 16-byte entry.
        byte[] codePageEntry = FindPropertyEntry(Constants.MessageCodePage, stream, headerSize);
        if (codePageEntry != null)
        {
            int codePage = BitConverter.ToInt32(codePageEntry, 8);
            // If the code page is not supported, the exception is swallowed and textEncoding keeps
            // the encoding it was constructed with.
            try
            {
                Encoding encoding = Encoding.GetEncoding(codePage);
                textEncoding.Encoding = encoding;
            }
            catch (Exception)
            {
            }
        }
        // FindPropertyEntry and ReadProperties also leave Position at 0 when they finish.
        stream.Position = 0L;
    }

    public override ContentLineCollection GetReader()
    {
        ThrowIfDisposed();
        return ReadProperties(root, headerSize);
    }

    public override AttachmentCollection4 GetWriter()
    {
        ThrowIfDisposed();
        AttachmentCollection4 attachments = new AttachmentCollection4();
        // Attachment storages are looked up by index up to the next attachment id; a missing index is
        // skipped, so gaps are tolerated.
        for (int index = 0; index < nextAttachmentId; index++)
        {
            StreamStorage attachmentStorage = root.GetStorage(MapiStreamNames.FormatAttachmentStreamName(index));
            if (attachmentStorage == null)
            {
                continue;
            }
            // Every existing attachment storage adds a holder with its properties, even when no
            // object content follows.
            MessageHolder holder = new MessageHolder(ReadProperties(attachmentStorage, attachmentHeaderSize));
            attachments.Add(holder);
            bool hasObject = attachmentStorage.ContainsKey(MapiStreamNames.ObjectStreamName3701);
            StreamStorage objectStorage = hasObject ? attachmentStorage[MapiStreamNames.ObjectStreamName3701] as StreamStorage : null;
            // A key that exists but does not hold a storage is rejected rather than skipped.
            if (hasObject && objectStorage == null)
            {
                throw new MailHeaderException("Invalid structure");
            }
            if (objectStorage == null)
            {
                continue;
            }
            ContentLine2 methodLine = holder.GetProperties().Find(Constants.AttachMethod);
            if (methodLine == null)
            {
                // Without an AttachMethod property the object storage is ignored and the holder
                // keeps only its properties.
                continue;
            }
            int attachMethod = methodLine.AsInt();
            // Method 5 holds an attached message: it is read recursively with the embedded header
            // size and the top-level named-property container.
            if (attachMethod == 5)
            {
                Folder folder;
                // The nested reader is disposed as soon as its properties, recipients and
                // attachments have been copied into the folder.
                using (MsgStorageReader embeddedReader = new MsgStorageReader(objectStorage, namedPropertiesContainer, embeddedMessageHeaderSize))
                {
                    folder = new Folder(embeddedReader.GetReader(), embeddedReader.GetRecipients(), embeddedReader.GetWriter());
                }
                holder.SetContent(folder);
            }
            else if (attachMethod == 6)
            {
                BlobStore store = new BlobStore();
                // Each stream under the object storage is copied into the blob store under its own
                // key, and non-stream entries are skipped.
                foreach (string key in objectStorage.Keys)
                {
                    MemoryStream stream = objectStorage.GetStream(key);
                    if (stream == null)
                    {
                        continue;
                    }
                    store.Entries.Add(key, stream.ToArray());
                }
                holder.SetContent(store);
            }
        }
        return attachments;
    }

    public override AttachmentCollection3 ReadAttachments()
    {
        ThrowIfDisposed();
        AttachmentCollection3 recipients = new AttachmentCollection3();
        // Recipient storages are probed by index up to nextRecipientId, and missing indexes are
        // skipped, the same way attachments are.
        for (int index = 0; index < nextRecipientId; index++)
        {
            StreamStorage recipientStorage = root.GetStorage(MapiStreamNames.FormatRecipientStreamName(index));
            if (recipientStorage == null)
            {
                continue;
            }
            Attachment4 recipient = new Attachment4(ReadProperties(recipientStorage, recipientHeaderSize));
            recipients.Add(recipient);
        }
        return recipients;
    }

    private byte[] FindPropertyEntry(long propertyTag, MemoryStream stream, int streamHeaderSize)
    {
        stream.Position = streamHeaderSize;
        byte[] entry = new byte[16];
        // The entry count is computed with integer division, so a trailing partial entry is never
        // read; for example, Length 80 with a 32-byte header gives 3 entries.
        for (int index = 0; index < (stream.Length - streamHeaderSize) / propertyEntrySize; index++)
        {
            stream.Read(entry, 0, propertyEntrySize);
            // Each entry is matched by its full 32-bit tag at offset 0.
            long tag = BitConverter.ToUInt32(entry, 0);
            if (tag == propertyTag)
            {
                stream.Position = 0L;
                return entry;
            }
        }
        stream.Position = 0L;
        return null;
    }

    private ContentLineCollection ReadProperties(StreamStorage storage, int streamHeaderSize)
    {
        ContentLineCollection properties = new ContentLineCollection();
        MemoryStream stream = storage.GetStream(MapiStreamNames.PropertiesStreamName);
        if (stream == null)
        {
            return properties;
        }
        stream.Position = streamHeaderSize;
        for (int index = 0; index < (stream.Length - streamHeaderSize) / propertyEntrySize; index++)
        {
            byte[] entry = new byte[16];
            stream.Read(entry, 0, propertyEntrySize);
            // The handler is chosen from the low 16 bits of the tag, and it receives the owning
            // storage, the named-property container and the encoding along with the raw entry.
            PropertyType type = (PropertyType)BitConverter.ToUInt16(entry, 0);
            ContentLine2 line = PropertyHandlers.GetHandler(type).ReadProperty(storage, namedPropertiesContainer, textEncoding, entry);
            properties.Add(line);
        }
        stream.Position = 0L;
        return properties;
    }

    private void ThrowIfDisposed()
    {
        if (disposed)
        {
            throw new ObjectDisposedException("Disposed");
        }
    }

    public override void Dispose8()
    {
        Dispose7(true);
    }

    protected void Dispose7(bool disposing)
    {
        if (!disposed)
        {
            // Only root is cleared, and a second call does nothing because disposed is already
            // true.
            root = null;
            disposed = true;
        }
    }
}
