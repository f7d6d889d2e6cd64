/*
 * Holds the row objects of one worksheet in a RecordList2 indexed by zero-based row, and tracks
 * the inclusive span of occupied slots in firstIndex and lastIndex, which are -1 while no row is
 * stored. Rows come in either through GetOrCreateRow and SetRow, or from a binary stream:
 * LoadCells seeks to each index position, LoadRows walks the row records and cell blocks that
 * precede it, and ReadRow and ReadCells parse them into rows through the shared reader buffer.
 * Records collected into the entries dictionary while loading are later pushed into the rows by
 * ApplyEntries. Most bulk operations walk firstIndex..lastIndex and skip empty slots, while the
 * per-cell getters near the end take one-based row and column numbers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

internal partial class CellBlock : ICloneable, IDisposable {
  /// <summary>
  /// Number of row slots the block covers; the indexer and HasCell treat rows at or beyond it as
  /// absent, and Dispose sets it to -1.
  /// </summary>
  private int count;
  /// <summary>
  /// Row storage indexed by zero-based row number; empty slots hold null, and Dispose and CopyFrom
  /// replace the list.
  /// </summary>
  private RecordList2 cells = new RecordList2();
  /// <summary>
  /// Inclusive bounds of the occupied slots, widened by ExtendRange and narrowed by ClearRange;
  /// both stay -1 until the first row is stored.
  /// </summary>
  private int firstIndex = -1;
  private int lastIndex = -1;
  private bool disposed = false;
  /// <summary>
  /// Created lazily by GetEntries and filled while loading or through AddEntry; ApplyEntries
  /// consumes it and sets it back to null.
  /// </summary>
  private Dictionary<long, ExtendedRecord2> entries = null;
  private MellaRio.Core.Spreadsheet.XlsWorkbook workbook;
  private MellaRio.Core.IInternalWorksheet worksheet;
  /// <summary>
  /// Creates an empty block with rowCount slots; the workbook is taken from the sheet, so the sheet
  /// must not be null.
  /// </summary>
  internal CellBlock( int rowCount, MellaRio.Core.IInternalWorksheet sheet ) {
    worksheet = sheet;
    workbook = sheet.ParentWorkbook;
    count = rowCount;
  }

  /// <summary>
  /// Copy constructor: takes the slot count from source and, when copyRows is true, its occupied
  /// range plus a copy of every non-null row made with the workbook's heap handle; without copyRows
  /// the range stays -1 and no rows are stored.
  /// </summary>
  internal CellBlock( CellBlock source, bool copyRows, MellaRio.Core.IInternalWorksheet sheet ) {
    count = source.count;
    worksheet = sheet;
    workbook = sheet.ParentWorkbook;
    if ( copyRows ) {
      firstIndex = source.firstIndex;
      lastIndex = source.lastIndex;
      // Walks all count slots of the source rather than only its occupied range, so every stored
      // row is copied.
      for ( int i = 0; i < count; i++ ) {
        var row = source.GetCells()[i];
        if ( row != null ) {
          cells[i] = (Cell4)row.lse( workbook.HeapHandle );
        }
      }
    }
  }

  /// <summary>
  /// Disposes every stored row, then resets the counters and drops the row list, workbook and
  /// entries; a second call returns at once through the disposed flag.
  /// </summary>
  public void Dispose() {
    if ( disposed ) {
      return;
    }

    if ( firstIndex >= 0 ) {
      for ( int i = firstIndex; i <= lastIndex; i++ ) {
        var row = cells[i];
        if ( row != null ) {
          row.Dispose();
        }
      }
    }

    firstIndex = -1;
    lastIndex = -1;
    count = -1;
    // After this, methods that test cells for null return early, while those that index cells
    // directly cannot be used.
    cells = null;
    disposed = true;
    workbook = null;

    if ( entries != null ) {
      entries.Clear();
      entries = null;
    }

    // The finalizer also calls Dispose, so suppressing it here keeps the rows from being disposed
    // twice.
    GC.SuppressFinalize( this );
  }

  ~CellBlock() {
    Dispose();
  }

  /// <summary>
  /// Deep copy bound to the same worksheet; the overload below binds the copy to another sheet.
  /// </summary>
  public virtual object Clone() {
    return new CellBlock( this, true, worksheet );
  }

  public virtual object Clone( MellaRio.Core.IInternalWorksheet sheet ) {
    return new CellBlock( this, true, sheet );
  }

  internal AppHost GetAppHost() {
    return workbook.AppImplementation;
  }

  public RecordList2 GetCells() {
    return cells;
  }

  public int GetCount() {
    return count;
  }

  /// <summary>
  /// Resizes the slot list and pulls the occupied bounds down to the new count.
  /// </summary>
  public void SetCount( int value ) {
    count = value;
    cells.SetLength( value );
    lastIndex = Math.Min( lastIndex, value );
    firstIndex = Math.Min( firstIndex, value );
  }

  public int GetFirstIndex() {
    return firstIndex;
  }

  public int GetLastIndex() {
    return lastIndex;
  }

  /// <summary>
  /// Zero-based row and column access: the getter returns null for a row outside 0..count-1 or an
  /// empty slot, while the setter throws for an out-of-range row.
  /// </summary>
  public object this[int rowIndex, int columnIndex] {
    get {
      Cell4 row;
      if ( rowIndex < 0 || rowIndex >= count ) {
        return null;
      }

      row = GetCells()[rowIndex];
      if ( row != null ) {
        return row.lsb( columnIndex, GetAppHost().__n35135aaa6cc23891b40cb3f3() );
      } else {
        return null;
      }
    }

    set {
      Cell4 row;
      if ( rowIndex < 0 || rowIndex >= count ) {
        throw new ArgumentOutOfRangeException( "recordIndex" );
      }

      // A row is created only when the value is not null, so writing null into an empty row
      // returns below without storing anything.
      row = GetOrCreateRow( rowIndex, worksheet.DefaultPrintRowHeight, value != null, workbook.Version );
      if ( row == null ) {
        return;
      }

      // Binds the row to this workbook, row number and sheet before the cell is written, as
      // GetCalculatedValue does before reading.
      row.lse( workbook, rowIndex );
      row.lse( worksheet );
      row.lsj( columnIndex, (IPrioritized)value, GetAppHost().__n35135aaa6cc23891b40cb3f3() );
    }
  }

  /// <summary>
  /// Creates the dictionary on first use; GetEntryCount below reads the count without creating it.
  /// </summary>
  public Dictionary<long, ExtendedRecord2> GetEntries() {
    if ( entries == null )
      entries = new Dictionary<long, ExtendedRecord2>();

    return entries;
  }

  private int GetEntryCount() {
    if ( entries == null )
      return 0;
    return entries.Count;
  }

  public MellaRio.Core.Spreadsheet.XlsWorkbook GetWorkbook() {
    return workbook;
  }

  /// <summary>
  /// Disposes and nulls every row in the occupied range but leaves firstIndex and lastIndex
  /// unchanged; LoadCells calls it when a load fails.
  /// </summary>
  public void ReleaseCells() {
    if ( firstIndex == -1 ) {
      return;
    }

    for ( int i = firstIndex; i <= lastIndex; i++ ) {
      var row = cells[i];
      if ( row != null ) {
        row.Dispose();
        cells[i] = null;
      }
    }
  }

  /// <summary>
  /// Builds a row with the workbook's default XF index and then initialises it with 0x4 for the
  /// 97-2003 format or 0x8 for the 2007, 2010 and 2013 formats.
  /// </summary>
  public virtual Cell4 CreateRow( int rowIndex, int height, MellaRio.ExcelVersion version ) {
    var ret = new Cell4( rowIndex, height, workbook.DefaultXFIndex );

    switch ( version ) {
      case MellaRio.ExcelVersion.Version97to2003:
      ret.lse( 0x4, ( (UnitConverter)GetAppHost() ).__n35135aaa6cc23891b40cb3f3(), version );
      break;

      case MellaRio.ExcelVersion.Version2007:
      case MellaRio.ExcelVersion.Version2010:
      case MellaRio.ExcelVersion.Version2013:
      ret.lse( 0x8, ( (UnitConverter)GetAppHost() ).__n35135aaa6cc23891b40cb3f3(), version );
      break;

      // Any other version value throws, so GetOrCreateRow with an unlisted version fails here.
      default:
      throw new ArgumentOutOfRangeException();
    }

    return ret;
  }

  /// <summary>
  /// Zero-based test that returns false for a disposed block, a row outside 0..count-1 or an empty
  /// slot before asking the row about the column.
  /// </summary>
  public bool HasCell( int rowIndex, int columnIndex ) {
    if ( cells == null ) {
      return false;
    }

    if ( rowIndex < 0 ) {
      return false;
    }

    if ( rowIndex >= count ) {
      return false;
    }

    var row = cells[rowIndex];
    if ( row != null ) {
      return row.lsn( columnIndex );
    }

    return false;
  }

  /// <summary>
  /// Resolves a formula record to an array formula record; a null record throws, and anything that
  /// is not a formula made of a single spr3895 token yields null.
  /// </summary>
  [CLSCompliant( false )]
  internal ArrayFormulaRecord GetArrayFormula( IPrioritized record ) {
    if ( record == null ) {
      throw new ArgumentNullException( "record" );
    }

    if ( record.TypeCode != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Formula ) {
      return null;
    }

    var formulaRec = (FormulaRecord)record;
    var ptg = formulaRec.Tokens();

    if ( ptg == null ) {
      return null;
    }

    if ( ptg.Length != 1 ) {
      return null;
    }

    var pref = ptg[0] as spr3895;
    if ( pref == null ) {
      return null;
    }

    // The token supplies the row and column that are looked up in this block; an empty row slot
    // yields null.
    var row = pref.__n4a44dc15364204a80fe80e90();
    var col = pref.__n19581e27de7ced00ff1ce50b();

    var r = GetCells()[row];
    if ( r == null ) {
      return null;
    }

    return r.lsm( col );
  }

  /// <summary>
  /// Widens the occupied range to include index; on an empty block both bounds become index, so
  /// storing row 7 first gives 7..7.
  /// </summary>
  public void ExtendRange( int index ) {
    if ( firstIndex < 0 ) {
      firstIndex = index;
      lastIndex = index;
    } else {
      firstIndex = Math.Min( firstIndex, index );
      lastIndex = Math.Max( lastIndex, index );
    }
  }

  /// <summary>
  /// Stores a row, null included, and always widens the range; ClearRange relies on the later scans
  /// to shrink it again.
  /// </summary>
  public void SetRow( int index, Cell4 row ) {
    GetCells()[index] = row;
    ExtendRange( index );
  }

  /// <summary>
  /// Passes the reference-update arguments and the host value to each stored row; an empty block or
  /// a disposed one returns at once.
  /// </summary>
  public void UpdateReferences( int sourceIndex, int destinationIndex, Rectangle sourceRect, int sheetIndex, Rectangle destinationRect ) {
    if ( firstIndex < 0 ) {
      return;
    }

    if ( cells == null ) {
      return;
    }

    var xf = GetAppHost().__n35135aaa6cc23891b40cb3f3();

    for ( int i = firstIndex; i <= lastIndex; i++ ) {
      var row = cells[i];
      if ( row == null )
        continue;

      row.lse( sourceIndex, destinationIndex, sourceRect, sheetIndex, destinationRect, xf, workbook );
    }
  }

  /// <summary>
  /// Passes index and index + 1 to each row in the occupied range, together with the workbook
  /// host's value.
  /// </summary>
  public void ShiftColumn( int index ) {
    if ( cells == null ) {
      return;
    }

    var xf = workbook.AppImplementation.__n35135aaa6cc23891b40cb3f3();
    for ( int i = firstIndex; i <= lastIndex; i++ ) {
      var row = cells[i];
      if ( row != null ) {
        row.lsj( index, index + 1, xf );
      }
    }
  }

  /// <summary>
  /// Disposes and removes one row, then rescans the range; with rows at 2, 5 and 9, clearing 9
  /// leaves the range at 2..5.
  /// </summary>
  public void ClearRange( int index ) {
    if ( cells == null ) {
      return;
    }

    var row0 = cells[index];
    if ( row0 != null ) {
      row0.Dispose();
    }
    // SetRow widens the range to include index, so the two scans below are what narrow it back to
    // the rows still stored.
    SetRow( index, null );

    bool flag = false;
    // Finds the first non-null slot from the front to set the new lower bound.
    for ( int i = firstIndex; i <= lastIndex; ++i ) {
      if ( cells[i] == null ) {
        continue;
      }

      flag = true;
      firstIndex = i;
      break;
    }

    // Finds the last non-null slot from the back, stopping at the new lower bound.
    for ( int i = lastIndex; i >= firstIndex; --i ) {
      if ( cells[i] == null ) {
        continue;
      }

      flag = true;
      lastIndex = i;
      break;
    }

    // No row was found by either scan, so the block is marked empty again.
    if ( !flag ) {
      firstIndex = -1;
      lastIndex = -1;
    }
  }

  /// <summary>
  /// Hands the per-index array to each stored row; a null array throws even on an empty block,
  /// which otherwise returns without work.
  /// </summary>
  public void UpdateFormatIndexes( MellaRio.Core.Spreadsheet.XlsWorkbook book, int[] rowXFIndexes ) {
    if ( rowXFIndexes == null ) {
      throw new ArgumentNullException( "rowXFIndexes" );
    }

    if ( firstIndex < 0 ) {
      return;
    }

    var xf = GetAppHost().__n35135aaa6cc23891b40cb3f3();
    for ( int i = firstIndex; i <= lastIndex; i++ ) {
      var row = cells[i];
      if ( row == null ) {
        continue;
      }

      row.lse( book, rowXFIndexes, xf );
    }
  }

  /// <summary>
  /// Same walk as the array overload but with a dictionary, which also throws when null.
  /// </summary>
  public void UpdateFormatIndexes( MellaRio.Core.Spreadsheet.XlsWorkbook book, IDictionary<int, int> dict ) {
    if ( dict == null ) {
      throw new ArgumentNullException( "dict" );
    }

    if ( firstIndex < 0 ) {
      return;
    }

    var xf = GetAppHost().__n35135aaa6cc23891b40cb3f3();
    for ( int i = firstIndex; i <= lastIndex; i++ ) {
      var row = cells[i];
      if ( row == null ) {
        continue;
      }

      row.lse( book, dict, xf );
    }
  }

  /// <summary>
  /// Applies each collected entry by splitting its long key into row and column with the converter
  /// and calling ApplyEntry; the dictionary is dropped afterwards even when it was empty.
  /// </summary>
  public void ApplyEntries( MellaRio.Core.Spreadsheet.XlsWorkbook book ) {
    if ( GetEntryCount() > 0 ) {
      foreach ( var i in GetEntries() ) {
        var pos = i.Key;
        int row = ColumnLetterConverter.iw( pos );
        int col = ColumnLetterConverter.ix( pos );

        ApplyEntry( book, row, col, i.Value );
      }
    }

    entries = null;
  }

  /// <summary>
  /// Visits the rows between the two bounds the record reports and applies the record to each
  /// non-null one with the given cell position.
  /// </summary>
  [CLSCompliant( false )]
  internal void ApplyEntry( MellaRio.Core.Spreadsheet.XlsWorkbook book, int rowIndex, int columnIndex, ExtendedRecord2 record ) {
    for ( int i = record.__n5feceb66ffc86f38d952786c(); i <= record.__n6b86b273ff34fce19d6b804e(); i++ ) {
      var row = cells[i];
      if ( row == null ) {
        continue;
      }

      row.lse( book, rowIndex, columnIndex, record );
    }
  }

  /// <summary>
  /// A null list throws; otherwise each stored row receives the same list.
  /// </summary>
  public void ProcessRecords( List<int> records ) {
    if ( records == null ) {
      throw new ArgumentNullException( "records" );
    }

    if ( firstIndex < 0 ) {
      return;
    }

    for ( int i = firstIndex; i <= lastIndex; i++ ) {
      var row = cells[i];
      if ( row == null ) {
        continue;
      }

      row.lse( records );
    }
  }

  /// <summary>
  /// Replaces this block's rows with converted copies of the source rows, using the string tables
  /// and the style, name, font, sheet and format maps, then copies the source entries.
  /// </summary>
  public void CopyFrom( CellBlock source, MellaRio.Core.Spreadsheet.SSTDictionary sourceStrings, MellaRio.Core.Spreadsheet.SSTDictionary destinationStrings, Dictionary<int, int> styleMap, Dictionary<string, string> nameMap, Dictionary<int, int> fontMap, Dictionary<int, int> sheetMap, Dictionary<int, int> formatMap ) {
    firstIndex = source.firstIndex;
    lastIndex = source.lastIndex;

    // Starts from a fresh list, so rows stored earlier are dropped without being disposed.
    cells = new RecordList2();

    if ( source.firstIndex < 0 ) {
      return;
    }

    for ( int i = firstIndex; i <= lastIndex; ++i ) {
      var row = source.cells[i];
      if ( row == null ) {
        continue;
      }

      // Each converted row is stored at the same index it had in the source.
      var nr = row.lsj( sourceStrings, destinationStrings, styleMap, nameMap, fontMap, sheetMap, formatMap );
      SetRow( i, nr );
    }

    if ( source.GetEntries().Count <= 0 ) {
      return;
    }

    // Entries are added by key, so a key this block already holds makes Dictionary.Add throw.
    foreach ( var i in source.GetEntries() ) {
      GetEntries().Add( i.Key, i.Value );
    }
  }

  /// <summary>
  /// Text search with no extra find options.
  /// </summary>
  public List<long> Find( MellaRio.Core.IXLSRange range, string value, MellaRio.FindType findType, bool firstOnly, MellaRio.Core.Spreadsheet.XlsWorkbook book ) {
    return Find( range, value, findType, MellaRio.ExcelFindOptions.None, firstOnly, book );
  }

  /// <summary>
  /// Searches the one-based range for text, errors or formulas and returns the cell positions the
  /// rows report; a null or empty value returns null rather than an empty list.
  /// </summary>
  public List<long> Find( MellaRio.Core.IXLSRange range, string value, MellaRio.FindType findType, MellaRio.ExcelFindOptions options, bool firstOnly, MellaRio.Core.Spreadsheet.XlsWorkbook book ) {
    if ( range == null ) {
      throw new ArgumentNullException( "aFirstCell" );
    }

    if ( value == null ) {
      return null;
    }

    if ( value.Length == 0 ) {
      return null;
    }

    bool isErrorName = MellaRio.Core.Spreadsheet.FormulaUtil.ErrorNameToCode.ContainsKey( value );
    bool flag2 = ( findType & MellaRio.FindType.Text ) == MellaRio.FindType.Text;
    bool flag3 = ( findType & MellaRio.FindType.Error ) == MellaRio.FindType.Error;
    bool flag4 = ( findType & MellaRio.FindType.Formula ) == MellaRio.FindType.Formula;
    bool flag5 = ( findType & MellaRio.FindType.FormulaStringValue ) == MellaRio.FindType.FormulaStringValue;

    if ( !flag2 && !flag4 && !flag3 && !flag5 ) {
      throw new ArgumentException( "Find type is current not supported.", "findType" );
    }

    // errorCode stays 0 unless the Error flag is set and value is a known error name, such as one
    // found in ErrorNameToCode.
    int errorCode = 0;
    bool searchError = flag3 && isErrorName;

    List<long> retList = new List<long>();

    if ( searchError ) {
      errorCode = MellaRio.Core.Spreadsheet.FormulaUtil.ErrorNameToCode[value];
    }

    // The range is one-based and rows are zero-based, so Row 3 and Column 2 become row 2 and
    // column 1.
    int firstColumn = range.Column - 1;
    int lastColumn = range.LastColumn - 1;

    if ( cells != null ) {
      int firstRow = range.Row - 1;
      int lastRow = range.LastRow - 1;

      for ( int i = firstRow; i <= lastRow; i++ ) {
        var row = cells[i];
        if ( row == null ) {
          continue;
        }

        // firstOnly is handed to each row, and this loop still visits every row of the range.
        retList.AddRange( row.lse(
          firstColumn, lastColumn,
          value, findType, options, errorCode,
          firstOnly, book
        ) );
      }
    }

    // The workbook's IsStartsOrEndsWith is reset to null after every search.
    book.IsStartsOrEndsWith = null;
    return retList;
  }

  /// <summary>
  /// Numeric search over the one-based range; at least one of the FormulaValue or Number flags is
  /// required.
  /// </summary>
  public List<long> Find( MellaRio.Core.IXLSRange range, double value, MellaRio.FindType findType, bool firstOnly, MellaRio.Core.Spreadsheet.XlsWorkbook book ) {
    if ( range == null ) {
      throw new ArgumentNullException( "aFirstCell" );
    }

    bool flag2 = ( findType & MellaRio.FindType.FormulaValue ) != 0;
    var flag3 = ( findType & MellaRio.FindType.Number ) != 0;

    if ( !flag2 && !flag3 ) {
      throw new ArgumentException( "Find type is current not supported.", "findType" );
    }

    var ret = new List<long>();

    int firstColumn = range.Column - 1;
    int lastColumn = range.LastColumn - 1;

    if ( cells == null ) {
      return ret;
    }

    int firstRow = range.Row - 1;
    int lastRow = range.LastRow - 1;

    for ( int i = firstRow; i <= lastRow; i++ ) {
      var row = cells[i];
      if ( row == null ) {
        continue;
      }

      ret.AddRange( row.lse( firstColumn, lastColumn, value, findType, firstOnly, book ) );
      // With firstOnly, the search stops at the first row that reports any match.
      if ( firstOnly && ret.Count > 0 ) {
        return ret;
      }
    }

    return ret;
  }

  /// <summary>
  /// Searches the range for a byte value, optionally in formulas, and collects the results of every
  /// row.
  /// </summary>
  public List<long> Find( MellaRio.Core.IXLSRange range, byte value, bool searchFormulas, bool firstOnly, MellaRio.Core.Spreadsheet.XlsWorkbook book ) {
    if ( range == null ) {
      throw new ArgumentNullException( "aFirstCell" );
    }

    var ret = new List<long>();

    int firstColumn = range.Column - 1;
    int lastColumn = range.LastColumn - 1;

    if ( cells == null ) {
      return ret;
    }

    int firstRow = range.Row - 1;
    int lastRow = range.LastRow - 1;

    for ( int i = firstRow; i <= lastRow; i++ ) {
      var row = cells[i];
      if ( row == null ) {
        continue;
      }

      ret.AddRange( row.lse( firstColumn, lastColumn, value, searchFormulas, firstOnly, book ) );
    }

    return ret;
  }

  /// <summary>
  /// Smallest column reported by the rows in the zero-based span whose lry() count is above 0, or
  /// -1 when none qualifies.
  /// </summary>
  public int GetFirstColumn( int firstRow, int lastRow ) {
    bool flag = false;
    int ret = int.MaxValue;

    if ( cells == null ) {
      return -1;
    }

    for ( int i = firstRow; i <= lastRow; ++i ) {
      var row = cells[i];
      if ( row == null ) {
        continue;
      }

      // Rows whose lry() is zero or less do not take part in the minimum.
      if ( row.lry() <= 0 ) {
        continue;
      }

      ret = Math.Min( ret, row.lru() );
      flag = true;
    }

    if ( flag ) {
      return ret;
    } else {
      return -1;
    }
  }

  /// <summary>
  /// Largest column reported by the qualifying rows in the span, or -1 when there is none.
  /// </summary>
  public int GetLastColumn( int firstRow, int lastRow ) {
    bool flag = false;
    int ret = int.MinValue;

    if ( cells == null ) {
      return -1;
    }

    for ( int i = firstRow; i <= lastRow; ++i ) {
      var row = cells[i];
      if ( row == null ) {
        continue;
      }

      if ( row.lry() <= 0 ) {
        continue;
      }

      ret = Math.Max( ret, row.lrw() );
      flag = true;
    }

    if ( flag ) {
      return ret;
    }

    return -1;
  }

  /// <summary>
  /// True only when index lies inside the occupied range and that slot holds a row; the range test
  /// comes before the slot is read.
  /// </summary>
  public bool IsCellPresent( int index ) {
    return ( index <= lastIndex & index >= firstIndex ) && cells != null
      && cells[index] != null;
  }

  /// <summary>
  /// Every stored row appends its matches to the same list; a null or empty dictionary returns an
  /// empty list.
  /// </summary>
  public List<long> FindValues( Dictionary<int, object> values ) {
    var ret = new List<long>();
    if ( values == null ) {
      return ret;
    }

    if ( values.Count == 0 ) {
      return ret;
    }

    if ( cells == null ) {
      return ret;
    }

    for ( int i = firstIndex; i <= lastIndex; ++i ) {
      var row = cells[i];
      if ( row == null ) {
        continue;
      }

      row.lse( values, ret );
    }

    return ret;
  }

  /// <summary>
  /// Builds a new block of the same size holding the part of each row that falls in rect, shifted
  /// by the row and column offsets, and raises maxRow and maxColumn to cover what was moved.
  /// </summary>
  public CellBlock ExtractRange( Rectangle rect, int rowOffset, int columnOffset, ref int maxRow, ref int maxColumn ) {
    var ret = new CellBlock( count, worksheet );

    // Limits the rows to the overlap of rect and the occupied range; Rectangle.Bottom is Y +
    // Height and the loop includes it.
    int firstRow = Math.Max( rect.Y, firstIndex );
    int lastRow = Math.Min( rect.Bottom, lastIndex );

    int firstColumn = rect.X;
    int lastColumn = rect.Right;

    int xf = ( (UnitConverter)GetAppHost() ).__n35135aaa6cc23891b40cb3f3();

    for ( int i = firstRow; i <= lastRow; ++i ) {
      var row = cells[i];
      if ( row == null ) {
        continue;
      }

      // A row with no cells in the column span gives null, which is still stored so the slot stays
      // empty.
      var nr = row.lsi( firstColumn, lastColumn, GetAppHost().__n35135aaa6cc23891b40cb3f3() );

      if ( nr != null ) {
        nr.lso( rowOffset, columnOffset, xf );
        row.lsj( firstColumn, lastColumn, xf );

        // maxRow and maxColumn only grow, so the caller can carry them across several extractions.
        maxRow = Math.Max( maxRow, i + rowOffset );
        maxColumn = Math.Max( maxColumn, nr.lrw() );
      }

      ret.SetRow( i + rowOffset, nr );
    }

    // The new range follows rect rather than the rows found: Y 2, Height 3 and rowOffset 10 give
    // 12..15.
    ret.firstIndex = rect.Y + rowOffset;
    ret.lastIndex = rect.Bottom + rowOffset;

    return ret;
  }

  /// <summary>
  /// Hands the dictionary to each stored row together with the host value.
  /// </summary>
  public void RemapIndexes( Dictionary<int, int> map ) {
    if ( cells == null ) {
      return;
    }

    if ( firstIndex < 0 ) {
      return;
    }

    for ( int i = firstIndex; i <= lastIndex; ++i ) {
      var row = cells[i];
      if ( row == null ) {
        continue;
      }

      row.lse( map, GetAppHost().__n35135aaa6cc23891b40cb3f3() );
    }
  }

  /// <summary>
  /// Array version of the remap, with the same checks.
  /// </summary>
  public void RemapIndexes( int[] map ) {
    if ( cells == null ) {
      return;
    }

    if ( firstIndex < 0 ) {
      return;
    }

    for ( int i = firstIndex; i <= lastIndex; ++i ) {
      var row = cells[i];
      if ( row == null ) {
        continue;
      }

      row.lse( map, GetAppHost().__n35135aaa6cc23891b40cb3f3() );
    }
  }

  /// <summary>
  /// Passes the removed index and the workbook's default XF index to each stored row.
  /// </summary>
  public void RemoveFormatIndex( int index ) {
    if ( cells == null ) {
      return;
    }

    if ( firstIndex < 0 ) {
      return;
    }

    var xf = workbook.DefaultXFIndex;

    for ( int i = firstIndex; i <= lastIndex; ++i ) {
      var row = cells[i];
      if ( row == null ) {
        continue;
      }

      row.lry( index, xf );
    }
  }

  /// <summary>
  /// Unlike the overloads above, this one does not test firstIndex before walking the range.
  /// </summary>
  internal void RemapIndexes( Dictionary<int, int> map, spr2473 target ) {
    if ( cells == null ) {
      return;
    }

    for ( int i = firstIndex; i <= lastIndex; ++i ) {
      var row = cells[i];
      if ( row == null ) {
        continue;
      }

      row.lse( map, target );
    }
  }

  /// <summary>
  /// Stores a record under a key built from the column and row; a second record for the same key
  /// makes Dictionary.Add throw.
  /// </summary>
  internal void AddEntry( int rowIndex, int columnIndex, ExtendedRecord2 record ) {
    var key = ColumnLetterConverter.ix( columnIndex, rowIndex );
    GetEntries().Add( key, record );
  }

  /// <summary>
  /// Loads the rows at each stream position of the index, returning false for a null index and
  /// restoring the stream position and releasing the rows when any block fails.
  /// </summary>
  [CLSCompliant( false )]
  internal bool LoadCells( IndexRecord2 index, RecordStreamReader reader, bool setModifyFlag, MellaRio.Core.Spreadsheet.SSTDictionary strings,
	MellaRio.Core.Spreadsheet.XlsWorksheet sheet ) {
    if ( index == null ) {
      return false;
    }

    if ( reader == null ) {
      throw new ArgumentNullException( "reader" );
    }

    var s = reader.Stream;
    long currentStreamPos = s.Position;
    MellaRio.Core.Parser.Biff_Records.DataProvider provider = reader.DataProvider;
    var streamData = reader.Buffer;

    // One DbCell record object is reused for every position.
    var dbCell = (DbCellRecord)RecordFactory2.ltt( MellaRio.Core.Parser.Biff_Records.TBIFFRecord.DBCell );
    bool ok = true;
    var rows = index.StreamPositions();
    for ( int i = 0; i < rows.Length && ok; ++i ) {
      var pos = rows[i];
      s.Position = pos;
      // The first 4 bytes hold a 16-bit type and a 16-bit length.
      s.Read( streamData, 0, 4 );

      int code = BitConverter.ToInt16( streamData, 0 );
      int rowLen = BitConverter.ToInt16( streamData, 2 );

      // The type must equal 215 and the length must fit after the 4 header bytes, so a 100-byte
      // buffer accepts lengths up to 96.
      if ( code != 215 || rowLen < 0 || rowLen > streamData.Length - 4 ) {
        ok = false;
        break;
      }

      s.Read( streamData, 4, rowLen );

      dbCell.Length = rowLen;
      dbCell.ParseStructure( provider, 4, rowLen, MellaRio.ExcelVersion.Version97to2003 );
      dbCell.StreamPos = pos;
      // A false result from LoadRows ends the loop through ok.
      ok = LoadRows( dbCell, reader, setModifyFlag, strings, sheet );
    }

    // The stream goes back to where it stood on entry, and the rows loaded so far are disposed.
    if ( !ok ) {
      s.Position = currentStreamPos;
      ReleaseCells();
    }

    return ok;
  }

  /// <summary>
  /// Returns the row at a zero-based index, creating it when create is set; when create is false an
  /// empty slot gives null.
  /// </summary>
  public Cell4 GetOrCreateRow( int rowIndex, int height, bool create, MellaRio.ExcelVersion version ) {
    Cell4 row = GetCells()[rowIndex];

    if ( row == null && create ) {
      row = cells[rowIndex] = CreateRow( rowIndex, height, version );
      ExtendRange( rowIndex );

      // The row provider is told the one-based row number, so index 4 passes 5.
      RowFormatProvider.lou( worksheet, rowIndex + 1 );
    }

    // An existing row that lacks its heap data gets the workbook handle when create is set.
    if ( row != null && create && row.lsf() == null ) {
      row.lsj( workbook.HeapHandle );
    }

    return row;
  }

  public void RemoveRowAt( int index ) {
    cells.EnsureCapacity( index );
  }

  /// <summary>
  /// Does nothing when index lies past the last row; otherwise moves rows index..lastIndex down by
  /// rowCount.
  /// </summary>
  public void InsertRows( int index, int rowCount ) {
    if ( index > lastIndex )
      return;

    // Grows the list first so the moved rows fit: lastIndex 10 with 3 new rows asks for 14, then
    // the 7 rows from index 4 are moved and lastIndex becomes 13.
    RemoveRowAt( lastIndex + rowCount + 1 );
    cells.ShiftElements( index, rowCount, ( lastIndex - index ) + 1 );

    lastIndex = lastIndex + rowCount;
  }

  /// <summary>
  /// Reads the row records and cell blocks that precede one DbCell record and applies each row
  /// record to the sheet; false means a row record did not parse.
  /// </summary>
  private bool LoadRows( DbCellRecord dbCell, RecordStreamReader reader, bool setModifyFlag, MellaRio.Core.Spreadsheet.SSTDictionary strings,
	MellaRio.Core.Spreadsheet.XlsWorksheet sheet ) {
    if ( dbCell == null ) {
      throw new ArgumentNullException( "workbookData" );
    }

    if ( reader == null ) {
      throw new ArgumentNullException( "workbookData" );
    }

    spr6026 row = (spr6026)RecordFactory2.ltt( MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Row );
    ushort[] crsz = dbCell.GetCellOffsets();
    int rcount = crsz.Length;

    if ( rcount == 0 ) {
      return true;
    }

    // The first row record lies the DbCell's row offset before the DbCell itself.
    long pos = dbCell.StreamPos - dbCell.GetRowOffset();
    var streamData = reader.Buffer;
    var provider = reader.DataProvider;
    var stream = reader.Stream;

    // Cell blocks start after the first row record's 20 bytes plus the first offset stored in the
    // DbCell.
    long blockPos = pos + crsz[0] + 16 + 4;
    bool retValue = true;
    int recordLength;
    int blockLength;

    // Each pass reads one row record, then the cell block at blockPos whose length is the next
    // stored offset.
    for ( int i = 1; i < rcount && retValue; ++i ) {
      stream.Position = pos;
      recordLength = ReadRow( row, stream, streamData, provider );
      if ( recordLength < 0 ) {
        return false;
      }

      // Row records are consecutive, so the next one starts after this record's length plus its
      // 4-byte header.
      pos = pos + recordLength + 4;
      sheet.ApplyRowRecord( row, setModifyFlag );

      // Cell blocks are read from their own position, which moves forward by each block length.
      stream.Position = blockPos;
      blockLength = crsz[i];
      blockPos = blockPos + blockLength;
      retValue = ReadCells( row, stream, blockLength, streamData, strings );
    }

    if ( !retValue ) {
      return retValue;
    }

    // The last block runs up to the DbCell record, so its length is the gap between where the
    // previous block ended and the DbCell position.
    long blockEnd = rcount > 1 ? stream.Position : pos + 16 + 4;
    blockLength = (int)( dbCell.StreamPos - blockEnd );
    stream.Position = pos;
    recordLength = ReadRow( row, stream, streamData, provider );
    // After the loop a zero-length row record also counts as a failure.
    retValue &= recordLength > 0;

    if ( !retValue ) {
      return retValue;
    }

    sheet.ApplyRowRecord( row, setModifyFlag );
    stream.Position = blockPos;
    retValue &= ReadCells( row, stream, blockLength, streamData, strings );
    return retValue;
  }

  /// <summary>
  /// Reads a 20-byte head, checks that the type is 520, reads any remaining bytes of the record and
  /// parses it; returns the record length, or -1 on a bad type or length.
  /// </summary>
  private int ReadRow( spr6026 row, System.IO.Stream stream, byte[] buffer, MellaRio.Core.Parser.Biff_Records.DataProvider provider ) {
    stream.Read( buffer, 0, 20 );

    int recordType = BitConverter.ToInt16( buffer, 0 );
    int recordLength = BitConverter.ToInt16( buffer, 2 );

    if ( recordType != 520 ) {
      return -1;
    }

    // The bytes past the first 16 of the record must fit after the 20 already read.
    if ( recordLength < 0 || recordLength - 16 > buffer.Length - 20 ) {
      return -1;
    }

    // A record of exactly 16 bytes needs no second read.
    if ( 16 < recordLength ) {
      stream.Read( buffer, 20, recordLength - 16 );
    }

    row.ParseStructure( provider, 4, recordLength, MellaRio.ExcelVersion.Version97to2003 );
    return recordLength;
  }

  /// <summary>
  /// Feeds one cell block into the row named by the row record, creating the row if needed; a
  /// length of 0 or less succeeds without touching any row.
  /// </summary>
  private bool ReadCells( spr6026 rowRecord, System.IO.Stream stream, int length, byte[] buffer, MellaRio.Core.Spreadsheet.SSTDictionary strings ) {
    bool result = true;

    if ( length <= 0 ) {
      return result;
    }

    // The row is created with height 0 and the 97-2003 layout, since only that format is read
    // here.
    Cell4 row = GetOrCreateRow( (int)rowRecord.gzq(), 0, true, MellaRio.ExcelVersion.Version97to2003 );
    row.lse( rowRecord, GetAppHost().__n59e19706d51d39f66711c265() );

    int dataLength = buffer.Length;

    // The block is read in pieces of at most the buffer size: 10000 bytes with a 4096-byte buffer
    // go in as 4096, 4096 and 1808.
    while ( length > 0 ) {
      int partLength = Math.Min( length, dataLength );

      stream.Read( buffer, 0, partLength );

      row.lse( partLength, buffer, GetAppHost().__n35135aaa6cc23891b40cb3f3() );

      length -= partLength;
    }

    // The entries field is passed by reference, so the row can create or fill the dictionary that
    // ApplyEntries uses later.
    result = row.lse( strings, ref entries );
    return result;
  }

  /// <summary>
  /// Calls lrx on each stored row in the occupied range.
  /// </summary>
  internal void RefreshRows() {
    for ( int i = firstIndex; i <= lastIndex; i++ ) {
      var row = cells[i];
      if ( row == null ) {
        continue;
      }

      row.lrx();
    }
  }

  /// <summary>
  /// This getter and those below take one-based row and column numbers and subtract 1 before
  /// reading, while GetCellFlag, HasCell and the indexer are zero-based.
  /// </summary>
  public int GetRowHeight( int rowIndex, int columnIndex ) {
    var row = cells[rowIndex - 1];
    if ( row != null ) {
      return row.lsw( columnIndex - 1 );
    }

    return 0;
  }

  public int GetColumnWidth( int rowIndex, int columnIndex ) {
    var row = cells[rowIndex - 1];
    if ( row != null ) {
      return row.lsc( columnIndex - 1 );
    }

    return 0;
  }

  public string GetCellText( int rowIndex, int columnIndex ) {
    var row = GetCells()[rowIndex - 1];
    if ( row != null ) {
      return row.__n3fdba35f04dc8c462986c992( columnIndex - 1 );
    }
    return null;
  }

  internal string GetRowString( byte index, int rowIndex ) {
    var row = GetCells()[rowIndex - 1];
    if ( row != null ) {
      return row.lsq( index & 255 );
    }
    return null;
  }

  public string GetDisplayText( int rowIndex, int columnIndex ) {
    var row = GetCells()[rowIndex - 1];
    if ( row != null ) {
      return row.__n4fc82b26aecb47d2868c4efb( columnIndex - 1 );
    }

    return null;
  }

  /// <summary>
  /// Returns NaN for an empty row; otherwise binds the row to the workbook and sheet before reading
  /// the value.
  /// </summary>
  public double GetCalculatedValue( int rowIndex, int columnIndex ) {
    var row = cells[rowIndex - 1];
    if ( row == null ) {
      return double.NaN;
    }

    row.lse( workbook, rowIndex );
    row.lse( worksheet );
    return row.lsf( columnIndex - 1 );
  }

  public double GetNumberValue( int rowIndex, int columnIndex ) {
    var row = cells[rowIndex - 1];
    if ( row != null ) {
      return row.lsx( columnIndex - 1 );
    }
    return double.NaN;
  }

  public bool GetBoolValue( int rowIndex, int columnIndex ) {
    var row = GetCells()[rowIndex - 1];
    if ( row != null ) {
      return row.lsk( columnIndex - 1 );
    }
    return false;
  }

  public string GetStringValue( int rowIndex, int columnIndex, MellaRio.Core.Spreadsheet.SSTDictionary strings ) {
    var row = cells[rowIndex - 1];
    if ( row != null ) {
      return row.lse( columnIndex - 1, strings );
    }
    return null;
  }

  public string GetFormulaText( int rowIndex, int columnIndex, MellaRio.Core.Spreadsheet.SSTDictionary strings ) {
    var row = cells[rowIndex - 1];
    if ( row != null ) {
      return row.lsh( columnIndex - 1 );
    }
    return null;
  }

  public MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] GetFormulaTokens( int rowIndex, int columnIndex ) {
    var row = cells[rowIndex - 1];
    if ( row != null ) {
      return row.lsg( columnIndex - 1 );
    }
    return null;
  }

  /// <summary>
  /// Zero-based, unlike the getters around it.
  /// </summary>
  public bool GetCellFlag( int rowIndex, int columnIndex ) {
    var row = GetCells()[rowIndex];
    if ( row != null ) {
      return row.__n4a44dc15364204a80fe80e90( columnIndex );
    }
    return false;
  }

  public MellaRio.Core.Spreadsheet.XlsWorksheet.TRangeValueType GetCellType( int rowIndex, int columnIndex, bool flag ) {
    var row = GetCells()[rowIndex - 1];
    if ( row != null ) {
      return row.lsj( columnIndex - 1, flag );
    }
    return MellaRio.Core.Spreadsheet.XlsWorksheet.TRangeValueType.Blank;
  }

  /// <summary>
  /// One-based setter that throws when the row has not been created, where the getters return a
  /// default instead.
  /// </summary>
  [CLSCompliant( false )]
  internal void SetNumber( int rowIndex, int columnIndex, double value, spr3219 record ) {
    var row = cells[rowIndex - 1];
    if ( row == null ) {
      throw new ApplicationException( "Row is not initialized." );
    }
    row.lse( columnIndex - 1, value, record, GetAppHost().__n35135aaa6cc23891b40cb3f3() );
  }

  /// <summary>
  /// Lets each stored row mark entries in the shared array.
  /// </summary>
  internal void MarkUsed( bool[] used ) {
    for ( int i = firstIndex; i <= lastIndex; i++ ) {
      var row = cells[i];
      if ( row == null ) {
        continue;
      }

      row.lse( used );
    }
  }

  internal void CollectIndexes( int[] indexes ) {
    for ( int i = firstIndex; i <= lastIndex; i++ ) {
      var row = cells[i];
      if ( row == null ) {
        continue;
      }

      row.lse( indexes );
    }
  }
}
