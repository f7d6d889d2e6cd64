using System;
using System.Collections;
using System.IO;
using System.Text;

/// <summary>
/// Table of embedded entries identified by GUIDs, read from and written to a binary stream.
/// </summary>
internal class EmbeddedObjectTable
{
    /// <summary>
    /// Size of one entry record (GUID and offset).
    /// </summary>
    private const int HeaderSize = 20;

    private readonly ArrayList entries = new ArrayList();
    private Guid classId = Guid.Empty;

    /// <summary>
    /// Create empty instance of <see cref="EmbeddedObjectTable" />.
    /// </summary>
    public EmbeddedObjectTable()
    {
    }

    /// <summary>
    /// Read the table from an existing stream.
    /// </summary>
    /// <param name="stream">The stream that holds the table.</param>
    public EmbeddedObjectTable(Stream stream)
    {
        stream.Position = 0;

        var r = new BinaryReader(stream, Encoding.Unicode);
        r.ReadUInt16(); // Reserved
        var streamVersion = r.ReadUInt16();
        if (streamVersion != 0)
            throw new NotSupportedException(WelriTec.BookmarkStart.b("\u0080㓘㣩㓰Ꜳ⓶㕫㧺㓨㓡㋼㧶㟯㓬㓣㓨ใ㳨㋠㝡㳪㝭㏻㳷㝪㓼㏲㻶㓫㧺㏫㷬", 16));
        r.ReadUInt32();
        classId = new Guid(r.ReadBytes(16));
        var fileCount = r.ReadInt32();
        if (fileCount < 0 || fileCount > (r.BaseStream.Length - r.BaseStream.Position) / HeaderSize)
            throw new InvalidDataException();
        var fileGuids = new Guid[fileCount];
        var fileOffsets = new int[fileCount];
        for (var i = 0; i < fileCount; i++)
        {
            fileGuids[i] = new Guid(r.ReadBytes(16));
            fileOffsets[i] = r.ReadInt32();
            if (fileOffsets[i] < 0 || fileOffsets[i] > r.BaseStream.Length)
                throw new InvalidDataException();
        }
        for (var i = 0; i < fileCount; i++)
        {
            r.BaseStream.Position = fileOffsets[i];
            entries.Add(new PropertySet(fileGuids[i], r));
        }
    }

    /// <summary>
    /// Gets the collection of entries in <see cref="EmbeddedObjectTable" />.
    /// </summary>
    public ArrayList Entries
    {
        get { return entries; }
    }

    /// <summary>
    /// Save in-memory <see cref="EmbeddedObjectTable" /> to the specified stream.
    /// </summary>
    /// <param name="stream">The stream to write the table to.</param>
    public void Save(Stream stream)
    {
        var w = new BinaryWriter(stream, Encoding.Unicode);
        w.Write((ushort)0xFFFE);
        w.Write((ushort)0); // streamVersion
        w.Write((uint)0x20105);
        w.Write(classId.ToByteArray());
        w.Write(entries.Count);
        var dataOffset = (int)stream.Position + HeaderSize * entries.Count;
        var compoundData = new MemoryStream();
        for (var i = 0; i < entries.Count; i++)
        {
            var file = (PropertySet)entries[i];
            w.Write(file.GetSetId().ToByteArray());
            var currentDataOffset = dataOffset + (int)compoundData.Length;
            w.Write(currentDataOffset);

            var data = file.Serialize();
            compoundData.Write(data, 0, data.Length);
        }
        stream.Write(compoundData.GetBuffer(), 0, (int)compoundData.Length);
    }
}
