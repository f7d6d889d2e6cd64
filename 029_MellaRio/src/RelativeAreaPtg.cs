using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

[FormulaTokenAttribute(FormulaToken.tAreaN1)]
[FormulaTokenAttribute(FormulaToken.tAreaN2)]
[FormulaTokenAttribute(FormulaToken.tAreaN3)]
[CLSCompliant(false)]
internal class RelativeAreaPtg : AreaPtg
{
    private int m_rowAbsoluteShift;
    private int m_columnAbsoluteShift;

    /// <summary>
    /// Initializes a new instance of the <see cref="RelativeAreaPtg"/> class.
    /// </summary>
    public RelativeAreaPtg()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RelativeAreaPtg"/> class.
    /// </summary>
    /// <param name="arg">The arg.</param>
    /// <param name="book">The book.</param>
    public RelativeAreaPtg(string arg, IWorkbook book)
        : base(arg, book)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RelativeAreaPtg"/> class.
    /// </summary>
    /// <param name="row">The row the area is relative to.</param>
    /// <param name="column">The column the area is relative to.</param>
    /// <param name="column1">The first column.</param>
    /// <param name="row1">The first row.</param>
    /// <param name="column2">The last column.</param>
    /// <param name="row2">The last row.</param>
    /// <param name="absCol">The absolute column flag.</param>
    /// <param name="book">The book.</param>
    public RelativeAreaPtg(int row, int column, string column1, string row1, string column2, string row2,
                            bool absCol, IWorkbook book)
    {
        SetBounds(row, column, column1, row1, column2, row2, absCol, book);
        m_rowAbsoluteShift = row;
        m_columnAbsoluteShift = column;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RelativeAreaPtg"/> class.
    /// </summary>
    /// <param name="array">The array.</param>
    /// <param name="position">The position.</param>
    public RelativeAreaPtg(DataProvider array, int position, ExcelVersion version)
        : base(array, position, version)
    {
    }

    /// <summary>
    /// Gets or sets the first column.
    /// </summary>
    /// <value>The first column.</value>
    public new short FirstColumn
    {
        get
        {
            return (short)(ushort)base.FirstColumn;
        }
        set
        {
            base.FirstColumn = (int)(ushort)value;
        }
    }

    /// <summary>
    /// Gets or sets the last column.
    /// </summary>
    /// <value>The last column.</value>
    public new short LastColumn
    {
        get
        {
            return (short)(ushort)base.LastColumn;
        }
        set
        {
            base.LastColumn = (int)(ushort)value;
        }
    }

    /// <summary>
    /// Converts the shared token.
    /// </summary>
    /// <param name="book">The book.</param>
    /// <param name="row">The row.</param>
    /// <param name="column">The column.</param>
    /// <returns></returns>
    public override Ptg ConvertSharedToken(IWorkbook book, int row, int column)
    {
        bool isRightmost = IsRightmostColumn(book);
        bool isBottommost = IsBottommostRow(book);

        int firstColumn;
        if (FirstColumnRelative && !isRightmost)
            firstColumn = column + FirstColumn;
        else
            firstColumn = FirstColumn;

        int firstRow;
        if (FirstRowRelative && !isBottommost)
            firstRow = row + FirstRow;
        else
            firstRow = FirstRow;

        int lastColumn;
        if (LastColumnRelative && !isRightmost)
            lastColumn = column + LastColumn;
        else
            lastColumn = LastColumn;

        int lastRow;
        if (LastRowRelative && !isBottommost)
            lastRow = row + LastRow;
        else
            lastRow = LastRow;

        if (book.Version == ExcelVersion.Version97to2003)
        {
            firstColumn = (byte)firstColumn;
            lastColumn = (byte)lastColumn;
            firstRow = (ushort)firstRow;
            lastRow = (ushort)lastRow;
        }
        AreaPtg a = new AreaPtg(firstRow, firstColumn, lastRow, lastColumn, Flags, LastFlags);
        int newCode = CodeFromToken(TokenCode);
        a.TokenCode = AreaPtg.ToFormulaToken(newCode);
        return a;
    }

    /// <summary>
    /// Gets the area code of the token.
    /// </summary>
    /// <param name="token">The token.</param>
    /// <returns></returns>
    public static int CodeFromToken(FormulaToken token)
    {
        switch (token)
        {
            case FormulaToken.tAreaN1:
                return 1;
            case FormulaToken.tAreaN2:
                return 2;
            case FormulaToken.tAreaN3:
                return 3;
            default:
                throw new ArgumentOutOfRangeException("token");
        }
    }

    /// <summary>
    /// Gets the tAreaN.
    /// </summary>
    /// <param name="grbit">The grbit.</param>
    /// <returns></returns>
    public static FormulaToken TokenFromCode(int grbit)
    {
        switch (grbit)
        {
            case 1:
                return FormulaToken.tAreaN1;
            case 2:
                return FormulaToken.tAreaN2;
            case 3:
                return FormulaToken.tAreaN3;
        }
        throw new ArgumentOutOfRangeException("grbit");
    }

    /// <summary>
    /// Gets the array.
    /// </summary>
    /// <param name="version">The version.</param>
    /// <returns></returns>
    public override byte[] ToByteArray(ExcelVersion version)
    {
        if (version != ExcelVersion.Version97to2003)
            return base.ToByteArray(version);

        byte[] arrResult = base.ToByteArray(version);

        int offset = 1;
        int firstRow = FirstRow - m_rowAbsoluteShift;
        int lastRow = LastRow - m_rowAbsoluteShift;
        int firstColumn = FirstColumn - m_columnAbsoluteShift;
        int lastColumn = LastColumn - m_columnAbsoluteShift;

        if (firstRow > 65535 || lastRow > 65535 || firstColumn > 255 || lastColumn > 255)
            arrResult[0] = (byte)GetFormulaToken();

        BitConverter.GetBytes((UInt16)firstRow).CopyTo(arrResult, offset);
        offset += 2;
        BitConverter.GetBytes((UInt16)lastRow).CopyTo(arrResult, offset);
        offset += 2;
        arrResult[offset++] = (byte)firstColumn;
        arrResult[offset++] = flags;
        arrResult[offset++] = (byte)lastColumn;
        arrResult[offset] = lastFlags;

        return arrResult;
    }
}
