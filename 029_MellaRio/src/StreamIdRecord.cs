/*
 * Fixed two-byte record holding a single unsigned 16-bit stream id, read and written at the given
 * offset.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser;

[RecordType(TBIFFRecord.StreamId), CLSCompliant(false)]
internal class StreamIdRecord : BiffRecordRaw, IRecordStorage
{
    #region Consts

    private const int DefaultRecordSize = 2;

    #endregion

    #region Fields

    [FieldLayout(0, 2)]
    private UInt16 m_iRecommendReadOnly;

    #endregion

    #region Constructors

    public StreamIdRecord ()
    { }
    public StreamIdRecord (Stream stream, out int iLength)
        : base(stream, out iLength)
    { }
    public StreamIdRecord (int length) : base(length) { }

    #endregion

    #region Properties

    public UInt16 StreamId
    {
        get
        {
            return m_iRecommendReadOnly;
        }
        set
        {
            m_iRecommendReadOnly = value;
        }
    }

    public override void ParseStructure (DataProvider iProvider, int iOffset, int iLength, ExcelVersion version)
    {
        // Reads exactly two bytes and ignores iLength and version.
        m_iRecommendReadOnly = iProvider.ReadUInt16(iOffset);
    }

    public override void InfillInternalData (DataProvider iProvider, int iOffset, ExcelVersion version)
    {
        iProvider.WriteUInt16(iOffset, m_iRecommendReadOnly);
        // Records the written length, matching DefaultRecordSize and GetStoreSize, both 2.
        m_iLength = 2;
    }

    public override int GetStoreSize(ExcelVersion iVersion)
    {
        return 2;
    }

    #endregion
}
