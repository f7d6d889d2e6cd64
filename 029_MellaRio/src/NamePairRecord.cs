/*
 * Holds an eight-byte pivot name-pair record made of four 16-bit words, with three flag bits of
 * the last word also kept as booleans. ParseStructure fills every field from a DataProvider, the
 * properties read or change them, and InfillInternalData writes them back in the same layout and
 * then stores the fixed length in m_iLength.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.PivotNamePair)]
internal class NamePairRecord : BiffRecordRaw, IRecordStorage
{
    #region Constants

    /// <summary>
    /// Fixed body length: four UInt16 words at offsets 0, 2, 4 and 6, for any Excel version.
    /// </summary>
    private const int iSize = 8;

    #endregion Constants

    #region Fields

    [FieldLayout(0, 2)]
    private UInt16 m_isxv;

    [FieldLayout(2, 2)]
    private UInt16 m_iiCacheNameOffset;

    [FieldLayout(4, 2)]
    private UInt16 m_iiCacheIndex;

    /// <summary>
    /// Whole word at offset 6; bits 0, 3 and 4 of it are also held in the three bool fields below,
    /// so these bytes are described twice.
    /// </summary>
    [FieldLayout(6, 2)]
    private UInt16 m_grbit;

    [FieldLayout(6, 0, TFieldType.Bit)]
    private bool m_fIsxv;

    [FieldLayout(6, 3, TFieldType.Bit)]
    private bool m_fICacheName;

    [FieldLayout(6, 4, TFieldType.Bit)]
    private bool m_fICache;

    #endregion Fields

    #region Constructors

    public NamePairRecord() : base() { }

    public NamePairRecord(Stream iStream, out int iSize)
        : base(iStream, out iSize)
    { }

    public NamePairRecord(int recordTableSize)
        : base(recordTableSize)
    { }

    #endregion Constructors

    #region Properties
    public UInt16 RowIndex
    {
        get { return m_isxv; }
        set { m_isxv = value; }
    }
    public UInt16 ColumnIndex
    {
        get { return m_iiCacheNameOffset; }
        set { m_iiCacheNameOffset = value; }
    }
    /// <summary>
    /// Read-only: only ParseStructure sets it, and writing puts it back unchanged.
    /// </summary>
    public UInt16 FirstIndex
    {
        get { return m_iiCacheIndex; }
    }
    /// <summary>
    /// Returns the word as read; the bool properties change its bits only in the written bytes, not
    /// here.
    /// </summary>
    public UInt16 Flags
    {
        get
        {
            return m_grbit;
        }
    }
    public bool IsVisible
    {
        get { return m_fIsxv; }
        set { m_fIsxv = value; }
    }
    public bool IsSelected
    {
        get { return m_fICacheName; }
        set { m_fICacheName = value; }
    }
    public bool IsFixed
    {
        get { return m_fICache; }
        set { m_fICache = value; }
    }

    #endregion Properties

    #region Override methods
    public override void ParseStructure(DataProvider iStreamData, int iOffset, int iLength,
        ExcelVersion oVersion)
    {
        m_isxv = iStreamData.ReadUInt16(iOffset);
        m_iiCacheNameOffset = iStreamData.ReadUInt16(iOffset + 2);
        m_iiCacheIndex = iStreamData.ReadUInt16(iOffset + 4);
        m_grbit = iStreamData.ReadUInt16(iOffset + 6);
        // The bits come from the same word as m_grbit, so after parsing each bool agrees with it.
        m_fIsxv = iStreamData.ReadBit(iOffset + 6, 0);
        m_fICacheName = iStreamData.ReadBit(iOffset + 6, 3);
        m_fICache = iStreamData.ReadBit(iOffset + 6, 4);
    }

    public override void InfillInternalData(DataProvider iStreamData, int iOffset, ExcelVersion version)
    {
        iStreamData.WriteUInt16(iOffset, m_isxv);
        iStreamData.WriteUInt16(iOffset + 2, m_iiCacheNameOffset);
        iStreamData.WriteUInt16(iOffset + 4, m_iiCacheIndex);
        // The whole word is written first and then bits 0, 3 and 4 overwrite it, so the bools win:
        // m_grbit 0x0001 with IsVisible false is written as 0x0000.
        iStreamData.WriteUInt16(iOffset + 6, m_grbit);
        iStreamData.WriteBit(iOffset + 6, m_fIsxv, 0);
        iStreamData.WriteBit(iOffset + 6, m_fICacheName, 3);
        iStreamData.WriteBit(iOffset + 6, m_fICache, 4);
        // Records the eight bytes just written as this record's length.
        m_iLength = iSize;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return iSize;
    }

    #endregion Override methods
}
