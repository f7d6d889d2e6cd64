/*
 * Returns the raw bytes of the entry named "contents" from a compound storage, or null if no item
 * has that name, and reports its format as Acrobat.
 */
using System.IO;

internal class ContentsReader : ContentWriterBase
{
    [System.Runtime.CompilerServices.SpecialName]
    public override DocumentFormat GetFormat()
    {
        return DocumentFormat.Acrobat;
    }

    public override byte[] GetContents(EntryDescriptor entry, ItemCollection items, CompoundStorage storage)
    {
        base.Prepare(Prepare(entry, items, storage));

        foreach (EntryDescriptor descriptor in items)
        {
            // The third argument makes the comparison ignore case, so "Contents" or "CONTENTS"
            // also match.
            if (string.Compare(descriptor.GetName(), "contents", true) != 0)
            {
                continue;
            }

            byte[] array = new byte[descriptor.Size()];
            Stream stream = storage.GetStream(descriptor.GetName());
            // Seeking to the start makes the read begin at the stream's first byte whatever its
            // current position is.
            stream.Seek(0L, SeekOrigin.Begin);
            stream.Read(array, 0, (int)descriptor.Size());
            return array;
        }

        return null;
    }
}
