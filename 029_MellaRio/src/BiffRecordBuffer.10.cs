/*
 * Answers per-cell questions about BIFF records held in a byte buffer and keeps a row's option
 * flags. Each cell query finds the record for a position with LocateRecord, reads its 16-bit
 * record code through dataProvider and classifies it. Formula results are classified by masking
 * the cached 64-bit result, and a following Array or String record is found by stepping past the
 * formula record. WriteRecord stores a new cached number in a formula record, compacts a trailing
 * String record and can insert a record with MoveRecordBlock. Row height, XF index and outline
 * level are kept in height, amds and amdr, and their setters check ranges.
 */
using System;

using System.Collections;
using System.Collections.Generic;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;

/// <remarks>Handles memory representation of records</remarks>
internal partial class BiffRecordBuffer : IDisposable, IRecordStorage, IBiffRecordAccess
{
    #region Constructor

    /// <summary>
    /// Fills the static arrays once for all instances: RecordCodes with the codes of the two
    /// multi-cell record types, and BlankRecordTypes with those two plus their single-cell forms.
    /// </summary>
    static BiffRecordBuffer()
    {
        RecordCodes = new short[] { (short)TBIFFRecord.MulBlank, (short)TBIFFRecord.MulRK };
        BlankRecordTypes = new TBIFFRecord[]
        {
            TBIFFRecord.MulBlank, 
             TBIFFRecord.Blank, TBIFFRecord.MulRK, TBIFFRecord.RK
        };
    }

    #endregion Constructor

    #region Methods
    #region Public

    /// <summary>
    /// A position with no record counts as Blank, and so does any record code not listed below.
    /// When formulaString is true, a Formula record is classified by its cached result through
    /// ReadValueType; otherwise it is reported as plain Formula.
    /// </summary>
    public XlsWorksheet.TRangeValueType GetCellValueType(int pos, bool formulaString)
    {
        bool found;
        int offset = LocateRecord( pos, out found );

        if( !found )
            return XlsWorksheet.TRangeValueType.Blank;

        // The first 16 bits at the record offset hold the record code.
        TBIFFRecord rec = (TBIFFRecord)dataProvider.ReadInt16( offset );

        switch( rec )
        {
            case TBIFFRecord.RString:
            case TBIFFRecord.LabelSST:
            case TBIFFRecord.Label:
                return XlsWorksheet.TRangeValueType.String;
            case TBIFFRecord.Number:
            case TBIFFRecord.MulRK:
            case TBIFFRecord.RK:
                return XlsWorksheet.TRangeValueType.Number;
            case TBIFFRecord.Formula:
            {
                if (formulaString)
                    return ReadValueType( offset );

                return XlsWorksheet.TRangeValueType.Formula;
            }
            case TBIFFRecord.BoolErr:
                int flags = BoolErrRecord.ReadFlagValue( dataProvider, offset, Version );

                // A high byte of zero in the flags means Boolean, and any other value means Error.
                // For example, 0x0001 gives Boolean and 0x0101 gives Error.
                if ( ( flags & 0xFF00 ) == 0 )
                    return XlsWorksheet.TRangeValueType.Boolean;
                else
                    return XlsWorksheet.TRangeValueType.Error;
            default:
                return XlsWorksheet.TRangeValueType.Blank;
        }

    }


    /// <summary>
    /// Returns Formula OR-ed with the kind of the cached result. The mask keeps only the top 16
    /// bits and the lowest byte of the 64-bit result. All ones in the top 16 bits mark a
    /// non-numeric result, and the low byte picks its kind.
    /// </summary>
    private XlsWorksheet.TRangeValueType ReadValueType(int offset)
    {
        XlsWorksheet.TRangeValueType result = XlsWorksheet.TRangeValueType.Formula;
        // For example, a raw result of 0xFFFF0000ABCD0102 masks to 0xFFFF000000000002, which gives
        // Formula with Error.
        ulong calcFlags = (ulong)FormulaRecord2.ReadInt64Result( dataProvider, offset, Version ) & 0xFFFF0000000000FFUL;

        switch( calcFlags )
        {
            case 0xFFFF000000000001UL:
                result |= XlsWorksheet.TRangeValueType.Boolean;
                break;
            case 0xFFFF000000000002UL:
                result |= XlsWorksheet.TRangeValueType.Error;
                break;
            // Low byte 3 leaves the result as plain Formula with no extra kind.
            case 0xFFFF000000000003UL:
                break;
            default:
            {
                // The formula record's length sits at offset+2, so the next record starts at
                // offset+4+len. The bounds check stops a read past dataLength when the formula is
                // the last record, and in that case the result is Number.
                int len = dataProvider.ReadInt16( offset + 2 );
                result |= ( ( ( offset + 4 + len ) < dataLength ) &&
                    ( dataProvider.ReadInt16( offset + 4 + len ) == 0x0207 ) ) ?	// short string present?
                    XlsWorksheet.TRangeValueType.String :		// -> it's a string result
                    XlsWorksheet.TRangeValueType.Number;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns true only when a record exists at pos and its code is Formula.
    /// </summary>
    public bool HasFormula(int pos)
    {
        bool found;
        int offset = LocateRecord( pos, out found );

        if( !found )
            return false;

        TBIFFRecord rec = (TBIFFRecord)dataProvider.ReadInt16( offset );

        return rec == TBIFFRecord.Formula;
    }

    /// <summary>
    /// An array formula is a Formula record directly followed by an Array record, so this steps
    /// past the formula with SkipRecord and checks the next code.
    /// </summary>
    public bool HasArrayFormula( int pos )
    {
        bool found;
        int offset = LocateRecord( pos, out found );

        if( !found )
            return false;

        TBIFFRecord rec = (TBIFFRecord)dataProvider.ReadInt16( offset );

        if( rec != TBIFFRecord.Formula )
            return false;

        offset = SkipRecord( offset );
        // If the formula is the last record, no Array record can follow it.
        if( offset >= dataLength )
            return false;

        rec = (TBIFFRecord)dataProvider.ReadInt16( offset );
        return rec == TBIFFRecord.Array;
    }


    #region Error
    /// <summary>
    /// Returns null for an error code that is not in FormulaUtil.ErrorCodeToName. The Contains
    /// check runs before the lookup.
    /// </summary>
    internal string GetErrorName(int error)
    {
        IDictionary hash = FormulaUtil.ErrorCodeToName;
        if(!hash.Contains(error))
            return null;
        else
            return (string)hash[error];
    }

    /// <summary>
    /// Stores only the workbook and sheet index. The worksheet is set separately through
    /// AttachWorksheet.
    /// </summary>
    internal void Attach(XlsWorkbook workbook, int sheetIndex)
    {
        this.workbook = workbook;
        this.sheetIndex = sheetIndex;
    }

    internal void AttachWorksheet(IInternalWorksheet sheet)
    {
        worksheet = sheet;
    }

    #endregion Error


    #region Storable

    /// <summary>
    /// Expects a formula record at pos and throws ApplicationException when no record is there.
    /// After writing the cached number, it moves past the formula record and past an Array record
    /// if one follows, then calls CompactRecords on a String record found there. If obj is given,
    /// its store size plus 4 header bytes is passed with it to MoveRecordBlock at that offset.
    /// </summary>
    [CLSCompliant(false)]
    internal void WriteRecord(int pos, double number, BiffRecordWriter obj, int summaryLength)
    {
        bool found;
        int offset = LocateRecord( pos, out found );
        TBIFFRecord type;

        if( !found )
            throw new ApplicationException( MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b( "", 18 ) );

        FormulaRecord2.WriteResultValue( dataProvider, offset, Version, number );
        // The length field at offset+2 does not include the 4-byte header. For example, a length
        // of 20 puts the next record at offset+24.
        offset += dataProvider.ReadInt16( offset + 2 ) + 4;

        // When the formula is the last record, nothing follows it to check or compact.
        if( offset < dataLength )
        {
            type = (TBIFFRecord)dataProvider.ReadInt16( offset );
            if( type == TBIFFRecord.Array )
            {
                offset = SkipRecord( offset );
                type = (TBIFFRecord)dataProvider.ReadInt16( offset );
            }
            if( type == TBIFFRecord.String )
                CompactRecords( offset );
        }

        if( obj != null )
        {
            int objSize = obj.GetStoreSize( Version ) + 4;
            MoveRecordBlock( offset, 0, objSize, obj, summaryLength );
        }
    }



    /// <summary>
    /// The setter throws ArgumentOutOfRangeException for values above 8190 and accepts 8190 itself.
    /// </summary>
    public ushort Height
    {
        get	{	return height;		}


        set	{ if( value > 8190 )	throw new ArgumentOutOfRangeException( "value" );
            height = value;		}

    }

    /// <summary>
    /// Stored in amds. Any value other than 15 also sets the Formatted flag, and setting 15 does
    /// not clear that flag.
    /// </summary>
    public ushort XfIndex
    {
        get	{	return amds;		}
        set
        {
            amds = value;
            if( value != 15 )
                SetFormatted( true );
        }
    }
    #endregion Storable

    #region Row options

    /// <summary>
    /// The level sits in the low three bits of amdr, so it ranges from 0 to 7, and the setter
    /// throws above 7. For example, amdr 0x15 set to level 3 becomes 0x10 | 3 = 0x13, and the other
    /// bits are kept.
    /// </summary>
    public ushort ColumnOutlineLevel
    {
        get	{	return ( ushort ) ( ( int ) amdr & CellFlagsMask );		}
        set	{ if( value > 7 )	throw new ArgumentOutOfRangeException();
            int opt = ( int ) amdr;
            opt &= ~CellFlagsMask;
            opt |= value & CellFlagsMask;
            amdr = ( RowOptions.OptionFlags ) opt;
        }
    }

    /// <summary>
    /// Each flag below pairs a getter that tests one amdr bit with a Set method that sets or clears
    /// only that bit.
    /// </summary>
    public bool IsCollapsed
    {
        get	{	return ( amdr & RowOptions.OptionFlags.Colapsed ) != 0;		}
    }

    public void SetCollapsed( bool value )
    {
        if( value )
            amdr |= RowOptions.OptionFlags.Colapsed;
        else
            amdr &= ~RowOptions.OptionFlags.Colapsed;
    }

    public bool IsZeroHeight
    {
        get	{	return ( amdr & RowOptions.OptionFlags.ZeroHeight ) != 0;		}
    }

    public void SetZeroHeight( bool value )
    {
        if( value )
            amdr |= RowOptions.OptionFlags.ZeroHeight;
        else
            amdr &= ~RowOptions.OptionFlags.ZeroHeight;
    }

    public bool IsBadFontHeight
    {
        get	{	return ( amdr & RowOptions.OptionFlags.BadFontHeight ) != 0;		}
    }

    public void SetBadFontHeight( bool value )
    {
        if( value )
            amdr |= RowOptions.OptionFlags.BadFontHeight;
        else
            amdr &= ~RowOptions.OptionFlags.BadFontHeight;
    }

    public bool IsFormatted
    {
        get	{	return ( amdr & RowOptions.OptionFlags.Formatted ) != 0;		}
    }

    public void SetFormatted( bool value )
    {
        if( value )
            amdr |= RowOptions.OptionFlags.Formatted;
        else
            amdr &= ~RowOptions.OptionFlags.Formatted;
    }

    public bool HasSpaceAbove
    {
        get	{	return ( amdr & RowOptions.OptionFlags.SpaceAbove ) != 0;		}
    }

    public void SetSpaceAbove( bool value )
    {
        if( value )
            amdr |= RowOptions.OptionFlags.SpaceAbove;
        else
            amdr &= ~RowOptions.OptionFlags.SpaceAbove;
    }

    public bool HasSpaceBelow
    {
        get	{	return ( amdr & RowOptions.OptionFlags.SpaceBelow ) != 0;		}
    }

    public void SetSpaceBelow( bool value )
    {
        if( value )
            amdr |= RowOptions.OptionFlags.SpaceBelow;
        else
            amdr &= ~RowOptions.OptionFlags.SpaceBelow;
    }

    public bool ShowOutlineGroups
    {
        get	{	return ( amdr & RowOptions.OptionFlags.ShowOutlineGroups ) != 0;		}
    }

    public void SetShowOutlineGroups( bool value )
    {
        if( value )
            amdr |= RowOptions.OptionFlags.ShowOutlineGroups;
        else
            amdr &= ~RowOptions.OptionFlags.ShowOutlineGroups;
    }

    #endregion Row options

    #region IBiffRecordAccess

    /// <summary>
    /// Both accessors of this explicit interface member throw NotSupportedException.
    /// </summary>
    ushort IBiffRecordAccess.SubrecordPretendedLength
    {
        get
        {
            throw new NotSupportedException();
        }

        set
        {
            throw new NotSupportedException();
        }


    }

    #endregion IBiffRecordAccess


    #endregion Public
    #region Private

    private const int CellFlagsMask = 0x07;

    public delegate void RecordHandler(TBIFFRecord recType, int offset, object data);

    /// <summary>
    /// The values are distinct bits, so several options can be combined in one value.
    /// </summary>
    [Flags]
    private enum StorageOptions
    {
        None = 0x00,
        HasRKBlank = 0x01,
        HasMultiRKBlank = 0x02,
        Disposed = 0x04
    }
    private delegate int RecordAction( object record );

    #endregion Private
    #endregion Methods

    #region Private classes
    /// <summary>
    /// Holds a position together with an XF index. OffsetRange below holds a position together with
    /// a first column.
    /// </summary>
    private class IndexRange
    {
        public int pos;
        public int xfIndex;
    }
    private class OffsetRange
    {
        public int pos, colFirst;
    }

    #endregion
}
