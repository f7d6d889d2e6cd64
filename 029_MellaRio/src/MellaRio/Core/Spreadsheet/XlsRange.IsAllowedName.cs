/*
 * Holds XlsRange members that read and write cell-level error, formula and formula-result state,
 * plus a check on number-format names. Each getter and setter first calls ValidateState. A
 * single-cell range works directly on the worksheet, its cell record or its style. A multi-cell
 * range either compares every cell with the first one or walks every cell through one reused
 * CellAccessor. Multi-cell getters return a shared value only when all cells agree, and otherwise
 * return a type-specific fallback (null, NaN or false).
 */
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using System;
using System.Collections.Generic;
using System.Threading;

namespace MellaRio.Core.Spreadsheet
{
	public partial class XlsRange : IEnumerable<IXLSRange>, IRefreshable, ICombinedRange, IRangeAccessor, IRangeCopy, IDisposable
	{
		/// <summary>
		/// Throws on null. Returns false when the item's format string is not in addressParts, and
		/// otherwise decides by comparing the current thread's culture name with a fixed string.
		/// </summary>
		private bool IsAllowedName(CellNumberFormat item)
		{
			if (item == null)
			{
				throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
			}
			if (Array.IndexOf<string>(addressParts, item.FormatString()) < 0)
			{
				return false;
			}
			return Thread.CurrentThread.CurrentCulture.Name != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
		}

		public IXLSRange EndCell
		{
			get
			{
				// For a single cell the range itself is the end cell; otherwise the cell is looked
				// up with the column passed before the row.
				ValidateState();
				if (IsSingleCell)
				{
					return this;
				}
				return worksheet.InnerGetCell(LastColumn, LastRow);
			}
		}

		public IXLSRange EntireColumn
		{
			get
			{
				ValidateState();
				int num = 1;
				int maxRowCount = m_book.MaxRowCount;
				// Rows 1 through the workbook's MaxRowCount, limited to this range's columns.
				return this[num, FirstColumn, maxRowCount, LastColumn];
			}
		}

		public IXLSRange EntireRow
		{
			get
			{
				ValidateState();
				int num = 1;
				int maxColumnCount = m_book.MaxColumnCount;
				// Spans columns 1 through MaxColumnCount, but only on FirstRow, so a taller range
				// still yields a single row.
				return this[FirstRow, num, FirstRow, maxColumnCount];
			}
		}

		public string ErrorValue
		{
			get
			{
				ValidateState();
				// There is no single-cell shortcut here. A one-cell range just compares its only
				// cell with itself in the loop below.
				string result = worksheet.GetError(Row, Column);
				if (result == null)
				{
					return null;
				}
				int lastRow = LastRow;
				for (int row = Row; row <= lastRow; row++)
				{
					int lastColumn = LastColumn;
					for (int column = Column; column <= lastColumn; column++)
					{
						if (result != worksheet.GetError(row, column))
						{
							return null;
						}
					}
				}
				return result;
			}
			set
			{
				ValidateState();
				if (IsSingleCell)
				{
					SetError(value);
					SetChanged();
					return;
				}
				// One accessor is repositioned with ResetRowColumn for each cell, so no accessor
				// object is created per cell.
				CellAccessor accessor = new CellAccessor(Application, worksheet);
				for (int row = FirstRow; row <= LastRow; row++)
				{
					for (int column = FirstColumn; column <= LastColumn; column++)
					{
						accessor.ResetRowColumn(row, column);
						accessor.ErrorValue = value;
					}
				}
			}
		}

		public string Formula
		{
			get
			{
				ValidateState();
				string text = null;
				// For several cells, the result is the first cell's formula only if every cell
				// reports the same text; any difference yields null.
				if (!IsSingleCell)
				{
					CellAccessor accessor = new CellAccessor(Application, worksheet);
					accessor.ResetRowColumn(Row, Column);
					text = accessor.Formula;
					if (text == null)
					{
						return text;
					}
					int lastRow = LastRow;
					for (int row = Row; row <= lastRow; row++)
					{
						int lastColumn = LastColumn;
						for (int column = Column; column <= lastColumn; column++)
						{
							accessor.ResetRowColumn(row, column);
							string cellFormula = accessor.Formula;
							if (text != cellFormula)
							{
								text = null;
								break;
							}
						}
					}
					return text;
				}
				if (HasFormulaArray)
				{
					// Array formulas are rendered by wrapping FormulaArray in a format string, not
					// read through GetFormula.
					text = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), FormulaArray);
				}
				else
				{
					text = worksheet.GetFormula(Row, Column, false);
				}
				return text;
			}
			set
			{
				ValidateState();
				// Runs before Value is assigned, so any array formulas are applied before the new
				// formula is written.
				ApplyFormulaArrays();
				// value is indexed before any check, so it must be non-null and non-empty. For
				// example, "SUM(A1:A2)" becomes "=SUM(A1:A2)" and is then stored through Value.
				if (value[0] != '=')
				{
					value = string.Concat('=', value);
				}
				Value = value;
			}
		}

		public string FormulaArray
		{
			get
			{
				ValidateState();
				// Reads the text form with its flag set to false. The setter passes the same false
				// flag to SetFormula3.
				return this.GetDisplayText(false);
			}
			set
			{
				ValidateState();
				this.SetFormula3(value, false);
			}
		}

		public string FormulaStringValue
		{
			get
			{
				ValidateState();
				string result = worksheet.GetFormulaStringValue(Row, Column);
				if (IsSingleCell)
				{
					return result;
				}
				// A null first value already means "no common value", so the scan is skipped.
				if (result == null)
				{
					return result;
				}
				int lastRow = LastRow;
				for (int row = Row; row <= lastRow; row++)
				{
					int lastColumn = LastColumn;
					for (int column = Column; column <= lastColumn; column++)
					{
						if (result != worksheet.GetFormulaStringValue(row, column))
						{
							return null;
						}
					}
				}
				return result;
			}
			set
			{
				ValidateState();
				if (IsSingleCell)
				{
					worksheet.CellRecords.SetStringValue(CellIndex, value);
					return;
				}
				CellAccessor accessor = new CellAccessor(Application, worksheet);
				for (int row = FirstRow; row <= LastRow; row++)
				{
					for (int column = FirstColumn; column <= LastColumn; column++)
					{
						accessor.ResetRowColumn(row, column);
						accessor.FormulaStringValue = value;
					}
				}
			}
		}

		public double FormulaNumberValue
		{
			get
			{
				ValidateState();
				double result = worksheet.GetFormulaNumberValue(Row, Column);
				if (IsSingleCell)
				{
					return result;
				}
				// NaN is the "no common value" marker, so a NaN first cell returns at once. Any
				// cell that differs also returns NaN.
				if (double.IsNaN(result))
				{
					return result;
				}
				int lastRow = LastRow;
				for (int row = Row; row <= lastRow; row++)
				{
					int lastColumn = LastColumn;
					for (int column = Column; column <= lastColumn; column++)
					{
						double cellValue = worksheet.GetFormulaNumberValue(row, column);
						if (result != cellValue)
						{
							return double.NaN;
						}
					}
				}
				return result;
			}
			set
			{
				ValidateState();
				if (IsSingleCell)
				{
					// Only formula cells carry a cached result. The modified record is passed back
					// through the Record setter, and a non-formula cell throws
					// NotSupportedException.
					FormulaRecord record = Record as FormulaRecord;
					if (record != null)
					{
						record.Value = value;
						Record = record;
						return;
					}
					throw new NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
				}
				CellAccessor accessor = new CellAccessor(Application, worksheet);
				for (int row = FirstRow; row <= LastRow; row++)
				{
					for (int column = FirstColumn; column <= LastColumn; column++)
					{
						accessor.ResetRowColumn(row, column);
						accessor.FormulaNumberValue = value;
					}
				}
			}
		}

		public bool FormulaBoolValue
		{
			get
			{
				ValidateState();
				bool result = worksheet.GetFormulaBoolValue(Row, Column);
				if (IsSingleCell)
				{
					return result;
				}
				// false doubles as the mismatch result. For example, cells {true, false} and
				// {false, false} both return false, and only an all-true range returns true.
				if (!result)
				{
					return result;
				}
				int lastRow = LastRow;
				for (int row = Row; row <= lastRow; row++)
				{
					int lastColumn = LastColumn;
					for (int column = Column; column <= lastColumn; column++)
					{
						if (result != worksheet.GetFormulaBoolValue(row, column))
						{
							return false;
						}
					}
				}
				return result;
			}
			set
			{
				ValidateState();
				if (IsSingleCell)
				{
					FormulaRecord record = Record as FormulaRecord;
					if (record != null)
					{
						record.SetBooleanValue = value;
						Record = record;
						return;
					}
					throw new NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
				}
				CellAccessor accessor = new CellAccessor(Application, worksheet);
				for (int row = FirstRow; row <= LastRow; row++)
				{
					for (int column = FirstColumn; column <= LastColumn; column++)
					{
						accessor.ResetRowColumn(row, column);
						accessor.FormulaBoolValue = value;
					}
				}
			}
		}

		public string FormulaErrorValue
		{
			get
			{
				ValidateState();
				string result = worksheet.GetFormulaErrorValue(Row, Column);
				if (IsSingleCell)
				{
					return result;
				}
				if (result == null)
				{
					return result;
				}
				int lastRow = LastRow;
				for (int row = Row; row <= lastRow; row++)
				{
					int lastColumn = LastColumn;
					for (int column = Column; column <= lastColumn; column++)
					{
						if (result != worksheet.GetFormulaErrorValue(row, column))
						{
							return null;
						}
					}
				}
				return result;
			}
			set
			{
				ValidateState();
				if (IsSingleCell)
				{
					FormulaRecord record = Record as FormulaRecord;
					if (record != null)
					{
						// GetErrorCode returns -1 for an unknown error string. That case is stored
						// as code 0 before the value is narrowed to a byte.
						int errorCode = GetErrorCode(value);
						if (errorCode == -1)
						{
							errorCode = 0;
						}
						record.ErrorCode = (byte)errorCode;
						Record = record;
						return;
					}
					throw new NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
				}
				CellAccessor accessor = new CellAccessor(Application, worksheet);
				for (int row = FirstRow; row <= LastRow; row++)
				{
					for (int column = FirstColumn; column <= LastColumn; column++)
					{
						accessor.ResetRowColumn(row, column);
						accessor.FormulaErrorValue = value;
					}
				}
			}
		}

		public object FormulaValue
		{
			get
			{
				// Returns null for non-formula ranges. Otherwise the cached result is probed in a
				// fixed order: string, date/time, bool, error, and finally number as the default.
				if (!HasFormula)
				{
					return null;
				}
				// A non-null string wins first, so a cell with string results never reaches the
				// later type checks.
				string text = FormulaStringValue;
				if (text != null)
				{
					return text;
				}
				if (HasFormulaDateTime)
				{
					return FormulaDateTime;
				}
				if (HasFormulaBoolValue)
				{
					return FormulaBoolValue;
				}
				if (HasFormulaErrorValue)
				{
					return FormulaErrorValue;
				}
				return FormulaNumberValue;
			}
		}

		public bool IsFormulaHidden
		{
			get
			{
				ValidateState();
				if (IsSingleCell)
				{
					// A single cell reads the flag from its style. For several cells the result is
					// true only if every cell reports the flag as hidden, and the scan stops at
					// the first cell that does not.
					return Style.FormulaHidden;
				}
				CellAccessor accessor = new CellAccessor(Application, worksheet);
				for (int row = FirstRow; row <= LastRow; row++)
				{
					for (int column = FirstColumn; column <= LastColumn; column++)
					{
						accessor.ResetRowColumn(row, column);
						if (!accessor.IsFormulaHidden)
							return false;
					}
				}
				return true;
			}
			set
			{
				ValidateState();
				if (IsSingleCell)
				{
					// Writing through Style changes the protection flag of this cell only. The
					// multi-cell branch sets the flag cell by cell through the accessor.
					Style.FormulaHidden = value;
					return;
				}
				CellAccessor accessor = new CellAccessor(Application, worksheet);
				for (int row = FirstRow; row <= LastRow; row++)
				{
					for (int column = FirstColumn; column <= LastColumn; column++)
					{
						accessor.ResetRowColumn(row, column);
						accessor.IsFormulaHidden = value;
					}
				}
			}
		}
	}
}
