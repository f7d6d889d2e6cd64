using System;
using System.Collections;

internal partial class FormulaEvaluator7
{
	/// <summary>
	/// Children are known y, known x, new x and a constant flag, in that order. New x and the flag
	/// are resolved before known x, so an error in new x is returned ahead of one in known x.
	/// </summary>
	private object EvaluateMatrixNode(DocumentNode node, Cell cell)
	{
		DocumentNode child = (DocumentNode)node.Children()[0];
		object knownYValue = ResolveValue(child, cell);
		if (knownYValue == null)
		{
			// A null or non-array known y yields null, not an error value.
			return null;
		}
		if (knownYValue is ErrorValue2)
		{
			return knownYValue;
		}
		if (!(knownYValue is Array))
		{
			return null;
		}

		// The column count comes from the first row, so the loop expects a rectangular matrix. For
		// example, a 2x3 range gives six y values, and cell (1,2) lands at index 1*3+2 = 5.
		double[][] knownYMatrix = FormulaHelper.ToDoubleMatrix(knownYValue, Context.Document().xip());
		double[] row = knownYMatrix[0];
		int rowCount = knownYMatrix.Length;
		int columnCount = row.Length;
		double[] yValues = new double[rowCount * columnCount];
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			row = knownYMatrix[rowIndex];
			for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
			{
				yValues[rowIndex * columnCount + columnIndex] = row[columnIndex];
			}
		}

		double[][] newX = null;
		if (node.Children().Count > 2)
		{
			child = (DocumentNode)node.Children()[2];
			object newXValue = ResolveValue(child, cell);
			if (newXValue is ErrorValue2)
			{
				return newXValue;
			}
			newX = FormulaHelper.ToDoubleMatrix(newXValue, Context.Document().xip());
		}

		bool useConstant = true;
		if (node.Children().Count > 3)
		{
			child = (DocumentNode)node.Children()[3];
			object constantValue = ResolveValue(child, cell);
			// Any non-bool flag leaves the default of true.
			if (constantValue is bool)
			{
				useConstant = (bool)constantValue;
			}
		}

		double[][] knownX = null;
		if (node.Children().Count > 1)
		{
			child = (DocumentNode)node.Children()[1];
			object knownXValue = ResolveValue(child, cell);
			if (knownXValue is ErrorValue2)
			{
				return knownXValue;
			}
			knownX = FormulaHelper.ToDoubleMatrix(knownXValue, Context.Document().xip());
		}

		double[] xValues;
		if (knownX == null || knownX.Length == 0)
		{
			// With four y values the default x is 1,2,3,4. It is stored back into knownX as one
			// row so it can also serve as new x when none is given.
			xValues = new double[yValues.Length];
			for (int index = 0; index < yValues.Length; index++)
			{
				xValues[index] = index + 1;
			}
			knownX = new double[1][];
			knownX[0] = xValues;
		}
		else
		{
			// A single column whose height equals the y count is read as one row, so a
			// vertical known_x range pairs with y values read row by row.
			if (knownX.Length == yValues.Length && knownX[0].Length == 1)
			{
				xValues = RegressionMath.TransposeMatrix(knownX)[0];
			}
			else
			{
				xValues = FlattenRows(knownX);
			}
			if (xValues == null || xValues.Length == 0)
			{
				xValues = new double[yValues.Length];
				for (int index = 0; index < yValues.Length; index++)
				{
					xValues[index] = index + 1;
				}
			}
		}

		// Known x is read row by row like known y, so an x range with a different cell count
		// ends up here with a length mismatch.
		if (xValues.Length != yValues.Length)
		{
			return ErrorValue2.Ref;
		}

		// The constant flag is passed straight through to the solver.
		double[] coefficients = RegressionMath.SolveRegressionLine(yValues, xValues, useConstant);
		if (newX == null)
		{
			// Without new x, fitted values are produced at the known x cells in their original
			// shape. A 3x1 column of x gives a 3x1 result, even though the fit read it transposed.
			newX = knownX;
		}

		// The result mirrors newX row for row, and each cell holds a boxed double.
		object[][] result = new object[newX.Length][];
		for (int rowIndex = 0; rowIndex < newX.Length; rowIndex++)
		{
			result[rowIndex] = new object[newX[rowIndex].Length];
			for (int columnIndex = 0; columnIndex < newX[rowIndex].Length; columnIndex++)
			{
				result[rowIndex][columnIndex] = coefficients[0] * newX[rowIndex][columnIndex] + coefficients[1];
			}
		}
		return result;
	}

	/// <summary>
	/// Uses the same argument layout as EvaluateMatrixNode but fits ln(y) against x and
	/// exponentiates the projections. Here known x is resolved first, so its error wins over one
	/// from new x.
	/// </summary>
	private object EvaluateLogTransform(DocumentNode node, Cell cell)
	{
		DocumentNode child = (DocumentNode)node.Children()[0];
		object knownYValue = ResolveValue(child, cell);
		if (knownYValue == null)
		{
			return null;
		}
		if (knownYValue is ErrorValue2)
		{
			return knownYValue;
		}
		if (!(knownYValue is Array))
		{
			return null;
		}

		double[][] knownYMatrix = FormulaHelper.ToDoubleMatrix(knownYValue, Context.Document().xip());
		double[] row = knownYMatrix[0];
		int rowCount = knownYMatrix.Length;
		int columnCount = row.Length;
		double[] yValues = new double[rowCount * columnCount];
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			row = knownYMatrix[rowIndex];
			for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
			{
				yValues[rowIndex * columnCount + columnIndex] = row[columnIndex];
			}
		}

		object knownXValue = null;
		if (node.Children().Count > 1)
		{
			child = (DocumentNode)node.Children()[1];
			knownXValue = ResolveValue(child, cell);
			if (knownXValue is ErrorValue2)
			{
				return knownXValue;
			}
		}

		double[][] newX = null;
		if (node.Children().Count > 2)
		{
			child = (DocumentNode)node.Children()[2];
			object newXValue = ResolveValue(child, cell);
			if (newXValue is ErrorValue2)
			{
				return newXValue;
			}
			newX = FormulaHelper.ToDoubleMatrix(newXValue, Context.Document().xip());
		}

		bool useConstant = true;
		if (node.Children().Count > 3)
		{
			child = (DocumentNode)node.Children()[3];
			object constantValue = ResolveValue(child, cell);
			if (constantValue is bool)
			{
				useConstant = (bool)constantValue;
			}
		}

		double[][] knownX = null;
		// Conversion of known x waits until new x and the flag have been resolved.
		if (knownXValue != null)
		{
			knownX = FormulaHelper.ToDoubleMatrix(knownXValue, Context.Document().xip());
		}

		double[] xValues;
		if (knownX == null || knownX.Length == 0)
		{
			// This default x is not stored in knownX. For that reason the block after the fit
			// rebuilds 1..n when no new x exists.
			xValues = new double[yValues.Length];
			for (int index = 0; index < yValues.Length; index++)
			{
				xValues[index] = index + 1;
			}
		}
		else
		{
			if (knownX.Length == yValues.Length && knownX[0].Length == 1)
			{
				xValues = RegressionMath.TransposeMatrix(knownX)[0];
			}
			else
			{
				xValues = FlattenRows(knownX);
			}
			if (xValues == null || xValues.Length == 0)
			{
				xValues = new double[yValues.Length];
				for (int index = 0; index < yValues.Length; index++)
				{
					xValues[index] = index + 1;
				}
			}
		}

		if (xValues.Length != yValues.Length)
		{
			return ErrorValue2.Ref;
		}

		// Logs are taken after the length check. A zero or negative y gives #NUM!.
		for (int index = 0; index < yValues.Length; index++)
		{
			if (yValues[index] <= 0d)
			{
				return ErrorValue2.Num;
			}
			// Y values are replaced in place with their logs, so y = e becomes 1.
			yValues[index] = Math.Log(yValues[index]);
		}

		double[] coefficients = RegressionMath.SolveRegressionLine(yValues, xValues, useConstant);
		if (newX == null)
		{
			newX = knownX;
		}
		if (newX == null)
		{
			newX = new double[1][];
			newX[0] = new double[yValues.Length];
			for (int index = 0; index < yValues.Length; index++)
			{
				newX[0][index] = index + 1;
			}
		}

		object[][] result = new object[newX.Length][];
		for (int rowIndex = 0; rowIndex < newX.Length; rowIndex++)
		{
			result[rowIndex] = new object[newX[rowIndex].Length];
			for (int columnIndex = 0; columnIndex < newX[rowIndex].Length; columnIndex++)
			{
				// With coefficients [0.5, 0] and x = 2, the output is e^1, about 2.718.
				result[rowIndex][columnIndex] = Math.Exp(coefficients[0] * newX[rowIndex][columnIndex] + coefficients[1]);
			}
		}
		return result;
	}

	/// <summary>
	/// Every child must convert to a matrix with the same row count as the first; column counts are
	/// not compared here. With no children the empty array goes straight to SumOfProducts.
	/// </summary>
	private object CombineMatrices(DocumentNode node, Cell cell)
	{
		double[][][] matrices = new double[node.Children().Count][][];
		for (int index = 0; index < node.Children().Count; index++)
		{
			DocumentNode child = (DocumentNode)node.Children()[index];
			object value = ResolveValue(child, cell);
			if (value is ErrorValue2)
			{
				return value;
			}
			double[][] matrix = FormulaHelper.ToDoubleMatrix(value, Context.Document().xip());
			// A null conversion yields #VALUE!.
			if (matrix != null)
			{
				matrices[index] = matrix;
			}
			else
			{
				return ErrorValue2.Value;
			}
		}

		// The -1 is overwritten at index 0 before any comparison.
		int rowCount = -1;
		for (int index = 0; index < matrices.Length; index++)
		{
			double[][] matrix = matrices[index];
			if (index == 0)
			{
				rowCount = matrix.Length;
			}
			else if (rowCount != matrix.Length)
			{
				return ErrorValue2.Value;
			}
		}
		return RegressionMath.SumOfProducts(matrices);
	}

	/// <summary>
	/// Data comes from child 0 and bins from child 1, and a null vector for either returns null.
	/// The failed flag set by BuildFrequencyTable is not read here.
	/// </summary>
	private object EvaluateProductArray(DocumentNode node, Cell cell)
	{
		DocumentNode dataNode = (DocumentNode)node.Children()[0];
		double[] data = EvaluateVector(dataNode, cell);
		if (data == null)
		{
			return null;
		}
		DocumentNode binsNode = (DocumentNode)node.Children()[1];
		double[] bins = EvaluateVector(binsNode, cell);
		if (bins == null)
		{
			return null;
		}
		bool failed = false;
		object[][] result = FormulaHelper.ToObjectMatrix(DistributionMath.BuildFrequencyTable(data, bins, out failed));
		return result;
	}

	/// <summary>
	/// Multiplies every value together and takes the count-th root. For example, 2 and 8 give a
	/// product of 16 and a count of 2, so the result is 16^(1/2) = 4.
	/// </summary>
	private object EvaluateGeometricMean(DocumentNode node, Cell cell)
	{
		double product = 1d;
		int count = 0;
		for (int index = 0; index < node.Children().Count; index++)
		{
			DocumentNode child = (DocumentNode)node.Children()[index];
			object value = ResolveValue(child, cell);
			if (value is Array)
			{
				ArrayList values = new ArrayList();
				// The list is filled with the range's values, and the return value is only checked
				// for an error. Each entry is then cast to double.
				value = FormulaHelper.CollectValuesWithFlags(values, value, cell, false, false, false, false, Context.Document().xip(), false);
				if (value is ErrorValue2)
				{
					return value;
				}
				for (int valueIndex = 0; valueIndex < values.Count; valueIndex++)
				{
					if ((double)values[valueIndex] < 0d)
					{
						return ErrorValue2.Num;
					}
					product *= (double)values[valueIndex];
				}
				count += values.Count;
			}
			else
			{
				if (value != null)
				{
					value = FormulaHelper.CoerceToNumber(Context, value, false);
				}
				else
				{
					// A null scalar becomes 0, and so the zero check below returns 0.
					value = 0d;
				}
				if (value is ErrorValue2)
				{
					return value;
				}
				double number = (double)value;
				// A scalar zero short-circuits to 0. A scalar negative gives #NUM!, and so does a
				// call with no values at all. A range negative also gives #NUM!, and range zeros
				// are multiplied in.
				if (number == 0d)
				{
					return 0d;
				}
				if (number < 0d)
				{
					return ErrorValue2.Num;
				}
				product *= number;
				count++;
			}
		}
		// The count is zero only when no scalar was given and every range was empty.
		if (count == 0)
		{
			return ErrorValue2.Num;
		}
		return Math.Pow(product, 1d / count);
	}

	/// <summary>
	/// Child 0 is parsed as the point x, and an empty value becomes 0. Children 1 and 2 are paired
	/// by MapArrayPairs, which returns either an error or two double arrays, y first and x second.
	/// </summary>
	private object EvaluateLikelihood(DocumentNode node, Cell cell)
	{
		object xValue = ResolveValue((DocumentNode)node.Children()[0], cell);
		object x = FormulaHelper.ParseNumericText(xValue, Context.Document().xip());
		if (x == null)
		{
			x = 0d;
		}
		else if (x is ErrorValue2)
		{
			return x;
		}
		object knownY = ResolveValue((DocumentNode)node.Children()[1], cell);
		object knownX = ResolveValue((DocumentNode)node.Children()[2], cell);
		object pairs = FormulaHelper.MapArrayPairs(knownY, knownX, Context.Document());
		if (pairs is ErrorValue2)
		{
			return pairs;
		}
		object[] arrays = (object[])pairs;
		return DistributionMath.LinearFit((double)x, (double[])arrays[0], (double[])arrays[1]);
	}

	/// <summary>
	/// Joins rows in order and skips null rows. Rows [1,2] and [3] become [1,2,3].
	/// </summary>
	private static double[] FlattenRows(double[][] matrix)
	{
		int length = 0;
		foreach (double[] matrixRow in matrix)
		{
			// The first pass sizes the output so it can be allocated once.
			length += matrixRow == null ? 0 : matrixRow.Length;
		}
		double[] flat = new double[length];
		int position = 0;
		foreach (double[] matrixRow in matrix)
		{
			if (matrixRow == null)
			{
				continue;
			}
			matrixRow.CopyTo(flat, position);
			position += matrixRow.Length;
		}
		return flat;
	}
}
