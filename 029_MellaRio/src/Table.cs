/*
 * Holds one worksheet's cells as a sparse array of per-row record buffers, indexed by zero-based
 * row, and tracks the lowest and highest filled row in _firstRow and _lastRow (-1 when empty).
 * Rows come from ParseTable, which follows DBCELL offsets in the BIFF stream and fills buffers
 * through the two ProcessRecordCollection overloads, or from GetOrCreateRow, SetRow, the indexer
 * and cloning. Most bulk operations walk only the rows between the two bounds and hand each
 * non-null buffer one buffer handle from the application. Shared formula ranges found while
 * loading wait in a dictionary until ApplySharedFormulas writes them into the covered rows and
 * drops the dictionary. The 1-based cell accessors near the end subtract one from row and column
 * before reaching a buffer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

internal class Table : ICloneable, IDisposable
{
        /// <summary>
        /// Row capacity of the table; index checks in the indexer and ContainsRecord compare
        /// against it, and Dispose sets it to -1.
        /// </summary>
        private int _count;
        /// <summary>
        /// Makes Dispose run its cleanup only once, whether it is called directly or from the
        /// finalizer.
        /// </summary>
        private bool _bIsDisposed;
        /// <summary>
        /// Shared formula ranges keyed by a cell key from CellAddressEncoder; null until first
        /// needed and set back to null by ApplySharedFormulas.
        /// </summary>
        private Dictionary<long , CellRangeInfo> _sharedFormulas;
        private XlsWorkbook _book;
        private IInternalWorksheet _sheet;
        private TableRows _rows = new TableRows();
        /// <summary>
        /// -1 in _firstRow and _lastRow means no row is filled; loops that start here then do
        /// nothing or rely on that guard.
        /// </summary>
        private int _firstRow = -1;
        private int _lastRow = -1;

        /// <summary>
        /// Creates an empty table with room for count rows; the workbook is read from the sheet, so
        /// sheet must not be null.
        /// </summary>
        internal Table( int count , IInternalWorksheet sheet )
        {
                _sheet = sheet;
                _book = sheet.ParentWorkbook;
                _count = count;
        }

        /// <summary>
        /// Copy constructor: when bCopyRows is set it copies the row bounds and duplicates every
        /// non-null row from 0 to _count - 1 on this workbook's heap, so the copy owns its own
        /// buffers; otherwise the new table starts empty with the same capacity.
        /// </summary>
        internal Table( Table source , bool bCopyRows , IInternalWorksheet sheet )
        {
                _count = source._count;
                _sheet = sheet;
                _book = sheet.ParentWorkbook;
                if ( bCopyRows )
                {
                        _firstRow = source._firstRow;
                        _lastRow = source._lastRow;
                        for ( int iLoop = 0 ; iLoop < _count ; iLoop++ )
                        {
                                BiffRecordBuffer row = source.Rows.GetRow( iLoop );
                                if ( row == null )
                                        continue;
                                _rows.SetRow( iLoop , (BiffRecordBuffer)row.Duplicate( _book.HeapHandle ) );
                        }
                }
        }

        /// <summary>
        /// Disposes every row buffer between the bounds, then clears the bounds, count, rows,
        /// workbook and shared formula map, so any later member that touches _rows or _book fails.
        /// </summary>
        public void Dispose()
        {
                if ( !_bIsDisposed )
                {
                        if ( _firstRow >= 0 )
                        {
                                for ( int iLoop = _firstRow ; iLoop <= _lastRow ; iLoop++ )
                                {
                                        BiffRecordBuffer row = _rows.GetRow( iLoop );
                                        if ( row != null )
                                                row.Dispose();
                                }
                        }
                        _firstRow = -1;
                        _lastRow = -1;
                        _count = -1;
                        _rows = null;
                        _bIsDisposed = true;
                        _book = null;
                        if ( _sharedFormulas != null )
                        {
                                _sharedFormulas.Clear();
                                _sharedFormulas = null;
                        }
                        GC.SuppressFinalize(this);
                }
        }
        /// <summary>
        /// Finalizer path; Dispose calls GC.SuppressFinalize, so this runs only when Dispose was
        /// never called.
        /// </summary>
        ~Table()
        {
                Dispose();
        }
        /// <summary>
        /// Deep copy bound to the same worksheet, built by the copy constructor with bCopyRows
        /// true.
        /// </summary>
        public virtual object Clone()
        {
                return new Table(this , true , _sheet  );
        }
        /// <summary>
        /// Deep copy whose rows are duplicated into the workbook of the given sheet instead of this
        /// one.
        /// </summary>
        public virtual object Clone(IInternalWorksheet sheet)
        {
                return new Table(this , true , sheet );
        }
        internal ApplicationImplementation App
        {
                get { return _book.AppImplementation; }
        }

        public TableRows Rows
        {
                get { return _rows; }
        }
        /// <summary>
        /// Setting the count resizes row storage and pulls both bounds down to the new value; for
        /// example, with bounds 5..50, Count = 20 leaves bounds 5..20.
        /// </summary>
        public int Count
        {
                get { return _count; }
                set
                {
                        _count = value;
                        _rows.SetCapacity( value );
                        _lastRow = Math.Min( _lastRow, value );
                        _firstRow = Math.Min( _firstRow, value );
                }
        }
        public int FirstRow
        {
                get { return _firstRow; }
        }
        public int LastRow
        {
                get { return _lastRow; }
        }

        /// <summary>
        /// Zero-based access by row (index1) and column (index2). Get returns null for a row
        /// outside 0.._count - 1 or one with no buffer. Set throws for an out-of-range row, creates
        /// the row only when the value is not null, attaches the buffer to the workbook and sheet
        /// before writing, and casts the value to BiffRecord2.
        /// </summary>
        public object this[ int index1 , int index2 ]
        {
                get
                {
                        BiffRecordBuffer row;
                        if ( index1 >= 0 && index1 < _count )
                                row = Rows.GetRow( index1 );
                        else
                                return null;
                        if ( row != null )
                                return row.ReadRecord( index2 , App.GetBufferHandle() );
                        return null;
                }
                set
                {
                        if ( index1 < 0 || index1 >= _count )
                        {
                                throw new ArgumentOutOfRangeException();
                        }
                        // Passing value != null as bCreate means assigning null to a missing row
                        // creates nothing and writes nothing.
                        BiffRecordBuffer row = GetOrCreateRow( index1, _sheet.DefaultPrintRowHeight, value != null, _book.Version );
                        if ( row != null )
                        {
                                row.Attach( _book , index1 );
                                row.AttachWorksheet( _sheet );
                                row.WriteRecord( index2 , (BiffRecord2)value , App.GetBufferHandle() );
                        }
                }
        }
        /// <summary>
        /// Created on first access, so callers that only need the count should use
        /// SharedFormulaCount, which never allocates.
        /// </summary>
        public Dictionary<long , CellRangeInfo> SharedFormulas
        {
                get
                {
                        if ( _sharedFormulas == null )
                                _sharedFormulas = new Dictionary<long , CellRangeInfo>();
                        return _sharedFormulas;
                }
        }
        private int SharedFormulaCount
        {
                get
                {
                        if ( _sharedFormulas == null )
                                return 0;
                        return _sharedFormulas.Count;
                }
        }
        public XlsWorkbook Book
        {
                get { return _book; }
        }

        /// <summary>
        /// Disposes and unsets every row between the bounds; the bounds themselves keep their
        /// values.
        /// </summary>
        public void Clear()
        {
                if ( _firstRow == -1 )
                        return;
                for ( int iLoop = _firstRow; iLoop <= _lastRow; iLoop++ )
                {
                        BiffRecordBuffer row = _rows.GetRow( iLoop );
                        _rows.SetRow( iLoop , null );
                        if ( row != null )
                                row.Dispose();
                }
        }

        /// <summary>
        /// Builds an empty row buffer with the workbook's default XF index; 97-2003 rows get
        /// setting 4 and 2007, 2010 and 2013 rows get setting 8, and any other version throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public virtual BiffRecordBuffer CreateRow( int iRowIndex , int iHeight , ExcelVersion version )
        {
                BiffRecordBuffer row = new BiffRecordBuffer( iRowIndex , iHeight , _book.DefaultXFIndex );
                switch ( version )
                {
                        case ExcelVersion.Version97to2003:
                                row.ApplyVersionSettings( 4 , App.GetBufferHandle() , version );
                                break;
                        case ExcelVersion.Version2007:
                        case ExcelVersion.Version2010:
                        case ExcelVersion.Version2013:
                                row.ApplyVersionSettings( 8 , App.GetBufferHandle() , version );
                                break;
                        default:
                                throw new ArgumentOutOfRangeException();
                }
                return row;
        }

        /// <summary>
        /// Reports whether a zero-based cell holds a record; false for a row out of range, missing
        /// storage, or an absent row, with no exception.
        /// </summary>
        public bool ContainsRecord( int iRow , int iColumn )
        {
                if ( iRow < 0 || iRow >= _count )
                        return false;
                if ( _rows == null )
                        return false;
                BiffRecordBuffer row = _rows.GetRow( iRow );
                if ( row == null )
                        return false;
                return row.TryFindRecord( iColumn );
        }

        /// <summary>
        /// Finds the array formula behind a formula cell: only a Formula record whose token list is
        /// exactly one ExpTableToken qualifies, and that token's row and column give the cell whose
        /// array record is read. Any other record returns null; a null record throws.
        /// </summary>
        [CLSCompliant(false)]
        internal ArrayFormulaRecord GetArrayRecord( BiffRecord2 record )
        {
                if ( record == null )
                        throw new ArgumentNullException();
                if ( record.TypeCode != TBIFFRecord.Formula )
                        return null;
                FormulaRecord formula = (FormulaRecord)record;
                Ptg[] tokens = formula.Tokens();
                if ( tokens == null || tokens.Length != 1 )
                        return null;
                ExpTableToken token = tokens[0] as ExpTableToken;
                if ( token == null )
                        return null;
                int iRow = token.GetRow();
                int iColumn = token.GetColumn();
                BiffRecordBuffer row = Rows.GetRow( iRow );
                if ( row == null )
                        return null;
                return row.ReadFormulaAt( iColumn );
        }

        /// <summary>
        /// Widens the filled-row bounds to include iRow; the first call on an empty table sets both
        /// to iRow. For example, bounds 3..7 and iRow 10 give 3..10; the bounds never shrink here.
        /// </summary>
        public void UpdateRowBounds( int iRow )
        {
                if ( _firstRow < 0 )
                {
                        _firstRow = iRow;
                        _lastRow = iRow;
                        return;
                }
                _firstRow = Math.Min( _firstRow , iRow );
                _lastRow = Math.Max( _lastRow , iRow );
        }

        /// <summary>
        /// Stores a row, including null, and widens the bounds to cover it; Clear(int) relies on
        /// this and then narrows the bounds again itself.
        /// </summary>
        public void SetRow( int iRow , BiffRecordBuffer row )
        {
                Rows.SetRow( iRow , row );
                UpdateRowBounds( iRow );
        }

        /// <summary>
        /// Forwards the reference update to every filled row with one buffer handle and the
        /// workbook, so formulas in all rows are adjusted together; an empty table is skipped.
        /// </summary>
        public void UpdateFormulaReferences( int iSourceSheet , int iDestSheet , Rectangle sourceRect , int iSheetIndex , Rectangle destRect )
        {
                if ( _firstRow < 0 )
                        return;
                if ( _rows == null )
                        return;
                int iHandle = App.GetBufferHandle();
                for ( int iLoop = _firstRow ; iLoop <= _lastRow ; iLoop++ )
                {
                        BiffRecordBuffer row = _rows.GetRow( iLoop );
                        if ( row == null )
                                continue;
                        row.UpdateFormulaReferences( iSourceSheet , iDestSheet , sourceRect , iSheetIndex , destRect , iHandle , _book );
                }
        }

        /// <summary>
        /// Calls CompactRange on each filled row for the one-column span iColumn to iColumn + 1.
        /// </summary>
        public void CompactColumn( int iColumn )
        {
                if ( _rows == null )
                        return;
                int iHandle = _book.AppImplementation.GetBufferHandle();
                for ( int iLoop = _firstRow ; iLoop <= _lastRow ; iLoop++ )
                {
                        BiffRecordBuffer row = _rows.GetRow( iLoop );
                        if ( row == null )
                                continue;
                        row.CompactRange( iColumn , iColumn + 1 , iHandle );
                }
        }

        /// <summary>
        /// Disposes and removes one row, then rescans for the new bounds: forward from the old
        /// first row to the first filled one, then backward from the old last row to the last
        /// filled one. For example, with rows 2, 5 and 9 filled, clearing 9 leaves bounds 2..5; if
        /// nothing remains both become -1.
        /// </summary>
        public void Clear(int iRowIndex)
        {
                if ( _rows == null )
                        return;
                BiffRecordBuffer row = _rows.GetRow( iRowIndex );
                if ( row != null )
                        row.Dispose();
                // SetRow widens the bounds to include iRowIndex, so the rescan below always starts
                // from bounds that contain the cleared row.
                SetRow( iRowIndex , null );
                bool bFound = false;
                for ( int iLoop = _firstRow ; iLoop <= _lastRow ; iLoop++ )
                {
                        if ( _rows.GetRow( iLoop ) != null )
                        {
                                bFound = true;
                                _firstRow = iLoop;
                                break;
                        }
                }
                for ( int iLoop = _lastRow ; iLoop >= _firstRow ; iLoop-- )
                {
                        if ( _rows.GetRow( iLoop ) != null )
                        {
                                bFound = true;
                                _lastRow = iLoop;
                                break;
                        }
                }
                if ( !bFound )
                {
                        _firstRow = -1;
                        _lastRow = -1;
                }
        }

        /// <summary>
        /// Hands the index array to every filled row so each rewrites the formula indexes it holds;
        /// a null array throws even when the table is empty.
        /// </summary>
        public void UpdateFormulaIndexes( XlsWorkbook book , int[] indexes )
        {
                if ( indexes == null )
                        throw new ArgumentNullException();
                if ( _firstRow < 0 )
                        return;
                int iHandle = App.GetBufferHandle();
                for ( int iLoop = _firstRow ; iLoop <= _lastRow ; iLoop++ )
                {
                        BiffRecordBuffer row = _rows.GetRow( iLoop );
                        if ( row == null )
                                continue;
                        row.UpdateFormulaIndexes( book , indexes , iHandle );
                }
        }

        /// <summary>
        /// Like UpdateFormulaIndexes but with an explicit old-to-new map, passed to each filled
        /// row.
        /// </summary>
        public void RemapFormulaIndexes( XlsWorkbook book , IDictionary<int , int> indexMap )
        {
                if ( indexMap == null )
                        throw new ArgumentNullException();
                if ( _firstRow < 0 )
                        return;
                int iHandle = App.GetBufferHandle();
                for ( int iLoop = _firstRow ; iLoop <= _lastRow ; iLoop++ )
                {
                        BiffRecordBuffer row = _rows.GetRow( iLoop );
                        if ( row == null )
                                continue;
                        row.RemapFormulaIndexes( book , indexMap , iHandle );
                }
        }

        /// <summary>
        /// Decodes each stored key back into row and column and applies its range; the dictionary
        /// is then set to null even when it was empty, so every range is applied at most once.
        /// </summary>
        public void ApplySharedFormulas( XlsWorkbook book )
        {
                if ( SharedFormulaCount > 0 )
                {
                        foreach ( KeyValuePair<long , CellRangeInfo> kvp in SharedFormulas )
                        {
                                int iRow = CellAddressEncoder.GetRowIndex( kvp.Key );
                                int iColumn = CellAddressEncoder.GetColumnIndex( kvp.Key );
                                ApplySharedFormula( book , iRow , iColumn , kvp.Value );
                        }
                }
                _sharedFormulas = null;
        }

        /// <summary>
        /// Visits each row of the range from first to last and lets its buffer update the formulas
        /// that share the anchor cell at iRow, iColumn; rows with no buffer are skipped.
        /// </summary>
        [CLSCompliant(false)]
        internal void ApplySharedFormula( XlsWorkbook book , int iRow , int iColumn , CellRangeInfo range )
        {
                int iFirstRow = range.GetFirstRow();
                int iLastRow = range.GetLastRow();
                for ( int iLoop = iFirstRow ; iLoop <= iLastRow ; iLoop++ )
                {
                        BiffRecordBuffer row = _rows.GetRow( iLoop );
                        if ( row == null )
                                continue;
                        row.UpdateCellFormulas( book , iRow , iColumn , range );
                }
        }

        /// <summary>
        /// Appends the shared string indexes found in every filled row to the caller's list;
        /// duplicates are not removed here.
        /// </summary>
        public void GetSst( List<int> lstSstKeyHash )
        {
                if ( lstSstKeyHash == null )
                        throw new ArgumentNullException( "lstSst" );
                if ( _firstRow < 0 )
                        return;
                for ( int iLoop = _firstRow ; iLoop <= _lastRow ; iLoop++ )
                {
                        BiffRecordBuffer row = _rows.GetRow( iLoop );
                        if ( row == null )
                                continue;
                        row.CollectSstIndexes( lstSstKeyHash );
                }
        }

        /// <summary>
        /// Replaces this table's rows with copies of the temporary table's rows, taking its bounds
        /// and remapping strings, XF indexes, names, objects, external sheets and defined names
        /// through the given dictionaries during each CopyWith. When the source is empty, the
        /// bounds become -1 and the row storage is left new and empty.
        /// </summary>
        public void SetTableValue( Table tempRangeTable, SSTDictionary sst, SSTDictionary tempSST,
                    Dictionary<int , int> dRangEccpXFs, Dictionary<string , string> dHashNameChange,
                    Dictionary<int , int> dicObj , Dictionary<int , int> dicExtSheetIndex , Dictionary<int, int> dicDefineNameId)
        {
                _firstRow = tempRangeTable._firstRow;
                _lastRow = tempRangeTable._lastRow;
                _rows = new TableRows();
                if ( tempRangeTable._firstRow < 0 )
                        return;
                for ( int iLoop = _firstRow ; iLoop <= _lastRow ; iLoop++ )
                {
                        BiffRecordBuffer row = tempRangeTable._rows.GetRow( iLoop );
                        if ( row == null )
                                continue;
                        BiffRecordBuffer rowNew = row.CopyWith( sst, tempSST, dRangEccpXFs, dHashNameChange, dicObj, dicExtSheetIndex, dicDefineNameId );
                        SetRow( iLoop , rowNew );
                }
        }

        /// <summary>
        /// Text search without extra find options; forwards to FindAllWithName with
        /// ExcelFindOptions.None.
        /// </summary>
        public List<long> FindAllWidthName( IXLSRange range , string strValue , FindType findType , bool bMatchCase , XlsWorkbook book )
        {
                return FindAllWithName( range , strValue , findType , ExcelFindOptions.None, bMatchCase ,book );
        }
        /// <summary>
        /// Searches a 1-based range for cells matching strValue in the parts selected by findType,
        /// returning the cell keys each row reports. A null or empty string returns null, not an
        /// empty list, and a findType with none of the four text-related flags throws.
        /// </summary>
        public List<long> FindAllWithName( IXLSRange range , string strValue , FindType findType , ExcelFindOptions findOptions, bool bMatchCase , XlsWorkbook book )
        {
                if ( range == null )
                        throw new ArgumentNullException();
                if ( strValue == null || strValue.Length == 0 )
                        return null;
                bool bIsErrName = FormulaUtil.ErrorNameToCode.ContainsKey( strValue );
                bool bFindInString =  ((findType & FindType.Text) == FindType.Text);
                bool bFindInError = ((findType & FindType.Error) == FindType.Error);
                bool bFindInFormula = ((findType & FindType.Formula) == FindType.Formula);
                bool bFindInFormulaValue = ((findType & FindType.FormulaStringValue) == FindType.FormulaStringValue);
                if ( !bFindInString && !bFindInFormula && !bFindInError && !bFindInFormulaValue )
                        throw new ArgumentException();
                int byCode = 0;
                // Error cells are searched only when the text is a known error name; its numeric
                // code is then passed to each row, otherwise the code stays 0.
                bFindInError = bFindInError && bIsErrName;
                List<long> result = new List<long>();
                if ( bFindInError )
                        byCode = FormulaUtil.ErrorNameToCode[strValue];
                // The range is 1-based, and rows and buffers are zero-based; for example, a range
                // starting at column 3 is searched from column index 2.
                int iFirstColumn = range.Column - 1;
                int iLastColumn = range.LastColumn - 1;
                if ( _rows == null )
                {
                        // The workbook's IsStartsOrEndsWith state is reset to null on both normal
                        // return paths so it does not carry into the next search.
                        book.IsStartsOrEndsWith = null;
                        return result;
                }
                int iFirstRow = range.Row - 1;
                int iLastRow = range.LastRow - 1;
                for ( int iLoop = iFirstRow ; iLoop <= iLastRow;iLoop++)
                {
                        BiffRecordBuffer rowItem = _rows.GetRow( iLoop );
                        if ( rowItem == null )
                                continue;
                        result.AddRange( rowItem.FindCells( iFirstColumn, iLastColumn, strValue, findType, findOptions, byCode, bMatchCase, book ));
                }
                book.IsStartsOrEndsWith = null;
                return result;
        }
        /// <summary>
        /// Numeric search over a 1-based range; findType must include FormulaValue or Number. When
        /// bMatchCase is set, the search stops after the first row that adds any match, so at most
        /// one row's matches are returned.
        /// </summary>
        public List<long> FindAllWidthName( IXLSRange range , double dValue , FindType findType , bool bMatchCase , XlsWorkbook book )
        {
                if ( range == null )
                        throw new ArgumentNullException( "range" );
                bool bFindInString = ( ( findType & FindType.FormulaValue ) !=0 );
                bool bFindInError = ( ( findType & FindType.Number ) != 0 );
                if ( !bFindInString && !bFindInError )
                        throw new ArgumentException();

                List<long> result = new List<long>();
                int iFirstColumn = range.Column - 1;
                int iLastColumn = range.LastColumn - 1;
                if ( _rows == null )
                        return result;
                int iFirstRow = range.Row - 1;
                int iLastRow = range.LastRow - 1;
                for ( int iLoop = iFirstRow ; iLoop <= iLastRow ; iLoop++ )
                {
                        BiffRecordBuffer rowItem = _rows.GetRow( iLoop );
                        if ( rowItem == null )
                                continue;
                        result.AddRange( rowItem.FindNumericCells( iFirstColumn , iLastColumn , dValue , findType , bMatchCase , book ) );
                        if ( bMatchCase && result.Count > 0 )
                                return result;
                }
                return result;
        }
        /// <summary>
        /// Searches a 1-based range for cells of the given error and formula kinds, collecting the
        /// keys from every filled row in the range.
        /// </summary>
        public List<long> FindAllWidthName( IXLSRange range , byte bError , bool bFormula , bool bError2 , XlsWorkbook book )
        {
                if ( range == null )
                        throw new ArgumentNullException("range");
                List<long> result = new List<long>();
                int iFirstColumn = range.Column - 1;
                int iLastColumn = range.LastColumn - 1;
                if ( _rows == null )
                        return result;
                int iFirstRow = range.Row - 1;
                int iLastRow = range.LastRow - 1;
                for ( int iLoop = iFirstRow ; iLoop <= iLastRow ; iLoop++ )
                {
                        BiffRecordBuffer row = _rows.GetRow( iLoop );
                        if ( row != null )
                                result.AddRange( row.FindTypedCells( iFirstColumn , iLastColumn , bError , bFormula , bError2 , book ) );
                }
                return result;
        }
        /// <summary>
        /// Takes the smallest FirstRow() value among non-empty rows in iFirstRow..iLastRow; rows
        /// with no buffer or zero bytes are ignored, and -1 means none qualified.
        /// </summary>
        public int GetFirstColumn( int iFirstRow , int iLastRow )
        {
                bool bHasValue = false;
                int nRet = int.MaxValue;
                if ( _rows == null )
                        return -1;
                for ( int iLoop = iFirstRow ; iLoop <= iLastRow ; ++iLoop )
                {
                        BiffRecordBuffer row = _rows.GetRow( iLoop );
                        if ( row == null )
                                continue;
                        if ( row.ByteLength() <= 0 )
                                continue;
                        nRet = Math.Min( nRet , row.FirstRow() );
                        bHasValue = true;
                }
                if ( bHasValue == false )
                        return -1;
                return nRet;
        }
        /// <summary>
        /// Mirror of GetFirstColumn using the largest LastRow() value; returns -1 when no row in
        /// the span has bytes.
        /// </summary>
        public int GetLastColumn( int iFirstRow , int iLastRow )
        {
                bool bHasValue = false;
                int nRet = int.MinValue;
                if ( _rows == null )
                        return -1;
                for ( int iLoop = iFirstRow ; iLoop <= iLastRow ; ++iLoop )
                {
                        BiffRecordBuffer row = _rows.GetRow( iLoop );
                        if ( row == null )
                                continue;
                        if ( row.ByteLength() <= 0 )
                                continue;
                        nRet = Math.Max( nRet , row.LastRow() );
                        bHasValue = true;
                }
                if ( bHasValue == false )
                        return -1;
                return nRet;
        }
        /// <summary>
        /// True only for a row inside the filled bounds that has a buffer; an empty table gives
        /// false because no row lies between -1 and -1.
        /// </summary>
        public bool IsRowFilled( int iRow )
        {
                if ( _rows == null )
                        return false;
                if ( iRow < _firstRow || iRow > _lastRow )
                        return false;
                return _rows.GetRow( iRow ) != null;
        }
        /// <summary>
        /// Lets each filled row add the keys of its label cells, matched against dicValues, to one
        /// shared list; a null or empty dictionary returns an empty list.
        /// </summary>
        public List<long> CollectLabelCells( Dictionary<int , object> dicValues )
        {
                List<long> result = new List<long>();
                if ( dicValues == null )
                        return result;
                if ( dicValues.Count == 0 )
                        return result;
                if ( _rows == null )
                        return result;
                for ( int iLoop = _firstRow ; iLoop <= _lastRow ; iLoop++ )
                {
                        BiffRecordBuffer row = _rows.GetRow( iLoop );
                        if ( row == null )
                                continue;
                        row.CollectLabelCells( dicValues , result );
                }
                return result;
        }
        /// <summary>
        /// Copies the cells inside rect into a new table of the same capacity, moving them by the
        /// given offsets, and calls CompactRange on the same columns of each source row. Only rows
        /// between rect.Y and rect.Bottom that are also within the filled bounds are visited. The
        /// ref outputs keep the largest destination row index and the largest LastRow() value of
        /// any copied slice.
        /// </summary>
        public Table Clone( Rectangle rect , int iRowOffset, int iColOffset , ref int nRowOffset , ref int nColOffset)
        {
                Table result = new Table( _count, _sheet );
                int iFirstRow = Math.Max( rect.Y, _firstRow );
                int iLastRow = Math.Min( rect.Bottom, _lastRow );
                int iFirstColumn = rect.X;
                int iLastColumn = rect.Right;
                int iHandle = App.GetBufferHandle();
                for ( int iRowIndex = iFirstRow ; iRowIndex <= iLastRow; iRowIndex++)
                {
                        BiffRecordBuffer row = _rows.GetRow( iRowIndex );
                        if ( row == null )
                                continue;
                        // Slice returns null when the row has nothing in the columns, and SetRow
                        // below stores that null at the destination as well.
                        BiffRecordBuffer rowNew = row.Slice( iFirstColumn, iLastColumn, App.GetBufferHandle() );
                        if ( rowNew != null )
                        {
                                rowNew.ShiftRows( iRowOffset , iColOffset , iHandle );
                                row.CompactRange( iFirstColumn , iLastColumn , iHandle );
                                nRowOffset = Math.Max( nRowOffset , iRowIndex + iRowOffset );
                                nColOffset = Math.Max( nColOffset , rowNew.LastRow() );
                        }
                        result.SetRow( iRowIndex + iRowOffset , rowNew );
                }
                // The result's bounds are set from rect, not from the rows copied; for example,
                // rect.Y 2 and height 3 (so Bottom 5) with an offset of 10 give bounds 12..15,
                // even if only rows 12..14 were copied.
                result._firstRow = rect.Y + iRowOffset;
                result._lastRow = rect.Bottom + iRowOffset;
                return result;
        }
        /// <summary>
        /// Has each filled row rewrite its records through the XF index dictionary, with a buffer
        /// handle fetched for each row.
        /// </summary>
        public void GetDiscreteColRecord( Dictionary<int , int> dHashXFIndex )
        {
                if ( _rows == null )
                        return;
                if ( _firstRow < 0 )
                        return;
                for ( int iLoop = _firstRow ; iLoop <= _lastRow ; iLoop++ )
                {
                        BiffRecordBuffer row = _rows.GetRow( iLoop );
                        if ( row == null )
                                continue;
                        row.WriteRecordsRemapped( dHashXFIndex , App.GetBufferHandle() );
                }
        }
        /// <summary>
        /// Like GetDiscreteColRecord but remaps through an index array passed to each row.
        /// </summary>
        public void GetDecreaseColRecord( int[] iHash )
        {
                if ( _rows == null )
                        return;
                if ( _firstRow < 0 )
                        return;
                for ( int iLoop = _firstRow; iLoop <= _lastRow; iLoop++)
                {
                        BiffRecordBuffer row = _rows.GetRow( iLoop );
                        if ( row == null )
                                continue;
                        row.WriteRecordsByIndexMap( iHash , App.GetBufferHandle() );
                }
        }
        /// <summary>
        /// Runs MeasureRecords on each filled row for one column, passing the workbook's default XF
        /// index.
        /// </summary>
        public void MeasureRecords( int iColumn )
        {
                if ( _rows == null )
                        return;
                if ( _firstRow < 0 )
                        return;
                int iXFIndex = _book.DefaultXFIndex;
                for ( int iLoop = _firstRow ; iLoop <= _lastRow ; iLoop++ )
                {
                        BiffRecordBuffer row = _rows.GetRow( iLoop );
                        if ( row == null )
                                continue;
                        row.MeasureRecords( iColumn , iXFIndex );
                }
        }
        /// <summary>
        /// Lets each filled row report its label cells' shared string indexes through the callback,
        /// using dicIndexes.
        /// </summary>
        internal void ForEachLabelSst( Dictionary<int , int> dicIndexes , IndexCallback callback )
        {
                if ( _rows == null )
                        return;
                for ( int iLoop = _firstRow ; iLoop <= _lastRow ; iLoop++ )
                {
                        BiffRecordBuffer row = _rows.GetRow( iLoop );
                        if ( row == null )
                                continue;
                        row.ForEachLabelSst( dicIndexes , callback );
                }
        }
        /// <summary>
        /// Records a shared formula range under the key of its anchor cell; Dictionary.Add throws
        /// when that cell already has a range.
        /// </summary>
        internal void AddSharedFormula( int iRow , int iColumn , CellRangeInfo range )
        {
                long key = CellAddressEncoder.GetCellKey( iColumn , iRow );
                SharedFormulas.Add( key , range );
        }

        /// <summary>
        /// Loads cell data by following the DBCELL offsets from the sheet index record. Each offset
        /// must hold a DBCell record header whose length fits the reader's buffer. Its row and cell
        /// blocks are then read by ProcessRecordCollection. On the first failure, the stream
        /// returns to where it was, all rows are cleared, and false is returned; a null index
        /// record returns false at once.
        /// </summary>
        [CLSCompliant(false)]
        internal bool ParseTable( SheetIndexRecord indexRecord , BiffRecordReader reader , bool bRichTextChar , SSTDictionary sstDic , XlsWorksheet sheet )
        {
                if ( indexRecord == null )
                        return false;
                if ( reader == null )
                        throw new ArgumentNullException();

                Stream stream = reader.GetStream();
                long oldPosition = stream.Position;
                reader.GetReader();
                DataProvider dp = reader.GetDataProvider();
                byte[] bData = reader.GetBuffer();
                DbCellEntry dbCell = (DbCellEntry)RecordFactory.CreateRecord( TBIFFRecord.DBCell );
                bool ret = true;
                int[] arrOffset = indexRecord.GetDbCellOffsets();
                for ( int index = 0 ; index < arrOffset.Length && ret ; index++ )
                {
                        int offset = arrOffset[index];
                        stream.Position = offset;
                        // The 4-byte BIFF header holds the record code in its first two bytes and
                        // the body length in the next two; the body is then read in after it at
                        // offset 4.
                        stream.Read( bData , 0 , 4 );
                        int code = BitConverter.ToInt16( bData , 0 );
                        int length = BitConverter.ToInt16( bData , 2 );
                        if ( code != (int)TBIFFRecord.DBCell )
                        {
                                ret = false;
                                break;
                        }
                        // Rejects a body that would overrun the shared buffer, so a bad offset
                        // ends the parse instead of overwriting memory past the header.
                        if ( length < 0 || length > bData.Length - 4 )
                        {
                                ret = false;
                                break;
                        }
                        stream.Read( bData , 4 , length );
                        dbCell.Length = length;
                        dbCell.ParseStructure( dp , 4 , length , ExcelVersion.Version97to2003 );
                        dbCell.StreamPos = offset;
                        ret = ProcessRecordCollection( dbCell , reader , bRichTextChar , sstDic , sheet );
                }
                if ( !ret )
                {
                        stream.Position = oldPosition;
                        Clear();
                }
                return ret;
        }

        /// <summary>
        /// Returns the row at iRowIndex, creating it when bCreate is set and none exists. A new row
        /// widens the bounds and raises the sheet's maximum row to the 1-based count iRowIndex + 1.
        /// An existing row that has no data yet is given the workbook heap, but only when bCreate
        /// is set.
        /// </summary>
        public BiffRecordBuffer GetOrCreateRow( int iRowIndex , int iHeight , bool bCreate , ExcelVersion version )
        {
                BiffRecordBuffer row = Rows.GetRow( iRowIndex );
                if ( row == null && bCreate )
                {
                        _rows.SetRow( iRowIndex , row = CreateRow( iRowIndex , iHeight , version ) );
                        UpdateRowBounds( iRowIndex );
                        SheetBoundsHelper.UpdateMaxRow( _sheet , iRowIndex + 1 );
                }
                if ( row != null && bCreate && row.Data() == null )
                        row.AttachProvider( _book.HeapHandle );
                return row;
        }

        /// <summary>
        /// Grows the row storage so at least iCount rows fit; the bounds are not changed.
        /// </summary>
        public void EnsureRowCapacity( int iCount )
        {
                _rows.EnsureCapacity( iCount );
        }

        /// <summary>
        /// Opens iCount empty rows at iIndex by moving the rows from iIndex through _lastRow
        /// further down. For example, with last row 9, inserting 3 at 4 makes room for 13 rows,
        /// moves the 6 rows 4..9, and sets the last row to 12. Nothing happens when iIndex is past
        /// the last row.
        /// </summary>
        public void InsertRows( int iIndex , int iCount )
        {
                if ( iIndex > _lastRow )
                        return;
                EnsureRowCapacity( _lastRow + iCount + 1 );
                _rows.MoveRows( iIndex , iCount , _lastRow - iIndex + 1 );
                _lastRow += iCount;
        }

        /// <summary>
        /// Reads one DBCELL block: the row records are laid out one after another before the cell
        /// data, and the DBCELL's row offset points back to the first of them. Each loop pass
        /// parses one row record, applies it to the sheet, and loads the cell block whose length is
        /// the next cell offset. The last row's cells run from where reading stopped up to the
        /// DBCELL record itself.
        /// </summary>
        private bool ProcessRecordCollection( DbCellEntry dbCell , BiffRecordReader reader , bool bRichTextChar , SSTDictionary sstDic , XlsWorksheet sheet )
        {
                if ( dbCell == null )
                        throw new ArgumentNullException();
                if ( reader == null )
                        throw new ArgumentNullException();

                RowOptions row = (RowOptions)RecordFactory.CreateRecord( TBIFFRecord.Row );
                ushort[] arrOffset = dbCell.GetCellOffsets();
                int count = arrOffset.Length;
                if ( count == 0 )
                        return true;

                long rowPosition = dbCell.StreamPos - dbCell.GetRowOffset();
                byte[] bData = reader.GetBuffer();
                DataProvider dp = reader.GetDataProvider();
                Stream stream = reader.GetStream();
                // The first cell block begins arrOffset[0] bytes after the 20 bytes ParseRowRecord
                // reads first: the 4-byte header plus 16 body bytes. For example, with the DBCELL
                // at 1000, a row offset of 200 and offsets {40, 30, 50}, rows start at 800 and
                // cells at 860; when each read fills its request, the blocks are 30 bytes at 860,
                // 50 at 890, and the last runs from 940 to 1000, so 60 bytes.
                long cellPosition = rowPosition + arrOffset[0] + 16L + 4L;
                bool ret = true;
                int cellsLength;
                for ( int index = 1 ; index < count && ret ; index++ )
                {
                        stream.Position = rowPosition;
                        int rowLength = ParseRowRecord( row , stream , bData , dp );
                        if ( rowLength < 0 )
                                return false;
                        // Moves to the next row record: this body length plus the 4-byte header.
                        rowPosition += rowLength + 4;
                        sheet.ProcessRowRecord( row , bRichTextChar );
                        stream.Position = cellPosition;
                        cellsLength = arrOffset[index];
                        cellPosition += cellsLength;
                        ret = ProcessRecordCollection( row , stream , cellsLength , bData , sstDic );
                }
                if ( !ret )
                        return ret;

                // With one offset the loop never ran, so the last cell block is measured from just
                // past the first row record's 20 bytes; otherwise it is measured from the stream
                // position after the previous cell block.
                long endPosition = count > 1 ? stream.Position : rowPosition + 16L + 4L;
                cellsLength = (int)( dbCell.StreamPos - endPosition );
                stream.Position = rowPosition;
                int lastRowLength = ParseRowRecord( row , stream , bData , dp );
                ret &= lastRowLength > 0;
                if ( !ret )
                        return ret;
                sheet.ProcessRowRecord( row , bRichTextChar );
                stream.Position = cellPosition;
                ret &= ProcessRecordCollection( row , stream , cellsLength , bData , sstDic );
                return ret;
        }
        /// <summary>
        /// Reads a Row record's header and its first 16 body bytes in one go, then reads any longer
        /// body after them in the buffer. It parses the structure from offset 4 and returns the
        /// body length, or -1 when the code is not Row or the length does not fit the buffer.
        /// </summary>
        private int ParseRowRecord( RowOptions row , Stream stream , byte [] bData , DataProvider dp )
        {
                stream.Read( bData , 0 , 20 );
                int code = BitConverter.ToInt16( bData , 0 );
                int length = BitConverter.ToInt16( bData , 2 );
                if ( code != (int)TBIFFRecord.Row )
                {
                        return -1;
                }
                if ( length < 0 || length > bData.Length - 4 )
                {
                        return -1;
                }
                if ( length > 16 )
                        stream.Read( bData , 20 , length - 16 );
                row.ParseStructure( dp , 4 , length , ExcelVersion.Version97to2003 );
                return length;
        }
        /// <summary>
        /// Loads one row's cell bytes: it gets or creates the row buffer for the row index in the
        /// record, copies the row options, and then appends length bytes from the stream in pieces
        /// no bigger than the shared buffer. A 10000-byte block with a 4096-byte buffer, for
        /// example, is read as 4096, 4096 and 1808. A length of zero or less loads nothing and
        /// succeeds.
        /// </summary>
        private bool ProcessRecordCollection( RowOptions rowRecord , Stream stream , int length , byte [] bData , SSTDictionary sstDic )
        {
                bool ret = true;
                if ( length <= 0 )
                        return ret;
                BiffRecordBuffer row = GetOrCreateRow( (int)rowRecord.GetRowIndex() , 0 , true , ExcelVersion.Version97to2003 );
                row.ReadRowInfo( rowRecord , App.UseExtendedRowInfo() );
                int chunkSize = bData.Length;
                while ( length > 0 )
                {
                        int size = Math.Min( length , chunkSize );
                        stream.Read( bData , 0 , size );
                        row.AppendBytes( size , bData , App.GetBufferHandle() );
                        length -= size;
                }
                // The row resolves its string references against the SST and may create or fill
                // _sharedFormulas through the ref argument, which ApplySharedFormulas later
                // consumes.
                ret = row.LoadStringTable( sstDic , ref _sharedFormulas );
                return ret;
        }

        /// <summary>
        /// Asks every filled row to parse its raw bytes into records, typically after loading has
        /// appended all cell data.
        /// </summary>
        internal void ParseAllRows()
        {
                for ( int iLoop = _firstRow ; iLoop <= _lastRow ; iLoop++ )
                {
                        BiffRecordBuffer row = _rows.GetRow( iLoop );
                        if ( row == null )
                                continue;
                        row.ParseRecords();
                }
        }

        /// <summary>
        /// The getters from here on take 1-based row and column and subtract one before reading the
        /// buffer, returning 0, null, NaN, false or Blank when the row has no buffer.
        /// </summary>
        public int GetCellValueFlags( int iRow , int iColumn )
        {
                BiffRecordBuffer row = _rows.GetRow( iRow - 1 );
                if ( row != null )
                        return row.ReadCellValueFlags( iColumn - 1 );
                return 0;
        }
        public int GetErrorCode( int iRow , int iColumn )
        {
                BiffRecordBuffer row = _rows.GetRow( iRow - 1 );
                if ( row != null )
                        return row.ReadErrorCode( iColumn - 1 );
                return 0;
        }
        public string GetFormatText( int iRow , int iColumn )
        {
                BiffRecordBuffer row = Rows.GetRow( iRow - 1 );
                if ( row != null )
                        return row.ReadFormattedText( iColumn - 1 );
                return null;
        }
        /// <summary>
        /// Only the low byte of the error code is passed on, because it is masked with 255; iRow is
        /// 1-based.
        /// </summary>
        internal string GetErrorName( byte errorCode , int iRow )
        {
                BiffRecordBuffer row = Rows.GetRow( iRow - 1 );
                if ( row != null )
                        return row.GetErrorName( errorCode & 255 );
                return null;
        }
        public string GetAlternateText( int iRow , int iColumn )
        {
                BiffRecordBuffer row = Rows.GetRow( iRow - 1 );
                if ( row != null )
                        return row.ReadAlternateText( iColumn - 1 );
                return null;
        }
        /// <summary>
        /// Unlike GetDoubleValue, this attaches the row to the workbook and sheet before reading,
        /// passing the 1-based iRow to Attach.
        /// </summary>
        public double GetNumericValue( int iRow , int iColumn )
        {
                BiffRecordBuffer row = _rows.GetRow( iRow - 1 );
                if ( row == null )
                        return double.NaN;
                row.Attach( _book , iRow );
                row.AttachWorksheet( _sheet );
                return row.ReadNumericValue( iColumn - 1 );
        }
        public double GetDoubleValue( int iRow , int iColumn )
        {
                BiffRecordBuffer row = _rows.GetRow( iRow - 1 );
                if ( row != null )
                        return row.ReadDoubleValue( iColumn - 1 );
                return double.NaN;
        }
        public bool HasFormula( int iRow , int iColumn )
        {
                BiffRecordBuffer row = Rows.GetRow( iRow - 1 );
                if ( row != null )
                        return row.HasFormula( iColumn - 1 );
                return false;
        }
        /// <summary>
        /// Resolves the cell's text through the given shared string table, while GetTextEx reads
        /// the record's own text and ignores sstDic.
        /// </summary>
        public string GetText( int iRow , int iColumn , SSTDictionary sstDic )
        {
                BiffRecordBuffer row = _rows.GetRow( iRow - 1 );
                if ( row != null )
                        return row.ReadSharedString( iColumn - 1 , sstDic );
                return null;
        }
        public string GetTextEx( int iRow , int iColumn , SSTDictionary sstDic )
        {
                BiffRecordBuffer row = _rows.GetRow( iRow - 1 );
                if ( row != null )
                        return row.ReadRecordText( iColumn - 1 );
                return null;
        }
        public Ptg[] GetFormula( int iRow , int iColumn )
        {
                BiffRecordBuffer row = _rows.GetRow( iRow - 1 );
                if ( row != null )
                        return row.ReadFormulaTokens( iColumn - 1 );
                return null;
        }
        /// <summary>
        /// Unlike the neighboring getters, takes zero-based row and column and passes them through
        /// unchanged.
        /// </summary>
        public bool IsArrayFormula( int iRow , int iColumn )
        {
                BiffRecordBuffer row = Rows.GetRow( iRow );
                if ( row != null )
                        return row.HasArrayFormula( iColumn );
                return false;
        }
        public XlsWorksheet.TRangeValueType GetCellValueType( int iRow , int iColumn , bool duringDataType )
        {
                BiffRecordBuffer row = Rows.GetRow( iRow - 1 );
                if ( row != null )
                        return row.GetCellValueType( iColumn - 1 , duringDataType );
                return XlsWorksheet.TRangeValueType.Blank;
        }
        /// <summary>
        /// Writes a numeric value into an existing row through the writer, using 1-based indexes;
        /// it throws ApplicationException when the row does not exist, because it never creates
        /// one.
        /// </summary>
        [CLSCompliant(false)]
        internal void SetStringValue( int iRow , int iColumn , double dValue , BiffRecordWriter writer )
        {
                BiffRecordBuffer row = _rows.GetRow( iRow - 1 );
                if ( row == null )
                {
                        throw new ApplicationException();
                }
                row.WriteRecord( iColumn - 1 , dValue , writer , App.GetBufferHandle() );
        }
        /// <summary>
        /// Passes the same flag array to every filled row to save.
        /// </summary>
        internal void SetEmptyValue(bool[] bValues)
        {
                for ( int iLoop = _firstRow; iLoop <= _lastRow; iLoop++)
                {
                        BiffRecordBuffer row = _rows.GetRow( iLoop );
                        if ( row == null )
                                continue;
                        row.SaveBoolFlags(bValues);
                }
        }
        /// <summary>
        /// Passes the same data format array to every filled row to save.
        /// </summary>
        internal void SetDataFormat( int[] iDataFormat )
        {
                for ( int iLoop = _firstRow ; iLoop <= _lastRow ; iLoop++ )
                {
                        BiffRecordBuffer row = _rows.GetRow( iLoop );
                        if ( row == null )
                                continue;
                        row.SaveIntArray( iDataFormat );
                }
        }
}
