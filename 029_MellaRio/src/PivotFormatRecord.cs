/*
 * Stores a fixed 4-byte record of two 16-bit values, read and written at offsets 0 and 2 and
 * exposed as FormatType and FormatIndex.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;


[RecordType(TBIFFRecord.PivotFormat)]
[CLSCompliant(false)]
internal class PivotFormatRecord : BiffRecordRaw, IRecordStorage
{
    #region Const
    const int iRecLength = 4;
    #endregion
    #region Fields
    [FieldLayout(0, 2)]
    private ushort m_typeCode;
    [FieldLayout(2, 2)]
    private ushort m_providerID;
    #endregion

    #region Methods
    public PivotFormatRecord()
        :base()
    {
    }

    public PivotFormatRecord(Stream stream, out int iLength)
        : base(stream, out iLength)
    {
    }

    public PivotFormatRecord(int iSize)
        : base(iSize)
    {
    }
    public UInt16 FormatType
    {
        get
        {
            return m_typeCode;
        }
        set
        {
            m_typeCode = value;
        }
    }
    /// <summary>
    /// Backed by the field named m_providerID, so it reads and writes that field's two bytes at
    /// offset 2.
    /// </summary>
    public UInt16 FormatIndex
    {
        get
        {
            return m_providerID;
        }
        set
        {
            m_providerID = value;
        }
    }

    public override void ParseStructure(DataProvider storage, int iOffset, int iLengthMayBe, ExcelVersion version)
    {
        // The offsets match the FieldLayout attributes on the fields. The length argument is
        // ignored because the size never varies.
        m_typeCode = storage.ReadUInt16(iOffset);
        m_providerID = storage.ReadUInt16(iOffset + 2);
    }

    public override void InfillInternalData(DataProvider storage, int iOffset, ExcelVersion version)
    {
        storage.WriteUInt16(iOffset, m_typeCode);
        storage.WriteUInt16(iOffset + 2, m_providerID);
        // Set, not added, so repeated writes keep the length at 4, matching GetStoreSize.
        m_iLength = 4;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return 4; }

    #endregion
}
