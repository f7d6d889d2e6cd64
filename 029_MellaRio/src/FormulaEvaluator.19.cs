/*
 * Evaluates array-valued spreadsheet functions: regression fits, paired-array statistics and
 * matrix operations. Each method evaluates its argument nodes from node.pdj() through Evaluate and
 * converts the results with CellValueHelpers under Context.BookModel().xga(). It then passes plain
 * double arrays to MatrixStatistics, DistributionFunctions or IndexedZalnenor. Null or error
 * results from the arguments usually return early, before any computation.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
	private object EvaluateLogExpArray(FormulaNode2 node, Cell3 cell)
	{
		double[][] knownX = null;
		object knownYValue = Evaluate((FormulaNode2)node.pdj()[0], cell);
		if (knownYValue == null)
		{
			return null;
		}
		if (!(knownYValue is Array))
		{
			return null;
		}
		// Rows are assumed to match the length of row 0, because columnCount is taken from
		// knownYRows[0] alone.
		double[][] knownYRows = CellValueHelpers.ToJaggedDoubleArray(knownYValue, Context.BookModel().xga());
		int rowCount = knownYRows.Length;
		int columnCount = knownYRows[0].Length;
		double[] knownY = new double[rowCount * columnCount];
		for (int row = 0; row < rowCount; row++)
		{
			double[] values = knownYRows[row];
			for (int column = 0; column < columnCount; column++)
			{
				// Flattens row by row. For a 2x3 range, the cell at row 1, column 2 lands at 1*3+2
				// = 5.
				knownY[row * columnCount + column] = values[column];
			}
		}
		for (int index = 0; index < knownY.Length; index++)
		{
			// Any zero or negative Y value stops the whole call with Num, because its logarithm is
			// undefined. The logged values are written back into knownY in place.
			if (knownY[index] <= 0d)
			{
				return ErrorValue2.Num;
			}
			knownY[index] = Math.Log(knownY[index]);
		}
		if (node.pdj().Count > 1)
		{
			knownX = CellValueHelpers.ToJaggedDoubleArray(Evaluate((FormulaNode2)node.pdj()[1], cell), Context.BookModel().xga());
		}
		if (knownX == null || knownX.Length == 0)
		{
			// With no X argument, X defaults to a single column 1..n. For example, three Y values
			// give [[1],[2],[3]].
			knownX = new double[knownY.Length][];
			for (int index = 0; index < knownY.Length; index++)
			{
				knownX[index] = new double[1];
				knownX[index][0] = index + 1;
			}
		}
		else if (knownX.Length == 1 && knownX[0].Length == knownY.Length)
		{
			// A single row of X, as long as Y, is turned into one column, so that each Y value has
			// its own X row.
			knownX = MatrixStatistics.Transpose(knownX);
		}
		object[][] result = MatrixStatistics.FitModel(knownY, knownX);
		for (int index = 0; index < result[0].Length; index++)
		{
			// Only row 0 is mapped back with Exp. It holds the coefficients fitted to log(Y); the
			// other statistic rows stay on the log scale.
			result[0][index] = Math.Exp((double)result[0][index]);
		}
		// Rows 2 to 4 are overwritten from column 2 onward with a fixed string, so the table stays
		// rectangular.
		for (int row = 2; row < 5; row++)
		{
			object[] values = result[row];
			for (int column = 2; column < values.Length; column++)
			{
				values[column] = RecordTableEnumerator.b("", 12);
			}
		}
		return result;
	}

	private object EvaluateDistributionArgs(FormulaNode2 node, Cell3 cell)
	{
		object value = Evaluate((FormulaNode2)node.pdj()[0], cell);
		if (value == null)
		{
			return null;
		}
		// The trailing true argument is passed to both array conversions. An error from either
		// conversion is returned unchanged.
		object first = CellValueHelpers.ToNumericArray(value, cell, Context.BookModel().xga(), true);
		if (first is ErrorValue2)
		{
			return first;
		}
		double[] firstValues = (double[])first;
		value = Evaluate((FormulaNode2)node.pdj()[1], cell);
		if (value == null)
		{
			return null;
		}
		object second = CellValueHelpers.ToNumericArray(value, cell, Context.BookModel().xga(), true);
		if (second is ErrorValue2)
		{
			return second;
		}
		double[] secondValues = (double[])second;
		object lower = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[2], cell), Context.BookModel().xga());
		if (lower is ErrorValue2)
		{
			return lower;
		}
		// This cast assumes that FormatCellText yielded a double whenever it did not yield an
		// error.
		double lowerBound = (double)lower;
		// With three arguments, only the lower bound is used. A fourth argument selects the range
		// form, which also takes upperBound.
		if (node.pdj().Count <= 3)
		{
			return DistributionFunctions.SumWhereValueEquals(firstValues, secondValues, lowerBound);
		}
		object upper = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[3], cell), Context.BookModel().xga());
		if (upper is ErrorValue2)
		{
			return upper;
		}
		double upperBound = (double)upper;
		return DistributionFunctions.SumWhereInRange(firstValues, secondValues, lowerBound, upperBound);
	}

	private object EvaluateIndexedArgs(FormulaNode2 node, Cell3 cell)
	{
		object value = Evaluate((FormulaNode2)node.pdj()[0], cell);
		if (value == null)
		{
			return null;
		}
		value = CellValueHelpers.ToNumericArray(value, cell, Context.BookModel().xga(), true);
		if (value is ErrorValue2)
		{
			return value;
		}
		double[] firstValues = (double[])value;
		value = Evaluate((FormulaNode2)node.pdj()[1], cell);
		if (value == null)
		{
			return null;
		}
		value = CellValueHelpers.ToNumericArray(value, cell, Context.BookModel().xga(), true);
		if (value is ErrorValue2)
		{
			return value;
		}
		double[] secondValues = (double[])value;
		object tailsValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[2], cell), Context.BookModel().xga());
		if (tailsValue is ErrorValue2)
		{
			return tailsValue;
		}
		// The cast truncates toward zero, so 2.7 becomes tails 2. Only 1 and 2 are accepted;
		// anything else gives Num.
		int tails = (int)ValueConverter2.ToDouble(tailsValue);
		if (tails != 1 && tails != 2)
		{
			return ErrorValue2.Num;
		}
		object typeValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[3], cell), Context.BookModel().xga());
		if (typeValue is ErrorValue2)
		{
			return typeValue;
		}
		int type = (int)ValueConverter2.ToDouble(typeValue);
		// Types 1, 2 and 3 are forwarded along with tails. Any other type value gives Num.
		switch (type)
		{
		case 1:
		case 2:
		case 3:
			return IndexedZalnenor.ayal(firstValues, secondValues, tails, type);
		}
		return ErrorValue2.Num;
	}

	private object EvaluateArrayArguments2(FormulaNode2 node, Cell3 cell, int argumentCount)
	{
		object[] arguments = new object[argumentCount];
		for (int index = 0; index < argumentCount; index++)
		{
			FormulaNode2 argument = (FormulaNode2)node.pdj()[index];
			object value = Evaluate(argument, cell);
			value = CellValueHelpers.NormalizeArrayValue(value, Context.BookModel().xga());
			// Each argument is normalized before the error check. The first error found is
			// returned, and later arguments are not evaluated.
			if (value != null && value is ErrorValue2)
			{
				return value;
			}
			arguments[index] = value;
		}
		double[][] first = (double[][])arguments[0];
		double[][] second = null;
		if (argumentCount > 1)
		{
			second = (double[][])arguments[1];
		}
		string name = node.pdg();
		if (name == null)
		{
			return null;
		}
		// The function name is compared against strings from RecordTableEnumerator.b. The first
		// match decides which operation runs.
		if (name == RecordTableEnumerator.b("", 6))
		{
			return DistributionFunctions.ChiSquareTest(first, second);
		}
		if (name == RecordTableEnumerator.b("", 6))
		{
			if (first == null)
			{
				return null;
			}
			// Only a square matrix is accepted, judged by row count against the length of row 0.
			// For example, a 3x3 matrix passes and a 2x3 matrix gives Value.
			if (first.Length == first[0].Length)
			{
				return MatrixStatistics.Determinant(first);
			}
			return ErrorValue2.Value;
		}
		if (name == RecordTableEnumerator.b("", 6))
		{
			return CellValueHelpers.CopyJaggedToObjects(MatrixStatistics.InvertMatrix(first));
		}
		if (name == RecordTableEnumerator.b("", 6))
		{
			// Multiplication needs the column count of the first matrix to equal the row count of
			// the second. For example, 2x3 times 3x4 passes and gives a 2x4 result.
			if (first[0].Length == second.Length)
			{
				return CellValueHelpers.CopyJaggedToObjects(MatrixStatistics.MultiplyMatrices(first, second));
			}
			return ErrorValue2.Value;
		}
		return null;
	}

	private object EvaluateMatrixArgs(FormulaNode2 node, Cell3 cell)
	{
		double[][] knownX = null;
		object knownYValue = Evaluate((FormulaNode2)node.pdj()[0], cell);
		if (knownYValue == null)
		{
			return null;
		}
		if (knownYValue is ErrorValue2)
		{
			return knownYValue;
		}
		// Unlike the log fit above, an error in Y is returned as itself, while any other non-array
		// value yields null.
		if (!(knownYValue is Array))
		{
			return null;
		}
		double[][] knownYRows = CellValueHelpers.ToJaggedDoubleArray(knownYValue, Context.BookModel().xga());
		int rowCount = knownYRows.Length;
		int columnCount = knownYRows[0].Length;
		double[] knownY = new double[rowCount * columnCount];
		for (int row = 0; row < rowCount; row++)
		{
			double[] values = knownYRows[row];
			for (int column = 0; column < columnCount; column++)
			{
				knownY[row * columnCount + column] = values[column];
			}
		}
		object knownXValue = null;
		if (node.pdj().Count > 1)
		{
			knownXValue = Evaluate((FormulaNode2)node.pdj()[1], cell);
			if (knownXValue != null && knownXValue is ErrorValue2)
			{
				return knownXValue;
			}
		}
		bool includeStatistics = false;
		// The fourth argument counts only when it evaluates to an actual bool. The third argument
		// is never read here.
		if (node.pdj().Count > 3)
		{
			object statisticsValue = Evaluate((FormulaNode2)node.pdj()[3], cell);
			if (statisticsValue != null && statisticsValue is bool)
			{
				includeStatistics = (bool)statisticsValue;
			}
		}
		if (knownXValue != null)
		{
			knownX = CellValueHelpers.ToJaggedDoubleArray(knownXValue, Context.BookModel().xga());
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
		else if (knownX.Length == 1 && knownX[0].Length == knownY.Length)
		{
			knownX = MatrixStatistics.Transpose(knownX);
		}
		else if (knownX.Length != knownY.Length)
		{
			return ErrorValue2.Ref;
		}
		object[][] result = MatrixStatistics.FitModel(knownY, knownX);
		// For a non-null cell that is not a formula, with statistics off, only the coefficient row
		// is kept, reshaped into a column. For example, [m, b] becomes [[m],[b]].
		if (cell != null && !cell.IsFormula() && !includeStatistics)
		{
			object[] coefficients = result[0];
			result = new object[coefficients.Length][];
			for (int index = 0; index < coefficients.Length; index++)
			{
				object[] column = new object[1];
				column[0] = coefficients[index];
				result[index] = column;
			}
			return result;
		}
		for (int row = 2; row < 5; row++)
		{
			object[] values = result[row];
			for (int column = 2; column < values.Length; column++)
			{
				values[column] = RecordTableEnumerator.b("", 10);
			}
		}
		return result;
	}

	private object EvaluateArrayResult(FormulaNode2 node, Cell3 cell)
	{
		FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
		object value = Evaluate(argument, cell);
		// A non-array value is returned untouched. A double[][] is transposed numerically, and any
		// other array is cast to object[][] and transposed element-wise.
		if (!(value is Array))
		{
			return value;
		}
		if (!(value is double[][]))
		{
			return MatrixStatistics.TransposeObjects((object[][])value);
		}
		return MatrixStatistics.Transpose((double[][])value);
	}
}
