/*
 * Computes least-squares regression and correlation statistics over jagged double arrays. FitModel
 * fits with an intercept and ComputeProjection fits through the origin. Each builds a
 * normal-equation system, solves it with SolveLinearSystem, then runs a design matrix through
 * Transpose, MultiplyMatrices and InvertMatrix to get coefficient standard errors. Each returns a
 * five-row object table of coefficients, errors, fit quality, F with degrees of freedom, and sums
 * of squares. FitLine handles one predictor directly from running sums, and the remaining helpers
 * give correlations, a correlation matrix, a summed elementwise product and a determinant.
 * SolveLinearSystem and Determinant overwrite the arrays passed to them.
 */
using System;
using System.Collections;

internal class MatrixStatistics
{
    /// <summary>
    /// Fits y = b1·x1 + … + bk·xk + a, where each knownX row is one observation and knownY holds
    /// one value per row; knownX needs at least one row. Result rows: 0 holds the coefficients in
    /// reverse variable order, then the intercept; 1 holds their standard errors in the same order;
    /// 2 holds R² and the standard error of the estimate; 3 holds the F statistic and residual
    /// degrees of freedom; 4 holds the regression and residual sums of squares. Cells that are not
    /// written stay null.
    /// </summary>
    internal static object[][] FitModel(double[] knownY, double[][] knownX)
    {
        // Five rows of variables + 1 cells each; rows 2 to 4 only ever use their first two cells.
        object[][] result = new object[5][];
        int count = knownY.Length;
        int variables = knownX[0].Length;
        double residualSum = 0d;
        double regressionSum = 0d;
        double meanY = 0d;
        for (int i = 0; i < 5; i++)
        {
            result[i] = new object[variables + 1];
        }

        // Column means of the predictors, used both to centre the sums below and to derive the
        // intercept afterwards.
        double[] meanX = new double[variables];
        for (int col = 0; col < variables; col++)
        {
            double sum = 0d;
            for (int row = 0; row < count; row++)
            {
                sum += knownX[row][col];
            }
            meanX[col] = sum / count;
        }

        for (int row = 0; row < count; row++)
        {
            meanY += knownY[row];
        }
        meanY /= count;

        // Centred sums of squares and cross-products of the predictors, not divided by count.
        // Solving them against the centred x·y sums gives the slopes without an intercept column
        // in the system.
        double[][] covariance = new double[variables][];
        for (int i = 0; i < variables; i++)
        {
            covariance[i] = new double[variables];
            for (int j = 0; j < variables; j++)
            {
                double sum = 0d;
                for (int row = 0; row < count; row++)
                {
                    sum += (knownX[row][i] - meanX[i]) * (knownX[row][j] - meanX[j]);
                }
                covariance[i][j] = sum;
            }
        }

        double[] crossProducts = new double[variables];
        for (int i = 0; i < variables; i++)
        {
            crossProducts[i] = 0d;
            for (int row = 0; row < count; row++)
            {
                crossProducts[i] += (knownX[row][i] - meanX[i]) * (knownY[row] - meanY);
            }
        }

        // Augments the k×k centred matrix with the cross-product column into the k×(k+1) layout
        // SolveLinearSystem expects; that call overwrites this array.
        double[][] system = new double[variables][];
        for (int i = 0; i < variables; i++)
        {
            system[i] = new double[variables + 1];
            for (int j = 0; j < variables; j++)
            {
                system[i][j] = covariance[i][j];
            }
            system[i][variables] = crossProducts[i];
        }

        double[] coefficients = SolveLinearSystem(system);
        // Counts zero slopes from the end of the array only, stopping at the first non-zero one;
        // SolveLinearSystem returns 0 for a variable whose pivot vanished. For coefficients [2, 0,
        // 0], indexes 2 and 1 count and index 0 breaks, giving 2.
        int zeroCoefficients = 0;
        for (int i = coefficients.Length - 1; i >= 0; i--)
        {
            if (coefficients[i] != 0d)
            {
                break;
            }
            zeroCoefficients++;
        }

        // The fitted plane passes through the means, so a = ȳ − Σ bi·x̄i; this reads coefficients
        // in original order, before they are reversed into row 0.
        double intercept = meanY;
        for (int i = 0; i < meanX.Length; i++)
        {
            intercept -= coefficients[i] * meanX[i];
        }
        for (int i = 0; i < variables; i++)
        {
            // Reverses the order: variable 0 lands at index variables − 1 and the last variable at
            // index 0.
            result[0][i] = coefficients[variables - i - 1];
        }
        result[0][variables] = intercept;

        // When every slope is zero the fit reduces to the mean alone, and fixed values are written
        // instead: R² of 1, the ErrorValue2.Num marker in the F cell, and zero sums of squares.
        // The intercept's standard error cell stays null on this path.
        if (zeroCoefficients == coefficients.Length)
        {
            for (int i = 0; i < variables; i++)
            {
                result[1][i] = 0d;
            }
            result[2][0] = 1d;
            result[2][1] = 0d;
            result[3][0] = ErrorValue2.Num;
            result[3][1] = (double)(count - variables);
            result[4][0] = 0d;
            result[4][1] = 0d;
            return result;
        }

        // Predictions read the coefficients back from row 0, so the reversed index variables − i −
        // 1 recovers the slope for variable i; the last cell adds the intercept.
        double[] estimates = new double[count];
        for (int row = 0; row < count; row++)
        {
            estimates[row] = 0d;
            for (int i = 0; i < variables; i++)
            {
                double coefficient = (double)result[0][variables - i - 1];
                estimates[row] += coefficient * knownX[row][i];
            }
            estimates[row] += (double)result[0][variables];
        }

        for (int row = 0; row < count; row++)
        {
            residualSum += (knownY[row] - estimates[row]) * (knownY[row] - estimates[row]);
            // Regression sum of squares measures how far the predictions spread around the mean of
            // y.
            regressionSum += (meanY - estimates[row]) * (meanY - estimates[row]);
        }

        // Residual degrees of freedom are n − k − 1, with the trailing zero slopes given back. For
        // example, 10 rows, 3 variables and 2 zero slopes give 8.
        double degreesOfFreedom = count - variables - 1 + zeroCoefficients;
        // Residual variance s²; its square root is the standard error of the estimate.
        double residualVariance = residualSum / degreesOfFreedom;
        result[2][1] = Math.Sqrt(residualVariance);

        // Design matrix with a leading column of ones for the intercept, so each row is [1, x1 …
        // xk].
        double[][] design = new double[knownX.Length][];
        for (int row = 0; row < knownX.Length; row++)
        {
            design[row] = new double[knownX[row].Length + 1];
            for (int col = 0; col < knownX[row].Length + 1; col++)
            {
                if (col != 0)
                {
                    design[row][col] = knownX[row][col - 1];
                }
                else
                {
                    design[row][col] = 1d;
                }
            }
        }

        double[][] transposed = Transpose(design);
        double[][] product = MultiplyMatrices(transposed, design);
        // The diagonal of (XᵀX)⁻¹ scaled by the residual variance gives each coefficient's
        // variance. InvertMatrix returns null on an exact zero pivot, and row 1 then stays null.
        double[][] inverse = InvertMatrix(product);
        if (inverse != null)
        {
            for (int i = 0; i < inverse.Length; i++)
            {
                for (int j = 0; j < inverse[i].Length; j++)
                {
                    if (i == j)
                    {
                        double standardError = inverse[i][j] * residualVariance;
                        standardError = Math.Sqrt(standardError);
                        // Design column 0 is the intercept and column i is variable i − 1. The
                        // index inverse.Length − i − 1 maps this onto row 0's reversed order, so
                        // the intercept's error lands in the last cell.
                        result[1][inverse.Length - i - 1] = standardError;
                    }
                }
            }
        }

        // F statistic: the regression sum over the count of non-dropped slopes, divided by the
        // residual variance.
        result[3][0] = regressionSum / (variables - zeroCoefficients) / residualVariance;
        result[3][1] = degreesOfFreedom;
        result[4][0] = regressionSum;
        result[4][1] = residualSum;
        // R² is the share of the total sum of squares that the regression explains.
        result[2][0] = regressionSum / (regressionSum + residualSum);
        return result;
    }

    /// <summary>
    /// Same result layout as FitModel, but the model is forced through the origin. The normal
    /// equations use raw XᵀX and Xᵀy sums, the intercept cell is 0 and its standard error is 0.
    /// Trailing zero slopes are not counted here, so the degrees of freedom and the F divisor use
    /// the full variable count.
    /// </summary>
    internal static object[][] ComputeProjection(double[] knownY, double[][] knownX)
    {
        object[][] result = new object[5][];
        int count = knownY.Length;
        int variables = knownX[0].Length;
        double residualSum = 0d;
        double regressionSum = 0d;
        double meanY = 0d;
        for (int i = 0; i < 5; i++)
        {
            result[i] = new object[variables + 1];
        }

        double[] meanX = new double[variables];
        for (int col = 0; col < variables; col++)
        {
            double sum = 0d;
            for (int row = 0; row < count; row++)
            {
                sum += knownX[row][col];
            }
            meanX[col] = sum / count;
        }

        for (int row = 0; row < count; row++)
        {
            meanY += knownY[row];
        }
        meanY /= count;

        // Uncentred XᵀX: with no intercept, the predictors are not shifted by their means.
        double[][] products = new double[variables][];
        for (int i = 0; i < variables; i++)
        {
            products[i] = new double[variables];
            for (int j = 0; j < variables; j++)
            {
                double sum = 0d;
                for (int row = 0; row < count; row++)
                {
                    sum += knownX[row][j] * knownX[row][i];
                }
                products[i][j] = sum;
            }
        }

        // Uncentred Xᵀy, the right-hand side of the normal equations.
        double[] crossProducts = new double[variables];
        for (int i = 0; i < variables; i++)
        {
            crossProducts[i] = 0d;
            for (int row = 0; row < count; row++)
            {
                crossProducts[i] += knownY[row] * knownX[row][i];
            }
        }

        double[][] system = new double[variables][];
        for (int i = 0; i < variables; i++)
        {
            system[i] = new double[variables + 1];
            for (int j = 0; j < variables; j++)
            {
                system[i][j] = products[i][j];
            }
            system[i][variables] = crossProducts[i];
        }

        double[] coefficients = SolveLinearSystem(system);
        // The intercept is fixed at 0 and stored in the last cell, so the prediction loop below
        // reads the same layout as FitModel's.
        double intercept = 0d;
        for (int i = 0; i < variables; i++)
        {
            result[0][i] = coefficients[variables - i - 1];
        }
        result[0][variables] = intercept;

        double[] estimates = new double[count];
        for (int row = 0; row < count; row++)
        {
            estimates[row] = 0d;
            for (int i = 0; i < variables; i++)
            {
                double coefficient = (double)result[0][variables - i - 1];
                estimates[row] += coefficient * knownX[row][i];
            }
            estimates[row] += (double)result[0][variables];
        }

        for (int row = 0; row < count; row++)
        {
            residualSum += (knownY[row] - estimates[row]) * (knownY[row] - estimates[row]);
            // No intercept is fitted, so the regression sum is measured around zero.
            regressionSum += estimates[row] * estimates[row];
        }

        // No intercept is fitted, so degrees of freedom are count - variables.
        double degreesOfFreedom = count - variables;
        double residualVariance = residualSum / degreesOfFreedom;
        result[2][1] = Math.Sqrt(residualVariance);

        // The design matrix is X itself with no column of ones, so inverse.Length equals variables
        // and the index below lines up with row 0's reversed order.
        double[][] design = new double[knownX.Length][];
        for (int row = 0; row < knownX.Length; row++)
        {
            design[row] = new double[knownX[row].Length];
            for (int col = 0; col < knownX[row].Length; col++)
            {
                design[row][col] = knownX[row][col];
            }
        }

        double[][] transposed = Transpose(design);
        double[][] product = MultiplyMatrices(transposed, design);
        // As in FitModel, a singular XᵀX yields null, and the standard errors in row 1 are then
        // left unset.
        double[][] inverse = InvertMatrix(product);
        if (inverse != null)
        for (int i = 0; i < inverse.Length; i++)
        {
            for (int j = 0; j < inverse[i].Length; j++)
            {
                if (i == j)
                {
                    double standardError = inverse[i][j] * residualVariance;
                    standardError = Math.Sqrt(standardError);
                    result[1][inverse.Length - i - 1] = standardError;
                }
            }
        }

        // The intercept is fixed rather than estimated, so its standard error is reported as 0.
        result[1][variables] = 0d;
        // F divides by the full variable count, since no zero slopes are dropped here.
        result[3][0] = regressionSum / variables / residualVariance;
        result[3][1] = degreesOfFreedom;
        result[4][0] = regressionSum;
        result[4][1] = residualSum;
        result[2][0] = regressionSum / (regressionSum + residualSum);
        return result;
    }

    /// <summary>
    /// Returns [slope, intercept] for one predictor. With withIntercept, the slope is (Σxy −
    /// n·x̄·ȳ)/(Σx² − n·x̄²) and the line passes through the means. Without it, the slope is
    /// Σxy/Σx² and the intercept is 0. For x = [1, 2, 3] and y = [2, 4, 6]: Σxy = 28, Σx² = 14, x̄
    /// = 2 and ȳ = 4, so the slope is (28 − 24)/(14 − 12) = 2 and the intercept is 4 − 2·2 = 0.
    /// </summary>
    public static double[] FitLine(double[] knownY, double[] knownX, bool withIntercept)
    {
        double[] result = new double[2];
        double sumXY = 0d;
        double sumXX = 0d;
        if (withIntercept)
        {
            double sumY = 0d;
            double sumX = 0d;
            // This branch iterates over knownX and the no-intercept branch over knownY, so both
            // arrays are expected to have equal length.
            for (int i = 0; i < knownX.Length; i++)
            {
                sumXX += knownX[i] * knownX[i];
                sumXY += knownX[i] * knownY[i];
                sumY += knownY[i];
                sumX += knownX[i];
            }
            double meanY = sumY / knownY.Length;
            double meanX = sumX / knownX.Length;
            // When both the centred cross-product and the centred x spread are exactly zero, the
            // slope is taken as 0, giving a horizontal line through ȳ.
            if (sumXY - knownX.Length * meanX * meanY != 0d || sumXX - knownX.Length * meanX * meanX != 0d)
            {
                result[0] = (sumXY - knownX.Length * meanX * meanY) / (sumXX - knownX.Length * meanX * meanX);
            }
            else
            {
                result[0] = 0d;
            }
            result[1] = meanY - result[0] * meanX;
            return result;
        }

        for (int i = 0; i < knownY.Length; i++)
        {
            sumXY += knownY[i] * knownX[i];
            sumXX += knownX[i] * knownX[i];
        }
        result[0] = sumXY / sumXX;
        result[1] = 0d;
        return result;
    }

    /// <summary>
    /// Solves an n×(n+1) augmented system by Gaussian elimination with partial pivoting and back
    /// substitution, overwriting the input rows. A variable whose pivot ends below 5e-14 is set to
    /// 0 instead of being divided out. For [[2,1,5],[4,3,11]], the rows swap to pivot on 4 and the
    /// second row becomes [0, −0.5, −0.5], so x1 = 1 and x0 = (11 − 3)/4 = 2.
    /// </summary>
    private static double[] SolveLinearSystem(double[][] augmented)
    {
        if (augmented == null)
        {
            return null;
        }

        int rows = augmented.Length;
        int columns = augmented[0].Length;
        double[] solution = new double[rows];

        for (int pivot = 0; pivot < rows; pivot++)
        {
            // Picks the row at or below the pivot with the largest absolute entry in this column
            // and swaps it up, which keeps elimination factors at most 1 in size.
            int pivotRow = pivot;
            double pivotValue = augmented[pivot][pivot];
            for (int row = pivot + 1; row < rows; row++)
            {
                if (Math.Abs(pivotValue) < Math.Abs(augmented[row][pivot]))
                {
                    pivotValue = augmented[row][pivot];
                    pivotRow = row;
                }
            }

            if (pivot != pivotRow)
            {
                for (int col = 0; col < columns; col++)
                {
                    double swap = augmented[pivot][col];
                    augmented[pivot][col] = augmented[pivotRow][col];
                    augmented[pivotRow][col] = swap;
                }
            }

            for (int row = pivot + 1; row < rows; row++)
            {
                // Rows already zero in this column are skipped. If pivotValue is 0, every entry
                // below is 0 as well, so this also prevents dividing by zero.
                if (augmented[row][pivot] == 0d)
                {
                    continue;
                }
                double factor = -(augmented[row][pivot] / pivotValue);
                for (int col = pivot; col < columns; col++)
                {
                    augmented[row][col] = augmented[row][col] + augmented[pivot][col] * factor;
                    // Results under 5e-14 are snapped to exact zero, so near-cancellations read as
                    // a vanished pivot during back substitution.
                    if (Math.Abs(augmented[row][col]) < 5e-14)
                    {
                        augmented[row][col] = 0d;
                    }
                }
            }
        }

        double sum = 0d;
        // Back substitution from the last row upward. Each sum uses the already solved values to
        // its right, including any that were set to 0.
        for (int row = rows - 1; row >= 0; row--)
        {
            if (row != rows - 1)
            {
                if (Math.Abs(augmented[row][row]) < 5e-14)
                {
                    solution[row] = 0d;
                }
                else
                {
                    sum = 0d;
                    for (int col = row + 1; col < columns - 1; col++)
                    {
                        sum += augmented[row][col] * solution[col];
                    }
                    solution[row] = (augmented[row][columns - 1] - sum) / augmented[row][row];
                }
            }
            else
            {
                // The last row has no terms to its right, so it divides the right-hand side
                // directly.
                if (Math.Abs(augmented[row][row]) < 5e-14)
                {
                    solution[row] = 0d;
                }
                else
                {
                    solution[row] = augmented[row][columns - 1] / augmented[row][row];
                }
            }
        }
        return solution;
    }

    /// <summary>
    /// Inverts a square matrix by Gauss–Jordan elimination on [A | I] and leaves the input
    /// untouched. It returns null if an exact zero pivot is met. A diagonal that is merely tiny,
    /// under 5e-14, instead zeroes that row of the result.
    /// </summary>
    internal static double[][] InvertMatrix(double[][] matrix)
    {
        double[][] augmented = new double[matrix.Length][];
        for (int row = 0; row < augmented.Length; row++)
        {
            // Width is 2n: the left half copies the matrix and the right half gets the identity,
            // with a 1 where col equals row + n.
            augmented[row] = new double[matrix[0].Length + matrix[0].Length];
            for (int col = 0; col < augmented[row].Length; col++)
            {
                if (col < matrix[0].Length)
                {
                    augmented[row][col] = matrix[row][col];
                }
                else if (col == row + matrix[0].Length)
                {
                    augmented[row][col] = 1d;
                }
            }
        }

        int size = augmented.Length;
        int width = augmented[0].Length;

        // Forward pass: partial pivoting, then elimination of every entry below the pivot across
        // the full width, so the identity half records the same row operations.
        for (int pivot = 0; pivot < size; pivot++)
        {
            double largest = Math.Abs(augmented[pivot][pivot]);
            int largestRow = pivot;
            for (int row = pivot; row < size; row++)
            {
                if (Math.Abs(augmented[row][pivot]) > largest)
                {
                    largest = Math.Abs(augmented[row][pivot]);
                    largestRow = row;
                }
            }

            if (largestRow != pivot)
            {
                for (int col = 0; col < width; col++)
                {
                    double swap = augmented[pivot][col];
                    augmented[pivot][col] = augmented[largestRow][col];
                    augmented[largestRow][col] = swap;
                }
            }

            for (int row = pivot + 1; row < size; row++)
            {
                // After the swap, an exact zero pivot means the column is zero from here down. The
                // check sits inside the row loop, so the last pivot, which has no rows below it,
                // is not tested here.
                if (augmented[pivot][pivot] == 0d)
                {
                    return null;
                }
                double factor = augmented[row][pivot] / augmented[pivot][pivot];
                for (int col = 0; col < width; col++)
                {
                    augmented[row][col] -= factor * augmented[pivot][col];
                }
            }
        }

        // Backward pass, working from the last column leftward: column pivot + 1 is cleared from
        // rows 0 through pivot, so the left half becomes diagonal.
        for (int pivot = augmented.Length - 2; pivot >= 0; pivot--)
        {
            for (int row = pivot; row >= 0; row--)
            {
                if (augmented[pivot + 1][pivot + 1] == 0d)
                {
                    return null;
                }
                double factor = augmented[row][pivot + 1] / augmented[pivot + 1][pivot + 1];
                // A tiny but non-zero diagonal gives a factor of 0, leaving its column uncleared.
                if (Math.Abs(augmented[pivot + 1][pivot + 1]) < 5e-14)
                {
                    factor = 0d;
                }
                for (int col = 0; col < width; col++)
                {
                    augmented[row][col] -= factor * augmented[pivot + 1][col];
                }
            }
        }

        // Scales each row so the left half becomes the identity and the right half holds the
        // inverse; a row with a near-zero diagonal is zeroed instead.
        for (int row = 0; row < size; row++)
        {
            double diagonal = augmented[row][row];
            if (Math.Abs(diagonal) < 5e-14)
            {
                for (int col = 0; col < width; col++)
                {
                    augmented[row][col] = 0d;
                }
            }
            else
            {
                for (int col = 0; col < width; col++)
                {
                    augmented[row][col] /= diagonal;
                }
            }
        }

        // Copies out the right half, columns size through 2·size − 1.
        double[][] inverse = new double[matrix.Length][];
        for (int row = 0; row < size; row++)
        {
            inverse[row] = new double[size];
            for (int col = 0; col < size; col++)
            {
                inverse[row][col] = augmented[row][col + size];
            }
        }
        return inverse;
    }

    /// <summary>
    /// Swaps the rows and columns of a rectangular jagged array, taking the column count from the
    /// first row; a null matrix passes through as null.
    /// </summary>
    internal static double[][] Transpose(double[][] matrix)
    {
        if (matrix == null)
        {
            return null;
        }

        int rows = matrix.Length;
        int columns = matrix[0].Length;
        double[][] transposed = new double[columns][];
        for (int i = 0; i < columns; i++)
        {
            transposed[i] = new double[rows];
        }
        for (int col = 0; col < columns; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                transposed[col][row] = matrix[row][col];
            }
        }
        return transposed;
    }

    /// <summary>
    /// Object-cell counterpart of Transpose, with the same shape rules and null handling.
    /// </summary>
    internal static object[][] TransposeObjects(object[][] matrix)
    {
        if (matrix == null)
        {
            return null;
        }

        int rows = matrix.Length;
        int columns = matrix[0].Length;
        object[][] transposed = new object[columns][];
        for (int i = 0; i < columns; i++)
        {
            transposed[i] = new object[rows];
        }
        for (int col = 0; col < columns; col++)
        {
            for (int row = 0; row < rows; row++)
            {
                transposed[col][row] = matrix[row][col];
            }
        }
        return transposed;
    }

    /// <summary>
    /// Row-by-column product. The inner size comes from left's first row, so right must have at
    /// least that many rows. A null operand gives null.
    /// </summary>
    internal static double[][] MultiplyMatrices(double[][] left, double[][] right)
    {
        if (left == null || right == null)
        {
            return null;
        }

        int rows = left.Length;
        int inner = left[0].Length;
        int columns = right[0].Length;
        double[][] product = new double[rows][];
        for (int i = 0; i < rows; i++)
        {
            product[i] = new double[columns];
        }
        for (int row = 0; row < rows; row++)
        {
            for (int col = 0; col < columns; col++)
            {
                product[row][col] = 0d;
                for (int k = 0; k < inner; k++)
                {
                    product[row][col] += left[row][k] * right[k][col];
                }
            }
        }
        return product;
    }

    /// <summary>
    /// Multiplies matching cells across every array and sums the products, with the shape taken
    /// from the first array. For [[1,2]] and [[3,4]] the total is 1·3 + 2·4 = 11; with a single
    /// array it is the plain sum of its cells.
    /// </summary>
    internal static double SumOfProducts(params double[][][] arrays)
    {
        double total = 0d;
        int rows = arrays[0].Length;
        int columns = arrays[0][0].Length;
        for (int row = 0; row < rows; row++)
        {
            for (int col = 0; col < columns; col++)
            {
                double product = 1d;
                for (int i = 0; i < arrays.Length; i++)
                {
                    product *= arrays[i][row][col];
                }
                total += product;
            }
        }
        return total;
    }

    /// <summary>
    /// Builds the k×k matrix of Pearson correlations between the input's columns, whose rows are
    /// observations. Transposing first turns each column into one array for PearsonCorrelation. The
    /// diagonal is set to 1 without computing, and each off-diagonal pair is computed in both
    /// orders.
    /// </summary>
    internal static double[][] BuildSimilarityMatrix(double[][] matrix)
    {
        int size = matrix[0].Length;
        double[][] result = new double[size][];
        double[][] transposed = Transpose(matrix);
        for (int i = 0; i < size; i++)
        {
            result[i] = new double[size];
            result[i][i] = 1d;
            for (int j = 0; j < size; j++)
            {
                if (j == i)
                {
                    continue;
                }
                result[i][j] = PearsonCorrelation(transposed[i], transposed[j]);
            }
        }
        return result;
    }

    /// <summary>
    /// Pearson correlation of two lists whose items must be boxed doubles, because each is unboxed
    /// with a double cast. The joint loop runs over first.Count, so second needs at least that many
    /// items. Dividing the covariance and both variances by the count cancels out in the final
    /// ratio.
    /// </summary>
    internal static object ArrayListCorrelation(ArrayList first, ArrayList second)
    {
        double meanFirst = 0d;
        double meanSecond = 0d;
        for (int i = 0; i < first.Count; i++)
        {
            meanFirst += (double)first[i];
        }
        meanFirst /= first.Count;
        for (int i = 0; i < second.Count; i++)
        {
            meanSecond += (double)second[i];
        }
        meanSecond /= second.Count;

        double covariance = 0d;
        double varianceFirst = 0d;
        double varianceSecond = 0d;
        for (int i = 0; i < first.Count; i++)
        {
            covariance += ((double)first[i] - meanFirst) * ((double)second[i] - meanSecond);
            varianceFirst += ((double)first[i] - meanFirst) * ((double)first[i] - meanFirst);
            varianceSecond += ((double)second[i] - meanSecond) * ((double)second[i] - meanSecond);
        }

        // Returns the ErrorValue2.Div0 marker when either list has no spread, before any division
        // happens.
        if (varianceFirst == 0d || varianceSecond == 0d)
        {
            return ErrorValue2.Div0;
        }

        covariance /= first.Count;
        varianceFirst /= first.Count;
        varianceSecond /= first.Count;
        varianceFirst = Math.Sqrt(varianceFirst);
        varianceSecond = Math.Sqrt(varianceSecond);
        double correlation = covariance / varianceFirst / varianceSecond;
        return correlation;
    }

    /// <summary>
    /// Same computation as ArrayListCorrelation on arrays, returning a plain double. There is no
    /// zero-spread check here, so a constant input makes the final division by zero, which in
    /// double arithmetic yields NaN or infinity rather than throwing.
    /// </summary>
    internal static double PearsonCorrelation(double[] first, double[] second)
    {
        double meanFirst = 0d;
        double meanSecond = 0d;
        for (int i = 0; i < first.Length; i++)
        {
            meanFirst += first[i];
        }
        meanFirst /= first.Length;
        for (int i = 0; i < second.Length; i++)
        {
            meanSecond += second[i];
        }
        meanSecond /= second.Length;

        double covariance = 0d;
        double varianceFirst = 0d;
        double varianceSecond = 0d;
        for (int i = 0; i < first.Length; i++)
        {
            covariance += (first[i] - meanFirst) * (second[i] - meanSecond);
            varianceFirst += (first[i] - meanFirst) * (first[i] - meanFirst);
            varianceSecond += (second[i] - meanSecond) * (second[i] - meanSecond);
        }

        covariance /= first.Length;
        varianceFirst /= first.Length;
        varianceSecond /= first.Length;
        varianceFirst = Math.Sqrt(varianceFirst);
        varianceSecond = Math.Sqrt(varianceSecond);
        return covariance / varianceFirst / varianceSecond;
    }

    /// <summary>
    /// Pearson correlation from running sums: (nΣxy − ΣxΣy)/√((nΣx² − (Σx)²)(nΣy² − (Σy)²)). For x
    /// = [1, 2, 3] and y = [2, 4, 6], this is (84 − 72)/√(6·24) = 12/12 = 1.
    /// </summary>
    internal static object PairedStatistic(double[] first, double[] second)
    {
        int count = first.Length;
        double sumFirst = 0d;
        double sumSecond = 0d;
        double sumProducts = 0d;
        double sumSquaresFirst = 0d;
        double sumSquaresSecond = 0d;
        for (int i = 0; i < count; i++)
        {
            sumFirst += first[i];
            sumSecond += second[i];
            sumProducts += first[i] * second[i];
            sumSquaresFirst += first[i] * first[i];
            sumSquaresSecond += second[i] * second[i];
        }

        double denominator = Math.Sqrt((count * sumSquaresFirst - sumFirst * sumFirst) * (count * sumSquaresSecond - sumSecond * sumSecond));
        // A zero denominator means one input has no spread, and the ErrorValue2.Div0 marker is
        // returned.
        if (denominator == 0d)
        {
            return ErrorValue2.Div0;
        }
        return (count * sumProducts - sumFirst * sumSecond) / denominator;
    }

    /// <summary>
    /// Computes a square matrix's determinant by forward elimination and the product of the
    /// diagonal, overwriting the input. Rows are never swapped: a zero pivot is repaired by
    /// subtracting a lower row that has a non-zero entry in that column, which leaves the
    /// determinant unchanged. If no such row exists, the column is zero on and below the diagonal
    /// and 0 is returned.
    /// </summary>
    internal static double Determinant(double[][] matrix)
    {
        double determinant = 1d;
        int size = matrix[0].Length;
        // The last pivot has nothing below it to eliminate, so the loop stops one short.
        for (int pivot = 0; pivot < matrix[0].Length - 1; pivot++)
        {
            if (matrix[pivot][pivot] == 0d)
            {
                int swapRow = -1;
                for (int row = pivot + 1; row < size; row++)
                {
                    if (matrix[row][pivot] != 0d)
                    {
                        swapRow = row;
                        break;
                    }
                }
                if (swapRow == -1)
                {
                    return 0d;
                }
                for (int col = pivot; col < matrix[0].Length; col++)
                {
                    // Entries left of the pivot are already zero in both rows, so starting at
                    // pivot is enough. The pivot becomes −matrix[swapRow][pivot], which is
                    // non-zero.
                    matrix[pivot][col] = matrix[pivot][col] - matrix[swapRow][col];
                }
            }

            for (int row = pivot + 1; row < matrix.Length; row++)
            {
                double factor = matrix[row][pivot] / matrix[pivot][pivot];
                // Written as an exact zero because the column loop starts after it; the zero-pivot
                // repair above relies on these entries being zero.
                matrix[row][pivot] = 0d;
                for (int col = pivot + 1; col < matrix[0].Length; col++)
                {
                    matrix[row][col] = matrix[row][col] - factor * matrix[pivot][col];
                }
            }
        }

        // The matrix is now upper triangular, so the determinant is the product of its diagonal.
        for (int i = 0; i < matrix.Length; i++)
        {
            determinant *= matrix[i][i];
        }
        return determinant;
    }
}
