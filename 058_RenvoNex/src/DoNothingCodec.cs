/*
 * Loads an archive entry's stored bytes unchanged. Load finds the entry's stream by name, reads
 * ContentLength bytes and passes them to the writer as a PropertyItem with the default type code
 * and this codec's fixed Size value. CreateEntry returns a fresh instance, and Name and Size
 * return the static defaults.
 */
using System.IO;

internal class DoNothingCodec : EntryWriter
{
    public override void Load(PropertyWriter2 writer, ArchiveEntry entry, StreamStorage storage)
    {
        System.IO.MemoryStream memStream = storage.GetStream(entry.Name());
        // An entry with no stored stream adds nothing to the writer.
        if (memStream != null)
        {
            byte[] buf = new byte[entry.ContentLength()];
            memStream.Read(buf, 0, (int)entry.ContentLength());
            writer.__n5feceb66ffc86f38d952786c(new PropertyItem(entry.Name(), this.Size(), PropertyItem.DefaultTypeCode, buf), PropertyItem.DefaultTypeCode, this.Size());
        }
    }

    public override PropertyValue CreateEntry()
    {
        return new DoNothingCodec();
    }

    public static string GetDefaultName()
    {
        return "DoNothing";
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Name()
    {
        return DoNothingCodec.GetDefaultName();
    }

    public static long GetDefaultSize()
    {
        return 9223372036854774808;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override long Size()
    {
        return DoNothingCodec.GetDefaultSize();
    }
}
