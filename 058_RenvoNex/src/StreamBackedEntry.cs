/// <summary>
/// Reads an entry's bytes from storage in chunks and hands them, with the entry size, to the action
/// context as a MapiProperty.
/// </summary>
internal abstract class StreamBackedEntry : IPropertyValue
{
    public abstract IPropertyValue GetParentEntry();
    [System.Runtime.CompilerServices.SpecialName]
    public abstract string EntryName();
    [System.Runtime.CompilerServices.SpecialName]
    public abstract long EntrySize();

    public virtual void Load(IActionContext context, DirectoryEntry2 entry, StreamStorage storage)
    {
        long size = entry.Size();
        // Sizes outside 0..int.MaxValue are rejected so the byte data can fit in one array.
        if (size < 0L || size > int.MaxValue)
        {
            throw new System.IO.InvalidDataException("Invalid stream entry size.");
        }
        var source = storage.GetStream(entry.Name);
        // The chunk is at most 81920 bytes; a size of 0 gives an empty buffer, the loop never runs
        // and an empty array is loaded.
        byte[] buffer = new byte[(int)System.Math.Min(size, 81920L)];
        using (System.IO.MemoryStream data = new System.IO.MemoryStream())
        {
            while (data.Length < size)
            {
                int read = source.Read(buffer, 0, (int)System.Math.Min((long)buffer.Length, size - data.Length));
                // A read of 0 ends the loop early, so the data can be shorter than the reported
                // size.
                if (read <= 0)
                {
                    break;
                }
                data.Write(buffer, 0, read);
            }
            this.Load(data.ToArray(), context);
        }
    }

    protected virtual void Load(byte[] data, IActionContext context)
    {
        // The same EntrySize value is given both to the MapiProperty and to the context call, with
        // DefaultKind for the kind.
        context.__n5feceb66ffc86f38d952786c(new MapiProperty(this.EntrySize(), MapiProperty.DefaultKind, data), MapiProperty.DefaultKind, this.EntrySize());
    }
}
