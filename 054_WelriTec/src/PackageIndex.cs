/*
 * Reads and writes a binary index of property sets. The header holds a ushort, a version, a uint,
 * a format GUID and an entry count. It is followed by one 20-byte directory record per entry, each
 * a GUID and an int offset, and then each entry's bytes. The reading constructor checks the count
 * and every offset before seeking to each offset and letting OlePropertySet parse from there.
 * WritePackage puts all entry bytes after the directory and works out each offset from the running
 * data length.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using WelriTec;

internal class PackageIndex
{
    /// <summary>
    /// Bytes per directory record: a 16-byte GUID and a 4-byte offset.
    /// </summary>
    private const int EntrySize = 20;

    private readonly ArrayList entries = new ArrayList();
    private Guid formatId = Guid.Empty;

    public PackageIndex()
    {
    }

    public PackageIndex(Stream stream)
    {
        stream.Position = 0;
        BinaryReader reader = new BinaryReader(stream, Encoding.Unicode);

        int count;

        // The first ushort is read and not checked; only the version must be zero.
        reader.ReadUInt16();
        int version = reader.ReadUInt16();

        if (version != 0)
        {
            throw new NotSupportedException(BookmarkStart.b("‫", 15));
        }

        reader.ReadUInt32();
        this.formatId = new Guid(reader.ReadBytes(16));
        count = reader.ReadInt32();

        // Rejects a count whose 20-byte records could not fit in the rest of the stream, before
        // any arrays are sized by it; for example, 100 bytes left allows at most 5 entries.
        if (count < 0 || count > (stream.Length - stream.Position) / EntrySize)
        {
            throw new InvalidDataException();
        }

        Guid[] ids = new Guid[count];
        int[] offsets = new int[count];

        for (int i = 0; i < count; i++)
        {
            ids[i] = new Guid(reader.ReadBytes(16));
            offsets[i] = reader.ReadInt32();

            if (offsets[i] < 0 || offsets[i] > stream.Length)
            {
                throw new InvalidDataException();
            }
        }

        // All directory records are read before any seeking, because seeking to an entry moves the
        // reader away from the directory.
        for (int i = 0; i < count; i++)
        {
            reader.BaseStream.Position = offsets[i];
            this.entries.Add(new OlePropertySet(ids[i], reader));
        }
    }

    public ArrayList Entries
    {
        get
        {
            return this.entries;
        }
    }

    public void WritePackage(Stream stream)
    {
        BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);

        writer.Write((ushort)(0xFFFE));
        writer.Write((ushort)(0));
        writer.Write((uint)((131332 + 1)));
        writer.Write(this.formatId.ToByteArray());
        writer.Write(this.entries.Count);

        // The whole directory comes before any entry data, so the first entry starts right after
        // it; with a stream starting at 0, the 28-byte header (2+2+4+16+4) and 3 entries give a
        // dataStart of 88.
        int dataStart = (int)(stream.Position + this.entries.Count * EntrySize);

        MemoryStream data = new MemoryStream();

        for (int i = 0; i < this.entries.Count; i++)
        {
            OlePropertySet entry = (OlePropertySet)this.entries[i];

            writer.Write(entry.FormatId.ToByteArray());

            // Each offset is dataStart plus the bytes of the earlier entries already buffered.
            int offset = (int)(dataStart + data.Length);
            writer.Write(offset);

            byte[] bytes = entry.ToByteArray();
            data.Write(bytes, 0, bytes.Length);
        }

        // GetBuffer can be longer than the data it holds, so only data.Length bytes are written.
        stream.Write(data.GetBuffer(), 0, (int)data.Length);
    }
}
