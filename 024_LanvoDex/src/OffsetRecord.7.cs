/*
 * Holds a 64-bit offset and a flag set as one record, and reads or writes both in binary form,
 * with the options first and the offset second.
 */
using System;
using System.IO;

internal partial class OffsetRecord : RecordBase
{
    public long Offset
    {
        get
        {
            return akzc;
        }
        set
        {
            akzc = value;
        }
    }

    public FlagSet Options
    {
        get
        {
            return akzd;
        }
        set
        {
            akzd = value;
        }
    }

    /// <summary>
    /// Leaves Offset at zero and gives the record a newly created flag set.
    /// </summary>
    public OffsetRecord()
    {
        akzd = new FlagSet();
    }

    public OffsetRecord(Int64 offset, int flags, bool firstFlag, bool secondFlag)
    {
        akzd = new FlagSet();

        akzc = offset;
        akzd.rxq(flags);
        akzd.rxs(firstFlag);
        akzd.rxq(secondFlag);
    }

    protected override void Deserialize(BinaryReader reader)
    {
        // Reads in the same order that Serialize writes: the flags, then the offset. Changing
        // either order would break the round trip of stored records.
        Options.__n5feceb66ffc86f38d952786c(reader);
        Offset = BinaryHelper.hoz(reader);
    }
    protected override void Serialize(BinaryWriter writer)
    {
        Options.__n0e6523810856a138a75dec70(writer);
        BinaryHelper.hoy(writer, Offset);
    }
};
