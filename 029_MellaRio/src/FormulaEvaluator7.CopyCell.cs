/*
 * Evaluates cell formulas on demand, using a per-cell mode: 0 triggers evaluation, 1 is set while
 * the formula runs, and 2 once it is done. A request for a cell already in mode 1 is a circular
 * reference. When xjc() allows it, such cycles are registered as cache entries and ResetEntries
 * re-resolves them until they settle; otherwise the cell gets a divide-by-zero error or its stored
 * value. FlushPending drains a stack of pending cells through GetCellValue, and CopyCell evaluates
 * the cells in a source's range that share its raw data.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator7
{
    internal void CopyCell(
      Cell source,
      Cell target)
    {
      // Scans every x and y within the source's bounds in order, so matching cells before the
      // target are computed first.
      RangeBounds bounds = source.Handle().abqw();
      for (int x = bounds.FirstX; x <= bounds.LastX; ++x)
      {
        Track track = source.Context().aecs().EnsureBlock(x);
        if (track == null)
          continue;
        for (int y = bounds.FirstY; y <= bounds.LastY; ++y)
        {
          Cell cell = track.FindEventAtOrAfter(y);
          if (cell == null || !cell.IsRecord() || !JaggedArrayMath.BytesEqual(cell.RawData(), source.RawData()))
            continue;
          // A matching cell that is already in progress or done ends the scan of this x.
          if (cell.Mode() != 0)
            break;
          cell.SetMode(1);
          DocumentNode formula = this.Context.Sheets().rhn().ParseCellFormula(cell);
          // With KeepCache set and the store ready, the formula is dropped, so the cell keeps its
          // stored value and is marked done.
          if (this.KeepCache && this.Context.Sheets().rhn().IsStoreReady)
            formula = null;
          if (formula == null)
          {
            cell.SetMode(2);
          }
          else
          {
            object value = this.ResolveValue(formula, cell);
            // A cell locked by the cycle branch of GetCellValue, outside recalculation, is
            // unlocked and keeps its stored value instead of the new result.
            if (cell.Locked & !this.IsRecalculating)
            {
              cell.Locked = false;
              cell.SetMode(2);
            }
            else
              cell.ApplyValue(value, 2);
          }
          // Stops once the target has been evaluated, leaving later cells untouched.
          if (ReferenceEquals(cell, target))
            return;
        }
      }
    }

    /// <summary>
    /// Each pass re-resolves every entry and writes the result back, for at most xje() passes,
    /// ending early once every comparison returns true.
    /// </summary>
    private void ResetEntries()
    {
      this.IsRecalculating = true;
      // Entries added during the passes start at initialCount, and only those are unlocked
      // afterwards.
      int initialCount = this.EntryList.Count;
      for (int pass = 0; pass < this.Context.Document().xje(); ++pass)
      {
        bool converged = true;
        for (int index = 0; index < this.EntryList.Count; ++index)
        {
          CacheEntry entry = (CacheEntry) this.EntryList[index];
          object value = this.ResolveValue(entry.owner, entry.cell);
          object comparison = CriteriaEvaluator.CompareObjectsDefault(value, entry.value, "WebServerIsDown", this.Context.Document().xip());
          // Any result other than boolean true, including a non-bool one, counts as a change and
          // forces another pass.
          if (!(comparison is bool) || !(bool) comparison)
            converged = false;
          entry.value = value;
          entry.cell.ApplyValue(value, 2);
        }
        if (converged)
          break;
      }
      for (int index = 0; index < this.pendingItems.Count; ++index)
        ((CachedRange) this.pendingItems[index]).IsHidden = false;
      for (int index = initialCount; index < this.EntryList.Count; ++index)
        ((CacheEntry) this.EntryList[index]).cell.Locked = false;
      // Clearing both collections and IsRecalculating lets a later cycle start fresh and trigger
      // its own reset.
      this.entryMap.Clear();
      this.EntryList.Clear();
      this.IsRecalculating = false;
    }

    internal object GetCellValue(Cell cell)
    {
      if (!cell.IsRecord())
        return cell.ConvertValue();
      byte mode = cell.Mode();
      switch (mode)
      {
        case 0:
        {
          // For a cell whose raw data carries the marker, the resolved source's range is evaluated
          // first, which may already finish this cell.
          if (cell.RawData() != null && this.Context.Sheets().rhn().CheckRecordMarker(1, cell.RawData()))
          {
            Cell source = cell.ResolveCell();
            if (source != null && source.Mode() == 0 && source.Handle() != null && !source.Handle().abqx())
              this.CopyCell(source, cell);
          }
          if (cell.Mode() != 0)
            return cell.ConvertValue();
          cell.SetMode(1);
          DocumentNode formula = this.Context.Sheets().rhn().ParseCellFormula(cell);
          if (this.KeepCache && this.Context.Sheets().rhn().IsStoreReady)
            formula = null;
          if (formula == null)
          {
            cell.SetMode(2);
            return cell.ComputedValue;
          }
          object value = this.ResolveValue(formula, cell);
          if (cell.Locked & !this.IsRecalculating)
          {
            cell.Locked = false;
            cell.SetMode(2);
            return cell.ConvertValue();
          }
          if (cell.HasData())
            CellFormulaCodec.FillRangeValues(value, cell);
          else
            cell.ApplyValue(value, 2);
          // Null and array results are returned as the cell's converted content instead of as the
          // raw value.
          if (value == null || value is Array)
            return cell.ConvertValue();
          return value;
        }
        case 1:
        {
          if (!this.Context.Document().xjc())
          {
            cell.SetMode(2);
            // Without KeepCache the cycle yields a divide-by-zero error; with it, the cell is
            // locked and its stored value used.
            if (!this.KeepCache)
              return ErrorValue2.DivideByZero;
            cell.Locked = true;
            return cell.ComputedValue;
          }
          // Joining the context's jvp() value and the address with "!" keeps the same address in
          // different contexts apart.
          string key = cell.Context().aect().jvp() + "!" + cell.Address();
          if (this.EntryMap[key] == null)
          {
            CacheEntry created = new CacheEntry();
            DocumentNode owner = this.Context.Sheets().rhn().ParseCellFormula(cell);
            created.owner = owner;
            created.count = 1;
            created.value = cell.ComputedValue;
            created.dirty = false;
            // version takes the map's count before insertion, so the first entry gets 0.
            created.version = this.entryMap.Count;
            created.cell = cell;
            cell.Locked = true;
            this.EntryMap[(object) key] = (object) created;
            this.EntryList.Add(created);
            this.ResolveValue(owner, cell);
            return cell.ConvertValue();
          }
          CacheEntry entry = (CacheEntry) this.EntryMap[key];
          // A repeated hit on a registered cell runs the iteration unless one is already running.
          if (!this.IsRecalculating)
            this.ResetEntries();
          return entry.value;
        }
        default:
          return cell.ConvertValue();
      }
    }

    /// <summary>
    /// Creates the map and EntryList together, so EntryList exists whenever the map does.
    /// </summary>
    internal Hashtable EntryMap
    {
      get
      {
        if (this.entryMap == null)
        {
          this.entryMap = new Hashtable();
          this.EntryList = new ArrayList();
        }
        return this.entryMap;
      }
    }

    internal void FlushPending()
    {
      bool resetNeeded = true;
      this.byteCount += this.Context.Document().xjj();
      while (this.pendingStack.Count > 0)
      {
        if (resetNeeded)
        {
          // Done cells are dropped and the rest reset to mode 0; index-- keeps the element shifted
          // into the removed slot from being skipped.
          for (int index = 0; index < this.pendingStack.Count; ++index)
          {
            Cell pending = (Cell) this.pendingStack[index];
            if (pending.Mode() == 2)
              this.pendingStack.RemoveAt(index--);
            else
              pending.SetMode(0);
          }
          resetNeeded = false;
          if (this.pendingStack.Count == 0)
            break;
        }
        try
        {
          // Takes cells from the top of the stack, last in first out.
          Cell cell = (Cell) this.pendingStack[this.pendingStack.Count - 1];
          this.pendingStack.RemoveAt(this.pendingStack.Count - 1);
          this.GetCellValue(cell);
        }
        catch (RecordParseException)
        {
          // A parse failure forces another reset pass before the next cell is taken.
          resetNeeded = true;
          this.byteCount += this.Context.Document().xjj();
        }
      }
      // Assigned rather than added, so the running total ends at xjj().
      this.byteCount = this.Context.Document().xjj();
    }
}
