/*
 * Copies a whole stream into memory in 1 KB blocks. It then rewinds the buffer and parses it as a
 * package archive into entries; Reset drops the buffer.
 */
using System.IO;

internal class StreamLoader
{
    internal MemoryStream buffer;
    internal PackageArchive entries;
    internal void LoadFrom(Stream source)
    {
        int size;
        long length = source.Length;
        // MemoryStream capacity is an int, so longer streams are rejected.
        if (length > (long)int.MaxValue)
        {
            throw new FormulaException3(ErrorCode.CELL_NOT_EXIST_EXCEPTION,
                spr3635.Identity);
        }
        int read;
        size = (int)length;
        buffer = new MemoryStream(size);
        byte[] block = new byte[1024];
        while ((read = source.Read(block, 0, block.Length)) > 0)
        {
            buffer.Write(block, 0, read);
        }
        // Rewinds so the parser reads from the start.
        buffer.Position = 0;
        entries = PackageArchive.faw(buffer);
    }
    internal void Reset()
    {
        buffer = null;
    }
    internal void Prepare()
    {
    }
}
