/*
 * Evaluates formula cells on demand and records each cell's progress in Weight: 0 not yet
 * evaluated, 1 under evaluation, 2 finished. ProcessPending drains the pending list through
 * ResolveCell. ResolveCell may first let MergeRecords evaluate sibling cells with the same formula
 * bytes, then parses and evaluates the cell itself. Re-entering a cell whose Weight is 1 goes to
 * ResolveCircular, which registers it in the shared Cache, and FlushEntries then iterates all
 * registered cells until their values settle.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Evaluates, in scan order, the cells of the owner's range whose formula bytes equal the
	/// owner's, and stops once target is done. While it runs, ArrayState is 1, so ResolveCell
	/// starts no nested merge of this owner.
	/// </summary>
	internal void MergeRecords(Cell3 cell, Cell3 target)
	{
		CellRange7 range = cell.Data.ArrayRange;
		cell.Data.ArrayState = 1;
		// True scans from the high bounds down; false scans from the low bounds up.
		bool reversed = RecordRewriter.ScanBounded(cell.Data.Tokens, -1, -1, cell.GetRow(), cell.GetColumn(), range);
		if (reversed)
		{
			for (int row = range.StartColumn; row >= range.StartRow; row--)
			{
				Track track = cell.Workbook2.Rows.GetTrack(row);
				if (track == null)
				{
					continue;
				}
				for (int column = range.EndColumn; column >= range.EndRow; column--)
				{
					Cell3 member = track.FindAt(column);
					if (member == null || !member.HasFormula || !JaggedArrayZalnenor.BytesEqual(member.GetData(), cell.GetData()))
					{
						continue;
					}
					// A member that is already started or finished ends only this row's scan; the
					// outer loop goes on to the next row.
					if (member.Weight != 0)
					{
						break;
					}
					member.Weight = 1;
					FormulaNode2 formula = Context2.Engine.FormulaCodec.ParseCellFormula(member);
					if (formula == null)
					{
						member.Weight = 2;
					}
					else
					{
						object value = Evaluate(formula, member);
						member.ApplyValue(value, 2);
					}
					// Reaching target resets ArrayState to 0 so later requests can merge again; a
					// full scan without reaching it leaves ArrayState at 2.
					if ((object)member == (object)target)
					{
						cell.Data.ArrayState = 0;
						return;
					}
				}
			}
		}
		else
		{
			for (int row = range.StartRow; row <= range.StartColumn; row++)
			{
				Track track = cell.Workbook2.Rows.GetTrack(row);
				if (track == null)
				{
					continue;
				}
				for (int column = range.EndRow; column <= range.EndColumn; column++)
				{
					Cell3 member = track.FindAt(column);
					if (member == null || !member.HasFormula || !JaggedArrayZalnenor.BytesEqual(member.GetData(), cell.GetData()))
					{
						continue;
					}
					if (member.Weight != 0)
					{
						break;
					}
					member.Weight = 1;
					FormulaNode2 formula = Context2.Engine.FormulaCodec.ParseCellFormula(member);
					if (formula == null)
					{
						member.Weight = 2;
					}
					else
					{
						object value = Evaluate(formula, member);
						member.ApplyValue(value, 2);
					}
					if ((object)member == (object)target)
					{
						cell.Data.ArrayState = 0;
						return;
					}
				}
			}
		}
		cell.Data.ArrayState = 2;
	}

	/// <summary>
	/// Level is registration order, so the array lists cells as they joined the cycle. Passes
	/// repeat up to MaxIterations, and a pass counts as converged only if every new value is within
	/// MaxChange of the previous one.
	/// </summary>
	private void FlushEntries()
	{
		IsDirty = true;
		CellState[] array = new CellState[Cache.Count];
		IEnumerator enumerator = Cache.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			CellState state = (CellState)enumerator.Current;
			array[state.Level] = state;
			state.Owner.Weight = 2;
		}
		for (int iteration = 0; iteration < Context2.BookModel.MaxIterations; iteration++)
		{
			bool converged = true;
			for (int i = 0; i < array.Length; i++)
			{
				CellState entry = array[i];
				object value = Evaluate(entry.Style, entry.Owner);
				object result = ValueComparer.AreClose(value, entry.Value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), Context2.BookModel.MaxChange);
				if (!(result is bool) || !(bool)result)
				{
					converged = false;
				}
				entry.Value = value;
				entry.Owner.ApplyValue(value, 2);
			}
			if (converged)
			{
				break;
			}
		}
		for (int i = 0; i < array.Length; i++)
		{
			// Enabled tells a ResolveCell still on the stack for this cell that the flush already
			// set its value.
			array[i].Owner.Enabled = true;
		}
		Cache.Clear();
		IsDirty = false;
	}

	internal object ResolveCell(Cell3 cell)
	{
		if (!cell.HasFormula)
		{
			return cell.Resolve();
		}
		// Weight 1 means the cell is re-entered during its own evaluation, which makes it
		// circular; 2 means its value is final.
		switch (cell.Weight)
		{
		case 0:
			break;
		case 1:
			return ResolveCircular(cell);
		default:
			return cell.Resolve();
		}
		// Before this cell is evaluated, its owner's range is evaluated, unless the owner is
		// weighted, shared or has a nonzero ArrayState.
		if (cell.GetData() != null && Context2.Engine.FormulaCodec.MatchesCellToken((byte)1, cell.GetData()))
		{
			Cell3 owner = cell.ResolveCell();
			if (owner != null && owner.Weight == 0 && owner.Data != null && !owner.Data.IsShared && owner.Data.ArrayState == 0)
			{
				MergeRecords(owner, cell);
			}
		}
		// MergeRecords may already have evaluated this cell.
		if (cell.Weight != 0)
		{
			return cell.Resolve();
		}
		cell.Weight = 1;
		FormulaNode2 formula = Context2.Engine.FormulaCodec.ParseCellFormula(cell);
		if (formula == null)
		{
			cell.Weight = 2;
			return cell.Value2;
		}
		object value = Evaluate(formula, cell);
		// A flush during Evaluate already applied the iterated value, so this result is discarded.
		if (cell.Enabled)
		{
			cell.Enabled = false;
			cell.Weight = 2;
			return cell.Resolve();
		}
		if (cell.HasSharedFormula)
		{
			FormulaCodec.FillArrayRange(value, cell);
		}
		else
		{
			cell.ApplyValue(value, 2);
		}
		if (value == null || value is Array)
		{
			return cell.Resolve();
		}
		return value;
	}

	private object ResolveCircular(Cell3 cell)
	{
		// With iteration off, a cycle yields ErrorValue.Div0 and the cell is marked finished.
		if (!Context2.BookModel.IterationEnabled)
		{
			cell.Weight = 2;
			return ErrorValue.Div0;
		}
		string key = cell.Workbook2.Worksheet.Name + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + cell.Address;
		// A revisit closes the cycle. The first revisit outside a flush runs FlushEntries, which
		// updates cached.Value in place.
		if (EntryTable[key] != null)
		{
			CellState cached = (CellState)EntryTable[key];
			if (!IsDirty)
			{
				FlushEntries();
			}
			return cached.Value;
		}
		CellState state = new CellState();
		FormulaNode2 formula = Context2.Engine.FormulaCodec.ParseCellFormula(cell);
		state.Style = formula;
		state.Index = 1;
		state.Value = cell.Value2;
		state.IsDirty = false;
		// Levels run 0, 1, 2 in joining order, seeded with the cell's current Value2.
		state.Level = Cache.Count;
		state.Owner = cell;
		EntryTable[key] = state;
		Evaluate(formula, cell);
		return cell.Resolve();
	}

	/// <summary>
	/// Creates Cache lazily; FlushEntries relies on it existing through this getter.
	/// </summary>
	internal Hashtable EntryTable
	{
		get
		{
			if (Cache == null)
			{
				Cache = new Hashtable();
			}
			return Cache;
		}
	}

	internal void ProcessPending()
	{
		bool rescan = true;
		// Version changes while the list is processed and is set back to Revision at the end.
		Version += Context2.BookModel.Revision;
		while (Entries.Count > 0)
		{
			if (rescan)
			{
				// After a CalculationException, finished cells leave the list and the rest reset
				// to 0 so they are evaluated again.
				for (int i = 0; i < Entries.Count; i++)
				{
					Cell3 pending = (Cell3)Entries[i];
					if (pending.Weight == 2)
					{
						Entries.RemoveAt(i--);
					}
					else
					{
						pending.Weight = 0;
					}
				}
				rescan = false;
			}
			try
			{
				// Cells are taken from the end, last in first out.
				Cell3 cell = (Cell3)Entries[Entries.Count - 1];
				Entries.RemoveAt(Entries.Count - 1);
				ResolveCell(cell);
			}
			catch (CalculationException)
			{
				rescan = true;
				Version += Context2.BookModel.Revision;
			}
		}
		Version = Context2.BookModel.Revision;
	}
}
