/*
 * Holds a single UInt16 count as a fixed 2-byte record. New instances start at 100, ParseStructure
 * replaces the count with the value read at the record's offset, and InfillInternalData writes it
 * back and sets the length to 2.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant( false )]
[RecordType( TBIFFRecord.CalCount )]
internal class CalcCountRecord : BiffRecordRaw
{
    #region Fields
    [FieldLayout( 0, 2 )]
    private ushort _calCount = 100;
    #endregion

    #region Constants
    const Int32 DEF_RECORD_SIZE = 2;
    #endregion

    #region Properties
    public ushort GetCount()
    {
        return _calCount;
    }

    public void SetCount( ushort value )
    {
        _calCount = value;
    }

    public override Int32 MinimumRecordSize
    {
        get { return DEF_RECORD_SIZE; }
    }

    /// <summary>
    /// Minimum and maximum are both 2, so the record always has a fixed size.
    /// </summary>
    public override Int32 MaximumRecordSize
    {
        get { return DEF_RECORD_SIZE; }
    }
    #endregion

    #region Constructors
    public CalcCountRecord()
    {

    }

    /// <summary>
    /// Initializes a new <see cref="CalcCountRecord"/> instance.
    /// </summary>
    public CalcCountRecord( Stream iStream, out Int32 iLength )
        : base( iStream, out iLength )
    {
    }

    /// <summary>
    /// Initializes a new <see cref="CalcCountRecord"/> instance.
    /// </summary>
    /// <param name="iDataLength"> Record data length.</param>
    public CalcCountRecord( Int32 iDataLength )
        : base( iDataLength )
    {
    }
    #endregion

    public override void ParseStructure( DataProvider iProvider, Int32 iOffset, Int32 iLen, ExcelVersion iVer )
    {
        // iLen is not consulted; exactly two bytes are read at iOffset.
        _calCount = iProvider.ReadUInt16( iOffset );
    }

    public override void InfillInternalData( DataProvider iProvider, Int32 iOffset, ExcelVersion iVer )
    {
        m_iLength = DEF_RECORD_SIZE;
        iProvider.WriteUInt16( iOffset, _calCount );
    }
}
