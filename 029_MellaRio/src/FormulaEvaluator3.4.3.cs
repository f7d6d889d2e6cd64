/*
 * Evaluates spreadsheet functions from parsed formula nodes. The first method treats its first
 * argument as a table whose top row holds headers. It finds the field column by a 1-based number
 * or a case-insensitive header name, and maps each criteria header to a table column. It then
 * selects records that satisfy any criteria row and dispatches on the node label to count, fetch
 * or aggregate the field values. The second method passes a rate and a numeric list to a
 * calculator. In both, error values from arguments are returned unchanged.
 */
using System;
using System.Collections;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// The countNonEmpty flag only controls nonEmptyCount, which counts selected records whose
	/// field cell is non-null, before any conversion.
	/// </summary>
	private object EvaluateFunction(SpreadsheetNode node, EvaluationContext2 context, bool countNonEmpty)
	{
		int key = 17;

		object database = ahxo((SpreadsheetNode)node.Children()[0], context);
		if (database == null)
		{
			return ErrorValue3.Value;
		}
		if (database is ErrorValue3)
		{
			return database;
		}
		if (!(database is Array))
		{
			return ErrorValue3.Value;
		}
		// Row 0 of the table is headers; records start at row 1.
		object[][] rows = (object[][])database;

		object field = ahxo((SpreadsheetNode)node.Children()[1], context);
		if (field == null)
		{
			return ErrorValue3.Value;
		}
		if (field is ErrorValue3)
		{
			return field;
		}

		int column = -1;
		bool found = false;
		string[] headers = new string[rows[0].Length];
		if (field is double)
		{
			// A numeric field is 1-based, so 3 selects column 2, and 0 or anything past the width
			// gives a value error. Headers are still collected here because criteria matching
			// needs them.
			column = (int)NumberConverter.aown(field) - 1;
			if (column < 0 || column >= rows[0].Length)
			{
				return ErrorValue3.Value;
			}
			for (int i = 0; i < rows[0].Length; i++)
			{
				if (rows[0][i] != null)
				{
					headers[i] = rows[0][i].ToString().ToUpper();
				}
			}
		}
		else
		{
			// Names compare upper-cased, so "age" finds "AGE". With duplicate headers the first
			// one wins, because found stops later matches.
			string fieldName = field.ToString().ToUpper();
			for (int i = 0; i < rows[0].Length; i++)
			{
				if (rows[0][i] == null)
				{
					continue;
				}
				headers[i] = rows[0][i].ToString().ToUpper();
				if (!found && headers[i] == fieldName)
				{
					found = true;
					column = i;
				}
			}
			if (!found)
			{
				return ErrorValue3.Value;
			}
		}

		object criteria = ahxo((SpreadsheetNode)node.Children()[2], context);
		if (criteria == null)
		{
			return ErrorValue3.Value;
		}
		if (criteria is ErrorValue3)
		{
			return criteria;
		}
		if (!(criteria is Array))
		{
			return ErrorValue3.Value;
		}
		object[][] conditions = ArrayHelper.wug((object[][])criteria);
		// columnMap[c] is the table column that criteria column c tests; row 0 of conditions holds
		// the criteria headers.
		int[] columnMap = new int[conditions[0].Length];
		for (int criteriaColumn = 0; criteriaColumn < conditions[0].Length; criteriaColumn++)
		{
			if (conditions[0][criteriaColumn] == null)
			{
				continue;
			}
			string header = conditions[0][criteriaColumn].ToString().ToUpper();
			bool matched = false;
			for (int y = 0; y < headers.Length; y++)
			{
				if (headers[y] == header)
				{
					columnMap[criteriaColumn] = y;
					matched = true;
					break;
				}
			}
			// When a criteria header names no table column, the result depends only on the label:
			// a value error, a divide-by-zero error or 0. No records are scanned.
			if (!matched)
			{
				string name = node.Label();
				if (name == CellsColor.b("", key))
				{
					return ErrorValue3.Value;
				}
				if (name == CellsColor.b("", key) || name == CellsColor.b("", key) || name == CellsColor.b("", key)
					|| name == CellsColor.b("", key) || name == CellsColor.b("", key))
				{
					return ErrorValue3.Div0;
				}
				return 0d;
			}
		}

		for (int criteriaRow = 1; criteriaRow < conditions.Length; criteriaRow++)
		{
			object[] criteriaCells = conditions[criteriaRow];
			for (int cellIndex = 0; cellIndex < criteriaCells.Length; cellIndex++)
			{
				if (conditions[criteriaRow][cellIndex] == null)
				{
					continue;
				}
				string text = conditions[criteriaRow][cellIndex].ToString();
				// Text starting with a comparison character goes to qgb whole. The matching loop
				// casts every non-null cell to an operator/operand pair, so qgb's result must have
				// that shape.
				if (text[0] == '=' || text[0] == '<' || text[0] == '>')
				{
					conditions[criteriaRow][cellIndex] = ReferenceResolver.qgb(text);
					continue;
				}
				if (conditions[criteriaRow][cellIndex] is string)
				{
					object parsed = ReferenceResolver.qga((string)conditions[criteriaRow][cellIndex]);
					if (parsed != null && !(parsed is ErrorValue3))
					{
						conditions[criteriaRow][cellIndex] = parsed;
					}
				}
				// Other cells become a pair of a fixed operator string and the operand. A numeric
				// parse from qga replaces the text only when it is non-null and not an error.
				conditions[criteriaRow][cellIndex] = new object[] { CellsColor.b("", key), conditions[criteriaRow][cellIndex] };
			}
		}

		ArrayList values = new ArrayList();
		int nonEmptyCount = 0;
		for (int rowIndex = 1; rowIndex < rows.Length; rowIndex++)
		{
			object[] record = rows[rowIndex];
			bool matches = true;
			// Criteria rows are OR'ed and cells within a row are AND'ed. With rows {Age >30} and
			// {City =X}, a record passes if either row holds. With only a header row this loop
			// never runs, matches stays true, and every record is selected.
			for (int criteriaRow = 1; criteriaRow < conditions.Length; criteriaRow++)
			{
				object[] criteriaCells = conditions[criteriaRow];
				matches = true;
				for (int cellIndex = 0; cellIndex < criteriaCells.Length; cellIndex++)
				{
					if (criteriaCells[cellIndex] == null)
					{
						continue;
					}
					object[] condition = (object[])criteriaCells[cellIndex];
					// Any comparison error aborts the whole evaluation, not just this record.
					object result = ReferenceResolver.qga(record[columnMap[cellIndex]], condition[1], (string)condition[0], Context2.ahgo().abzi());
					if (result is ErrorValue3)
					{
						return result;
					}
					if (!(bool)result)
					{
						matches = false;
						break;
					}
				}
				if (matches)
				{
					break;
				}
			}
			if (!matches)
			{
				continue;
			}

			object value = record[column];
			if (value == null)
			{
				continue;
			}
			if (countNonEmpty)
			{
				nonEmptyCount++;
			}
			// This label keeps raw values and fails with a number error as soon as a second record
			// matches.
			if (node.Label() == CellsColor.b("", key))
			{
				values.Add(value);
				if (values.Count > 1)
				{
					return ErrorValue3.Num;
				}
			}
			else
			{
				// Values that convert to an error are dropped silently, so later counts and
				// statistics see only convertible values.
				value = ValueConverter.lhl(value, Context2.ahgo().abzi());
				if (!(value is ErrorValue3))
				{
					values.Add(value);
				}
			}
		}

		string functionName = node.Label();
		if (functionName == CellsColor.b("", key))
		{
			// This counts converted values, while the next branch counts non-null cells.
			return (double)values.Count;
		}
		if (functionName == CellsColor.b("", key))
		{
			return (double)nonEmptyCount;
		}
		if (functionName == CellsColor.b("", key))
		{
			if (values.Count == 0)
			{
				return ErrorValue3.Value;
			}
			if (values.Count > 1)
			{
				return ErrorValue3.Num;
			}
			return values[0];
		}
		// Which labels give divide-by-zero and which give 0 for no values mirrors the
		// unmatched-header case above.
		if (values.Count == 0)
		{
			if (functionName == CellsColor.b("", key) || functionName == CellsColor.b("", key) || functionName == CellsColor.b("", key)
				|| functionName == CellsColor.b("", key) || functionName == CellsColor.b("", key))
			{
				return ErrorValue3.Div0;
			}
			return 0d;
		}

		double[] numbers = new double[values.Count];
		for (int i = 0; i < values.Count; i++)
		{
			// The cast requires every kept value to be a boxed double.
			numbers[i] = (double)values[i];
		}

		if (functionName == CellsColor.b("", key))
		{
			return StatisticalDistributions.RangeMean(numbers, 1, numbers.Length);
		}
		if (functionName == CellsColor.b("", key))
		{
			return StatisticalDistributions.Maximum(numbers);
		}
		if (functionName == CellsColor.b("", key))
		{
			return StatisticalDistributions.Minimum(numbers);
		}
		if (functionName == CellsColor.b("", key))
		{
			return StatisticalDistributions.Product(numbers);
		}
		if (functionName == CellsColor.b("", key))
		{
			return StatisticalDistributions.SampleStandardDeviation(numbers);
		}
		if (functionName == CellsColor.b("", key))
		{
			return StatisticalDistributions.PopulationStandardDeviation(numbers);
		}
		if (functionName == CellsColor.b("", key))
		{
			return StatisticalDistributions.RunningSum(numbers);
		}
		if (functionName == CellsColor.b("", key))
		{
			return StatisticalDistributions.SampleVariance(numbers);
		}
		if (functionName == CellsColor.b("", key))
		{
			return StatisticalDistributions.PopulationVariance(numbers);
		}
		return null;
	}

	/// <summary>
	/// Evaluates the first child as an optional rate and the second as a list converted to
	/// double[], then passes both to atsd. An error in either argument is returned before the call.
	/// </summary>
	private object EvaluateBinaryOperation(SpreadsheetNode node, EvaluationContext2 context)
	{
		object rate = EvaluateOptionalNumber((SpreadsheetNode)node.Children()[0], context);
		if (rate is ErrorValue3)
		{
			return rate;
		}
		SpreadsheetNode valuesNode = (SpreadsheetNode)node.Children()[1];
		object values = ahxo(valuesNode, context);
		values = ValueConverter.lhn(values, context, Context2.ahgo().abzi(), true);
		if (values is ErrorValue3)
		{
			return values;
		}
		double[] amounts = (double[])values;
		return DayCountCalculator.atsd((double)rate, amounts);
	}
}
