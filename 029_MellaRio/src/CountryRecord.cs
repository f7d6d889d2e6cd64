/*
 * Holds a fixed four-byte record of two 16-bit values, which ParseStructure reads and
 * InfillInternalData writes back at the same offsets. Minimum, maximum and store size all report
 * 4, so the record never varies in length.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

/// <summary> 
/// Country record.
/// </summary> 
[CLSCompliant(false)]
[RecordTypeAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Country)]
internal class CountryRecord :
    BiffRecordRaw,
    IRecordStorage
{
    #region Variables
    private const int DEF_RECORD_SIZE = 4;

    /// <summary>
    /// Both fields default to 1 until parsed or set, and the attribute offsets match the byte
    /// offsets used when reading and writing.
    /// </summary>
    [FieldLayoutAttribute(0, 2)]
    private ushort m_defaultCountry = 1;
    [FieldLayoutAttribute(2, 2)]
    private ushort m_currentCountry = 1;
    #endregion

    #region Properties
    public ushort DefaultCountry
    {
        get
        {
            return m_defaultCountry;
        }
        set
        {
            m_defaultCountry = value;
        }
    }
    public ushort CurrentCountry
    {
        get
        {
            return m_currentCountry;
        }
        set
        {
            m_currentCountry = value;
        }
    }
    public override int MinimumRecordSize => GetFixedSize();
    public int GetFixedSize()
    {
        return 4;
    }
    public override int MaximumRecordSize => GetDataLength();
    public int GetDataLength()
    {
        return 4;
    }
    #endregion
    #region Constructors

    public CountryRecord()
    {
    }
    public CountryRecord(System.IO.Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    public CountryRecord(int reserve) : base(reserve)
    {
    }
    #endregion
    /// <summary>
    /// Reads both values at fixed offsets without looking at length; the size bounds of 4 are what
    /// ensure those four bytes exist.
    /// </summary>
    public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, int length, MellaRio.ExcelVersion version)
    {
        m_defaultCountry = provider.ReadUInt16(offset);
        m_currentCountry = provider.ReadUInt16(offset + 2);
    }
    public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
    {
        provider.WriteUInt16(offset, m_defaultCountry);
        provider.WriteUInt16(offset + 2, m_currentCountry);
        // Resetting the stored length to 4 keeps it equal to GetStoreSize, whatever m_iLength held
        // after parsing.
        m_iLength = 4;
    }

    public override int GetStoreSize(MellaRio.ExcelVersion version)
    {
        return 4;
    }
}
