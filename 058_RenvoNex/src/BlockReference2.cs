/*
 * Pairs a 64-bit key with a BlockReference. The pair is either parsed from a byte buffer in one of
 * two layouts chosen by the format version, or built from given values. GetEntryType reports
 * Intermediate regardless of the data.
 */
using System;
using System.Runtime.CompilerServices;

internal class BlockReference2 : NodeBase
{
    private ulong key;
    private BlockReference location;

    public BlockReference2(byte[] data, RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.FileFormatVersion version)
    {
        if (version == RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.FileFormatVersion.Unicode)
        {
            // The Unicode layout spans 24 bytes: the key at offset 0, then two 8-byte fields at
            // offsets 8 and 16, with the second read as signed.
            this.key = BitConverter.ToUInt64(data, 0);
            this.location = new BlockReference(BitConverter.ToUInt64(data, 8), BitConverter.ToInt64(data, 0x10), version);
        }
        else
        {
            // The other layout spans 12 bytes: three 4-byte unsigned fields at offsets 0, 4 and 8,
            // each widened to 64 bits.
            this.key = BitConverter.ToUInt32(data, 0);
            this.location = new BlockReference(BitConverter.ToUInt32(data, 4), BitConverter.ToUInt32(data, 8), version);
        }
    }

    public BlockReference2(ulong key, BlockReference location)
    {
        this.key = key;
        this.location = location;
    }

    [SpecialName]
    public BlockReference GetLocation()
    {
        return this.location;
    }

    [SpecialName]
    public void SetLocation(BlockReference value)
    {
        this.location = value;
    }

    [SpecialName]
    public ulong GetKey()
    {
        return this.key;
    }

    [SpecialName]
    public RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.Enums.EntryType GetEntryType()
    {
        return RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.Enums.EntryType.Intermediate;
    }

    [SpecialName]
    public ulong GetKeyValue()
    {
        return this.key;
    }

    [SpecialName]
    public void SetKey(ulong value)
    {
        this.key = value;
    }
}
