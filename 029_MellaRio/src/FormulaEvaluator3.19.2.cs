/*
 * Evaluates a group of worksheet functions from parsed formula nodes. Each method reads its
 * arguments from node.pdj() and evaluates them recursively through Evaluate against the current
 * cell. It returns a number, an array, null or an ErrorValue2. Error values found in arguments are
 * usually handed straight back. Only wrong argument counts in EvaluateRank and EvaluateStatistic
 * throw RecordException. DateTime values become serial numbers through the workbook model's xga()
 * setting before any arithmetic.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Multiplies every numeric argument and walks two-level arrays cell by cell. Nulls and
	/// non-numeric array cells are skipped, and the first error value met is returned.
	/// </summary>
	private object ComputeProduct(FormulaNode2 node, Cell3 cell)
	{
		double product = 1.0;
		// Stays true until a number is multiplied in, so a call with no usable numbers yields 0.0
		// rather than the starting 1.0.
		bool isEmpty = true;
		for (int i = 0; i < node.pdj().Count; i++)
		{
			FormulaNode2 argument = (FormulaNode2)node.pdj()[i];
			object value = Evaluate(argument, cell);
			if (value == null)
			{
				continue;
			}
			if (value is ErrorValue2)
			{
				return value;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.Object:
					// An object that is not an Array is ignored. An Array is treated as jagged,
					// with each element itself an Array of cell values.
					Array rows = value as Array;
					if (rows == null)
					{
						break;
					}
					for (int j = 0; j < rows.Length; j++)
					{
						Array row = (Array)rows.GetValue(j);
						for (int k = 0; k < row.Length; k++)
						{
							object item = row.GetValue(k);
							if (item == null)
							{
								continue;
							}
							if (item is ErrorValue2)
							{
								return item;
							}
							double number;
							switch (Type.GetTypeCode(item.GetType()))
							{
								case TypeCode.Double:
									number = (double)item;
									break;
								case TypeCode.DateTime:
									number = DateConverter.asia((DateTime)item, Context2.BookModel().xga());
									break;
								default:
									continue;
							}
							// A zero returns the boxed int 0 at once, so later arguments,
							// including error ones, are never evaluated.
							if (number == 0.0)
							{
								return 0;
							}
							product *= number;
							isEmpty = false;
						}
					}
					break;
				case TypeCode.Double:
					double doubleValue = (double)value;
					if (doubleValue == 0.0)
					{
						return 0;
					}
					product *= doubleValue;
					isEmpty = false;
					break;
				case TypeCode.DateTime:
					double serial = DateConverter.asia((DateTime)value, Context2.BookModel().xga());
					if (serial == 0.0)
					{
						return 0;
					}
					product *= serial;
					isEmpty = false;
					break;
				case TypeCode.String:
					// Text is used only when the argument node's first pdh() entry is 23. Any
					// other string is ignored.
					if (argument.pdh()[0] != 23)
					{
						break;
					}
					// Text rejected by TextHelper.ayjt gives a value error. Text it accepts but
					// double.Parse cannot read is dropped by the empty catch and leaves isEmpty
					// unchanged.
					if (!TextHelper.ayjt((string)value))
					{
						return ErrorValue2.Value;
					}
					try
					{
						product *= double.Parse((string)value);
						isEmpty = false;
					}
					catch
					{
					}
					break;
			}
		}
		if (!isEmpty)
		{
			return product;
		}
		return 0.0;
	}

	/// <summary>
	/// Squares the statistic that MatrixStatistics.PairedStatistic computes over two equal-length
	/// vectors. For example, 0.8 gives 0.64. Either vector being null gives null, and a length
	/// mismatch gives NotAvailable.
	/// </summary>
	private object EvaluateSumOfSquaredDifferences(FormulaNode2 node, Cell3 cell)
	{
		FormulaNode2 firstNode = (FormulaNode2)node.pdj()[0];
		double[] first = EvaluateVector(firstNode, cell);
		if (first == null)
		{
			return null;
		}
		FormulaNode2 secondNode = (FormulaNode2)node.pdj()[1];
		double[] second = EvaluateVector(secondNode, cell);
		if (second == null)
		{
			return null;
		}
		if (first.Length != second.Length)
		{
			return ErrorValue2.NotAvailable;
		}
		object statistic = MatrixStatistics.PairedStatistic(first, second);
		if (statistic is ErrorValue2)
		{
			return statistic;
		}
		return (double)statistic * (double)statistic;
	}

	private object EvaluateBinaryComparison(FormulaNode2 node, Cell3 cell)
	{
		object left = Evaluate((FormulaNode2)node.pdj()[0], cell);
		object right = Evaluate((FormulaNode2)node.pdj()[1], cell);
		return ValueComparer2.pdp(left, right, Context2.BookModel());
	}

	/// <summary>
	/// Ranks a number among the numeric cells of a range. The optional third argument picks
	/// ascending order when it is non-zero and descending order otherwise.
	/// </summary>
	private object EvaluateRank(FormulaNode2 node, Cell3 cell)
	{
		if (node.pdj() == null || (node.pdj().Count != 2 && node.pdj().Count != 3))
		{
			throw new RecordException(ErrorCode.InvalidArgumentCount, cell.Workbook2().aead().jsx() + "," + cell.Address());
		}
		FormulaNode2 valueNode = (FormulaNode2)node.pdj()[0];
		object value = Evaluate(valueNode, cell);
		FormulaNode2 rangeNode = (FormulaNode2)node.pdj()[1];
		object range = Evaluate(rangeNode, cell);
		if (!(range is object[][]))
		{
			return ErrorValue2.Number;
		}
		object[][] rows = (object[][])range;
		if (!(value is double))
		{
			return ErrorValue2.Value;
		}
		// The first row's length sets the column count used for every row.
		object[] firstRow = rows[0];
		ArrayList sorted = new ArrayList();
		for (int i = 0; i < rows.Length; i++)
		{
			for (int j = 0; j < firstRow.Length; j++)
			{
				object current = rows[i][j];
				if (current is double)
				{
					sorted.Add(current);
				}
			}
		}
		// Ascending sort, so ties sit next to each other.
		sorted.Sort();
		double target = (double)value;
		for (int k = 0; k < sorted.Count; k++)
		{
			if ((double)sorted[k] != target)
			{
				continue;
			}
			if (node.pdj().Count == 3)
			{
				FormulaNode2 orderNode = (FormulaNode2)node.pdj()[2];
				// The order argument is evaluated only after a match is found. If there is no
				// match, NotAvailable is returned even when that argument is invalid.
				object orderValue = Evaluate(orderNode, cell);
				if (!(orderValue is double))
				{
					return ErrorValue2.Value;
				}
				int order = (int)ValueConverter2.ToDouble(orderValue);
				if (order != 0)
				{
					// Ascending rank is the first matching index plus one. With sorted {1,3,3,7}
					// and target 3, k is 1, giving 2.
					return (double)(k + 1);
				}
			}
			// Descending rank skips past the ties. For target 3, next becomes 3 and 4-3+1 gives 2;
			// for target 7, 4-4+1 gives 1.
			int next = k + 1;
			while (next < sorted.Count && (double)sorted[next] == target)
			{
				next++;
			}
			return (double)(sorted.Count - next + 1);
		}
		return ErrorValue2.NotAvailable;
	}

	/// <summary>
	/// Takes three to six arguments, each converted through FormatCellText. Any non-double result
	/// is returned unchanged.
	/// </summary>
	private object EvaluateStatistic(FormulaNode2 node, Cell3 cell)
	{
		if (node.pdj() == null)
		{
			throw new RecordException(ErrorCode.InvalidArgumentCount, cell.Workbook2().aead().jsx() + "," + cell.Address());
		}
		int count = node.pdj().Count;
		if (count < 3 || count > 6)
		{
			throw new RecordException(ErrorCode.InvalidArgumentCount, cell.Workbook2().aead().jsx() + "," + cell.Address());
		}
		object firstValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[0], cell), Context2.BookModel().xga());
		if (!(firstValue is double))
		{
			return firstValue;
		}
		double first = (double)firstValue;
		double second = 0.0;
		double fourth = 0.0;
		bool fourthRead = false;
		object secondValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[1], cell), Context2.BookModel().xga());
		if (!(secondValue is double))
		{
			return secondValue;
		}
		second = (double)secondValue;
		// When the second value is non-negative, the fourth argument is read before the third, so
		// its error is the one returned first.
		if (second >= 0.0 && count > 3)
		{
			object fourthValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[3], cell), Context2.BookModel().xga());
			if (!(fourthValue is double))
			{
				return fourthValue;
			}
			fourth = (double)fourthValue;
			fourthRead = true;
		}
		double third = 0.0;
		object thirdValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[2], cell), Context2.BookModel().xga());
		if (!(thirdValue is double))
		{
			return thirdValue;
		}
		third = (double)thirdValue;
		if (count > 3 && !fourthRead)
		{
			object fourthValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[3], cell), Context2.BookModel().xga());
			if (!(fourthValue is double))
			{
				return fourthValue;
			}
			fourth = (double)fourthValue;
		}
		double type = 0.0;
		if (count > 4)
		{
			object typeValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[4], cell), Context2.BookModel().xga());
			if (!(typeValue is double))
			{
				return typeValue;
			}
			type = (double)typeValue;
			// Any non-zero type becomes 1. For example, 5 becomes 1.
			if (type != 0.0)
			{
				type = 1.0;
			}
		}
		double guess = 0.1;
		if (count > 5)
		{
			object guessValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[5], cell), Context2.BookModel().xga());
			if (!(guessValue is double))
			{
				return guessValue;
			}
			guess = (double)guessValue;
			// A missing or zero guess falls back to 0.1.
			if (guess == 0.0)
			{
				guess = 0.1;
			}
		}
		// These range checks run only after every argument has been read successfully.
		if (first == 0.0)
		{
			return ErrorValue2.Number;
		}
		if (guess <= -1.0)
		{
			return ErrorValue2.Value;
		}
		return FinancialFunctions.ihx(first, second, third, fourth, type, guess);
	}

	/// <summary>
	/// Flattens argument 1 row by row, fits it against argument 0 with MatrixStatistics.FitModel,
	/// and lays the results out in a seven-row table.
	/// </summary>
	private object BuildCrosstab(FormulaNode2 node, Cell3 cell)
	{
		FormulaNode2 knownNode = (FormulaNode2)node.pdj()[1];
		object knownValues = Evaluate(knownNode, cell);
		if (!(knownValues is Array))
		{
			return null;
		}
		double[][] rows = CellValueHelpers.ToJaggedDoubleArray(knownValues, Context2.BookModel().xga());
		double[] row = rows[0];
		int rowCount = rows.Length;
		int columnCount = row.Length;
		// Row-major index i*columnCount+j. In a 2x3 input, cell (1,2) lands at index 5.
		double[] values = new double[rowCount * columnCount];
		for (int i = 0; i < rowCount; i++)
		{
			row = rows[i];
			for (int j = 0; j < columnCount; j++)
			{
				values[i * columnCount + j] = row[j];
			}
		}
		FormulaNode2 dependentNode = (FormulaNode2)node.pdj()[0];
		double[][] dependent = CellValueHelpers.ToJaggedDoubleArray(Evaluate(dependentNode, cell), Context2.BookModel().xga());
		object[][] model = MatrixStatistics.FitModel(values, dependent);
		object[][] result = new object[7][];
		int width = dependent[0].Length;
		for (int k = 0; k < 7; k++)
		{
			result[k] = new object[width];
		}
		// The first cell holds the column count as text.
		result[0][0] = "" + width.ToString() + "";
		for (int l = 0; l < width; l++)
		{
			object[] labels = result[1];
			int index = l;
			// Labels run F1, F2 and so on across the columns.
			string text = "F";
			int number = l + 1;
			labels[index] = text + number.ToString() + "";
		}
		for (int m = 0; m < width; m++)
		{
			// Coefficients are placed in reverse. With width 3, column 0 takes model[0][2].
			result[2][m] = model[0][width - m - 1];
		}
		result[3][0] = "";
		result[4][0] = model[0][width];
		result[5][0] = "";
		result[6][0] = model[2][1];
		return result;
	}
}
