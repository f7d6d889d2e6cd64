/*
 * Keeps an object subrecord's body as an opaque byte array. ParseBits copies DataSize() bytes out
 * of the incoming buffer. WriteBody emits a 4-byte header of type and size followed by those
 * bytes, and GetStoreSize reports the same total.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

///<summary>Represents object subrecord that keeps its raw data</summary>
[CLSCompliant(false)]
internal class ObjRawDataSubRecord : ObjSubRecord, ICloneable
{
    #region Fields
    protected byte[] m_uData;
    #endregion

    #region Constructors
    [CLSCompliant(false)]
    public ObjRawDataSubRecord(TObjSubRecordType objType,
        UInt16 uiLength,
        byte[] uData)
        : base(objType, uiLength, uData)
    {
    }
    #endregion

    /// <summary>
    /// Gets raw data
    /// </summary>
    public byte[] GetData()
    {
        return m_uData;
    }

    protected override void ParseBits(byte[] uData)
    {
        // The incoming buffer must hold at least DataSize() bytes, or Array.Copy throws; any bytes
        // past that count are dropped.
        m_uData = new byte[DataSize()];
        Array.Copy(uData, 0, m_uData, 0, DataSize());
    }

    #region Overrides
    public override void WriteBody(DataProvider provider, int iOffset)
    {
        provider.WriteInt16(iOffset, (short)SubRecordType());
        iOffset += 2;
        provider.WriteInt16(iOffset, (short)DataSize());
        iOffset += 2;
        provider.WriteBytes(iOffset, m_uData, 0, m_uData.Length);
    }

    public override object Clone()
    {
        ObjRawDataSubRecord clone = (ObjRawDataSubRecord)base.Clone();
        // After base.Clone runs, the clone's buffer is replaced with the result of
        // ArrayCloner.CloneByteArray on this instance's data.
        clone.m_uData = ArrayCloner.CloneByteArray(m_uData);
        return clone;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        // Four header bytes for type and size, plus the body; for example, a 6-byte body stores as
        // 10 bytes.
        return DataSize() + 4;
    }
    #endregion
}
