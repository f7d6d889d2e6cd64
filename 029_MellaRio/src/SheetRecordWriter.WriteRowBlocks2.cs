internal partial class SheetRecordWriter
{
  /// <summary>
  /// Writes one record per cell of a block that starts at row 0 and column 0, but only when
  /// context.Locked2() returns true. The block ends at row AnchorRight - 1 - BaseIndex and at
  /// column columnCount2 - 1, both inclusive. Every cell is copied with kind 9 into its own entry
  /// in cellTables.
  /// </summary>
  private void WriteRowBlocks2(CellFormat7 format)
  {
    if (!context.Locked2())
      return;
    // For example, AnchorRight 5 and BaseIndex 1 give lastRow 3, so rows 0 to 3 are written. A
    // negative result writes no rows at all.
    int lastRow = context.AnchorRight - 1 - context.BaseIndex;
    for (int row = 0; row <= lastRow; ++row)
    {
      for (int column = 0; column < columnCount2; ++column)
      {
        // A new RecordFlags is made for each cell, so flags set for one cell never carry over to
        // the next.
        RecordFlags flags = new RecordFlags();
        // Border flags depend on where the row sits in the range 0..lastRow. Alignment flags
        // depend on where the column sits in the range 0..columnCount2-1.
        SetBorderFlags(flags, row, 0, lastRow);
        SetAlignmentFlags(flags, column, 0, columnCount2 - 1);
        RecordCopier.CopyWithIndex(context.Grid[row, column], format, flags, 9, cellTables[row, column]);
      }
    }
  }

  /// <summary>
  /// Does nothing unless the context is visible, Locked2() is true and at least one row exists. The
  /// rows then end one earlier than in WriteRowBlocks2 for the same anchors. With AnchorRight 5 and
  /// BaseIndex 1, lastRow is 2. Columns run up to AnchorBottom - 1 - BaseColumn inclusive. Cells
  /// are copied with kind 11.
  /// </summary>
  private void WriteColumnBlocks(CellFormat7 format)
  {
    if (!context.Visible())
      return;
    if (!context.Locked2())
      return;
    if (context.Rows().GetCount() <= 0)
      return;
    int lastRow = context.AnchorRight - 2 - context.BaseIndex;
    int lastColumn = context.AnchorBottom - 1 - context.BaseColumn;
    for (int row = 0; row <= lastRow; ++row)
    {
      for (int column = 0; column <= lastColumn; ++column)
      {
        RecordFlags flags = new RecordFlags();
        SetBorderFlags(flags, row, 0, lastRow);
        SetAlignmentFlags(flags, column, 0, lastColumn);
        RecordCopier.CopyWithIndex(context.Grid[row, column], format, flags, 11, cellTables[row, column]);
      }
    }
  }

  /// <summary>
  /// Needs more than one row. It scans the columns from AnchorBottom - BaseColumn up to
  /// columnCount2. It acts only on columns whose label starts with the decoded prefix, and the rest
  /// of the label is read as a numeric level.
  /// </summary>
  private void ReadLabelRanges(CellFormat7 first, CellFormat7 second, CellFormat7 third)
  {
    if (context.Rows().GetCount() <= 1)
      return;
    int firstColumn = context.AnchorBottom - context.BaseColumn;
    for (int column = firstColumn; column < columnCount2; ++column)
    {
      // columnLabels is indexed by the offset from firstColumn, so column firstColumn reads label
      // 0.
      string label = (string)columnLabels[(column - firstColumn)];
      if (label == null)
        continue;
      if (!label.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 18)))
        continue;
      // int.Parse throws if the text after the prefix is not an integer. This method does not
      // catch that exception.
      int level = int.Parse(label.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 18).Length));
      CellFormat7[] operands = new CellFormat7[3] { first, second, third };
      object[] picked = PickOperandPair(level, operands);
      CellFormat7 source = (CellFormat7)picked[0];
      int kind = (int)picked[1];
      // The source is null when the level is zero or negative, or when the chosen operand argument
      // was passed as null.
      if (source == null)
        continue;
      // The rows start at the level itself, so level 2 begins at row 2. Border flags are measured
      // against the range level..columnCount-1.
      for (int row = level; row < columnCount; ++row)
      {
        RecordFlags flags = new RecordFlags();
        SetBorderFlags(flags, row, level, columnCount - 1);
        flags.Option3 = true;
        flags.Option4 = true;
        RecordCopier.CopyWithIndex(context.Grid[row, column], source, flags, kind, cellTables[row, column]);
      }
    }
  }

  /// <summary>
  /// Levels 1, 2 and 3 select operands 0, 1 and 2, with kinds 15, 16 and 17. Above level 3, odd
  /// levels take the third operand with kind 17 and even levels take the second with kind 16. For
  /// example, level 4 gives the second operand and 16, and level 5 gives the third and 17. Levels
  /// of zero or below return null and 0.
  /// </summary>
  private object[] PickOperandPair(int level, CellFormat7[] operands)
  {
    CellFormat7 operand = null;
    int kind = 0;
    if (level == 1)
    {
      operand = operands[0];
      kind = 15;
    }
    else if (level == 2)
    {
      operand = operands[1];
      kind = 16;
    }
    else if (level == 3)
    {
      operand = operands[2];
      kind = 17;
    }
    else if (level > 0)
    {
      if (level % 2 != 0)
      {
        operand = operands[2];
        kind = 17;
      }
      else
      {
        operand = operands[1];
        kind = 16;
      }
    }
    // The pair is boxed into an object array. Callers cast element 0 to CellFormat7 and element 1
    // to int.
    return new object[2] { (object)operand, (object)kind };
  }

  /// <summary>
  /// Needs more than one column. Each row at or after AnchorRight - BaseIndex whose label exactly
  /// equals the decoded string gets every column from 0 written with kind 18. Option1 and Option2
  /// are set for these cells.
  /// </summary>
  private void WriteColumnLabels(CellFormat7 format)
  {
    if (context.Columns().GetCount() <= 1)
      return;
    int firstRow = context.AnchorRight - context.BaseIndex;
    for (int row = firstRow; row < columnCount; ++row)
    {
      string label = (string)rowLabels[(row - firstRow)];
      if (label == null)
        continue;
      if (!(label == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 1)))
        continue;
      int start = 0;
      for (int column = start; column < columnCount2; ++column)
      {
        RecordFlags flags = new RecordFlags();
        SetAlignmentFlags(flags, column, start, columnCount2 - 1);
        flags.Option1 = true;
        flags.Option2 = true;
        RecordCopier.CopyWithIndex(context.Grid[row, column], format, flags, 18, cellTables[row, column]);
      }
    }
  }

  /// <summary>
  /// Works like WriteColumnLabels, but the label must start with a prefix followed by a level. The
  /// operand and kind, 19 to 21, come from PickSpanOperands, and the first column comes from
  /// FindSegmentEnd.
  /// </summary>
  private void WriteRowLabels(CellFormat7 first, CellFormat7 second, CellFormat7 third)
  {
    if (context.Columns().GetCount() <= 1)
      return;
    int firstRow = context.AnchorRight - context.BaseIndex;
    for (int row = firstRow; row < columnCount; ++row)
    {
      string label = (string)rowLabels[(row - firstRow)];
      if (label == null)
        continue;
      if (!label.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 13)))
        continue;
      int level = int.Parse(label.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 13).Length));
      CellFormat7[] operands = new CellFormat7[3] { first, second, third };
      object[] picked = PickSpanOperands(level, operands);
      CellFormat7 source = (CellFormat7)picked[0];
      int kind = (int)picked[1];
      if (source == null)
        continue;
      // FindSegmentEnd receives the level minus one, so level 1 passes 0.
      int start = FindSegmentEnd(level - 1);
      for (int column = start; column < columnCount2; ++column)
      {
        RecordFlags flags = new RecordFlags();
        SetAlignmentFlags(flags, column, start, columnCount2 - 1);
        flags.Option1 = true;
        flags.Option2 = true;
        RecordCopier.CopyWithIndex(context.Grid[row, column], source, flags, kind, cellTables[row, column]);
      }
    }
  }

  /// <summary>
  /// Differs from WriteRowLabels in two ways: it uses a different label prefix, and its last column
  /// is AnchorBottom - 1 - BaseColumn inclusive rather than columnCount2 - 1. If start is greater
  /// than lastColumn, the row writes nothing.
  /// </summary>
  private void WriteSpanBlocks(CellFormat7 first, CellFormat7 second, CellFormat7 third)
  {
    if (context.Columns().GetCount() <= 1)
      return;
    int firstRow = context.AnchorRight - context.BaseIndex;
    for (int row = firstRow; row < columnCount; ++row)
    {
      string label = (string)rowLabels[(row - firstRow)];
      if (label == null)
        continue;
      if (!label.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 7)))
        continue;
      int level = int.Parse(label.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 7).Length));
      CellFormat7[] operands = new CellFormat7[3] { first, second, third };
      object[] picked = PickSpanOperands(level, operands);
      CellFormat7 source = (CellFormat7)picked[0];
      int kind = (int)picked[1];
      if (source == null)
        continue;
      int start = FindSegmentEnd(level - 1);
      int lastColumn = context.AnchorBottom - 1 - context.BaseColumn;
      for (int column = start; column <= lastColumn; ++column)
      {
        RecordFlags flags = new RecordFlags();
        SetAlignmentFlags(flags, column, start, lastColumn);
        flags.Option1 = true;
        flags.Option2 = true;
        RecordCopier.CopyWithIndex(context.Grid[row, column], source, flags, kind, cellTables[row, column]);
      }
    }
  }

  /// <summary>
  /// Matches the same label prefix as WriteRowLabels. The copy kind comes from the CommentKind
  /// arguments through PickMergedOperands instead of a fixed number.
  /// </summary>
  private void WriteMergedBlocks(CellFormat7 first, CommentKind firstKind, CellFormat7 second, CommentKind secondKind, CellFormat7 third, CommentKind thirdKind)
  {
    if (context.Columns().GetCount() <= 1)
      return;
    int firstRow = context.AnchorRight - context.BaseIndex;
    for (int row = firstRow; row < columnCount; ++row)
    {
      string label = (string)rowLabels[(row - firstRow)];
      if (label == null)
        continue;
      if (!label.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 13)))
        continue;
      int level = int.Parse(label.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 13).Length));
      CellFormat7[] operands = new CellFormat7[3] { first, second, third };
      // Each CommentKind is cast to int, so the chosen kind fits the same boxed pair that the
      // other pickers return.
      int[] kinds = new int[3] { (int)firstKind, (int)secondKind, (int)thirdKind };
      object[] picked = PickMergedOperands(level, operands, kinds);
      CellFormat7 source = (CellFormat7)picked[0];
      int kind = (int)picked[1];
      if (source == null)
        continue;
      int start = FindSegmentEnd(level - 1);
      for (int column = start; column < columnCount2; ++column)
      {
        RecordFlags flags = new RecordFlags();
        SetAlignmentFlags(flags, column, start, columnCount2 - 1);
        flags.Option1 = true;
        flags.Option2 = true;
        RecordCopier.CopyWithIndex(context.Grid[row, column], source, flags, kind, cellTables[row, column]);
      }
    }
  }

  /// <summary>
  /// Uses the same level-to-index mapping as PickOperandPair, but takes the kind from the kinds
  /// array at the index of the chosen operand. Level 6 gives index 1, and level 7 gives index 2.
  /// </summary>
  private object[] PickMergedOperands(int level, CellFormat7[] operands, int[] kinds)
  {
    CellFormat7 operand = null;
    int kind = 0;
    if (level == 1)
    {
      operand = operands[0];
      kind = kinds[0];
    }
    else if (level == 2)
    {
      operand = operands[1];
      kind = kinds[1];
    }
    else if (level == 3)
    {
      operand = operands[2];
      kind = kinds[2];
    }
    else if (level > 0)
    {
      if (level % 2 != 0)
      {
        operand = operands[2];
        kind = kinds[2];
      }
      else
      {
        operand = operands[1];
        kind = kinds[1];
      }
    }
    return new object[2] { (object)operand, (object)kind };
  }

  /// <summary>
  /// Uses the same level mapping with kinds 19, 20 and 21. For example, level 6 gives the second
  /// operand and 20, and level 7 gives the third and 21. Levels of zero or below return null, so
  /// callers skip the row.
  /// </summary>
  private object[] PickSpanOperands(int level, CellFormat7[] operands)
  {
    CellFormat7 operand = null;
    int kind = 0;
    if (level == 1)
    {
      operand = operands[0];
      kind = 19;
    }
    else if (level == 2)
    {
      operand = operands[1];
      kind = 20;
    }
    else if (level == 3)
    {
      operand = operands[2];
      kind = 21;
    }
    else if (level > 0)
    {
      if (level % 2 != 0)
      {
        operand = operands[2];
        kind = 21;
      }
      else
      {
        operand = operands[1];
        kind = 20;
      }
    }
    return new object[2] { (object)operand, (object)kind };
  }
}
