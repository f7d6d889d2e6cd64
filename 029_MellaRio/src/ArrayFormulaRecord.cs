/*
 * Reads and writes the ARRAY record, which ties a formula to a rectangular cell range and keeps
 * that formula both as raw bytes and as parsed Ptg tokens. ParseStructure decodes the range
 * through UpdateFormula, then reads the option word, the reserved value, the token length and the
 * tokens. InfillInternalData re-encodes the tokens for the target version and writes everything
 * back, using SerializeFields for the range. The range takes 16 bytes for 2007 and later and 6
 * bytes for 97–2003, and GetStoreSize adds the 10-byte difference.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// ARRAY Record implementation
/// </summary>
[CLSCompliant(false)]
[RecordType( TBIFFRecord.Array )]
internal partial class ArrayFormulaRecord : BiffRecordRaw, 
                            ISizeSetter, 
                             ICloneable, 
                            IPtgWriter, 
                             IRecordStorage
{
    #region Constants
    /// <summary>
    /// The 14 bytes are the fixed part in the 97–2003 layout: 6 range bytes, 2 option bytes, 4
    /// reserved bytes and the 2-byte token length.
    /// </summary>
    private const Int32 DEF_HEADER_SIZE = 14;
    private const Int32 DEF_DATA_SIZE = 14;
    #endregion

    #region Fields
    [FieldLayout( 0, 2 )]
    private Int32 _first_row;

    [FieldLayout( 2, 2 )]
    private Int32 _last_row;


    [FieldLayout( 4, 1 )]
    private Int32 _first_column;

    [FieldLayout( 5, 1 )]
    private Int32 _last_column;

    [FieldLayout( 6, 2 )]
    private UInt16 _temp_options;
    /// <summary>
    /// The two bit fields sit inside the option word at offset 6. On write they are applied over
    /// _temp_options, so they decide bits 0 and 1 whatever the word holds.
    /// </summary>
    [FieldLayout( 6, 0, TFieldType.Bit )]
    private Boolean _always_recalc;
    [FieldLayout( 6, 1, TFieldType.Bit )]
    private Boolean _calc_on_load;

    [FieldLayout( 8, 4, true )]
    private Int32 _reserved;

    [FieldLayout( 12, 2 )]
    private UInt16 _tokens_length;

    /// <summary>
    /// _tokens holds the encoded formula bytes and _formulaPtgs the parsed tokens;
    /// InfillInternalData rebuilds _tokens from _formulaPtgs before writing.
    /// </summary>
    private Byte[] _tokens;

    private Ptg[] _formulaPtgs;
    #endregion

    /// <summary>
    /// Reads the four range bounds starting at iOffset into iRecord and returns the offset just
    /// past them. The 2007-and-later versions use four Int32 values (16 bytes), while 97–2003 uses
    /// two UInt16 rows and two byte columns (6 bytes). Any other version throws
    /// ArgumentOutOfRangeException before anything is read.
    /// </summary>
    public static Int32 UpdateFormula( ISizeSetter iRecord, DataProvider iProvider, Int32 iOffset, ExcelVersion iVer )
    {
        switch ( iVer )
        {
            case ExcelVersion.Version2016:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2007:
                iRecord.SetFirstRow( iProvider.ReadInt32( iOffset ) );
                iOffset += 4;
                iRecord.SetLastRow( iProvider.ReadInt32( iOffset ) );
                iOffset += 4;
                iRecord.SetFirstColumn( iProvider.ReadInt32( iOffset ) );
                iOffset += 4;
                iRecord.SetLastColumn( iProvider.ReadInt32( iOffset ) );
                iOffset += 4;
                break;
            case ExcelVersion.Version97to2003:
                iRecord.SetFirstRow( iProvider.ReadUInt16( iOffset ) );
                iOffset += 2;
                iRecord.SetLastRow( iProvider.ReadUInt16( iOffset ) );
                iOffset += 2;
                iRecord.SetFirstColumn( iProvider.ReadByte( iOffset ) );
                iOffset++;
                iRecord.SetLastColumn( iProvider.ReadByte( iOffset ) );
                iOffset++;
                break;
            default:
                throw new ArgumentOutOfRangeException( "iVer" );
        }
        return iOffset;
    }

    /// <summary>
    /// Writes iRecord's range in the same layout that UpdateFormula reads and returns the offset
    /// past it. In the 97–2003 branch the casts keep only the low bits, so a row of 70000 is
    /// written as 4464 and a column of 300 as 44.
    /// </summary>
    public static Int32 SerializeFields( ISizeSetter iRecord, DataProvider iProvider, Int32 iOffset, ExcelVersion iVer )
    {
        switch ( iVer )
        {
            case ExcelVersion.Version2016:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2007:
                iProvider.WriteInt32( iOffset, iRecord.GetFirstRow() );
                iOffset += 4;
                iProvider.WriteInt32( iOffset, iRecord.GetLastRow() );
                iOffset += 4;
                iProvider.WriteInt32( iOffset, iRecord.GetFirstColumn() );
                iOffset += 4;
                iProvider.WriteInt32( iOffset, iRecord.GetLastColumn() );
                iOffset += 4;
                break;
            case ExcelVersion.Version97to2003:
                iProvider.WriteUInt16( iOffset, ( UInt16 )iRecord.GetFirstRow() );
                iOffset += 2;
                iProvider.WriteUInt16( iOffset, ( UInt16 )iRecord.GetLastRow() );
                iOffset += 2;
                iProvider.WriteByte( iOffset, ( Byte )iRecord.GetFirstColumn() );
                iOffset++;
                iProvider.WriteByte( iOffset, ( Byte )iRecord.GetLastColumn() );
                iOffset++;
                break;
            default:
                throw new ArgumentOutOfRangeException( "iVer" );
        }
        return iOffset;
    }

    #region Properties

    public Int32 GetFirstRow()
    {
        return _first_row;
    }

    public void SetFirstRow( Int32 value )
    {
        _first_row = value;
    }

    public Int32 GetLastRow()
    {
        return _last_row;
    }

    public void SetLastRow( Int32 value )
    {
        _last_row = value;
    }

    public Int32 GetFirstColumn()
    {
        return _first_column;
    }

    public void SetFirstColumn( Int32 value )
    {
        _first_column = value;
    }

    public Int32 GetLastColumn()
    {
        return _last_column;
    }

    public void SetLastColumn( Int32 value )
    {
        _last_column = value;
    }

    public UInt16 GetFormulaLength()
    {
        return _tokens_length;
    }

    public Byte[] GetFormulaBytes()
    {
        return _tokens;
    }

    public void SetFormulaBytes( Byte[] value )
    {
        _tokens = value;
        // A null array sets the length to 0, and the cast to UInt16 means the length only fits
        // arrays of up to 65535 bytes.
        _tokens_length = ( value == null ) ? ( UInt16 )0 : ( UInt16 )value.Length;
    }

    public Ptg[] GetFormulaTokens()
    {
        return _formulaPtgs;
    }

    /// <summary>
    /// Null throws. Otherwise the tokens are encoded in the 2007 format and stored together with
    /// the token array, so both views describe the same formula.
    /// </summary>
    public void SetFormulaTokens( Ptg[] value )
    {
        if ( value == null )
            throw new ArgumentNullException( "FormulaTokens" );
        Int32 tokensArrLength;

        _tokens = FormulaUtil.ToBytesWithLength( value, out tokensArrLength, ExcelVersion.Version2007 );

        _tokens_length = ( UInt16 )tokensArrLength;
        _formulaPtgs = value;
    }

    public Int32 GetReserved()
    {
        return _reserved;
    }

    public override Int32 MinimumRecordSize
    {
        get { return DEF_HEADER_SIZE; }
    }

    public Boolean GetIsShared()
    {
        return _always_recalc;
    }

    public void SetIsShared( Boolean value )
    {
        _always_recalc = value;
    }

    public Boolean GetIsVolatile()
    {
        return _calc_on_load;
    }

    public void SetIsVolatile( Boolean value )
    {
        _calc_on_load = value;
    }

    public UInt16 GetOptions()
    {
        return _temp_options;
    }
    #endregion

    #region Methods

    #region GetStoreSize

    public override Int32 GetStoreSize( ExcelVersion iVersion )
    {
        // For 97–2003 the size is 14 plus the Ptg size. Any other version adds 10 bytes because
        // the range grows from 6 to 16 bytes.
        Int32 iSize = DEF_HEADER_SIZE + DataValidationRecord.GetPtgsSize( _formulaPtgs, iVersion, true );
        if ( iVersion != ExcelVersion.Version97to2003 )
            iSize += 10;
        return iSize;
    }

    #endregion

    #endregion
    #region Constructors
    public ArrayFormulaRecord()
    {
    }

    /// <summary>
    /// Initializes a new <see cref="ArrayFormulaRecord"/> instance.
    /// </summary>
    public ArrayFormulaRecord( Stream iStream, out Int32 iLength )
        : base( iStream, out iLength )
    {
    }

    /// <summary>
    /// Initializes a new <see cref="ArrayFormulaRecord"/> instance.
    /// </summary>
    public ArrayFormulaRecord( Int32 iDataLength )
        : base( iDataLength )
    {
    }
    #endregion

    #region Serialization
    public override void ParseStructure( DataProvider iProvider, Int32 iOffset, Int32 iLen, ExcelVersion iVer )
    {

        iOffset = UpdateFormula( this, iProvider, iOffset, iVer );
        // The whole option word is kept, and its bits 0 and 1 are also read into the two flags
        // from the same offset.
        _temp_options = iProvider.ReadUInt16( iOffset );
        _always_recalc = iProvider.ReadBit( iOffset, 0 );
        _calc_on_load = iProvider.ReadBit( iOffset, 1 );
        iOffset += 2;

        _reserved = iProvider.ReadInt32( iOffset );
        iOffset += 4;

        _tokens_length = iProvider.ReadUInt16( iOffset );
        iOffset += 2;
        // ReadTokensWithOffset parses _tokens_length bytes of tokens. Its arrLength output minus
        // the token start offset sets the size of the raw copy, which ReadArray fills from the
        // same position.
        _formulaPtgs = FormulaUtil.ReadTokensWithOffset( iProvider, iOffset, _tokens_length, out int arrLength, iVer );
        _tokens = new Byte[arrLength - iOffset];
        iProvider.ReadArray( iOffset, _tokens );
    }

    public override void InfillInternalData( DataProvider iProvider, Int32 iOffset, ExcelVersion iVer )
    {
        // The reserved value is written as 0 whatever was parsed.
        _reserved = 0;
        Int32 iStartOffset = iOffset;
        Int32 tokensArrLength;
        // Tokens are re-encoded for iVer here, so any bytes set through SetFormulaBytes are
        // replaced by the encoding of _formulaPtgs.
        _tokens = FormulaUtil.ToBytesWithLength( _formulaPtgs, out tokensArrLength, iVer );
        _tokens_length = ( UInt16 )tokensArrLength;
        iOffset = SerializeFields( this, iProvider, iOffset, iVer );
        iProvider.WriteUInt16( iOffset, _temp_options );
        iProvider.WriteBit( iOffset, _always_recalc, 0 );
        iProvider.WriteBit( iOffset, _calc_on_load, 1 );
        iOffset += 2;
        iProvider.WriteInt32( iOffset, _reserved );
        iOffset += 4;
        iProvider.WriteUInt16( iOffset, _tokens_length );
        iOffset += 2;
        // m_iLength first counts the fixed fields (14 bytes for 97–2003, 24 otherwise) and then
        // adds the token bytes written after them.
        m_iLength = iOffset - iStartOffset;
        tokensArrLength = _tokens.Length;
        iProvider.WriteBytes( iOffset, _tokens, 0, tokensArrLength );
        m_iLength += tokensArrLength;
    }
    #endregion

    /// <summary>
    /// Objects of another type fall back to base.Equals. Two ARRAY records are equal when their
    /// bounds match and Ptg.CompareArrays accepts their tokens; options, the reserved value and the
    /// raw bytes are ignored.
    /// </summary>
    public override Boolean Equals( Object obj )
    {
        ArrayFormulaRecord arr = obj as ArrayFormulaRecord;
        if ( arr == null )
            return base.Equals( obj );
        return arr.GetFirstRow() == GetFirstRow()
            && arr.GetLastRow() == GetLastRow()
            && arr.GetFirstColumn() == GetFirstColumn()
            && arr.GetLastColumn() == GetLastColumn()
            && Ptg.CompareArrays( arr._formulaPtgs, _formulaPtgs );
    }

    public override int GetHashCode()
    {
        Int32 iFirstColumn = GetFirstColumn();

        // Only the four bounds feed the hash, so records that Equals treats as equal always hash
        // the same. Because of XOR, first column 3 with first row 5 collides with first column 5
        // with first row 3.
        return iFirstColumn.GetHashCode() ^ GetFirstRow().GetHashCode() ^ GetLastColumn().GetHashCode() ^ GetLastRow().GetHashCode();
    }

    #region ICloneable Members

    public Object Clone()
    {
        // After base.Clone, both arrays are replaced with ArrayCloner copies so the clone does not
        // keep this record's array references.
        ArrayFormulaRecord record = ( ArrayFormulaRecord )base.Clone();
        record._tokens = ArrayCloner.CloneByteArray( _tokens );
        record._formulaPtgs = ArrayCloner.ClonePtgArray( _formulaPtgs );
        return record;
    }
    #endregion
}
