internal partial class FormulaEvaluator
{
    /// <summary>
    /// Fits a straight line to the known y values in argument 0 against known x in argument 1 and
    /// returns the fitted values at the x values in argument 2, as rows of boxed doubles. Arguments
    /// 1 to 3 are optional. The result for each x is line[0] * x + line[1]. A null or non-array
    /// known y gives null, and an error value from any argument is returned unchanged.
    /// </summary>
    private object EvaluateTable(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object knownYValue = Evaluate(argument, cell);
        if (knownYValue == null)
        {
            return null;
        }

        if (knownYValue is ErrorValue2)
        {
            return knownYValue;
        }

        if (!(knownYValue is System.Array))
        {
            return null;
        }

        // Known y is flattened row by row, taking its width from row 0. For example, 2 rows of 3
        // put row 1, column 2 at index 1 * 3 + 2 = 5.
        double[][] knownYRows = CellValueHelpers.ToJaggedDoubleArray(knownYValue, Context.BookModel().xga());
        double[] row = knownYRows[0];
        int rowCount = knownYRows.Length;
        int columnCount = row.Length;
        double[] knownY = new double[rowCount * columnCount];
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            row = knownYRows[rowIndex];
            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
            {
                knownY[rowIndex * columnCount + columnIndex] = row[columnIndex];
            }
        }

        double[][] newX = null;
        if (node.pdj().Count > 2)
        {
            argument = (FormulaNode2)node.pdj()[2];
            object newXValue = Evaluate(argument, cell);
            if (newXValue is ErrorValue2)
            {
                return newXValue;
            }

            newX = CellValueHelpers.ToJaggedDoubleArray(newXValue, Context.BookModel().xga());
        }

        // The constant term is on by default, and only a bool in argument 3 changes that; a number
        // or text there leaves it on.
        bool hasConstant = true;
        if (node.pdj().Count > 3)
        {
            argument = (FormulaNode2)node.pdj()[3];
            object constantValue = Evaluate(argument, cell);
            if (constantValue != null && constantValue is bool)
            {
                hasConstant = (bool)constantValue;
            }
        }

        // Known x is evaluated after new x and the constant flag, so when both x arguments are
        // errors, the new x error is the one returned.
        double[][] knownX = null;
        if (node.pdj().Count > 1)
        {
            argument = (FormulaNode2)node.pdj()[1];
            object knownXValue = Evaluate(argument, cell);
            if (knownXValue is ErrorValue2)
            {
                return knownXValue;
            }

            knownX = CellValueHelpers.ToJaggedDoubleArray(knownXValue, Context.BookModel().xga());
        }

        double[] xValues;
        // Without known x, the x values are 1 to n. For 4 y values, x is 1, 2, 3, 4. knownX is
        // replaced by that single row so that, with no new x, the fitted values come back as one
        // row.
        if (knownX == null || knownX.Length == 0)
        {
            xValues = new double[knownY.Length];
            for (int index = 0; index < xValues.Length; index++)
            {
                xValues[index] = index + 1;
            }

            knownX = new double[1][];
            knownX[0] = xValues;
        }
        else
        {
            // A single column with one cell per known y is read as one row; other shapes are read
            // row by row like known y.
            if (knownX.Length == knownY.Length && knownX[0].Length == 1)
            {
                xValues = MatrixStatistics.Transpose(knownX)[0];
            }
            else
            {
                xValues = FlattenRows(knownX);
            }

            // If every row of known x is empty, flattening yields nothing, and the 1 to n sequence
            // is used instead.
            if (xValues == null || xValues.Length == 0)
            {
                xValues = new double[knownY.Length];
                for (int index = 0; index < xValues.Length; index++)
                {
                    xValues[index] = index + 1;
                }
            }
        }

        // The x and y counts must match after flattening. For example, 3 y values against 4 x
        // values gives #REF!.
        if (xValues.Length != knownY.Length)
        {
            return ErrorValue2.Ref;
        }

        double[] line = MatrixStatistics.FitLine(knownY, xValues, hasConstant);
        // With no new x, predictions are made at the known x values and keep their original shape,
        // so a column of x gives a column of results.
        if (newX == null)
        {
            newX = knownX;
        }

        object[][] result = new object[newX.Length][];
        for (int rowIndex = 0; rowIndex < newX.Length; rowIndex++)
        {
            result[rowIndex] = new object[newX[rowIndex].Length];
            for (int columnIndex = 0; columnIndex < newX[rowIndex].Length; columnIndex++)
            {
                result[rowIndex][columnIndex] = line[0] * newX[rowIndex][columnIndex] + line[1];
            }
        }

        return result;
    }

    /// <summary>
    /// Fits an exponential curve by fitting a line to the natural log of the known y values. It
    /// returns exp(line[0] * x + line[1]) at each new x. The argument layout and the handling of
    /// null, non-array and error inputs follow EvaluateTable. Unlike EvaluateTable, it evaluates
    /// known x right after known y, so an error there is returned before any error in new x or the
    /// constant flag.
    /// </summary>
    private object EvaluateLogTable(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object knownYValue = Evaluate(argument, cell);
        if (knownYValue == null)
        {
            return null;
        }

        if (knownYValue is ErrorValue2)
        {
            return knownYValue;
        }

        if (!(knownYValue is System.Array))
        {
            return null;
        }

        double[][] knownYRows = CellValueHelpers.ToJaggedDoubleArray(knownYValue, Context.BookModel().xga());
        double[] row = knownYRows[0];
        int rowCount = knownYRows.Length;
        int columnCount = row.Length;
        double[] knownY = new double[rowCount * columnCount];
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            row = knownYRows[rowIndex];
            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
            {
                knownY[rowIndex * columnCount + columnIndex] = row[columnIndex];
            }
        }

        // The raw known x value is kept here and converted to numbers only later. When argument 1
        // is absent it stays null, and that is what later triggers the default new x row.
        object knownXValue = null;
        if (node.pdj().Count > 1)
        {
            argument = (FormulaNode2)node.pdj()[1];
            knownXValue = Evaluate(argument, cell);
            if (knownXValue is ErrorValue2)
            {
                return knownXValue;
            }
        }

        double[][] newX = null;
        if (node.pdj().Count > 2)
        {
            argument = (FormulaNode2)node.pdj()[2];
            object newXValue = Evaluate(argument, cell);
            if (newXValue is ErrorValue2)
            {
                return newXValue;
            }

            newX = CellValueHelpers.ToJaggedDoubleArray(newXValue, Context.BookModel().xga());
        }

        bool hasConstant = true;
        if (node.pdj().Count > 3)
        {
            argument = (FormulaNode2)node.pdj()[3];
            object constantValue = Evaluate(argument, cell);
            if (constantValue != null && constantValue is bool)
            {
                hasConstant = (bool)constantValue;
            }
        }

        double[][] knownX = null;
        if (knownXValue != null)
        {
            knownX = CellValueHelpers.ToJaggedDoubleArray(knownXValue, Context.BookModel().xga());
        }

        double[] xValues;
        if (knownX == null || knownX.Length == 0)
        {
            // knownX stays null on this path, unlike in EvaluateTable, so the default new x is
            // built separately further down.
            xValues = new double[knownY.Length];
            for (int index = 0; index < xValues.Length; index++)
            {
                xValues[index] = index + 1;
            }
        }
        else
        {
            if (knownX.Length == knownY.Length && knownX[0].Length == 1)
            {
                xValues = MatrixStatistics.Transpose(knownX)[0];
            }
            else
            {
                xValues = FlattenRows(knownX);
            }

            if (xValues == null || xValues.Length == 0)
            {
                xValues = new double[knownY.Length];
                for (int index = 0; index < xValues.Length; index++)
                {
                    xValues[index] = index + 1;
                }
            }
        }

        if (xValues.Length != knownY.Length)
        {
            return ErrorValue2.Ref;
        }

        // The logarithm is taken after the length check and before fitting. A zero or negative y
        // gives #NUM!.
        for (int index = 0; index < knownY.Length; index++)
        {
            if (knownY[index] <= 0d)
            {
                return ErrorValue2.Num;
            }

            knownY[index] = System.Math.Log(knownY[index]);
        }

        // The fit is done in log space, so exponentiating the line gives the curve. For example,
        // line = [ln 2, 0] at x = 3 gives exp(3 ln 2) = 8.
        double[] line = MatrixStatistics.FitLine(knownY, xValues, hasConstant);
        if (newX == null)
        {
            newX = knownX;
            if (newX == null)
            {
                // With neither new x nor known x, predictions are made at 1 to n in one row,
                // matching the default x used for the fit.
                newX = new double[1][];
                newX[0] = new double[knownY.Length];
                for (int index = 0; index < knownY.Length; index++)
                {
                    newX[0][index] = index + 1;
                }
            }
        }

        object[][] result = new object[newX.Length][];
        for (int rowIndex = 0; rowIndex < newX.Length; rowIndex++)
        {
            result[rowIndex] = new object[newX[rowIndex].Length];
            for (int columnIndex = 0; columnIndex < newX[rowIndex].Length; columnIndex++)
            {
                result[rowIndex][columnIndex] = System.Math.Exp(line[0] * newX[rowIndex][columnIndex] + line[1]);
            }
        }

        return result;
    }

    /// <summary>
    /// Converts every argument to rows of doubles and passes all of them to
    /// MatrixStatistics.SumOfProducts. Arguments are checked in order, and the first error value is
    /// returned. An argument that cannot be converted gives #VALUE!.
    /// </summary>
    private object EvaluateMean(FormulaNode2 node, Cell3 cell)
    {
        double[][][] arrays = new double[node.pdj().Count][][];
        for (int argumentIndex = 0; argumentIndex < node.pdj().Count; argumentIndex++)
        {
            FormulaNode2 argument = (FormulaNode2)node.pdj()[argumentIndex];
            object value = Evaluate(argument, cell);
            if (value is ErrorValue2)
            {
                return value;
            }

            double[][] rows = CellValueHelpers.ToJaggedDoubleArray(value, Context.BookModel().xga());
            if (rows != null)
            {
                arrays[argumentIndex] = rows;
            }
            else
            {
                return ErrorValue2.Value;
            }
        }

        // Only the row counts are compared, with the first array as the reference. For example,
        // arrays of 3 rows and 2 rows give #VALUE!; column counts are not checked here.
        int rowCount = -1;
        for (int arrayIndex = 0; arrayIndex < arrays.Length; arrayIndex++)
        {
            double[][] rows = arrays[arrayIndex];
            if (arrayIndex == 0)
            {
                rowCount = rows.Length;
            }
            else if (rowCount != rows.Length)
            {
                return ErrorValue2.Value;
            }
        }

        return MatrixStatistics.SumOfProducts(arrays);
    }

    /// <summary>
    /// Reads both arguments as flat double arrays and returns null if either cannot be read. The
    /// table from DistributionFunctions.BuildFrequencyTable is returned as rows of objects, and its
    /// out flag is not inspected.
    /// </summary>
    private object EvaluateCovariance(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 firstArgument = (FormulaNode2)node.pdj()[0];
        double[] firstValues = ToDoubleArray(firstArgument, cell);
        if (firstValues == null)
        {
            return null;
        }

        FormulaNode2 secondArgument = (FormulaNode2)node.pdj()[1];
        double[] secondValues = ToDoubleArray(secondArgument, cell);
        if (secondValues == null)
        {
            return null;
        }

        bool failed = false;
        object[][] result = CellValueHelpers.CopyJaggedToObjects(DistributionFunctions.BuildFrequencyTable(firstValues, secondValues, out failed));
        return result;
    }

    /// <summary>
    /// Multiplies every value and takes the count-th root. For example, 2 and 8 give a product of
    /// 16 and a count of 2, so the result is 16^(1/2) = 4. A product that overflows becomes
    /// positive infinity, and Math.Pow then returns infinity.
    /// </summary>
    private object EvaluateGeometricMean(FormulaNode2 node, Cell3 cell)
    {
        double product = 1d;
        int count = 0;
        for (int argumentIndex = 0; argumentIndex < node.pdj().Count; argumentIndex++)
        {
            FormulaNode2 argument = (FormulaNode2)node.pdj()[argumentIndex];
            object value = Evaluate(argument, cell);
            if (value is System.Array)
            {
                System.Collections.ArrayList values = new System.Collections.ArrayList();
                // Values taken from an array are multiplied in without the zero check applied to
                // single values. A negative value yields #NUM!.
                value = CellValueHelpers.CollectArrayValuesExtended(values, value, cell, false, false, false, false, Context.BookModel().xga(), false);
                if (value is ErrorValue2)
                {
                    return value;
                }

                for (int index = 0; index < values.Count; index++)
                {
                    if ((double)values[index] < 0d)
                    {
                        return ErrorValue2.Num;
                    }

                    product = product * (double)values[index];
                }

                // The count grows by the number of values collected, so an empty array changes
                // neither the product nor the count.
                count += values.Count;
                continue;
            }

            if (value != null)
            {
                value = CellValueHelpers.ConvertCellValue(Context, value, false);
            }
            else
            {
                // A null single value counts as zero, so the zero check below returns 0 at once.
                value = 0d;
            }

            if (value is ErrorValue2)
            {
                return value;
            }

            double number = (double)value;
            // A zero single value returns 0 immediately, and later arguments are not evaluated,
            // even if they hold errors.
            if (number == 0d)
            {
                return 0d;
            }

            if (number < 0d)
            {
                return ErrorValue2.Num;
            }

            product = product * number;
            count++;
        }

        // With no values at all, such as only empty arrays, there is no root to take, so #NUM! is
        // returned.
        if (count == 0)
        {
            return ErrorValue2.Num;
        }

        return System.Math.Pow(product, 1d / count);
    }

    /// <summary>
    /// Turns argument 0 into a target value through CellValueHelpers.FormatCellText, where null
    /// becomes 0 and an error is returned. It pairs arguments 1 and 2 through
    /// CellValueHelpers.ApplyArrayOperation, which returns either an error or two double arrays.
    /// The two arrays, in that order, go with the target to
    /// DistributionFunctions.LinearRegressionPredict.
    /// </summary>
    private object EvaluateScaledProduct(FormulaNode2 node, Cell3 cell)
    {
        object targetValue = Evaluate((FormulaNode2)node.pdj()[0], cell);
        object target = CellValueHelpers.FormatCellText(targetValue, Context.BookModel().xga());
        if (target == null)
        {
            target = 0d;
        }
        else if (target is ErrorValue2)
        {
            return target;
        }

        object knownYValue = Evaluate((FormulaNode2)node.pdj()[1], cell);
        object knownXValue = Evaluate((FormulaNode2)node.pdj()[2], cell);
        object pairs = CellValueHelpers.ApplyArrayOperation(knownYValue, knownXValue, Context.BookModel());
        if (pairs is ErrorValue2)
        {
            return pairs;
        }

        object[] arrays = (object[])pairs;
        return DistributionFunctions.LinearRegressionPredict((double)target, (double[])arrays[0], (double[])arrays[1]);
    }

    /// <summary>
    /// Concatenates the rows of a jagged matrix in order, skipping null rows. The first pass sizes
    /// the output and the second copies into it. For example, [[1, 2], null, [3]] gives [1, 2, 3].
    /// An empty matrix gives an empty array, which the callers replace with the 1 to n default.
    /// </summary>
    private static double[] FlattenRows(double[][] matrix)
    {
        int length = 0;
        foreach (double[] matrixRow in matrix)
        {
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
