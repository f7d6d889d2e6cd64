using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

#region ParentCellRec

[CLSCompliant(false)]
[RecordType(TBIFFRecord.UnkMarker)]
internal class UnknownMarkerRecord : BiffRecordRaw
{
    #region Fields
    private const ushort DefaultLevel = 55;

    [FieldLayout(0, 2)]
    private ushort m_usFlags;

    [FieldLayout(2, 2)]
    private ushort m_usLevel = DefaultLevel;

    [FieldLayout(4, 2)]
    private ushort m_usExtra;
    #endregion // Fields

    /// <summary>
    /// Initialize <see cref="UnknownMarkerRecord"/> record
    /// </summary>
    public UnknownMarkerRecord() { }

    /// <summary>
    /// Initialize <see cref="UnknownMarkerRecord"/> record with
    /// stream.
    /// </summary>
    /// <param name="stream">The stream in which record is placed</param>
    /// <param name="pCount">Pivot index Count</param>
    public UnknownMarkerRecord(Stream stream, out int pCount)
        : base(stream, out pCount)
    { }

    /// <summary>
    /// Initialize <see cref="UnknownMarkerRecord"/> records with size.
    /// </summary>
    /// <param name="iSize">Size of record</param>
    public UnknownMarkerRecord(int iSize)
        : base(iSize)
    { }

    #region Properties

    [CLSCompliant(false)]
    public UInt16 Flags
    {
        get { return m_usFlags; }
        set { m_usFlags = value; }
    }

    [CLSCompliant(false)]
    public UInt16 Level
    {
        get { return m_usLevel; }
        set { m_usLevel = value; }
    }

    [CLSCompliant(false)]
    public UInt16 Extra
    {
        get { return m_usExtra; }
        set { m_usExtra = value; }
    }

    public override int MinimumRecordSize => RecordSize;
    /// <summary>
    /// Gets size of record in bytes.
    /// </summary>
    public int RecordSize
    {
        get { return 6; }
    }

    public override int MaximumRecordSize => DataSize;
    public int DataSize
    {
        get { return 6; }
    }
    #endregion // Properties        

    #region Methods

    /// <summary>
    /// Parses the record
    /// </summary>
    /// <param name="provider"><see cref="DataProvider"/> to get data from</param>
    /// <param name="offset">Offset inside <il>provider</il><<c>DataProvider</c>> 
    /// where record really starts</param>
    /// <param name="recordSize">Size of the record</param>
    /// <param name="version">Excel file version</param>
    public override void ParseStructure(DataProvider provider, int offset, int recordSize, ExcelVersion version)
    {
        m_usFlags = provider.ReadUInt16(offset);
        offset += 2;
        m_usLevel = provider.ReadUInt16(offset);
        offset += 2;
        m_usExtra = provider.ReadUInt16(offset);
    }

    /// <summary>
    /// Fills the internal data buffer.
    /// </summary>
    /// <param name="version">Excel file version.</param>
    /// <param name="storage">
    /// <see cref="DataProvider">DataProvider</see> to write filled data to</param>
    /// <param name="offset">Offset inside <il>storage</il>
    /// <c>(DataProvider)</c> to write data to</param>
    public override void InfillInternalData(DataProvider storage, int offset, ExcelVersion version)
    {
        m_usFlags = 0;
        m_usLevel = DefaultLevel;
        m_usExtra = 0;

        storage.WriteUInt16(offset, m_usFlags);
        offset += 2;
        storage.WriteUInt16(offset, m_usLevel);
        offset += 2;
        storage.WriteUInt16(offset, m_usExtra);
    }
    #endregion // Methods
}

#endregion // ParentCellRec

#region CellRec
[CLSCompliant(false)]
[RecordType(TBIFFRecord.StreamId)]
internal class StreamIdRecord : BiffRecordRaw, IRecordStorage
{
    #region const
    private const int Size = 0x2;
    #endregion

    #region Fields
    [FieldLayout(0, 2)]
    private ushort m_iStreamId;
    #endregion // Fields

    #region Constructors
    /// <summary>
    /// Initializes <see cref="StreamIdRecord"/> record.
    /// </summary>
    public StreamIdRecord() { }

    /// <summary>
    /// Initializes <see cref="StreamIdRecord"/> record.
    /// </summary>
    /// <param name="stream">Stream to get data from</param>
    /// <param name="pCount">Pivot index count</param>
    public StreamIdRecord(Stream stream, out int pCount)
        : base(stream, out pCount)
    { }

    /// <summary>
    /// Initializes <see cref="StreamIdRecord"/> record with 
    /// size.
    /// </summary>
    /// <param name="iSize"></param>
    public StreamIdRecord(int iSize)
        : base(iSize)
    { }
    #endregion // Constructors

    #region Properties
    public UInt16 Identifier
    {
        get { return m_iStreamId; }
        set { m_iStreamId = value; }
    }

    #endregion // Properties

    #region Methods

    /// <summary>
    /// Parses the record
    /// </summary>
    /// <param name="provider"><see cref="DataProvider"/> to get data from</param>
    /// <param name="offset">Offset inside <il>provider</il><<c>DataProvider</c>> 
    /// where record really starts</param>
    /// <param name="recordSize">Size of the record</param>
    /// <param name="version">Excel file version</param>
    public override void ParseStructure(DataProvider provider, int offset, int recordSize, ExcelVersion version)
    {
        m_iStreamId = provider.ReadUInt16(offset);
    }

    /// <summary>
    /// Fills the internal data buffer.
    /// </summary>
    /// <param name="version">Excel file version.</param>
    /// <param name="storage">
    /// <see cref="DataProvider">DataProvider</see> to write filled data to</param>
    /// <param name="offset">Offset inside <il>storage</il>
    /// <c>(DataProvider)</c> to write data to</param>
    public override void InfillInternalData(DataProvider storage, int offset, ExcelVersion version)
    {
        storage.WriteUInt16(offset, m_iStreamId);
        m_iLength = Size;
    }

    /// <summary>
    /// Gets size of the record in bytes.
    /// </summary>
    /// <param name="version">Excel file version</param>
    /// <returns></returns>
    public override int GetStoreSize(ExcelVersion version)
    {
        return Size;
    }
    #endregion // Methods
}

#endregion // CellRec
