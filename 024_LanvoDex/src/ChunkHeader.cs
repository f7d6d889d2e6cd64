/*
 * Maps an 18-byte header of nine 16-bit values. Read keeps six of the values and skips the third,
 * fifth and sixth. Write puts the constants 1, 15 and 0 in those slots, so any other values read
 * there are not kept. The header uses BinaryReader and BinaryWriter directly, which work in
 * little-endian order.
 */
using System.IO;

internal class ChunkHeader : EntryListBase
{
    private ushort sequenceNumber;
    private ushort chunkLength;
    private ushort recordId;
    private short left;
    private short top;
    private short right;

    internal ushort SequenceNumber
    {
        get { return this.sequenceNumber; }
        set { this.sequenceNumber = value; }
    }

    /// <summary>
    /// There is no setter, so only Read assigns this value, and a header that was never read writes
    /// 0 here.
    /// </summary>
    internal ushort ChunkLength
    {
        get { return this.chunkLength; }
    }

    internal ushort RecordId
    {
        get { return this.recordId; }
        set { this.recordId = value; }
    }

    internal short Left
    {
        get { return this.left; }
        set { this.left = value; }
    }

    internal short Top
    {
        get { return this.top; }
        set { this.top = value; }
    }

    internal short Right
    {
        get { return this.right; }
        set { this.right = value; }
    }

    protected override void Read(BinaryReader reader)
    {
        this.SequenceNumber = reader.ReadUInt16();
        this.chunkLength = reader.ReadUInt16();
        // The third value is read and skipped, and Write always emits 1 in its place.
        reader.ReadUInt16();
        this.RecordId = reader.ReadUInt16();
        // These two values are skipped too, and Write puts 15 and then 0 in their slots.
        reader.ReadUInt16();
        reader.ReadUInt16();
        this.Left = reader.ReadInt16();
        this.Top = reader.ReadInt16();
        this.Right = reader.ReadInt16();
    }

    protected override void Write(BinaryWriter writer)
    {
        writer.Write(this.SequenceNumber);
        writer.Write(this.ChunkLength);
        writer.Write((short) 1);
        writer.Write(this.RecordId);
        writer.Write((ushort) 15);
        writer.Write((ushort) 0);
        writer.Write(this.Left);
        writer.Write(this.Top);
        writer.Write(this.Right);
    }
}
