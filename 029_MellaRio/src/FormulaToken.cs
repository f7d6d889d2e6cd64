using System;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using System.Drawing;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using System.Globalization;

#region PtgRefN

/// <summary>
/// Specifies a cell reference with relative row and relative column. If the cell
/// is the same as the formula's parent cell, ignores flags in structure. Otherwise use as a RPN token.
/// </summary>
[CLSCompliant(false)]
[FormulaToken(FormulaToken.tRefN1)]
[FormulaToken(FormulaToken.tRefN2)]
[FormulaToken(FormulaToken.tRefN3)]
class RelativeReferenceToken : RelativeRefPtg
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="RelativeReferenceToken"/> class.
    /// </summary>
    public RelativeReferenceToken()
   {
   }

   /// <summary>
   /// Initializes a new instance of the <see cref="RelativeReferenceToken"/> class.
   /// </summary>
   /// <param name="provider">The provider.</param>
   /// <param name="index">The index.</param>
   public RelativeReferenceToken(DataProvider provider, int index, ExcelVersion version)
        : base(provider, index, version)
   {
   }

   /// <summary>
   /// Initializes a new instance of the <see cref="RelativeReferenceToken"/> class.
   /// </summary>
   /// <param name="row">The row.</param>
   /// <param name="column">The column.</param>
   /// <param name="rowRelative">The row string.</param>
   /// <param name="columnRelative">The column string.</param>
    public RelativeReferenceToken(int row, int column, String rowRelative, String columnRelative, bool useFlags2)
    {
        this.Set(row, column, rowRelative, columnRelative, useFlags2);
        Column = Column - column;
        Row = Row - row;

        IsRowRelative = true;
        ColumnRelative = true;
    }

   #endregion

    #region Methods

    /// <summary>
    /// Converts a shared/array formula token for a specific cell reference.
    /// </summary>
    /// <param name="book">Book containing the parsed formula.</param>
    /// <param name="r">Row of cell to display.</param>
    /// <param name="c">Column of cell to display.</param>
    /// <returns></returns>
    public override Ptg ConvertSharedToken(IWorkbook book, int r, int c)
    {
        int column = ColumnRelative ? c + Column : Column;
        int row = IsRowRelative ? r + Row : Row;

        if (book.Version == ExcelVersion.Version97to2003)
        {
            column = (byte)column;
            row = (ushort)row;
        }

        RelativeRefPtg retval = new RelativeRefPtg(row, column, this.Flags2);
        int tokenCode = ConvertToken(TokenCode);
        retval.TokenCode = RelativeRefPtg.GetPtgType(tokenCode);
        return retval;
    }

    /// <summary>
    /// Returns a string that represets this reference.
    /// </summary>
    /// <param name="util">Provides data to convert a token.</param>
    /// <param name="row">Row index of a cell with this token.</param>
    /// <param name="column">Column index of a cell with this token.</param>
    /// <param name="arrayElement">Indicates whether this token is a child of array function.</param>
    /// <returns></returns>
    public override string ToString(FormulaUtil util, int row, int column, bool arrayElement, NumberFormatInfo numberInfo, bool isR1C1Mode)
    {
        short curRow = (short)Row;
        short curColumn = (short)Column;

        int newRow = IsRowRelative ? Math.Abs(row + curRow - 1) : Row;
        int newColumn = ColumnRelative ? Math.Abs(column + curColumn - 1) : Column;

        return RelativeRefPtg.ToString(row, column, newRow, newColumn, this.IsRowRelative, this.ColumnRelative, arrayElement);
    }

    /// <summary>
    /// Converts a FormulaToken to its access code.
    /// </summary>
    /// <param name="tokenCode">token code</param>
    /// <returns>Reference:1, Value:2, Array:3</returns>
    public static int ConvertToken(FormulaToken tokenCode)
    {
        switch (tokenCode)
        {
            case FormulaToken.tRefN1:
                return 1;
            case FormulaToken.tRefN2:
                return 2;
            case FormulaToken.tRefN3:
                return 3;
            default:
                throw new ArgumentOutOfRangeException(string.Empty);
        }
    }

    /// <summary>
    /// Converts an access code to a FormulaToken.
    /// </summary>
    /// <param name="iToken">access code</param>
    /// <returns>1:Reference, 2:Value, 3:Array</returns>
    public static FormulaToken ConvertToken(int iToken)
    {
        switch (iToken)
        {
            case 1:
                return FormulaToken.tRefN1;

            case 2:
                return FormulaToken.tRefN2;

            case 3:
                return FormulaToken.tRefN3;
            default:
                throw new ArgumentOutOfRangeException(string.Empty);
        }
    }
    #endregion
}
#endregion

#region PtgRef3D

/// <summary>
/// RPN token that describes a cell reference with 3D reference (sheet reference included)
/// Specifies a reference to a cell on another worksheet.
/// </summary>
[CLSCompliant(false)]
[FormulaToken(FormulaToken.tRef3d1)]
[FormulaToken(FormulaToken.tRef3d2)]
[FormulaToken(FormulaToken.tRef3d3)]
class Reference3dToken : RelativeRefPtg, IRangeResolver, IFormulaRenderer
{
    #region Fields
    /// <summary>
    /// Refers to the sheet containing the referenced cell(s). 
    /// This is not a sheet index, but an index into the EXTERNSHEET array. 
    /// </summary>
    private ushort m_identifier;
    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="Reference3dToken"/> class.
    /// </summary>
    public Reference3dToken()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Reference3dToken"/> class.
    /// </summary>
    /// <param name="provider">The provider.</param>
    /// <param name="index">The index in <paramref name="provider"/> where byte-stream for this formula starts.</param>
    public Reference3dToken(DataProvider provider, int index, ExcelVersion version)
        : base(provider, index, version)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Reference3dToken"/> class.
    /// </summary>
    /// <param name="formulaString">String representation of the formula.</param>
    /// <param name="parentWorkbook">Parent workbook.</param>
    public Reference3dToken(String formulaString, IWorkbook parentWorkbook)
    {
        Match match = FormulaUtil.Cell3DRegex.Match(formulaString);
        if (!match.Success)
            throw new ArgumentException("");

        string sheetName = match.Groups["InternalSheetName"].Value;
        string rowString = match.Groups["RowString"].Value;
        string columnString = match.Groups["ColumnString"].Value;
        Set(columnString, rowString);
        ParseReference(sheetName, parentWorkbook);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Reference3dToken"/> class.
    /// </summary>
    /// <param name="row">The row.</param>
    /// <param name="column">The column.</param>
    /// <param name="REF">The reference index.</param>
    /// <param name="rowRelative">The row string.</param>
    /// <param name="columnRelative">The column string.</param>
    public Reference3dToken(int row, int column, int @REF, string rowRelative, string columnRelative, bool useFlags2)
        : base(row, column, rowRelative, columnRelative, useFlags2)
    {
        this.m_identifier = (ushort)@REF;
    }

    public Reference3dToken(int refIndex, int row, int column, byte options)
        : base(row, column, options)
    {
        m_identifier = (ushort)refIndex;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Reference3dToken"/> class.
    /// </summary>
    /// <param name="ptg">The GetPtg.</param>
    public Reference3dToken(Reference3dToken ptg)
        : base(ptg)
    {
        m_identifier = ptg.m_identifier;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets the IXT.
    /// </summary>
    /// <value>The IXT.</value>
    public ushort Identifier
    {
        get { return m_identifier; }
        set { m_identifier = value; }
    }
    #endregion

    #region Methods

    #region Override
    /// <summary>
    /// Get Ptg size in bytes
    /// </summary>
    /// <returns>Ptg size in bytes</returns>
    public override int GetSize(ExcelVersion version)
    {
        return base.GetSize(version) + 2;
    }

    /// <summary>
    /// Converts this instance to array of bytes.
    /// </summary>
    /// <returns></returns>
    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] data = base.ToByteArray(version);
        int size = data.Length;
        Buffer.BlockCopy(data, 1, data, 3, size - 3);

        Array.Copy(BitConverter.GetBytes(m_identifier), 0, data, 1, 2);

        return data;
    }

    public override String ToString()
    {
        return "Ptg3d: " + m_identifier + " - " + base.ToString();
    }
    #endregion

    /// <summary>
    /// Returns a string that represets this reference.
    /// </summary>
    /// <param name="util">Provides data to convert a token.</param>
    /// <param name="row">Row index of a cell with this token.</param>
    /// <param name="column">Column index of a cell with this token.</param>
    /// <param name="arrayElement">Indicates whether this token is a child of array function.</param>
    /// <returns></returns>
    public override string ToString(FormulaUtil util, int row, int column, bool arrayElement, NumberFormatInfo numberInfo, bool isR1C1Mode)
    {
        if (util == null)
            return ToString();

        string sheetName = GetSheetNameReference(util.ParentWorkbook, this.m_identifier);

        if (sheetName != null)
            sheetName = "'" + sheetName + "'";
        else
            sheetName = String.Empty;

        return sheetName + base.ToString(util, row, column, arrayElement, numberInfo, isR1C1Mode);
    }

    /// <summary>
    /// Returns a string that represets this reference.
    /// </summary>
    /// <param name="util">Provides data to convert a token.</param>
    /// <param name="row">Row index of a cell with this token.</param>
    /// <param name="column">Column index of a cell with this token.</param>
    /// <param name="arrayElement">Indicates whether this token is a child of array function.</param>
    /// <returns></returns>
    public string RenderFormula(FormulaUtil util, int row, int column, bool arrayElement)
    {
        return base.ToString(util, row, column, arrayElement);
    }

    /// <summary>
    /// Processes this token's data when shrink or extend operations occur.
    /// </summary>
    /// <param name="bContinueFlag">Flag which indicates whether current formula should be processed.</param>
    /// <param name="book">Parent workbook</param>
    /// <returns>New token or null if nothing has been changed.</returns>
    public override Ptg Offset(int AfterRow, int AfterColumn, int RInRows,
         int CInColumns, Rectangle rgn, int delta, Rectangle m_rParentFormulaRange, out bool bContinueFlag, XlsWorkbook book)
    {
        Reference3dToken retval = null;
        bContinueFlag = false;
        if (m_identifier == (ushort)CInColumns)
        {
            retval = (Reference3dToken)base.Offset(delta, AfterColumn, RInRows, delta, rgn, delta, m_rParentFormulaRange, out bContinueFlag, book);
            if (bContinueFlag)
            {
                retval.m_identifier = (ushort)delta;
            }
        }
        else
            return (Ptg)Clone();
        return retval;
    }

    #endregion

    #region GetPtgTokenCode

    /// <summary>
    /// GetPtg token code (0xAF(array access mode) 7C(reference access mode))
    /// </summary>
    /// <returns>GetPtg family code </returns>
    public override int GetTokenCode()
    {
        return ConvertToken(this.TokenCode);
    }
    #endregion

    /// <summary>
    /// Gets the Formula Token.
    /// </summary>
    /// <returns></returns>
    public override FormulaToken GetToken()
    {
        int iAccessToken = GetTokenCode();
        return ReferenceError3dToken.ConvertToken(iAccessToken);
    }
    #region Sheet Reference Members

    /// <summary>
    /// Gets the sheet name reference.
    /// </summary>
    /// <param name="book">The workbook.</param>
    /// <param name="refValue">The ref value.</param>
    /// <returns></returns>
    public static string GetSheetNameReference(IWorkbook book, int refValue)
    {
        if (book == null)
            return null;

        string name = ((XlsWorkbook)book).GetSheetNameByReference(refValue, false);
        if (name == null)
            return null;

        return name.Replace("'", "''");
    }

    /// <summary>
    /// Parses the reference on book.
    /// </summary>
    /// <param name="sheetName">The sheet name.</param>
    /// <param name="parentWorkbook">The book.</param>
    protected void ParseReference(String sheetName, IWorkbook parentWorkbook)
    {
        XlsWorkbook workbook = (XlsWorkbook)parentWorkbook;
        if (sheetName[0] == '\'' && sheetName[sheetName.Length - 1] == '\'')
        {
            sheetName = sheetName.Substring(1, sheetName.Length - 2);
        }
        try
        {
            m_identifier = (ushort)workbook.AddSheetReference(sheetName);
        }
        catch (ArgumentException)
        {
            throw new FormulaArgumentException();
        }
    }
    #endregion

    #region Convert
    /// <summary>
    /// Converts an access code to a FormulaToken.
    /// </summary>
    /// <param name="iToken">access code</param>
    /// <returns>1:Reference, 2:Value, 3:Array</returns>
    public static FormulaToken ConvertToken(int iToken)
    {
        switch (iToken)
        { 
            case 1:
                return FormulaToken.tRef3d1;
            case 2:
                return FormulaToken.tRef3d2;
            case 3:
                return FormulaToken.tRef3d3;
            default:
                throw new ArgumentOutOfRangeException(string.Empty);
        }     
    }

    /// <summary>
    /// Converts a FormulaToken to its access code.
    /// </summary>
    /// <param name="tokenCode">token code</param>
    /// <returns>Reference:1, Value:2, Array:3</returns>
    public static int ConvertToken(FormulaToken tokenCode)
    {
        switch (tokenCode)
        { 
            case FormulaToken.tRef3d1:
                return 1;
            case FormulaToken.tRef3d2:
                return 2;
            case FormulaToken.tRef3d3:
                return 3;
            default:
                throw new ArgumentOutOfRangeException(string.Empty);
        }
    }

    #endregion

    public IXLSRange GetRange(IWorkbook workbook, IWorksheet sheet)
    {
        if (workbook == null)
            throw new ArgumentNullException("workbook");

        XlsWorkbook xlsWorkbook = (XlsWorkbook)workbook;
        IXLSRange retval = null;
        if (xlsWorkbook.IsExternalReference(m_identifier))
        {
            XlsExternWorksheet externWorksheet = xlsWorkbook.GetExternWorksheet(m_identifier);
            retval = new ExternalRange(externWorksheet, Row + 1, Column + 1);
            return retval;
        }

        sheet = xlsWorkbook.GetSheetByReference(m_identifier, false);
        if (sheet != null)
        {
            retval = sheet[Row + 1, Column + 1];
        }

        return retval;
    }

    #region Parsing Methods.

    public override void InfillPTG(DataProvider provider, ref int index, ExcelVersion version)
    {
        m_identifier = provider.ReadUInt16(index);
        index += 2;

        base.InfillPTG(provider, ref index, version);
    }

    #endregion
}
#endregion

#region PtgRefErr3D

/// <summary>
/// Provides error reference to cell on different sheet.
/// </summary>
[CLSCompliant(false)]
[FormulaToken(FormulaToken.tRefErr3d1)]
[FormulaToken(FormulaToken.tRefErr3d2)]
[FormulaToken(FormulaToken.tRefErr3d3)]
class ReferenceError3dToken : Reference3dToken, IFormulaRenderer, IRangeResolver
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ReferenceError3dToken"/> class.
    /// </summary>
    public ReferenceError3dToken()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ReferenceError3dToken"/> class.
    /// </summary>
    /// <param name="provider">The provider.</param>
    /// <param name="index">The index.</param>
    public ReferenceError3dToken(DataProvider provider, int index, ExcelVersion version)
        : base(provider, index, version)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ReferenceError3dToken"/> class.
    /// </summary>
    /// <param name="formulaString">String representation of the formula.</param>
    /// <param name="parentWorkbook">Parent workbook.</param>
    public ReferenceError3dToken(String formulaString, IWorkbook parentWorkbook)
        : base(formulaString, parentWorkbook)
    {
        this.TokenCode = FormulaToken.tRefErr3d1;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ReferenceError3dToken"/> class.
    /// </summary>
    /// <param name="ptg">The GetPtg.</param>
    public ReferenceError3dToken(Reference3dToken ptg)
        : base(ptg)
    { }

    #endregion

    #region Methods
    /// <summary>
    /// Returns a string that represets this reference.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        int ixti = Identifier;
        return "PtgRefErr3d " + ixti.ToString() + base.ToString();
    }

    /// <summary>
    /// Returns a string that represets this reference.
    /// </summary>
    /// <param name="util">Provides data to convert a token.</param>
    /// <param name="row">Row index of a cell with this token.</param>
    /// <param name="column">Column index of a cell with this token.</param>
    /// <param name="arrayElement">Indicates whether this token is a child of array function.</param>
    /// <returns></returns>
    public override string ToString(FormulaUtil util, int row, int column, bool arrayElement, NumberFormatInfo numberInfo, bool isR1C1Mode)
    {
        if (util == null)
            return RefErrorPtg.ErrorText;

        string sheetName = GetSheetNameReference(util.ParentWorkbook, Identifier);
        if (sheetName == null)
            return RefErrorPtg.ErrorText;

        return String.Format("{0}!{1}", sheetName, RefErrorPtg.ErrorText);
    }

    public override Ptg Offset(int AfterRow, int AfterColumn, int RInRows,
         int CInColumns, Rectangle rgn, int delta, Rectangle m_rParentFormulaRange, out bool bContinueFlag, XlsWorkbook book)
    {
        bContinueFlag = false;
        return this;
    }
    #endregion

    #region GetPtgTokenCode
    /// <summary>
    /// Converts an access code to a FormulaToken.
    /// </summary>
    /// <param name="iToken">access code</param>
    /// <returns>1:Reference, 2:Value, 3:Array</returns>
    public static FormulaToken ConvertToken(int iToken)
    {
        switch (iToken)
        { 
            case 1:
                return FormulaToken.tRefErr3d1;
            case 2:
                return FormulaToken.tRefErr3d2;
            case 3:
                return FormulaToken.tRefErr3d3;
            default:
                throw new ArgumentOutOfRangeException(string.Empty);
        }
    }

    #endregion

    #region IContainsSheetReference Members

    /// <summary>
    /// Gets the referenced range.
    /// </summary>
    /// <param name="workbook">The workbook.</param>
    /// <param name="sheet">The sheet.</param>
    /// <returns></returns>
    public IXLSRange GetRange(IWorkbook workbook, IWorksheet sheet)
    {
        return null;
    }

    #endregion
}
#endregion
