/*
 * Base for object sub-records: subclasses parse their payload in ParseData and report their total
 * size from GetStoreSize. Serialize writes a shared 4-byte header of type and body length before
 * calling WriteBody.
 */
using System.Diagnostics.CodeAnalysis;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using System;

internal abstract class ObjSubRecord : ICloneable
{
    private TObjSubRecordType m_Type;
    private ushort m_sSinRuleLen;
    protected const int HeaderSize = 4;

    [CLSCompliant(false)]
    protected ObjSubRecord(TObjSubRecordType type, ushort rulelen, byte[] data)
    {
        this.m_Type = type;
        this.m_sSinRuleLen = rulelen;
        // ParseData runs from this base constructor, before any derived constructor body, so
        // overrides can rely only on fields that have initializers.
        this.ParseData(data);
    }

    protected ObjSubRecord(TObjSubRecordType type)
    {
        this.m_Type = type;
    }

    private ObjSubRecord()
    {
    }

    /// <summary>
    /// MemberwiseClone is shallow, so reference-typed fields are shared with the copy.
    /// </summary>
    public virtual object Clone()
    {
        return base.MemberwiseClone();
    }

    protected abstract void ParseData(byte[] acSubRecData);

    public virtual void Serialize(DataProvider iProvider, int iOffset)
    {
        iProvider.WriteInt16(iOffset, (short) this.m_Type);
        iOffset += 2;
        // Body length is the full size minus the header: a GetStoreSize of 10 gives 6, and 4 gives
        // 0. The size is always taken for Version97to2003.
        ushort length = (ushort) (this.GetStoreSize(ExcelVersion.Version97to2003) - 4);
        iProvider.WriteUInt16(iOffset, length);
        iOffset += 2;
        this.WriteBody(iProvider, iOffset);
    }

    public abstract int GetStoreSize(ExcelVersion iVersion);
    protected virtual void WriteBody(DataProvider iProvider, int iOffset)
    {
    }

    public TObjSubRecordType SubRecordType
    {
        get
        {
            return this.m_Type;
        }
    }

    [CLSCompliant(false)]
    public ushort DataLength
    {
        get
        {
            return this.m_sSinRuleLen;
        }
        protected set
        {
            this.m_sSinRuleLen = value;
        }
    }
}
