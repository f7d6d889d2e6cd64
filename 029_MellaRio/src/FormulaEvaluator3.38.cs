/*
 * Evaluates parsed formula nodes against spreadsheet cells and keeps a small cache of loaded cell
 * ranges. EvaluateToken is the entry point. It first resolves a cell whose data points at another
 * row and column by evaluating that source cell, then sends the node to the operand, operator or
 * function handler by its kind, and EvaluateOperator branches again on the first payload byte. The
 * union, range and intersection handlers evaluate both children, return the first ErrorValue3 they
 * meet, and build grids or RangeReference values. GetCachedRange keeps at most ten recent ranges
 * and loads each one's values once; Reset clears this cache, the sheet offsets, cellTable, cursor
 * and loadOptions.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator3
{
	internal ColorPalette Context;

	internal bool IsDirty;

	private bool isFiltered;

	/// <summary>
	/// Holds at most ten CachedRange entries in insertion order; index 0 is the oldest and is
	/// evicted first.
	/// </summary>
	private ArrayList recentRanges;

	private Hashtable cache;

	/// <summary>
	/// One value from xlc() per sheet, with negatives clamped to zero; rebuilt when the sheet count
	/// changes and set to null by Reset.
	/// </summary>
	private int[] sheetOffsets;

	private CacheOptions loadOptions;

	private int cursor;

	internal EvaluationContext Context2;

	private ArrayList pendingCells = new ArrayList();

	private bool flushing;

	private Hashtable cellTable;

	private int maxRowCount;

	internal FormulaEvaluator3(EvaluationContext context)
	{
		Context2 = context;
		recentRanges = new ArrayList();
		cache = new Hashtable();
		maxRowCount = context.ahgo().acac();
	}

	internal void SetOptions(bool filtered, CacheOptions options)
	{
		isFiltered = filtered;
		loadOptions = options;
	}

	internal void Reset()
	{
		recentRanges.Clear();
		cache.Clear();
		loadOptions = null;
		if (cellTable != null)
		{
			cellTable.Clear();
		}
		cursor = 0;
		sheetOffsets = null;
	}

	/// <summary>
	/// Builds the array for all sheets on first use, or again when the count from ahgx() differs
	/// from its length. sheetIndex is not range-checked, so it must be below that count.
	/// </summary>
	internal int GetSheetOffset(int sheetIndex)
	{
		int count = Context2.ahgx().Count;
		if (sheetOffsets == null || sheetOffsets.Length != count)
		{
			sheetOffsets = new int[count];
			for (int i = 0; i < count; i++)
			{
				sheetOffsets[i] = Context2.ahgx().few(i).ardu().xlc();
				if (sheetOffsets[i] < 0)
				{
					sheetOffsets[i] = 0;
				}
			}
		}
		return sheetOffsets[sheetIndex];
	}

	internal CachedRange GetCachedRange(RangeReference range, bool create, bool loadValues, bool useSheetOffset)
	{
		int sheet = range.apmb;
		int top = range.apmd.afra;
		int left = range.apmd.afrc;
		int bottom = range.apmd.lastColumn;
		int right = range.apmd.afrd;
		// Puts the smaller row bound in top; for example afra 9 and lastColumn 3 become top 3 and
		// bottom 9.
		if (top > bottom)
		{
			int temp = top;
			top = bottom;
			bottom = temp;
		}
		int limit;
		if (useSheetOffset)
		{
			limit = GetSheetOffset(sheet);
		}
		else
		{
			limit = Context2.ahgx().few(sheet).ardu().xlc(0);
		}
		// bottom is clamped only when limit lies strictly between top and bottom: top 2, bottom
		// 1000, limit 50 gives bottom 50, while limit 1 leaves bottom at 1000.
		if (bottom > limit && limit > top)
		{
			bottom = limit;
		}
		return GetCachedRange(sheet, top, left, bottom, right, create, loadValues);
	}

	internal CachedRange GetCachedRange(int sheet, int top, int left, int bottom, int right, bool create, bool loadValues)
	{
		CachedRange result = null;
		bool found = false;
		// Linear search that needs all five coordinates to match; a hit sets loadValues, so a
		// found entry is always loaded if it has no values yet.
		for (int i = 0; i < recentRanges.Count; i++)
		{
			result = (CachedRange)recentRanges[i];
			if (result.arsv == sheet && result.arsx == left && result.arsw == top && result.arsy == bottom && result.arsz == right)
			{
				found = true;
				loadValues = true;
				break;
			}
		}
		if (!found)
		{
			result = null;
			if (create)
			{
				result = new CachedRange();
				result.arsv = sheet;
				result.arsw = top;
				result.arsx = left;
				result.arsy = bottom;
				result.arsz = right;
				// Drops the oldest entry before adding, so the list never holds more than ten.
				if (recentRanges.Count >= 10)
				{
					recentRanges.RemoveAt(0);
				}
				recentRanges.Add(result);
			}
		}
		// Returns early when values are not wanted, when nothing was found or created, or when
		// arta is already set, so values load at most once per entry.
		if (!loadValues || result == null || result.arta != null)
		{
			return result;
		}
		// For top 4, bottom 6, left 1 and right 3 this gives a 3 by 3 jagged array. Only row 0 is
		// allocated here; every other row stays null unless a stored row fills it.
		int rowCount = bottom - top + 1;
		int columnCount = right - left + 1;
		object[][] values = new object[rowCount][];
		values[0] = new object[columnCount];
		// arta is set before rows are read, so the check above treats the entry as loaded even
		// when no rows are found.
		result.arta = values;
		RowCollection5 rows = Context2.ahgx().few(sheet).ardu().xkp();
		int rowIndex = rows.atjh(top, bottom);
		// A result of -1 from atjh returns the entry with only its first row allocated.
		if (rowIndex == -1)
		{
			return result;
		}
		// Walks the row collection from rowIndex and stops at the first row whose number is past
		// bottom; offset places each row relative to top.
		for (; rowIndex < rows.Count; rowIndex++)
		{
			Row2 row = rows.atjg(rowIndex);
			int rowNumber = row.arkn();
			if (rowNumber > bottom)
			{
				break;
			}
			int offset = rowNumber - top;
			values[offset] = new object[columnCount];
			for (int column = 0; column < columnCount; column++)
			{
				EvaluationContext2 cell = row.arkf(left + column);
				if (cell == null)
				{
					continue;
				}
				// A cell where llv() is true and lnm() is not 2 is stored as the cell object
				// itself; every other cell stores its lnl() value.
				if (cell.llv() && cell.lnm() != 2)
				{
					values[offset][column] = cell;
				}
				else
				{
					values[offset][column] = cell.lnl();
				}
			}
		}
		return result;
	}

	internal object EvaluateToken(SpreadsheetNode node, EvaluationContext2 cell)
	{
		// When lnf() is true, bytes 3 and 4 of llf() give a row and byte 5 gives a column. If
		// these differ from the cell's own lls() and llt(), the cell at that position decides the
		// result by its lnm() state: 0 parses and evaluates it, fills it with FillArray and
		// returns this cell's lnl(); 1 returns Circular; 2 returns lnl().
		bool isShared = cell != null && cell.lnf();
		if (isShared)
		{
			byte[] data = cell.llf();
			ushort row = BitConverter.ToUInt16(data, 3);
			byte column = data[5];
			if (row != cell.lls() || column != cell.llt())
			{
				EvaluationContext2 source = cell.lll().xkk(row, column, false);
				switch (source.lnm())
				{
				case 0:
					{
						SpreadsheetNode formula = Context2.ahgx().ffy().ParseFormulaFromCell(source);
						if (formula != null)
						{
							object value = EvaluateToken(formula, source);
							FormulaSerializer.FillArray(value, source);
							return cell.lnl();
						}
						// A null parse, or any other state, falls through to evaluating node
						// itself.
						break;
					}
				case 1:
					return ErrorValue3.Circular;
				case 2:
					return cell.lnl();
				}
			}
		}
		if (node == null)
		{
			return null;
		}
		switch (node.NodeKind())
		{
		case NodeKind3.Operand:
			return EvaluateFormula(node, cell);
		case NodeKind3.Operator:
			return EvaluateOperator(node, cell);
		case NodeKind3.Function:
		case NodeKind3.Name:
			return Dispatch(node, cell);
		default:
			return null;
		}
	}

	private object EvaluateOperator(SpreadsheetNode node, EvaluationContext2 cell)
	{
		// The first payload byte picks the handler. Pairs such as 3 and 18 share one, code 21
		// evaluates its single child, and any unlisted code yields null.
		byte code = node.Payload()[0];
		switch (code)
		{
		case 3:
		case 18:
			return EvaluateCondition2(node, cell);
		case 4:
		case 19:
			return EvaluateExpression(node, cell);
		case 5:
			return EvaluateProduct(node, cell);
		case 6:
			return EvaluateComparison(node, cell);
		case 7:
			return EvaluatePair(node, cell);
		case 8:
			return EvaluateDynamic(node, cell);
		case 9:
		case 10:
		case 11:
		case 12:
		case 13:
		case 14:
			return EvaluateArrayOperands(node, cell);
		case 15:
			return EvaluateIntersection(node, cell);
		case 16:
			return EvaluateUnion(node, cell);
		case 17:
			return EvaluateRange(node, cell);
		case 20:
			return EvaluatePercent(node, cell);
		case 21:
			{
				SpreadsheetNode inner = (SpreadsheetNode)node.Children()[0];
				return EvaluateToken(inner, cell);
			}
		case 36:
		case 68:
		case 100:
			return EvaluateFormula(node, cell);
		default:
			return null;
		}
	}

	/// <summary>
	/// The child is evaluated by kind here, and a Name child gives null. The value is then
	/// converted with lhl: null becomes 0, a double is divided by 100 (25 becomes 0.25), and
	/// anything else is a Value error.
	/// </summary>
	private object EvaluatePercent(SpreadsheetNode node, EvaluationContext2 cell)
	{
		SpreadsheetNode operand = (SpreadsheetNode)node.Children()[0];
		object value;
		switch (operand.NodeKind())
		{
		case NodeKind3.Operand:
			value = EvaluateFormula(operand, cell);
			break;
		case NodeKind3.Operator:
			value = EvaluateOperator(operand, cell);
			break;
		case NodeKind3.Function:
			value = Dispatch(operand, cell);
			break;
		default:
			value = null;
			break;
		}
		value = ValueConverter.lhl(value, Context2.ahgo().abzi());
		if (value == null)
		{
			return 0d;
		}
		if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
		{
			return (double)value / 100d;
		}
		return ErrorValue3.Value;
	}

	private object EvaluateUnion(SpreadsheetNode node, EvaluationContext2 cell)
	{
		SpreadsheetNode firstNode = (SpreadsheetNode)node.Children()[0];
		SpreadsheetNode secondNode = (SpreadsheetNode)node.Children()[1];
		object first = EvaluateToken(firstNode, cell);
		if (first is ErrorValue3)
		{
			return first;
		}
		object second = EvaluateToken(secondNode, cell);
		if (second is ErrorValue3)
		{
			return second;
		}
		// lhn collects the items of both operands into one row, with first's items before
		// second's.
		ArrayList items = new ArrayList();
		ValueConverter.lhn(items, first);
		ValueConverter.lhn(items, second);
		object[][] array = new object[1][];
		array[0] = new object[items.Count];
		for (int i = 0; i < items.Count; i++)
		{
			array[0][i] = items[i];
		}
		return array;
	}

	private object EvaluateRange(SpreadsheetNode node, EvaluationContext2 cell)
	{
		SpreadsheetNode startNode = (SpreadsheetNode)node.Children()[0];
		SpreadsheetNode endNode = (SpreadsheetNode)node.Children()[1];
		object start = EvaluateToken(startNode, cell);
		if (start is ErrorValue3)
		{
			return start;
		}
		object end = EvaluateToken(endNode, cell);
		if (end is ErrorValue3)
		{
			return end;
		}
		// flag is true when there is no cell or when lnf() is true, and it is passed on to
		// BuildGridWithFlag.
		bool flag = cell == null || cell.lnf();
		// Both string operands must pass atrp. Each is split into a row and column by anfe, then
		// the pairs are ordered so that row1 ≤ row2 and column1 ≤ column2.
		if (start is string)
		{
			if (!(end is string))
			{
				return null;
			}
			if (!ReferenceValidator.atrp((string)start) || !ReferenceValidator.atrp((string)end))
			{
				return null;
			}
			int row1;
			int column1;
			int row2;
			int column2;
			DateConverter.anfe((string)start, out row1, out column1);
			DateConverter.anfe((string)end, out row2, out column2);
			if (row1 > row2)
			{
				int temp = row2;
				row2 = row1;
				row1 = temp;
			}
			if (column1 > column2)
			{
				int temp = column2;
				column2 = column1;
				column1 = temp;
			}
			return BuildGridWithFlag(node, cell.lll().xkq(), cell, row1, row2, column1, column2, flag);
		}
		if (!(start is RangeReference) || !(end is RangeReference))
		{
			return null;
		}
		RangeReference first = (RangeReference)start;
		RangeReference second = (RangeReference)end;
		// References on different sheets give a Value error.
		if (first.apmb != second.apmb)
		{
			return ErrorValue3.Value;
		}
		// Takes the bounding box of both references; (2,1,5,3) and (4,2,8,6) as top, left, bottom,
		// right give (2,1,8,6).
		int top = Math.Min(first.apmd.afra, second.apmd.afra);
		int left = Math.Min(first.apmd.afrc, second.apmd.afrc);
		int bottom = Math.Max(first.apmd.lastColumn, second.apmd.lastColumn);
		int right = Math.Max(first.apmd.afrd, second.apmd.afrd);
		// A node with a parent whose label equals the value from CellsColor.b returns 1 instead of
		// a grid, or a Null error when the bounds are inverted.
		if (node.Parent() != null && node.Label() == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13))
		{
			if (right < left || bottom < top)
			{
				return ErrorValue3.Null;
			}
			return 1d;
		}
		// With a cell, a grid is built from the sheet; without one, the bounding box is returned
		// as a new RangeReference.
		if (cell != null)
		{
			return BuildGridWithFlag(node, Context2.ahgx().few(first.apmb), cell, top, bottom, left, right, flag);
		}
		RangeReference result = default(RangeReference);
		result.apmb = first.apmb;
		result.apmd.afra = top;
		result.apmd.afrc = left;
		result.apmd.lastColumn = bottom;
		result.apmd.afrd = right;
		return result;
	}

	private object EvaluateIntersection(SpreadsheetNode node, EvaluationContext2 cell)
	{
		SpreadsheetNode firstNode = (SpreadsheetNode)node.Children()[0];
		SpreadsheetNode secondNode = (SpreadsheetNode)node.Children()[1];
		object start = EvaluateToken(firstNode, cell);
		if (start is ErrorValue3)
		{
			return start;
		}
		object end = EvaluateToken(secondNode, cell);
		if (end is ErrorValue3)
		{
			return end;
		}
		if (!(start is RangeReference) || !(end is RangeReference))
		{
			return null;
		}
		RangeReference first = (RangeReference)start;
		RangeReference second = (RangeReference)end;
		if (first.apmb != second.apmb)
		{
			return ErrorValue3.Value;
		}
		// A null from lsk means the areas do not overlap and gives a Null error; otherwise a grid
		// is built over the returned CellRange5 with flag false.
		object intersection = RangeMerger.lsk(first.apmd, second.apmd);
		if (intersection == null)
		{
			return ErrorValue3.Null;
		}
		if (node.Parent() != null && node.Label() == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 14))
		{
			return 1d;
		}
		CellRange5 area = (CellRange5)intersection;
		return BuildGridWithFlag(node, Context2.ahgx().few(first.apmb), cell, area.afra, area.lastColumn, area.afrc, area.afrd, false);
	}
}
