/*
 * Rebuilds the formula tags of formula cells in a range and rewrites dependent formulas after rows
 * or columns are inserted or removed. The other methods forward text to ExpandRangeReference with
 * row and column offsets. Both working methods point the engine's gridModel field at the model
 * passed in and put the previous model back before returning. They also set IgnoreReadOnly while
 * writing cells and then restore the caller's setting.
 */
using System;
using System.Collections;
using Spire.Spreadsheet.BaseGrid;
using Spire.Spreadsheet.Cells;
namespace Spire.Spreadsheet.Grid
{
	internal partial class GridFormulaEngine : FormulaEngineBase
	{
		public void UpdateFormulasInRange(GridRangeInfo bounds, GridModel gridModelParam, bool resetTags, bool ignoreFormulaText)
		{
			// When calculation is suspended, nothing is touched: no tags change and no views are
			// refreshed.
			if (this.CalculatingSuspended)
			{
				return;
			}
			// The engine's own model is kept here and restored on the last line, so helpers called
			// below see gridModelParam.
			GridModel gridModel = this.gridModel;
			this.gridModel = gridModelParam;
			bool ignoreReadOnly = this.gridModel.IgnoreReadOnly;
			this.gridModel.IgnoreReadOnly = true;
			// The range is clipped to rows 1..RowCount and columns 1..ColumnCount, so the data
			// indexer below stays in bounds.
			bounds = bounds.GetCellRangeLimitedBy(1, 1, this.gridModel.RowCount, this.gridModel.ColumnCount);
			SpreadCellData data = this.gridModel.Data;
			for (int row = bounds.Top; row <= bounds.Bottom; row++)
			{
				for (int col = bounds.Left; col <= bounds.Right; col++)
				{
					// Without a virtual source, an empty stored cell cannot hold a formula and is
					// skipped. A virtual source is queried for every cell.
					if (data[row, col] == null && !this.UsesVirtualDataSource)
					{
						continue;
					}
					// For stored data, the wrapped style's Store is written back near the end of
					// the loop so the new tag is kept.
					GridStyleInfo gridStyleInfo = this.UsesVirtualDataSource ? this.gridModel[row, col] : new GridStyleInfo(new GridStyleInfo(data[row, col]));
					if (gridStyleInfo.Store == null || !(gridStyleInfo.CellModel is SpreadCellFormulaModel))
					{
						continue;
					}
					string text = gridStyleInfo.Text;
					this.RaiseFormulaParsing(ref text);
					// With prefix '=' and text "=A1+B1", hasPrefix is true and text becomes
					// "A1+B1". A '\0' prefix means no prefix is required and the text is used as
					// it is.
					bool hasPrefix = this.FormulaPrefix != '\0' && text.Length > 0 && text[0] == this.FormulaPrefix;
					if (this.FormulaPrefix != '\0' && !hasPrefix)
					{
						continue;
					}
					if (hasPrefix)
					{
						text = text.Substring(1);
					}
					// An empty formula here means the formula is rebuilt from the cell text
					// further down.
					string formula = (ignoreFormulaText || gridStyleInfo.FormulaTag == null) ? "" : gridStyleInfo.FormulaTag.Formula;
					if (resetTags)
					{
						gridStyleInfo.FormulaTag = null;
						// The reference is the column's alpha label followed by the row number,
						// set before ResolveFormula runs.
						this.currentReference = GridRangeInfo.GetAlphaLabel(col) + row.ToString();
						if (formula.Length == 0 && text.Length > 0)
						{
							formula = this.NormalizeFormula(text);
						}
						string fullyQualifiedFormula = this.ResolveFormula(formula);
						gridStyleInfo.FormulaTag = new GridFormulaTag(formula, fullyQualifiedFormula, row, col);
					}
					if (!this.UsesVirtualDataSource)
					{
						data[row, col] = gridStyleInfo.Store;
					}
				}
			}
			// The flag is restored before the views recompute covered ranges over the whole grid
			// and adjust their scroll bars.
			this.gridModel.IgnoreReadOnly = ignoreReadOnly;
			foreach (GridControlBase current in this.gridModel.Views)
			{
				current.CalcChildCoveredRange(new CellSpanInfoBase(0, 0, this.gridModel.RowCount, this.gridModel.ColumnCount));
				current.AdjustScrollBars();
			}
			this.gridModel = gridModel;
		}
		internal bool RefreshDependentCells(GridModel gridModelParam, bool isColumns, bool isInsert, int startIndex, int endIndex, bool round)
		{
			GridModel gridModel = this.gridModel;
			this.gridModel = gridModelParam;
			// Outside sheeted mode, both sheet strings are empty, so every dependent counts as
			// being on this sheet.
			string sheetToken = IsSheeted ? this.GetSheetFamilyItem(this.gridModel).SheetFormulaModel[this.gridModel].ToString() : "";
			string sheetName = IsSheeted ? this.GetSheetFamilyItem(this.gridModel).SheetToFormulaNameMapping[sheetToken].ToString().ToUpper() : "";
			Hashtable cellsToUpdate = new Hashtable();
			// Only precedents on this sheet at or after startIndex can be affected. The Hashtable
			// is used as a set, so each dependent is handled once.
			foreach (string key in this.DependentCells.Keys)
			{
				string keySheet = this.GetSheetName(key);
				if (isColumns ? this.ParseColumnNumber(key) < startIndex : this.ParseRowNumber(key) < startIndex)
				{
					continue;
				}
				if (sheetToken != keySheet)
				{
					continue;
				}
				Hashtable dependents = (Hashtable)this.DependentCells[key];
				foreach (object dependent in dependents.Keys)
				{
					string cell = dependent as string;
					if (!cellsToUpdate.ContainsKey(cell))
					{
						cellsToUpdate.Add(cell, "");
					}
				}
			}
			foreach (string cell in cellsToUpdate.Keys)
			{
				GridModel targetModel = this.gridModel;
				string cellSheet = this.GetSheetName(cell);
				if (cellSheet.Length > 0)
				{
					// A dependent on another sheet is edited in that sheet's model.
					targetModel = this.GetSheetFamilyItem(this.gridModel).FormulaNameToSheetMapping[cellSheet] as GridModel;
				}
				string cellSheetName = IsSheeted ? this.GetSheetFamilyItem(this.gridModel).SheetToFormulaNameMapping[cellSheet].ToString().ToUpper() : "";
				int row = this.ParseRowNumber(cell);
				int column = this.ParseColumnNumber(cell);
				// Inserting rows 5..7 gives +3, and deleting rows 5..7 gives 5-7-1 = -3.
				int delta = isInsert ? (endIndex - startIndex + 1) : (startIndex - endIndex - 1);
				// Only cells on this sheet move. Deleted cells are skipped, and a dependent at row
				// 10 ends up at row 7 after rows 5..7 are deleted.
				if (cellSheet == sheetToken || sheetToken == "")
				{
					if (isColumns)
					{
						if (!isInsert && column >= startIndex && column <= endIndex)
						{
							continue;
						}
						column += column < startIndex ? 0 : delta;
					}
					else
					{
						if (!isInsert && row >= startIndex && row <= endIndex)
						{
							continue;
						}
						row += row < startIndex ? 0 : delta;
					}
				}
				string formulaText = targetModel[row, column].Text;
				// The row start or column start not in use is passed as -1.
				string newText = isColumns
					? this.ExpandRangeReference(formulaText, 0, delta, -1, startIndex, sheetName, cellSheetName, round)
					: this.ExpandRangeReference(formulaText, delta, 0, startIndex, -1, sheetName, cellSheetName, round);
				// The old FormulaTag is cleared so it does not describe the previous text, and the
				// views are repainted.
				if (formulaText != newText)
				{
					bool ignoreReadOnly = targetModel.IgnoreReadOnly;
					targetModel.IgnoreReadOnly = true;
					targetModel[row, column].Text = newText;
					targetModel[row, column].FormulaTag = null;
					targetModel.InvalidateViewsForIndex(new RowColumnIndex(row, column));
					foreach (GridControlBase current in targetModel.Views)
					{
						current.InvalidateRange(true);
					}
					targetModel.IgnoreReadOnly = ignoreReadOnly;
				}
			}
			this.gridModel = gridModel;
			return true;
		}
		public string GetFormulaValue(string text, int fromRow, int toRow)
		{
			return this.GetFormulaValueInRange(text, fromRow, toRow, -1, -1);
		}
		public string GetFormulaValueWithContext(string text, int fromRow, int toRow, string currentSheetIndex, string formulaCase)
		{
			return this.ResolveFormulaValue(text, fromRow, toRow, -1, -1, currentSheetIndex, formulaCase);
		}
		private string GetFormulaValueInRange(string text, int fromRow, int toRow, int fromCol, int toCol)
		{
			return this.ResolveFormulaValue(text, fromRow, toRow, fromCol, toCol, "", "");
		}
		/// <summary>
		/// Returns true while saving, when the strings match, or when s1 is empty and s2 equals
		/// formulaCaseS.
		/// </summary>
		private bool IsSameFormulaTarget(string s1, string s2, string formulaCaseS)
		{
			if (this.IsSaving)
			{
				return true;
			}
			if (s2 == s1)
			{
				return true;
			}
			if (formulaCaseS == s2)
			{
				return s1 == "";
			}
			return false;
		}
		/// <summary>
		/// Rounding is always off on this path.
		/// </summary>
		private string ResolveFormulaValue(string text, int fromRow, int toRow, int fromCol, int toCol, string currentSheetIndex, string formulaCase)
		{
			return this.ExpandRangeReference(text, fromRow, toRow, fromCol, toCol, currentSheetIndex, formulaCase, false);
		}
	}
}
