using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

/// <summary>
/// Represents object sub-record with raw payload.
/// </summary>
[CLSCompliant(false)]
internal class SubRecordWithPayload : ObjSubRecord, ICloneable
{
    #region Variables
    private byte[] data;
    #endregion

    #region Constructors

    [CLSCompliant(false)]
    public SubRecordWithPayload(TObjSubRecordType type, UInt16 length, byte[] data)
        : base(type, length, data)
    {
    }
    #endregion

    #region Properties
    /// <summary>
    /// Returns raw data of the record.
    /// </summary>
    public byte[] GetPayload()
    {
        return data;
    }

    /// <summary>
    /// Fills raw data.
    /// </summary>
    /// <param name="data"></param>
    protected override void ParseBits(byte[] data)
    {
        // The caller's array is copied so later changes to it do not alter this record.
        this.data = (byte[])data.Clone();
    }
    #endregion

    public override void WriteBody(DataProvider writeProvider, int position)
    {
        writeProvider.WriteInt16(position, (Int16)this.SubRecordType);
        position += 2;
        // The written length is always 22 whatever the data length, so data must be exactly 22
        // bytes to keep the output consistent with GetStoreSize.
        writeProvider.WriteInt16(position, 22);
        position += 2;
        writeProvider.WriteBytes(position, data, 0, data.Length);
    }

    public override object Clone()
    {
        SubRecordWithPayload retValue = (SubRecordWithPayload)base.Clone();
        retValue.data = ArrayCloner.CloneByteArray(data);

        return retValue;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        // Four header bytes (type and length) plus the fixed 22-byte payload, giving 26.
        return 4 + 22;
    }
}
