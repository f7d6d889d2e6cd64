/*
 * Computes conditional sums, counts and averages over a range filtered by one or more criteria
 * ranges. CalculateOnArray first loads anchored ranges through the evaluator. It then limits the
 * scan to the smallest row and column count shared by all ranges and tests each position with
 * MatchesAllCriteria. At matching positions it reads the sum-range value through GetCriteriaValue
 * and converts it to a number. CalculateByOperator repeats that scan once per element of a grid of
 * operator/value pairs and returns a jagged array of results. SplitCriteriaAt picks out the
 * operator and value at one position from array-valued criteria.
 */
using System;

internal class FunctionInvoker
{
	/// <summary>
	/// 递归查找criteria参数值
	/// </summary>
	internal static object GetCriteriaValue(FormulaEvaluator3 evaluator, WorkbookContext context, Cell cell, object source, int row, int column)
	{
		// Source is a jagged array indexed row then column, a CellAnchor, or a scalar that is
		// returned unchanged for every position.
		if (source is Array)
		{
			Array rows = (Array)source;
			object value = rows.GetValue(row);
			// A row item that is not an array is returned as is, so a flat array yields the same
			// value for every column of that row.
			if (value == null || !(value is Array))
			{
				return value;
			}
			Array columns = (Array)value;
			value = columns.GetValue(column);
			if (value != null && value is Cell)
			{
				// The evaluated result is written back over the Cell, so a later read at the same
				// position gets the value without evaluating again.
				value = evaluator.WriteRecord((Cell)value);
				columns.SetValue(value, column);
			}
			return value;
		}
		if (source is CellAnchor)
		{
			CellAnchor anchor = (CellAnchor)source;
			// Offsets are relative to the range's top-left corner; for a range starting at row 5,
			// column 2, position (1, 0) reads cell (6, 2).
			int cellRow = anchor.Range.FirstRow + row;
			int cellColumn = anchor.Range.FirstColumn + column;
			Allocator cells = anchor.Sheet.GetCells();
			Cell target = cells.GetCellOrCreate(cellRow, cellColumn);
			if (target == null)
			{
				return null;
			}
			return evaluator.WriteRecord(target);
		}
		return source;
	}

	/// <summary>
	/// 判断所有条件是否都满足
	/// </summary>
	internal static object MatchesAllCriteria(FormulaEvaluator3 evaluator, WorkbookContext context, Cell cell, int row, int column, object[] criteriaRanges, string[] operators, object[] criteriaValues)
	{
		// The first criterion that yields an error returns that error, and the first that yields
		// false returns false. Results that are neither reject nothing, so an empty criteria list
		// gives true.
		for (int i = 0; i < criteriaRanges.Length; i++)
		{
			object value = GetCriteriaValue(evaluator, context, cell, criteriaRanges[i], row, column);
			object match = CriteriaEvaluator.EvaluateCriteria(value, criteriaValues[i], operators[i], context.GetWorkbook().GetOptions().GetDate1904());
			if (match is ErrorValue2)
			{
				return match;
			}
			if (match is bool && !(bool)match)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 根据input判断要进行解析的是数组还是区域
	/// </summary>
	/// <param name="input">input</param>
	/// <returns></returns>
	internal static int[] GetRowAndColumns(object input)
	{
		int[] result = new int[2];
		// The 1x1 default makes a scalar count as a single position.
		result[0] = 1;
		result[1] = 1;

		if (input is Array)
		{
			Array objArray = (Array)input;
			result[0] = objArray.Length;
			object firstObj = objArray.GetValue(0);

			if (firstObj is Array)
			{
				result[1] = ((Array)firstObj).Length;
			}
			else
			{
				// A flat array reports zero columns, so any common size that includes it has no
				// columns and the scan loops never run.
				result[1] = 0;
			}
		}
		else if (input is CellAnchor)
		{
			CellAnchor anchor = (CellAnchor)input;
			// The bounds are inclusive; rows 3 to 7 give 5 rows.
			result[0] = anchor.Range.LastRow - anchor.Range.FirstRow + 1;
			result[1] = anchor.Range.LastColumn - anchor.Range.FirstColumn + 1;
		}
		return result;
	}

	/// <summary>
	/// 取所有区域共同的行数和列数
	/// </summary>
	internal static int[] GetCommonRowAndColumns(object input, object[] criteriaRanges)
	{
		// Each dimension takes the minimum over all ranges. A 10x2 sum range with an 8x3 criteria
		// range gives 8x2, and positions outside that size are ignored.
		int[] result = GetRowAndColumns(input);
		for (int i = 0; i < criteriaRanges.Length; i++)
		{
			int[] other = GetRowAndColumns(criteriaRanges[i]);
			if (result[0] > other[0])
			{
				result[0] = other[0];
			}
			if (result[1] > other[1])
			{
				result[1] = other[1];
			}
		}
		return result;
	}

	/// <summary>
	/// 取出指定位置的符号和值
	/// </summary>
	internal static object[] SplitCriteriaAt(object[] operators, object[] values, int row, int column)
	{
		string[] operatorsAt = new string[operators.Length];
		object[] valuesAt = new object[values.Length];
		for (int i = 0; i < operators.Length; i++)
		{
			// A position missing from an array operator keeps the empty string, while a missing
			// value stays null.
			operatorsAt[i] = "";
			if (operators[i] != null && operators[i] is Array)
			{
				Array operatorRows = (Array)operators[i];
				if (row < operatorRows.Length)
				{
					object operatorItem = operatorRows.GetValue(row);
					if (operatorItem == null)
					{
						continue;
					}
					if (operatorItem is Array)
					{
						Array operatorColumns = (Array)operatorItem;
						if (column < operatorColumns.Length)
						{
							operatorsAt[i] = (string)operatorColumns.GetValue(column);
						}
					}
					else
					{
						operatorsAt[i] = operatorItem.ToString();
					}
				}
			}
			else
			{
				// A non-array operator applies to every position.
				operatorsAt[i] = (string)operators[i];
			}

			// A scalar value is not copied, so its slot stays null.
			if (values[i] == null || !(values[i] is Array))
			{
				continue;
			}
			Array valueRows = (Array)values[i];
			if (row >= valueRows.Length)
			{
				continue;
			}
			object valueItem = valueRows.GetValue(row);
			if (valueItem == null)
			{
				continue;
			}
			if (valueItem is Array)
			{
				Array valueColumns = (Array)valueItem;
				if (column < valueColumns.Length)
				{
					valuesAt[i] = valueColumns.GetValue(column);
				}
			}
			else
			{
				valuesAt[i] = valueItem;
			}
		}
		// Element 0 holds the string[] of operators and element 1 the object[] of values.
		object[] result = new object[2];
		result[0] = operatorsAt;
		result[1] = valuesAt;
		return result;
	}

	/// <summary>
	/// 对条件数组中的每一项分别计算结果
	/// </summary>
	internal static object CalculateByOperator(FormulaEvaluator3 evaluator, WorkbookContext context, Cell cell, object sumRange, object[] criteriaRanges, string[][] operators, object[][] criteriaValues, int mode)
	{
		// The common size is computed once and shared by every grid element.
		int[] size = GetCommonRowAndColumns(sumRange, criteriaRanges);
		object[][] result = new object[operators.Length][];
		for (int highI = 0; highI < operators.Length; highI++)
		{
			result[highI] = new object[operators[highI].Length];
			for (int wideI = 0; wideI < operators[highI].Length; wideI++)
			{
				int count = 0;
				double sum = 0d;
				object match = null;
				object value = null;
				// Each grid element is tested as a single operator/value pair.
				string[] currSigns = new string[1];
				currSigns[0] = operators[highI][wideI];
				object[] currValues = new object[1];
				currValues[0] = criteriaValues[highI][wideI];
				for (int row = 0; row < size[0]; row++)
				{
					for (int column = 0; column < size[1]; column++)
					{
						match = MatchesAllCriteria(evaluator, context, cell, row, column, criteriaRanges, currSigns, currValues);
						if (!(match is bool) || !(bool)match)
						{
							continue;
						}
						// Mode 2 counts matches without reading the sum range, so value stays null
						// and sum stays 0.
						if (mode != 2)
						{
							value = GetCriteriaValue(evaluator, context, cell, sumRange, row, column);
							// An error in the sum range ends the whole call and returns that error
							// instead of the grid.
							if (value != null && value is ErrorValue2)
							{
								return value;
							}
							value = FormulaHelper.ParseNumericText(value, context.GetWorkbook().GetOptions().GetDate1904());
							if (!(value is double))
							{
								continue;
							}
						}
						count++;
						if (value != null)
						{
							sum += (double)value;
						}
					}
				}
				switch (mode)
				{
					// For example, a sum of 9 over a count of 3 gives 3; no counted matches gives
					// DivideByZero.
					case 1:
						if (count != 0)
						{
							result[highI][wideI] = (sum / count);
						}
						else
						{
							result[highI][wideI] = ErrorValue2.DivideByZero;
						}
						break;
					case 2:
						// The count is stored as a double, like the other modes' results.
						result[highI][wideI] = (double)count;
						break;
					default:
						result[highI][wideI] = sum;
						break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// 根据条件对区域求和、计数或求平均值
	/// </summary>
	internal static object CalculateOnArray(DocumentNode node, FormulaEvaluator3 evaluator, WorkbookContext context, Cell cell, object sumRange, object[] criteriaRanges, string[] operators, object[] criteriaValues, int mode)
	{
		// Each anchored range is replaced by the Tag of the block LoadBlock returns, and
		// GetCriteriaValue then reads it as an array or a scalar.
		if (sumRange != null && sumRange is CellAnchor)
		{
			CellAnchor anchor = (CellAnchor)sumRange;
			sumRange = evaluator.LoadBlock(anchor, true, true, true).Tag;
		}
		for (int i = 0; i < criteriaRanges.Length; i++)
		{
			object criteriaRange = criteriaRanges[i];
			if (criteriaRange != null && criteriaRange is CellAnchor)
			{
				CellAnchor criteriaAnchor = (CellAnchor)criteriaRange;
				// This writes into the caller's criteriaRanges array.
				criteriaRanges[i] = evaluator.LoadBlock(criteriaAnchor, true, true, true).Tag;
			}
		}

		int count = 0;
		double sum = 0d;
		object match = null;
		object value = null;
		int[] size = GetCommonRowAndColumns(sumRange, criteriaRanges);
		for (int row = 0; row < size[0]; row++)
		{
			for (int column = 0; column < size[1]; column++)
			{
				// Every criterion must hold at the same row and column for the position to match.
				match = MatchesAllCriteria(evaluator, context, cell, row, column, criteriaRanges, operators, criteriaValues);
				if (!(match is bool) || !(bool)match)
				{
					continue;
				}
				if (mode != 2)
				{
					value = GetCriteriaValue(evaluator, context, cell, sumRange, row, column);
					if (value != null && value is ErrorValue2)
					{
						return value;
					}
					// Null values are skipped, so they are not counted toward an average.
					if (value == null)
					{
						continue;
					}
					value = FormulaHelper.ParseNumericText(value, context.GetWorkbook().GetOptions().GetDate1904());
					if (!(value is double))
					{
						continue;
					}
				}
				// Outside mode 2, only numeric matches are counted. For example, matches holding
				// 4, null and 8 give a sum of 12, a count of 2 and an average of 6.
				count++;
				if (value != null)
				{
					sum += (double)value;
				}
			}
		}

		// Mode 1 averages, mode 2 counts, and any other mode sums.
		switch (mode)
		{
			case 1:
				if (count != 0)
				{
					return (sum / count);
				}
				return ErrorValue2.DivideByZero;
			case 2:
				return (double)count;
			default:
				return sum;
		}
	}
}
