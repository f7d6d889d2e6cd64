/*
 * Applies cell styles to a sheet grid: StyleFactory builds a CellFormat7 from a WorkbookContext,
 * and a writer method passes it to RecordCopier.CopyWithIndex for each target cell, together with
 * a RecordFlags option set and the matching cellTables entry. ApplyCompactStyles, ApplyLabelStyles
 * and ApplyDetailStyles each run a fixed sequence of such steps, so their call order fixes the
 * order in which styles reach a cell. Several helpers read "SimpleDateTime." format strings:
 * columnLabels by row offset from AnchorBottom - BaseColumn, rowLabels by column offset from
 * AnchorRight - BaseIndex, with the '+'-separated integers turned into an array by ParseIntegers.
 * Grid and cellTables are indexed [column, row]. ReconcileBorders works apart from the grid,
 * evening out borders between neighbouring cells by edge weight.
 */
using System.Collections;

internal partial class SheetRecordWriter
{
  /// <summary>
  /// Styles the grid in a fixed order: row, column, right and left blocks, a label column, headers,
  /// footers and spans, then a date pass for each data row. For example, AnchorBottom 5 and
  /// BaseColumn 2 give firstRow 3, and row 3 then reads columnLabels[0].
  /// </summary>
  private void ApplyCompactStyles()
  {
    WorkbookContext worksheet = this.context.Book.rob.jvg().adbc();
    CellFormat7 label = StyleFactory.CreateAllFour(worksheet);
    this.WriteRowBlocks(label);
    this.WriteRowBlocksAlt(label);
    CellFormat7 blank = StyleFactory.CreateBold(worksheet);
    this.WriteColumnBlocks(blank);
    CellFormat7 rectangle = StyleFactory.CreateBoldAllFour(worksheet);
    this.WriteRightBlocks(rectangle);
    CellFormat7 number = StyleFactory.CreateBoldFirstOnly(worksheet);
    this.WriteLeftBlocks(number);
    CellFormat7 numberRecord = StyleFactory.CreateBoldGoldOnBlack(worksheet);
    int firstRow = this.context.AnchorBottom - this.context.BaseColumn;
    int labelColumn = 0;
    // The label column is 1 when there is at least one row field and 0 when there are none.
    if (this.context.Rows().Count() > 0)
      labelColumn = 1;
    for (int row = firstRow; row < this.columnCount2; ++row)
    {
      // This copy passes style index 22 where the other copies pass DefaultStyleIndex.
      RecordCopier.CopyWithIndex(this.context.Grid[labelColumn, row], numberRecord, new RecordFlags(), 22, this.cellTables[labelColumn, row]);
    }
    CellFormat7 block = StyleFactory.CreateAllFour2(worksheet);
    this.WriteBlock(block, block, block);
    CellFormat7 columnLabel = StyleFactory.CreateSecondThird2(worksheet);
    this.WriteColumnLabels(columnLabel);
    CellFormat7 footer = StyleFactory.CreateSmallBoldCentered(worksheet);
    this.WriteFooterRows(footer);
    CellFormat7 labelRange = StyleFactory.CreateSecondThird3(worksheet);
    this.ReadLabelRanges(labelRange, labelRange, labelRange);
    int lastColumn = this.context.AnchorRight - this.context.BaseIndex;
    CellFormat7 dateTime = StyleFactory.CreateSecondOnly2(worksheet);
    // Both spans run from lastColumn to the last column, on the first data row and on row 0.
    // Passing true skips the column trimming in WriteRowSpan.
    this.WriteRowSpan(dateTime, lastColumn, firstRow, true);
    this.WriteRowSpan(dateTime, lastColumn, 0, true);
    CellFormat7 rowLabel = StyleFactory.CreateBoldGoldHeader(worksheet);
    CellFormat7 rowLabelEnd = StyleFactory.CreateWithoutSecond(worksheet);
    this.WriteRowLabels(rowLabel, rowLabelEnd, rowLabelEnd);
    // This flag is true when no column entry reports totals, and it is also passed to the span
    // style factory.
    bool plainColumns = this.HasNoMarkedEntries(this.context.Columns());
    CellFormat7 span = StyleFactory.CreateWhiteLabeledWideSheet(worksheet, plainColumns);
    this.WriteSpan(span, span, span);
    if (plainColumns)
    {
      CellFormat7 singleCell = StyleFactory.BuildSingleCellStyleC(worksheet);
      this.ApplyStyleToMarkedRows(singleCell);
    }
    CellFormat7 typed = StyleFactory.CreateTyped(worksheet);
    this.WriteLabeledRows(typed);
    CellFormat7 rangeBorder = StyleFactory.CreateBoldGoldOnBlackWithoutThird(worksheet);
    this.DrawRangeBorders(rangeBorder);
    CellFormat7 columnBorder = StyleFactory.CreateCenteredAllFour(worksheet);
    this.DrawColumnBorders(columnBorder);
    // The date pass needs at least two row fields. It creates its styles afresh and reuses
    // firstRow and lastColumn from above.
    if (this.context.Rows().Count() <= 1)
      return;
    dateTime = StyleFactory.CreateSecondOnly2(worksheet);
    CellFormat7 startTime = StyleFactory.CreateSecondOnly3(worksheet);
    CellFormat7 endTime = StyleFactory.CreateSecondOnly4(worksheet);
    for (int row = firstRow; row < this.columnCount2; ++row)
    {
      string format = (string) this.columnLabels[(row - firstRow)];
      if (format == null)
        continue;
      if (format.StartsWith("SimpleDateTime."))
      {
        // The integers after the prefix select date styles: "SimpleDateTime.1+2+3" gives [1,2,3].
        // With four row fields that styles columns from 1 with dateTime, column 2 with startTime
        // and column 3 with endTime. Index 1 is read once there are three row fields and index 2
        // once there are four, so the string must carry that many parts.
        int[] dateFields = this.ParseIntegers(format.Substring("SimpleDateTime.".Length).Split('+'));
        if (dateFields[0] == 1)
          this.WriteRowSpan(dateTime, 1, row, true);
        if (this.context.Rows().Count() >= 3 && dateFields[1] == 2)
        {
          RecordFlags option = new RecordFlags();
          option.Option3 = true;
          RecordCopier.CopyWithIndex(this.context.Grid[2, row], startTime, option, SheetRecordWriter.DefaultStyleIndex, this.cellTables[2, row]);
        }
        if (this.context.Rows().Count() >= 4 && (dateFields[2] == 3 || dateFields[1] == 3))
        {
          RecordFlags option = new RecordFlags();
          option.Option3 = true;
          RecordCopier.CopyWithIndex(this.context.Grid[3, row], endTime, option, SheetRecordWriter.DefaultStyleIndex, this.cellTables[3, row]);
        }
        // A leading 2 puts startTime on column 2 and then spans it from lastColumn across the row.
        // A leading 3 does the same with endTime on column 3.
        if (this.context.Rows().Count() >= 3 && dateFields[0] == 2)
        {
          RecordFlags option = new RecordFlags();
          option.Option3 = true;
          RecordCopier.CopyWithIndex(this.context.Grid[2, row], startTime, option, SheetRecordWriter.DefaultStyleIndex, this.cellTables[2, row]);
          this.WriteRowSpan(startTime, lastColumn, row, true);
        }
        if (this.context.Rows().Count() >= 4 && dateFields[0] == 3)
        {
          RecordFlags option = new RecordFlags();
          option.Option3 = true;
          RecordCopier.CopyWithIndex(this.context.Grid[3, row], endTime, option, SheetRecordWriter.DefaultStyleIndex, this.cellTables[3, row]);
          this.WriteRowSpan(endTime, lastColumn, row, true);
        }
      }
      else if (format == "SimpleDateTime.General")
      {
        this.WriteRowSpan(dateTime, 1, row, true);
      }
    }
  }

  /// <summary>
  /// Runs the same kind of sequence as ApplyCompactStyles with other factory styles, without its
  /// label-column loop and its typed and footer steps. It ends with WriteDateLabelRows, which
  /// handles only the leading-1 date case.
  /// </summary>
  private void ApplyLabelStyles()
  {
    WorkbookContext worksheet = this.context.Book.rob.jvg().adbc();
    CellFormat7 rightmax = StyleFactory.CreateAllFour3(worksheet);
    this.WriteAllBlocks(rightmax);
    CellFormat7 label = StyleFactory.CreateThirdOnly(worksheet);
    this.WriteRowBlocks(label);
    CellFormat7 blank = StyleFactory.CreateThirdFirst(worksheet);
    this.WriteColumnBlocks(blank);
    CellFormat7 number = StyleFactory.CreateColoredRowAlt(worksheet);
    this.WriteRowBlocks2(number);
    CellFormat7 dateTime = StyleFactory.CreateColoredRow(worksheet);
    this.WriteTopBlocks(dateTime);
    CellFormat7 rectangle = StyleFactory.CreateAllFive(worksheet);
    this.WriteRightBlocks(rectangle);
    CellFormat7 picture = StyleFactory.CreateAllFour4(worksheet);
    this.WriteLeftBlocks(picture);
    CellFormat7 right = StyleFactory.CreateAllFour5(worksheet);
    this.WriteBlock(right, right, right);
    CellFormat7 bottom1 = StyleFactory.CreateSecondThird4(worksheet);
    this.WriteColumnLabels(bottom1);
    CellFormat7 twoCellLabel = StyleFactory.BuildTwoCellLabelStyle(worksheet);
    this.ReadLabelRanges(twoCellLabel, twoCellLabel, twoCellLabel);
    CellFormat7 attrRecord = StyleFactory.BuildThreeCellLabelStyle(worksheet);
    this.WriteRowLabels(attrRecord, attrRecord, attrRecord);
    bool flag = this.HasNoMarkedEntries(this.context.Columns());
    CellFormat7 conditionalLabel = StyleFactory.BuildConditionalLabelStyle(worksheet, flag);
    this.WriteSpan(conditionalLabel, conditionalLabel, conditionalLabel);
    if (flag)
    {
      CellFormat7 singleCell = StyleFactory.BuildSingleCellStyleC(worksheet);
      this.ApplyStyleToMarkedRows(singleCell);
    }
    CellFormat7 rangeBorder = StyleFactory.BuildThreeCellLabelStyleAlt(worksheet);
    this.DrawRangeBorders(rangeBorder);
    CellFormat7 columnBorder = StyleFactory.BuildFourCellLabelStyle(worksheet);
    this.DrawColumnBorders(columnBorder);
    CellFormat7 dateRow = StyleFactory.CreateSingleCell(worksheet);
    this.WriteDateLabelRows(dateRow);
  }

  /// <summary>
  /// Builds one style and applies it through both row block writers.
  /// </summary>
  private void ApplyDetailStyles()
  {
    CellFormat7 rightmax = StyleFactory.BuildFourCellDetailStyle(this.context.Book.rob.jvg().adbc());
    this.WriteRowBlocks(rightmax);
    this.WriteRowBlocksAlt(rightmax);
  }

  /// <summary>
  /// For each data row whose label starts with "SimpleDateTime." and whose first integer is 1, the
  /// style spans that row from column 1 to the end. Nothing is done with fewer than two row fields.
  /// </summary>
  private void WriteDateLabelRows(CellFormat7 A_0)
  {
    if (this.context.Rows().Count() <= 1)
      return;
    int firstRow = this.context.AnchorBottom - this.context.BaseColumn;
    for (int row = firstRow; row < this.columnCount2; ++row)
    {
      string format = (string) this.columnLabels[(row - firstRow)];
      if (format == null || !format.StartsWith("SimpleDateTime."))
        continue;
      int[] dateFields = this.ParseIntegers(format.Substring("SimpleDateTime.".Length).Split('+'));
      if (dateFields[0] == 1)
        this.WriteRowSpan(A_0, 1, row, true);
    }
  }

  /// <summary>
  /// Styles column 0 on every row. SetAlignmentFlags receives the row and the range 0 to the last
  /// row, and Option1 and Option2 are then forced true whatever it set.
  /// </summary>
  private void WriteFirstColumn(CellFormat7 A_0)
  {
    for (int row = 0; row < this.columnCount2; ++row)
    {
      RecordFlags hAlignmentHintRecord = new RecordFlags();
      this.SetAlignmentFlags(hAlignmentHintRecord, row, 0, this.columnCount2 - 1);
      hAlignmentHintRecord.Option1 = true;
      hAlignmentHintRecord.Option2 = true;
      RecordCopier.CopyWithIndex(this.context.Grid[0, row], A_0, hAlignmentHintRecord, SheetRecordWriter.DefaultStyleIndex, this.cellTables[0, row]);
    }
  }

  /// <summary>
  /// Styles the cell in column 0 on the last row with all four options set. This needs columnCount2
  /// to be at least 1.
  /// </summary>
  private void WriteLastHeaderCell(CellFormat7 A_0)
  {
    RecordFlags option = new RecordFlags();
    option.Option1 = true;
    option.Option2 = true;
    option.Option3 = true;
    option.Option4 = true;
    RecordCopier.CopyWithIndex(
        this.context.Grid[0, this.columnCount2 - 1],
        A_0, option, SheetRecordWriter.DefaultStyleIndex,
        this.cellTables[0, this.columnCount2 - 1]);
  }

  /// <summary>
  /// num2 is the row just above the first data row. A column is styled when its rowLabels format
  /// ends in the number of column fields: with two column fields, "SimpleDateTime.1+2" matches and
  /// "SimpleDateTime.1" does not.
  /// </summary>
  private void WriteTotalColumnCells(CellFormat7 A_0)
  {
    if (this.context.Columns().Count() <= 0)
      return;
    int num2 = this.context.AnchorBottom - 1 - this.context.BaseColumn;
    int num3 = this.context.AnchorRight - this.context.BaseIndex;
    for (int col = num3; col < this.columnCount2; ++col)
    {
      string format = (string) this.rowLabels[(col - num3)];
      if (format == null || !format.StartsWith("SimpleDateTime."))
        continue;
      int[] dateFieldStr = this.ParseIntegers(format.Substring("SimpleDateTime.".Length).Split('+'));
      if (dateFieldStr[dateFieldStr.Length - 1] != this.context.Columns().Count())
        continue;
      RecordFlags option = new RecordFlags();
      RecordCopier.CopyWithIndex(
          this.context.Grid[col, num2],
          A_0, option, SheetRecordWriter.DefaultStyleIndex,
          this.cellTables[col, num2]);
    }
  }

  /// <summary>
  /// With more than one column field, every column whose label's first integer is 1 is styled top
  /// to bottom with Option1 set.
  /// </summary>
  private void WriteDateColumns(CellFormat7 A_0)
  {
    if (this.context.Columns().Count() <= 1)
      return;
    int num3 = this.context.AnchorRight - this.context.BaseIndex;
    for (int col = num3; col < this.columnCount; ++col)
    {
      string format = (string) this.rowLabels[(col - num3)];
      if (format == null || !format.StartsWith("SimpleDateTime."))
        continue;
      int[] dateFieldStr = this.ParseIntegers(format.Substring("SimpleDateTime.".Length).Split('+'));
      if (dateFieldStr[0] != 1)
        continue;
      for (int row = 0; row < this.columnCount2; ++row)
      {
        RecordFlags option = new RecordFlags();
        option.Option1 = true;
        RecordCopier.CopyWithIndex(
            this.context.Grid[col, row],
            A_0, option, SheetRecordWriter.DefaultStyleIndex,
            this.cellTables[col, row]);
      }
    }
  }

  /// <summary>
  /// Styles every data column of each data row that carries a "SimpleDateTime." label, with default
  /// flags.
  /// </summary>
  private void WriteLabeledRows(CellFormat7 A_0)
  {
    int num2 = this.context.AnchorBottom - this.context.BaseColumn;
    int num3 = this.context.AnchorRight - this.context.BaseIndex;
    for (int row = num2; row < this.columnCount2; ++row)
    {
      string format = (string) this.columnLabels[(row - num2)];
      if (format == null || !format.StartsWith("SimpleDateTime."))
        continue;
      for (int col = num3; col < this.columnCount; ++col)
      {
        RecordFlags option = new RecordFlags();
        RecordCopier.CopyWithIndex(
            this.context.Grid[col, row],
            A_0, option, SheetRecordWriter.DefaultStyleIndex,
            this.cellTables[col, row]);
      }
    }
  }

  /// <summary>
  /// Covers the data region row by row and skips any column whose rowLabels entry starts with
  /// "SimpleDateTime.". Columns with null labels are styled.
  /// </summary>
  private void WriteUnlabeledCells(CellFormat7 A_0)
  {
    int num2 = this.context.AnchorBottom - this.context.BaseColumn;
    int num3 = this.context.AnchorRight - this.context.BaseIndex;
    for (int row = num2; row < this.columnCount2; ++row)
    {
      for (int col = num3; col < this.columnCount; ++col)
      {
        string format = (string) this.rowLabels[(col - num3)];
        if (format != null && (format.StartsWith("SimpleDateTime.") || format == "SimpleDateTime.General"))
          continue;
        RecordFlags option = new RecordFlags();
        RecordCopier.CopyWithIndex(
            this.context.Grid[col, row],
            A_0, option, SheetRecordWriter.DefaultStyleIndex,
            this.cellTables[col, row]);
      }
    }
  }

  /// <summary>
  /// Styles row cells from firstColumn through lastColumn with Option3 set. When fullWidth is false
  /// and IsOptionOneSet holds, the end moves in by one column outside Outline mode, or in Outline
  /// mode with more than one column field by the Values count: columnCount 10 with 3 values ends at
  /// index 6. Every call in this code passes true.
  /// </summary>
  private void WriteRowSpan(CellFormat7 A_0, int firstColumn, int row, bool fullWidth)
  {
    int lastColumn = this.columnCount - 1;
    if (!fullWidth && this.context.IsOptionOneSet())
    {
      if (this.mode != MellaRio.AxisTypes.Outline)
        --lastColumn;
      else if (this.context.Columns().Count() > 1)
        lastColumn -= this.context.Values().Count();
    }
    for (int col = firstColumn; col <= lastColumn; ++col)
    {
      RecordFlags option = new RecordFlags();
      option.Option3 = true;
      RecordCopier.CopyWithIndex(this.context.Grid[col, row], A_0, option, SheetRecordWriter.DefaultStyleIndex, this.cellTables[col, row]);
    }
  }

  /// <summary>
  /// Returns false at the first entry whose HasTotals is true. An empty list returns true.
  /// </summary>
  private bool HasNoMarkedEntries(RecordList2 A_0)
  {
    for (int ptrRecord = 0; ptrRecord < A_0.Count(); ++ptrRecord)
    {
      if (A_0.anyq(ptrRecord).HasTotals())
      {
        return false;
      }
    }
    return true;
  }

  /// <summary>
  /// Works in two passes, first over horizontal pairs and then over vertical pairs, using the edge
  /// weights to decide which side of a shared edge wins. Each Hashtable must hold a boxed int for
  /// every edge that is read, or the cast fails.
  /// </summary>
  private void ReconcileBorders(
    CellFormat7[,] cells,
    Hashtable[,] weights,
    int columns,
    int rows)
  {
    for (int col = 1; col < columns; ++col)
    {
      for (int row = 0; row < rows; ++row)
      {
        CellFormat7 left = cells[col - 1, row];
        CellFormat7 right = cells[col, row];
        // If the LeftBorder check on the right cell passes and its left weight is higher, its
        // left-edge value goes to the left cell's right edge. With weights 3 and 1 the left cell
        // takes the right cell's border, and equal weights change nothing.
        if (right.amim(RecordKind4.LeftBorder) &&
            (int) weights[col, row][(object) BorderEdge.Left] > (int) weights[col - 1, row][(object) BorderEdge.Right])
        {
          left.Annotation2().ysb(BorderEdge.Right).ayea(right.Annotation2().ysb(BorderEdge.Left));
          left.amij(RecordKind4.RightBorder);
        }
        // The weights table is never updated, so the strict comparisons let at most one of the two
        // branches act on a pair.
        if (left.amim(RecordKind4.RightBorder) &&
            (int) weights[col - 1, row][(object) BorderEdge.Right] > (int) weights[col, row][(object) BorderEdge.Left])
        {
          right.Annotation2().ysb(BorderEdge.Left).ayea(left.Annotation2().ysb(BorderEdge.Right));
          right.amij(RecordKind4.LeftBorder);
        }
      }
    }
    for (int col = 0; col < columns; ++col)
    {
      for (int row = 1; row < rows; ++row)
      {
        CellFormat7 upper = cells[col, row - 1];
        CellFormat7 lower = cells[col, row];
        // This repeats the horizontal rule vertically: when the lower cell's top weight is higher,
        // its top-edge value goes to the upper cell's bottom edge.
        if (lower.amim(RecordKind4.TopBorder) &&
            (int) weights[col, row][(object) BorderEdge.Top] > (int) weights[col, row - 1][(object) BorderEdge.Bottom])
        {
          upper.Annotation2().ysb(BorderEdge.Bottom).ayea(lower.Annotation2().ysb(BorderEdge.Top));
          upper.amij(RecordKind4.BottomBorder);
        }
        if (upper.amim(RecordKind4.BottomBorder) &&
            (int) weights[col, row - 1][(object) BorderEdge.Bottom] > (int) weights[col, row][(object) BorderEdge.Top])
        {
          lower.Annotation2().ysb(BorderEdge.Top).ayea(upper.Annotation2().ysb(BorderEdge.Bottom));
          lower.amij(RecordKind4.TopBorder);
        }
      }
    }
  }
}
