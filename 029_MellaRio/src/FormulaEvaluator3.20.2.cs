/*
 * Evaluates a formula node's arguments and converts them into the numbers that statistical and
 * matrix helper classes need. Each method reads argument subnodes from node.pdj() by position,
 * evaluates them with Evaluate against the same cell, and turns the results into arrays with
 * CellValueHelpers. Most methods return an ErrorValue2 from an argument as it stands, or null when
 * an argument evaluates to null, before doing any work. Two methods fit a model of a flattened Y
 * array against an X array that defaults to the sequence 1..n, and one of them first takes the
 * logarithm of Y.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Fits ln(Y) against X with MatrixStatistics.FitModel, then applies Math.Exp to every entry of
	/// result row 0 so those entries are back on the scale of the original Y values.
	/// </summary>
	private object EvaluateMatrixOperation(FormulaNode2 node, Cell3 cell)
	{
		double[][] knownX = null;
		FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
		object value = Evaluate(argument, cell);
		if (value == null)
		{
			return null;
		}
		if (!(value is Array))
		{
			return null;
		}

		double[][] rows = CellValueHelpers.ToJaggedDoubleArray(value, Context2.BookModel().xga());
		// The width of row 0 is used for every row, so the array is flattened row by row as a
		// rectangle; for a 2x3 input, element (1,2) lands at index 1*3+2=5 of the six-element
		// knownY.
		double[] row = rows[0];
		int rowCount = rows.Length;
		int columnCount = row.Length;
		double[] knownY = new double[rowCount * columnCount];
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			row = rows[rowIndex];
			for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
			{
				knownY[rowIndex * columnCount + columnIndex] = row[columnIndex];
			}
		}

		for (int index = 0; index < knownY.Length; index++)
		{
			// Every Y value is checked before any fit, and a zero or negative value returns Num at
			// once because its logarithm is undefined.
			if (knownY[index] <= 0d)
			{
				return ErrorValue2.Num;
			}
			knownY[index] = Math.Log(knownY[index]);
		}

		if (node.pdj().Count > 1)
		{
			argument = (FormulaNode2)node.pdj()[1];
			knownX = CellValueHelpers.ToJaggedDoubleArray(Evaluate(argument, cell), Context2.BookModel().xga());
		}

		// With no second argument, or one that converts to an empty array, X becomes a single
		// column 1,2,...,n; four Y values give X rows {1},{2},{3},{4}.
		if (knownX == null || knownX.Length == 0)
		{
			knownX = new double[knownY.Length][];
			for (int index = 0; index < knownY.Length; index++)
			{
				knownX[index] = new double[1];
				knownX[index][0] = index + 1;
			}
		}
		else if (knownX.Length == 1 && knownX[0].Length == knownY.Length)
		{
			// A single row that holds one value per Y is turned into a column, so that each row of
			// knownX pairs with one Y value.
			knownX = MatrixStatistics.Transpose(knownX);
		}

		object[][] result = MatrixStatistics.FitModel(knownY, knownX);
		// Row 0 entries are cast straight to double, so FitModel must place numbers there.
		for (int index = 0; index < result[0].Length; index++)
		{
			result[0][index] = Math.Exp((double)result[0][index]);
		}

		// From column 2 onward, rows 2 to 4 are overwritten with the same fixed value, so the
		// result must have at least five rows.
		for (int resultRowIndex = 2; resultRowIndex < 5; resultRowIndex++)
		{
			object[] resultRow = result[resultRowIndex];
			for (int index = 2; index < resultRow.Length; index++)
			{
				resultRow[index] = RecordTableEnumerator.b("", 7);
			}
		}

		return result;
	}

	/// <summary>
	/// Converts arguments 0 and 1 to numeric arrays and argument 2 to a lower limit; with three
	/// arguments it calls SumWhereValueEquals, and with a fourth argument it reads an upper limit
	/// and calls SumWhereInRange instead.
	/// </summary>
	private object EvaluateFunctionWithArguments(FormulaNode2 node, Cell3 cell)
	{
		object value = Evaluate((FormulaNode2)node.pdj()[0], cell);
		if (value == null)
		{
			return null;
		}

		object first = CellValueHelpers.ToNumericArray(value, cell, Context2.BookModel().xga(), true);
		if (first is ErrorValue2)
		{
			return first;
		}
		double[] values = (double[])first;

		value = Evaluate((FormulaNode2)node.pdj()[1], cell);
		if (value == null)
		{
			return null;
		}

		object second = CellValueHelpers.ToNumericArray(value, cell, Context2.BookModel().xga(), true);
		if (second is ErrorValue2)
		{
			return second;
		}
		double[] probabilities = (double[])second;

		// A result of FormatCellText that is not an error is cast directly to double.
		object lower = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[2], cell), Context2.BookModel().xga());
		if (lower is ErrorValue2)
		{
			return lower;
		}
		double lowerLimit = (double)lower;

		if (node.pdj().Count <= 3)
		{
			return DistributionFunctions.SumWhereValueEquals(values, probabilities, lowerLimit);
		}

		object upper = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[3], cell), Context2.BookModel().xga());
		if (upper is ErrorValue2)
		{
			return upper;
		}
		double upperLimit = (double)upper;
		return DistributionFunctions.SumWhereInRange(values, probabilities, lowerLimit, upperLimit);
	}

	private object EvaluateUnaryFunction(FormulaNode2 node, Cell3 cell)
	{
		object value = Evaluate((FormulaNode2)node.pdj()[0], cell);
		// The value goes to FindMostFrequentItem unchecked; null and error values are not filtered
		// here.
		return FrequencyAnalyzer.FindMostFrequentItem(value);
	}

	/// <summary>
	/// Returns the numeric UTF-16 code of the first character of the argument's text, so "Apple"
	/// gives 65.
	/// </summary>
	private object EvaluateStringArgument(FormulaNode2 node, Cell3 cell)
	{
		object value = Evaluate((FormulaNode2)node.pdj()[0], cell);
		if (value == null)
		{
			// Null and empty text both give Value, while an error argument is passed through
			// unchanged.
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
		return (double)text[0];
	}

	private object EvaluateSingleArgument(FormulaNode2 node, Cell3 cell)
	{
		object value = Evaluate((FormulaNode2)node.pdj()[0], cell);
		return ScalarZalnenor.ayam(value);
	}

	private object EvaluateIndexedFunction(FormulaNode2 node, Cell3 cell)
	{
		object value = Evaluate((FormulaNode2)node.pdj()[0], cell);
		if (value == null)
		{
			return null;
		}

		value = CellValueHelpers.ToNumericArray(value, cell, Context2.BookModel().xga(), true);
		if (value is ErrorValue2)
		{
			return value;
		}
		double[] first = (double[])value;

		value = Evaluate((FormulaNode2)node.pdj()[1], cell);
		if (value == null)
		{
			return null;
		}

		value = CellValueHelpers.ToNumericArray(value, cell, Context2.BookModel().xga(), true);
		if (value is ErrorValue2)
		{
			return value;
		}
		double[] second = (double[])value;

		object tailsValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[2], cell), Context2.BookModel().xga());
		if (tailsValue is ErrorValue2)
		{
			return tailsValue;
		}

		// The cast truncates toward zero, so 2.9 becomes 2; only 1 and 2 are accepted.
		int tails = (int)ValueConverter2.ToDouble(tailsValue);
		if (tails != 1 && tails != 2)
		{
			return ErrorValue2.Num;
		}

		// Argument 3 is evaluated only after tails has been checked, so an invalid tails returns
		// Num without evaluating it.
		object typeValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[3], cell), Context2.BookModel().xga());
		if (typeValue is ErrorValue2)
		{
			return typeValue;
		}

		int type = (int)ValueConverter2.ToDouble(typeValue);
		// Only types 1, 2 and 3 reach IndexedZalnenor.ayal; any other value falls through to Num.
		switch (type)
		{
			case 1:
			case 2:
			case 3:
				return IndexedZalnenor.ayal(first, second, tails, type);
		}

		return ErrorValue2.Num;
	}

	/// <summary>
	/// Evaluates the first argumentCount arguments, normalizes each one, and stops at the first
	/// error, then chooses the operation by comparing the name from node.pdg().
	/// </summary>
	private object EvaluateArrayArguments(FormulaNode2 node, Cell3 cell, int argumentCount)
	{
		object[] arguments = new object[argumentCount];
		for (int index = 0; index < argumentCount; index++)
		{
			FormulaNode2 argument = (FormulaNode2)node.pdj()[index];
			object value = Evaluate(argument, cell);
			value = CellValueHelpers.NormalizeArrayValue(value, Context2.BookModel().xga());
			if (value != null && value is ErrorValue2)
			{
				return value;
			}
			arguments[index] = value;
		}

		// The casts assume that NormalizeArrayValue yields double[][] or null for each argument
		// that is not an error.
		double[][] first = (double[][])arguments[0];
		double[][] second = null;
		if (argumentCount > 1)
		{
			second = (double[][])arguments[1];
		}

		string functionName = node.pdg();
		if (functionName == null)
		{
			return null;
		}

		if (functionName == RecordTableEnumerator.b("", 10))
		{
			return DistributionFunctions.ChiSquareTest(first, second);
		}

		if (functionName == RecordTableEnumerator.b("", 10))
		{
			if (first == null)
			{
				return null;
			}
			// Only a square matrix has a determinant; any other shape returns Value.
			if (first.Length == first[0].Length)
			{
				return MatrixStatistics.Determinant(first);
			}
			return ErrorValue2.Value;
		}

		if (functionName == RecordTableEnumerator.b("", 10))
		{
			return CellValueHelpers.CopyJaggedToObjects(MatrixStatistics.InvertMatrix(first));
		}

		if (functionName == RecordTableEnumerator.b("", 10))
		{
			// The columns of the first matrix must match the rows of the second; 2x3 times 3x4
			// gives a 2x4 result.
			if (first[0].Length == second.Length)
			{
				return CellValueHelpers.CopyJaggedToObjects(MatrixStatistics.MultiplyMatrices(first, second));
			}
			return ErrorValue2.Value;
		}

		// A name that matches none of the comparisons returns null.
		return null;
	}

	/// <summary>
	/// Fits Y against X without a logarithm, and returns either the full result or only the
	/// coefficients, depending on the cell and on a bool in argument 3.
	/// </summary>
	private object EvaluateMatrixWithFlags(FormulaNode2 node, Cell3 cell)
	{
		double[][] knownX = null;
		FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
		object value = Evaluate(argument, cell);
		if (value == null)
		{
			return null;
		}
		if (value is ErrorValue2)
		{
			return value;
		}
		if (!(value is Array))
		{
			return null;
		}

		double[][] rows = CellValueHelpers.ToJaggedDoubleArray(value, Context2.BookModel().xga());
		double[] row = rows[0];
		int rowCount = rows.Length;
		int columnCount = row.Length;
		double[] knownY = new double[rowCount * columnCount];
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			row = rows[rowIndex];
			for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
			{
				knownY[rowIndex * columnCount + columnIndex] = row[columnIndex];
			}
		}

		object knownXValue = null;
		if (node.pdj().Count > 1)
		{
			argument = (FormulaNode2)node.pdj()[1];
			knownXValue = Evaluate(argument, cell);
			if (knownXValue != null && knownXValue is ErrorValue2)
			{
				return knownXValue;
			}
		}

		bool statistics = false;
		// Only argument index 3 is read as the flag, and argument index 2 is never evaluated; a
		// value that is not a bool leaves the flag false.
		if (node.pdj().Count > 3)
		{
			argument = (FormulaNode2)node.pdj()[3];
			object statisticsValue = Evaluate(argument, cell);
			if (statisticsValue != null && statisticsValue is bool)
			{
				statistics = (bool)statisticsValue;
			}
		}

		if (knownXValue != null)
		{
			knownX = CellValueHelpers.ToJaggedDoubleArray(knownXValue, Context2.BookModel().xga());
		}

		if (knownX == null || knownX.Length == 0)
		{
			knownX = new double[knownY.Length][];
			for (int index = 0; index < knownY.Length; index++)
			{
				knownX[index] = new double[1];
				knownX[index][0] = index + 1;
			}
		}
		else if (knownX.Length != knownY.Length)
		{
			// When the row counts differ, X must have one column per Y value and is then
			// transposed; five Y values with a 2x5 X give a 5x2 X, and any other shape returns
			// Ref.
			if (knownX[0].Length != knownY.Length)
			{
				return ErrorValue2.Ref;
			}
			knownX = MatrixStatistics.Transpose(knownX);
		}

		object[][] result = MatrixStatistics.FitModel(knownY, knownX);
		// The full result, with rows 2 to 4 overwritten from column 2 onward, is returned when
		// there is no cell, when the cell is a formula, or when the flag is set.
		if (cell == null || cell.IsFormula() || statistics)
		{
			for (int resultRowIndex = 2; resultRowIndex < 5; resultRowIndex++)
			{
				object[] resultRow = result[resultRowIndex];
				for (int index = 2; index < resultRow.Length; index++)
				{
					resultRow[index] = RecordTableEnumerator.b("", 4);
				}
			}
			return result;
		}

		object[] coefficients = result[0];
		// Otherwise the coefficients in row 0 become a single column, so {a,b,c} becomes
		// {{a},{b},{c}}.
		result = new object[coefficients.Length][];
		for (int index = 0; index < coefficients.Length; index++)
		{
			result[index] = new object[] { coefficients[index] };
		}
		return result;
	}

	private object EvaluateArrayConversion(FormulaNode2 node, Cell3 cell)
	{
		FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
		object value = Evaluate(argument, cell);
		// Values that are not arrays are returned unchanged, and double[][] is transposed as
		// numbers; any other array is cast to object[][].
		if (!(value is Array))
		{
			return value;
		}
		if (value is double[][])
		{
			return MatrixStatistics.Transpose((double[][])value);
		}
		return MatrixStatistics.TransposeObjects((object[][])value);
	}
}
