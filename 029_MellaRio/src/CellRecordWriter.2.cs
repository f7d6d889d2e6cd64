/*
 * Writes every sheet, then gathers each cell that has a defined formula and whose value is the
 * very object of a workbook style, scanning styles in the outer loop. It then sorts the gathered
 * entries and writes each one out as a formula cell.
 */
using System;
using System.Collections;

internal partial class CellRecordWriter : IDisposable
{
	private void Synchronize()
	{
		WriteAllSheets();
		// Each entry is numbered in scan order, style first and then cell, before sorting.
		int order = 0;
		ArrayList entries = new ArrayList();
		IEnumerator styles = _workbook.Styles().GetEnumerator();
		try
		{
			while (styles.MoveNext())
			{
				ChartFormat style = (ChartFormat)styles.Current;
				IEnumerator cells = _workbook.Cells().GetEnumerator();
				try
				{
					while (cells.MoveNext())
					{
						SheetCell cell = (SheetCell)cells.Current;
						// The cast to object makes this a reference comparison, not an Equals
						// call.
						if (cell.HasDefinedFormula() && (object)cell.CellValue() == (object)style)
						{
							SyncEntry entry = new SyncEntry(cell);
							entry.SetOrder(order);
							order++;
							entries.Add(entry);
						}
					}
				}
				finally
				{
					IDisposable cellsDisposable = cells as IDisposable;
					if (cellsDisposable != null)
						cellsDisposable.Dispose();
				}
			}
		}
		finally
		{
			IDisposable stylesDisposable = styles as IDisposable;
			if (stylesDisposable != null)
				stylesDisposable.Dispose();
		}
		entries.Sort();
		for (int i = 0; i < entries.Count; i++)
		{
			SyncEntry entry = (SyncEntry)entries[i];
			TokenKind5 kind = UnitConverter2.ToTokenKind(entry.GetCell().ValueToken());
			FormulaCell formulaCell = _writer.GetFormulaCells().Add(kind);
			// The pre-sort number follows the entry onto its formula cell.
			formulaCell.SetOrder(entry.GetOrder());
			WriteCell(entry.GetCell(), formulaCell);
			// When WriteCell adds no items, the formula cell just added is the last in the list,
			// so removing index Count - 1 discards it.
			if (formulaCell.GetItems().Count == 0)
			{
				_writer.GetFormulaCells().RemoveAt(_writer.GetFormulaCells().Count - 1);
				continue;
			}
			if (entry.GetCell().Borders() != null && entry.GetCell().Borders().Count > 0)
				WriteTableRows(formulaCell, entry.GetCell());
		}
	}
}
