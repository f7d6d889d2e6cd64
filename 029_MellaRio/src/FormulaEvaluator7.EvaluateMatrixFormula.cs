/*
 * Evaluates formula nodes whose arguments or results are arrays: regression tables, exponential
 * fits, paired-sample statistics, matrix operations and transposition. Each method resolves child
 * nodes through ResolveValue for the given cell. It converts the results with FormulaHelper using
 * the document's conversion flag, then passes the numbers to RegressionMath, DistributionMath or
 * StatTests. The regression methods flatten a resolved 2-D array row by row into one vector of
 * known values, and when no predictors are supplied they use the sequence 1..n. Error results come
 * back as ErrorValue2 values, and a null or non-array input usually yields null.
 */
using System;

internal partial class FormulaEvaluator7
{
    /// <summary>
    /// Builds a seven-row table from a regression. Its width is the predictor column count, and
    /// rows 0, 3, 4, 5 and 6 fill only column 0, so their other cells stay null.
    /// </summary>
    private object EvaluateMatrixFormula(DocumentNode node, Cell cell)
    {
        // Known values come from the second child and predictors from the first, the reverse of
        // the order used by the other regression methods here.
        DocumentNode child = (DocumentNode)node.Children()[1];
        object value = ResolveValue(child, cell);
        if (value == null)
        {
            return null;
        }
        if (!(value is Array))
        {
            return null;
        }

        // The column count is taken from row 0, so every row needs at least that many entries and
        // longer rows are cut off; a 2x3 input places element [1][2] at index 1*3+2 = 5.
        double[][] matrix = FormulaHelper.ToDoubleMatrix(value, Context.Document().ConversionFlag());
        double[] row = matrix[0];
        int rowCount = matrix.Length;
        int columnCount = row.Length;
        double[] knownValues = new double[rowCount * columnCount];
        for (int i = 0; i < rowCount; i++)
        {
            row = matrix[i];
            for (int j = 0; j < columnCount; j++)
            {
                knownValues[i * columnCount + j] = row[j];
            }
        }

        child = (DocumentNode)node.Children()[0];
        double[][] predictors = FormulaHelper.ToDoubleMatrix(ResolveValue(child, cell), Context.Document().ConversionFlag());
        object[][] report = RegressionMath.ComputeRegressionReport(knownValues, predictors);
        object[][] result = new object[7][];
        // Width comes from the first predictor row, so predictors must contain at least one row.
        int width = predictors[0].Length;
        for (int line = 0; line < 7; line++)
        {
            result[line] = new object[width];
            switch (line)
            {
                case 0:
                    result[0][0] = "" + width.ToString() + "";
                    break;
                case 1:
                    for (int x = 0; x < width; x++)
                    {
                        int number = x + 1;
                        result[1][x] = "" + number.ToString() + "";
                    }
                    break;
                case 2:
                    for (int y = 0; y < width; y++)
                    {
                        // Coefficients are written in reverse; with width 3, column 0 takes
                        // report[0][2] and column 2 takes report[0][0].
                        result[2][y] = report[0][width - y - 1];
                    }
                    break;
                case 3:
                    result[3][0] = "";
                    break;
                case 4:
                    // Index width is the entry just after the reversed coefficients in the
                    // report's first row.
                    result[4][0] = report[0][width];
                    break;
                case 5:
                    result[5][0] = "";
                    break;
                case 6:
                    result[6][0] = report[2][1];
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// Fits the regression to the natural log of the known values (first child) and then
    /// exponentiates the coefficient row, giving multiplicative coefficients.
    /// </summary>
    private object EvaluateExpLogArray(DocumentNode node, Cell cell)
    {
        double[][] predictors = null;
        DocumentNode child = (DocumentNode)node.Children()[0];
        object value = ResolveValue(child, cell);
        if (value == null)
        {
            return null;
        }
        if (!(value is Array))
        {
            return null;
        }

        double[][] matrix = FormulaHelper.ToDoubleMatrix(value, Context.Document().ConversionFlag());
        double[] row = matrix[0];
        int rowCount = matrix.Length;
        int columnCount = row.Length;
        double[] knownValues = new double[rowCount * columnCount];
        for (int i = 0; i < rowCount; i++)
        {
            row = matrix[i];
            for (int j = 0; j < columnCount; j++)
            {
                knownValues[i * columnCount + j] = row[j];
            }
        }

        // Logs are taken in place, and the first value at or below zero ends evaluation with Num
        // before any regression runs.
        for (int k = 0; k < knownValues.Length; k++)
        {
            if (knownValues[k] <= 0d)
            {
                return ErrorValue2.Num;
            }
            knownValues[k] = Math.Log(knownValues[k]);
        }

        if (node.Children().Count > 1)
        {
            child = (DocumentNode)node.Children()[1];
            // Predictors are optional and come from the second child when it exists.
            predictors = FormulaHelper.ToDoubleMatrix(ResolveValue(child, cell), Context.Document().ConversionFlag());
        }

        if (predictors == null || predictors.Length == 0)
        {
            // With no predictors, a single column 1..n is used; four known values give
            // {{1},{2},{3},{4}}.
            predictors = new double[knownValues.Length][];
            for (int s = 0; s < knownValues.Length; s++)
            {
                predictors[s] = new double[1];
                predictors[s][0] = s + 1;
            }
        }
        else if (predictors.Length == 1 && predictors[0].Length == knownValues.Length)
        {
            // A single row with one entry per known value is turned into one row per observation,
            // which the regression expects.
            predictors = RegressionMath.TransposeMatrix(predictors);
        }

        object[][] report = RegressionMath.ComputeRegressionReport(knownValues, predictors);
        for (int w = 0; w < report[0].Length; w++)
        {
            // Only the first report row is exponentiated, and the cast requires its entries to be
            // boxed doubles.
            report[0][w] = Math.Exp((double)report[0][w]);
        }
        // Rows 2 to 4 are blanked from column 2 onward, keeping only their first two statistics.
        for (int x = 2; x < 5; x++)
        {
            object[] line = report[x];
            for (int col = 2; col < line.Length; col++)
            {
                line[col] = "";
            }
        }
        return report;
    }

    /// <summary>
    /// Takes two value arrays and a lower bound. With three children it returns a conditional mean,
    /// and with a fourth child (upper bound) it returns a count in range instead.
    /// </summary>
    private object EvaluateStatisticArgs2(DocumentNode node, Cell cell)
    {
        object value = ResolveValue((DocumentNode)node.Children()[0], cell);
        if (value == null)
        {
            return null;
        }
        object first = FormulaHelper.ApplyElementwise(value, cell, Context.Document().ConversionFlag(), true);
        if (first is ErrorValue2)
        {
            return first;
        }
        // The cast assumes ApplyElementwise returns a double[] whenever it does not return an
        // error.
        double[] firstValues = (double[])first;

        value = ResolveValue((DocumentNode)node.Children()[1], cell);
        if (value == null)
        {
            return null;
        }
        object second = FormulaHelper.ApplyElementwise(value, cell, Context.Document().ConversionFlag(), true);
        if (second is ErrorValue2)
        {
            return second;
        }
        double[] secondValues = (double[])second;

        // The bound is parsed numerically, so text holding a number is accepted, and a parse error
        // is returned unchanged.
        object lowerValue = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[2], cell), Context.Document().ConversionFlag());
        if (lowerValue is ErrorValue2)
        {
            return lowerValue;
        }
        double lower = (double)lowerValue;

        if (node.Children().Count <= 3)
        {
            return DistributionMath.ConditionalMean(firstValues, secondValues, lower);
        }

        object upperValue = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[3], cell), Context.Document().ConversionFlag());
        if (upperValue is ErrorValue2)
        {
            return upperValue;
        }
        double upper = (double)upperValue;
        return DistributionMath.CountInRange(firstValues, secondValues, lower, upper);
    }

    /// <summary>
    /// Runs a t-test on two arrays after checking the tails and test-type arguments, each parsed as
    /// a number and truncated toward zero.
    /// </summary>
    private object EvaluateIndexedRange(DocumentNode node, Cell cell)
    {
        object value = ResolveValue((DocumentNode)node.Children()[0], cell);
        if (value == null)
        {
            return null;
        }
        value = FormulaHelper.ApplyElementwise(value, cell, Context.Document().ConversionFlag(), true);
        if (value is ErrorValue2)
        {
            return value;
        }
        double[] firstValues = (double[])value;

        value = ResolveValue((DocumentNode)node.Children()[1], cell);
        if (value == null)
        {
            return null;
        }
        value = FormulaHelper.ApplyElementwise(value, cell, Context.Document().ConversionFlag(), true);
        if (value is ErrorValue2)
        {
            return value;
        }
        double[] secondValues = (double[])value;

        object tailsValue = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[2], cell), Context.Document().ConversionFlag());
        if (tailsValue is ErrorValue2)
        {
            return tailsValue;
        }
        // Truncation means 2.9 becomes 2 and is accepted, while 0.5 becomes 0 and yields Num.
        int tails = (int)ValueConverter.ToDouble(tailsValue);
        if (tails != 1 && tails != 2)
        {
            return ErrorValue2.Num;
        }

        object typeValue = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[3], cell), Context.Document().ConversionFlag());
        if (typeValue is ErrorValue2)
        {
            return typeValue;
        }
        int testType = (int)ValueConverter.ToDouble(typeValue);
        // Only types 1, 2 and 3 reach the test; any other value yields Num.
        switch (testType)
        {
            case 1:
            case 2:
            case 3:
                return StatTests.RunTTest(firstValues, secondValues, tails, testType);
        }
        return ErrorValue2.Num;
    }

    /// <summary>
    /// Converts the first argumentCount children to numeric arrays, stopping at the first error. It
    /// then dispatches on the node name, using only the first two arguments.
    /// </summary>
    private object EvaluateArrayArguments(DocumentNode node, Cell cell, int argumentCount)
    {
        object[] arguments = new object[argumentCount];
        for (int b = 0; b < argumentCount; b++)
        {
            DocumentNode child = (DocumentNode)node.Children()[b];
            object value = ResolveValue(child, cell);
            value = FormulaHelper.ToNumericArray(value, Context.Document().ConversionFlag());
            if (value != null && value is ErrorValue2)
            {
                return value;
            }
            arguments[b] = value;
        }

        // The casts assume ToNumericArray returns double[][] or null for non-error input.
        double[][] first = (double[][])arguments[0];
        double[][] second = null;
        if (argumentCount > 1)
        {
            second = (double[][])arguments[1];
        }

        string name = node.Name();
        if (name == null)
        {
            return null;
        }
        if (name == "")
        {
            return DistributionMath.ChiSquareStatistic(first, second);
        }
        if (name == "")
        {
            if (first == null)
            {
                return null;
            }
            // The determinant branch requires a square matrix; otherwise it returns Value.
            if (first.Length == first[0].Length)
            {
                return RegressionMath.DeterminantOfMatrix(first);
            }
            return ErrorValue2.Value;
        }
        if (name == "")
        {
            return FormulaHelper.ToObjectMatrix(RegressionMath.InvertMatrix(first));
        }
        if (name == "")
        {
            // Multiplication requires the column count of the first matrix to equal the row count
            // of the second.
            if (first[0].Length == second.Length)
            {
                return FormulaHelper.ToObjectMatrix(RegressionMath.MultiplyMatrices(first, second));
            }
            return ErrorValue2.Value;
        }
        return null;
    }

    /// <summary>
    /// Runs a linear regression of the known values (first child) on optional predictors (second
    /// child). The fourth child is a flag that selects the full statistics table, and the third
    /// child is never read.
    /// </summary>
    private object EvaluateTransposedMatrix(DocumentNode node, Cell cell)
    {
        double[][] predictors = null;
        DocumentNode child = (DocumentNode)node.Children()[0];
        object value = ResolveValue(child, cell);
        if (value == null)
        {
            return null;
        }
        // Unlike the other regression methods, an error in the first argument is passed on rather
        // than turned into null.
        if (value is ErrorValue2)
        {
            return value;
        }
        if (!(value is Array))
        {
            return null;
        }

        double[][] matrix = FormulaHelper.ToDoubleMatrix(value, Context.Document().ConversionFlag());
        double[] row = matrix[0];
        int rowCount = matrix.Length;
        int columnCount = row.Length;
        double[] knownValues = new double[rowCount * columnCount];
        for (int i = 0; i < rowCount; i++)
        {
            row = matrix[i];
            for (int j = 0; j < columnCount; j++)
            {
                knownValues[i * columnCount + j] = row[j];
            }
        }

        object predictorValue = null;
        if (node.Children().Count > 1)
        {
            child = (DocumentNode)node.Children()[1];
            predictorValue = ResolveValue(child, cell);
            if (predictorValue != null && predictorValue is ErrorValue2)
            {
                return predictorValue;
            }
        }

        bool showStatistics = false;
        if (node.Children().Count > 3)
        {
            child = (DocumentNode)node.Children()[3];
            object flag = ResolveValue(child, cell);
            // A flag that is not a bool is ignored, and statistics stay off.
            if (flag != null && flag is bool)
            {
                showStatistics = (bool)flag;
            }
        }

        if (predictorValue != null)
        {
            predictors = FormulaHelper.ToDoubleMatrix(predictorValue, Context.Document().ConversionFlag());
        }

        if (predictors == null || predictors.Length == 0)
        {
            predictors = new double[knownValues.Length][];
            for (int w = 0; w < knownValues.Length; w++)
            {
                predictors[w] = new double[1];
                predictors[w][0] = w + 1;
            }
        }
        else if (predictors.Length == 1 && predictors[0].Length == knownValues.Length)
        {
            predictors = RegressionMath.TransposeMatrix(predictors);
        }
        else if (predictors.Length != knownValues.Length)
        {
            // Predictor rows must match the known values one to one once the single-row case has
            // been transposed; any other row count yields Ref.
            return ErrorValue2.Ref;
        }

        object[][] report = RegressionMath.ComputeRegressionReport(knownValues, predictors);
        // The full report is returned when there is no cell, the cell holds an array, or
        // statistics were requested; otherwise only the coefficients are returned.
        if (cell == null || cell.IsArray() || showStatistics)
        {
            for (int line = 2; line < 5; line++)
            {
                object[] cells = report[line];
                for (int col = 2; col < cells.Length; col++)
                {
                    cells[col] = "";
                }
            }
            return report;
        }

        object[] coefficients = report[0];
        // Coefficients become a one-column array, so three coefficients give three rows of one
        // cell each.
        report = new object[coefficients.Length][];
        for (int k = 0; k < coefficients.Length; k++)
        {
            object[] single = new object[1];
            single[0] = coefficients[k];
            report[k] = single;
        }
        return report;
    }

    /// <summary>
    /// Transposes the array result of the first child, and a non-array value is returned unchanged.
    /// </summary>
    private object ConvertArrayResult(DocumentNode node, Cell cell)
    {
        DocumentNode child = (DocumentNode)node.Children()[0];
        object value = ResolveValue(child, cell);
        if (!(value is Array))
        {
            return value;
        }
        if (!(value is double[][]))
        {
            // Any array that is not double[][] is cast to object[][], so other array shapes would
            // fail the cast.
            return RegressionMath.TransposeObjectMatrix((object[][])value);
        }
        return RegressionMath.TransposeMatrix((double[][])value);
    }
}
