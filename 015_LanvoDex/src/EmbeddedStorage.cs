/*
 * Reads and writes a binary layout made of a header, a table of 20-byte entries (a 16-byte
 * identifier plus a 32-bit offset), and section bodies stored at those offsets, each held as a
 * PropertySection in an ArrayList. The stream constructor parses from position 0, and Save writes
 * the header, the table and then every serialized section back to back.
 */
using System;
using System.IO;
using System.Collections;

using System.Text;
using System.Runtime.InteropServices;

internal class EmbeddedStorage
{
    /// <summary>
    /// 16 bytes of Guid plus a 4-byte offset per table entry.
    /// </summary>
    private const int EntrySize = 20;
    private readonly ArrayList entries = new ArrayList();
    private Guid classId = Guid.Empty;

    public EmbeddedStorage() { }

    public EmbeddedStorage(Stream stream)
    {
        stream.Position = 0;
        BinaryReader reader = new BinaryReader(stream, Encoding.Unicode);
        // First field is read and ignored; Save writes 0xfffe there.
        reader.ReadUInt16();
        ushort version = reader.ReadUInt16();
        if (version == 0)
        {
            reader.ReadUInt32(); // system identifier
            classId = new Guid(reader.ReadBytes(16));
            int count = reader.ReadInt32();
            long available = reader.BaseStream.Length - reader.BaseStream.Position;
            // Caps count by the bytes left, so a bad count cannot allocate huge arrays: 100 bytes
            // left allows at most 5 entries.
            if (count < 0 || count > available / EntrySize)
            {
                throw new InvalidDataException();
            }
            Guid[] formatIds = new Guid[count];
            int[] offsets = new int[count];
            // The whole table is read before any seek, because the second loop moves the stream
            // position away from it.
            for (int index = 0; index < count; index++)
            {
                formatIds[index] = new Guid(reader.ReadBytes(16));
                offsets[index] = reader.ReadInt32();
            }
            for (int index = 0; index < count; index++)
            {
                reader.BaseStream.Position = offsets[index];
                entries.Add(new PropertySection(formatIds[index], reader));
            }
        }
        else
        {
            // Only version 0 is accepted.
            throw new NotSupportedException();
        }
    }

    public ArrayList Entries()
    {
        return entries;
    }

    public void Save(Stream stream)
    {
        BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
        writer.Write((ushort)0xfffe);
        writer.Write((ushort)0);
        writer.Write(0x20105u);
        writer.Write(classId.ToByteArray());
        writer.Write(entries.Count);

        // With a stream starting at 0, the header is 28 bytes, so two entries give dataStart 28 +
        // 40 = 68.
        int dataStart = (int)stream.Position + (EntrySize * entries.Count);
        MemoryStream data = new MemoryStream();
        for (int index = 0; index < entries.Count; index++)
        {
            PropertySection section = (PropertySection)entries[index];
            writer.Write(section.FormatId().ToByteArray());
            // Taken before appending, so each offset marks its own section: first 68, second 68
            // plus the first section's length.
            int offset = (int)(dataStart + data.Length);
            writer.Write(offset);
            byte[] bytes = section.Serialize();
            data.Write(bytes, 0, bytes.Length);
        }

        // GetBuffer can be longer than the data, so the write is limited to data.Length.
        stream.Write(data.GetBuffer(), 0, (int)data.Length);
    }
}
