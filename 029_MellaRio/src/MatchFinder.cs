/*
 * Finds the next or previous cell in a sheet that matches the search options, scanning either
 * every stored cell, a range row by row, or a range column by column. The direction comes from
 * options.SearchNext(), and startCell, when set, is skipped so the scan resumes just after or
 * before it. Each candidate cell goes through IsMatch, which uses the look-in mode to choose
 * formula text, value or format text, then hands off to MatchValue or MatchText. The first hit is
 * returned, or null when the scan runs out, without wrapping around.
 */
using System.Text.RegularExpressions;
using System;

/// <summary>
/// 枚举引擎
/// </summary>
class MatchFinder
{
	/// <summary>
	/// 搜索数值的范围
	/// </summary>
	private SheetDataWriter sheetData;
	/// <summary>
	/// 枚举条件
	/// </summary>
	private SearchOptions options;
	/// <summary>
	/// 代表枚举要找的单元格条件值
	/// </summary>
	private object criteria;
	/// <summary>
	/// 指示是否按数值比较日期单元格
	/// </summary>
	private bool compareDateAsNumber;
	/// <summary>
	/// 指示是否按数值比较数字单元格
	/// </summary>
	private bool compareNumberAsNumber;
	/// <summary>
	/// 数值比较时使用的数值
	/// </summary>
	private double numberCriteria;
	/// <summary>
	/// 字符串条件
	/// </summary>
	private string textCriteria;
	/// <summary>
	/// 正则表达式
	/// </summary>
	private Regex regex;
	/// <summary>
	/// 指示是否使用通配符比较
	/// </summary>
	private bool useWildcard;
	/// <summary>
	/// 枚举起点
	/// </summary>
	private Cell3 startCell;
	/// <summary>
	/// 构造函数
	/// </summary>
	internal MatchFinder(SheetDataWriter sheetData)
	{
		// With no options given, a default SearchOptions instance decides direction, look-in and
		// match mode.
		this.sheetData = sheetData;
		this.options = new SearchOptions();
	}
	/// <summary>
	/// 初始化带参数的枚举器
	/// </summary>
	internal MatchFinder(SheetDataWriter sheetData, SearchOptions options)
	{
		this.sheetData = sheetData;
		this.options = options;
	}

	/// <summary>
	/// 在所有单元格中查找
	/// </summary>
	private Cell3 FindInSheet()
	{
		// Forward search; the backward branch below mirrors it with reversed loops.
		if (this.options.SearchNext())
		{
			if (this.startCell != null)
			{
				int startIndex = -1;
				int cellIndex = -1;
				// FindTrackPosition yields the index of the track holding startCell and the cell's
				// index inside it. For example, with startCell at position 3 of track 5, track 5
				// is scanned from position 4 and every later track from 0.
				this.sheetData.GetCellStore().FindTrackPosition(this.startCell.GetRow(), this.startCell.GetColumn(), out startIndex, out cellIndex);
				for (int i = startIndex; i < this.sheetData.GetCellStore().Count; i++)
				{
					Track row = this.sheetData.GetCellStore().GetTrackAt(i);
					int first = i == startIndex ? cellIndex + 1 : 0;
					for (int j = first; j < row.Count(); j++)
					{
						Cell3 cell = row.GetItem(j);
						if (this.IsMatch(cell))
						{
							return cell;
						}
					}
				}
				return null;
			}
			// Only cells present in the cell store are visited, so positions with no stored cell
			// can never match.
			for (int i = 0; i < this.sheetData.GetCellStore().Count; i++)
			{
				Track row = this.sheetData.GetCellStore().GetTrackAt(i);
				for (int j = 0; j < row.Count(); j++)
				{
					Cell3 cell = row.GetItem(j);
					if (this.IsMatch(cell))
					{
						return cell;
					}
				}
			}
			return null;
		}
		if (this.startCell != null)
		{
			int startIndex = -1;
			int cellIndex = -1;
			this.sheetData.GetCellStore().FindTrackPosition(this.startCell.GetRow(), this.startCell.GetColumn(), out startIndex, out cellIndex);
			for (int i = startIndex; i >= 0; i--)
			{
				Track row = this.sheetData.GetCellStore().GetTrackAt(i);
				// A cellIndex of 0 gives -1 here, so the inner loop is skipped and the scan moves
				// to the previous track's last cell.
				int last = i == startIndex ? cellIndex - 1 : row.Count() - 1;
				for (int j = last; j >= 0; j--)
				{
					Cell3 cell = row.GetItem(j);
					if (this.IsMatch(cell))
					{
						return cell;
					}
				}
			}
			return null;
		}
		for (int i = this.sheetData.GetCellStore().Count - 1; i >= 0; i--)
		{
			Track row = this.sheetData.GetCellStore().GetTrackAt(i);
			for (int j = row.Count() - 1; j >= 0; j--)
			{
				Cell3 cell = row.GetItem(j);
				if (this.IsMatch(cell))
				{
					return cell;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// 在区域内按行查找
	/// </summary>
	private Cell3 FindInRowRange(CellRange7 range)
	{
		if (this.options.SearchNext())
		{
			// The defaults 0 and -1 make the scan start at the first track and, through the
			// condition on first, at its first cell when there is no start cell.
			int startIndex = 0;
			int cellIndex = -1;
			if (this.startCell != null)
			{
				startIndex = -1;
				cellIndex = -1;
				this.sheetData.GetCellStore().FindTrackPosition(this.startCell.GetRow(), this.startCell.GetColumn(), out startIndex, out cellIndex);
			}
			for (int i = startIndex; i < this.sheetData.GetCellStore().Count; i++)
			{
				Track row = this.sheetData.GetCellStore().GetTrackAt(i);
				if (row.channel < range.StartRow)
				{
					continue;
				}
				// Returning instead of continuing treats the tracks as ordered by channel, so no
				// later track can fall inside the bound.
				if (row.channel > range.StartColumn)
				{
					return null;
				}
				int first = (this.startCell != null && i == startIndex) ? cellIndex + 1 : 0;
				for (int j = first; j < row.Count(); j++)
				{
					Cell3 cell = row.GetItem(j);
					if (cell.GetColumn() < range.EndRow)
					{
						continue;
					}
					// Break rather than continue, since a track's cells are visited in column
					// order and the rest lie past the bound.
					if (cell.GetColumn() > range.EndColumn)
					{
						break;
					}
					if (this.IsMatch(cell))
					{
						return cell;
					}
				}
			}
			return null;
		}
		// A backward search with no start cell begins at the last track and its last cell.
		int lastIndex = this.sheetData.GetCellStore().Count - 1;
		int lastCellIndex = -1;
		if (this.startCell != null)
		{
			lastIndex = -1;
			lastCellIndex = -1;
			this.sheetData.GetCellStore().FindTrackPosition(this.startCell.GetRow(), this.startCell.GetColumn(), out lastIndex, out lastCellIndex);
		}
		for (int i = lastIndex; i >= 0; i--)
		{
			Track row = this.sheetData.GetCellStore().GetTrackAt(i);
			// Tracks past the upper bound are skipped while walking back, and the first track
			// below the lower bound ends the search.
			if (row.channel > range.StartColumn)
			{
				continue;
			}
			if (row.channel < range.StartRow)
			{
				return null;
			}
			int last = (this.startCell != null && i == lastIndex) ? lastCellIndex - 1 : row.Count() - 1;
			for (int j = last; j >= 0; j--)
			{
				Cell3 cell = row.GetItem(j);
				if (cell.GetColumn() > range.EndColumn)
				{
					continue;
				}
				if (cell.GetColumn() < range.EndRow)
				{
					break;
				}
				if (this.IsMatch(cell))
				{
					return cell;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// 在区域内按列查找
	/// </summary>
	private Cell3 FindInColumnRange(CellRange7 range)
	{
		// Walks row and column coordinates instead of stored tracks, asking sheetData.GetCellAt
		// for each position and skipping nulls. Columns run from range.EndRow to range.EndColumn,
		// and each column's rows run from range.StartRow to range.StartColumn.
		Cell3 cell = null;
		if (this.options.SearchNext())
		{
			if (this.startCell != null)
			{
				int startRow = this.startCell.GetRow();
				int startColumn = this.startCell.GetColumn();
				if (startColumn > range.EndColumn)
				{
					return null;
				}
				// A start column left of the range is clamped to the range's first column.
				int column = range.EndRow;
				if (startColumn > range.EndRow)
				{
					column = startColumn;
				}
				for (; column <= range.EndColumn; column++)
				{
					int row = range.StartRow;
					// Only in the start column does the scan resume below startRow. For example,
					// startRow 4 gives row 5, while a startRow above range.StartRow starts at
					// range.StartRow.
					if (column == startColumn && startRow >= range.StartRow)
					{
						row = startRow + 1;
					}
					for (; row <= range.StartColumn; row++)
					{
						cell = this.sheetData.GetCellAt(row, column);
						if (cell != null && this.IsMatch(cell))
						{
							return cell;
						}
					}
				}
				return null;
			}
			for (int column = range.EndRow; column <= range.EndColumn; column++)
			{
				for (int row = range.StartRow; row <= range.StartColumn; row++)
				{
					cell = this.sheetData.GetCellAt(row, column);
					if (cell != null && this.IsMatch(cell))
					{
						return cell;
					}
				}
			}
			return null;
		}
		if (this.startCell != null)
		{
			int startRow = this.startCell.GetRow();
			int startColumn = this.startCell.GetColumn();
			// A start column left of the range leaves nothing before it to scan backward.
			if (startColumn < range.EndRow)
			{
				return null;
			}
			int column = range.EndColumn;
			if (startColumn < range.EndColumn)
			{
				column = startColumn;
			}
			for (; column >= range.EndRow; column--)
			{
				int row = range.StartColumn;
				// In the start column the scan resumes one row above startRow, e.g. 4 gives 3.
				if (column == startColumn && startRow <= range.StartColumn)
				{
					row = startRow - 1;
				}
				for (; row >= range.StartRow; row--)
				{
					cell = this.sheetData.GetCellAt(row, column);
					if (cell != null && this.IsMatch(cell))
					{
						return cell;
					}
				}
			}
			return null;
		}
		for (int column = range.EndColumn; column >= range.EndRow; column--)
		{
			for (int row = range.StartColumn; row >= range.StartRow; row--)
			{
				cell = this.sheetData.GetCellAt(row, column);
				if (cell != null && this.IsMatch(cell))
				{
					return cell;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// 枚举的搜索匹配流程
	/// </summary>
	private bool IsMatch(Cell3 cell)
	{
		// Formulas checks formula text on formula cells and values on the others. Values checks
		// every non-empty cell by value. Constants excludes formula cells. Formats checks format
		// text even on empty cells. OnlyFormulas checks formula text alone.
		switch (options.GetLookIn())
		{
		case ScanState.Formulas:
			if (cell.IsEmpty())
			{
				return false;
			}
			if (cell.HasFormula())
			{
				return MatchText(cell.GetText(), false);
			}
			return MatchValue(cell);
		case ScanState.Values:
			if (cell.IsEmpty())
			{
				return false;
			}
			return MatchValue(cell);
		case ScanState.Constants:
			if (cell.HasFormula())
			{
				return false;
			}
			if (cell.IsEmpty())
			{
				return false;
			}
			return MatchValue(cell);
		case ScanState.Formats:
			{
			    CellFormat5 format = cell.GetFormat();
			    if (format != null)
			    {
			        return MatchText(format.GetFormatText(), true);
			    }
			    return false;
			}
		case ScanState.OnlyFormulas:
			if (!cell.HasFormula())
			{
				return false;
			}
			return MatchText(cell.GetText(), false);
		default:
			return false;
		}
	}

	/// <summary>
	/// 匹配字符串
	/// </summary>
	private bool MatchText(string text, bool fromValue)
	{
		if (!options.IsMatchCase())
		{
			// Only the cell text is upper-cased, so when case is ignored textCriteria must already
			// be upper-case for any mode to match.
			text = text.ToUpper();
		}
		switch (options.GetMatchMode())
		{
		// Contains, StartsWith and EndsWith compare plain text only. Regex and wildcards apply
		// just in Whole mode, with the regex taking precedence.
		case MatchMode.Contains:
			return !(text.IndexOf(textCriteria) == -1);
		case MatchMode.StartsWith:
			return text.StartsWith(textCriteria);
		case MatchMode.EndsWith:
			return text.EndsWith(textCriteria);
		case MatchMode.Whole:
			if (options.UseRegex())
			{
				return regex.IsMatch(text);
			}
			if (!useWildcard)
			{
				return text == textCriteria;
			}
			// CompareWildcard returns 0 on a match. It also receives the ignore-case flag.
			return TextHelpers.CompareWildcard(textCriteria, text, !options.IsMatchCase()) == 0;
		default:
			return false;
		}
	}

	/// <summary>
	/// 匹配数字
	/// </summary>
	private bool MatchValue(Cell3 cell)
	{
		// Numbers compare numerically only when compareNumberAsNumber is set, and otherwise
		// through their display text, as do all other non-date values.
		CellType2 type = cell.ValueType();
		if (type == CellType2.Number)
		{
			if (!compareNumberAsNumber)
			{
				return MatchText(cell.GetDisplayText(), true);
			}
			// A tolerance of double.Epsilon is effectively exact equality, so 1.0000001 does not
			// match 1.
			return Math.Abs(cell.ConvertToDouble() - numberCriteria) <= double.Epsilon;
		}
		if (type != CellType2.DateTime)
		{
			return MatchText(cell.GetDisplayText(), true);
		}
		if (!compareDateAsNumber)
		{
			return MatchText(cell.GetDisplayText(), true);
		}
		// For partial modes a date is matched through its numeric string. For example, a value of
		// 45000.5 becomes "45000.5", so Contains with "450" matches it.
		if (options.GetMatchMode() != MatchMode.Whole)
		{
			double num = cell.ConvertToDouble();
			return MatchText(num.ToString(), true);
		}
		return Math.Abs(cell.ConvertToDouble() - numberCriteria) <= double.Epsilon;
	}
}
