using System;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.ChartWrapper)]
internal partial class WrapperRecord : BiffRecordRaw, ICloneable, IRecordStorage
{

    #region Constants

    private const int HalfWrapperSize = 4;

    #endregion

    #region Fields

    /// <summary>
    /// Set by ParseStructure or SetInnerRecord; GetStoreSize and InfillInternalData need it to be
    /// set.
    /// </summary>
    private BiffRecordRaw m_wrappedRecord;

    #endregion

    #region Constructor

    public WrapperRecord()
        : base()
    {
    }

    public WrapperRecord(System.IO.Stream stream, out int countRecord)
        : base(stream, out countRecord)
    {
    }


    public WrapperRecord(int recordCode)
        : base(recordCode)
    {
    }

    #endregion

    #region Properties

    [SpecialName]
    public BiffRecordRaw InnerRecord()
    {
        return m_wrappedRecord;
    }

    [SpecialName]
    public void SetInnerRecord(BiffRecordRaw value)
    {
        // Rejecting null here keeps the size and write methods from dereferencing a missing
        // record.
        if (value == null)
            throw new ArgumentNullException("WrappedRecord");

        m_wrappedRecord = value;
    }
    #endregion

    #region Public methods

    public override void ParseStructure(DataProvider data, int iOffset, int iLength, ExcelVersion version)
    {
        // Skips the wrapper's own four-byte half, and the factory parses the inner record from its
        // own header onward.
        m_wrappedRecord = RecordFactory.ParseRecord(data, iOffset + HalfWrapperSize, version);
    }

    /// <summary>
    /// Layout: the wrapper type code and a zero at offsets 0 and 2, the inner type and length at 4
    /// and 6, then the inner body from offset 8. A 10-byte inner body gives an m_iLength of 4 + 10
    /// + 4 = 18.
    /// </summary>
    public override void InfillInternalData(DataProvider data, int iOffset, ExcelVersion version)
    {
        int nLength = m_wrappedRecord.GetStoreSize(version);
        m_iLength = HalfWrapperSize + nLength + HalfWrapperSize;

        data.WriteUInt16(iOffset + HalfWrapperSize, (ushort)m_wrappedRecord.TypeCode);
        data.WriteUInt16(iOffset + HalfWrapperSize + 2, (ushort)nLength);

        // The inner record writes its body after both four-byte halves.
        m_wrappedRecord.InfillInternalData(data, iOffset + HalfWrapperSize + HalfWrapperSize, version);

        data.WriteUInt16(iOffset, (ushort)TypeCode);
        data.WriteUInt16(iOffset + 2, 0);
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        // Matches the m_iLength that InfillInternalData sets, so callers can size buffers before
        // writing.
        return HalfWrapperSize + m_wrappedRecord.GetStoreSize(version) + HalfWrapperSize;
    }

    #endregion
    public object Clone()
    {
        WrapperRecord result = (WrapperRecord)base.Clone();

        if (m_wrappedRecord != null)
        {
            // Deep-copies the inner record, so a clone and its source do not share mutable state.
            result.m_wrappedRecord = (BiffRecordRaw)m_wrappedRecord.Clone();
        }

        return result;
    }
}
