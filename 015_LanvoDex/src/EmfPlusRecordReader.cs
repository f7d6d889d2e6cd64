/*
 * Reads the fixed header of one EMF+ record and keeps the position where that record ends, so
 * callers can read the body, check how much of it is left and jump past anything they did not
 * read.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
internal class EmfPlusRecordReader
{
    private readonly MetafileReader reader;
    private readonly BitFlags payload = new BitFlags();
    private int flags;
    private long endPosition;
    private int dataSize;
    private GdiEmfPlusRecordType recordType;
    public EmfPlusRecordReader(MetafileReader metafileReader)
    {
        reader = metafileReader;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public BitFlags Payload => payload;
    [System.Runtime.CompilerServices.SpecialName]
    public int Flags() => flags;
    [System.Runtime.CompilerServices.SpecialName]
    public GdiEmfPlusRecordType RecordType => recordType;
    [System.Runtime.CompilerServices.SpecialName]
    public long EndPosition() => endPosition;
    [System.Runtime.CompilerServices.SpecialName]
    public int DataSize => dataSize;
    [System.Runtime.CompilerServices.SpecialName]
    public MetafileReader Reader() => reader;
    [System.Runtime.CompilerServices.SpecialName]
    public int RemainingBytes() => (int)(endPosition - reader.BaseStream.Position);
    /// <summary>
    /// The fields are read in this order: a 16-bit type, the payload flags, a 32-bit size and
    /// 32-bit flags. The size counts from the record's first byte, so a record that starts at 100
    /// with size 40 ends at 140.
    /// </summary>
    public void ReadHeader()
    {
        long startPosition = Reader().BaseStream.Position;
        recordType = (GdiEmfPlusRecordType)reader.ReadInt16();
        payload.Read(reader);
        dataSize = reader.ReadInt32();
        flags = reader.ReadInt32();
        endPosition = startPosition + dataSize;
    }
    /// <summary>
    /// Moves to the record's end no matter how much of the body was consumed.
    /// </summary>
    public void SkipToEnd() => reader.BaseStream.Position = endPosition;
}
