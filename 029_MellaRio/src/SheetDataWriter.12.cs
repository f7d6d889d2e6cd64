/*
 * Copies cell style indexes between neighbouring rows and columns, clears or restyles rectangular
 * cell ranges, finds the first and last non-blank cells, and funnels data-view writes into one
 * call. Rows are Track objects in a cell store, each holding Cell3 items, and column-level Cell
 * records sit in `cells`. Loops that stop at the first track past `lastRow` assume the store is in
 * ascending row order. ReplaceCells, ClearCells and RemoveCells each call `Workbook.rdq().acyi()`
 * and then validate the bounds before changing anything.
 */
using System.Collections.Generic;
using System.Data;
using System.Collections;
using System;

internal partial class SheetDataWriter : System.Collections.IEnumerable
{
  // Methods
  private void CollectRows(int column, int count, int firstRow, int lastRow)
  {
    // There is no column to the left of column 1 or lower to copy from, so the method returns
    // without changes.
    if (column <= 0)
    {
      return;
    }
    // Maps row number to style index. Hashtable.Add throws on a duplicate key, so each fallback
    // pass checks for null first and never overwrites a row that already has a style.
    Hashtable styles = new Hashtable();
    // The record for the column to the left (column - 1) supplies a base style only when it exists
    // (not -1) and `vlz()` is true.
    int recordIndex = this.cells.aogm(column - 1);
    int baseStyle = -1;
    if (recordIndex != -1)
    {
      Cell record = this.cells.aogh(recordIndex);
      if (record.vlz())
      {
        baseStyle = record.vlw();
      }
    }
    for (int index = 0; index < this.GetCellStore().Count; index++)
    {
      Track track = this.GetCellStore().tte(index);
      if (track.channel < firstRow)
      {
        continue;
      }
      if (track.channel > lastRow)
      {
        break;
      }
      Cell3 cell = track.FindAt(column - 1);
      if (cell != null)
      {
        // The key is the cell's own row, so explicit per-cell styles from the left column win over
        // any fallback added later.
        styles.Add(cell.GetRow(), cell.ComputeIndex());
      }
    }
    // Example: rows 3 to 5, base style 2 and a cell in row 4 with style 7 gives {3:2, 4:7, 5:2}.
    if (baseStyle != -1)
    {
      for (int row = firstRow; row <= lastRow; row++)
      {
        if (styles[row] == null)
        {
          styles.Add(row, baseStyle);
        }
      }
    }
    else
    {
      // With no base style, a row gets style 15 only if some target column has a record with
      // `vlz()` true and the row's track exists without `HasTarget()`.
      for (int offset = 0; offset < count; offset++)
      {
        int targetIndex = this.cells.aogm(column + offset);
        if (targetIndex == -1)
        {
          continue;
        }
        Cell targetRecord = this.cells.aogh(targetIndex);
        if (!targetRecord.vlz())
        {
          continue;
        }
        for (int row = firstRow; row <= lastRow; row++)
        {
          if (styles[row] != null)
          {
            continue;
          }
          Track rowTrack = this.GetCellStore().ttd(row, true, false);
          if (rowTrack != null && !rowTrack.HasTarget())
          {
            styles.Add(row, 15);
          }
        }
      }
    }
    // If nothing was collected, no cells are created in the target columns.
    if (styles.Count == 0)
    {
      return;
    }
    // Every target column receives the same per-row style, and GetCellAtWithFlag supplies the cell
    // to write to.
    for (int offset = 0; offset < count; offset++)
    {
      foreach (int row in styles.Keys)
      {
        this.GetCellAtWithFlag(row, column + offset, false).SetXfIndex((int)styles[row]);
      }
    }
  }

  /// <summary>
  /// Copies styles from the row above `row` onto `count` rows starting at `row`, for columns
  /// firstColumn to lastColumn.
  /// </summary>
  private void ApplyCells(int row, int count, int firstColumn, int lastColumn)
  {
    if (row <= 0)
    {
      return;
    }
    // Slot i holds the above-row cell in column firstColumn + i, and it stays null where that row
    // has no cell.
    Cell3[] source = new Cell3[lastColumn - firstColumn + 1];
    Track above = this.GetCellStore().ttd(row - 1, true, false);
    bool aboveFormatted = false;
    if (above != null)
    {
      aboveFormatted = above.HasTarget();
      for (int index = 0; index < above.Count(); index++)
      {
        Cell3 cell = above.GetItem(index);
        if (cell.GetColumn() < firstColumn || cell.GetColumn() > lastColumn)
        {
          continue;
        }
        source[cell.GetColumn() - firstColumn] = cell;
      }
    }
    for (int offset = 0; offset < count; offset++)
    {
      Track current = this.GetCellStore().ttd(row + offset, true, false);
      bool currentFormatted = current != null && current.HasTarget();
      for (int index = 0; index < source.Length; index++)
      {
        int column = firstColumn + index;
        Cell3 cell = source[index];
        // Order of precedence: an explicit above-cell style other than -1 or 15, then the above
        // row's ItemIndex when it HasTarget, then 15 when the current row HasTarget. Otherwise the
        // cell is left untouched. When `above` is null, aboveFormatted is false, so ItemIndex is
        // never reached.
        if (cell != null && cell.StyleIndex() != -1 && cell.StyleIndex() != 15)
        {
          this.GetCellAtWithFlag(row + offset, column, false).SetXfIndex(cell.StyleIndex());
        }
        else if (aboveFormatted)
        {
          this.GetCellAtWithFlag(row + offset, column, false).SetXfIndex(above.ItemIndex());
        }
        else if (currentFormatted)
        {
          this.GetCellAtWithFlag(row + offset, column, false).SetXfIndex(15);
        }
      }
    }
  }

  internal ElementCollection2 Session
  {
    get { return this.listeners; }
  }

  public void ReplaceRange(CellRange7 range) => this.ReplaceCells(range.StartRow, range.EndRow, range.StartColumn, range.EndColumn);

  /// <summary>
  /// The four bounds are passed straight on to the store's four-argument `ttd` after validation.
  /// </summary>
  public void ReplaceCells(int firstRow, int firstColumn, int lastRow, int lastColumn)
  {
    this.Workbook.rdq().acyi();
    SpreadsheetUtilities.ValidateRangeBounds(firstRow, firstColumn, lastRow, lastColumn);
    this.GetCellStore().ttd(firstRow, firstColumn, lastRow, lastColumn);
  }

  public void ClearRange(CellRange7 range) => this.ClearCells(range.StartRow, range.EndRow, range.StartColumn, range.EndColumn);

  public void ClearCells(int firstRow, int firstColumn, int lastRow, int lastColumn)
  {
    this.Workbook.rdq().acyi();
    SpreadsheetUtilities.ValidateRangeBounds(firstRow, firstColumn, lastRow, lastColumn);
    int start = -1;
    // `start` receives the track index that the scan begins from.
    this.GetCellStore().ttd(firstRow, out start);
    for (int index = start; index < this.GetCellStore().Count; index++)
    {
      Track track = this.GetCellStore().tte(index);
      if (track.channel > lastRow)
      {
        break;
      }
      if (track.channel < firstRow)
      {
        continue;
      }
      for (int item = 0; item < track.Count(); item++)
      {
        Cell3 cell = track.GetItem(item);
        if (cell.GetColumn() < firstColumn || cell.GetColumn() > lastColumn)
        {
          continue;
        }
        // Only the string value is set to null; the cell and its style index stay.
        cell.SetStringValue(null);
      }
    }
    RecordCollection4 records = this.document.jtp();
    for (int index = 0; index < records.Count; index++)
    {
      CellContext context = records[index];
      // A record is removed only when its whole rectangle lies inside the range, and partly
      // overlapping records are kept.
      if (context.FirstRow() < firstRow || context.LastRow() > lastRow || context.FirstColumn() < firstColumn || context.LastColumn() > lastColumn)
      {
        continue;
      }
      // Decrementing after RemoveAt keeps the loop from skipping the item that shifts into this
      // slot.
      records.RemoveAt(index--);
    }
    // When `jub()` is null there are no such entries to remove.
    if (this.document.jub() == null)
    {
      return;
    }
    for (int index = 0; index < this.document.jub().Count; index++)
    {
      CellData2 data = this.document.jub()[index];
      if (data.GetRange().StartRow < firstRow || data.GetRange().EndRow < firstColumn || data.GetRange().StartColumn > lastRow || data.GetRange().EndColumn > lastColumn)
      {
        continue;
      }
      this.document.jub().aqwh(index--);
    }
  }

  public void RemoveRange(CellRange7 range)
  {
    this.RemoveCells(range.StartRow, range.EndRow, range.StartColumn, range.EndColumn);
  }

  public void RemoveCells(int firstRow, int firstColumn, int lastRow, int lastColumn)
  {
    this.Workbook.rdq().acyi();
    SpreadsheetUtilities.ValidateRangeBounds(firstRow, firstColumn, lastRow, lastColumn);
    // A -1 result means no track lies in the row span, so nothing is restyled.
    int index = this.cellBlocks.tti(firstRow, lastRow);
    if (index == -1)
    {
      return;
    }
    this.cellBlocks.ttj();
    for (; index < this.cellBlocks.Count; index++)
    {
      Track track = this.cellBlocks.tte(index);
      if (track.channel > lastRow)
      {
        return;
      }
      // An existing cell is set to 15. A missing cell is created with 15 when the row HasTarget,
      // or when the column record's style is neither 15 nor -1. Otherwise no cell is added.
      for (int column = firstColumn; column <= lastColumn; column++)
      {
        Cell3 cell = track.FindAt(column);
        if (cell != null)
        {
          cell.SetXfIndex(15);
        }
        else if (track.HasTarget())
        {
          track.GetOrAdd(column).SetXfIndex(15);
        }
        else
        {
          int recordIndex = this.cells.aogm(column);
          if (recordIndex == -1)
          {
            continue;
          }
          Cell record = this.cells.aogh(recordIndex);
          if (record.vlw() != 15 && record.vlw() != -1)
          {
            track.GetOrAdd(column).SetXfIndex(15);
          }
        }
      }
    }
  }

  public Cell3 LastCell
  {
    get { return this.FindLastCell(); }
  }

  /// <summary>
  /// Walks tracks from last to first and each track's items backwards, returning the first cell
  /// whose kind is not Blank. It returns null if every cell is blank or there are no tracks.
  /// </summary>
  public Cell3 FindLastCell()
  {
    for (int index = this.cellBlocks.Count - 1; index >= 0; index--)
    {
      Track track = this.cellBlocks.tte(index);
      for (int item = track.Count() - 1; item >= 0; item--)
      {
        Cell3 cell = track.GetItem(item);
        if (cell.ValueKind() != CellKind6.Blank)
        {
          return cell;
        }
      }
    }
    return null;
  }

  public Cell3 FirstCell
  {
    get { return this.FindFirstCell(); }
  }

  /// <summary>
  /// The mirror of FindLastCell, scanning forwards, so "first" follows track order and then item
  /// order within the track.
  /// </summary>
  public Cell3 FindFirstCell()
  {
    for (int index = 0; index < this.cellBlocks.Count; index++)
    {
      Track track = this.cellBlocks.tte(index);
      for (int item = 0; item < track.Count(); item++)
      {
        Cell3 cell = track.GetItem(item);
        if (cell.ValueKind() != CellKind6.Blank)
        {
          return cell;
        }
      }
    }
    return null;
  }

  /// <summary>
  /// Uses maxRows 65535 and maxColumns 255. Through the chain below, preserveTypes becomes true and
  /// includeHeaders false.
  /// </summary>
  public int CountMatches(DataView dataView, int firstRow, int firstColumn) => this.CountMatches(dataView, firstRow, firstColumn, 65535, 255);

  /// <summary>
  /// Like the overload above but with maxRows 1048575 and a caller-chosen preserveTypes.
  /// </summary>
  public int CountMatches(DataView dataView, int firstRow, int firstColumn, bool preserveTypes) => this.CountMatches(dataView, firstRow, firstColumn, 1048575, 255, preserveTypes);

  public int CountMatches(DataView dataView, int firstRow, int firstColumn, int maxRows, int maxColumns) => this.CountMatches(dataView, firstRow, firstColumn, maxRows, maxColumns, true);

  public int CountMatches(DataView dataView, int firstRow, int firstColumn, int maxRows, int maxColumns, bool preserveTypes) => this.CountMatches(dataView, false, firstRow, firstColumn, maxRows, maxColumns, preserveTypes);

  /// <summary>
  /// Every overload ends here, and the result is whatever WriteDataView returns for these arguments
  /// with a null final string.
  /// </summary>
  public int CountMatches(DataView dataView, bool includeHeaders, int firstRow, int firstColumn, int maxRows, int maxColumns, bool preserveTypes)
  {
    return this.WriteDataView(dataView, includeHeaders, firstRow, firstColumn, maxRows, maxColumns, preserveTypes, (string)null);
  }
}
