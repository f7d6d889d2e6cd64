/*
 * Applies font formatting to parts of a rectangular cell range, builds ranges from bounds or from
 * BIFF cell records, fills in the range's cell list on demand, and walks formula tokens that refer
 * to names. Every constructor chains to the two-argument one, whose SetWorksheet call sets the
 * worksheet and workbook before any record is read. ApplyFontStyles and ApplyUnderlineStyles build
 * fonts from the workbook's font at index 0 and pass each one to ApplyFontToRange for a sub-block
 * of the range. Cell records go through SerializeDataToList, which makes the range a single cell
 * and dispatches on the record's type code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet
{
  public partial class XlsRange : IEnumerable<IXLSRange>, IRefreshable, ICombinedRange, IRangeAccessor, IRangeCopy, IDisposable
  {
    /// <summary>
    /// Each new font is cloned from the previous, already modified one, not from the base font. For
    /// rows 1..3 and columns 1..3 the blocks are: (1,1) and rows 2..3 by columns 2..3 get the first
    /// clone; (2,1) gets IsItalic; (1,2) gets Size 9; (1,3) gets IsBold and IsItalic; (3,1) gets
    /// IsBold, IsItalic false and Size 10.
    /// </summary>
    private void ApplyFontStyles(bool includeFonts, bool includeOther)
    {
      if (!includeFonts && !includeOther)
        return;
      int firstRow = this.FirstRow;
      int lastRow = this.LastRow;
      int firstColumn = this.FirstColumn;
      int lastColumn = this.LastColumn;
      XlsFontsCollection innerFonts = this.m_book.InnerFonts;
      // No font is written unless fonts are requested.
      if (!includeFonts)
        return;
      XlsFont font = (XlsFont) innerFonts[0];
      font = font.Clone(innerFonts);
      this.ApplyFontToRange(font, firstRow, firstRow, firstColumn, firstColumn);
      this.ApplyFontToRange(font, firstRow + 1, lastRow, firstColumn + 1, lastColumn);
      font = font.Clone(innerFonts);
      font.IsItalic = true;
      this.ApplyFontToRange(font, firstRow + 1, lastRow - 1, firstColumn, firstColumn);
      font = font.Clone(innerFonts);
      font.Size = 9.0;
      this.ApplyFontToRange(font, firstRow, firstRow, firstColumn + 1, lastColumn - 1);
      font = font.Clone(innerFonts);
      font.IsBold = true;
      font.IsItalic = true;
      // With a single column the top-right cell is the top-left cell, so it is skipped and keeps
      // its earlier font.
      if (firstColumn != lastColumn)
        this.ApplyFontToRange(font, firstRow, firstRow, lastColumn, lastColumn);
      font = font.Clone(innerFonts);
      font.IsBold = true;
      font.IsItalic = false;
      font.Size = 10.0;
      // With a single row the bottom-left cell is the top-left cell, so it is skipped as well.
      if (firstRow != lastRow)
        this.ApplyFontToRange(font, lastRow, lastRow, firstColumn, firstColumn);
    }

    /// <summary>
    /// For rows 1..4 and columns 1..3: column 1 and the block of row 2 by columns 2..3 get the
    /// first clone; rows 1 and 3 in columns 2..3 get single accounting underline; row 4 gets double
    /// accounting. With two rows the body block is empty, row 1 is single and row 2 is double.
    /// </summary>
    private void ApplyUnderlineStyles(bool includeFonts, bool includeOther)
    {
      if (!includeFonts && !includeOther)
        return;
      int firstRow = this.FirstRow;
      int lastRow = this.LastRow;
      int firstColumn = this.FirstColumn;
      int lastColumn = this.LastColumn;
      XlsFontsCollection innerFonts = this.m_book.InnerFonts;
      if (!includeFonts)
        return;
      XlsFont font = (XlsFont) innerFonts[0];
      font = font.Clone(innerFonts);
      this.ApplyFontToRange(font, firstRow, lastRow, firstColumn, firstColumn);
      this.ApplyFontToRange(font, firstRow + 1, lastRow - 2, firstColumn + 1, lastColumn);
      font = font.Clone(innerFonts);
      font.Underline = FontUnderlineType.SingleAccounting;
      this.ApplyFontToRange(font, firstRow, firstRow, firstColumn + 1, lastColumn);
      // The second-to-last row is underlined only when at least three rows exist, so the first row
      // is not written twice.
      if (lastRow - firstRow > 1)
        this.ApplyFontToRange(font, lastRow - 1, lastRow - 1, firstColumn + 1, lastColumn);
      font = font.Clone(innerFonts);
      font.Underline = FontUnderlineType.DoubleAccounting;
      if (firstRow != lastRow)
        this.ApplyFontToRange(font, lastRow, lastRow, firstColumn + 1, lastColumn);
    }

    /// <summary>
    /// The first and last arguments bound the rows and the first1 and last1 arguments bound the
    /// columns, both inclusive. The properties are copied once onto the style font of the top-left
    /// cell, inside BeginUpdate and EndUpdate so they apply as one change. The font index that
    /// style ends up with is then assigned to every cell of the block, the top-left cell included.
    /// This way the cells share one font entry instead of each copying the properties.
    /// </summary>
    private void ApplyFontToRange(IFont font, int first, int last, int first1, int last1)
    {
      if (font == null)
        throw new ArgumentNullException("Font");
      // A reversed bound means an empty block, and the callers rely on this when a range is too
      // small for a region.
      if (first > last || first1 > last1)
        return;
      CellAccessor cell = new CellAccessor(this.Application, this.Worksheet);
      cell.ResetRowColumn(first, first1);
      IFont font1 = cell.Style.Font;
      font1.BeginUpdate();
      font1.IsBold = font.IsBold;
      font1.Color = font.Color;
      font1.FontName = font.FontName;
      font1.IsItalic = font.IsItalic;
      font1.Size = font.Size;
      font1.IsStrikethrough = font.IsStrikethrough;
      font1.IsSubscript = font.IsSubscript;
      font1.IsSuperscript = font.IsSuperscript;
      font1.IsStrikethrough = font.IsStrikethrough;
      font1.StrikethroughType = font.StrikethroughType;
      font1.Underline = font.Underline;
      font1.EndUpdate();
      // This is read after EndUpdate, so it is the index the completed update left on the style.
      int index = cell.m_style.FontIndex;
      for (int row = first; row <= last; ++row)
      {
        for (int column = first1; column <= last1; ++column)
        {
          cell.ResetRowColumn(row, column);
          ((AddtionalFormatWrapper) cell.Style).FontIndex = index;
        }
      }
    }

    /// <summary>
    /// Every other constructor chains here, so the lists and arrays exist and the worksheet is
    /// bound before any bounds or records are set.
    /// </summary>
    internal XlsRange(IApplicationContext application, object parent)
    {
      this.auxCells = new List<CellRange>();
      this.combinedCellStore = new List<CellRange>();
      this.charBuffer = new char[3]{ '_', '?', '*' };
      this.addressParts = new string[2]
      {
        "2",
        "3"
      };
      this.defaultLabels = new string[5]
      {
        "4",
        "5",
        "6",
        "7",
        "8"
      };
      this.SetWorksheet(parent);
    }

    internal XlsRange(IApplicationContext application, object parent, BiffRecordReader2 reader)
      : this(application, parent)
    {
      this.LoadFromRecord(reader);
    }

    /// <summary>
    /// The index is taken by value, so any advance made while loading does not reach the caller.
    /// The ref overload below passes its advance back.
    /// </summary>
    internal XlsRange(IApplicationContext application, object parent, BiffRecordRaw[] records, int index)
      : this(application, parent)
    {
      this.LoadFromRecords(records, ref index);
    }

    internal XlsRange(IApplicationContext application, object parent, BiffRecordRaw[] records, ref int index)
      : this(application, parent)
    {
      this.LoadFromRecords(records, ref index);
    }

    internal XlsRange(IApplicationContext application, object parent, BiffRecordRaw[] records, ref int index, bool ignoreStyles)
      : this(application, parent)
    {
      this.SerializeDataToList(records, ref index, ignoreStyles);
    }

    internal XlsRange(IApplicationContext application, object parent, List<BiffRecordRaw> records, ref int position, bool ignoreStyles)
      : this(application, parent)
    {
      this.SerializeDataToList(records, ref position, ignoreStyles);
    }

    /// <summary>
    /// Equal bounds are allowed and give a single cell. Only reversed bounds throw.
    /// </summary>
    internal XlsRange(IApplicationContext application, object parent, int firstColumn, int firstRow, int lastColumn, int lastRow)
      : this(application, parent)
    {
      if (firstColumn > lastColumn)
        throw new ArgumentOutOfRangeException("1");
      if (firstRow > lastRow)
        throw new ArgumentOutOfRangeException("1");
      this.FirstColumn = firstColumn;
      this.FirstRow = firstRow;
      this.LastColumn = lastColumn;
      this.LastRow = lastRow;
    }

    internal XlsRange(IApplicationContext application, object parent, int column, int row)
      : this(application, parent)
    {
      this.FirstColumn = column;
      this.LastColumn = column;
      this.FirstRow = row;
      this.LastRow = row;
    }

    /// <summary>
    /// The record is wrapped in a one-element array at position 0 and loaded through the array
    /// constructor.
    /// </summary>
    internal XlsRange(IApplicationContext application, object parent, BiffRecordRaw record, bool ignoreStyles)
      : this(application, parent, new BiffRecordRaw[1]
      {
        record
      } , 0)
    {
    }

    /// <summary>
    /// The list is built once and the flag makes later calls do nothing until ResetCells runs. A
    /// first row or column of zero or less leaves the list empty but still marks it filled. Cells
    /// are added row by row. For rows 1..2 and columns 1..2 the order is (1,1), (1,2), (2,1),
    /// (2,2); InnerGetCell takes the column first.
    /// </summary>
    protected internal void InfillCells()
    {
      if (this.cellsInfilled)
        return;
      this.cellRanges = new List<CellRange>();
      if (this.FirstColumn <= 0 || this.FirstRow <= 0)
      {
        this.cellsInfilled = true;
      }
      else
      {
        for (int firstRow = this.FirstRow; firstRow <= this.LastRow; ++firstRow)
        {
          for (int firstColumn = this.FirstColumn; firstColumn <= this.LastColumn; ++firstColumn)
            this.cellRanges.Add((CellRange) this.worksheet.InnerGetCell(firstColumn, firstRow));
        }
        this.cellsInfilled = true;
      }
    }

    /// <summary>
    /// This clears the list and the flag, so the next InfillCells call rebuilds the list from the
    /// current bounds.
    /// </summary>
    protected internal void ResetCells()
    {
      if (this.cellRanges != null)
        this.cellRanges.Clear();
      this.cellRanges = null;
      this.cellsInfilled = false;
    }

    public void Dispose()
    {
      this.m_style = null;
      if (this.m_rtfString == null)
        return;
      this.m_rtfString.Dispose();
    }

    private void ValidateState()
    {
    }

    /// <summary>
    /// The parent must be an XlsWorksheet. Anything else throws before m_book is set.
    /// </summary>
    private void SetWorksheet(object parent)
    {
      this.worksheet = parent as XlsWorksheet;
      if (this.worksheet == null)
        throw new ApplicationException("9");
      this.m_book = this.worksheet.ParentWorkbook;
    }

    internal void LoadFromRecords(BiffRecordRaw[] records, ref int index)
    {
      this.SerializeDataToList(records, ref index, false);
    }

    /// <summary>
    /// Every record must cast to ChartCoordinateRecordBase, or the cast throws. The stored
    /// coordinates are zero-based and become one-based, so Priority 0 and FirstValue 4 give column
    /// 1 and row 5. Both bounds are set to that one cell. Type codes not listed in the switch
    /// throw.
    /// </summary>
    public void SerializeDataToList(IList data, ref int position, bool ignoreStyles)
    {
      BiffRecordRaw record = (BiffRecordRaw) data[position];
      ChartCoordinateRecordBase areaMarker = (ChartCoordinateRecordBase) record;
      int num1 = areaMarker.Priority + 1;
      this.LastColumn = num1;
      this.FirstColumn = num1;
      int num2 = areaMarker.FirstValue + 1;
      this.LastRow = num2;
      this.FirstRow = num2;
      TBIFFRecord typeCode = record.TypeCode;
      switch (typeCode)
      {
        case TBIFFRecord.Formula:
          this.ReadFormulaBlock((FormulaRecord) record, data, ref position);
          break;
        case TBIFFRecord.RString:
          this.FormatTextCell((StringItemsRecord) record);
          break;
        case TBIFFRecord.LabelSST:
        case TBIFFRecord.Label:
          break;
        case TBIFFRecord.Blank:
          this.FormatBlankCell((ChartBlankRecord) record);
          break;
        case TBIFFRecord.Number:
        case TBIFFRecord.RK:
          this.FormatNumberCell((IRecordValue) record);
          break;
        case TBIFFRecord.BoolErr:
          XlsRange.ConvertErrorToText((BoolErrRecord) record);
          break;
        default:
          throw new ArgumentException("11");
      }
    }

    internal string FormatNumberCell(IRecordValue valueRecord)
    {
      double doubleValue = valueRecord.Value;
      CellNumberFormat numberFormat = this.InnerNumberFormat;
      // The value goes through DateTimeValue only when the cell's number format classifies it as
      // DateTime. Otherwise it is the plain double text in the current culture.
      if (numberFormat.GetFormatType(doubleValue) == CellFormatType.DateTime)
        return this.DateTimeValue.ToString();
      return doubleValue.ToString();
    }

    internal string FormatBlankCell(ChartBlankRecord blankRecord)
    {
      return string.Empty;
    }

    internal void ReadFormulaBlock(FormulaRecord formulaRecord, IList records, ref int position)
    {
    }

    /// <summary>
    /// A non-error record holds a Boolean: ErrorValue 1 gives "TRUE" and anything else "FALSE". For
    /// an error record, codes missing from ErrorCodeToName fall back to a fixed string.
    /// </summary>
    internal static string ConvertErrorToText(BoolErrRecord boolErrRecord)
    {
      if (!boolErrRecord.IsError)
        return (boolErrRecord.ErrorValue == 1).ToString().ToUpper();
      if (FormulaUtil.ErrorCodeToName.ContainsKey(boolErrRecord.ErrorValue))
        return FormulaUtil.ErrorCodeToName[boolErrRecord.ErrorValue];
      return "12";
    }

    internal string FormatTextCell(StringItemsRecord strRecord)
    {
      return string.Empty;
    }

    /// <summary>
    /// The handler is bound to this range's OnNameIndexChanged before the shared static walk runs.
    /// </summary>
    private void ParseFormulaTokens(Ptg[] ptgs, int firstRow, int firstColumn, bool isSharedFormula)
    {
      if (ptgs == null)
        throw new ArgumentNullException("19");
      XlsName.NameIndexChangedEventHandler changedEventHandler = new XlsName.NameIndexChangedEventHandler(this.OnNameIndexChanged);
      XlsRange.UpdateFormulaTokens(this.m_book, changedEventHandler, ptgs, firstRow, firstColumn, isSharedFormula);
    }

    /// <summary>
    /// Each token is checked against the name-reference codes first and the name-token codes
    /// second, so a token in both lists only takes the first branch. Tokens in neither list are
    /// skipped. One referenceCells dictionary is shared by all tokens of a call.
    /// </summary>
    internal static void UpdateFormulaTokens(XlsWorkbook book, XlsName.NameIndexChangedEventHandler handler, Ptg[] ptgs, int firstRow, int firstColumn, bool isSharedFormula)
    {
      try
      {
        Dictionary<long, object> referenceCells = new Dictionary<long, object>();
        for (int index = 0; index < ptgs.Length; ++index)
        {
          if (FormulaUtil.IndexOfToken(FormulaUtil.NameReferenceCodes, ptgs[index].TokenCode) != -1)
          {
            NameReferencePtg nameReference = (NameReferencePtg) ptgs[index];
            _ = nameReference.NameIndex;
            _ = nameReference.Identifier;
            XlsRange.BindNameEvents(book, nameReference, firstRow, firstColumn, handler, referenceCells, isSharedFormula);
          }
          else if (FormulaUtil.IndexOfToken(FormulaUtil.NameTokenCodes, ptgs[index].TokenCode) != -1)
          {
            NameToken nameToken = (NameToken) ptgs[index];
            nameToken.NameIndex();
            XlsRange.RebindNameEvents(book, nameToken, firstRow, firstColumn, handler, referenceCells, isSharedFormula);
          }
        }
      }
      catch (Exception ex)
      {
        // While the workbook is loading, a failure is wrapped with the original exception as its
        // inner exception. Otherwise it is rethrown with its stack trace kept.
        if (book.Loading)
          throw new FormulaArgumentException("24", ex);
        else
          throw;
      }
    }
  }
}
