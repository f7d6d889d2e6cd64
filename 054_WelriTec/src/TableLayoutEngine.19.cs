/// <summary>
/// Computes the layout width of each cell in a table from its column layout data. GetMergedGridSpan
/// adds up the grid spans of cells that are joined by horizontal merges. ApplyColumnWidths checks
/// its inputs and then follows one of two paths: an auto-fit path used when no columns are fixed,
/// or a path that starts from percent or minimum widths. Each path calculates and rescales the
/// column widths in the context, then walks the rows and writes a LayoutWidth to every unmerged
/// cell. The auto-fit path calls DistributeRowWidths to redistribute column widths before that
/// walk.
/// </summary>
class TableLayoutEngine : LayoutBase2
{
  /// <summary>
  /// Starts with the cell's own grid span and adds the span of each following cell marked as a
  /// merge continuation, stopping at the first cell that is not. For example, spans 2, 1 and 1,
  /// where the last two continue the merge, give 4.
  /// </summary>
  int GetMergedGridSpan(WelriTec.TableRow row, int cellIndex)
  {
    int span = row.Cells[cellIndex].GridSpanEx;
    int i = cellIndex + 1;
    while(i < row.Cells.Count && row.Cells[i].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue)
    {
      span = span + row.Cells[i].GridSpanEx;
      i++;
    }
    return span;
  }
  void ApplyColumnWidths(WelriTec.Table table, LayoutContext2 context, float width, float maxWidth)
  {
    if(table == null)
      throw new System.NullReferenceException(WelriTec.BookmarkStart.DecryptString("֠ԢҤВΦʨȪİʴ", 7));
    if(context == null)
      throw new System.NullReferenceException(WelriTec.BookmarkStart.DecryptString("", 7));
    // When the preferred width is not in points, the table's horizontal padding is added to the
    // limit, and the sum is rounded to two decimals.
    if(table.PreferredTableWidth.GetUnit() != WidthUnit2.Point)
      maxWidth = (float)System.Math.Round((double)(maxWidth + table.TableFormat.Paddings.PaddingWidth), 2);
    width = (float)System.Math.Round((double)width, 2);
    // Cell widths are written back by row index into table.Rows, so the layout rows must match the
    // table rows exactly; otherwise no width is assigned.
    if(context.GetRowCount() <= 0 || context.GetRowCount() != table.Rows.Count)
      return;
    // This auto-fit path returns at its end, so the later path runs only when this one is skipped.
    if(context.IsAutoFitContents() && !context.HasFixedColumns())
    {
      context.ResetWidths();
      context.CalculateWidths(width);
      float measured = (float)System.Math.Round((double)context.GetTotalWidth(), 2);
      WidthUnit2 unit = table.PreferredTableWidth.GetUnit();
      if(unit != WidthUnit2.Auto && unit != WidthUnit2.None)
      {
        // With an explicit preferred unit, columns are rescaled to the requested width only when
        // the two differ by more than 0.005.
        if(width > 0f && measured > 0f && FloatComparer.Compare((double)width, (double)measured, 0.005) != 0)
          context.ScaleToWidth(width);
      }
      else if(width > 0f && measured > 0f && !table.GrowAuotFit && FloatComparer.Compare((double)measured, (double)maxWidth, 0.005) > 0)
      {
        // For an Auto or unset width, content wider than maxWidth is shrunk to maxWidth unless the
        // table may grow.
        context.ScaleToWidth(maxWidth);
      }
      // For example, Auto with width 400 and total 500 gives a ratio of 0.8. Point with width 400
      // and total 500 raises width and LayoutWidth to 500, giving a ratio of 1.
      float ratio = 1f;
      float total = (float)System.Math.Round((double)context.GetTotalWidth(), 2);
      switch(table.PreferredTableWidth.GetUnit())
      {
      case WidthUnit2.Auto:
        if(width < total || table.IsInCell)
          ratio = width / total;
        break;
      case WidthUnit2.Point:
        if(width < total)
        {
          width = total;
          table.LayoutWidth = width;
        }
        ratio = width / total;
        break;
      default:
        ratio = width / total;
        break;
      }
      // When width exceeds maxWidth by more than half a point, the ratio becomes maxWidth/width.
      // For example, 600 against 500 gives about 0.833.
      if(table.PreferredTableWidth.GetUnit() != WidthUnit2.Point && !table.GrowAuotFit && width - maxWidth > 0.5f)
        ratio = maxWidth / width;
      else if(table.TableFormat.LayoutType == WelriTec.LayoutType.AutoFit && table.IsInCell && width - maxWidth > 0.5f)
        ratio = maxWidth / width;
      DistributeRowWidths(context, width, ratio, table.IsInCell);
      for(int rowIndex = 0; rowIndex < context.GetRowCount(); rowIndex++)
      {
        RowLayout row = context.GetRow(rowIndex);
        // The offset starts at the row's start index and grows by each last-column cell's extra
        // grid span, which keeps grid positions aligned past spanning cells.
        int offset = 0;
        int cellIndex = 0;
        System.Nullable<int> start = row.GetStartIndex();
        if(start.HasValue)
          offset = start.Value;
        for(int i = 0; i < row.CellTotal(); i++)
        {
          Cell cell = row.GetCellAt(i);
          // Merged cells are skipped without advancing cellIndex, so cellIndex counts only the
          // cells that receive a width.
          if(cell.IsMerged())
            continue;
          float cellWidth = 0f;
          int columnCount = context.GetColumns().Count;
          int currentColumn = context.GetCurrentColumnIndex();
          if(columnCount > 1 && currentColumn == columnCount - 1)
          {
            cellWidth = context.GetCellSpanWidth(offset + cellIndex, cell);
            offset += cell.GetGridSpan() - 1;
          }
          else if(cell.GetColumnSpan() > 1)
          {
            for(int column = cell.GetColumnIndex(); column < cell.GetColumnSpan() + cell.GetColumnIndex(); column++)
              cellWidth += context.GetColumnWidth(column);
          }
          else
          {
            cellWidth = context.GetColumnWidth(cell.GetColumnIndex());
          }
          // With a ratio below one outside a nested table, the column width is used as is;
          // otherwise it is multiplied by the ratio.
          if(ratio < 1f && !table.IsInCell)
            table.Rows[rowIndex].Cells[cellIndex].LayoutWidth = cellWidth;
          else
            table.Rows[rowIndex].Cells[cellIndex].LayoutWidth = cellWidth * ratio;
          cellIndex++;
        }
      }
      return;
    }
    // Percent columns expand to the width. Minimum-width columns fit to a target. Any other layout
    // is reset.
    if(context.HasPercentColumns())
    {
      context.ExpandToWidth(width);
    }
    else if(context.HasMinimumWidths())
    {
      float target = width;
      float contentWidth = context.GetTotalWidth();
      // The target is raised to the content width but capped at maxWidth. For example, width 300
      // with content 350 and maxWidth 400 gives 350; content 450 gives 400.
      if(target < contentWidth)
        target = contentWidth <= maxWidth ? contentWidth : maxWidth;
      context.FitToWidth(target);
    }
    else
    {
      context.ResetWidths();
    }
    context.CalculateWidths(width);
    float rounded = (float)System.Math.Round((double)context.GetTotalWidth(), 2);
    WidthUnit2 tableUnit = table.PreferredTableWidth.GetUnit();
    if(tableUnit != WidthUnit2.Auto && tableUnit != WidthUnit2.None)
    {
      // This path compares with exact inequality instead of a tolerance, and the auto case shrinks
      // only on more than one point of overflow.
      if(width > 0f && rounded > 0f && width != rounded)
        context.ScaleToWidth(width);
    }
    else if(width > 0f && rounded > 0f && !table.GrowAuotFit && rounded - maxWidth > 1f)
    {
      context.ScaleToWidth(maxWidth);
    }
    float scale = 1f;
    // Normalization runs only for top-level tables with merged cells. Widths are calculated again
    // afterwards before they are measured.
    if(context.HasMergedCells() && !context.IsNested() && context.NeedsNormalization())
      context.NormalizeColumns();
    context.CalculateWidths(width);
    float measuredWidth = context.GetTotalWidth();
    // For an Auto or default preferred width, LayoutWidth takes the measured width when it differs
    // from width and fits within maxWidth.
    if((table.PreferredWidth.Type == WelriTec.WidthType.Auto || table.PreferredWidth.Type == default(WelriTec.WidthType)) && measuredWidth != width && measuredWidth <= maxWidth)
      table.LayoutWidth = measuredWidth;
    // The scale is rounded to two decimals. For example, a LayoutWidth of 450 over 500 measured
    // gives 0.9.
    if(measuredWidth > table.LayoutWidth)
      scale = (float)System.Math.Round((double)(table.LayoutWidth / measuredWidth), 2);
    for(int rowIndex = 0; rowIndex < context.GetRowCount(); rowIndex++)
    {
      RowLayout row = context.GetRow(rowIndex);
      int offset = 0;
      int cellIndex = 0;
      System.Nullable<int> start = row.GetStartIndex();
      if(start.HasValue)
        offset = start.Value;
      for(int i = 0; i < row.CellTotal(); i++)
      {
        Cell cell = row.GetCellAt(i);
        if(cell.IsMerged())
          continue;
        float cellWidth = 0f;
        int columnCount = context.GetColumns().Count;
        int currentColumn = context.GetCurrentColumnIndex();
        if(columnCount > 1 && currentColumn == columnCount - 1)
        {
          cellWidth = context.GetCellSpanWidth(offset + cellIndex, cell);
          offset += cell.GetGridSpan() - 1;
        }
        else if(cell.GetColumnSpan() > 1)
        {
          for(int column = cell.GetColumnIndex(); column < cell.GetColumnSpan() + cell.GetColumnIndex(); column++)
            cellWidth += context.GetColumnWidth(column);
        }
        else
        {
          cellWidth = context.GetColumnWidth(cell.GetColumnIndex());
        }
        table.Rows[rowIndex].Cells[cellIndex].LayoutWidth = cellWidth * scale;
        cellIndex++;
      }
    }
  }
  /// <summary>
  /// Does nothing when the ratio is at least one or the table is nested. Otherwise, columns wider
  /// than the average are rescaled in proportion so that together they fill what the narrow columns
  /// leave. For example, width 300 with columns 50, 150 and 200 gives an average of 100 and leaves
  /// 250, so the wide columns become about 107.1 and 142.9.
  /// </summary>
  void DistributeRowWidths(LayoutContext2 context, float width, float ratio, bool isInCell)
  {
    if(ratio >= 1f || isInCell)
      return;
    float averageWidth = width / (float)(context.GetColumnLayouts().Count);
    float remaining = 0f;
    float wideTotal = 0f;
    float narrowTotal = 0f;
    System.Collections.Generic.List<CellLayout2> wideColumns = new System.Collections.Generic.List<CellLayout2>();
    foreach(CellLayout2 column in context.GetColumnLayouts())
    {
      float columnWidth = column.GetWidth();
      if(columnWidth > averageWidth)
      {
        wideColumns.Add(column);
        wideTotal = wideTotal + columnWidth;
      }
      else
      {
        narrowTotal = narrowTotal + columnWidth;
      }
    }
    remaining = width - narrowTotal;
    foreach(CellLayout2 column in wideColumns)
    {
      column.SetWidth(remaining * (column.GetWidth() / wideTotal));
    }
  }
}
