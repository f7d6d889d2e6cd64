using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// ChartSeries record.
/// </summary>
[RecordType(TBIFFRecord.ChartSeries)]
[CLSCompliant(false)]
internal partial class SeriesRecord : BiffRecordRaw, IRecordStorage
{
    #region Fields

    /// <summary>
    /// Size of structure.
    /// </summary>
    public const int RecordSize = 12;

    [FieldLayout(0, 2)]
    private ushort m_xType;
    [FieldLayout(2, 2)]
    private ushort m_yType;
    [FieldLayout(4, 2)]
    private ushort m_pointCount;
    [FieldLayout(6, 2)]
    private ushort m_index;
    [FieldLayout(8, 2)]
    private ushort m_valuesType;
    [FieldLayout(10, 2)]
    private ushort m_reserved;

    #endregion


    #region Properties

    public DataType XType
    {
        get { return (DataType)m_xType; }
        set { m_xType = (ushort)value; }
    }

    public DataType YType
    {
        get { return (DataType)m_yType; }
        set { m_yType = (ushort)value; }
    }

    public ushort PointCount
    {
        get { return m_pointCount; }
        set { m_pointCount = value; }
    }

    public ushort Index
    {
        get { return m_index; }
        set { m_index = value; }
    }

    public DataType ValuesType
    {
        get { return (DataType)m_valuesType; }
        set { m_valuesType = (ushort)value; }
    }

    public ushort Reserved
    {
        get { return m_reserved; }
        set { m_reserved = value; }
    }

    public override int MinimumRecordSize => GetRecordLength;
    public int GetRecordLength
    {
        get { return RecordSize; }
    }

    public override int MaximumRecordSize => GetDataSize;
    public int GetDataSize
    {
        get { return RecordSize; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="SeriesRecord"/> class.
    /// </summary>
    public SeriesRecord()
    {
        ;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SeriesRecord"/> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="pointer">The pointer.</param>
    public SeriesRecord(Stream stream, out int pointer)
        : base(stream, out pointer)
    { ; }

    /// <summary>
    /// Initializes a new instance of the <see cref="SeriesRecord"/> class.
    /// </summary>
    /// <param name="length">The length.</param>
    public SeriesRecord(int length)
        : base(length)
    { ; }
    #endregion

    #region Methods

    /// <summary>
    /// Parses the structure.
    /// </summary>
    /// <param name="provider">The provider.</param>
    /// <param name="offset">The offset.</param>
    /// <param name="recordDataLength">The record data length.</param>
    /// <param name="version">The version.</param>
    public override void ParseStructure(DataProvider provider, int offset, int recordDataLength, ExcelVersion version)
    {
        m_xType = provider.ReadUInt16(offset);
        offset += 2;
        m_yType = provider.ReadUInt16(offset);
        offset += 2;

        m_pointCount = provider.ReadUInt16(offset);
        offset += 2;
        m_index = provider.ReadUInt16(offset);
        offset += 2;
        m_valuesType = provider.ReadUInt16(offset);
        offset += 2;
        m_reserved = provider.ReadUInt16(offset);
    }

    /// <summary>
    /// Infills the data.
    /// </summary>
    /// <param name="provider">The provider.</param>
    /// <param name="offset">The offset.</param>
    /// <param name="version">The version.</param>
    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        m_iLength = GetStoreSize(version);

        provider.WriteUInt16(offset, m_xType);
        offset += 2;
        provider.WriteUInt16(offset, m_yType);
        offset += 2;

        provider.WriteUInt16(offset, m_pointCount);
        offset += 2;
        provider.WriteUInt16(offset, m_index);
        offset += 2;
        provider.WriteUInt16(offset, m_valuesType);
        offset += 2;
        provider.WriteUInt16(offset, m_reserved);
    }


    /// <summary>
    /// Gets the store size.
    /// </summary>
    /// <param name="version">version.</param>
    public override int GetStoreSize(ExcelVersion version)
    {
        return RecordSize;
    }

    #endregion


    #region Nested Types

    /// <summary>
    /// Type of values in the series.
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// Values repsent dates.
        /// </summary>
        Date,

        /// <summary>
        /// Values represent numbers.
        /// </summary>
        Numeric,

        /// <summary>
        /// Values represent sequence.
        /// </summary>
        Sequence,

        /// <summary>
        /// Values are text.
        /// </summary>
        Text,
    }

    #endregion
}
