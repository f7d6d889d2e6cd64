/*
 * Least-squares regression and correlation routines over jagged double arrays, returning plain
 * numbers or an ErrorValue2 value. The two table builders solve the normal equations through
 * SolveLinearSystem. They then build a design matrix and pass it through Transpose,
 * MultiplyMatrices and InvertMatrix to get coefficient standard errors. SolveLinearSystem and
 * InvertMatrix treat values below 5e-14 as zero, while Determinant tests only for exact zero.
 * SolveLinearSystem and Determinant overwrite the matrix they are given. No state is kept between
 * calls.
 */
using System;
using System.Collections;

/// <summary>
/// All members are static; matrices are jagged arrays indexed [row][column], and sizes are taken
/// from the first row.
/// </summary>
class NumericHelpers
{
    /// <summary>
    /// Fits y against several x columns with an intercept and fills a 5-row table. Row 0 holds the
    /// coefficients in reverse column order followed by the intercept, and row 1 holds their
    /// standard errors in the same order. Row 2 holds R² and the standard error of the estimate,
    /// row 3 the F statistic and residual degrees of freedom, and row 4 the regression and residual
    /// sums of squares. Cells never written stay null.
    /// </summary>
    internal static object[][] ComputeStatisticsTable(double[] knownY, double[][] knownX)
    {
        object[][] result = new object[5][];
        int rowCount = knownY.Length;
        // Column count comes from the first row only; every row of knownX is assumed to have that
        // width and knownX as many rows as knownY.
        int columnCount = knownX[0].Length;
        double residualSum = 0.0d;
        double regressionSum = 0.0d;
        double meanY = 0.0d;
        for (int i = 0; i < 5; i++)
        {
            // Each row has one slot per x column plus one for the intercept, though rows 2 to 4
            // use only their first two slots.
            result[i] = new object[columnCount + 1];
        }
        double[] meanX = new double[columnCount];
        for (int n = 0; n < columnCount; n++)
        {
            double sum = 0.0d;
            for (int r = 0; r < rowCount; r++)
            {
                sum += knownX[r][n];
            }
            meanX[n] = sum / rowCount;
        }
        for (int s = 0; s < rowCount; s++)
        {
            meanY += knownY[s];
        }
        meanY /= rowCount;
        // Centred cross-product sums (deviation products, not divided by n); with centred data the
        // intercept drops out of the normal equations, so only the slopes are solved for.
        double[][] covariance = new double[columnCount][];
        for (int w = 0; w < columnCount; w++)
        {
            covariance[w] = new double[columnCount];
            for (int x = 0; x < columnCount; x++)
            {
                double sum = 0.0d;
                for (int k = 0; k < rowCount; k++)
                {
                    sum += (knownX[k][w] - meanX[w]) * (knownX[k][x] - meanX[x]);
                }
                covariance[w][x] = sum;
            }
        }
        double[] crossProducts = new double[columnCount];
        for (int cr = 0; cr < columnCount; cr++)
        {
            crossProducts[cr] = 0.0d;
            for (int k = 0; k < rowCount; k++)
            {
                crossProducts[cr] += (knownX[k][cr] - meanX[cr]) * (knownY[k] - meanY);
            }
        }
        // Augmented matrix [covariance | crossProducts] for SolveLinearSystem, which overwrites it
        // during elimination.
        double[][] system = new double[columnCount][];
        for (int id = 0; id < columnCount; id++)
        {
            system[id] = new double[columnCount + 1];
            for (int j = 0; j < columnCount; j++)
            {
                system[id][j] = covariance[id][j];
            }
            system[id][columnCount] = crossProducts[id];
        }
        double[] coefficients = SolveLinearSystem(system);
        // Counts zero coefficients at the end of the solution, stopping at the first nonzero one.
        // SolveLinearSystem gives 0 to a variable whose pivot falls below 5e-14, so dependent
        // trailing columns show up here. Example: {1.5, 0, 0} gives 2; {0, 2, 0} gives 1.
        int zeroCount = 0;
        for (int k = coefficients.Length - 1; k >= 0; k--)
        {
            if (coefficients[k] != 0.0d)
            {
                break;
            }
            zeroCount++;
        }
        // Intercept from the means: ȳ minus each slope times its column mean.
        double intercept = meanY;
        for (int k = 0; k < meanX.Length; k++)
        {
            intercept -= coefficients[k] * meanX[k];
        }
        for (int k = 0; k < columnCount; k++)
        {
            // Column j's coefficient lands at index columnCount - j - 1, so the last x column
            // comes first; with 3 columns, coefficients[2] goes to slot 0 and coefficients[0] to
            // slot 2.
            result[0][k] = coefficients[columnCount - k - 1];
        }
        result[0][columnCount] = intercept;
        // When every coefficient is zero a fixed table is returned: zero standard errors, R² of 1,
        // ErrorValue2.Number in place of F, n - k as degrees of freedom and zero sums of squares,
        // with result[1][columnCount] left null.
        if (zeroCount == coefficients.Length)
        {
            for (int k = 0; k < columnCount; k++)
            {
                result[1][k] = 0.0d;
            }
            result[2][0] = 1.0d;
            result[2][1] = 0.0d;
            result[3][0] = ErrorValue2.Number;
            result[3][1] = (double)(rowCount - columnCount);
            result[4][0] = 0.0d;
            result[4][1] = 0.0d;
            return result;
        }
        // Fitted values: each row's x values times their coefficients, plus the intercept.
        double[] estimates = new double[rowCount];
        for (int k = 0; k < rowCount; k++)
        {
            estimates[k] = 0.0d;
            for (int j = 0; j < columnCount; j++)
            {
                // Reads back through the same reversed index, so this is coefficients[j].
                double coefficient = (double)result[0][columnCount - j - 1];
                estimates[k] += coefficient * knownX[k][j];
            }
            estimates[k] += (double)result[0][columnCount];
        }
        // The residual sum measures spread around the fit; the regression sum measures spread of
        // the fitted values around ȳ.
        for (int k = 0; k < rowCount; k++)
        {
            residualSum += (knownY[k] - estimates[k]) * (knownY[k] - estimates[k]);
            regressionSum += (meanY - estimates[k]) * (meanY - estimates[k]);
        }
        // Each trailing zero coefficient gives back one degree of freedom. Example: 10 rows, 3
        // columns, one trailing zero gives 10 - 3 - 1 + 1 = 7. A value of 0 makes the variance
        // Infinity or NaN through double division rather than an exception.
        double degreesOfFreedom = rowCount - columnCount - 1 + zeroCount;
        double variance = residualSum / degreesOfFreedom;
        double standardError = Math.Sqrt(variance);
        result[2][1] = standardError;
        // Design matrix with a leading column of ones for the intercept, so the intercept sits in
        // row and column 0 of (XᵀX)⁻¹.
        double[][] design = new double[knownX.Length][];
        for (int r = 0; r < knownX.Length; r++)
        {
            design[r] = new double[knownX[r].Length + 1];
            for (int gap = 0; gap < knownX[r].Length + 1; gap++)
            {
                if (gap != 0)
                {
                    design[r][gap] = knownX[r][gap - 1];
                }
                else
                {
                    design[r][gap] = 1.0d;
                }
            }
        }
        double[][] transposed = Transpose(design);
        double[][] product = MultiplyMatrices(transposed, design);
        // InvertMatrix returns null when a pivot is exactly zero, and the standard errors are then
        // left unset. Near-singular rows are zeroed instead, which yields a standard error of 0.
        double[][] inverse = InvertMatrix(product);
        // Only diagonal entries are used: each standard error is sqrt(variance × diagonal entry of
        // (XᵀX)⁻¹). Key 0 is the intercept and goes to slot columnCount; key j + 1 is x column j
        // and goes to slot columnCount - j - 1, matching row 0.
        for (int key = 0; inverse != null && key < inverse.Length; key++)
        {
            for (int let = 0; let < inverse[key].Length; let++)
            {
                if (key == let)
                {
                    double error = inverse[key][let] * variance;
                    error = Math.Sqrt(error);
                    result[1][inverse.Length - key - 1] = error;
                }
            }
        }
        // F divides the regression sum by columnCount - zeroCount, the coefficients left after
        // trailing zeros, then by the residual variance.
        double fStatistic = regressionSum / (columnCount - zeroCount) / variance;
        result[3][0] = fStatistic;
        result[3][1] = degreesOfFreedom;
        result[4][0] = regressionSum;
        result[4][1] = residualSum;
        // R² is the explained share of the total: SSreg / (SSreg + SSresid).
        double rSquared = regressionSum / (regressionSum + residualSum);
        result[2][0] = rSquared;
        return result;
    }

    /// <summary>
    /// Same table layout as ComputeStatisticsTable, but the fit is forced through the origin and
    /// nothing is centred; there is no trailing-zero count and no special all-zero table.
    /// </summary>
    internal static object[][] ComputeClusterStatistics(double[] knownY, double[][] knownX)
    {
        object[][] result = new object[5][];
        int rowCount = knownY.Length;
        int columnCount = knownX[0].Length;
        double residualSum = 0.0d;
        double regressionSum = 0.0d;
        double meanY = 0.0d;
        for (int i = 0; i < 5; i++)
        {
            result[i] = new object[columnCount + 1];
        }
        double[] meanX = new double[columnCount];
        for (int n = 0; n < columnCount; n++)
        {
            double sum = 0.0d;
            for (int r = 0; r < rowCount; r++)
            {
                sum += knownX[r][n];
            }
            meanX[n] = sum / rowCount;
        }
        for (int s = 0; s < rowCount; s++)
        {
            meanY += knownY[s];
        }
        meanY /= rowCount;
        // Uncentred XᵀX and, below, Xᵀy, since without an intercept the raw sums form the normal
        // equations.
        double[][] products = new double[columnCount][];
        for (int w = 0; w < columnCount; w++)
        {
            products[w] = new double[columnCount];
            for (int x = 0; x < columnCount; x++)
            {
                double sum = 0.0d;
                for (int k = 0; k < rowCount; k++)
                {
                    sum += knownX[k][x] * knownX[k][w];
                }
                products[w][x] = sum;
            }
        }
        double[] crossProducts = new double[columnCount];
        for (int cr = 0; cr < columnCount; cr++)
        {
            crossProducts[cr] = 0.0d;
            for (int k = 0; k < rowCount; k++)
            {
                crossProducts[cr] += knownY[k] * knownX[k][cr];
            }
        }
        double[][] system = new double[columnCount][];
        for (int id = 0; id < columnCount; id++)
        {
            system[id] = new double[columnCount + 1];
            for (int j = 0; j < columnCount; j++)
            {
                system[id][j] = products[id][j];
            }
            system[id][columnCount] = crossProducts[id];
        }
        double[] coefficients = SolveLinearSystem(system);
        // Same reversed order as ComputeStatisticsTable; the intercept slot is a fixed 0.
        for (int k = 0; k < columnCount; k++)
        {
            result[0][k] = coefficients[columnCount - k - 1];
        }
        result[0][columnCount] = 0.0d;
        double[] estimates = new double[rowCount];
        for (int k = 0; k < rowCount; k++)
        {
            estimates[k] = 0.0d;
            for (int j = 0; j < columnCount; j++)
            {
                double coefficient = (double)result[0][columnCount - j - 1];
                estimates[k] += coefficient * knownX[k][j];
            }
            estimates[k] += (double)result[0][columnCount];
        }
        for (int k = 0; k < rowCount; k++)
        {
            residualSum += (knownY[k] - estimates[k]) * (knownY[k] - estimates[k]);
            // The regression sum is measured around zero because the model has no intercept,
            // so R² and F here use the uncentred total.
            regressionSum += estimates[k] * estimates[k];
        }
        // The intercept is forced to zero, so no degree of freedom is subtracted for it here,
        // and the standard errors below come from a design matrix without a ones
        // column.
        double degreesOfFreedom = rowCount - columnCount;
        double variance = residualSum / degreesOfFreedom;
        double standardError = Math.Sqrt(variance);
        result[2][1] = standardError;
        // Plain copy of knownX with no ones column, so inverse index gap maps to slot columnCount
        // - gap - 1.
        double[][] design = new double[knownX.Length][];
        for (int r = 0; r < knownX.Length; r++)
        {
            design[r] = new double[knownX[r].Length];
            for (int gap = 0; gap < knownX[r].Length; gap++)
            {
                design[r][gap] = knownX[r][gap];
            }
        }
        double[][] transposed = Transpose(design);
        double[][] product = MultiplyMatrices(transposed, design);
        double[][] inverse = InvertMatrix(product);
        for (int gap = 0; inverse != null && gap < inverse.Length; gap++)
        {
            for (int column = 0; column < inverse[gap].Length; column++)
            {
                if (gap == column)
                {
                    double error = inverse[gap][column] * variance;
                    error = Math.Sqrt(error);
                    result[1][inverse.Length - gap - 1] = error;
                }
            }
        }
        // The forced intercept has no standard error, so its slot is 0 rather than null.
        result[1][columnCount] = 0.0d;
        // All columnCount coefficients count as regression degrees of freedom here.
        double fStatistic = regressionSum / columnCount / variance;
        result[3][0] = fStatistic;
        result[3][1] = degreesOfFreedom;
        result[4][0] = regressionSum;
        result[4][1] = residualSum;
        double rSquared = regressionSum / (regressionSum + residualSum);
        result[2][0] = rSquared;
        return result;
    }

    /// <summary>
    /// Straight-line fit of knownY on knownX, returning {slope, intercept}; with withIntercept
    /// false the line passes through the origin and the intercept is 0. Both arrays are assumed to
    /// be the same length.
    /// </summary>
    public static double[] FitLine(double[] knownY, double[] knownX, bool withIntercept)
    {
        double[] result = new double[2];
        double sumXY = 0.0d;
        double sumXX = 0.0d;
        if (withIntercept)
        {
            double sumY = 0.0d;
            double sumX = 0.0d;
            for (int i = 0; i < knownX.Length; i++)
            {
                sumXX += knownX[i] * knownX[i];
                sumXY += knownX[i] * knownY[i];
                sumY += knownY[i];
                sumX += knownX[i];
            }
            double meanY = sumY / knownY.Length;
            double meanX = sumX / knownX.Length;
            // Slope = (Σxy − n·x̄·ȳ) / (Σx² − n·x̄²). Example: x {1,2,3}, y {2,4,6} gives (28 −
            // 24) / (14 − 12) = 2, then intercept 4 − 2·2 = 0. If every x is equal the denominator
            // is 0 and double division gives NaN or Infinity instead of throwing.
            result[0] = (sumXY - knownX.Length * meanX * meanY) / (sumXX - knownX.Length * meanX * meanX);
            result[1] = meanY - result[0] * meanX;
            return result;
        }
        for (int d = 0; d < knownY.Length; d++)
        {
            sumXY += knownY[d] * knownX[d];
            sumXX += knownX[d] * knownX[d];
        }
        // Through the origin the least-squares slope is Σxy / Σx².
        result[0] = sumXY / sumXX;
        result[1] = 0.0d;
        return result;
    }

    /// <summary>
    /// Solves an n × (n+1) augmented system by Gaussian elimination with partial pivoting and back
    /// substitution, overwriting the given matrix. A variable whose pivot ends below 5e-14 is set
    /// to 0 rather than failing, so a singular system still returns a vector.
    /// </summary>
    private static double[] SolveLinearSystem(double[][] matrix)
    {
        if (matrix == null)
        {
            return null;
        }
        int rowCount = matrix.Length;
        int columnCount = matrix[0].Length;
        double[] solution = new double[rowCount];
        for (int d = 0; d < rowCount; d++)
        {
            // Picks the row at or below d with the largest absolute value in column d and swaps it
            // up, so every elimination factor below is at most 1 in size.
            int pivotRow = d;
            double pivot = matrix[d][d];
            for (int i = d + 1; i < rowCount; i++)
            {
                if (Math.Abs(pivot) < Math.Abs(matrix[i][d]))
                {
                    pivot = matrix[i][d];
                    pivotRow = i;
                }
            }
            if (d != pivotRow)
            {
                for (int l = 0; l < columnCount; l++)
                {
                    double swap = matrix[d][l];
                    matrix[d][l] = matrix[pivotRow][l];
                    matrix[pivotRow][l] = swap;
                }
            }
            for (int o = d + 1; o < rowCount; o++)
            {
                // Rows already zero in column d need no elimination.
                if (matrix[o][d] != 0.0d)
                {
                    double factor = -(matrix[o][d] / pivot);
                    for (int s = d; s < columnCount; s++)
                    {
                        matrix[o][s] = matrix[o][s] + matrix[d][s] * factor;
                        // Results below 5e-14 are snapped to exactly zero so rounding residue is
                        // not later taken as a usable pivot.
                        if (Math.Abs(matrix[o][s]) < 5e-14)
                        {
                            matrix[o][s] = 0.0d;
                        }
                    }
                }
            }
        }
        // Back substitution from the bottom up; column columnCount - 1 holds the right-hand side.
        // The last row needs no sum because no solved variables lie to its right.
        for (int d = rowCount - 1; d >= 0; d--)
        {
            if (d == rowCount - 1)
            {
                if (Math.Abs(matrix[d][d]) < 5e-14)
                {
                    solution[d] = 0.0d;
                }
                else
                {
                    solution[d] = matrix[d][columnCount - 1] / matrix[d][d];
                }
            }
            else if (Math.Abs(matrix[d][d]) < 5e-14)
            {
                solution[d] = 0.0d;
            }
            else
            {
                double sum = 0.0d;
                for (int w = d + 1; w < columnCount - 1; w++)
                {
                    sum += matrix[d][w] * solution[w];
                }
                solution[d] = (matrix[d][columnCount - 1] - sum) / matrix[d][d];
            }
        }
        return solution;
    }

    /// <summary>
    /// Inverts a square matrix by Gauss–Jordan elimination on [matrix | I], building a new array
    /// and leaving the input untouched. Returns null when a pivot is exactly zero during
    /// elimination.
    /// </summary>
    internal static double[][] InvertMatrix(double[][] matrix)
    {
        double[][] augmented = new double[matrix.Length][];
        for (int b = 0; b < augmented.Length; b++)
        {
            // Each augmented row is twice the width: original values on the left, an identity row
            // on the right with 1 at column b + n.
            augmented[b] = new double[matrix[0].Length + matrix[0].Length];
            for (int c = 0; c < augmented[b].Length; c++)
            {
                if (c < matrix[0].Length)
                {
                    augmented[b][c] = matrix[b][c];
                }
                else if (c == b + matrix[0].Length)
                {
                    augmented[b][c] = 1.0d;
                }
            }
        }
        int rowCount = augmented.Length;
        int width = augmented[0].Length;
        // Forward pass: g is one past the current pivot, so g - 1 is the pivot row and column; the
        // largest absolute entry at or below it is swapped into place first.
        for (int g = 1; g <= augmented.Length; g++)
        {
            double max = Math.Abs(augmented[g - 1][g - 1]);
            int pivotRow = g - 1;
            for (int n = g - 1; n < rowCount; n++)
            {
                if (Math.Abs(augmented[n][g - 1]) > max)
                {
                    max = Math.Abs(augmented[n][g - 1]);
                    pivotRow = n;
                }
            }
            if (pivotRow != g - 1)
            {
                for (int o = 0; o < width; o++)
                {
                    double swap = augmented[g - 1][o];
                    augmented[g - 1][o] = augmented[pivotRow][o];
                    augmented[pivotRow][o] = swap;
                }
            }
            for (int s = g; s < rowCount; s++)
            {
                // The zero test sits inside the row loop, so it only runs when rows remain below
                // the pivot; with at least two rows the last pivot is checked in the backward pass
                // instead.
                if (augmented[g - 1][g - 1] == 0.0d)
                {
                    return null;
                }
                double factor = augmented[s][g - 1] / augmented[g - 1][g - 1];
                for (int w = 0; w < width; w++)
                {
                    augmented[s][w] -= factor * augmented[g - 1][w];
                }
            }
        }
        // Backward pass: row g + 1 clears column g + 1 in every row above it. Working from the
        // bottom up means each pivot row is already clear to the right of its diagonal in the left
        // half, so subtracting it adds no new entries.
        for (int g = augmented.Length - 2; g >= 0; g--)
        {
            for (int x = g; x >= 0; x--)
            {
                if (augmented[g + 1][g + 1] == 0.0d)
                {
                    return null;
                }
                double factor = augmented[x][g + 1] / augmented[g + 1][g + 1];
                // A pivot that is nonzero but below 5e-14 is not used for elimination; its row is
                // zeroed in the normalisation step below.
                if (Math.Abs(augmented[g + 1][g + 1]) < 5e-14)
                {
                    factor = 0.0d;
                }
                for (int k = 0; k < width; k++)
                {
                    augmented[x][k] -= factor * augmented[g + 1][k];
                }
            }
        }
        // Dividing each row by its diagonal turns the left half into the identity and the right
        // half into the inverse.
        for (int by = 0; by < rowCount; by++)
        {
            double diagonal = augmented[by][by];
            if (Math.Abs(diagonal) < 5e-14)
            {
                for (int k = 0; k < width; k++)
                {
                    augmented[by][k] = 0.0d;
                }
            }
            else
            {
                for (int k = 0; k < width; k++)
                {
                    augmented[by][k] /= diagonal;
                }
            }
        }
        // The inverse is the right half, columns rowCount to 2·rowCount − 1.
        double[][] inverse = new double[matrix.Length][];
        for (int i = 0; i < rowCount; i++)
        {
            inverse[i] = new double[rowCount];
            for (int j = 0; j < rowCount; j++)
            {
                inverse[i][j] = augmented[i][j + rowCount];
            }
        }
        return inverse;
    }

    /// <summary>
    /// Swaps rows and columns of a rectangular jagged matrix; the width comes from the first row,
    /// so a shorter row makes the indexing throw. Null input returns null.
    /// </summary>
    internal static double[][] Transpose(double[][] matrix)
    {
        if (matrix == null)
        {
            return null;
        }
        int rowCount = matrix.Length;
        int columnCount = matrix[0].Length;
        double[][] result = new double[columnCount][];
        for (int d = 0; d < columnCount; d++)
        {
            result[d] = new double[rowCount];
        }
        for (int e = 0; e < columnCount; e++)
        {
            for (int g = 0; g < rowCount; g++)
            {
                result[e][g] = matrix[g][e];
            }
        }
        return result;
    }

    /// <summary>
    /// Same transpose for object cells; the references are placed in the new arrays, the objects
    /// themselves are not copied.
    /// </summary>
    internal static object[][] TransposeObjects(object[][] matrix)
    {
        if (matrix == null)
        {
            return null;
        }
        int rowCount = matrix.Length;
        int columnCount = matrix[0].Length;
        object[][] result = new object[columnCount][];
        for (int d = 0; d < columnCount; d++)
        {
            result[d] = new object[rowCount];
        }
        for (int e = 0; e < columnCount; e++)
        {
            for (int g = 0; g < rowCount; g++)
            {
                result[e][g] = matrix[g][e];
            }
        }
        return result;
    }

    /// <summary>
    /// Row-by-column product; left's width sets the inner dimension, so right needs at least that
    /// many rows. Either argument null gives null.
    /// </summary>
    internal static double[][] MultiplyMatrices(double[][] left, double[][] right)
    {
        if (left == null)
        {
            return null;
        }
        if (right == null)
        {
            return null;
        }
        int rowCount = left.Length;
        int innerCount = left[0].Length;
        int columnCount = right[0].Length;
        double[][] result = new double[rowCount][];
        for (int e = 0; e < rowCount; e++)
        {
            result[e] = new double[columnCount];
        }
        for (int g = 0; g < rowCount; g++)
        {
            for (int i = 0; i < columnCount; i++)
            {
                result[g][i] = 0.0d;
                for (int l = 0; l < innerCount; l++)
                {
                    result[g][i] += left[g][l] * right[l][i];
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Multiplies the matching cells of all given matrices and sums those products over every cell,
    /// with the shape taken from the first matrix. Example: {{1,2}} and {{3,4}} give 1·3 + 2·4 =
    /// 11; with one matrix it is the sum of its cells.
    /// </summary>
    internal static double SumOfProducts(params double[][][] arrays)
    {
        double result = 0.0d;
        int rowCount = arrays[0].Length;
        int columnCount = arrays[0][0].Length;
        for (int d = 0; d < rowCount; d++)
        {
            for (int e = 0; e < columnCount; e++)
            {
                double product = 1.0d;
                for (int i = 0; i < arrays.Length; i++)
                {
                    product *= arrays[i][d][e];
                }
                result += product;
            }
        }
        return result;
    }

    /// <summary>
    /// Rows of data are observations and columns are variables; the transpose gives one array per
    /// variable. The diagonal is set to 1 without computing, and each off-diagonal pair is computed
    /// twice, once per order. A constant column yields NaN entries because CorrelationCoefficient
    /// has no zero check.
    /// </summary>
    internal static double[][] CorrelationMatrix(double[][] data)
    {
        int size = data[0].Length;
        double[][] result = new double[size][];
        double[][] columns = Transpose(data);
        for (int d = 0; d < size; d++)
        {
            result[d] = new double[size];
            result[d][d] = 1.0d;
            for (int e = 0; e < size; e++)
            {
                if (e != d)
                {
                    result[d][e] = CorrelationCoefficient(columns[d], columns[e]);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Population-form correlation of two ArrayLists whose items must be boxed doubles, since the
    /// casts unbox directly. Returns ErrorValue2.DivisionByZero when either list has no spread,
    /// otherwise a boxed double.
    /// </summary>
    internal static object ArrayListCorrelation(ArrayList first, ArrayList second)
    {
        double meanFirst = 0.0d;
        double meanSecond = 0.0d;
        for (int d = 0; d < first.Count; d++)
        {
            meanFirst += (double)first[d];
        }
        meanFirst /= first.Count;
        for (int e = 0; e < second.Count; e++)
        {
            meanSecond += (double)second[e];
        }
        meanSecond /= second.Count;
        double covariance = 0.0d;
        double varianceFirst = 0.0d;
        double varianceSecond = 0.0d;
        // Iterates over first's count, so second must be at least that long; each mean still uses
        // its own list's count.
        for (int n = 0; n < first.Count; n++)
        {
            covariance += ((double)first[n] - meanFirst) * ((double)second[n] - meanSecond);
            varianceFirst += ((double)first[n] - meanFirst) * ((double)first[n] - meanFirst);
            varianceSecond += ((double)second[n] - meanSecond) * ((double)second[n] - meanSecond);
        }
        if (varianceFirst == 0.0d || varianceSecond == 0.0d)
        {
            return ErrorValue2.DivisionByZero;
        }
        // Dividing all three sums by n cancels in the ratio, so the result equals the plain-sum
        // formula.
        covariance /= first.Count;
        varianceFirst /= first.Count;
        varianceSecond /= first.Count;
        varianceFirst = Math.Sqrt(varianceFirst);
        varianceSecond = Math.Sqrt(varianceSecond);
        double result = covariance / varianceFirst / varianceSecond;
        return result;
    }

    /// <summary>
    /// Same correlation as ArrayListCorrelation on arrays but with no spread check: a constant
    /// input makes covariance and spread both 0, and 0 / 0 returns NaN.
    /// </summary>
    internal static double CorrelationCoefficient(double[] first, double[] second)
    {
        double meanFirst = 0.0d;
        double meanSecond = 0.0d;
        for (int d = 0; d < first.Length; d++)
        {
            meanFirst += first[d];
        }
        meanFirst /= first.Length;
        for (int e = 0; e < second.Length; e++)
        {
            meanSecond += second[e];
        }
        meanSecond /= second.Length;
        double covariance = 0.0d;
        double varianceFirst = 0.0d;
        double varianceSecond = 0.0d;
        for (int n = 0; n < first.Length; n++)
        {
            covariance += (first[n] - meanFirst) * (second[n] - meanSecond);
            varianceFirst += (first[n] - meanFirst) * (first[n] - meanFirst);
            varianceSecond += (second[n] - meanSecond) * (second[n] - meanSecond);
        }
        covariance /= first.Length;
        varianceFirst /= first.Length;
        varianceSecond /= first.Length;
        varianceFirst = Math.Sqrt(varianceFirst);
        varianceSecond = Math.Sqrt(varianceSecond);
        return covariance / varianceFirst / varianceSecond;
    }

    /// <summary>
    /// Single-pass correlation from raw sums, using first's length as n; returns
    /// ErrorValue2.DivisionByZero when the denominator is exactly 0, else a boxed double.
    /// </summary>
    internal static object PearsonCorrelation(double[] first, double[] second)
    {
        int count = first.Length;
        double sumFirst = 0.0d;
        double sumSecond = 0.0d;
        double sumProducts = 0.0d;
        double sumSquaresFirst = 0.0d;
        double sumSquaresSecond = 0.0d;
        for (int i = 0; i < count; i++)
        {
            sumFirst += first[i];
            sumSecond += second[i];
            sumProducts += first[i] * second[i];
            sumSquaresFirst += first[i] * first[i];
            sumSquaresSecond += second[i] * second[i];
        }
        // Denominator √((nΣx² − (Σx)²)(nΣy² − (Σy)²)). Example: x {1,2,3}, y {2,4,6} gives √(6·24)
        // = 12 and numerator 84 − 72 = 12, so r = 1.
        double denominator = Math.Sqrt((count * sumSquaresFirst - sumFirst * sumFirst) * (count * sumSquaresSecond - sumSecond * sumSecond));
        if (denominator != 0.0d)
        {
            return (count * sumProducts - sumFirst * sumSecond) / denominator;
        }
        return ErrorValue2.DivisionByZero;
    }

    /// <summary>
    /// Determinant by forward elimination without row swaps, overwriting the given square matrix,
    /// then multiplying the diagonal. Only exact zeros are tested; there is no tolerance.
    /// </summary>
    internal static double Determinant(double[][] matrix)
    {
        double result = 1.0d;
        double factor = 0.0d;
        int size = matrix[0].Length;
        for (int d = 0; d < matrix[0].Length - 1; d++)
        {
            // A zero pivot is repaired by subtracting a lower row with a nonzero entry in column d
            // from row d. Adding a multiple of another row leaves the determinant unchanged, so
            // unlike a swap no sign flip is needed. Columns before d are already zero in both
            // rows. Example: {{0,2},{3,4}}: row 0 becomes {−3,−2}, row 1 becomes {0,2}, result
            // −3·2 = −6.
            if (matrix[d][d] == 0.0d)
            {
                int pivotRow = -1;
                for (int g = d + 1; g < size; g++)
                {
                    if (matrix[g][d] != 0.0d)
                    {
                        pivotRow = g;
                        break;
                    }
                }
                // No nonzero entry at or below the diagonal in this column means the matrix is
                // singular, so 0 is returned at once.
                if (pivotRow == -1)
                {
                    return 0.0d;
                }
                for (int i = d; i < matrix[0].Length; i++)
                {
                    matrix[d][i] = matrix[d][i] - matrix[pivotRow][i];
                }
            }
            for (int l = d + 1; l < matrix.Length; l++)
            {
                factor = matrix[l][d] / matrix[d][d];
                // The cleared entry is set directly to 0 rather than computed, so no rounding
                // residue stays below the diagonal.
                matrix[l][d] = 0.0d;
                for (int n = d + 1; n < matrix[0].Length; n++)
                {
                    matrix[l][n] = matrix[l][n] - factor * matrix[d][n];
                }
            }
        }
        for (int o = 0; o < matrix.Length; o++)
        {
            result *= matrix[o][o];
        }
        return result;
    }
}
