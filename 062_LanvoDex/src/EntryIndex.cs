/*
 * Loads and saves an index of PropertySet entries, each keyed by a Guid. The constructor checks a
 * fixed header, reads a table of Guid and absolute stream offset pairs, then seeks to each offset
 * and lets PropertySet parse from the shared reader. Save writes the same header and table,
 * computing each offset so that entries follow the table back to back in list order, and buffers
 * the serialized entries until the table is written.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using LanvoDex.Actions;

class EntryIndex
{
    /// <summary>
    /// Size of one table record: a 16-byte Guid followed by a 4-byte offset.
    /// </summary>
    const int EntryIdSize = 16 + 4;

    readonly ArrayList _CompoundFileEntries = new ArrayList();
    Guid _CompoundFileClsid = Guid.Empty;

    public EntryIndex()
    {
    }

    /// <summary>
    /// Reading always starts at position 0, whatever the stream's current position, and table
    /// offsets are absolute from there.
    /// </summary>
    public EntryIndex(Stream stream)
    {
        Stream compStorageFileStream = stream;
        compStorageFileStream.Position = 0;
        BinaryReader compStorageFileBinReader = new BinaryReader(compStorageFileStream, Encoding.Unicode);

        UInt16 word1 = compStorageFileBinReader.ReadUInt16();
        UInt16 byteOrderFlag = compStorageFileBinReader.ReadUInt16();

        if (byteOrderFlag != 0)
        {
            throw new NotSupportedException(PdfNamedAction.DecryptString("", 6));
        }

        UInt32 clsidFlags = compStorageFileBinReader.ReadUInt32();

        _CompoundFileClsid = new Guid(compStorageFileBinReader.ReadBytes(16));

        Int32 itemCount = compStorageFileBinReader.ReadInt32();
        // Rejects negative counts and counts the remaining bytes cannot hold before any array is
        // allocated; with 100 bytes left, at most 5 records are allowed.
        if (itemCount < 0 || itemCount > (compStorageFileStream.Length - compStorageFileStream.Position) / EntryIdSize)
        {
            throw new EndOfStreamException();
        }
        Guid[] clsids = new Guid[itemCount];
        Int32[] positions = new Int32[itemCount];

        for (int i = 0; i < itemCount; i++)
        {
            clsids[i] = new Guid(compStorageFileBinReader.ReadBytes(16));
            positions[i] = compStorageFileBinReader.ReadInt32();
        }

        // The whole table is read before any seek, because each seek moves the reader away from
        // the table.
        for (int i = 0; i < itemCount; i++)
        {
            compStorageFileStream.Position = positions[i];
            _CompoundFileEntries.Add(new PropertySet(clsids[i], compStorageFileBinReader));
        }
    }

    public ArrayList Entries
    {
        get
        {
            return _CompoundFileEntries;
        }
    }

    public void Save(Stream stream)
    {
        BinaryWriter compStorageFileBinWriter = new BinaryWriter(stream, Encoding.Unicode);
        compStorageFileBinWriter.Write((UInt16)65534);
        compStorageFileBinWriter.Write((UInt16)0);
        compStorageFileBinWriter.Write(131333);
        compStorageFileBinWriter.Write(_CompoundFileClsid.ToByteArray());
        compStorageFileBinWriter.Write(_CompoundFileEntries.Count);

        // Entries start right after the table: if the stream began at 0, the header ends at 28, so
        // with 2 entries the first goes at 68 and the second at 68 plus the first entry's length.
        int startPos = (int)stream.Position + EntryIdSize * _CompoundFileEntries.Count;
        MemoryStream entryStream = new MemoryStream();

        for (int i = 0; i < _CompoundFileEntries.Count; i++)
        {
            PropertySet compoundFileEntry = (PropertySet)_CompoundFileEntries[i];
            compStorageFileBinWriter.Write(compoundFileEntry.Guid.ToByteArray());

            int position = startPos + (int)entryStream.Length;
            compStorageFileBinWriter.Write(position);

            byte[] bytes = compoundFileEntry.Serialize();
            entryStream.Write(bytes, 0, bytes.Length);
        }

        // GetBuffer can be longer than the data written, so only Length bytes are copied.
        stream.Write(entryStream.GetBuffer(), 0, (int)entryStream.Length);
    }
}
