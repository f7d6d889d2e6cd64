using System.Runtime.CompilerServices;
using System.Collections;
using System.Data;

internal partial class Allocator : System.Collections.IEnumerable
{
   /// <summary>
   /// Copies the cell states of row - 1 into rowCount rows starting at row, for columns
   /// firstColumn..lastColumn inclusive. Row 0 has no row above it, so nothing is done.
   /// </summary>
   private void CollectCells(int row, int rowCount, int firstColumn, int lastColumn)
   {
      if(row <= 0)
      {
         return;
      }

      // One slot per column of the range; a slot stays null when the previous row has no cell in
      // that column.
      Cell[] previousCells = new Cell[(lastColumn - firstColumn) + 1];

      // Get previous row.
      Track previousRow = Cells().FindOrInsertBlock(row - 1, true, false);
      bool previousSelected = false;

      if(previousRow != null)
      {
         previousSelected = previousRow.HasSelection();

         for(int j = 0; j < previousRow.Count(); j++)
         {
            Cell cell = previousRow.GetEvent(j);
            if(cell.Column() >= firstColumn && cell.Column() <= lastColumn)
            {
               previousCells[cell.Column() - firstColumn] = cell;
            }
         }
      }

      for(int i = 0; i < rowCount; i++)
      {
         Track currentRow = Cells().FindOrInsertBlock(row + i, true, false);
         bool currentSelected = false;
         if(currentRow != null)
         {
            currentSelected = currentRow.HasSelection();
         }

         for(int j = 0; j < previousCells.Length; j++)
         {
            int column = firstColumn + j;
            Cell source = previousCells[j];
            Cell target;

            // States -1 and 15 count the same as a missing source cell. Such a target is only
            // touched when either row has a selection, and then it takes the previous row's
            // Velocity() value or state 15.
            if(source == null || source.GetState() == -1 || source.GetState() == 15)
            {
               if(previousSelected || currentSelected)
               {
                  target = GetCellFlagged(row + i, column, false);
                  if(previousSelected)
                  {
                     target.SetState(previousRow.Velocity());
                  }
                  else
                  {
                     target.SetState(15);
                  }
               }
            }
            else
            {
               target = GetCellFlagged(row + i, column, false);
               target.SetState(source.GetState());
            }
         }
      }
   }
   [System.Runtime.CompilerServices.SpecialName]
   internal TokenCollection get_SheetView()
   {
      return ranges;
   }
   public void SelectBounds(RangeBounds range)
   {
      SelectRange(range.FirstX, range.FirstY, range.LastX, range.LastY);
   }
   public void SelectRange(int firstRow, int firstColumn, int lastRow, int lastColumn) {
      Context().rgl().aday();

      SpreadsheetUtilities.ValidateRangeBounds(firstRow, firstColumn, lastRow, lastColumn);

      Cells().ShiftRunsInRange(firstRow, firstColumn, lastRow, lastColumn);
   }
   ///<summary>
   /// Deletes range of cells of the group.
   ///</summary>
   ///<param name="range">Range of the cells.</param>
   public void RemoveBounds(RangeBounds range)
   {
      RemoveRange(range.FirstX, range.FirstY, range.LastX, range.LastY);
   }
   public void RemoveRange(int firstRow, int firstColumn, int lastRow, int lastColumn) {
      Track tempRow;
      int j;
      Cell cell;
      RecordList8 pageBreaks;
      int i;
      SheetRegion curBreak;
      Hyperlink link;

      Context().rgl().aday();

      SpreadsheetUtilities.ValidateRangeBounds(firstRow, firstColumn, lastRow, lastColumn);

      // Delete rows.
      int a = -1;
      Cells().TryFindBlock(firstRow, out a);

      // Blocks are ordered by row, so the scan stops at the first block past lastRow. Blocks
      // before firstRow are skipped in case the search index points earlier.
      for(int b = a; b < Cells().Count; b++)
      {
         tempRow = Cells().BlockAt(b);
         if(tempRow.channel > lastRow)
         {
            break;
         }

         if(tempRow.channel < firstRow)
         {
            continue;
         }

         // Delete cells.
         for(j = 0; j < tempRow.Count(); j++)
         {
            cell = tempRow.GetEvent(j);
            if(cell.Column() >= firstColumn && cell.Column() <= lastColumn)
            {
               // Lose link to row which is going to be deleted.
               cell.ParseAndSetText(null);
            }
         }
      }

      pageBreaks = owner.jwh();
      if(pageBreaks.Count != 0)
      {
         // The index is decremented after RemoveAt so that the i++ below lands on the element that
         // moved into the removed slot.
         for(i = 0; i < pageBreaks.Count;)
         {
            curBreak = pageBreaks.rpb(i);
            // A page break is removed only when it lies entirely inside the range; breaks that
            // overlap the range only partly are kept.
            if(curBreak.FirstRow() >= firstRow && curBreak.LastRow() <= lastRow &&
               curBreak.FirstColumn() >= firstColumn && curBreak.LastColumn() <= lastColumn)
            {
               pageBreaks.RemoveAt(i--);
            }
            i++;
         }
      }

      if(owner.Workbook() == null)
      {
         return;
      }

      // Same index handling as the page-break loop: j-- then j++ revisits the slot after a
      // removal.
      for(j = 0; j < owner.Workbook().Count;)
      {
         link = owner.Workbook().aqyr(j);

         // Position uses X for rows and Y for columns, so a link is removed only when it lies
         // entirely within the row and column bounds.
         if(link.Position().FirstX >= firstRow && link.Position().FirstY >= firstColumn &&
            link.Position().LastY <= lastColumn && link.Position().LastX <= lastRow)
         {
            owner.Workbook().aqys(j--);
         }
         j++;
      }
   }
   public void FillBounds(RangeBounds range)
   {
      FillRange(range.FirstX, range.FirstY, range.LastX, range.LastY);
   }
   public void FillRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
   {
      Context().rgl().aday();

      SpreadsheetUtilities.ValidateRangeBounds(firstRow, firstColumn, lastRow, lastColumn);

      // When no row block falls between firstRow and lastRow there is nothing to mark.
      int index = aeca.FindRowIndex(firstRow, lastRow);
      if(index == -1)
      {
         return;
      }

      aeca.ResetCursor();

      while(index < aeca.Count)
      {
         Track row = aeca.BlockAt(index);
         if(row.channel > lastRow)
         {
            return;
         }

         for(int j = firstColumn; j <= lastColumn; j++)
         {
            // An existing cell, or any column of a row that has a selection, is set to state 15.
            // Otherwise a cell is created only when the column entry holds a state other than 15
            // or -1.
            Cell cell = row.FindEventAtOrAfter(j);
            if(cell != null)
            {
               cell.SetState(15);
            }
            else if(row.HasSelection())
            {
               row.FindEvent(j).SetState(15);
            }
            else
            {
               int entryIndex = aech.BinarySearchIndex(j);
               if(entryIndex != -1)
               {
                  AttributeValue entry = aech.ReadEntry(entryIndex);
                  if(entry.GetHandle() != 15 && entry.GetHandle() != -1)
                  {
                     row.FindEvent(j).SetState(15);
                  }
               }
            }
         }
         index++;
      }
   }

   [System.Runtime.CompilerServices.SpecialName]
   public Cell get_LastCell()
   {
      return FindLastCell();
   }
   ///<summary>
   /// Returns last cell in collection.
   ///</summary>
   [System.Runtime.CompilerServices.SpecialName]
   public Cell FindLastCell()
   {
      // Scans from the last row and last cell backwards, so the first non-empty cell found is the
      // bottom-right one in storage order; null when all cells are empty.
      for(int i = aeca.Count - 1; i >= 0; i--)
      {
         Track row = aeca.BlockAt(i);
         for(int j = row.Count() - 1; j >= 0; j--)
         {
            Cell cell = row.GetEvent(j);
            if(cell.ValueKind2() != FillMode3.Empty)
            {
               return cell;
            }
         }
      }

      return null;
   }

   [System.Runtime.CompilerServices.SpecialName]
   public CellRange6 get_UsedRegion()
   {
      RangeBounds range;
      int right, bot;
      DrawingObject columnRange;
      int i;
      right = Length;
      bot = StoredWidth;

      // The extent is widened by formula ranges and by the owner's column ranges, beyond the
      // stored cell extent.
      for(i = 0; i < FormulaTable.Count; i++)
      {
         range = FormulaTable[i];
         right = System.Math.Max(right, range.LastX);
         bot = System.Math.Max(bot, range.LastY);
      }

      for(i = 0; i < owner.Sorting().Count; i++)
      {
         columnRange = owner.Sorting().trj(i);
         right = System.Math.Max(right, columnRange.Extent());
         bot = System.Math.Max(bot, columnRange.GetLeftEdge());
      }

      // A negative extent means nothing is used; a 1x1 region at the origin is returned instead of
      // an empty one.
      if(right < 0 || bot < 0)
         return CreateRange(0, 0, 1, 1);

      // The stored values are last indices, so one is added to turn them into counts.
      return CreateRange(0, 0, right + 1, bot + 1);
   }
   [System.Runtime.CompilerServices.SpecialName]
   public Cell get_FirstCell()
   {
      return FindFirstCell();
   }

   /// <summary>
   /// Gets first cell of the collection.
   /// </summary>
   [System.Runtime.CompilerServices.SpecialName]
   public Cell FindFirstCell()
   {
      // Forward scan; the first non-empty cell in row-then-column order is returned, or null when
      // there is none.
      for(int i = 0; i < aeca.Count; i++)
      {
         Track row = aeca.BlockAt(i);
         for(int index = 0; index < row.Count(); index++)
         {
            Cell cell = row.GetEvent(index);
            if(cell.ValueKind2() != FillMode3.Empty)
            {
               return cell;
            }
         }
      }

      return null;
   }
   ///<summary>
   /// Copies data view to worksheet.
   ///</summary>
   ///<param name="dataView">Data view to copy.</param>
   ///<param name="row">Index of the first row for data view.</param>
   ///<param name="column">Index of the first column for data view.</param>
   ///<returns>Copied rows count.</returns>
   public int WriteRows(System.Data.DataView dataView, int row, int column)
   {
      // This overload caps at 65535 rows, while the insertRows overload below caps at 1048575.
      return WriteRows(dataView, row, column, 65535, 255);
   }
   public int WriteRows(System.Data.DataView dataView, int row, int column, bool insertRows) {
      return WriteRows(dataView, row, column, 1048575, 255, insertRows);
   }
   ///<summary>
   /// Copies data view to worksheet.
   ///</summary>
   ///<param name="dataView">Data view to copy.</param>
   ///<param name="row">Index of the first row for data view.</param>
   ///<param name="column">Index of the first column for data view.</param>
   ///<param name="maxRowsCount">Maximum number of rows in collection.</param>
   ///<param name="maxColumnsCount">Maximum number of columns in collection.</param>
   ///<returns>Copied rows count.</returns>
   public int WriteRows(System.Data.DataView dataView, int row, int column, int maxRowsCount, int maxColumnsCount)
   {
      return WriteRows(dataView, row, column, maxRowsCount, maxColumnsCount, true);
   }
   ///<summary>
   /// Copies data view to worksheet.
   ///</summary>
   ///<param name="dataView">Data view to copy.</param>
   ///<param name="row">Index of the first row for data view.</param>
   ///<param name="column">Index of the first column for data view.</param>
   ///<param name="maxRowsCount">Maximum number of rows in collection.</param>
   ///<param name="maxColumnsCount">Maximum number of columns in collection.</param>
   ///<param name="insertRows">Whether rows are inserted for the data.</param>
   ///<returns>Copied rows count.</returns>
   public int WriteRows(System.Data.DataView dataView, int row, int column, int maxRowsCount, int maxColumnsCount, bool insertRows)
   {
      return WriteRows(dataView, false, row, column, maxRowsCount, maxColumnsCount, insertRows);
   }
   ///<summary>
   /// Copies data view to worksheet.
   ///</summary>
   ///<param name="dataView">Data view to copy.</param>
   ///<param name="isFieldNameShown">Whether column names are written in the first row.</param>
   ///<param name="row">Index of the first row for data view.</param>
   ///<param name="column">Index of the first column for data view.</param>
   ///<param name="maxRowsCount">Maximum number of rows in collection.</param>
   ///<param name="maxColumnsCount">Maximum number of columns in collection.</param>
   ///<param name="insertRows">Whether rows are inserted for the data.</param>
   ///<returns>Copied rows count.</returns>
   public int WriteRows(System.Data.DataView dataView, bool isFieldNameShown, int row, int column, int maxRowsCount, int maxColumnsCount, bool insertRows)
   {
      return WriteRows(dataView, isFieldNameShown, row, column, maxRowsCount, maxColumnsCount, insertRows, null);
   }
   ///<summary>
   /// Copies data view to worksheet.
   ///</summary>
   ///<param name="dataView">Data view to copy.</param>
   ///<param name="isFieldNameShown">Whether column names are written in the first row.</param>
   ///<param name="row">Index of the first row for data view.</param>
   ///<param name="column">Index of the first column for data view.</param>
   ///<param name="maxRowsCount">Maximum number of rows in collection.</param>
   ///<param name="maxColumnsCount">Maximum number of columns in collection.</param>
   ///<param name="insertRows">Whether rows are inserted for the data.</param>
   ///<param name="startMergeField">Name given to the format of each written cell.</param>
   ///<returns>Copied rows count.</returns>
   public int WriteRows(System.Data.DataView dataView, bool isFieldNameShown, int row, int column, int maxRowsCount, int maxColumnsCount, bool insertRows, string startMergeField)
   {
      Track sourceRow;
      int i;
      Cell cell;
      int c;
      int r;
      CellFormat7 info;

      Context().rgl().aday();
      SpreadsheetUtilities.ValidateCellCoordinates(row, column);

      // Nothing is written when the table has no columns or no columns are allowed, and zero rows
      // are reported.
      if(dataView.Table.Columns.Count == 0 || maxColumnsCount == 0)
      {
         return 0;
      }

      // Correct row count if it's greater than number of rows
      // in the dataview.
      if(dataView.Count < maxRowsCount)
      {
         maxRowsCount = dataView.Count;
      }

      // The caption row counts against the row budget, so it is added after clamping to the view's
      // row count and before the sheet-limit clamp.
      if(isFieldNameShown)
      {
         maxRowsCount++;
      }

      // Correct column count if it's greater than number of columns
      // in the dataview.
      if(dataView.Table.Columns.Count < maxColumnsCount)
      {
         maxColumnsCount = dataView.Table.Columns.Count;
      }

      // Clamp so the last written row is index 1048575; e.g. row 1048570 with 10 rows gives
      // 1048575 - 1048570 + 1 = 6 rows.
      if(row + maxRowsCount > 1048575)
      {
         maxRowsCount = 1048575 - row + 1;
      }

      // Same clamp for columns: the last written column is index 16383; column 16380 with 10
      // columns gives 4.
      if(column + maxColumnsCount > 16383)
      {
         maxColumnsCount = 16383 - column + 1;
      }

      // Rows below the start row are removed and the start row's values are copied to the row just
      // past the block; this is skipped when the start row is already the last sheet row.
      if(insertRows && row < 1048575)
      {
         RemoveRows(row + 1, maxRowsCount);
         sourceRow = Cells().FindOrInsertBlock(row, true, false);
         r = row + maxRowsCount;

         if(sourceRow != null)
         {
            for(i = 0; i < sourceRow.Count(); i++)
            {
               cell = sourceRow.GetEvent(i);
               GetCellFlagged(r, cell.Column(), false).SetObject(cell.ComputedValue());
            }
         }
      }

      // Captions take the first row; the data then starts one row lower with one fewer data row,
      // and the count is restored before returning so the caption row is included.
      if(isFieldNameShown)
      {
         WriteColumnCaptions(dataView.Table, row, column, maxColumnsCount);
         row++;
         maxRowsCount--;
      }

      // Copy table data.
      for(c = 0; c < maxRowsCount; c++)
      {
         System.Data.DataRowView rowView = dataView[c];

         for(int j = 0; j < maxColumnsCount; j++)
         {
            cell = GetCellFlagged(row + c, column + j, false);
            cell.SetObject(rowView[j]);

            // Only a non-empty name is applied to the written cells' formats; null and empty leave
            // the formats untouched.
            if(startMergeField != null && startMergeField != "")
            {
               info = cell.CreateCellRange();
               info.Name2(startMergeField);
               cell.CompareKey(info);
            }
         }
      }

      if(isFieldNameShown)
      {
         maxRowsCount++;
      }

      return maxRowsCount;
   }
   ///<summary>
   /// Copies data view to worksheet.
   ///</summary>
   ///<param name="dataView">Data view to copy.</param>
   ///<param name="isFieldNameShown">Whether column names are written in the first row.</param>
   ///<param name="row">Index of the first row for data view.</param>
   ///<param name="column">Index of the first column for data view.</param>
   ///<param name="insertRows">Whether rows are inserted for the data.</param>
   ///<returns>Copied rows count.</returns>
   public int WriteRows(System.Data.DataView dataView, bool isFieldNameShown, int row, int column, bool insertRows)
   {
      return WriteRows(dataView, isFieldNameShown, row, column, dataView.Count, dataView.Table.Columns.Count, insertRows);
   }
}
