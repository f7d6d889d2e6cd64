/*
 * Record whose first four payload bytes hold two 16-bit indexes: FirstIndex at offset 0 and
 * LastIndex at offset 2. Both are read from and written to the shared Data array in place.
 */
using System;
using Spire.DataExport.Common;
using ResManager =
Spire.DataExport.ResourceMgr.ResManager;

internal
class
IndexedBiffRecord
    : BiffRecord
{
    #region Constructors (1)

    public
    IndexedBiffRecord(
        DataSourceSession
        owner,
        ushort
        recordType,
        ushort
        size,
        byte[]
        data
        )
    : base(owner, recordType, size, data)
    {
        // Rejects a declared size under 4, so the size always covers both index fields; the
        // message includes the record type.
        if (size < 4)
            throw new 
                Exception(string.Format(ResManager.GetResourceManager().GetString(FormatsExport.Decode("oe", 16)), (object)recordType));
    }

    #endregion Constructors

    #region Properties (2)

    public
    ushort
    LastIndex
    {
        get
        {
            return CellBinaryUtils.ReadUInt16(Data, 2);
        }
        set
        {
            CellBinaryUtils.WriteUInt16(Data, 2, value);
        }
    }


    public
    ushort
    FirstIndex
    {
        get
        {
            return CellBinaryUtils.ReadUInt16(Data, 0);
        }
        set
        {
            CellBinaryUtils.WriteUInt16(Data, 0, value);
        }
    }

    #endregion Properties
}
