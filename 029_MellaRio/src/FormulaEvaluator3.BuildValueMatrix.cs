/*
 * These methods evaluate aggregate spreadsheet functions over a formula node's child operands.
 * Each one evaluates its children with EvaluateToken against the given cell and turns the results
 * into doubles. As soon as any operand yields an ErrorValue2, that error is returned and
 * evaluation stops. BuildValueMatrix shapes every operand into a jagged double matrix for
 * RegressionMath.SumOfProducts, while the other methods keep running sums, products or counts.
 * DateTime values become serial numbers using the document's 1904 date setting.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// With one operand, a non-array result is returned unchanged and an array result is reduced to
	/// the sum of its double items. With several operands, each result becomes a matrix, and all
	/// matrices must have the same row count.
	/// </summary>
	private object BuildValueMatrix(DocumentNode node, Cell cell)
	{
		double[][][] matrices = new double[node.Children().Count][][];
		for (int index = 0; index < node.Children().Count; index++)
		{
			object value = this.EvaluateToken((DocumentNode)node.Children()[index], cell);
			if (node.Children().Count == 1)
			{
				if (!(value is Array))
				{
					return value;
				}
				Array rows = (Array)value;
				double sum = 0.0;
				for (int i = 0; i < rows.Length; i++)
				{
					// A row that is not itself an array is wrapped as one item, so a flat array
					// such as {1,2} is summed just like a nested one.
					Array row = rows.GetValue(i) as Array ?? new object[] { rows.GetValue(i) };
					for (int j = 0; j < row.Length; j++)
					{
						if (row.GetValue(j) is double)
						{
							sum += (double)row.GetValue(j);
						}
					}
				}
				return sum;
			}
			if (value is Array)
			{
				Array rows = (Array)value;
				// A flat array whose first element is not an array is wrapped as a single row, so
				// {1,2,3} becomes a 1x3 matrix.
				object first = rows.GetValue(0);
				if (!(first is Array))
				{
					first = rows;
					rows = new object[] { rows };
				}
				Array row = (Array)first;
				matrices[index] = new double[rows.Length][];
				for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
				{
					row = (Array)rows.GetValue(rowIndex);
					matrices[index][rowIndex] = new double[row.Length];
					for (int column = 0; column < row.Length; column++)
					{
						object item = row.GetValue(column);
						// An empty item counts as 0. Booleans become 1 or 0, and any type not
						// handled by the switch, such as text, also becomes 0.
						if (item == null)
						{
							matrices[index][rowIndex][column] = 0.0;
							continue;
						}
						if (item is ErrorValue2)
						{
							return item;
						}
						switch (Type.GetTypeCode(item.GetType()))
						{
							case TypeCode.Boolean:
								matrices[index][rowIndex][column] = (bool)item ? 1.0 : 0.0;
								break;
							case TypeCode.Double:
								matrices[index][rowIndex][column] = (double)item;
								break;
							case TypeCode.DateTime:
								matrices[index][rowIndex][column] = FormatDetector.ToSerialDate((DateTime)item, this.Context.Document().IsDate1904());
								break;
							default:
								matrices[index][rowIndex][column] = 0.0;
								break;
						}
					}
				}
			}
			else if (value is ErrorValue2)
			{
				return value;
			}
			else if (value is double)
			{
				matrices[index] = new double[1][];
				matrices[index][0] = new double[] { (double)value };
			}
			else
			{
				return ErrorValue2.Value;
			}
		}
		// Only the row counts are compared across operands; this loop does not check column
		// widths.
		int height = -1;
		for (int index = 0; index < matrices.Length; index++)
		{
			double[][] matrix = matrices[index];
			if (index == 0)
			{
				height = matrix.Length;
			}
			else if (height != matrix.Length)
			{
				return ErrorValue2.Value;
			}
		}
		return RegressionMath.SumOfProducts(matrices);
	}

	private object EvaluatePairwise(DocumentNode node, Cell cell)
	{
		// If either operand yields a null vector, the whole call returns null.
		double[] first = this.EvaluateNumericVector((DocumentNode)node.Children()[0], cell);
		if (first == null)
		{
			return null;
		}
		double[] second = this.EvaluateNumericVector((DocumentNode)node.Children()[1], cell);
		if (second == null)
		{
			return null;
		}
		bool failed = false;
		object[][] result = FormulaHelper.ToObjectMatrix(DistributionMath.BuildFrequencyTable(first, second, out failed));
		return result;
	}

	/// <summary>
	/// Multiplies every accepted value together and takes the count-th root. For example, 2 and 8
	/// give a product of 16 and a count of 2, so the result is 16^(1/2) = 4.
	/// </summary>
	private object GeometricMean(DocumentNode node, Cell cell)
	{
		double product = 1.0;
		int count = 0;
		for (int index = 0; index < node.Children().Count; index++)
		{
			object value = this.EvaluateToken((DocumentNode)node.Children()[index], cell);
			if (value is Array)
			{
				ArrayList values = new ArrayList();
				value = FormulaHelper.CollectValuesWithFlags(values, value, cell, false, false, false, false, this.Context.Document().IsDate1904(), false);
				if (value is ErrorValue2)
				{
					return value;
				}
				for (int i = 0; i < values.Count; i++)
				{
					// A negative value inside an array gives Num. A zero only drives the product
					// to 0 and does not stop the loop.
					if ((double)values[i] < 0.0)
					{
						return ErrorValue2.Num;
					}
					product *= (double)values[i];
				}
				count += values.Count;
				continue;
			}
			if (value != null)
			{
				value = FormulaHelper.CoerceToNumber(this.Context, value, false);
			}
			else
			{
				// A null scalar is treated as 0, which makes the method return 0 at once.
				value = 0.0;
			}
			if (value is ErrorValue2)
			{
				return value;
			}
			double number = (double)value;
			if (number == 0.0)
			{
				return 0.0;
			}
			if (number < 0.0)
			{
				return ErrorValue2.Num;
			}
			product *= number;
			count++;
		}
		// If no values were gathered, the result is Num instead of a division by zero in the
		// exponent.
		if (count == 0)
		{
			return ErrorValue2.Num;
		}
		return Math.Pow(product, 1.0 / count);
	}

	private object EvaluateTriple2(DocumentNode node, Cell cell)
	{
		object first = this.EvaluateToken((DocumentNode)node.Children()[0], cell);
		// The first operand is parsed as a number, and an empty result becomes 0.
		object target = FormulaHelper.ParseNumericText(first, this.Context.Document().IsDate1904());
		if (target == null)
		{
			target = 0.0;
		}
		else if (target is ErrorValue2)
		{
			return target;
		}
		object knownY = this.EvaluateToken((DocumentNode)node.Children()[1], cell);
		object knownX = this.EvaluateToken((DocumentNode)node.Children()[2], cell);
		// Pairs the known Y values with the known X values and returns either two double arrays or
		// an error. LinearFit then evaluates the fit at the target.
		object pairs = FormulaHelper.MapArrayPairs(knownY, knownX, this.Context.Document());
		if (pairs is ErrorValue2)
		{
			return pairs;
		}
		object[] arrays = (object[])pairs;
		return DistributionMath.LinearFit((double)target, (double[])arrays[0], (double[])arrays[1]);
	}

	/// <summary>
	/// Uses the one-pass formula sqrt((n·Σx² − (Σx)²)/(n(n−1))). For 1, 2, 3: n=3, Σx=6, Σx²=14, so
	/// (42−36)/6 = 1, and the result is 1.
	/// </summary>
	private object SampleStandardDeviation(DocumentNode node, Cell cell)
	{
		double sumOfSquares = 0.0;
		double sum = 0.0;
		int count = 0;
		for (int index = 0; index < node.Children().Count; index++)
		{
			object value = this.EvaluateToken((DocumentNode)node.Children()[index], cell);
			if (value is ErrorValue2)
			{
				return value;
			}
			if (value is double)
			{
				double number = (double)value;
				sum += number;
				sumOfSquares += number * number;
				count++;
			}
			else if (value is Array)
			{
				// Only nested arrays are read: outer elements that are not arrays are skipped, and
				// so are items that are not doubles.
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
							sumOfSquares += number * number;
							count++;
						}
					}
				}
			}
		}
		// Fewer than two values would make the denominator zero, so Div0 is returned.
		if (count < 2)
		{
			return ErrorValue2.Div0;
		}
		double result = Math.Sqrt((count * sumOfSquares - sum * sum) / ((double)count * (count - 1)));
		return result;
	}

	/// <summary>
	/// Same accumulation as the sample version but divides by n². For 1, 2, 3 this gives 6/9, so
	/// the result is about 0.816.
	/// </summary>
	private object PopulationStandardDeviation(DocumentNode node, Cell cell)
	{
		double sumOfSquares = 0.0;
		double sum = 0.0;
		int count = 0;
		for (int index = 0; index < node.Children().Count; index++)
		{
			object value = this.EvaluateToken((DocumentNode)node.Children()[index], cell);
			if (value is ErrorValue2)
			{
				return value;
			}
			if (value is double)
			{
				double number = (double)value;
				sum += number;
				sumOfSquares += number * number;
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
							sumOfSquares += number * number;
							count++;
						}
					}
				}
			}
		}
		if (count < 1)
		{
			return ErrorValue2.Div0;
		}
		double result = Math.Sqrt((count * sumOfSquares - sum * sum) / ((double)count * count));
		return result;
	}

	private object SumValues(DocumentNode node, Cell cell)
	{
		double sum = 0.0;
		for (int index = 0; index < node.Children().Count; index++)
		{
			DocumentNode child = (DocumentNode)node.Children()[index];
			object value = this.EvaluateToken(child, cell);
			// An empty operand adds nothing to the sum.
			if (value == null)
			{
				continue;
			}
			if (value is ErrorValue2)
			{
				return value;
			}
			// Text is converted to a number by default. Conversion is turned off for reference
			// operands and for operands whose payload starts with one of the listed codes.
			bool convertText = true;
			if (child.Payload() != null)
			{
				if (child.Kind() == OperandKind2.Reference)
				{
					convertText = false;
				}
				else
				{
					switch (child.Payload()[0])
					{
						case 11:
						case 23:
						case 29:
						case 33:
						case 34:
							convertText = false;
							break;
					}
				}
			}
			value = FormulaHelper.CoerceToNumber(this.Context, value, convertText);
			if (value is ErrorValue2)
			{
				return value;
			}
			sum += (double)value;
		}
		return sum;
	}
}
