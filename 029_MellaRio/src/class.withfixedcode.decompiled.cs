/*
 * Evaluates formula cells on demand and uses each cell's weight byte as a state marker: 0 means
 * not yet evaluated, 1 means evaluation is in progress, and any other value means a stored result
 * can be returned. ResolveValue is the entry point. When it reaches a cell that is still at weight
 * 1 with iteration enabled, it records the cell in Index and Records, and a later visit runs
 * ResetState to re-evaluate those records until they converge. ReconcileCells evaluates cells that
 * share data with an anchor, and ProcessPending works through PendingCells, resetting weights
 * after each CalculationException.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
	internal void ReconcileCells(Cell3 anchor, Cell3 requester)
	{
		CellRange7 range = anchor.Data().GetBounds();
		for (int row = range.StartRow; row <= range.StartColumn; row++)
		{
			Track track = anchor.Workbook2().Rows().GetRow(row);
			if (track == null)
			{
				continue;
			}
			for (int column = range.EndRow; column <= range.EndColumn; column++)
			{
				Cell3 cell = track.FindAt(column);
				// Only formula cells whose data bytes equal the anchor's are evaluated here; every
				// other cell is skipped.
				if (cell == null || !cell.HasFormula() || !JaggedArrayZalnenor.BytesEqual(cell.GetData(), anchor.GetData()))
				{
					continue;
				}
				// A cell that has already been started or finished ends the scan of the current
				// row only, not of the whole range.
				if (cell.Weight() != 0)
				{
					break;
				}
				// The cell is marked in progress before parsing, so a re-entrant reference to it
				// during Evaluate sees weight 1.
				cell.Weight((byte)1);
				FormulaNode2 node = Context.Engine().Codec().ParseCellFormula(cell);
				if (HasPending && Context.Engine().Codec().HasExtendedStorage())
				{
					node = null;
				}
				if (node == null)
				{
					cell.Weight((byte)2);
				}
				else
				{
					object value = Evaluate(node, cell);
					// Enabled is set by ResolveValue when the cell joins an iteration cycle;
					// outside ResetState the cell is only marked done and its value is left to the
					// iteration.
					if (cell.Enabled() & !Suspended)
					{
						cell.Enabled(false);
						cell.Weight((byte)2);
					}
					else
					{
						cell.ApplyValue(value, (byte)2);
					}
				}
				// The scan stops once the requesting cell has been handled.
				if (cell == requester)
				{
					return;
				}
			}
		}
	}

	private void ResetState()
	{
		// Suspended stays true for the whole loop, so nested ResolveValue calls return recorded
		// values instead of starting another ResetState.
		Suspended = true;
		// Records appended during the iterations fall at or beyond this count; only those are
		// disabled afterwards.
		int recordCount = Records.Count;
		for (int iteration = 0; iteration < Context.BookModel().MaxIterations(); iteration++)
		{
			bool converged = true;
			for (int i = 0; i < Records.Count; i++)
			{
				CellState state = (CellState)Records[i];
				object value = Evaluate(state.Style, state.Owner);
				object result = ValueComparer.Compare(value, state.Value, RecordTableEnumerator.b("", 2), Context.BookModel().MaxChange());
				// A record counts as converged only when the comparer returns boolean true, and
				// every record is still reassigned on each pass.
				if (!(result is bool && (bool)result))
				{
					converged = false;
				}
				state.Value = value;
				state.Owner.ApplyValue(value, (byte)2);
			}
			if (converged)
			{
				break;
			}
		}
		for (int i = 0; i < Entries.Count; i++)
		{
			((SerializationState)Entries[i]).IsHidden = false;
		}
		for (int i = recordCount; i < Records.Count; i++)
		{
			((CellState)Records[i]).Owner.Enabled(false);
		}
		// Both collections are emptied rather than replaced, so Lookup keeps returning the same
		// instances.
		Index.Clear();
		Records.Clear();
		Suspended = false;
	}

	internal object ResolveValue(Cell3 cell)
	{
		if (!cell.HasFormula())
		{
			return cell.Resolve();
		}
		byte weight = cell.Weight();
		// Weight 1 means this cell was reached again while its own evaluation is still running.
		if (weight == 1)
		{
			if (!Context.BookModel().IterationEnabled())
			{
				cell.Weight((byte)2);
				if (!HasPending)
				{
					return ErrorValue2.DivideByZero;
				}
				cell.Enabled(true);
				return cell.Value2();
			}
			// The key joins the sheet name and the address, so cells at the same address on
			// different sheets get separate records.
			string key = cell.Workbook2().Worksheet().Name() + RecordTableEnumerator.b("", 17) + cell.Address();
			if (Lookup()[key] == null)
			{
				FormulaNode2 node = Context.Engine().Codec().ParseCellFormula(cell);
				CellState state = new CellState();
				state.Style = node;
				state.Index = 1;
				state.Value = cell.Value2();
				state.IsDirty = false;
				// Level stores how many records Index held when this cell joined.
				state.Level = Index.Count;
				state.Owner = cell;
				cell.Enabled(true);
				Lookup()[key] = state;
				Records.Add(state);
				Evaluate(node, cell);
				return cell.Resolve();
			}
			CellState existing = (CellState)Lookup()[key];
			// A second visit to a recorded cell starts the iteration, unless the iteration is
			// already running.
			if (!Suspended)
			{
				ResetState();
			}
			return existing.Value;
		}
		if (weight != 0)
		{
			return cell.Resolve();
		}
		if (cell.GetData() != null && Context.Engine().Codec().MatchesCellToken((byte)1, cell.GetData()))
		{
			Cell3 anchor = cell.ResolveCell();
			if (anchor != null && anchor.Weight() == 0 && anchor.Data() != null && !anchor.Data().IsEmpty())
			{
				ReconcileCells(anchor, cell);
			}
		}
		// This is checked again because ReconcileCells may already have evaluated this cell.
		if (cell.Weight() != 0)
		{
			return cell.Resolve();
		}
		cell.Weight((byte)1);
		FormulaNode2 formula = Context.Engine().Codec().ParseCellFormula(cell);
		if (HasPending && Context.Engine().Codec().HasExtendedStorage())
		{
			formula = null;
		}
		if (formula == null)
		{
			cell.Weight((byte)2);
			return cell.Value2();
		}
		object result = Evaluate(formula, cell);
		if (cell.Enabled() & !Suspended)
		{
			cell.Enabled(false);
			cell.Weight((byte)2);
			return cell.Resolve();
		}
		if (cell.HasSharedFormula())
		{
			FormulaCodec.FillArrayRange(result, cell);
		}
		else
		{
			cell.ApplyValue(result, (byte)2);
		}
		// Null and array results are read back from the cell through Resolve.
		if (result == null || result is Array)
		{
			return cell.Resolve();
		}
		return result;
	}

	internal Hashtable Lookup()
	{
		// Records is created together with Index, so code must call Lookup before it touches
		// Records.
		if (Index == null)
		{
			Index = new Hashtable();
			Records = new ArrayList();
		}
		return Index;
	}

	internal void ProcessPending()
	{
		bool resetNeeded = true;
		// Budget gains one allotment per call plus one per caught exception, and at the end it is
		// reset to a single allotment.
		Budget += Context.BookModel().IterationBudget();
		while (PendingCells.Count > 0)
		{
			if (resetNeeded)
			{
				// Finished cells (weight 2) are dropped and all other cells go back to 0; i--
				// keeps the index on the element that shifted down.
				for (int i = 0; i < PendingCells.Count; i++)
				{
					Cell3 pending = (Cell3)PendingCells[i];
					if (pending.Weight() == 2)
					{
						PendingCells.RemoveAt(i--);
					}
					else
					{
						pending.Weight((byte)0);
					}
				}
				resetNeeded = false;
				if (PendingCells.Count == 0)
				{
					break;
				}
			}
			try
			{
				// Cells are taken from the end, so the list behaves as a stack.
				Cell3 cell = (Cell3)PendingCells[PendingCells.Count - 1];
				PendingCells.RemoveAt(PendingCells.Count - 1);
				ResolveValue(cell);
			}
			catch (CalculationException)
			{
				resetNeeded = true;
				Budget += Context.BookModel().IterationBudget();
			}
		}
		Budget = Context.BookModel().IterationBudget();
	}
}
