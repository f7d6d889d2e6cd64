/*
 * Evaluates spreadsheet trend formulas. Two methods fit a straight line or an exponential curve to
 * known y values, and optional known x values, by least squares, then project the fit onto new x
 * values. A third turns its arguments into numeric row sets for a multi-argument least-squares
 * fit, and a fourth passes two numeric arrays to a tie-group count. Each method evaluates its
 * argument nodes through EvaluateNode and returns an ErrorValue3 argument unchanged where it
 * checks for one. Each converts values using the workbook's 1904 date setting. FlattenRows turns
 * row arrays into one row-major vector so known x and known y pair up index by index.
 */
using System;

internal partial class FormulaEvaluator3
{
	#region Methods
	/// <summary>
	/// Children are read by position as known y, known x, new x and the constant flag. A null or
	/// non-array known y gives null. The result is a jagged object matrix shaped like new x, or
	/// like known x when new x is absent.
	/// </summary>
	private object EvaluateLinear(SpreadsheetNode node, EvaluationContext2 context)
	{
		object knownYValue = EvaluateNode((SpreadsheetNode)node.Children()[0], context);
		if (knownYValue == null)
			return null;
		if (knownYValue is ErrorValue3)
			return knownYValue;
		if (!(knownYValue is Array))
			return null;
		double[][] knownYRows = ValueConverter.ToDoubleMatrix(knownYValue, Context2.GetWorkbook().IsDate1904());
		int rowCount = knownYRows.Length;
		int columnCount = knownYRows[0].Length;
		// Flattens row-major: with 2 rows of 3, cell (1,2) lands at 1*3+2 = 5. Every row is read
		// with the first row's width.
		double[] knownY = new double[rowCount * columnCount];
		for (int row = 0; row < rowCount; row++)
		{
			double[] values = knownYRows[row];
			for (int column = 0; column < columnCount; column++)
			{
				knownY[row * columnCount + column] = values[column];
			}
		}
		double[][] newX = null;
		if (node.Children().Count > 2)
		{
			// New x is evaluated before known x, so an error in new x is returned first.
			object newXValue = EvaluateNode((SpreadsheetNode)node.Children()[2], context);
			if (newXValue is ErrorValue3)
				return newXValue;
			newX = ValueConverter.ToDoubleMatrix(newXValue, Context2.GetWorkbook().IsDate1904());
		}
		// The constant flag changes only when the fourth argument evaluates to a bool; any other
		// value leaves it on.
		bool useConstant = true;
		if (node.Children().Count > 3)
		{
			object constantValue = EvaluateNode((SpreadsheetNode)node.Children()[3], context);
			if (constantValue is bool)
				useConstant = (bool)constantValue;
		}
		double[][] knownXRows = null;
		if (node.Children().Count > 1)
		{
			object knownXValue = EvaluateNode((SpreadsheetNode)node.Children()[1], context);
			if (knownXValue is ErrorValue3)
				return knownXValue;
			knownXRows = ValueConverter.ToDoubleMatrix(knownXValue, Context2.GetWorkbook().IsDate1904());
		}
		double[] knownX;
		// With no usable known x, x becomes 1..n; five y values give 1,2,3,4,5. This single row
		// also becomes the default output shape.
		if (knownXRows == null || knownXRows.Length == 0)
		{
			knownX = new double[knownY.Length];
			for (int index = 0; index < knownX.Length; index++)
			{
				knownX[index] = index + 1;
			}
			knownXRows = new double[1][];
			knownXRows[0] = knownX;
		}
		else
		{
			// Known x is read row by row like known y, so a single column keeps its shape.
			knownX = FlattenRows(knownXRows);
			// Rows that hold no cells flatten to nothing, so x falls back to 1..n. knownXRows
			// keeps those rows and still shapes the default output.
			if (knownX == null || knownX.Length == 0)
			{
				knownX = new double[knownY.Length];
				for (int index = 0; index < knownX.Length; index++)
				{
					knownX[index] = index + 1;
				}
			}
		}
		// Points are paired by flat index, so the counts must match; otherwise the Ref error is
		// returned.
		if (knownX.Length != knownY.Length)
			return ErrorValue3.Ref;
		double[] coefficients = ArrayHelper2.FitLeastSquares(knownY, knownX, useConstant);
		if (newX == null)
			newX = knownXRows;
		object[][] result = new object[newX.Length][];
		for (int row = 0; row < newX.Length; row++)
		{
			result[row] = new object[newX[row].Length];
			for (int column = 0; column < newX[row].Length; column++)
			{
				// Element 0 of the fit multiplies x and element 1 is added: 2 and 1 at x = 3 give
				// 7.
				result[row][column] = coefficients[0] * newX[row][column] + coefficients[1];
			}
		}
		return result;
	}

	/// <summary>
	/// Reads its arguments like EvaluateLinear, except that known x is evaluated before new x. The
	/// fit runs on the logarithms of y.
	/// </summary>
	private object EvaluateExponential(SpreadsheetNode node, EvaluationContext2 context)
	{
		object knownYValue = EvaluateNode((SpreadsheetNode)node.Children()[0], context);
		if (knownYValue == null)
			return null;
		if (knownYValue is ErrorValue3)
			return knownYValue;
		if (!(knownYValue is Array))
			return null;
		double[][] knownYRows = ValueConverter.ToDoubleMatrix(knownYValue, Context2.GetWorkbook().IsDate1904());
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
		if (node.Children().Count > 1)
		{
			knownXValue = EvaluateNode((SpreadsheetNode)node.Children()[1], context);
			if (knownXValue is ErrorValue3)
				return knownXValue;
		}
		double[][] newX = null;
		if (node.Children().Count > 2)
		{
			object newXValue = EvaluateNode((SpreadsheetNode)node.Children()[2], context);
			if (newXValue is ErrorValue3)
				return newXValue;
			newX = ValueConverter.ToDoubleMatrix(newXValue, Context2.GetWorkbook().IsDate1904());
		}
		bool useConstant = true;
		if (node.Children().Count > 3)
		{
			object constantValue = EvaluateNode((SpreadsheetNode)node.Children()[3], context);
			if (constantValue is bool)
				useConstant = (bool)constantValue;
		}
		double[][] knownXRows = null;
		if (knownXValue != null)
			knownXRows = ValueConverter.ToDoubleMatrix(knownXValue, Context2.GetWorkbook().IsDate1904());
		double[] knownX;
		if (knownXRows == null || knownXRows.Length == 0)
		{
			knownX = new double[knownY.Length];
			for (int index = 0; index < knownX.Length; index++)
			{
				knownX[index] = index + 1;
			}
		}
		else
		{
			knownX = FlattenRows(knownXRows);
			if (knownX == null || knownX.Length == 0)
			{
				knownX = new double[knownY.Length];
				for (int index = 0; index < knownX.Length; index++)
				{
					knownX[index] = index + 1;
				}
			}
		}
		if (knownX.Length != knownY.Length)
			return ErrorValue3.Ref;
		// Taking logs turns y = e^(a*x+b) into a line. A y at or below zero has no log, so the
		// whole call returns Num. A y of e^2 becomes 2.
		for (int index = 0; index < knownY.Length; index++)
		{
			if (knownY[index] <= 0d)
				return ErrorValue3.Num;
			knownY[index] = Math.Log(knownY[index]);
		}
		double[] coefficients = ArrayHelper2.FitLeastSquares(knownY, knownX, useConstant);
		if (newX == null)
			newX = knownXRows;
		// Reached when known x was absent, so the output is one row holding 1..n.
		if (newX == null)
		{
			newX = new double[1][];
			newX[0] = new double[knownY.Length];
			for (int index = 0; index < knownY.Length; index++)
			{
				newX[0][index] = index + 1;
			}
		}
		object[][] result = new object[newX.Length][];
		for (int row = 0; row < newX.Length; row++)
		{
			result[row] = new object[newX[row].Length];
			for (int column = 0; column < newX[row].Length; column++)
			{
				// Exp undoes the log: coefficients 0.5 and 1 at x = 2 give e^2.
				result[row][column] = Math.Exp(coefficients[0] * newX[row][column] + coefficients[1]);
			}
		}
		return result;
	}

	/// <summary>
	/// Copies rows in order, each at its own width, so ragged rows are kept. An empty matrix gives
	/// a zero-length array.
	/// </summary>
	private static double[] FlattenRows(double[][] matrix)
	{
		int length = 0;
		foreach (double[] matrixRow in matrix)
			length += matrixRow.Length;
		double[] flat = new double[length];
		int position = 0;
		foreach (double[] matrixRow in matrix)
		{
			matrixRow.CopyTo(flat, position);
			position += matrixRow.Length;
		}
		return flat;
	}

	/// <summary>
	/// Each argument becomes one set of rows. With a single argument there is no fit: it returns
	/// the sum of the double cells, or a non-array value as is. With more arguments, an array is
	/// converted cell by cell, a double becomes a 1x1 set, and any other scalar gives Value.
	/// </summary>
	private object BuildFeatureTensor(SpreadsheetNode node, EvaluationContext2 context)
	{
		double[][][] tensor = new double[node.Children().Count][][];
		for (int index = 0; index < node.Children().Count; index++)
		{
			object value = EvaluateNode((SpreadsheetNode)node.Children()[index], context);
			if (node.Children().Count == 1)
			{
				if (!(value is Array))
					return value;
				Array rows = (Array)value;
				double sum = 0d;
				for (int row = 0; row < rows.Length; row++)
				{
					Array items = rows.GetValue(row) as Array ?? new object[] { rows.GetValue(row) };
					for (int column = 0; column < items.Length; column++)
					{
						if (items.GetValue(column) is double)
							sum += (double)items.GetValue(column);
					}
				}
				return sum;
			}
			if (value is Array)
			{
				Array array = (Array)value;
				object first = array.GetValue(0);
				// An array whose first element is not itself an array is one flat row, so it is
				// wrapped as a single row.
				if (!(first is Array))
				{
					first = array;
					array = new object[] { array };
				}
				Array row = (Array)first;
				tensor[index] = new double[array.Length][];
				for (int rowIndex = 0; rowIndex < array.Length; rowIndex++)
				{
					// Each row is sized from the row itself, so ragged rows keep their own widths.
					row = (Array)array.GetValue(rowIndex);
					tensor[index][rowIndex] = new double[row.Length];
					for (int column = 0; column < row.Length; column++)
					{
						object item = row.GetValue(column);
						// An empty cell counts as 0. A bool becomes 1 or 0, and a DateTime becomes
						// a serial under the 1904 setting. Any other type counts as 0, and an
						// error cell ends evaluation.
						if (item == null)
						{
							tensor[index][rowIndex][column] = 0d;
							continue;
						}
						if (item is ErrorValue3)
							return item;
						switch (Type.GetTypeCode(item.GetType()))
						{
							case TypeCode.Boolean:
								tensor[index][rowIndex][column] = (bool)item ? 1d : 0d;
								break;
							case TypeCode.Double:
								tensor[index][rowIndex][column] = (double)item;
								break;
							case TypeCode.DateTime:
								tensor[index][rowIndex][column] = DateConverter.ToSerial((DateTime)item, Context2.GetWorkbook().IsDate1904());
								break;
							default:
								tensor[index][rowIndex][column] = 0d;
								break;
						}
					}
				}
			}
			else if (value is ErrorValue3)
			{
				return value;
			}
			else if (value is double)
			{
				tensor[index] = new double[1][];
				tensor[index][0] = new double[] { (double)value };
			}
			else
			{
				return ErrorValue3.Value;
			}
		}
		// Every argument must have the first argument's row count; widths may differ. A 3-row
		// range beside a scalar gives Value.
		int expectedRowCount = -1;
		for (int index = 0; index < tensor.Length; index++)
		{
			double[][] rows = tensor[index];
			if (index == 0)
				expectedRowCount = rows.Length;
			else if (expectedRowCount != rows.Length)
				return ErrorValue3.Value;
		}
		return ArrayHelper2.FitLeastSquares(tensor);
	}

	/// <summary>
	/// Converts the first two children to double arrays, and a null from either ends with null.
	/// Both arrays go to TieGroupCounts, and its result is returned as an object matrix.
	/// </summary>
	private object EvaluatePair2(SpreadsheetNode node, EvaluationContext2 context)
	{
		double[] first = ToDoubleArray((SpreadsheetNode)node.Children()[0], context);
		if (first == null)
			return null;
		double[] second = ToDoubleArray((SpreadsheetNode)node.Children()[1], context);
		if (second == null)
			return null;
		bool hasTies = false;
		object[][] result = ValueConverter.ToObjectMatrix(StatisticalDistributions.TieGroupCounts(first, second, out hasTies));
		return result;
	}
	#endregion
}
