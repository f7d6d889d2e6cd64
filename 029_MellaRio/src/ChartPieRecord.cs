/*
 * Reads and writes a fixed 18-byte chart record of pie split settings: a type byte, a flag byte,
 * five UInt16 values, an Int32 and an option word. ParseStructure and InfillInternalData use
 * matching hard-coded offsets. Bit 0 of the bytes at offsets 1 and 16 is kept both inside the raw
 * value and as a separate Boolean. The Boolean behind GetIsInitialized is neither parsed nor
 * written and lives only in memory.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// ChartPieRecord implementation
/// </summary>
[CLSCompliant( false )]
[RecordType( TBIFFRecord.ChartBoppop )]
internal class ChartPieRecord : BiffRecordRaw, IRecordStorage
{
    #region Constants
    /// <summary>
    /// 18 is 1 + 1 + 5×2 + 4 + 2, the sum of the field sizes from offset 0 through offset 16.
    /// </summary>
    const ushort DEF_RECORD_SIZE = 18;
    #endregion

    #region Fields
    [FieldLayout( 0, 1 )]
    private byte _value;

    [FieldLayout( 1, 1 )]
    private byte _split_value;
    [FieldLayout( 1, 0, TFieldType.Bit )]
    private bool _automatic_number_split;

    [FieldLayout( 2, 2 )]
    private ushort _split_type;

    [FieldLayout( 4, 2 )]
    private ushort _split_value_other;

    [FieldLayout( 6, 2 )]
    private ushort _split_value_percentage;

    [FieldLayout( 8, 2 )]
    private ushort _split_value_value;

    [FieldLayout( 10, 2 )]
    private ushort _include_shape_values;

    [FieldLayout( 12, 4, true )]
    private int _child_chart_size_percentage;

    [FieldLayout( 16, 2 )]
    private ushort _options_flags;

    #region private temp field
    [FieldLayout( 16, 0, TFieldType.Bit )]
    private bool _use_appearance_of_second_chart;

    private bool _last;

    #endregion

    #endregion

    #region Properties
    /// <summary>
    /// The byte is cast straight to the enum, so a value with no named member passes through
    /// unchanged.
    /// </summary>
    public MellaRio.ChartPieType GetPieType()
    {
        return ( MellaRio.ChartPieType )_value;
    }

    public void SetPieType( MellaRio.ChartPieType value )
    {
        _value = ( byte )value;
    }

    public bool GetShowLeaderLines()
    {
        return _automatic_number_split;
    }

    public void SetShowLeaderLines( bool value )
    {
        _automatic_number_split = value;
    }

    public MellaRio.SplitType GetSplitType()
    {
        return ( MellaRio.SplitType )_split_type;
    }

    public void SetSplitType( MellaRio.SplitType value )
    {
        _split_type = ( ushort )value;
    }

    public ushort GetFirstValue()
    {
        return _split_value_other;
    }

    public void SetFirstValue( ushort value )
    {
        if( value != _split_value_other )
            _split_value_other = value;
    }

    public ushort GetSecondValue()
    {
        return _split_value_percentage;
    }

    public void SetSecondValue( ushort value )
    {
        if( value != _split_value_percentage )
            _split_value_percentage = value;
    }

    public ushort GetThirdValue()
    {
        return _split_value_value;
    }

    public void SetThirdValue( ushort value )
    {
        if( value != _split_value_value )
            _split_value_value = value;
    }

    public ushort GetFourthValue()
    {
        return _include_shape_values;
    }

    public void SetFourthValue( ushort value )
    {
        if( value != _include_shape_values )
            _include_shape_values = value;
    }

    public int GetThreshold()
    {
        return _child_chart_size_percentage;
    }

    public void SetThreshold( int value )
    {
        if( value != _child_chart_size_percentage )
            _child_chart_size_percentage = value;
    }

    public bool GetHasFlag()
    {
        return _use_appearance_of_second_chart;
    }

    public void SetHasFlag( bool value )
    {
        _use_appearance_of_second_chart = value;
    }

    public bool GetIsInitialized()
    {
        return _last;
    }

    public void SetIsInitialized( bool value )
    {
        _last = value;
    }

    #endregion

    #region Ctor

    public ChartPieRecord()
    {
    }

    /// <summary>
    /// Initializes a new <see cref="ChartPieRecord"/> instance.
    /// </summary>
    public ChartPieRecord( Stream iStream, out int iLength )
        : base( iStream, out iLength )
    {
    }

    public ChartPieRecord( int iDataLength )
        : base( iDataLength )
    {
    }
    #endregion

    #region ParseStructure

    public override void ParseStructure( DataProvider iProvider, int iOffset, int iLen, ExcelVersion iVer )
    {
        _value = iProvider.ReadByte( iOffset );
        // The full byte at offset 1 is stored, and its bit 0 is read again into the Boolean.
        _split_value = iProvider.ReadByte( iOffset + 1 );
        _automatic_number_split = iProvider.ReadBit( iOffset + 1, 0 );

        _split_type = iProvider.ReadUInt16( iOffset + 2 );
        _split_value_other = iProvider.ReadUInt16( iOffset + 4 );
        _split_value_percentage = iProvider.ReadUInt16( iOffset + 6 );
        _split_value_value = iProvider.ReadUInt16( iOffset + 8 );
        _include_shape_values = iProvider.ReadUInt16( iOffset + 10 );
        // The Int32 at offset 12 fills the four bytes up to the option word at 16.
        _child_chart_size_percentage = iProvider.ReadInt32( iOffset + 12 );
        _options_flags = iProvider.ReadUInt16( iOffset + 16 );
        _use_appearance_of_second_chart = iProvider.ReadBit( iOffset + 16, 0 );
    }
    #endregion

    #region InfillInternalData

    public override void InfillInternalData( DataProvider iProvider, int iOffset, ExcelVersion iVer )
    {
        // Masking keeps only bit 0 of the raw flag byte and the option word, so any other bits
        // read from a file are dropped on write and stay cleared in the fields. For example, a
        // parsed flag byte of 0x05 becomes 0x01. WriteBit then sets bit 0 from the Boolean, which
        // decides the final bit.
        _options_flags &= 0x1;
        _split_value &= 0x1;
        iProvider.WriteByte( iOffset, _value );
        iProvider.WriteByte( iOffset + 1, _split_value );
        iProvider.WriteBit( iOffset + 1, _automatic_number_split, 0 );

        iProvider.WriteUInt16( iOffset + 2, _split_type );
        iProvider.WriteUInt16( iOffset + 4, _split_value_other );
        iProvider.WriteUInt16( iOffset + 6, _split_value_percentage );
        iProvider.WriteUInt16( iOffset + 8, _split_value_value );
        iProvider.WriteUInt16( iOffset + 10, _include_shape_values );
        iProvider.WriteInt32( iOffset + 12, _child_chart_size_percentage );
        iProvider.WriteUInt16( iOffset + 16, _options_flags );
        iProvider.WriteBit( iOffset + 16, _use_appearance_of_second_chart, 0 );

        // The length is always 18, matching GetStoreSize.
        m_iLength = DEF_RECORD_SIZE;
    }
    #endregion

    #region GetStoreSize

    /// <summary>
    /// The size does not depend on the version.
    /// </summary>
    public override int GetStoreSize( ExcelVersion iVersion )
    {
        return DEF_RECORD_SIZE;
    }
    #endregion
}
