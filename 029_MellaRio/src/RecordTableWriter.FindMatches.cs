/*
 * Searches the cell records held in this table's BIFF byte buffer for text, formula, numeric,
 * error or boolean values and returns keys built by CellKeyHelper.GetCellKey from the row and the
 * ReadXfIndex value, each plus one. FindMatches, NumericMatches and TypedMatches share one
 * pattern: return an empty list when there is no data or the row range misses the stored rows,
 * start at SeekRecord(row), walk forward with SkipRecord, and stop once a record's row passes
 * lastRow or, with findFirst, at the first hit. Each record is a 2-byte type, a 2-byte length and
 * then the body, so a record at offset i ends at i + 4 + length. Array and String records that
 * trail a Formula record are consumed with it and never tested as cells of their own.
 * CollectAddresses scans the whole buffer for shared-string labels, and SkipRecord2 steps over a
 * record plus its trailing Array and String records.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;

internal partial class RecordTableWriter : IDisposable, IRecordStorage, ICloneableCell
{
  /// <summary>
  /// Функция поиска определенного содержимого в ячейках документа Excel
  /// </summary>
  /// <param name="row">индекс строки ячейки с которой начинается поиск</param>
  /// <param name="lastRow">индекс последней строки, в которой выполняется поиск</param>
  /// <param name="TextToFind">ключ поиска, то есть текст который нужно найти</param>
  /// <param name="findType">Тип поиска - ячейки с формулами, ячейки с текстом и ячейки с ошибками</param>
  /// <param name="excelFindOptions">MatchCase - соответствие верхней и нижней регистров; MatchEntireCellContent - поиск ячеек, только совпадающих по содержимому.</param>
  /// <param name="errorCode">код ошибки, который ищется в ячейках с ошибками</param>
  public List<long> FindMatches(
    int row,
    int lastRow,
    string TextToFind,
    FindType findType,
    ExcelFindOptions excelFindOptions,
    int errorCode,
    bool findFirst,
    XlsWorkbook xlsWorkbook)
  {
    // Each flag tests one bit of findType; if none of the four is set the method throws before
    // touching the buffer.
    bool flag1 = (findType & FindType.Text) == FindType.Text;
    bool flag2 = (findType & FindType.Error) == FindType.Error;
    bool flag3 = (findType & FindType.Formula) == FindType.Formula;
    bool flag4 = (findType & FindType.FormulaStringValue) == FindType.FormulaStringValue;
    if (!flag1 && !flag3 && !flag2 && !flag4)
      throw new ArgumentException(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
    List<long> longList = new List<long>();
    if (dataProvider == null)
      return longList;
    if (dataLength <= 0)
      return longList;
    if (lastRow < minOffset)
      return longList;
    if (row > lastIndex)
      return longList;
    bool flag5;
    // The flag written by SeekRecord is reset to false at the top of every pass, so each record's
    // match state starts clean.
    for (int index = SeekRecord(row, out flag5); index < dataLength; index = SkipRecord(index))
    {
      TBIFFRecord tbiffRecord1 = (TBIFFRecord) dataProvider.ReadInt16(index);
      int num1 = dataProvider.ReadInt16(index + 2);
      int num2 = ReadXfIndex(index);
      int num3 = ReadRowIndex(index);
      flag5 = false;
      // This ends the whole scan, so no record after the first one whose row exceeds lastRow is
      // examined.
      if (num3 > lastRow)
        return longList;
      if (tbiffRecord1 == TBIFFRecord.Formula)
      {
        if (flag3)
        {
          // With no options the built text, including its leading "=", must equal TextToFind
          // exactly; otherwise TextMatches decides.
          FormulaRecord formulaRecord = (FormulaRecord) RecordFactory.ParseRecord(dataProvider, index, ExcelVersion);
          string formula = "=" + xlsWorkbook.FormulaUtil.ToFormulaString(formulaRecord);
          flag5 = excelFindOptions != 0 ? TextMatches(formula, TextToFind, excelFindOptions, xlsWorkbook) : formula == TextToFind;
        }
        // Skips the 4-byte header plus the body: a formula at offset 100 with length 30 gives 134.
        int nextIndex = index + num1 + 4;
        if (nextIndex < dataLength)
        {
          TBIFFRecord tbiffRecord2 = (TBIFFRecord) dataProvider.ReadInt16(nextIndex);
          // An Array record right after the formula is stepped over so a String record behind it
          // can still be reached; moving index keeps the loop's SkipRecord from revisiting it.
          if (tbiffRecord2 == TBIFFRecord.Array)
          {
            index = nextIndex;
            nextIndex = SkipRecord(nextIndex);
            tbiffRecord2 = (TBIFFRecord) dataProvider.ReadInt16(nextIndex);
          }
          // Pointing index at the String record makes the loop continue after it. When flag4 is
          // set, this comparison overwrites whatever the formula-text test produced.
          if (tbiffRecord2 == TBIFFRecord.String)
          {
            index = nextIndex;
            if (flag4)
            {
              StringRecord3 stringRecord = (StringRecord3) RecordFactory.ParseRecord(dataProvider, nextIndex, ExcelVersion);
              flag5 = excelFindOptions != 0 ? TextMatches(stringRecord.Text(), TextToFind, excelFindOptions, xlsWorkbook) : stringRecord.Text() == TextToFind;
            }
          }
        }
      }
      else if (tbiffRecord1 == TBIFFRecord.LabelSST)
      {
        // The record holds an index into the workbook's shared string table, from which the cell
        // text is read.
        int sstIndex = LabelSstRecord.ReadIndex(dataProvider, index, ExcelVersion);
        string text = xlsWorkbook.InnerSST[sstIndex].GetText();
        // Without options this is a case-insensitive substring test through ToLower, unlike the
        // exact equality used for Label and formula text.
        flag5 = excelFindOptions != 0 ? TextMatches(text, TextToFind, excelFindOptions, xlsWorkbook) : text.ToLower().Contains(TextToFind.ToLower());
      }
      else if (tbiffRecord1 == TBIFFRecord.Label)
      {
        if (flag1)
        {
          LabelRecord2 labelRecord = (LabelRecord2) RecordFactory.ParseRecord(dataProvider, index, ExcelVersion);
          flag5 = excelFindOptions != 0 ? TextMatches(labelRecord.Value, TextToFind, excelFindOptions, xlsWorkbook) : labelRecord.Value == TextToFind;
        }
      }
      else if (tbiffRecord1 == TBIFFRecord.BoolErr)
      {
        if (flag2)
        {
          BoolErrRecord boolErrRecord = (BoolErrRecord) RecordFactory.ParseRecord(dataProvider, index, ExcelVersion);
          // A boolean BoolErr record never matches here, because IsError must be true.
          flag5 = boolErrRecord.IsError && boolErrRecord.ErrorValue == errorCode;
        }
      }
      if (flag5)
      {
        // Both read values get +1 before forming the key, e.g. row 0 and value 2 give
        // GetCellKey(1, 3).
        longList.Add(CellKeyHelper.GetCellKey(num3 + 1, num2 + 1));
        if (findFirst)
          return longList;
      }
    }
    return longList;
  }

  /// <summary>
  /// The comparison is culture-sensitive and case-sensitive only when MatchCase is set.
  /// </summary>
  private bool TextMatches(
    string text,
    string TextToFind,
    ExcelFindOptions excelFindOptions,
    XlsWorkbook xlsWorkbook)
  {
    StringComparison comparisonType = (excelFindOptions & ExcelFindOptions.MatchCase) != 0 ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
    bool matchEntireCell = (excelFindOptions & ExcelFindOptions.MatchEntireCellContent) != 0;
    // The workbook's IsStartsOrEndsWith picks the mode: null or MatchEntireCellContent need
    // TextToFind at position 0 of text, true needs a prefix, false a suffix. For example "total
    // sum" with "sum" fails the first two modes and passes the suffix one.
    bool? startsOrEndsWith = xlsWorkbook.IsStartsOrEndsWith;
    if (!startsOrEndsWith.HasValue || matchEntireCell)
      return text.IndexOf(TextToFind, 0, comparisonType) == 0;
    if (startsOrEndsWith.Value)
      return text.StartsWith(TextToFind, comparisonType);
    return text.EndsWith(TextToFind, comparisonType);
  }

  /// <summary>
  /// перегрузка функции поиска определенного содержимого в ячейках документа Excel
  /// </summary>
  /// <param name="row">текущая строка в которой нужно начать поиск</param>
  /// <param name="lastRow">последняя строка, в которой выполняется поиск</param>
  /// <param name="valueToFind">число которое нужно найти</param>
  /// <param name="findType">Тип поиска - ячейки с формулами и ячейки с числами</param>
  public List<long> NumericMatches(
    int row,
    int lastRow,
    double valueToFind,
    FindType findType,
    bool findFirst,
    XlsWorkbook xlsWorkbook)
  {
    // Only the FormulaValue and Number bits are read; other bits in findType are ignored, and
    // having neither throws.
    bool flag2 = (findType & FindType.FormulaValue) != 0;
    bool flag1 = (findType & FindType.Number) != 0;
    if (!flag2 && !flag1)
      throw new ArgumentException(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
    List<long> longList = new List<long>();
    if (dataProvider == null)
      return longList;
    if (dataLength <= 0)
      return longList;
    if (lastRow < minOffset)
      return longList;
    if (row > lastIndex)
      return longList;
    FlushBlock(false, xlsWorkbook.ReservedHandle.Decimals());
    bool flag3;
    for (int index = SeekRecord(row, out flag3); index < dataLength; index = SkipRecord(index))
    {
      TBIFFRecord tbiffRecord1 = (TBIFFRecord) dataProvider.ReadInt16(index);
      int num1 = dataProvider.ReadInt16(index + 2);
      int num2 = ReadXfIndex(index);
      int num3 = ReadRowIndex(index);
      flag3 = false;
      if (num3 > lastRow)
        return longList;
      if (tbiffRecord1 == TBIFFRecord.Formula)
      {
        if (flag2)
        {
          FormulaRecord formulaRecord = (FormulaRecord) RecordFactory.ParseRecord(dataProvider, index, ExcelVersion);
          // An exact == test with no tolerance, so a stored value that differs from valueToFind in
          // the last bit does not match.
          flag3 = formulaRecord.Value == valueToFind;
        }
        int nextIndex = index + num1 + 4;
        if (nextIndex < dataLength)
        {
          // Every consecutive Array or String record after the formula is skipped; index ends on
          // the last of them so the loop's SkipRecord lands on the next cell record.
          for (TBIFFRecord tbiffRecord2 = (TBIFFRecord) dataProvider.ReadInt16(nextIndex); tbiffRecord2 == TBIFFRecord.Array || tbiffRecord2 == TBIFFRecord.String; tbiffRecord2 = (TBIFFRecord) dataProvider.ReadInt16(nextIndex))
          {
            index = nextIndex;
            nextIndex = SkipRecord(nextIndex);
          }
        }
      }
      else if (tbiffRecord1 == TBIFFRecord.Number || tbiffRecord1 == TBIFFRecord.RK)
      {
        if (flag1)
        {
          // Number and RK records both go through IRecordValue, so they share the same exact
          // equality test.
          IRecordValue number_record = (IRecordValue) RecordFactory.ParseRecord(dataProvider, index, ExcelVersion);
          flag3 = number_record.Value == valueToFind;
        }
      }
      if (flag3)
      {
        longList.Add(CellKeyHelper.GetCellKey(num3 + 1, num2 + 1));
        if (findFirst)
          return longList;
      }
    }
    return longList;
  }

  /// <summary>
  /// перегрузка функции поиска определенного содержимого в ячейках документа Excel
  /// </summary>
  /// <param name="row">текущая строка в которой нужно начать поиск</param>
  /// <param name="lastRow">последняя строка, в которой выполняется поиск</param>
  /// <param name="valueToFind">значение ячейки с ошибкой или логическим значением, которое нужно найти</param>
  public List<long> TypedMatches(
    int row,
    int lastRow,
    byte valueToFind,
    bool isError,
    bool findFirst,
    XlsWorkbook xlsWorkbook)
  {
    // There is no findType here, so only BoolErr records can match; formula records are just
    // stepped over together with their trailing records.
    List<long> longList = new List<long>();
    if (dataProvider == null)
      return longList;
    if (dataLength <= 0)
      return longList;
    if (lastRow < minOffset)
      return longList;
    if (row > lastIndex)
      return longList;
    bool flag;
    for (int index = SeekRecord(row, out flag); index < dataLength; index = SkipRecord(index))
    {
      TBIFFRecord tbiffRecord = (TBIFFRecord) dataProvider.ReadInt16(index);
      int num1 = dataProvider.ReadInt16(index + 2);
      int num2 = ReadXfIndex(index);
      int num3 = ReadRowIndex(index);
      flag = false;
      if (num3 > lastRow)
        return longList;
      if (tbiffRecord == TBIFFRecord.Formula)
      {
        int nextIndex = index + num1 + 4;
        if (nextIndex < dataLength)
        {
          // Because && binds tighter than ||, the condition reads as (nextIndex < dataLength and
          // Array) or String.
          for (TBIFFRecord tbiffRecord1 = (TBIFFRecord) dataProvider.ReadInt16(nextIndex); nextIndex < dataLength && tbiffRecord1 == TBIFFRecord.Array || tbiffRecord1 == TBIFFRecord.String; tbiffRecord1 = (TBIFFRecord) dataProvider.ReadInt16(nextIndex))
          {
            index = nextIndex;
            nextIndex = SkipRecord(nextIndex);
          }
        }
      }
      else if (tbiffRecord == TBIFFRecord.BoolErr)
      {
        BoolErrRecord boolErrRecord = (BoolErrRecord) RecordFactory.ParseRecord(dataProvider, index, ExcelVersion);
        // isError selects error cells or boolean cells, and valueToFind must equal the record's
        // ErrorValue byte.
        flag = boolErrRecord.IsError == isError && boolErrRecord.ErrorValue == valueToFind;
      }
      if (flag)
      {
        longList.Add(CellKeyHelper.GetCellKey(num3 + 1, num2 + 1));
        if (findFirst)
          return longList;
      }
    }
    return longList;
  }

  /// <summary>
  /// Appends to l, without clearing it, the key of every LabelSST record whose shared-string index
  /// is a key of sstIndexes; the dictionary's values are never read. A null or empty dictionary, or
  /// an empty buffer, leaves l untouched.
  /// </summary>
  public void CollectAddresses(Dictionary<int, object> sstIndexes, List<long> l)
  {
    if (sstIndexes == null)
      return;
    if (sstIndexes.Count == 0)
      return;
    if (dataLength <= 0)
      return;
    // Starts at offset 0 instead of SeekRecord, so no row limits apply.
    for (int index = 0; index < dataLength; index = SkipRecord(index))
    {
      TBIFFRecord tbiffRecord = (TBIFFRecord) dataProvider.ReadInt16(index);
      if (tbiffRecord == TBIFFRecord.LabelSST && sstIndexes.ContainsKey(LabelSstRecord.ReadIndex(dataProvider, index, ExcelVersion)))
      {
        int num1 = ReadXfIndex(index) + 1;
        int num2 = ReadRowIndex(index) + 1;
        l.Add(CellKeyHelper.GetCellKey(num2, num1));
      }
    }
  }

  /// <summary>
  /// Returns the offset of the first record after loffset that is neither Array nor String, or an
  /// offset at or past dataLength. E.g. a record at 0 of length 20, then a String of length 10 at
  /// 24, then a Number record, yields 38.
  /// </summary>
  public int SkipRecord2(int loffset)
  {
    // An offset already at or past the end is returned unchanged.
    if (loffset >= dataLength)
      return loffset;
    TBIFFRecord tbiffRecord;
    do
    {
      int iRecordLength = dataProvider.ReadInt16(loffset + 2);
      // The first pass always steps over the record at loffset whatever its type; only the records
      // after it are tested.
      loffset += 4 + iRecordLength;
      if (loffset >= dataLength)
        return loffset;
      tbiffRecord = (TBIFFRecord) dataProvider.ReadInt16(loffset);
    }
    while (tbiffRecord == TBIFFRecord.Array || tbiffRecord == TBIFFRecord.String);
    return loffset;
  }
}
