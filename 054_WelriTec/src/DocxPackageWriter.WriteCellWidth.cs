using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : IDisposable
{
#if WELRITEC_DOCXPACKAGEWRITER132_CELL_COPY // CalculateGridSpan and WriteCellWidth(TableCell) (w:tcW) again: built in DocxPackageWriter.WriteCellFormat (CalculateCellSpan, WritePreferredWidth), which WriteCellFormat calls; these are called by nothing
  private int CalculateGridSpan(TableCell cell, int gridIndex)
  {
    if (cell == null)
      return 1;
    int cellIndex = cell.Index;
    Table ownerTable = cell.OwnerRow.OwnerTable;
    float tableWidth = ownerTable.GetTableWidth(ownerTable);
    float fullWidth = tableWidth * 20f;
    float cellWidth = ownerTable.GetCellWidth(cell, tableWidth, false);
    if (cell.CellFormat.VerticalMerge == CellMerge.Continue)
      cellWidth = ownerTable.GetCellWidth(cell.OwnerRow, cell, tableWidth);
    if (cellWidth == fullWidth)
      return ownerTable.TableGrid.Count - 1 - gridIndex;
    int gridPosition = gridIndex + 1;
    for (TableCell previousCell = cell.PreviousSibling as TableCell; previousCell != null; previousCell = previousCell.PreviousSibling as TableCell)
      gridPosition += previousCell.awu;
    if (gridPosition >= ownerTable.TableGrid.Count)
      return 1;
    float gridEnd = ownerTable.TableGrid[gridPosition];
    float gridStart = cellIndex <= 0 ? ownerTable.TableGrid[gridIndex] : ownerTable.TableGrid[gridPosition - 1];
    if (FloatComparer.taldaren((double) cellWidth, (double) (gridEnd - gridStart)) <= 10f)
    {
      cell.awu = 1;
      return 1;
    }
    int nextPosition = gridPosition + 1;
    int span = 1;
    int count = ownerTable.TableGrid.Count;
    while (FloatComparer.taldaren((double) cellWidth, (double) (gridEnd - gridStart)) > 0 && nextPosition != count)
    {
      gridEnd = ownerTable.TableGrid[nextPosition];
      ++span;
      ++nextPosition;
    }
    cell.awu = span;
    return span;
  }

  private void WriteCellWidth(TableCell cell)
  {
    int stringKey = 11;
    CellFormat cellFormat = cell.CellFormat;
    if (this.inRevision)
      cellFormat = cell.CellFormat.FormatRevision.abui() as CellFormat;
    if (cellFormat.WidthUnit == WidthUnit2.None)
      return;
    switch (cellFormat.WidthUnit)
    {
    case WidthUnit2.Auto:
      this.writer.aexu(BookmarkStart.b("siDf|؂ں٪\u05ED", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)]);
      this.writer.aexr(BookmarkStart.b("sVal؆\u0881ݲރ\u07B3", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)], BookmarkStart.b("sAuto؆\u0881ݲރ\u07B3", stringKey));
      this.writer.aexr(BookmarkStart.b("sVal؆\u0881ݲރ\u07B3", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)], BookmarkStart.b("sNil؊ؓن\u05C3߼", stringKey));
      this.writer.aexs();
      break;
    case WidthUnit2.Percentage:
      this.writer.aexu(BookmarkStart.b("siDf|؂ں٪\u05ED", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)]);
      this.writer.aexr(BookmarkStart.b("sVal؆\u0881ݲރ\u07B3", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)], BookmarkStart.b("sPercent\u088D؆٬س\u05C4߳ߴ", stringKey));
      this.writer.aexr(BookmarkStart.b("sVal؆\u0881ݲރ\u07B3", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)], this.RoundToIntegerText(cellFormat.CellWidth * 50f));
      this.writer.aexs();
      break;
    case WidthUnit2.Twip:
      this.writer.aexu(BookmarkStart.b("siDf|؂ں٪\u05ED", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)]);
      this.writer.aexr(BookmarkStart.b("sVal؆\u0881ݲރ\u07B3", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)], BookmarkStart.b("sNil؊ؓن\u05C3߼", stringKey));
      int twips = (int) Math.Round((double) (cellFormat.CellWidth * 20f));
      this.writer.aexr(BookmarkStart.b("sVal؆\u0881ݲރ\u07B3", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)], twips.ToString());
      this.writer.aexs();
      break;
    }
  }
#endif

  private void WriteTableRowProperties(TableRow row)
  {
    int stringKey = 4;
    RowFormat rowFormat = row.RowFormat;
    if (this.isWritingRevision)
    {
      rowFormat = row.RowFormat.FormatRevision.abui() as RowFormat;
    }
    else if (row.OwnerTable.Owner != null && (row.OwnerTable.Owner.DocumentObjectType == DocumentObjectType.Table || row.OwnerTable.Owner.DocumentObjectType == DocumentObjectType.TableRow) || row.HasTblPrEx)
    {
      this.writer.aexu(BookmarkStart.b("siDf|؂ں٪\u05ED", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)]);
      this.WriteRowFormat(rowFormat, null);
      this.writer.aexs();
    }
    this.writer.aexu(BookmarkStart.b("siDf|؂ں٪\u05ED", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)]);
    this.ApplyRowStyle(row);
    if (rowFormat.HasValue(123))
    {
      this.writer.aexu(BookmarkStart.b("siDf|؂ں٪\u05ED", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)]);
      this.writer.aexs(BookmarkStart.b("siV\u089Cؘৡ\u0A62\u0A5Cࢸߴ߳߹߼\u07BA\u07B3ߺ", stringKey), BookmarkStart.b("sVal؆\u0881ݲރ\u07B3", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)], rowFormat.DivId.ToString());
      this.writer.aexs();
    }
    if (rowFormat.Height != 0f)
    {
      this.writer.aexu(BookmarkStart.b("siDf|؂ں٪\u05ED", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)]);
      this.writer.aexs(BookmarkStart.b("siV\u089Cؘৡ\u0A62\u0A5Cࢸߴ߳߹߼\u07BA\u07B3ߺ", stringKey), BookmarkStart.b("sHeight\u08AF٬طػ\u05C1", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)], this.RoundToIntegerText(Math.Abs(rowFormat.Height) * 20f));
      switch (rowFormat.HeightType)
      {
        case TableRowHeightType.AtLeast:
          this.writer.aexr(BookmarkStart.b("sVal؆\u0881ݲރ\u07B3", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)], BookmarkStart.b("sAuto؆\u0881ݲރ\u07B3", stringKey));
          break;
        case TableRowHeightType.Exactly:
          this.writer.aexr(BookmarkStart.b("sVal؆\u0881ݲރ\u07B3", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)], BookmarkStart.b("sExact٢֋ٸ\u0881", stringKey));
          break;
      }
      this.writer.aexs();
    }
    if (rowFormat.IsHeader)
    {
      this.writer.aexu(BookmarkStart.b("siDf|؂ں٪\u05ED", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)]);
      this.writer.aexs();
    }
    this.WriteXmlProps(rowFormat);
    for (int i = 0; i < rowFormat.XmlProps2010.Count; ++i)
      this.WriteStreamContent(rowFormat.XmlProps2010[i]);
    if (rowFormat.GridBefore > 0)
    {
      this.writer.aexu(BookmarkStart.b("siDf|؂ں٪\u05ED", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)]);
      this.writer.aexr(BookmarkStart.b("sGridBefore\u07B2ڲۿܼݶ", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)], rowFormat.GridBefore.ToString());
      this.writer.aexs();
      this.writer.aexu(BookmarkStart.b("siDf|؂ں٪\u05ED", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)]);
      switch (rowFormat.GridBeforeWidth.ResolvedWidthType)
      {
        case WidthUnit2.Percentage:
          this.writer.aexr(BookmarkStart.b("sVal؆\u0881ݲރ\u07B3", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)], BookmarkStart.b("sPercent\u088D؆٬س\u05C4߳ߴ", stringKey));
          break;
        case WidthUnit2.Twip:
          this.writer.aexr(BookmarkStart.b("sVal؆\u0881ݲރ\u07B3", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)], BookmarkStart.b("sNil؊ؓن\u05C3߼", stringKey));
          break;
      }
      this.writer.aexr(BookmarkStart.b("sVal؆\u0881ݲރ\u07B3", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)], rowFormat.GridBeforeWidth.WidthValue.ToString());
      this.writer.aexs();
    }
    if (rowFormat.GridAfter > 0)
    {
      this.writer.aexu(BookmarkStart.b("siDf|؂ں٪\u05ED", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)]);
      this.writer.aexr(BookmarkStart.b("sGridAfter\u07B5ٳٲڰܥݳݴ߲߯\u07B5ߺ߽", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)], rowFormat.GridAfter.ToString());
      this.writer.aexs();
      this.writer.aexu(BookmarkStart.b("siDf|؂ں٪\u05ED", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)]);
      switch (rowFormat.GridAfterWidth.ResolvedWidthType)
      {
        case WidthUnit2.Percentage:
          this.writer.aexr(BookmarkStart.b("sVal؆\u0881ݲރ\u07B3", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)], BookmarkStart.b("sPercent\u088D؆٬س\u05C4߳ߴ", stringKey));
          break;
        case WidthUnit2.Twip:
          this.writer.aexr(BookmarkStart.b("sVal؆\u0881ݲރ\u07B3", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)], BookmarkStart.b("sNil؊ؓن\u05C3߼", stringKey));
          break;
      }
      this.writer.aexr(BookmarkStart.b("sVal؆\u0881ݲރ\u07B3", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)], rowFormat.GridAfterWidth.WidthValue.ToString());
      this.writer.aexs();
    }
    if (rowFormat.HasValue(4360) && !rowFormat.IsBreakAcrossPages)
    {
      this.writer.aexu(BookmarkStart.b("siDf|؂ں٪\u05ED", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)]);
      this.writer.aexs();
    }
    if (rowFormat.HasValue(4010))
    {
      if (rowFormat.Bidi)
      {
        this.writer.aexu(BookmarkStart.b("siDf|؂ں٪\u05ED", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)]);
        this.writer.aexs();
      }
      this.writer.aexu(BookmarkStart.b("siDf|؂ں٪\u05ED", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)]);
      switch (rowFormat.HorizontalAlignment)
      {
        case RowAlignment.Center:
          this.writer.aexs(BookmarkStart.b("siV\u089Cؘৡ\u0A62\u0A5Cࢸߴ߳߹߼\u07BA\u07B3ߺ", stringKey), BookmarkStart.b("sHorAnchor؆ؖ\u081A\u07EFߦߵ߽", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)], BookmarkStart.b("sCenter\u0883ع\u05FC\u05FA\u07EE߹", stringKey));
          break;
        case RowAlignment.Right:
          this.writer.aexs(BookmarkStart.b("siV\u089Cؘৡ\u0A62\u0A5Cࢸߴ߳߹߼\u07BA\u07B3ߺ", stringKey), BookmarkStart.b("sHorAnchor؆ؖ\u081A\u07EFߦߵ߽", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)], BookmarkStart.b("sRight؀؇؇؍ؖ", stringKey));
          break;
        default:
          this.writer.aexs(BookmarkStart.b("siV\u089Cؘৡ\u0A62\u0A5Cࢸߴ߳߹߼\u07BA\u07B3ߺ", stringKey), BookmarkStart.b("sHorAnchor؆ؖ\u081A\u07EFߦߵ߽", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)], BookmarkStart.b("sAuto؆\u0881ݲރ\u07B3", stringKey));
          break;
      }
      this.writer.aexs();
    }
    if (rowFormat.IsInsertRevision)
    {
      this.WriteRevisionEntry(BookmarkStart.b("siDf|؂ں٪\u05ED", stringKey), rowFormat.InsertRevision.ntn(), rowFormat.InsertRevision.ntp());
      this.writer.aexs();
    }
    if (rowFormat.IsDeleteRevision)
    {
      this.WriteRevisionEntry(BookmarkStart.b("siDf|؂ں٪\u05ED", stringKey), rowFormat.DeleteRevision.ntn(), rowFormat.DeleteRevision.ntp());
      this.writer.aexs();
    }
    if (rowFormat.IsChangedFormat)
    {
      this.isWritingRevision = true;
      this.writer.aexu(BookmarkStart.b("siDf|؂ں٪\u05ED", stringKey), this.namespaceMap[BookmarkStart.b("sColorl\u08B3", stringKey)]);
      this.WriteTableRowProperties(row);
      this.writer.aexs();
      this.isWritingRevision = false;
    }
    this.writer.aexs();
  }
}
