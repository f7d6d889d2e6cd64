/*
 * Evaluates formula cells on demand and tracks each cell's mode: 0 pending, 1 in progress, 2 done.
 * WriteRecord is the entry point. It first lets ReconcileRecords evaluate the other records that
 * share this cell's raw data and resolved owner. When evaluation re-enters a cell that is still in
 * progress, it either returns an error or collects the cell into Entries, and WriteEntries then
 * iterates those cells until their values settle. DrainPending works through PendingItems by
 * calling WriteRecord on each.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Walks the owner's bounds column by column and evaluates every record whose raw data matches
	/// the owner's, stopping as soon as stopCell is done. Category is 1 while the walk runs, 0 if
	/// it stopped at stopCell, and 2 if it covered the whole range.
	/// </summary>
	internal void ReconcileRecords(Cell cell, Cell stopCell)
	{
		RangeBounds bounds = cell.Handle().abqw();
		cell.Handle().Category = 1;
		// A true result from ValidateEntries reverses the walk, so it starts from the last column
		// and last row.
		bool reversed = RecordPatcher.ValidateEntries(cell.Handle().abqy(), -1, -1, cell.Row(), cell.Column(), bounds);
		if (!reversed)
		{
			for (int x = bounds.FirstX; x <= bounds.LastX; x++)
			{
				Track track = cell.Context().aecs().EnsureBlock(x);
				if (track == null)
				{
					continue;
				}
				for (int y = bounds.FirstY; y <= bounds.LastY; y++)
				{
					Cell current = track.FindEventAtOrAfter(y);
					if (current == null || !current.IsRecord() || !JaggedArrayMath.BytesEqual(current.RawData(), cell.RawData()))
					{
						continue;
					}
					// A cell that is already in progress or done ends only this column's walk, and
					// the loop moves on to the next x.
					if (current.Mode() != 0)
					{
						break;
					}
					current.SetMode(1);
					DocumentNode node = Context.Sheets().rhn().ParseCellFormula(current);
					if (node == null)
					{
						current.SetMode(2);
					}
					else
					{
						object value = EvaluateToken(node, current);
						current.ApplyValue(value, 2);
					}
					if ((object)current == (object)stopCell)
					{
						cell.Handle().Category = 0;
						return;
					}
				}
			}
		}
		else
		{
			for (int x = bounds.LastX; x >= bounds.FirstX; x--)
			{
				Track track = cell.Context().aecs().EnsureBlock(x);
				if (track == null)
				{
					continue;
				}
				for (int y = bounds.LastY; y >= bounds.FirstY; y--)
				{
					Cell current = track.FindEventAtOrAfter(y);
					if (current == null || !current.IsRecord() || !JaggedArrayMath.BytesEqual(current.RawData(), cell.RawData()))
					{
						continue;
					}
					if (current.Mode() != 0)
					{
						break;
					}
					current.SetMode(1);
					DocumentNode node = Context.Sheets().rhn().ParseCellFormula(current);
					if (node == null)
					{
						current.SetMode(2);
					}
					else
					{
						object value = EvaluateToken(node, current);
						current.ApplyValue(value, 2);
					}
					if ((object)current == (object)stopCell)
					{
						cell.Handle().Category = 0;
						return;
					}
				}
			}
		}
		cell.Handle().Category = 2;
	}

	private void WriteEntries()
	{
		IsDirty = true;
		CacheEntry[] entries = new CacheEntry[EntryTable.Count];
		IEnumerator enumerator = EntryTable.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			CacheEntry entry = (CacheEntry)enumerator.Current;
			// Each entry's version was set to EntryTable.Count when it was inserted, so versions
			// run from 0 to Count-1 and each one fills exactly one slot.
			entries[entry.version] = entry;
			// Marking every cell done makes nested reads return the current value instead of
			// re-entering the cycle.
			entry.cell.SetMode(2);
		}
		// Runs full passes up to xje() times and stops early once a pass leaves every value equal
		// to the one before it.
		for (int pass = 0; pass < Context.Document().xje(); pass++)
		{
			bool stable = true;
			for (int i = 0; i < entries.Length; i++)
			{
				CacheEntry entry = entries[i];
				object value = EvaluateToken(entry.owner, entry.cell);
				object same = CriteriaEvaluator.CompareObjectsDefault(value, entry.value, RecordTableEnumerator.b("", 17), Context.Document().xip());
				// Any result other than a boolean true counts as a change.
				if (same == null || !(same is bool) || !(bool)same)
				{
					stable = false;
				}
				entry.value = value;
				entry.cell.ApplyValue(value, 2);
			}
			if (stable)
			{
				break;
			}
		}
		for (int i = 0; i < entries.Length; i++)
		{
			// Locked tells the outer WriteRecord frames of these cells to drop the value they
			// computed and keep the one set here.
			entries[i].cell.Locked = true;
		}
		EntryTable.Clear();
		IsDirty = false;
	}

	internal object WriteRecord(Cell cell)
	{
		if (!cell.IsRecord())
		{
			return cell.ConvertValue();
		}
		byte mode = cell.Mode();
		if (mode == 0)
		{
			// For a cell whose raw data carries marker 1, the resolved owner's range is evaluated
			// first, up to this cell. This is skipped if the owner is already evaluating or
			// evaluated, if abqx() holds, or if the owner's Category is nonzero.
			if (cell.RawData() != null && Context.Sheets().rhn().CheckRecordMarker(1, cell.RawData()))
			{
				Cell owner = cell.ResolveCell();
				if (owner != null && owner.Mode() == 0 && owner.Handle() != null && !owner.Handle().abqx() && owner.Handle().Category == 0)
				{
					ReconcileRecords(owner, cell);
				}
			}
			// ReconcileRecords may already have evaluated this cell.
			if (cell.Mode() != 0)
			{
				return cell.ConvertValue();
			}
			cell.SetMode(1);
			DocumentNode node = Context.Sheets().rhn().ParseCellFormula(cell);
			if (node == null)
			{
				cell.SetMode(2);
				return cell.ComputedValue();
			}
			object value = EvaluateToken(node, cell);
			// Locked is set when WriteEntries resolved this cell during the nested evaluation, so
			// the iterated value wins.
			if (cell.Locked)
			{
				cell.Locked = false;
				cell.SetMode(2);
				return cell.ConvertValue();
			}
			if (cell.HasData())
			{
				CellFormulaCodec.FillRangeValues(value, cell);
			}
			else
			{
				cell.ApplyValue(value, 2);
			}
			// Null and array results are returned as the stored, converted value rather than as
			// the raw result.
			if (value == null || value is Array)
			{
				return cell.ConvertValue();
			}
			return value;
		}
		else if (mode == 1)
		{
			// Mode 1 means the cell's formula reached itself again. When xjc() is false, the cycle
			// yields ErrorValue2.Div0.
			if (!Context.Document().xjc())
			{
				cell.SetMode(2);
				return ErrorValue2.Div0;
			}
			string key = cell.Context().aect().jvp() + RecordTableEnumerator.b("", 18) + cell.Address();
			// On the first re-entry, the value computed so far is recorded and the formula is
			// evaluated once more so that the other cells in the cycle are collected. The inner
			// re-entry of this cell then takes the cached branch below.
			if (Entries[key] == null)
			{
				CacheEntry entry = new CacheEntry();
				DocumentNode node = Context.Sheets().rhn().ParseCellFormula(cell);
				entry.owner = node;
				entry.count = 1;
				entry.value = cell.ComputedValue();
				entry.dirty = false;
				// Reading Entries above has already created EntryTable, so Count is valid here and
				// gives the next free version.
				entry.version = EntryTable.Count;
				entry.cell = cell;
				Entries[key] = entry;
				EvaluateToken(node, cell);
				return cell.ConvertValue();
			}
			CacheEntry cached = (CacheEntry)Entries[key];
			// A later re-entry runs the iteration unless WriteEntries is already running.
			if (!IsDirty)
			{
				WriteEntries();
			}
			return cached.value;
		}
		return cell.ConvertValue();
	}

	internal Hashtable Entries
	{
		get
		{
			if (EntryTable == null)
			{
				EntryTable = new Hashtable();
			}
			return EntryTable;
		}
	}

	internal void DrainPending()
	{
		bool rescan = true;
		Offset += Context.Document().xjj();
		while (PendingItems.Count > 0)
		{
			if (rescan)
			{
				// A rescan drops finished cells and resets the rest to pending, including any left
				// in progress by an interrupted evaluation. The i-- keeps the index on the element
				// that shifted into the removed slot.
				for (int i = 0; i < PendingItems.Count; i++)
				{
					Cell cell = (Cell)PendingItems[i];
					if (cell.Mode() != 2)
					{
						cell.SetMode(0);
					}
					else
					{
						PendingItems.RemoveAt(i--);
					}
				}
				rescan = false;
			}
			try
			{
				// Items are popped from the end, so the list is worked last in, first out.
				Cell last = (Cell)PendingItems[PendingItems.Count - 1];
				PendingItems.RemoveAt(PendingItems.Count - 1);
				WriteRecord(last);
			}
			catch (RecordParseException)
			{
				// A parse failure forces a rescan before the next pop and advances Offset by
				// another xjj() step.
				rescan = true;
				Offset += Context.Document().xjj();
			}
		}
		// Once the list is empty, Offset goes back to a single xjj() step.
		Offset = Context.Document().xjj();
	}
}
