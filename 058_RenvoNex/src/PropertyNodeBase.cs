/*
 * Loads the children of a compound-storage entry and walks them recursively. The key from
 * __nef2d127de37b942baad06145 selects a StreamStorage in the given storage, and a stream entry
 * whose value is not yet a storage is read and opened as a nested structured storage file. Each
 * child becomes a storage or stream entry, and WriteRecipients asks the context for a property
 * value per child and calls back into the same method with the children storage.
 */
using System.IO;
using RenvoNex.Implementation.Parsing.Outlook;

internal abstract class PropertyNodeBase : IPropertyValue
{
    public StreamStorage propertyMap;

    public PropertyNodeBase()
    {
    }

    public abstract IPropertyValue __n59e19706d51d39f66711c265();

    public virtual void __n5feceb66ffc86f38d952786c(IActionContext context, DirectoryEntry2 entry, StreamStorage storage)
    {
        var exists = storage.ContainsKey(entry.__nef2d127de37b942baad06145());
        var children = storage[entry.__nef2d127de37b942baad06145()] as StreamStorage;
        var entries = new AttachmentSet();
        if (entry is StreamEntry && exists && children == null)
        {
            var buffer = new byte[entry.Size()];
            storage.GetStream(entry.__nef2d127de37b942baad06145()).Read(buffer, 0, (int) entry.Size());
            children = new StructuredStorageFile(new MemoryStream(buffer)).Root;
        }

        // A key that is present but yields no storage, even after parsing, is treated as corrupt
        // input.
        if (exists && children == null)
            throw new CorruptFileException("Specified MSG file is corrupt");

        foreach (var key in children.Keys)
        {
            var value = children[key];
            var isStorage = value is StreamStorage;
            var info = new AttachmentInfo();
            info.tbe = isStorage ? STGTY.STGTY_STORAGE : STGTY.STGTY_STREAM;
            info.tbd = key.ToString();
            if (isStorage)
            {
                entries.mxr(new QualifiedNameNode(info));
            }
            else
            {
                // Non-storage children must be MemoryStream; the stream length becomes the entry
                // size.
                info.tbf = ((MemoryStream) value).Length;
                entries.mxr(new StreamEntry(info));
            }
        }

        // Only the first storage passed in is kept; later calls leave it unchanged.
        if (propertyMap == null)
            propertyMap = storage;

        WriteRecipients(context, entry, entries, children);
    }

    protected virtual void WriteRecipients(IActionContext context, DirectoryEntry2 entry, AttachmentSet entries, StreamStorage storage)
    {
        if (entries == null)
            return;

        foreach (DirectoryEntry2 child in entries)
        {
            var value = context.__n4b227777d4dd1fc61c6f884f(child.__nef2d127de37b942baad06145());
            value.__n5feceb66ffc86f38d952786c(context, child, storage);
        }
    }

    public abstract string __n35135aaa6cc23891b40cb3f3();

    public abstract long __n624b60c58c9d8bfb6ff1886c();
}
