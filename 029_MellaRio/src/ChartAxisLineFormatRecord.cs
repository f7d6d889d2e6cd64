/*
 * Holds a chart record whose whole body is one two-byte value, exposed as an
 * AxisLineIdentifierType. ParseStructure reads that value, and InfillInternalData masks it,
 * records the stored length and writes it back. The record therefore takes DEF_RECORD_SIZE bytes
 * in every Excel version.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core;

[RecordType(TBIFFRecord.ChartAxisLineFormat)]
[CLSCompliant(false)]
internal class ChartAxisLineFormatRecord : BiffRecordRaw, IRecordStorage
{
    public const int               DEF_RECORD_SIZE = 2;
    #region Variables
    /// <summary>
    /// FieldLayout places this field at byte offset 0 with a length of 2, which covers the entire
    /// record body.
    /// </summary>
    [FieldLayout( 0, 2 )]
    private UInt16      axlt;
    #endregion

    #region Properties
    public AxisLineIdentifierType AxisLineIdentifierType
    {
        get
        {
            // The enum cast is unchecked, so a raw value with no matching member is returned
            // unchanged.
            return (AxisLineIdentifierType)axlt;
        }
        set
        {
            axlt = (UInt16)value;
        }
    }
    #endregion


    #region Methods
    #region BiffRecordRaw impelementation

    public override int GetStoreSize(ExcelVersion version)
    {
        return DEF_RECORD_SIZE;
    }

    public override int MaximumRecordSize => RecordSize;
    public int RecordSize
    {
        get
        {
            return DEF_RECORD_SIZE;
        }
    }

    public override int MinimumRecordSize => MinimumSize;
    public int MinimumSize
    {
        get
        {
            return DEF_RECORD_SIZE;
        }
    }

    /// <summary>
    /// Only the two bytes at offset are read; recordsize is not consulted.
    /// </summary>
    public override void ParseStructure( DataProvider provider, int offset, int recordsize, ExcelVersion ver )//file reading
    {
        axlt = provider.ReadUInt16(offset);
    }

    public override void InfillInternalData( DataProvider provider , int offset , ExcelVersion ver )  // file writing
    {
        // Only the two low bits are kept before writing, so a stored value of 5 is written as 1.
        axlt &= 0x3;
        m_iLength = GetStoreSize(ver);
        provider.WriteUInt16(offset , axlt);
    }
    #endregion
    #endregion

    #region Constructors
    public ChartAxisLineFormatRecord()
    {
    }

    #region with parameters
    public ChartAxisLineFormatRecord(Stream stream, out int length)
        : base(stream, out  length)
    {
    }

    public ChartAxisLineFormatRecord(int globalVersion)
        : base(globalVersion)
    {
    }
    #endregion
    #endregion 
}
