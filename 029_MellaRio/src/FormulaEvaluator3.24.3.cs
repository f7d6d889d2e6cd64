/*
 * Computes aggregate results over a formula node's child arguments: geometric mean,
 * linear-regression prediction, sample and population standard deviation, a plain sum, and
 * criteria-driven functions handed to FunctionInvoker.actg. Every method gets each argument's
 * value from ahxo in child order. Most stop at the first ErrorValue3 they meet and return it
 * unchanged. The criteria methods build parallel arrays of ranges, operators and criteria, where
 * ReferenceResolver.qgb splits each criterion into an operator at index 0 and a value at index 1.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Multiplies every accepted value into one product and returns product^(1/count); for 2 and 8
	/// the product is 16, the count is 2, and 16^0.5 gives 4. Array arguments are flattened into a
	/// list, and scalars are converted one at a time.
	/// </summary>
	private object EvaluateGeometricMean(SpreadsheetNode node, EvaluationContext2 context)
	{
		double product = 1.0;
		int count = 0;
		for (int index = 0; index < node.Children().Count; index++)
		{
			SpreadsheetNode child = (SpreadsheetNode)node.Children()[index];
			object value = ahxo(child, context);
			if (value is Array)
			{
				ArrayList values = new ArrayList();
				// lhn fills the values list and returns either an error or another value; the loop
				// below casts each list entry to double.
				value = ValueConverter.lhn(values, value, context, false, false, false, false, Context2.ahgo().abzi(), false);
				if (value is ErrorValue3)
				{
					return value;
				}
				for (int i = 0; i < values.Count; i++)
				{
					if ((double)values[i] < 0.0)
					{
						return (ErrorValue3)5;
					}
					product *= (double)values[i];
				}
				// An array adds all of its flattened entries to the count, so the mean's root
				// covers them as well as the scalars.
				count += values.Count;
				continue;
			}
			// A null argument becomes 0.0, which the zero check below turns into a result of 0.0.
			if (value == null)
			{
				value = 0.0;
			}
			else
			{
				value = ValueConverter.lhl(Context2, value, false);
			}
			if (value is ErrorValue3)
			{
				return value;
			}
			double number = (double)value;
			// A scalar zero returns 0.0 at once, so later arguments are never evaluated, even ones
			// that are negative or errors. A zero inside an array only zeroes the product.
			if (number == 0.0)
			{
				return 0.0;
			}
			if (number < 0.0)
			{
				return (ErrorValue3)5;
			}
			product *= number;
			count++;
		}
		// With no arguments, or only empty arrays, there is nothing to average, so error 5 is
		// returned.
		if (count == 0)
		{
			return (ErrorValue3)5;
		}
		return Math.Pow(product, 1.0 / count);
	}

	/// <summary>
	/// Needs at least three children: x from child 0, then known Y from child 1 and known X from
	/// child 2. lhn pairs the two as double arrays for LinearRegressionPredict. A null x is treated
	/// as 0.0.
	/// </summary>
	private object EvaluateDistribution(SpreadsheetNode node, EvaluationContext2 context)
	{
		object first = ahxo((SpreadsheetNode)node.Children()[0], context);
		object x = ValueConverter.lhl(first, Context2.ahgo().abzi());
		if (x == null)
		{
			x = 0.0;
		}
		else if (x is ErrorValue3)
		{
			return x;
		}
		object knownY = ahxo((SpreadsheetNode)node.Children()[1], context);
		object knownX = ahxo((SpreadsheetNode)node.Children()[2], context);
		object arrays = ValueConverter.lhn(knownY, knownX, Context2.ahgo());
		if (arrays is ErrorValue3)
		{
			return arrays;
		}
		object[] pair = (object[])arrays;
		return StatisticalDistributions.LinearRegressionPredict((double)x, (double[])pair[0], (double[])pair[1]);
	}

	/// <summary>
	/// Keeps a running sum and sum of squares, then applies sqrt((n·Σx² − (Σx)²) / (n(n−1))). For 2
	/// and 4: sum 6, squares 20, n 2, so (40 − 36)/2 = 2 and the result is about 1.414.
	/// </summary>
	private object EvaluateSampleStdDev(SpreadsheetNode node, EvaluationContext2 context)
	{
		double result = 0.0;
		double sumSquares = 0.0;
		double sum = 0.0;
		int count = 0;
		for (int index = 0; index < node.Children().Count; index++)
		{
			SpreadsheetNode child = (SpreadsheetNode)node.Children()[index];
			object value = ahxo(child, context);
			if (value is ErrorValue3)
			{
				return value;
			}
			if (value is double)
			{
				double number = (double)value;
				sum += number;
				sumSquares += number * number;
				count++;
			}
			else if (value is Array)
			{
				foreach (object row in (Array)value)
				{
					if (!(row is Array))
					{
						continue;
					}
					foreach (object item in (Array)row)
					{
						if (item is double)
						{
							double number = (double)item;
							sum += number;
							sumSquares += number * number;
							count++;
						}
					}
				}
			}
		}
		// The n−1 divisor needs at least two numbers, so fewer gives error 0.
		if (count < 2)
		{
			return (ErrorValue3)0;
		}
		result = Math.Sqrt((count * sumSquares - sum * sum) / ((double)count * (count - 1)));
		return result;
	}

	/// <summary>
	/// Same accumulation as the sample version, but divides by n² instead of n(n−1). For 2 and 4
	/// this gives (40 − 36)/4 = 1.
	/// </summary>
	private object EvaluatePopulationStdDev(SpreadsheetNode node, EvaluationContext2 context)
	{
		double result = 0.0;
		double sumSquares = 0.0;
		double sum = 0.0;
		int count = 0;
		for (int index = 0; index < node.Children().Count; index++)
		{
			SpreadsheetNode child = (SpreadsheetNode)node.Children()[index];
			object value = ahxo(child, context);
			if (value is ErrorValue3)
			{
				return value;
			}
			if (value is double)
			{
				double number = (double)value;
				sum += number;
				sumSquares += number * number;
				count++;
			}
			else if (value is Array)
			{
				foreach (object row in (Array)value)
				{
					if (!(row is Array))
					{
						continue;
					}
					foreach (object item in (Array)row)
					{
						if (item is double)
						{
							double number = (double)item;
							sum += number;
							sumSquares += number * number;
							count++;
						}
					}
				}
			}
		}
		// A single number is allowed here and gives 0; only an empty set gives error 0.
		if (count < 1)
		{
			return (ErrorValue3)0;
		}
		result = Math.Sqrt((count * sumSquares - sum * sum) / ((double)count * count));
		return result;
	}

	/// <summary>
	/// Adds each argument converted to double and skips null ones. Whether text may be converted
	/// depends on what kind of node produced the value.
	/// </summary>
	private object EvaluateConditionalSum(SpreadsheetNode node, EvaluationContext2 context)
	{
		double total = 0.0;
		for (int index = 0; index < node.Children().Count; index++)
		{
			SpreadsheetNode child = (SpreadsheetNode)node.Children()[index];
			object value = ahxo(child, context);
			if (value == null)
			{
				continue;
			}
			if (value is ErrorValue3)
			{
				return value;
			}
			bool convertText = true;
			// Only children with a payload are checked. Node kind 2 disables conversion; otherwise
			// the first payload byte decides, against the listed token values.
			if (child.Payload() != null)
			{
				NodeKind3 kind = child.NodeKind();
				if (kind == (NodeKind3)2)
				{
					convertText = false;
				}
				else
				{
					byte token = child.Payload()[0];
					if (token == 11 || token == 23 || token == 29 || token == 33 || token == 34)
					{
						convertText = false;
					}
				}
			}
			value = ValueConverter.lhl(Context2, value, convertText);
			if (value is ErrorValue3)
			{
				return value;
			}
			total += (double)value;
		}
		return total;
	}

	/// <summary>
	/// The node label sets mode, which defaults to 0. Child 0 is the range; child 1 is the
	/// criterion; an optional third child is the target, otherwise the target is the range itself.
	/// </summary>
	private object EvaluateCellReferences(SpreadsheetNode node, EvaluationContext2 context)
	{
		int mode = 0;
		string label = node.Label();
		if (label != null)
		{
			if (label == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 6))
			{
				mode = 0;
			}
			else if (label == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 6))
			{
				mode = 1;
			}
			else if (label == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 6))
			{
				mode = 2;
			}
		}
		// Row-by-row criteria are used when the context's lnf flag is set, or else when
		// StyleMatcher.IsBoldStyle holds for a node with a parent.
		bool matchStyle = context != null && context.lnf();
		if (!matchStyle && node.Parent() != null)
		{
			matchStyle = StyleMatcher.IsBoldStyle(node);
		}
		object first = ahxo((SpreadsheetNode)node.Children()[0], context);
		if (first is ErrorValue3)
		{
			return first;
		}
		object target = first;
		if (node.Children().Count == 3)
		{
			target = ahxo((SpreadsheetNode)node.Children()[2], context);
			if (target is ErrorValue3)
			{
				return target;
			}
		}
		object[] ranges = new object[] { first };
		string[] operators = new string[1];
		object[] criteria = new object[1];
		object criterion = ahxo((SpreadsheetNode)node.Children()[1], context);
		// A null criterion returns 0.0 before any function is called.
		if (criterion == null)
		{
			return 0.0;
		}
		if (criterion is ErrorValue3)
		{
			// An error criterion is not returned; aiuu converts it, and it stays the criterion
			// that is matched.
			criterion = AddressEncoder.aiuu((ErrorValue3)criterion);
		}
		else if (matchStyle && criterion is Array)
		{
			// Builds jagged arrays, one operator and criterion set per row. A null row leaves its
			// slot null. A non-array row gets a single entry.
			Array rows = (Array)criterion;
			string[][] rowOperators = new string[rows.Length][];
			object[][] rowCriteria = new object[rows.Length][];
			for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
			{
				object row = rows.GetValue(rowIndex);
				if (row == null)
				{
					continue;
				}
				if (row is Array)
				{
					Array cells = (Array)row;
					rowOperators[rowIndex] = new string[cells.Length];
					rowCriteria[rowIndex] = new object[cells.Length];
					for (int cellIndex = 0; cellIndex < cells.Length; cellIndex++)
					{
						object cell = ValueConverter.lhn(cells.GetValue(cellIndex));
						if (cell is ErrorValue3)
						{
							return cell;
						}
						object[] cellParts = ReferenceResolver.qgb((string)cell);
						rowOperators[rowIndex][cellIndex] = (string)cellParts[0];
						rowCriteria[rowIndex][cellIndex] = cellParts[1];
					}
				}
				else
				{
					rowOperators[rowIndex] = new string[1];
					rowCriteria[rowIndex] = new object[1];
					object single = ValueConverter.lhn(row);
					if (single is ErrorValue3)
					{
						return single;
					}
					object[] singleParts = ReferenceResolver.qgb((string)single);
					rowOperators[rowIndex][0] = (string)singleParts[0];
					rowCriteria[rowIndex][0] = singleParts[1];
				}
			}
			// This overload receives the mode worked out from the label above and returns
			// directly, skipping the label dispatch below.
			return FunctionInvoker.actg(this, Context2.ahgx(), context, target, ranges, rowOperators, rowCriteria, mode);
		}
		else if (criterion is double)
		{
			// A numeric criterion is kept as its own value and gets the fixed operator string,
			// with no parsing.
			operators[0] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 6);
			criteria[0] = criterion;
		}
		else
		{
			object text = ValueConverter.lhn(criterion);
			if (text is ErrorValue3)
			{
				return text;
			}
			object[] parts = ReferenceResolver.qgb((string)text);
			operators[0] = (string)parts[0];
			criteria[0] = parts[1];
		}
		// The label is checked again to pick the final argument 0, 1 or 2. A null or unmatched
		// label returns null.
		string functionLabel = node.Label();
		if (functionLabel == null)
		{
			return null;
		}
		if (functionLabel == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 6))
		{
			return FunctionInvoker.actg(node, this, Context2.ahgx(), context, target, ranges, operators, criteria, 0);
		}
		if (functionLabel == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 6))
		{
			return FunctionInvoker.actg(node, this, Context2.ahgx(), context, target, ranges, operators, criteria, 1);
		}
		if (functionLabel == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 6))
		{
			return FunctionInvoker.actg(node, this, Context2.ahgx(), context, target, ranges, operators, criteria, 2);
		}
		return null;
	}

	/// <summary>
	/// Child 0 is the target; the rest come in (range, criterion) pairs. With 5 children, count is
	/// 2, read from children 1–2 and 3–4. With 4 children, count is 1 and child 3 is never read.
	/// </summary>
	private object EvaluatePairedArguments(SpreadsheetNode node, EvaluationContext2 context)
	{
		object first = ahxo((SpreadsheetNode)node.Children()[0], context);
		if (first is ErrorValue3)
		{
			return first;
		}
		int offset = 1;
		int count = (node.Children().Count - 1) / 2;
		object[] ranges = new object[count];
		string[] operators = new string[count];
		object[] criteria = new object[count];
		for (int i = 0; i < count; i++)
		{
			ranges[i] = ahxo((SpreadsheetNode)node.Children()[i * 2 + offset], context);
			// Each criterion is made text by lhn before qgb splits it. Range values are passed on
			// unchecked.
			object criterion = ahxo((SpreadsheetNode)node.Children()[i * 2 + offset + 1], context);
			criterion = ValueConverter.lhn(criterion);
			if (criterion is ErrorValue3)
			{
				return criterion;
			}
			object[] parts = ReferenceResolver.qgb((string)criterion);
			operators[i] = (string)parts[0];
			criteria[i] = parts[1];
		}
		return FunctionInvoker.actg(node, this, Context2.ahgx(), context, first, ranges, operators, criteria, 0);
	}
}
