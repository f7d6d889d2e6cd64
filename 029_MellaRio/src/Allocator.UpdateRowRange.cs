/*
 * Propagates a row span change through one sheet's dependent structures and, when asked, through
 * the cell records and child collections of the other sheets in the same context. UpdateRowRange
 * and RemoveRowRange first change this sheet through ResizeSpans or RemoveRows. When their flag is
 * set, they walk every block and cell of each sheet except the one at index owner.Count(), passing
 * owner as the changed sheet. RemoveRows goes through PublishRowChange, which clamps the count and
 * then updates each dependent collection in a fixed sequence. The two private helpers copy values
 * taken from position A_0 - 1 into positions A_0 through A_0 + A_1 - 1.
 */
using System;
using System.Collections;

internal partial class Allocator : IEnumerable
{
	/// <summary>
	/// Local spans are resized before the cross-sheet pass, and with A_2 false only this sheet
	/// changes. RefreshRow below also resizes spans, but it skips the aday call and never visits
	/// other sheets.
	/// </summary>
	public void UpdateRowRange(int A_0, int A_1, bool A_2)
	{
		Context().rgl().aday();
		ResizeSpans(A_0, A_1);
		if (A_2)
		{
			// kly runs once with rgu() and owner.Count() before any sheet is visited. The loop
			// then skips the entry whose index equals owner.Count().
			Context().rgr().kly(Context().rgu(), owner.Count());
			for (int l = 0; l < Context().Count; l++)
			{
				if (l == owner.Count())
				{
					continue;
				}
				Worksheet2 sheet = Context().rgm(l);
				Allocator SpreadSheet = sheet.Context();
				for (int j = 0; j < SpreadSheet.Cells().Count; j++)
				{
					Track WorkbookRange = SpreadSheet.Cells().BlockAt(j);
					for (int k = 0; k < WorkbookRange.Count(); k++)
					{
						Cell WorksheetRange = WorkbookRange.GetEvent(k);
						// Only record cells are shifted. Locked ones get RefreshSharedFormulas
						// before ShiftColumns, in that order.
						if (WorksheetRange.IsRecord())
						{
							if (WorksheetRange.IsLocked())
							{
								WorksheetRange.RefreshSharedFormulas();
							}
							WorksheetRange.ShiftColumns(A_0, A_1, owner, false);
						}
					}
				}
				// Child collections are only touched when they are non-empty.
				if (sheet.Children().Count > 0)
				{
					sheet.Children().ExportImageBlocks(A_0, A_1, owner, false);
				}
			}
		}
	}

	public void UpdateRow(int A_0, bool A_1)
	{
		UpdateRowRange(A_0, 1, A_1);
	}

	public void RefreshRow(int A_0)
	{
		ResizeSpans(A_0, 1);
	}

	/// <summary>
	/// Follows the same walk as UpdateRowRange, but starts with RemoveRows and calls ShiftRows and
	/// ExportImages in place of ShiftColumns and ExportImageBlocks.
	/// </summary>
	public void RemoveRowRange(int A_0, int A_1, bool A_2)
	{
		RemoveRows(A_0, A_1);
		if (A_2)
		{
			Context().rgr().kly(Context().rgu(), owner.Count());
			for (int l = 0; l < Context().Count; l++)
			{
				if (l == owner.Count())
				{
					continue;
				}
				Worksheet2 sheet = Context().rgm(l);
				Allocator SpreadSheet2 = sheet.Context();
				for (int m = 0; m < SpreadSheet2.Cells().Count; m++)
				{
					Track WorkbookRange2 = SpreadSheet2.Cells().BlockAt(m);
					for (int n = 0; n < WorkbookRange2.Count(); n++)
					{
						Cell WorksheetRange2 = WorkbookRange2.GetEvent(n);
						if (WorksheetRange2.IsRecord())
						{
							if (WorksheetRange2.IsLocked())
							{
								WorksheetRange2.RefreshSharedFormulas();
							}
							WorksheetRange2.ShiftRows(A_0, A_1, owner, false);
						}
					}
				}
				if (sheet.Children().Count > 0)
				{
					sheet.Children().ExportImages(A_0, A_1, owner, false);
				}
			}
		}
	}

	public void RemoveRows(int A_0, int A_1)
	{
		PublishRowChange(A_0, A_1, null);
	}

	internal void PublishRowChange(int A_0, int A_1, ChangeContext A_2)
	{
		// A null A_2 is replaced with a fresh ChangeContext, so WriteRowRecords always receives a
		// non-null one.
		if (A_2 == null)
		{
			A_2 = new ChangeContext();
		}
		Context().rgl().aday();
		SpreadsheetUtilities.ValidateRowIndex(A_0);
		// Clamps the span so it ends at 1048575. For example, A_0 = 1048570 and A_1 = 10 give
		// 1048580, so A_1 becomes 6. A count of zero then returns before any collection changes.
		if (A_0 + A_1 > 1048575)
		{
			A_1 = 1048575 - A_0 + 1;
		}
		if (A_1 == 0)
		{
			return;
		}
		aeca.WriteRowRecords(A_0, A_1, A_2);
		Context().rft().FillRange(owner.Count(), A_0, A_1);
		owner.Pictures?.ShiftCells(A_0, A_1);
		// The optional collections below are only updated when they exist and are non-empty, while
		// the unguarded calls run every time.
		if (owner.CurrentSorting() != null && owner.CurrentSorting().Count != 0)
		{
			owner.Sorting().InsertRows(A_0, A_1, owner, true);
		}
		MergeRanges.OffsetRangeBounds(A_0, A_1);
		FormulaTable.SubtractSpan(A_0, A_1);
		foreach (CellRange6 range in ranges)
		{
			range.ClampExtent(A_0, A_1);
		}
		if (owner.FilterCount() != 0)
		{
			owner.Filters().ResizeRange(A_0, A_1);
		}
		owner.Rows2().TrimAll(A_0, A_1);
		owner.Subtotals2().ExtendRows(A_0, A_1);
		if (owner.IsPrinting())
		{
			owner.Cells().ExtendBox(A_0, A_1);
		}
		owner.ActiveCell().OnRowsRemoved(A_0, A_1);
		if (owner.Calculator().Count != 0)
		{
			owner.Calculator().ShiftRows(A_0, A_1);
		}
		if (owner.jwh().Count != 0)
		{
			owner.jwh().RemoveMatchingCells(A_0, A_1);
		}
		if (owner.Conditions().Count != 0)
		{
			owner.Conditions().RemoveMatches(this, A_0, A_1, true);
		}
		if (owner.Colors != null && owner.Colors.Count != 0)
		{
			owner.Colors.roe(A_0, A_1);
		}
		if (Context().riv() != null && Context().riv().Count != 0)
		{
			Context().riv().ApplyRange(A_0, A_1, owner);
		}
	}

	/// <summary>
	/// Unlike PublishRowChange, this does no index validation or clamping. Sorting is only updated
	/// when A_2.IsHidden, and FillRange runs after TrimAll.
	/// </summary>
	internal void PublishRowBatch(int A_0, int A_1, FlagSet3 A_2)
	{
		Context().rgl().aday();
		if (A_1 == 0)
		{
			return;
		}
		aeca.WriteColumnRecords(A_0, A_1, A_2);
		if (A_2.IsHidden && owner.CurrentSorting() != null && owner.CurrentSorting().Count != 0)
		{
			owner.Sorting().InsertRows(A_0, A_1, owner, true);
		}
		MergeRanges.OffsetRangeBounds(A_0, A_1);
		FormulaTable.SubtractSpan(A_0, A_1);
		foreach (CellRange6 range in ranges)
		{
			range.ClampExtent(A_0, A_1);
		}
		owner.Rows2().TrimAll(A_0, A_1);
		Context().rft().FillRange(owner.Count(), A_0, A_1);
		owner.Subtotals2().ExtendRows(A_0, A_1);
	}

	public void RemoveRow(int A_0)
	{
		RemoveRows(A_0, 1);
	}

	private void ShiftRowsInRange(int A_0, int A_1)
	{
		// Returns for A_0 <= 0 because the source is read at A_0 - 1.
		if (A_0 <= 0)
		{
			return;
		}
		// Keys are each found cell's Row(), and Hashtable.Add throws if two blocks yield the same
		// key.
		Hashtable hashtable = new Hashtable();
		for (int i = 0; i < Cells().Count; i++)
		{
			Track WorkbookRange = Cells().BlockAt(i);
			Cell previousCell = WorkbookRange.FindEventAtOrAfter(A_0 - 1);
			if (previousCell != null)
			{
				hashtable.Add(previousCell.Row(), previousCell);
			}
		}
		if (hashtable.Count == 0)
		{
			return;
		}
		// Copies each captured state into A_1 positions. With A_0 = 5, A_1 = 2 and key 3,
		// GetCellFlagged(3, 5) and GetCellFlagged(3, 6) are set.
		for (int j = 0; j < A_1; j++)
		{
			IEnumerator enumerator = hashtable.Keys.GetEnumerator();
			while (enumerator.MoveNext())
			{
				int num = (int)enumerator.Current;
				Cell sourceCell = (Cell)hashtable[num];
				GetCellFlagged(num, A_0 + j, false).SetState(sourceCell.GetState());
			}
		}
	}

	private void RebuildRowIndex(int A_0, int A_1, int A_2, int A_3)
	{
		if (A_0 <= 0)
		{
			return;
		}
		Hashtable hashtable = new Hashtable();
		int num = aech.BinarySearchIndex(A_0 - 1);
		// num2 stays -1 unless aech holds an entry at A_0 - 1 with a valid handle.
		int num2 = -1;
		if (num != -1)
		{
			AttributeValue SharedStyle = aech.ReadEntry(num);
			if (SharedStyle.IsHandleValid())
			{
				num2 = SharedStyle.GetHandle();
			}
		}
		for (int j = 0; j < Cells().Count; j++)
		{
			Track WorkbookRange2 = Cells().BlockAt(j);
			if (WorkbookRange2.channel < A_2)
			{
				continue;
			}
			// Breaking here relies on Cells() returning blocks in ascending channel order.
			if (WorkbookRange2.channel > A_3)
			{
				break;
			}
			Cell previousCell = WorkbookRange2.FindEventAtOrAfter(A_0 - 1);
			if (previousCell != null)
			{
				hashtable.Add(previousCell.Row(), previousCell.ComputeIndex());
			}
		}
		// The Hashtable indexer yields null for absent keys, which these checks rely on. Keys
		// still missing in A_2..A_3 get num2 when it is valid. Otherwise they get 15, but only if
		// some position in A_0..A_0 + A_1 - 1 has a valid aech handle and FindOrInsertBlock
		// returns a block without a selection.
		if (num2 != -1)
		{
			for (int k = A_2; k <= A_3; k++)
			{
				if (hashtable[k] == null)
				{
					hashtable.Add(k, num2);
				}
			}
		}
		else
		{
			for (int n = 0; n < A_1; n++)
			{
				num = aech.BinarySearchIndex(A_0 + n);
				if (num == -1)
				{
					continue;
				}
				AttributeValue entry = aech.ReadEntry(num);
				if (!entry.IsHandleValid())
				{
					continue;
				}
				for (int l = A_2; l <= A_3; l++)
				{
					if (hashtable[l] != null)
					{
						continue;
					}
					Track block = Cells().FindOrInsertBlock(l, true, false);
					if (block != null && !block.HasSelection())
					{
						hashtable.Add(l, 15);
					}
				}
			}
		}
		if (hashtable.Count == 0)
		{
			return;
		}
		for (int m = 0; m < A_1; m++)
		{
			IEnumerator enumerator = hashtable.Keys.GetEnumerator();
			while (enumerator.MoveNext())
			{
				int num4 = (int)enumerator.Current;
				// The cast requires every stored value to be a boxed int.
				GetCellFlagged(num4, A_0 + m, false).SetState((int)hashtable[num4]);
			}
		}
	}
}
