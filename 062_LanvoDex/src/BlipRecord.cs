/*
 * Holds the state shared by the blip record types: a payload byte array, two UID byte arrays and a
 * record header, each reached through paired getter and setter methods, while subclasses supply
 * the header check and the second-UID test.
 */
using System.IO;

internal abstract class BlipRecord : RecordBase
{
    internal byte[] Data()
    {
        return data;
    }

    internal void Data(byte[] value)
    {
        data = value;
    }

    internal byte[] PrimaryUid()
    {
        return primaryUid;
    }

    internal void PrimaryUid(byte[] value)
    {
        primaryUid = value;
    }

    internal byte[] SecondaryUid()
    {
        return secondaryUid;
    }

    internal void SecondaryUid(byte[] value)
    {
        secondaryUid = value;
    }

    internal RecordHeader Header()
    {
        return header;
    }

    internal void Header(RecordHeader value)
    {
        header = value;
    }

    private byte[] data;
    private byte[] primaryUid;
    private byte[] secondaryUid;
    private RecordHeader header;

    /// <summary>
    /// Subclasses answer this from the header level; a true result makes Read expect the secondary
    /// UID.
    /// </summary>
    protected abstract bool IsValidType();

    protected abstract void ReadHeader(BinaryReader reader);
}
