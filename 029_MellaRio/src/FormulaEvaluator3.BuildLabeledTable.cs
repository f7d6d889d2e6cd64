/*
 * Formula functions evaluated against a cell. Each one evaluates its argument nodes with
 * EvaluateToken, converts the results with a FormulaHelper routine that takes
 * Context.Document().xip(), and hands the numbers to RegressionMath, DistributionMath or
 * StatTests. Most of them return null when an argument evaluates to null and pass on the first
 * ErrorValue2 they meet unchanged, so later arguments are not evaluated after an error.
 */
using System;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Fits the numbers of child 1 against the predictor matrix of child 0 and lays the report out
	/// as a seven-row table whose width is the predictor column count.
	/// </summary>
	private object BuildLabeledTable(DocumentNode node, Cell cell)
	{
		DocumentNode child = (DocumentNode)node.Children()[1];
		object source = EvaluateToken(child, cell);
		// A null or non-array source yields null, so a single scalar value never produces a table.
		if (source == null)
		{
			return null;
		}
		if (!(source is Array))
		{
			return null;
		}
		double[][] sourceRows = FormulaHelper.ToDoubleMatrix(source, Context.Document().xip());
		// The column count comes from the first row, so every row is read as if it had that many
		// entries.
		double[] rowValues = sourceRows[0];
		int rowCount = sourceRows.Length;
		int columnCount = rowValues.Length;
		// Flattens row by row: for a 2x3 source, row 1 column 2 lands at index 1*3+2 = 5 of six
		// values.
		double[] flatValues = new double[rowCount * columnCount];
		for (int row = 0; row < rowCount; row++)
		{
			rowValues = sourceRows[row];
			for (int column = 0; column < columnCount; column++)
			{
				flatValues[row * columnCount + column] = rowValues[column];
			}
		}
		child = (DocumentNode)node.Children()[0];
		// Child 0 is evaluated only after the source has passed its checks.
		double[][] matrix = FormulaHelper.ToDoubleMatrix(EvaluateToken(child, cell), Context.Document().xip());
		object[][] report = RegressionMath.ComputeRegressionReport(flatValues, matrix);
		object[][] table = new object[7][];
		int width = matrix[0].Length;
		for (int tableRow = 0; tableRow < 7; tableRow++)
		{
			table[tableRow] = new object[width];
			switch (tableRow)
			{
			case 0:
				// Row 0 holds only the predictor count, wrapped between two copies of the same
				// decoded string.
				table[0][0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + width.ToString() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
				break;
			case 1:
				for (int column = 0; column < width; column++)
				{
					// Column labels count from 1, so three predictor columns are labelled 1, 2 and
					// 3.
					int label = column + 1;
					table[1][column] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + label.ToString() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
				}
				break;
			case 2:
				for (int column = 0; column < width; column++)
				{
					// Coefficients go in reverse order: with width 3, columns 0, 1 and 2 take
					// report[0] entries 2, 1 and 0.
					table[2][column] = report[0][width - column - 1];
				}
				break;
			case 3:
				table[3][0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
				break;
			case 4:
				// The entry just past the reversed coefficients, report[0][width], stands alone in
				// row 4.
				table[4][0] = report[0][width];
				break;
			case 5:
				table[5][0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
				break;
			case 6:
				table[6][0] = report[2][1];
				break;
			}
		}
		return table;
	}

	private object EvaluateElementwise(DocumentNode node, Cell cell)
	{
		// Fits the logarithms of child 0 and turns the report's first row back with Math.Exp.
		double[][] predictors = null;
		DocumentNode child = (DocumentNode)node.Children()[0];
		object source = EvaluateToken(child, cell);
		if (source == null)
		{
			return null;
		}
		if (!(source is Array))
		{
			return null;
		}
		double[][] sourceRows = FormulaHelper.ToDoubleMatrix(source, Context.Document().xip());
		double[] rowValues = sourceRows[0];
		int rowCount = sourceRows.Length;
		int columnCount = rowValues.Length;
		double[] values = new double[rowCount * columnCount];
		for (int row = 0; row < rowCount; row++)
		{
			rowValues = sourceRows[row];
			for (int column = 0; column < columnCount; column++)
			{
				values[row * columnCount + column] = rowValues[column];
			}
		}
		for (int index = 0; index < values.Length; index++)
		{
			// Math.Log needs a positive input, so any zero or negative value returns #NUM before a
			// regression is tried.
			if (values[index] <= 0d)
			{
				return ErrorValue2.Num;
			}
			values[index] = Math.Log(values[index]);
		}
		if (node.Children().Count > 1)
		{
			child = (DocumentNode)node.Children()[1];
			predictors = FormulaHelper.ToDoubleMatrix(EvaluateToken(child, cell), Context.Document().xip());
		}
		// With no second argument the predictors default to 1, 2, ..., n: four values get the
		// single-column rows 1, 2, 3 and 4.
		if (predictors == null || predictors.Length == 0)
		{
			predictors = new double[values.Length][];
			for (int index = 0; index < values.Length; index++)
			{
				predictors[index] = new double[1];
				predictors[index][0] = index + 1;
			}
		}
		else if (predictors.Length == 1 && predictors[0].Length == values.Length)
		{
			// A single row as long as the value list is turned into one column, so a 1x4 row for
			// four values becomes 4x1.
			predictors = RegressionMath.TransposeMatrix(predictors);
		}
		object[][] report = RegressionMath.ComputeRegressionReport(values, predictors);
		for (int index = 0; index < report[0].Length; index++)
		{
			// Every entry of report row 0 is exponentiated, so a fitted log coefficient of 0
			// becomes 1.
			report[0][index] = Math.Exp((double)report[0][index]);
		}
		for (int row = 2; row < 5; row++)
		{
			object[] line = report[row];
			for (int column = 2; column < line.Length; column++)
			{
				// In report rows 2 to 4, every column from index 2 onward is replaced by a decoded
				// string.
				line[column] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
			}
		}
		return report;
	}

	private object EvaluateStatistic(DocumentNode node, Cell cell)
	{
		object value = EvaluateToken((DocumentNode)node.Children()[0], cell);
		if (value == null)
		{
			return null;
		}
		object firstResult = FormulaHelper.ApplyElementwise(value, cell, Context.Document().xip(), true);
		if (firstResult is ErrorValue2)
		{
			return firstResult;
		}
		double[] firstValues = (double[])firstResult;
		value = EvaluateToken((DocumentNode)node.Children()[1], cell);
		if (value == null)
		{
			return null;
		}
		object secondResult = FormulaHelper.ApplyElementwise(value, cell, Context.Document().xip(), true);
		if (secondResult is ErrorValue2)
		{
			return secondResult;
		}
		double[] secondValues = (double[])secondResult;
		// The third argument is read as a number and used as the lower bound.
		object lowerResult = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[2], cell), Context.Document().xip());
		if (lowerResult is ErrorValue2)
		{
			return lowerResult;
		}
		double lower = (double)lowerResult;
		// With three arguments the lower bound alone gives a conditional mean; a fourth argument
		// switches to a count between lower and upper.
		if (node.Children().Count <= 3)
		{
			return DistributionMath.ConditionalMean(firstValues, secondValues, lower);
		}
		object upperResult = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[3], cell), Context.Document().xip());
		if (upperResult is ErrorValue2)
		{
			return upperResult;
		}
		double upper = (double)upperResult;
		return DistributionMath.CountInRange(firstValues, secondValues, lower, upper);
	}

	private object EvaluateScalarFunction(DocumentNode node, Cell cell)
	{
		object value = EvaluateToken((DocumentNode)node.Children()[0], cell);
		// The value goes to FindMostFrequent as it is, with no null or error check here.
		return MostFrequentFinder.FindMostFrequent(value);
	}

	private object ToNumberOrError(DocumentNode node, Cell cell)
	{
		object value = EvaluateToken((DocumentNode)node.Children()[0], cell);
		if (value == null)
		{
			return ErrorValue2.Value;
		}
		if (value is ErrorValue2)
		{
			return value;
		}
		string text = value.ToString();
		if (text.Length == 0)
		{
			return ErrorValue2.Value;
		}
		// Returns the character code of the text's first character, so "A" gives 65. Null or empty
		// text gives #VALUE, and an incoming error is passed on unchanged.
		return (double)text[0];
	}

	private object EvaluateUnaryFunction(DocumentNode node, Cell cell)
	{
		object value = EvaluateToken((DocumentNode)node.Children()[0], cell);
		return ValueEscaper.EscapeValue(value);
	}

	private object EvaluateMatrixFunction(DocumentNode node, Cell cell)
	{
		object value = EvaluateToken((DocumentNode)node.Children()[0], cell);
		if (value == null)
		{
			return null;
		}
		value = FormulaHelper.ApplyElementwise(value, cell, Context.Document().xip(), true);
		if (value is ErrorValue2)
		{
			return value;
		}
		double[] firstValues = (double[])value;
		value = EvaluateToken((DocumentNode)node.Children()[1], cell);
		if (value == null)
		{
			return null;
		}
		value = FormulaHelper.ApplyElementwise(value, cell, Context.Document().xip(), true);
		if (value is ErrorValue2)
		{
			return value;
		}
		double[] secondValues = (double[])value;
		object tailsResult = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[2], cell), Context.Document().xip());
		if (tailsResult is ErrorValue2)
		{
			return tailsResult;
		}
		// Truncates toward zero, so 2.7 tails becomes 2; anything other than 1 or 2 gives #NUM.
		int tails = (int)ValueConverter.ToDouble(tailsResult);
		if (tails != 1 && tails != 2)
		{
			return ErrorValue2.Num;
		}
		object typeResult = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[3], cell), Context.Document().xip());
		if (typeResult is ErrorValue2)
		{
			return typeResult;
		}
		int testType = (int)ValueConverter.ToDouble(typeResult);
		// Only test types 1, 2 and 3 reach RunTTest, and every other value gives #NUM.
		switch (testType)
		{
		case 1:
		case 2:
		case 3:
			return StatTests.RunTTest(firstValues, secondValues, tails, testType);
		}
		return ErrorValue2.Num;
	}

	private object EvaluateArgumentArrays(DocumentNode node, Cell cell, int argumentCount)
	{
		// Evaluates the first argumentCount children, each converted to a numeric array; the first
		// one that converts to an error is returned at once.
		object[] arguments = new object[argumentCount];
		for (int index = 0; index < argumentCount; index++)
		{
			DocumentNode child = (DocumentNode)node.Children()[index];
			object value = EvaluateToken(child, cell);
			value = FormulaHelper.ToNumericArray(value, Context.Document().xip());
			if (value is ErrorValue2)
			{
				return value;
			}
			arguments[index] = value;
		}
		// Each argument that did not return an error is cast here as a double[][].
		double[][] first = (double[][])arguments[0];
		double[][] second = null;
		if (argumentCount > 1)
		{
			second = (double[][])arguments[1];
		}
		// The node name selects the operation by comparing it with decoded strings; a name that
		// matches none of them returns null.
		string name = node.Name();
		if (name == null)
		{
			return null;
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
		{
			return DistributionMath.ChiSquareStatistic(first, second);
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
		{
			if (first == null)
			{
				return null;
			}
			// A determinant is computed only for a square matrix such as 3x3; a 2x3 input gives
			// #VALUE.
			if (first.Length == first[0].Length)
			{
				return RegressionMath.DeterminantOfMatrix(first);
			}
			return ErrorValue2.Value;
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
		{
			return FormulaHelper.ToObjectMatrix(RegressionMath.InvertMatrix(first));
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
		{
			// Multiplying needs first's column count to equal second's row count: a 2x3 times a
			// 3x4 gives a 2x4 result, and a mismatch gives #VALUE.
			if (first[0].Length == second.Length)
			{
				return FormulaHelper.ToObjectMatrix(RegressionMath.MultiplyMatrices(first, second));
			}
			return ErrorValue2.Value;
		}
		return null;
	}
}
