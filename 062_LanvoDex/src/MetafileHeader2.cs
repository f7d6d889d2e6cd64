/*
 * Reads a fixed seven-field binary header. Only the inch value is exposed, and it stays zero until
 * ReadFrom has run.
 */
using System.IO;

internal class MetafileHeader2
{
    uint recordId;
    ushort flags;
    ushort size;
    uint recordType;
    ushort inch;
    ushort reserved1;
    ushort reserved2;

    [System.Runtime.CompilerServices.SpecialName]
    internal int Inch()
    {
        return inch;
    }

    internal void ReadFrom(BinaryReader reader)
    {
        // The read order differs from the order the fields are declared in. In total the method
        // reads 18 bytes: five UInt16 values and two UInt32 values.
        flags = reader.ReadUInt16();
        size = reader.ReadUInt16();
        reserved2 = reader.ReadUInt16();
        recordId = reader.ReadUInt32();
        inch = reader.ReadUInt16();
        recordType = reader.ReadUInt32();
        reserved1 = reader.ReadUInt16();
    }
}
