/*
 * Evaluates array-valued worksheet functions for the evaluator. Two of them fit a line to known y
 * against known x and return fitted values at new x: one uses y directly, and the other fits the
 * logarithms of y and exponentiates its outputs. A third either sums one array or passes several
 * numeric operands of equal row count to a sum-of-products routine. The fourth builds a frequency
 * table from data and bin vectors. Arguments are read by position from the node and evaluated
 * against the current cell, and error values found in y, x, new x or tensor operands are returned
 * unchanged. Dates become serial numbers under the workbook's 1904 setting, and FlattenRows turns
 * known x into one sequence for both fitting methods.
 */
using System;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Fits a line to known y (argument 0) against known x (argument 1) and returns coefficients[0]
    /// * x + coefficients[1] at each new x (argument 2). Argument 3 sets the flag passed to FitLine
    /// only when it evaluates to a bool; any other value keeps true. Arguments are evaluated in the
    /// order 0, 2, 3, 1, so an error in new x is returned before known x is evaluated. The result
    /// is null when y is null or not an array.
    /// </summary>
    private object BuildScaledInputs(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 argument = (FormulaNode2)node.GetArguments()[0];
        object knownYValue = Evaluate(argument, cell);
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

        // y is flattened row by row, using the first row's length as the width; a 2x3 range gives
        // six values, with row 1, column 0 at index 1*3+0 = 3.
        double[][] knownYRows = CellValueHelpers.ToJaggedDoubleArray(knownYValue, Context2.BookModel().IsDate1904());
        double[] row = knownYRows[0];
        int rowCount = knownYRows.Length;
        int columnCount = row.Length;
        double[] yValues = new double[rowCount * columnCount];
        for (int i = 0; i < rowCount; i++)
        {
            row = knownYRows[i];
            for (int j = 0; j < columnCount; j++)
            {
                yValues[i * columnCount + j] = row[j];
            }
        }

        // newX stays null when argument 2 is absent and is later replaced by knownX, so the output
        // then takes the known x shape.
        double[][] newX = null;
        if (node.GetArguments().Count > 2)
        {
            argument = (FormulaNode2)node.GetArguments()[2];
            object newXValue = Evaluate(argument, cell);
            if (newXValue is ErrorValue2)
            {
                return newXValue;
            }
            newX = CellValueHelpers.ToJaggedDoubleArray(newXValue, Context2.BookModel().IsDate1904());
        }

        bool useConstant = true;
        if (node.GetArguments().Count > 3)
        {
            argument = (FormulaNode2)node.GetArguments()[3];
            object constantValue = Evaluate(argument, cell);
            if (constantValue is bool)
            {
                useConstant = (bool)constantValue;
            }
        }

        double[][] knownX = null;
        if (node.GetArguments().Count > 1)
        {
            argument = (FormulaNode2)node.GetArguments()[1];
            object knownXValue = Evaluate(argument, cell);
            if (knownXValue is ErrorValue2)
            {
                return knownXValue;
            }
            knownX = CellValueHelpers.ToJaggedDoubleArray(knownXValue, Context2.BookModel().IsDate1904());
        }

        double[] xValues;
        // With no known x, the positions 1..n stand in for x: four y values give x = 1, 2, 3, 4.
        // knownX is set to that single row so it can also serve as new x.
        if (knownX == null || knownX.Length == 0)
        {
            xValues = new double[yValues.Length];
            for (int i = 0; i < yValues.Length; i++)
            {
                xValues[i] = i + 1;
            }
            knownX = new double[1][];
            knownX[0] = xValues;
        }
        else
        {
            // A single column of x with one entry per y value is read as one row; other shapes
            // are read row by row like y.
            if (knownX.Length == yValues.Length && knownX[0].Length == 1)
            {
                xValues = MatrixStatistics.Transpose(knownX)[0];
            }
            else
            {
                xValues = FlattenRows(knownX);
            }
            // An x range that flattens to nothing falls back to the same 1..n positions.
            if (xValues == null || xValues.Length == 0)
            {
                xValues = new double[yValues.Length];
                for (int i = 0; i < yValues.Length; i++)
                {
                    xValues[i] = i + 1;
                }
            }
        }

        // After defaulting, x and y must pair one to one; a count mismatch returns the Ref error
        // instead of fitting.
        if (xValues.Length != yValues.Length)
        {
            return ErrorValue2.Ref;
        }

        double[] coefficients = MatrixStatistics.FitLine(yValues, xValues, useConstant);
        if (newX == null)
        {
            newX = knownX;
        }

        // The result mirrors the jagged shape of newX; with coefficients 2 and 1, a new x of 3
        // gives 2*3+1 = 7.
        object[][] result = new object[newX.Length][];
        for (int i = 0; i < newX.Length; i++)
        {
            result[i] = new object[newX[i].Length];
            for (int j = 0; j < newX[i].Length; j++)
            {
                result[i][j] = coefficients[0] * newX[i][j] + coefficients[1];
            }
        }
        return result;
    }

    /// <summary>
    /// Handles arguments like BuildScaledInputs, except that known x is evaluated before new x. The
    /// fit is done on natural logarithms of y, and each output goes through Math.Exp, so the
    /// returned values follow exp(coefficients[0] * x + coefficients[1]).
    /// </summary>
    private object ComputeExpOutputs(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 argument = (FormulaNode2)node.GetArguments()[0];
        object knownYValue = Evaluate(argument, cell);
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

        double[][] knownYRows = CellValueHelpers.ToJaggedDoubleArray(knownYValue, Context2.BookModel().IsDate1904());
        double[] row = knownYRows[0];
        int rowCount = knownYRows.Length;
        int columnCount = row.Length;
        double[] yValues = new double[rowCount * columnCount];
        for (int i = 0; i < rowCount; i++)
        {
            row = knownYRows[i];
            for (int j = 0; j < columnCount; j++)
            {
                yValues[i * columnCount + j] = row[j];
            }
        }

        // Kept as the raw evaluated value here and converted to numbers only after the constant
        // flag has been read.
        object knownXValue = null;
        if (node.GetArguments().Count > 1)
        {
            argument = (FormulaNode2)node.GetArguments()[1];
            knownXValue = Evaluate(argument, cell);
            if (knownXValue is ErrorValue2)
            {
                return knownXValue;
            }
        }

        double[][] newX = null;
        if (node.GetArguments().Count > 2)
        {
            argument = (FormulaNode2)node.GetArguments()[2];
            object newXValue = Evaluate(argument, cell);
            if (newXValue is ErrorValue2)
            {
                return newXValue;
            }
            newX = CellValueHelpers.ToJaggedDoubleArray(newXValue, Context2.BookModel().IsDate1904());
        }

        bool useConstant = true;
        if (node.GetArguments().Count > 3)
        {
            argument = (FormulaNode2)node.GetArguments()[3];
            object constantValue = Evaluate(argument, cell);
            if (constantValue is bool)
            {
                useConstant = (bool)constantValue;
            }
        }

        double[][] knownX = null;
        if (knownXValue != null)
        {
            knownX = CellValueHelpers.ToJaggedDoubleArray(knownXValue, Context2.BookModel().IsDate1904());
        }

        double[] xValues;
        // Unlike BuildScaledInputs, this leaves knownX null, so the new-x fallback below rebuilds
        // the 1..n positions itself.
        if (knownX == null || knownX.Length == 0)
        {
            xValues = new double[yValues.Length];
            for (int i = 0; i < yValues.Length; i++)
            {
                xValues[i] = i + 1;
            }
        }
        else
        {
            // A single column of x with one entry per y value is read as one row; for example x
            // of 4x1 with 4 y values gives 4 x values. Other shapes are read row by row like y.
            if (knownX.Length == yValues.Length && knownX[0].Length == 1)
            {
                xValues = MatrixStatistics.Transpose(knownX)[0];
            }
            else
            {
                xValues = FlattenRows(knownX);
            }
            if (xValues == null || xValues.Length == 0)
            {
                xValues = new double[yValues.Length];
                for (int i = 0; i < yValues.Length; i++)
                {
                    xValues[i] = i + 1;
                }
            }
        }

        if (xValues.Length != yValues.Length)
        {
            return ErrorValue2.Ref;
        }

        // Every y must be positive before the logarithm, and a zero or negative value returns the
        // Num error. yValues is overwritten in place, so from here on it holds ln y.
        for (int i = 0; i < yValues.Length; i++)
        {
            if (yValues[i] <= 0d)
            {
                return ErrorValue2.Num;
            }
            yValues[i] = Math.Log(yValues[i]);
        }

        double[] coefficients = MatrixStatistics.FitLine(yValues, xValues, useConstant);
        if (newX == null)
        {
            newX = knownX;
        }
        // When neither new x nor known x was given, outputs are produced in one row at positions
        // 1..n, where n is the y count.
        if (newX == null)
        {
            newX = new double[1][];
            newX[0] = new double[yValues.Length];
            for (int i = 0; i < yValues.Length; i++)
            {
                newX[0][i] = i + 1;
            }
        }

        object[][] result = new object[newX.Length][];
        for (int i = 0; i < newX.Length; i++)
        {
            result[i] = new object[newX[i].Length];
            for (int j = 0; j < newX[i].Length; j++)
            {
                // Example: coefficients 0.5 and 0 at x = 2 give exp(1), about 2.718.
                result[i][j] = Math.Exp(coefficients[0] * newX[i][j] + coefficients[1]);
            }
        }
        return result;
    }

    /// <summary>
    /// With one argument, returns the sum of the double items in its array, or the value itself
    /// when it is not an array. With several arguments, each is converted to a numeric matrix, and
    /// all are passed to MatrixStatistics.SumOfProducts once their row counts match.
    /// </summary>
    private object ConvertToTensor(FormulaNode2 node, Cell3 cell)
    {
        double[][][] operands = new double[node.GetArguments().Count][][];
        for (int index = 0; index < node.GetArguments().Count; index++)
        {
            FormulaNode2 argument = (FormulaNode2)node.GetArguments()[index];
            object value = Evaluate(argument, cell);

            // The single-argument branch returns during the first loop pass, so operands is never
            // used in that case.
            if (node.GetArguments().Count == 1)
            {
                if (!(value is Array))
                {
                    return value;
                }
                Array allRows = (Array)value;
                double sum = 0d;
                for (int i = 0; i < allRows.Length; i++)
                {
                    // Items that are not arrays are wrapped as one-item rows, so nested and flat
                    // arrays are both summed; items that are not doubles add nothing.
                    Array currentRow = allRows.GetValue(i) as Array ?? new object[] { allRows.GetValue(i) };
                    for (int j = 0; j < currentRow.Length; j++)
                    {
                        if (currentRow.GetValue(j) is double)
                        {
                            sum += (double)currentRow.GetValue(j);
                        }
                    }
                }
                return sum;
            }

            if (value is Array)
            {
                Array rows = (Array)value;
                object first = rows.GetValue(0);
                // A one-dimensional array is treated as a single row.
                if (!(first is Array))
                {
                    first = rows;
                    rows = new object[] { rows };
                }

                Array row = (Array)first;
                operands[index] = new double[rows.Length][];
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    // Each row buffer is sized from its own row, so rows of any length fit.
                    row = (Array)rows.GetValue(rowIndex);
                    operands[index][rowIndex] = new double[row.Length];
                    for (int column = 0; column < row.Length; column++)
                    {
                        object item = row.GetValue(column);
                        // Empty items count as 0, bools as 1 or 0, and dates as serial numbers
                        // under the workbook's date system; any other type counts as 0. An error
                        // item ends the evaluation and becomes the result.
                        if (item == null)
                        {
                            operands[index][rowIndex][column] = 0d;
                            continue;
                        }
                        if (item is ErrorValue2)
                        {
                            return item;
                        }

                        TypeCode typeCode = Type.GetTypeCode(item.GetType());
                        if (typeCode == TypeCode.Boolean)
                        {
                            operands[index][rowIndex][column] = (bool)item ? 1d : 0d;
                            continue;
                        }

                        switch (typeCode)
                        {
                            case TypeCode.Double:
                                operands[index][rowIndex][column] = (double)item;
                                break;
                            case TypeCode.DateTime:
                                operands[index][rowIndex][column] = DateConverter.ToSerialDate((DateTime)item, Context2.BookModel().IsDate1904());
                                break;
                            default:
                                operands[index][rowIndex][column] = 0d;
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
                // A single number becomes a 1x1 matrix.
                operands[index] = new double[1][];
                operands[index][0] = new double[] { (double)value };
            }
            else
            {
                // Any other operand, including null, gives the Value error.
                return ErrorValue2.Value;
            }
        }

        // width records the first operand's row count (operand.Length), and every other operand
        // must match it or the Value error is returned; column counts are not compared here.
        int width = -1;
        for (int i = 0; i < operands.Length; i++)
        {
            double[][] operand = operands[i];
            if (i == 0)
            {
                width = operand.Length;
            }
            else if (width != operand.Length)
            {
                return ErrorValue2.Value;
            }
        }
        return MatrixStatistics.SumOfProducts(operands);
    }

    /// <summary>
    /// Builds a frequency table of data (argument 0) over bins (argument 1), each read as a flat
    /// vector through EvaluateVector, and returns null if either is null. The table from
    /// DistributionFunctions is copied into a jagged object array for the result.
    /// </summary>
    private object ComparePairwise(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 argument = (FormulaNode2)node.GetArguments()[0];
        double[] data = EvaluateVector(argument, cell);
        if (data == null)
        {
            return null;
        }

        argument = (FormulaNode2)node.GetArguments()[1];
        double[] bins = EvaluateVector(argument, cell);
        if (bins == null)
        {
            return null;
        }

        bool failed = false;
        object[][] result = CellValueHelpers.CopyJaggedToObjects(DistributionFunctions.BuildFrequencyTable(data, bins, out failed));
        return result;
    }

    /// <summary>
    /// Concatenates rows in order and skips null rows, so rows of different lengths are allowed:
    /// [[1, 2], null, [3]] gives [1, 2, 3]. The first pass totals the lengths so the output is
    /// allocated once. An empty matrix gives a zero-length array, which both fitting methods
    /// replace with 1..n positions.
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
