/*
 * Represents a formula token, registered for the tTbl and tExp codes, that holds a single row and
 * column position and reads, writes and prints it. The layout depends on the version. The 97-2003
 * form is a token byte plus two 16-bit values, and later versions use two 32-bit values. GetSize,
 * ToByteArray and InfillPTG must therefore agree on the same widths. The reference counts as
 * relative in both directions, and moving it to another sheet only offsets it by the source row
 * and column.
 */
using System;

/// <summary>
/// Class for tTbl (Formula.FormulaToken.tTbl) and tExp (Formula.FormulaToken.tExp) record writing and parsing
/// </summary>

[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tTbl)]
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tExp)]
[System.CLSCompliant(false)]
internal class SharedAreaPtg : RelativeRefPtg
{
    #region Constructors

    public SharedAreaPtg()
        : base()
    { }

    public SharedAreaPtg(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset,MellaRio.ExcelVersion version)
        : base(provider, offset,version)
    { }

    /// <summary>
    /// Sets the position directly, with no range check against the limits of any version.
    /// </summary>
    public SharedAreaPtg(int firstRow, int firstCol)
        : base()
    {
        Row = firstRow;
        Column = firstCol;
    }
    #endregion

    #region Properties

    /// <summary>
    /// The value is fixed at true, and the setter throws NotSupportedException, so column
    /// relativity cannot be switched off.
    /// </summary>
    public override bool ColumnRelative
    {
        get
        {
            return true;
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Works the same way for rows: the getter always returns true and the setter always throws.
    /// </summary>
    public override bool IsRowRelative
    {
        get
        {
            return true;
        }
        set
        {
            throw new NotSupportedException();
        }
    }


    #endregion

    #region Methods

    /// <summary>
    /// For example, 97-2003 gives 1 token byte + 2 + 2 = 5, and 2007 or later gives 1 + 4 + 4 = 9.
    /// Any other version value throws.
    /// </summary>
    public override int GetSize(MellaRio.ExcelVersion version)
    {
        int toReturn;

        switch (version)
        {
            case MellaRio.ExcelVersion.Version97to2003:
                toReturn = 5;
                break;
            case MellaRio.ExcelVersion.Version2007:
            case MellaRio.ExcelVersion.Version2010:
            case MellaRio.ExcelVersion.Version2013:
            case MellaRio.ExcelVersion.Version2016:
                toReturn = 9;
                break;
            default:
                throw new ArgumentOutOfRangeException("document version");
        }


        return toReturn;
    }

    /// <param name="util">Providing access to all book objects like
    /// extern sheets, names, etc.</param>
    /// <param name="row">Row position, indexed including header.</param>
    /// <param name="column">Column position, indexed including header.</param>
    /// <param name="isStartExcelR1C1">Whether to use R1C1 in Excel.</param>
    /// <param name="numberFormat">Number format so that getting a string 
    /// representation of a double can be formatted in the way that the
    /// source document is formatted.</param>
    public override string ToString(MellaRio.Core.Spreadsheet.FormulaUtil util, int row,
        int column, bool isStartExcelR1C1, System.Globalization.NumberFormatInfo numberFormat, bool isMccs)
    {
        // The row and column arguments are unused; the text depends only on the stored position.
        // The cell name is built from Column + 1 and Row + 1, so a stored position of 0, 0 is
        // passed as 1, 1. The result of CellsColor.b("", 13) is placed on both sides of the name.
        return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13) + MellaRio.Core.Spreadsheet.CellKeyHelper.GetCellName(Column
            + 1, Row + 1) + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13);
    }

    public override byte[] ToByteArray(MellaRio.ExcelVersion version)
    {
        // The buffer size comes from GetSize, so an unsupported version throws there before the
        // switch below is reached.
        byte[] arrResult = new byte[GetSize(version)];
        arrResult[0] = (byte)TokenCode;
        int iPointer = 1;

        switch (version)
        {
            case MellaRio.ExcelVersion.Version97to2003:
                // The row and column are cut to their low 16 bits, so row 70000 is written as
                // 4464. BitConverter writes in the platform's byte order.
                System.BitConverter.GetBytes((ushort)Row).CopyTo(arrResult, 1);
                System.BitConverter.GetBytes((ushort)Column).CopyTo(arrResult, 3);
                break;
            case MellaRio.ExcelVersion.Version2007:
            case MellaRio.ExcelVersion.Version2010:
            case MellaRio.ExcelVersion.Version2013:
            case MellaRio.ExcelVersion.Version2016:
                // Writes full 32-bit values at offsets 1 and 5.
                System.BitConverter.GetBytes(Row).CopyTo(arrResult, iPointer);
                iPointer += 4;
                System.BitConverter.GetBytes(Column).CopyTo(arrResult, iPointer);
                break;
            default:
                throw new ArgumentOutOfRangeException("version");
        }

        return arrResult;
    }

    public override MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken GetToken()
    {
        // Returns tRef2 whatever value TokenCode holds.
        return MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tRef2;
    }

    protected override MellaRio.Core.Parser.Biff_Records.Formula.Ptg MoveToSheet(RelativeRefPtg ptg, int externSheetIndex,
            System.Drawing.Rectangle cloneParentRange, int currentSheet, int iFromRow, int iFromCol, MellaRio.Core.Spreadsheet.XlsWorkbook parentWorkbook)
    {
        // The ptg, target sheet, clone range and current sheet arguments are ignored; only Offset
        // with iFromRow, iFromCol and the workbook is applied.
        return Offset(iFromRow, iFromCol,parentWorkbook);
    }

    /// <summary>
    /// Reads the payload starting at iOffset and advances iOffset past it: 4 bytes in the 97-2003
    /// layout and 8 in later ones. That count matches GetSize minus the token byte.
    /// </summary>
    public override void InfillPTG(MellaRio.Core.Parser.Biff_Records.DataProvider iData, ref int iOffset,MellaRio.ExcelVersion version)
    {
        switch (version)
        {
            case MellaRio.ExcelVersion.Version97to2003:
                Row = iData.ReadUInt16(iOffset);
                iOffset += 2;
                // The column is read as 16 bits but cast to byte, so only its low eight bits are
                // kept; for example, 300 becomes 44.
                Column = (byte)iData.ReadUInt16(iOffset);
                iOffset += 2;
                break;
            case MellaRio.ExcelVersion.Version2007:
            case MellaRio.ExcelVersion.Version2010:
            case MellaRio.ExcelVersion.Version2013:
            case MellaRio.ExcelVersion.Version2016:
                Row = iData.ReadInt32(iOffset);
                iOffset += 4;
                Column = iData.ReadInt32(iOffset);
                iOffset += 4;
                break;
        }
    }

    #endregion
}
