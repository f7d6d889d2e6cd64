/*
 * Reads a fixed header of seven fields from a binary reader and exposes only the object count. The
 * fields must be read in exactly this order because each read advances the stream.
 */
using System.IO;

class MetafileHeader3
{
    private uint fileSize;
    private ushort fileType;
    private ushort headerSize;
    private uint maxRecord;

    private ushort numberOfObjects;
    private ushort numberOfMembers;
    private ushort version;

    /// <summary>
    /// Widens the unsigned 16-bit object count to int, so the result is always 0 to 65535.
    /// </summary>
    internal int Count
    {
        get
        {
            return this.numberOfObjects;
        }
    }

    /// <summary>
    /// Consumes 18 bytes: 2 + 2 + 2 + 4 + 2 + 4 + 2.
    /// </summary>
    internal void ReadFrom(BinaryReader binaryReader)
    {
        this.fileType = binaryReader.ReadUInt16();
        this.headerSize = binaryReader.ReadUInt16();
        this.version = binaryReader.ReadUInt16();
        this.fileSize = binaryReader.ReadUInt32();
        this.numberOfObjects = binaryReader.ReadUInt16();
        this.maxRecord = binaryReader.ReadUInt32();
        this.numberOfMembers = binaryReader.ReadUInt16();
    }
}
