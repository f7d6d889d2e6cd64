/*
 * Evaluates formula nodes that fit a line to numeric arguments: a regression report, a projection
 * of a straight-line fit, an exponential fit, and a transpose of one argument. Each fitting method
 * first evaluates child 0 as the known Y values, converts them to a double matrix and flattens it
 * row by row into one vector. It then evaluates optional children for known X, new X and a boolean
 * flag, and returns at once any ErrorValue2 a child yields. When no X is supplied, X defaults to
 * 1..n over the Y count. FlattenRows is the helper the two projection methods share to turn an X
 * grid into one vector.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3 {
    /// <summary>
    /// Uses child 0 as known Y, child 1 as known X and child 3 as a boolean flag; child 2 is never
    /// evaluated here. A null, error or non-array Y result is returned before any other child is
    /// evaluated.
    /// </summary>
    private object ComputeLinearTrend(DocumentNode node, Cell cell) {
        double[][] knownX = null;
        DocumentNode argument = (DocumentNode) node.Children()[0];
        object knownYValue = EvaluateToken(argument, cell);
        if (knownYValue == null) {
            return null;
        }

        if (knownYValue is ErrorValue2) {
            return knownYValue;
        }

        if (!(knownYValue is Array)) {
            return null;
        }

        // The width is taken from the first row, and every row is read with that width. For a 2×3
        // matrix, the element at row 1, column 0 lands at index 1*3+0 = 3.
        double[][] matrix = FormulaHelper.ToDoubleMatrix(knownYValue, this.Context.Document().xip());
        double[] row = matrix[0];
        int rowCount = matrix.Length;
        int columnCount = row.Length;
        double[] knownY = new double[rowCount * columnCount];
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++) {
            row = matrix[rowIndex];
            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++) {
                knownY[rowIndex * columnCount + columnIndex] = row[columnIndex];
            }
        }

        object knownXValue = null;
        if (node.Children().Count > 1) {
            argument = (DocumentNode) node.Children()[1];
            knownXValue = EvaluateToken(argument, cell);
            if (knownXValue is ErrorValue2) {
                return knownXValue;
            }
        }

        // A non-boolean flag value is ignored, so the flag stays false.
        bool stats = false;
        if (node.Children().Count > 3) {
            argument = (DocumentNode) node.Children()[3];
            object statsValue = EvaluateToken(argument, cell);
            if (statsValue is bool) {
                stats = (bool) statsValue;
            }
        }

        if (knownXValue != null) {
            knownX = FormulaHelper.ToDoubleMatrix(knownXValue, this.Context.Document().xip());
        }

        // With no X, or an empty X, each observation gets its own one-element row holding its
        // 1-based position, so 3 Y values give rows {1}, {2}, {3}.
        if (knownX == null || knownX.Length == 0) {
            knownX = new double[knownY.Length][];
            for (int index = 0; index < knownY.Length; index++) {
                knownX[index] = new double[1];
                knownX[index][0] = index + 1;
            }
        } else if (knownX.Length != knownY.Length) {
            if (knownX[0].Length != knownY.Length) {
                return ErrorValue2.NA;
            }

            knownX = RegressionMath.TransposeMatrix(knownX);
        }

        object[][] result = RegressionMath.ComputeRegressionReport(knownY, knownX);
        // The full report is returned when there is no target cell, when the target is an array
        // cell, or when the flag is true. Rows 2 through 4 are indexed here, so the report must
        // have at least five rows. From column 2 on, those rows are overwritten with the value
        // from RecordTableEnumerator.b.
        if (cell == null || cell.IsArray() || stats) {
            for (int rowIndex = 2; rowIndex < 5; rowIndex++) {
                object[] values = result[rowIndex];
                for (int columnIndex = 2; columnIndex < values.Length; columnIndex++) {
                    values[columnIndex] = RecordTableEnumerator.b("", 14);
                }
            }

            return result;
        }

        // Otherwise only the report's first row is returned, turned into a column of one-element
        // rows.
        object[] firstRow = result[0];
        result = new object[firstRow.Length][];
        for (int index = 0; index < firstRow.Length; index++) {
            object[] item = new object[1];
            item[0] = firstRow[index];
            result[index] = item;
        }

        return result;
    }
    /// <summary>
    /// A non-array result is returned unchanged, so null and error values pass through. A
    /// double[][] is transposed as numbers. Any other array must be an object[][], or the cast
    /// throws.
    /// </summary>
    private object NormalizeValues(DocumentNode node, Cell cell) {
        DocumentNode argument = (DocumentNode) node.Children()[0];
        object value = this.EvaluateToken(argument, cell);
        if (!(value is Array)) {
            return value;
        }

        if (value is double[][]) {
            return RegressionMath.TransposeMatrix((double[][]) value);
        }

        return RegressionMath.TransposeObjectMatrix((object[][]) value);
    }
    /// <summary>
    /// Uses child 0 as known Y, child 1 as known X, child 2 as new X and child 3 as the constant
    /// flag. New X and the flag are evaluated before known X.
    /// </summary>
    private object ProjectLinearFit(DocumentNode node, Cell cell) {
        DocumentNode argument = (DocumentNode) node.Children()[0];
        object knownYValue = EvaluateToken(argument, cell);
        if (knownYValue == null) {
            return null;
        }

        if (knownYValue is ErrorValue2) {
            return knownYValue;
        }

        if (!(knownYValue is Array)) {
            return null;
        }

        double[][] matrix = FormulaHelper.ToDoubleMatrix(knownYValue, this.Context.Document().xip());
        double[] row = matrix[0];
        int rowCount = matrix.Length;
        int columnCount = row.Length;
        double[] knownY = new double[rowCount * columnCount];
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++) {
            row = matrix[rowIndex];
            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++) {
                knownY[rowIndex * columnCount + columnIndex] = row[columnIndex];
            }
        }

        double[][] newX = null;
        if (node.Children().Count > 2) {
            argument = (DocumentNode) node.Children()[2];
            object newXValue = EvaluateToken(argument, cell);
            if (newXValue is ErrorValue2) {
                return newXValue;
            }

            newX = FormulaHelper.ToDoubleMatrix(newXValue, this.Context.Document().xip());
        }

        // The constant term is included unless child 3 evaluates to the boolean false.
        bool useConstant = true;
        if (node.Children().Count > 3) {
            argument = (DocumentNode) node.Children()[3];
            object constantValue = EvaluateToken(argument, cell);
            if (constantValue is bool) {
                useConstant = (bool) constantValue;
            }
        }

        double[][] knownX = null;
        if (node.Children().Count > 1) {
            argument = (DocumentNode) node.Children()[1];
            object knownXValue = EvaluateToken(argument, cell);
            if (knownXValue is ErrorValue2) {
                return knownXValue;
            }

            knownX = FormulaHelper.ToDoubleMatrix(knownXValue, this.Context.Document().xip());
        }

        double[] xValues;
        // The default X is also stored as a single-row grid, so that it can stand in for new X
        // later.
        if (knownX == null || knownX.Length == 0) {
            xValues = new double[knownY.Length];
            for (int index = 0; index < knownY.Length; index++) {
                xValues[index] = index + 1;
            }

            knownX = new double[1][];
            knownX[0] = xValues;
        } else {
            // Each value of a supplied X grid counts as one observation, whatever its shape. If
            // flattening yields nothing, the 1..n default is used instead.
            xValues = FlattenRows(knownX);
            if (xValues == null || xValues.Length == 0) {
                xValues = new double[knownY.Length];
                for (int index = 0; index < knownY.Length; index++) {
                    xValues[index] = index + 1;
                }
            }
        }

        // Every Y value needs exactly one X value; a count mismatch gives NA.
        if (xValues.Length != knownY.Length) {
            return ErrorValue2.NA;
        }

        // The result uses line[0] as the multiplier of x and line[1] as the added term. For line =
        // {2, 1} and x = 3, the output is 7.
        double[] line = RegressionMath.SolveRegressionLine(knownY, xValues, useConstant);
        if (newX == null) {
            // Without new X, the fit is evaluated at the known X grid, so the output has that
            // grid's shape.
            newX = knownX;
        }

        // The output keeps the row and column shape of new X, one fitted value per input value.
        object[][] result = new object[newX.Length][];
        for (int rowIndex = 0; rowIndex < newX.Length; rowIndex++) {
            result[rowIndex] = new object[newX[rowIndex].Length];
            for (int columnIndex = 0; columnIndex < newX[rowIndex].Length; columnIndex++) {
                result[rowIndex][columnIndex] = line[0] * newX[rowIndex][columnIndex] + line[1];
            }
        }

        return result;
    }
    /// <summary>
    /// Takes the same children as ProjectLinearFit. It fits the line to the natural logs of Y and
    /// returns exponentials of the fitted line.
    /// </summary>
    private object ComputeExponentialTrend(DocumentNode node, Cell cell) {
        DocumentNode argument = (DocumentNode) node.Children()[0];
        object knownYValue = EvaluateToken(argument, cell);
        if (knownYValue == null) {
            return null;
        }

        if (knownYValue is ErrorValue2) {
            return knownYValue;
        }

        if (!(knownYValue is Array)) {
            return null;
        }

        double[][] matrix = FormulaHelper.ToDoubleMatrix(knownYValue, this.Context.Document().xip());
        double[] row = matrix[0];
        int rowCount = matrix.Length;
        int columnCount = row.Length;
        double[] knownY = new double[rowCount * columnCount];
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++) {
            row = matrix[rowIndex];
            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++) {
                knownY[rowIndex * columnCount + columnIndex] = row[columnIndex];
            }
        }

        object knownXValue = null;
        if (node.Children().Count > 1) {
            argument = (DocumentNode) node.Children()[1];
            knownXValue = EvaluateToken(argument, cell);
            if (knownXValue is ErrorValue2) {
                return knownXValue;
            }
        }

        double[][] newX = null;
        if (node.Children().Count > 2) {
            argument = (DocumentNode) node.Children()[2];
            object newXValue = EvaluateToken(argument, cell);
            if (newXValue is ErrorValue2) {
                return newXValue;
            }

            newX = FormulaHelper.ToDoubleMatrix(newXValue, this.Context.Document().xip());
        }

        bool useConstant = true;
        if (node.Children().Count > 3) {
            argument = (DocumentNode) node.Children()[3];
            object constantValue = EvaluateToken(argument, cell);
            if (constantValue is bool) {
                useConstant = (bool) constantValue;
            }
        }

        double[][] knownX = null;
        if (knownXValue != null) {
            knownX = FormulaHelper.ToDoubleMatrix(knownXValue, this.Context.Document().xip());
        }

        double[] xValues;
        if (knownX == null || knownX.Length == 0) {
            xValues = new double[knownY.Length];
            for (int index = 0; index < knownY.Length; index++) {
                xValues[index] = index + 1;
            }
        } else {
            xValues = FlattenRows(knownX);
            if (xValues == null || xValues.Length == 0) {
                xValues = new double[knownY.Length];
                for (int index = 0; index < knownY.Length; index++) {
                    xValues[index] = index + 1;
                }
            }
        }

        if (xValues.Length != knownY.Length) {
            return ErrorValue2.NA;
        }

        // Every Y value must be positive before taking its log; the first zero or negative value
        // returns Num. The logs replace the values in the local knownY array.
        for (int index = 0; index < knownY.Length; index++) {
            if (knownY[index] <= 0) {
                return ErrorValue2.Num;
            }

            knownY[index] = Math.Log(knownY[index]);
        }

        double[] line = RegressionMath.SolveRegressionLine(knownY, xValues, useConstant);
        if (newX == null) {
            newX = knownX;
        }

        // Known X is null only when child 1 was absent or gave null. In that case new X becomes
        // one row holding 1..n, matching the default xValues.
        if (newX == null) {
            newX = new double[1][];
            newX[0] = new double[knownY.Length];
            for (int index = 0; index < knownY.Length; index++) {
                newX[0][index] = index + 1;
            }
        }

        object[][] result = new object[newX.Length][];
        for (int rowIndex = 0; rowIndex < newX.Length; rowIndex++) {
            result[rowIndex] = new object[newX[rowIndex].Length];
            for (int columnIndex = 0; columnIndex < newX[rowIndex].Length; columnIndex++) {
                // For line = {0.5, 0} and x = 2, the output is e^1, about 2.718.
                result[rowIndex][columnIndex] = Math.Exp(line[0] * newX[rowIndex][columnIndex] + line[1]);
            }
        }

        return result;
    }
    /// <summary>
    /// Makes two passes: the first sums the row lengths to size the result, and the second copies
    /// each row in order right after the previous one. Rows may differ in length, and an empty
    /// matrix gives an empty array.
    /// </summary>
    private static double[] FlattenRows(double[][] matrix) {
        int length = 0;
        foreach (double[] matrixRow in matrix) {
            length += matrixRow.Length;
        }

        double[] flat = new double[length];
        int position = 0;
        foreach (double[] matrixRow in matrix) {
            matrixRow.CopyTo(flat, position);
            position += matrixRow.Length;
        }

        return flat;
    }
}
