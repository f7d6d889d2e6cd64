/*
 * Reads an Outlook message stored as a compound file, given either a path or a stream, and works
 * from the file's root storage. ReadProperties and GetAttachments each list the root's children as
 * storage or stream entries, resolve a PropertyValue for each name through EntryFactory, and let
 * that value apply itself to a fresh OutlookMessage. Multi-value string entries go first to
 * ReadMultiValueEntry, which folds each one into a matching recipient property. Both readers share
 * the root storage opened by the constructor.
 */
using System;
using System.IO;
using System.Xml.Serialization;
internal sealed class MsgReader : IDisposable
{
    private StreamStorage storage;
    private CompoundFile compoundFile;
    private bool disposed;
    /// <summary>
    /// Private and empty, so code outside the class can only create a reader through a constructor
    /// that sets storage.
    /// </summary>
    private MsgReader()
    {
    }
    public MsgReader(string path)
    {
        if ((path == null) || (path.Length == 0))
        {
            throw new ArgumentException("path should not be null orempty.");
        }
        this.compoundFile = new CompoundFile(path);
        this.storage = this.compoundFile.RootStorage();
    }

    public MsgReader(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        this.compoundFile = new CompoundFile(stream);
        this.storage = this.compoundFile.RootStorage();
    }

    public OutlookMessage ReadProperties()
    {
        OutlookMessage message = new OutlookMessage();
        DocumentItemCollection entries = new DocumentItemCollection();
        // Child storages become DottedNameNode entries and streams become StreamEntry entries; a
        // stream child must be a MemoryStream or the cast below throws.
        foreach (object key in this.storage.Keys)
        {
            object item = this.storage[key];
            bool isStorage = item is StreamStorage;
            NativeFileInfo info = new NativeFileInfo();
            info.Mode = isStorage ? Direction.Storage : Direction.Stream;
            info.Title = key.ToString();
            if (isStorage)
            {
                entries.Add(new DottedNameNode(info));
            }
            else
            {
                info.Size = ((MemoryStream) item).Length;
                entries.Add(new StreamEntry(info));
            }
        }
        if (entries.Count > 0)
        {
            for (int i = 0; i < entries.Count; i++)
            {
                ArchiveEntry entry = entries.GetItem(i);
                PropertyValue value = EntryFactory.GetInstance().Resolve(entry.GetName());
                // The low 16 bits of the tag pick the value type; a tag of 0x3001001F gives
                // 0x001F.
                AlertKind kind = (AlertKind) (int) (value.GetTag() & 0xFFFF);
                // A multi-value entry that ReadMultiValueEntry claims is skipped here; any other
                // entry lets its resolved value apply itself.
                if (((kind == AlertKind.MultiValueString8) || (kind == AlertKind.MultiValueUnicode)) && this.ReadMultiValueEntry(message, entry, this.storage, value.GetTag()))
                {
                    continue;
                }
                value.Apply(message, entry, this.storage);
            }
        }
        return message;
    }

    private bool ReadMultiValueEntry(OutlookMessage message, ArchiveEntry entry, StreamStorage storage, long tag)
    {
        // Claims a name exactly 0x1d characters long, or one starting with the tag as eight
        // uppercase hex digits; tag 0x0E04001F gives the prefix "__substg1.0_0E04001F-". A claimed
        // name returns true even when no recipient property matches, so the caller drops it.
        if ((entry.GetName().Length == 0x1d) || entry.GetName().StartsWith(string.Format("__substg1.0_{0:X8}-", tag)))
        {
            PropertyItem property = message.RecipientProperties().EntryByKey(tag);
            if (property != null)
            {
                byte[] buffer = new byte[entry.ContentLength()];
                storage.GetStream(entry.GetName()).Read(buffer, 0, (int) entry.ContentLength());
                PropertyItem value = new PropertyItem(entry.GetName(), tag, PropertyItem.DefaultTypeCode, buffer);
                property.ChildList().Add(value.DecodeString(message.CodePage));
                byte[] destinationArray = new byte[8];
                // The first four bytes hold the child count times four in machine byte order, and
                // the last four stay zero; three children give 12.
                Array.Copy(BitConverter.GetBytes((int) (property.ChildList().Count * 4)), 0, destinationArray, 0, 4);
                property.SetData(destinationArray);
            }
            return true;
        }
        return false;
    }

    public RenvoNex.Outlook.OutlookAttachmentCollection GetAttachments()
    {
        OutlookMessage message = new OutlookMessage();
        DocumentItemCollection entries = new DocumentItemCollection();
        foreach (object key in this.storage.Keys)
        {
            object item = this.storage[key];
            bool isStorage = item is StreamStorage;
            NativeFileInfo info = new NativeFileInfo();
            info.Mode = isStorage ? Direction.Storage : Direction.Stream;
            info.Title = key.ToString();
            // Only child storages whose name starts with "__attach_" are kept; streams and other
            // storages are ignored.
            if (isStorage && (info.Title != null) && info.Title.StartsWith("__attach_"))
            {
                entries.Add(new DottedNameNode(info));
            }
        }
        foreach (ArchiveEntry entry in entries)
        {
            PropertyValue value = EntryFactory.GetInstance().Resolve(entry.GetName());
            // Every attachment storage adds to the same message, whose attachment collection is
            // returned.
            value.Apply(message, entry, this.storage);
        }
        return message.GetAttachmentCollection();
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        // Only sets the flag; later calls find it set and do nothing.
        if (!this.disposed)
        {
            this.disposed = true;
        }
    }

    ~MsgReader()
    {
        this.Dispose(false);
    }
}
