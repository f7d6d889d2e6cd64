using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

[Processor]
class R1C1Reference : FormulaToken3 
{
    protected const string RowKeyword = "row";
    protected const string ColumnKeyword = "column";
    protected const string StylesTitle = "Styles";
    private const string ValueSkip = "skip";
    protected const string StylesKey = "styles";

    protected const int RowGroupIndex = 1;
    protected const int ColumnGroupIndex = 2;
    protected const int ColumnGroupNumber = 2;
    protected const string CellPattern = @"r(\[)?(?<row>[\-]?[\0-9]{0,5})(?(1)\])c(\[)?(?<column>[\-]?[0-9]{0,3})(?(2)\])";
    static readonly Regex oRowColumnMatcher = new Regex(CellPattern, RegexOptions.Compiled);

    /// <summary>
    /// Row value of the reference
    /// </summary>
    protected int RowValue = 0;

    /// <summary>
    /// Column value of the reference
    /// </summary>
    protected int ColumnValue = 0;

    /// <summary>
    /// Whether the row value is added to the start row
    /// </summary>
    protected bool RowIsAbsolute = false;

    /// <summary>
    /// Whether the column value is added to the start column
    /// </summary>
    protected bool ColumnIsAbsolute = false;

    /// <summary>
    /// Should styles be copied
    /// </summary>
    protected bool HasStyleSuffix = false;

    /// <summary>
    /// Empty constructor
    /// </summary>
    public R1C1Reference(){}

    /// <summary>
    /// Creates <see cref="R1C1Reference"/> with predefined values
    /// </summary>
    /// <param name="iRowFrom">Row value</param>
    /// <param name="iColumnFrom">Column value</param>
    /// <param name="bRowFromSkip">Whether the row value is added to the start row</param>
    /// <param name="bColumnFromSkip">Whether the column value is added to the start column</param>
    public R1C1Reference( int iRowFrom, int iColumnFrom, bool bRowFromSkip, bool bColumnFromSkip )
    {
        RowValue = iRowFrom;
        ColumnValue = iColumnFrom;
        RowIsAbsolute = bRowFromSkip;
        ColumnIsAbsolute = bColumnFromSkip;
    }

    #region FormulaToken3 Members

    /// <summary>
    /// Reads the reference from a marker value
    /// </summary>
    /// <param name="strValue">Marker value</param>
    /// <returns>Copy of this reference, or null if the value is not valid</returns>
    public override FormulaToken3 ReadPointer( string strValue )
    {
        if( strValue == null )
            return null;

        if( strValue.Length == 0 )
        {
            return null;
        }

        string[] arrPointers = strValue.Split( ':' );
        int iLength = arrPointers.Length;

        if( arrPointers[0].ToLower() != RowKeyword )
            return null;

        if( iLength > 1 )
        {
            HasStyleSuffix = arrPointers[iLength - 1].ToLower() == StylesKey;
            if( HasStyleSuffix )
                iLength--;
        }

        int i = iLength - 1;
        if( i > 0 )
        {
            if( !ReadPointer( arrPointers[i], out RowValue, out ColumnValue,
                out RowIsAbsolute, out ColumnIsAbsolute ) )
            {
                return null;
            }
        }
        
        return (FormulaToken3)Clone();
    }

    /// <summary>
    /// Calculates the target cell and copies the style if requested
    /// </summary>
    /// <param name="sheet">Worksheet</param>
    /// <param name="ptStart">Start point from parent</param>
    /// <param name="iRowFrom">Source row on input, target row on output</param>
    /// <param name="iColumnFrom">Source column on input, target column on output</param>
    /// <param name="refColl">References collection</param>
    /// <param name="style">Data marker</param>
    public override void CopyRowRange( IWorksheet sheet, Point ptStart, ref int iRowFrom,
        ref int iColumnFrom, IList<long> refColl, DataMarker style )
    {
        int nWidth = iRowFrom;
        int nHeight = iColumnFrom;
        Point pt = CalculateTarget(ptStart, style.Workbook);

        iRowFrom = pt.X;
        iColumnFrom = pt.Y; 

        if (HasStyleSuffix && iColumnFrom != 0 && iRowFrom != 0)
        {
            if( sheet == null )
                throw new ArgumentNullException( "sheet" );
            XlsWorksheet sheetCore = (XlsWorksheet)sheet;
            sheetCore.CellRecords.CopyStyle(nWidth, nHeight, iRowFrom, iColumnFrom);
        }
    }

    /// <summary>
    /// Calculates target position for copy operation
    /// </summary>
    /// <param name="ptStart">Start point from parent</param>
    /// <param name="book">Workbook from marker</param>
    /// <returns>Calculated point</returns>
    protected Point CalculateTarget( Point ptStart, IWorkbook book )
    {
        return CalculateTarget( ptStart, RowValue, ColumnValue,
            RowIsAbsolute, ColumnIsAbsolute, book );
    }

    /// <summary>
    /// Order of the token
    /// </summary>
    public override int CurrentOrder
    {
        get
        {
            return ColumnGroupNumber;
        }
    } 

    /// <summary>
    /// Is the token a function
    /// </summary>
    public override bool IsFunction
    {
        get
        {
            return true;
        }
    }

    #endregion

    #region Read RC pointer
    /// <summary>
    /// Reads pointer
    /// </summary>
    /// <param name="strValue">Pointer value</param>
    /// <param name="index">Result index</param>
    /// <returns>Is success</returns>
    static bool ReadPointer( string strValue, out int index )
    {
        if( strValue.Length == 0 ) {
            index = 0;
            return true;
        }
        
        double indexValue;

        if (!double.TryParse(strValue, NumberStyles.Integer, null, out indexValue)) {
          index = 0;
          return false;
        }
        
        if (Math.Abs(indexValue) > Int32.MaxValue) {
          index = 0;
          return false;
        }
        
        index = (int)indexValue;
        return true;
    }

    /// <summary>
    /// Reads range pointer
    /// </summary>
    /// <param name="strValue">String from formula</param>
    /// <param name="rowIndex">Row value</param>
    /// <param name="colIndex">Column value</param>
    /// <param name="rowSkip">Whether the row value is added to the start row</param>
    /// <param name="colSkip">Whether the column value is added to the start column</param>
    /// <returns>Is success</returns>
    protected static bool ReadPointer( string strValue, out int rowIndex,
        out int colIndex, out bool rowSkip, out bool colSkip )
    {
        rowIndex = colIndex = 0;
        rowSkip = colSkip = false;
        if( strValue == null )
            return false;

        if( strValue.Length == 0 )
            return false;

        bool bResult = false;

        strValue = strValue.ToLower();
        Match match = oRowColumnMatcher.Match( strValue );

        if( match.Success )
            bResult = match.Length == strValue.Length;

        if( !bResult )
            return false;

        rowSkip = match.Groups[RowGroupIndex].Value.Length > 0;
        colSkip = match.Groups[ColumnGroupIndex].Value.Length > 0;
        string strRow = match.Groups[RowKeyword].Value;

        if( !ReadPointer( strRow, out rowIndex ) )
            return false;

        if( rowIndex == 0 )
            rowSkip = true;

        string strColumn = match.Groups[ColumnKeyword].Value;

        if( !ReadPointer( strColumn, out colIndex ) )
            return false;

        if( colIndex == 0 )
            colSkip = true;

        return bResult;
    }

    /// <summary>
    /// Calculates target position for copy operation
    /// </summary>
    /// <param name="ptStart">Start point from parent</param>
    /// <param name="rowFrom">Row value</param>
    /// <param name="colFrom">Column value</param>
    /// <param name="rowSkip">Add start row</param>
    /// <param name="colSkip">Add start column</param>
    /// <param name="book">Workbook from marker</param>
    /// <returns>Calculated point</returns>
    protected static Point CalculateTarget( Point ptStart, int rowFrom, int colFrom,
        bool rowSkip, bool colSkip, IWorkbook book )
    {
        int r = rowSkip ? ptStart.X + rowFrom : rowFrom;
        int c = colSkip ? ptStart.Y + colFrom : colFrom;

        if( c < 1 ) c = 0;
        if( r < 1 ) r = 0;

        if( c > book.MaxColumnCount ) c = 0;
        if( r > book.MaxRowCount ) r = 0;

        return new Point( r, c );
    }
    #endregion
}
