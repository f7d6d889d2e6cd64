/*
 * Spreadsheet-style aggregate functions that each take the raw argument text, split it with
 * SplitDelimitedText, read cell values through ParseCellToken or EvaluateCell, and return the
 * total formatted with double.ToString. EvaluateSum2 filters one range by a criterion and sums the
 * matching cells of a second range, which it may resize to fit. EvaluateArrayProduct multiplies
 * ranges element by element and adds the products. The remaining methods sum squares, or sum a
 * squared combination over two equally sized ranges. A wrong argument count returns an entry of
 * the afpl table instead of a number.
 */
using System;
using System.Globalization;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetFunctions : IDisposable
{
	/// <summary>
	/// Sums cells of the optional third argument, or of the first when only two are given, whose
	/// counterpart in the first range satisfies the criterion in the second argument; the
	/// criterion's leading prefix selects the comparison code, and 'e' means plain text equality.
	/// </summary>
	public string EvaluateSum2(string arguments)
	{
		string[] parts = SplitDelimitedText(arguments);
		int count = parts.GetLength(0);
		// Only two or three arguments are accepted; any other count yields the afpl entry at
		// ResultIndex.
		if (count != 2 && count != 3)
		{
			return afpl[ResultIndex];
		}
		string range = parts[0];
		string criteria = parts[1];
		if (criteria.Length < 1)
		{
			return RecordTableEnumerator.b("", 18);
		}
		char comparison = 'e';
		// A criterion that neither starts with afsh[0] nor starts with a character found in the
		// string from RecordTableEnumerator.b is treated as a cell reference and replaced by that
		// cell's value.
		if (criteria[0] != afsh[0] && RecordTableEnumerator.b("", 18).IndexOf(criteria[0]) == -1)
		{
			criteria = ParseCellToken(criteria);
		}
		// quoteOffset is 1 when the criterion begins with afsh[0], so the prefix tests skip that
		// character and each Substring below also drops one trailing character; for example a
		// six-character criterion with offset 1 and a two-character prefix keeps the two
		// characters starting at index 3.
		int quoteOffset = (criteria.Length > 0 && criteria[0] == afsh[0]) ? 1 : 0;
		double threshold = double.MinValue;
		// Each matched prefix is removed and sets the comparison code used by the switch below;
		// the last branch strips a one-character prefix but keeps comparison 'e'.
		if (criteria.Substring(quoteOffset).StartsWith(RecordTableEnumerator.b("", 18)))
		{
			criteria = criteria.Substring(quoteOffset + 2, criteria.Length - 2 - 2 * quoteOffset);
			comparison = 'j';
		}
		else if (criteria.Substring(quoteOffset).StartsWith(RecordTableEnumerator.b("", 18)))
		{
			criteria = criteria.Substring(quoteOffset + 2, criteria.Length - 2 - 2 * quoteOffset);
			comparison = 'k';
		}
		else if (criteria.Substring(quoteOffset).StartsWith(RecordTableEnumerator.b("", 18)))
		{
			criteria = criteria.Substring(quoteOffset + 1, criteria.Length - 1 - 2 * quoteOffset);
			comparison = 'l';
		}
		else if (criteria.Substring(quoteOffset).StartsWith(RecordTableEnumerator.b("", 18)))
		{
			criteria = criteria.Substring(quoteOffset + 1, criteria.Length - 1 - 2 * quoteOffset);
			comparison = 'g';
		}
		else if (criteria.Substring(quoteOffset).StartsWith(RecordTableEnumerator.b("", 18)))
		{
			criteria = criteria.Substring(quoteOffset + 1, criteria.Length - 1 - 2 * quoteOffset);
		}
		criteria = criteria.Replace(afsh, "");
		// The return value is ignored: on a failed parse double.TryParse sets threshold to 0,
		// replacing the double.MinValue start value, so a non-numeric criterion compares against 0
		// in the numeric cases.
		double.TryParse(criteria, out threshold);

		string sumRange = (count == 2) ? range : parts[2];
		string[] cells = ParseCellRange(range);
		string[] sumCells = ParseCellRange(sumRange);
		int cellCount = cells.GetLength(0);
		// When the sum range has fewer cells than the criteria range, its end is pushed out along
		// the axis it spans; for example with five criteria cells and sum range B1:B3 the rows
		// differ, so lastRow grows from 3 to 5 and the range is rebuilt ending at row 5. A larger
		// sum range is left alone and only its first cellCount cells are read.
		if (cellCount > sumCells.GetLength(0))
		{
			int separator = sumRange.IndexOf(':');
			if (separator > -1)
			{
				int firstRow = ParseIndexSuffix(sumRange.Substring(0, separator));
				int firstColumn = ParseColumnIndex(sumRange.Substring(0, separator));
				int lastRow = ParseIndexSuffix(sumRange.Substring(separator + 1));
				int lastColumn = ParseColumnIndex(sumRange.Substring(separator + 1));
				// If both the rows and the columns are equal, neither end moves and the rebuilt
				// range matches the original.
				if (firstRow != lastRow)
				{
					lastRow += cellCount - sumCells.GetLength(0);
				}
				else if (firstColumn != lastColumn)
				{
					lastColumn += cellCount - sumCells.GetLength(0);
				}
				sumRange = sumRange.Substring(0, separator + 1) + Bounds.ToColumnName(lastColumn) + lastRow.ToString();
				sumCells = ParseCellRange(sumRange);
			}
		}

		double sum = 0.0;
		double value;
		string cellValue;
		// Each case walks the criteria cells by index and adds the sum cell at the same index only
		// when that sum cell also parses as a number; the numeric cases skip criteria cells that
		// do not parse.
		switch (comparison)
		{
			case 'e':
				for (int index = 0; index < cellCount; index++)
				{
					cellValue = ParseCellToken(cells[index]);
					// afsh is removed from the cell value before comparing it with the already
					// stripped criterion, and the string comparison is ordinal and case-sensitive.
					if (cellValue.Replace(afsh, "") == criteria)
					{
						cellValue = ParseCellToken(sumCells[index]);
						if (double.TryParse(cellValue, NumberStyles.Any, null, out value))
						{
							sum += value;
						}
					}
				}
				break;
			case 'g':
				for (int index = 0; index < cellCount; index++)
				{
					cellValue = ParseCellToken(cells[index]);
					if (double.TryParse(cellValue, out value) && value > threshold)
					{
						cellValue = ParseCellToken(sumCells[index]);
						if (double.TryParse(cellValue, NumberStyles.Any, null, out value))
						{
							sum += value;
						}
					}
				}
				break;
			case 'j':
				for (int index = 0; index < cellCount; index++)
				{
					cellValue = ParseCellToken(cells[index]);
					if (double.TryParse(cellValue, out value) && value >= threshold)
					{
						cellValue = ParseCellToken(sumCells[index]);
						if (double.TryParse(cellValue, out value))
						{
							sum += value;
						}
					}
				}
				break;
			case 'k':
				for (int index = 0; index < cellCount; index++)
				{
					cellValue = ParseCellToken(cells[index]);
					if (double.TryParse(cellValue, out value) && value <= threshold)
					{
						cellValue = ParseCellToken(sumCells[index]);
						if (double.TryParse(cellValue, NumberStyles.Any, null, out value))
						{
							sum += value;
						}
					}
				}
				break;
			case 'l':
				for (int index = 0; index < cellCount; index++)
				{
					cellValue = ParseCellToken(cells[index]);
					if (double.TryParse(cellValue, out value) && value < threshold)
					{
						cellValue = ParseCellToken(sumCells[index]);
						if (double.TryParse(cellValue, NumberStyles.Any, null, out value))
						{
							sum += value;
						}
					}
				}
				break;
		}
		return sum.ToString();
	}

	/// <summary>
	/// Treats each range argument as a same-shaped block, multiplies the cells at the same position
	/// across all blocks, and returns the sum of those products.
	/// </summary>
	public string EvaluateArrayProduct(string arguments)
	{
		double sum = 0.0;
		int count = 0;
		double[] products = null;
		UnquoteText(ref arguments);
		string[] parts = SplitDelimitedText(arguments);
		foreach (string part in parts)
		{
			// Processing stops at the first argument without ':', ignoring that argument and
			// everything after it.
			if (part.IndexOf(':') <= -1)
			{
				break;
			}
			int separator = part.IndexOf(RecordTableEnumerator.b("", 8));
			int firstRow = ParseIndexSuffix(part.Substring(0, separator));
			int firstColumn = ParseColumnIndex(part.Substring(0, separator));
			int lastRow = ParseIndexSuffix(part.Substring(separator + 1));
			int lastColumn = ParseColumnIndex(part.Substring(separator + 1));
			if (products == null)
			{
				// The products array is sized and filled with 1.0 from the first range only; for
				// example A1:B2 gives (2-1+1)*(2-1+1) = 4 slots, and each later range writes into
				// the slots in the same row-major order.
				count = (lastRow - firstRow + 1) * (lastColumn - firstColumn + 1);
				products = new double[count];
				for (int position = 0; position < count; position++)
				{
					products[position] = 1.0;
				}
			}
			CalculationContext context = GetCacheForEngine(afps);
			string sheetName = EscapeExclamation(part);
			IFormulaEngine engine;
			// Without a sheet name from EscapeExclamation the current engine afps is used;
			// otherwise the engine is looked up by name in the calculation context.
			if (sheetName == null || sheetName.Length == 0)
			{
				engine = afps;
			}
			else
			{
				engine = (IFormulaEngine)context.enginesByName[sheetName];
			}
			int cell = 0;
			for (int row = firstRow; row <= lastRow; row++)
			{
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					double value;
					if (double.TryParse(EvaluateCell(engine, row, column).Replace(afsh, ""), NumberStyles.Any, null, out value))
					{
						products[cell] = products[cell] * value;
					}
					else
					{
						// A cell that is not numeric after removing afsh zeroes its slot, and
						// since later factors only multiply, that slot stays 0.
						products[cell] = 0.0;
					}
					cell++;
				}
			}
		}
		// When no range argument was seen, count stays 0 and the result is "0".
		for (int position = 0; position < count; position++)
		{
			sum += products[position];
		}
		return sum.ToString();
	}

	public string SumOfSquares(string arguments)
	{
		// These styles allow signs, whitespace, a decimal point, thousands separators and
		// exponents but not currency symbols or parentheses, and with a null provider parsing
		// follows the current culture.
		const NumberStyles styles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent;
		double sum = 0.0;
		double value;
		UnquoteText(ref arguments);
		string[] parts = SplitDelimitedText(arguments);
		foreach (string part in parts)
		{
			string cellValue;
			if (part.IndexOf(':') > -1)
			{
				string[] cells = ParseCellRange(part);
				foreach (string cell in cells)
				{
					try
					{
						cellValue = ParseCellToken(cell);
					}
					catch (Exception ex)
					{
						// A failure reading a cell either rethrows the stored LastError when
						// rethrowErrors is set, or ends the whole function with the exception
						// message as its result.
						if (rethrowErrors && LastError() != null)
						{
							throw LastError();
						}
						return ex.Message;
					}
					// Empty and non-numeric values are skipped rather than counted.
					if (cellValue.Length > 0 && double.TryParse(cellValue, styles, null, out value))
					{
						sum += value * value;
					}
				}
			}
			else
			{
				try
				{
					cellValue = ParseCellToken(part);
				}
				catch (Exception ex)
				{
					if (rethrowErrors && LastError() != null)
					{
						throw LastError();
					}
					return ex.Message;
				}
				if (cellValue.Length > 0 && double.TryParse(cellValue, styles, null, out value))
				{
					sum += value * value;
				}
			}
		}
		return sum.ToString();
	}

	/// <summary>
	/// Adds first² − second² for each pair of cells at the same index in two equally sized ranges;
	/// for values 3 and 2 a pair contributes 9 − 4 = 5.
	/// </summary>
	public string SumSquaredDifference(string arguments)
	{
		string[] parts = SplitDelimitedText(arguments);
		int count = parts.Length;
		double sum = 0.0;
		double first = 0.0;
		double second = 0.0;
		string result;
		// A wrong argument count returns afpl[afrd], while ranges of different sizes return
		// afpl[ErrorIndex].
		if (count != 2)
		{
			result = afpl[afrd];
		}
		else
		{
			string[] firstCells = ParseCellRange(parts[0]);
			string[] secondCells = ParseCellRange(parts[1]);
			int cellCount = firstCells.GetLength(0);
			if (cellCount != secondCells.GetLength(0))
			{
				result = afpl[ErrorIndex];
			}
			else
			{
				for (int i = 0; i < cellCount; i++)
				{
					// A pair is skipped entirely when either of its cells fails to parse.
					if (double.TryParse(ParseCellToken(firstCells[i]), NumberStyles.Any, null, out first) && double.TryParse(ParseCellToken(secondCells[i]), NumberStyles.Any, null, out second))
					{
						sum += first * first - second * second;
					}
				}
				result = sum.ToString();
			}
		}
		return result;
	}

	/// <summary>
	/// Follows the same pairing rules as SumSquaredDifference but adds first² + second², so values
	/// 3 and 2 contribute 13.
	/// </summary>
	public string SumSquaredPairs(string arguments)
	{
		string[] parts = SplitDelimitedText(arguments);
		int count = parts.Length;
		double sum = 0.0;
		double first = 0.0;
		double second = 0.0;
		string result;
		if (count != 2)
		{
			result = afpl[afrd];
		}
		else
		{
			string[] firstCells = ParseCellRange(parts[0]);
			string[] secondCells = ParseCellRange(parts[1]);
			int cellCount = firstCells.GetLength(0);
			if (cellCount != secondCells.GetLength(0))
			{
				result = afpl[ErrorIndex];
			}
			else
			{
				for (int i = 0; i < cellCount; i++)
				{
					if (double.TryParse(ParseCellToken(firstCells[i]), NumberStyles.Any, null, out first) && double.TryParse(ParseCellToken(secondCells[i]), NumberStyles.Any, null, out second))
					{
						sum += first * first + second * second;
					}
				}
				result = sum.ToString();
			}
		}
		return result;
	}

	/// <summary>
	/// Follows the same pairing rules, adding (first − second)² per pair, so values 3 and 2
	/// contribute 1.
	/// </summary>
	public string SumSquaredDeviation(string arguments)
	{
		string[] parts = SplitDelimitedText(arguments);
		int count = parts.Length;
		double sum = 0.0;
		double first = 0.0;
		double second = 0.0;
		string result;
		if (count != 2)
		{
			result = afpl[afrd];
		}
		else
		{
			string[] firstCells = ParseCellRange(parts[0]);
			string[] secondCells = ParseCellRange(parts[1]);
			int cellCount = firstCells.GetLength(0);
			if (cellCount != secondCells.GetLength(0))
			{
				result = afpl[ErrorIndex];
			}
			else
			{
				for (int i = 0; i < cellCount; i++)
				{
					if (double.TryParse(ParseCellToken(firstCells[i]), NumberStyles.Any, null, out first) && double.TryParse(ParseCellToken(secondCells[i]), NumberStyles.Any, null, out second))
					{
						sum += Math.Pow(first - second, 2.0);
					}
				}
				result = sum.ToString();
			}
		}
		return result;
	}
}
