/*
 * Holds a chart record whose body is one unsigned 16-bit unit count at offset 0, read by
 * ParseStructure and written back by InfillInternalData.
 */
using System;
using System.IO;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents a number of X units where a mouse has to be clicked/dragged before chart position moves.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartUnits)]
internal class ChartUnitsRecord : BiffRecordRaw
{
    #region Constants

    /// <summary>
    /// Both the minimum and the maximum record size return this, so a valid body is exactly two
    /// bytes.
    /// </summary>
    public const int DataLength = 2;
    
    #endregion
    
    #region Fields

    [FieldLayout(0, 2)]
    private ushort m_units;

    #endregion
    
    #region Constructors

    public ChartUnitsRecord() { }

	public ChartUnitsRecord( Stream iStream, out int iTotalRead )
		: base( iStream, out iTotalRead ) { }

	public ChartUnitsRecord( int iLength )
		: base( iLength ) { }
    #endregion
  
    #region Properties

    /// <summary>
    /// Gets number of units.
    /// </summary>
    public ushort GetUnits()
    {
        return m_units;
    }

    public override int MinimumRecordSize => GetFixedSize();
    public int GetFixedSize()
    {
        return DataLength;
    }

    public override int MaximumRecordSize => GetMaximumLength();
    public int GetMaximumLength()
    {
        return DataLength;
    }

    #endregion

    #region Overrides

    public override void ParseStructure( DataProvider iDataProvider, int iOffset, int iLengthToCover, ExcelVersion iVersion )
    {
        // Reads only the first two bytes; iLengthToCover is not consulted.
        m_units = iDataProvider.ReadUInt16( iOffset );
    }

    public override void InfillInternalData( DataProvider iDataProvider, int iOffset, ExcelVersion iVersion )
    {
        iDataProvider.WriteUInt16( iOffset, m_units );
        // Records the written length so the stored body size is two bytes after writing.
        m_iLength = DataLength;
    }


    #endregion
}
