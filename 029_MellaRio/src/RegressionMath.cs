/// <summary>
/// Computes least-squares regression reports with and without an intercept, a single-variable
/// regression line, Pearson correlations and a determinant, along with the matrix helpers they use.
/// Both report methods build normal equations from cross products of the inputs, solve them with
/// SolveLinearSystem, and rebuild fitted values from the stored coefficients to get the sums of
/// squares. For the standard errors they form X'X from a design matrix with TransposeMatrix and
/// MultiplyMatrices, then scale the diagonal of InvertMatrix's result by the mean squared error.
/// All members are static and share no state, but SolveLinearSystem and DeterminantOfMatrix
/// overwrite the arrays passed to them.
/// </summary>
internal class RegressionMath
{
    /// <summary>
    /// Least-squares regression with intercept. Row 0 holds the coefficients (last column the intercept),
    /// row 1 their standard errors, row 2 R squared and the standard error of the estimate,
    /// row 3 the F statistic and the degrees of freedom, row 4 the regression and residual sums of squares.
    /// </summary>
    internal static object[][] ComputeRegressionReport(double[] knownY, double[][] knownX)
    {
        // Each of the five rows has one slot per X column plus one for the intercept. Object slots
        // that are never assigned stay null, so rows 2 to 4 fill only their first two entries.
        object[][] result = new object[5][];
        int rowCount = knownY.Length;
        // The width comes from the first row, so every row of knownX needs at least this many
        // entries. knownX also needs at least as many rows as knownY has values.
        int columnCount = knownX[0].Length;
        double residualSum = 0d;
        double regressionSum = 0d;
        double meanY = 0d;
        for (int i = 0; i < 5; i++)
        {
            result[i] = new object[columnCount + 1];
        }

        double[] meanX = new double[columnCount];
        for (int col = 0; col < columnCount; col++)
        {
            double sum = 0d;
            for (int row = 0; row < rowCount; row++)
            {
                sum += knownX[row][col];
            }
            meanX[col] = sum / rowCount;
        }

        for (int row = 0; row < rowCount; row++)
        {
            meanY += knownY[row];
        }
        meanY /= rowCount;

        // These are sums over centred data, so the intercept drops out of the normal equations. It
        // is recovered afterwards from the means.
        double[][] crossProducts = new double[columnCount][];
        for (int first = 0; first < columnCount; first++)
        {
            crossProducts[first] = new double[columnCount];
            for (int second = 0; second < columnCount; second++)
            {
                double sum = 0d;
                for (int row = 0; row < rowCount; row++)
                {
                    sum += (knownX[row][first] - meanX[first]) * (knownX[row][second] - meanX[second]);
                }
                crossProducts[first][second] = sum;
            }
        }

        // Holds the centred cross products of each X column with Y, which form the right-hand side
        // of the normal equations.
        double[] crossWithY = new double[columnCount];
        for (int col = 0; col < columnCount; col++)
        {
            crossWithY[col] = 0d;
            for (int row = 0; row < rowCount; row++)
            {
                crossWithY[col] += (knownX[row][col] - meanX[col]) * (knownY[row] - meanY);
            }
        }

        // Builds a k by k+1 augmented matrix, the layout SolveLinearSystem expects. That method
        // rewrites the matrix in place.
        double[][] system = new double[columnCount][];
        for (int row = 0; row < columnCount; row++)
        {
            system[row] = new double[columnCount + 1];
            for (int col = 0; col < columnCount; col++)
            {
                system[row][col] = crossProducts[row][col];
            }
            system[row][columnCount] = crossWithY[row];
        }

        double[] coefficients = SolveLinearSystem(system);
        // Counts exact zeros from the last coefficient backwards and stops at the first nonzero
        // one. For example, {2, 0, 0} gives 2 and {0, 3, 0} gives 1. The count is later added to
        // the residual degrees of freedom and taken from F's numerator degrees of freedom.
        int zeroCount = 0;
        for (int index = coefficients.Length - 1; index >= 0; index--)
        {
            if (coefficients[index] != 0d)
            {
                break;
            }
            zeroCount++;
        }

        // The intercept is meanY minus the sum of coefficient times column mean. For example,
        // meanX 2, meanY 4 and slope 2 give an intercept of 0.
        double intercept = meanY;
        for (int col = 0; col < meanX.Length; col++)
        {
            intercept -= coefficients[col] * meanX[col];
        }
        // Stores the coefficients in reverse column order. With k = 3, row 0 becomes {b2, b1, b0,
        // intercept}.
        for (int col = 0; col < columnCount; col++)
        {
            result[0][col] = coefficients[columnCount - col - 1];
        }
        result[0][columnCount] = intercept;

        // If every coefficient is zero, the report gets fixed values: R squared 1, zero errors and
        // sums, and ErrorValue2.Number as F. Row 1's intercept slot is left null in this case.
        if (zeroCount == coefficients.Length)
        {
            for (int col = 0; col < columnCount; col++)
            {
                result[1][col] = 0d;
            }
            result[2][0] = 1d;
            result[2][1] = 0d;
            result[3][0] = ErrorValue2.Number;
            result[3][1] = (double)(rowCount - columnCount);
            result[4][0] = 0d;
            result[4][1] = 0d;
            return result;
        }

        // Reads each coefficient back through the same reversed index, so column col of knownX is
        // paired with coefficients[col]. The last slot adds the intercept.
        double[] estimates = new double[rowCount];
        for (int row = 0; row < rowCount; row++)
        {
            estimates[row] = 0d;
            for (int col = 0; col < columnCount; col++)
            {
                double coefficient = (double)result[0][columnCount - col - 1];
                estimates[row] += coefficient * knownX[row][col];
            }
            estimates[row] += (double)result[0][columnCount];
        }

        // The residual sum is measured against the observations, and the regression sum against
        // meanY.
        for (int row = 0; row < rowCount; row++)
        {
            residualSum += (knownY[row] - estimates[row]) * (knownY[row] - estimates[row]);
            regressionSum += (meanY - estimates[row]) * (meanY - estimates[row]);
        }

        // Each trailing zero coefficient gives back one degree of freedom. For example, n = 10, k
        // = 3 and one trailing zero give 10 - 3 - 1 + 1 = 7.
        double degreesOfFreedom = rowCount - columnCount - 1 + zeroCount;
        double meanSquaredError = residualSum / degreesOfFreedom;
        double standardError = System.Math.Sqrt(meanSquaredError);
        result[2][1] = standardError;

        // Prepends a column of ones for the intercept, so a row {5, 7} becomes {1, 5, 7}. Inverse
        // row 0 therefore belongs to the intercept.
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

        // Forms (X'X)^-1. Each diagonal entry times the mean squared error, square-rooted, gives a
        // coefficient's standard error.
        double[][] transposed = TransposeMatrix(design);
        double[][] product = MultiplyMatrices(transposed, design);
        double[][] inverse = InvertMatrix(product);
        // When InvertMatrix returns null, the standard-error row stays null.
        if (inverse != null)
        {
            for (int row = 0; row < inverse.Length; row++)
            {
                for (int col = 0; col < inverse[row].Length; col++)
                {
                    if (row == col)
                    {
                        double coefficientError = inverse[row][col] * meanSquaredError;
                        coefficientError = System.Math.Sqrt(coefficientError);
                        // Maps inverse row r to slot k - r so the errors line up with the reversed
                        // coefficients. With k = 2, rows 0, 1 and 2 go to slots 2, 1 and 0,
                        // putting the intercept error last. A row zeroed by InvertMatrix gives an
                        // error of 0.
                        result[1][inverse.Length - row - 1] = coefficientError;
                    }
                }
            }
        }

        // F is the regression mean square, SSR over (k - zeroCount), divided by the residual mean
        // square.
        double fStatistic = regressionSum / (columnCount - zeroCount) / meanSquaredError;
        result[3][0] = fStatistic;
        result[3][1] = degreesOfFreedom;
        result[4][0] = regressionSum;
        result[4][1] = residualSum;
        // This R squared uses the sums around meanY computed above.
        double rSquared = regressionSum / (regressionSum + residualSum);
        result[2][0] = rSquared;
        return result;
    }

    /// <summary>
    /// Least-squares regression forced through the origin. The layout of the result is the same
    /// as for the regression with intercept; the intercept is zero.
    /// </summary>
    internal static object[][] ComputeRegressionReportWithoutIntercept(double[] knownY, double[][] knownX)
    {
        object[][] result = new object[5][];
        int rowCount = knownY.Length;
        int columnCount = knownX[0].Length;
        double residualSum = 0d;
        double regressionSum = 0d;
        double meanY = 0d;
        for (int i = 0; i < 5; i++)
        {
            result[i] = new object[columnCount + 1];
        }

        for (int row = 0; row < rowCount; row++)
        {
            meanY += knownY[row];
        }
        meanY /= rowCount;

        // Uses raw, uncentred cross products, which is X'X for a model with no constant term.
        double[][] crossProducts = new double[columnCount][];
        for (int first = 0; first < columnCount; first++)
        {
            crossProducts[first] = new double[columnCount];
            for (int second = 0; second < columnCount; second++)
            {
                double sum = 0d;
                for (int row = 0; row < rowCount; row++)
                {
                    sum += knownX[row][second] * knownX[row][first];
                }
                crossProducts[first][second] = sum;
            }
        }

        // X'y, the right-hand side of the normal equations through the origin.
        double[] crossWithY = new double[columnCount];
        for (int col = 0; col < columnCount; col++)
        {
            crossWithY[col] = 0d;
            for (int row = 0; row < rowCount; row++)
            {
                crossWithY[col] += knownY[row] * knownX[row][col];
            }
        }

        double[][] system = new double[columnCount][];
        for (int row = 0; row < columnCount; row++)
        {
            system[row] = new double[columnCount + 1];
            for (int col = 0; col < columnCount; col++)
            {
                system[row][col] = crossProducts[row][col];
            }
            system[row][columnCount] = crossWithY[row];
        }

        double[] coefficients = SolveLinearSystem(system);
        double intercept = 0d;
        // Uses the same reversed order as the intercept report, with a zero in the intercept slot.
        for (int col = 0; col < columnCount; col++)
        {
            result[0][col] = coefficients[columnCount - col - 1];
        }
        result[0][columnCount] = intercept;

        // The intercept slot holds 0, so each estimate is just the weighted sum of the row's X
        // values.
        double[] estimates = new double[rowCount];
        for (int row = 0; row < rowCount; row++)
        {
            estimates[row] = 0d;
            for (int col = 0; col < columnCount; col++)
            {
                double coefficient = (double)result[0][columnCount - col - 1];
                estimates[row] += coefficient * knownX[row][col];
            }
            estimates[row] += (double)result[0][columnCount];
        }

        for (int row = 0; row < rowCount; row++)
        {
            residualSum += (knownY[row] - estimates[row]) * (knownY[row] - estimates[row]);
            // The regression sum is measured around zero because the fit has no intercept.
            regressionSum += estimates[row] * estimates[row];
        }

        // There is no trailing-zero adjustment here, unlike the regression with intercept, and no
        // degree of freedom is taken for the intercept.
        double degreesOfFreedom = rowCount - columnCount;
        // The residual mean square, also reused as the scale for every standard error below.
        double meanSquaredError = residualSum / degreesOfFreedom;
        double standardError = System.Math.Sqrt(meanSquaredError);
        result[2][1] = standardError;

        // The design matrix has no column of ones, so the inverse has columnCount rows; the
        // intercept slot of row 1 is set to 0 below.
        double[][] design = new double[knownX.Length][];
        for (int row = 0; row < knownX.Length; row++)
        {
            design[row] = new double[knownX[row].Length];
            for (int col = 0; col < knownX[row].Length; col++)
            {
                design[row][col] = knownX[row][col];
            }
        }

        double[][] transposed = TransposeMatrix(design);
        double[][] product = MultiplyMatrices(transposed, design);
        double[][] inverse = InvertMatrix(product);
        // A null inverse skips the loop and leaves the per-column errors null. Inverse row r goes
        // to slot k - 1 - r, so with k = 2, row 0 goes to slot 1 and row 1 to slot 0.
        for (int row = 0; inverse != null && row < inverse.Length; row++)
        {
            for (int col = 0; col < inverse[row].Length; col++)
            {
                if (row == col)
                {
                    double coefficientError = inverse[row][col] * meanSquaredError;
                    coefficientError = System.Math.Sqrt(coefficientError);
                    result[1][inverse.Length - row - 1] = coefficientError;
                }
            }
        }

        result[1][columnCount] = 0d;
        // F uses all k columns as numerator degrees of freedom, since no zero count is taken here.
        double fStatistic = regressionSum / columnCount / meanSquaredError;
        result[3][0] = fStatistic;
        result[3][1] = degreesOfFreedom;
        result[4][0] = regressionSum;
        result[4][1] = residualSum;
        // Because regressionSum is the uncentred sum, this is the R squared of a fit through the
        // origin.
        double rSquared = regressionSum / (regressionSum + residualSum);
        result[2][0] = rSquared;
        return result;
    }

    /// <summary>
    /// Linear Regression.
    /// 
    /// Return:
    ///   A 2-element array where the first element is the slope of the line (a) and the
    ///   second element is the intercept (b) in the equation:
    ///   	 y = ax + b.
    /// </summary>
    public static double[] SolveRegressionLine(double[] knownY, double[] knownX, bool withIntercept)
    {
        // Slot 0 holds the slope and slot 1 the intercept. The through-origin branch leaves the
        // intercept at 0.
        double[] result = new double[2];
        double sumXY = 0d;
        double sumXX = 0d;
        if (withIntercept)
        {
            double sumY = 0d;
            double sumX = 0d;
            for (int i = 0; i < knownX.Length; i++)
            {
                sumXX += knownX[i] * knownX[i];
                sumXY += knownX[i] * knownY[i];
                sumY += knownY[i];
                sumX += knownX[i];
            }
            double meanY = sumY / knownY.Length;
            double meanX = sumX / knownX.Length;
            // The numerator equals the sum of (x - meanX)(y - meanY), so a constant x makes both
            // numerator and denominator zero. The slope then falls back to 0 and the intercept to
            // meanY. For example, x {2, 2} and y {1, 3} give slope 0 and intercept 2.
            if (sumXY - knownX.Length * meanX * meanY != 0d || sumXX - knownX.Length * meanX * meanX != 0d)
            {
                // For x {1, 2, 3} and y {2, 4, 6}: sumXY = 28, sumXX = 14, means 2 and 4. The
                // slope is (28 - 24) / (14 - 12) = 2, and the intercept is 4 - 2*2 = 0.
                result[0] = (sumXY - knownX.Length * meanX * meanY) / (sumXX - knownX.Length * meanX * meanX);
            }
            else
            {
                result[0] = 0d;
            }
            result[1] = meanY - result[0] * meanX;
            return result;
        }

        // Through the origin the slope is sumXY / sumXX. The same data gives 28 / 14 = 2.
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
    /// Solves the linear system given as an augmented matrix by Gaussian elimination
    /// with partial pivoting; unknowns without a usable pivot are set to zero.
    /// </summary>
    private static double[] SolveLinearSystem(double[][] system)
    {
        if (system == null)
        {
            return null;
        }

        int rowCount = system.Length;
        // The last column is the right-hand side, so there are rowCount unknowns. The input must
        // be n by n+1, and it is changed in place.
        int columnCount = system[0].Length;
        double[] solution = new double[rowCount];
        for (int step = 0; step < rowCount; step++)
        {
            // The strict comparison keeps the earlier row when magnitudes tie.
            int pivotRow = step;
            double pivot = system[step][step];
            for (int row = step + 1; row < rowCount; row++)
            {
                if (System.Math.Abs(pivot) < System.Math.Abs(system[row][step]))
                {
                    pivot = system[row][step];
                    pivotRow = row;
                }
            }

            // Swaps whole rows, right-hand side included, so the equations stay intact.
            if (step != pivotRow)
            {
                for (int col = 0; col < columnCount; col++)
                {
                    double temp = system[step][col];
                    system[step][col] = system[pivotRow][col];
                    system[pivotRow][col] = temp;
                }
            }

            // Rows that already hold zero in this column are skipped. A zero pivot therefore
            // causes no division, because the pivot had the largest magnitude, so every entry
            // below it is zero too.
            for (int row = step + 1; row < rowCount; row++)
            {
                if (system[row][step] == 0d)
                {
                    continue;
                }
                double factor = -(system[row][step] / pivot);
                for (int col = step; col < columnCount; col++)
                {
                    system[row][col] = system[row][col] + system[step][col] * factor;
                    // Snaps near-cancellations to exactly zero so they count as missing pivots in
                    // the back substitution.
                    if (System.Math.Abs(system[row][col]) < 5e-14)
                    {
                        system[row][col] = 0d;
                    }
                }
            }
        }

        // Back substitution runs from the last unknown upwards, reusing the solutions already
        // found below.
        for (int row = rowCount - 1; row >= 0; row--)
        {
            if (row != rowCount - 1)
            {
                // A diagonal below 5e-14 makes this unknown zero instead of dividing. When such
                // zeros fall at the end, they are what the intercept report counts as trailing
                // zeros.
                if (!(System.Math.Abs(system[row][row]) < 5e-14))
                {
                    double sum = 0d;
                    // Stops before the last column because that column is the right-hand side, not
                    // a coefficient.
                    for (int col = row + 1; col < columnCount - 1; col++)
                    {
                        sum += system[row][col] * solution[col];
                    }
                    solution[row] = (system[row][columnCount - 1] - sum) / system[row][row];
                }
                else
                {
                    solution[row] = 0d;
                }
            }
            else
            {
                // The last row has no later unknowns, so it is a single division.
                if (!(System.Math.Abs(system[row][row]) < 5e-14))
                {
                    solution[row] = system[row][columnCount - 1] / system[row][row];
                }
                else
                {
                    solution[row] = 0d;
                }
            }
        }
        return solution;
    }

    /// <summary>
    /// Inverts the matrix by Gauss-Jordan elimination with partial pivoting.
    /// Returns null when a zero pivot is met.
    /// </summary>
    internal static double[][] InvertMatrix(double[][] matrix)
    {
        // Builds [A | I] in a new array, leaving the input untouched. Both halves take their width
        // from matrix[0].Length, so the matrix must be square.
        double[][] augmented = new double[matrix.Length][];
        for (int row = 0; row < augmented.Length; row++)
        {
            augmented[row] = new double[matrix[0].Length + matrix[0].Length];
            for (int col = 0; col < augmented[row].Length; col++)
            {
                if (col >= matrix[0].Length)
                {
                    if (col == row + matrix[0].Length)
                    {
                        augmented[row][col] = 1d;
                    }
                }
                else
                {
                    augmented[row][col] = matrix[row][col];
                }
            }
        }

        int rowCount = augmented.Length;
        int columnCount = augmented[0].Length;
        // step is one-based, so step - 1 is the current pivot column.
        for (int step = 1; step <= augmented.Length; step++)
        {
            double largest = System.Math.Abs(augmented[step - 1][step - 1]);
            int pivotRow = step - 1;
            // The strict greater-than keeps the current row on ties.
            for (int row = step - 1; row < rowCount; row++)
            {
                if (System.Math.Abs(augmented[row][step - 1]) > largest)
                {
                    largest = System.Math.Abs(augmented[row][step - 1]);
                    pivotRow = row;
                }
            }

            // Whole rows are swapped so the identity half records the permutation.
            if (pivotRow != step - 1)
            {
                for (int col = 0; col < columnCount; col++)
                {
                    double temp = augmented[step - 1][col];
                    augmented[step - 1][col] = augmented[pivotRow][col];
                    augmented[pivotRow][col] = temp;
                }
            }

            // The zero-pivot check sits inside the row loop. At the last step there are no rows
            // below, so this check never runs for that pivot.
            for (int row = step; row < rowCount; row++)
            {
                if (augmented[step - 1][step - 1] == 0d)
                {
                    return null;
                }
                double factor = augmented[row][step - 1] / augmented[step - 1][step - 1];
                for (int col = 0; col < columnCount; col++)
                {
                    augmented[row][col] -= factor * augmented[step - 1][col];
                }
            }
        }

        // The backward pass clears entries above each pivot, working from the last column to the
        // first. An exact zero pivot returns null, and a pivot below 5e-14 gets factor 0, leaving
        // its column uncleared.
        for (int step = augmented.Length - 2; step >= 0; step--)
        {
            for (int row = step; row >= 0; row--)
            {
                if (augmented[step + 1][step + 1] == 0d)
                {
                    return null;
                }
                double factor = augmented[row][step + 1] / augmented[step + 1][step + 1];
                if (System.Math.Abs(augmented[step + 1][step + 1]) < 5e-14)
                {
                    factor = 0d;
                }
                for (int col = 0; col < columnCount; col++)
                {
                    augmented[row][col] -= factor * augmented[step + 1][col];
                }
            }
        }

        // Scales each row so its diagonal becomes 1. A diagonal below 5e-14 zeroes the whole row
        // instead, which gives that row of the inverse all zeros.
        for (int row = 0; row < rowCount; row++)
        {
            double pivot = augmented[row][row];
            if (!(System.Math.Abs(pivot) < 5e-14))
            {
                for (int col = 0; col < columnCount; col++)
                {
                    augmented[row][col] /= pivot;
                }
            }
            else
            {
                for (int col = 0; col < columnCount; col++)
                {
                    augmented[row][col] = 0d;
                }
            }
        }

        // The inverse is the right half of the augmented matrix, offset by rowCount columns.
        double[][] inverse = new double[matrix.Length][];
        for (int row = 0; row < rowCount; row++)
        {
            inverse[row] = new double[rowCount];
            for (int col = 0; col < rowCount; col++)
            {
                inverse[row][col] = augmented[row][col + rowCount];
            }
        }
        return inverse;
    }

    /// <summary>
    /// Transpose the given Double matrix
    /// </summary>
    internal static double[][] TransposeMatrix(double[][] matrix)
    {
        // A null matrix gives null rather than an exception.
        if (matrix == null)
        {
            return null;
        }

        int rowCount = matrix.Length;
        // The column count comes from the first row, so the matrix must be rectangular. For
        // example, a 2 by 3 matrix yields a 3 by 2 result.
        int columnCount = matrix[0].Length;
        double[][] transposed = new double[columnCount][];
        for (int row = 0; row < columnCount; row++)
        {
            transposed[row] = new double[rowCount];
        }
        for (int col = 0; col < columnCount; col++)
        {
            for (int row = 0; row < rowCount; row++)
            {
                transposed[col][row] = matrix[row][col];
            }
        }
        return transposed;
    }

    /// <summary>
    /// Transpose the given Object matrix
    /// </summary>
    internal static object[][] TransposeObjectMatrix(object[][] matrix)
    {
        if (matrix == null)
        {
            return null;
        }

        int rowCount = matrix.Length;
        // The shape rule is the same as TransposeMatrix. A 2 by 3 matrix yields a 3 by 2 result.
        int columnCount = matrix[0].Length;
        object[][] transposed = new object[columnCount][];
        for (int row = 0; row < columnCount; row++)
        {
            transposed[row] = new object[rowCount];
        }
        for (int col = 0; col < columnCount; col++)
        {
            for (int row = 0; row < rowCount; row++)
            {
                // Only references are assigned, so both arrays point at the same element objects.
                transposed[col][row] = matrix[row][col];
            }
        }
        return transposed;
    }

    /// <summary>
    /// Multiply two matrices.
    /// </summary>
    internal static double[][] MultiplyMatrices(double[][] left, double[][] right)
    {
        // Either operand being null gives null.
        if (left == null)
        {
            return null;
        }
        if (right == null)
        {
            return null;
        }

        int rowCount = left.Length;
        // right needs at least innerCount rows. For example, a 2 by 3 times a 3 by 2 matrix gives
        // a 2 by 2 product.
        int innerCount = left[0].Length;
        int columnCount = right[0].Length;
        double[][] product = new double[rowCount][];
        for (int row = 0; row < rowCount; row++)
        {
            product[row] = new double[columnCount];
        }
        for (int row = 0; row < rowCount; row++)
        {
            for (int col = 0; col < columnCount; col++)
            {
                product[row][col] = 0d;
                for (int inner = 0; inner < innerCount; inner++)
                {
                    product[row][col] += left[row][inner] * right[inner][col];
                }
            }
        }
        return product;
    }

    /// <summary>
    /// Sums the element-wise products of the given matrices.
    /// </summary>
    internal static double SumOfProducts(params double[][][] matrices)
    {
        double total = 0d;
        // The shape comes from the first matrix, so at least one matrix is needed and the others
        // must be at least as large. For example, [[1, 2]] and [[3, 4]] give 1*3 + 2*4 = 11. A
        // single matrix gives the plain sum of its elements.
        int rowCount = matrices[0].Length;
        int columnCount = matrices[0][0].Length;
        for (int row = 0; row < rowCount; row++)
        {
            for (int col = 0; col < columnCount; col++)
            {
                double product = 1d;
                for (int index = 0; index < matrices.Length; index++)
                {
                    product *= matrices[index][row][col];
                }
                total += product;
            }
        }
        return total;
    }

    /// <summary>
    /// Builds the matrix of Pearson correlations between the columns of the given matrix.
    /// </summary>
    internal static double[][] BuildCorrelationMatrix(double[][] values)
    {
        // Rows are observations and columns are variables, so the result is k by k for k columns.
        int columnCount = values[0].Length;
        double[][] correlations = new double[columnCount][];
        // Transposing turns each variable into its own array for PearsonCorrelation.
        double[][] columns = TransposeMatrix(values);
        for (int first = 0; first < columnCount; first++)
        {
            correlations[first] = new double[columnCount];
            // The diagonal is set to 1 without computing it, so even a constant column shows 1
            // there.
            correlations[first][first] = 1d;
            for (int second = 0; second < columnCount; second++)
            {
                if (second == first)
                {
                    continue;
                }
                // Each pair is computed in both orders. Since the formula is symmetric, the matrix
                // comes out symmetric.
                correlations[first][second] = PearsonCorrelation(columns[first], columns[second]);
            }
        }
        return correlations;
    }

    /// <summary>
    /// Calculate the Pearson R Correlation Coefficient
    /// </summary>
    internal static object ComputeCorrelationSums(System.Collections.ArrayList first, System.Collections.ArrayList second)
    {
        double correlation = 0d;
        double meanFirst = 0d;
        double meanSecond = 0d;
        // The unboxing cast requires every element to be a boxed double. A boxed int, for example,
        // throws InvalidCastException.
        for (int index = 0; index < first.Count; index++)
        {
            meanFirst += (double)first[index];
        }
        meanFirst /= first.Count;
        for (int index = 0; index < second.Count; index++)
        {
            meanSecond += (double)second[index];
        }
        meanSecond /= second.Count;

        double covariance = 0d;
        double varianceFirst = 0d;
        double varianceSecond = 0d;
        // The loop runs over first.Count, so second needs at least that many elements.
        for (int index = 0; index < first.Count; index++)
        {
            covariance += ((double)first[index] - meanFirst) * ((double)second[index] - meanSecond);
            varianceFirst += ((double)first[index] - meanFirst) * ((double)first[index] - meanFirst);
            varianceSecond += ((double)second[index] - meanSecond) * ((double)second[index] - meanSecond);
        }

        // If either series is constant, its deviation sum is zero, and the method returns
        // ErrorValue2.DivisionByZero instead of a number.
        if (varianceFirst == 0d || varianceSecond == 0d)
        {
            return ErrorValue2.DivisionByZero;
        }

        // Dividing by n cancels out in the ratio. For {1, 2, 3} and {2, 4, 6}: covariance 4/3 and
        // deviations sqrt(2/3) and sqrt(8/3), whose product is 4/3, so r = 1.
        covariance /= first.Count;
        varianceFirst /= first.Count;
        varianceSecond /= first.Count;
        varianceFirst = System.Math.Sqrt(varianceFirst);
        varianceSecond = System.Math.Sqrt(varianceSecond);
        correlation = covariance / varianceFirst / varianceSecond;
        return correlation;
    }

    /// <summary>
    /// Calculate the Pearson R Correlation Coefficient
    /// </summary>
    internal static double PearsonCorrelation(double[] first, double[] second)
    {
        double correlation = 0d;
        double meanFirst = 0d;
        double meanSecond = 0d;
        for (int index = 0; index < first.Length; index++)
        {
            meanFirst += first[index];
        }
        meanFirst /= first.Length;
        for (int index = 0; index < second.Length; index++)
        {
            meanSecond += second[index];
        }
        meanSecond /= second.Length;

        double covariance = 0d;
        double varianceFirst = 0d;
        double varianceSecond = 0d;
        for (int index = 0; index < first.Length; index++)
        {
            covariance += (first[index] - meanFirst) * (second[index] - meanSecond);
            varianceFirst += (first[index] - meanFirst) * (first[index] - meanFirst);
            varianceSecond += (second[index] - meanSecond) * (second[index] - meanSecond);
        }

        // There is no zero check here. With a constant series, the covariance and a deviation are
        // both zero, and the double division yields NaN.
        covariance /= first.Length;
        varianceFirst /= first.Length;
        varianceSecond /= first.Length;
        varianceFirst = System.Math.Sqrt(varianceFirst);
        varianceSecond = System.Math.Sqrt(varianceSecond);
        correlation = covariance / varianceFirst / varianceSecond;
        return correlation;
    }

    /// <summary>
    /// Correlation coefficient computed from the raw sums of both series.
    /// </summary>
    internal static object ComputeLinearFit(double[] first, double[] second)
    {
        // The count comes from first, so second must be at least as long.
        int count = first.Length;
        double sumFirst = 0d;
        double sumSecond = 0d;
        double sumProducts = 0d;
        double sumSquaresFirst = 0d;
        double sumSquaresSecond = 0d;
        for (int index = 0; index < count; index++)
        {
            sumFirst += first[index];
            sumSecond += second[index];
            sumProducts += first[index] * second[index];
            sumSquaresFirst += first[index] * first[index];
            sumSquaresSecond += second[index] * second[index];
        }

        // This is r = (nΣxy - ΣxΣy) / sqrt((nΣx² - (Σx)²)(nΣy² - (Σy)²)). For {1, 2, 3} and {2, 4,
        // 6}: (84 - 72) / sqrt(6 * 24) = 12 / 12 = 1.
        double denominator = System.Math.Sqrt((count * sumSquaresFirst - sumFirst * sumFirst) * (count * sumSquaresSecond - sumSecond * sumSecond));
        if (denominator != 0d)
        {
            return (count * sumProducts - sumFirst * sumSecond) / denominator;
        }
        // A zero denominator, which occurs when either series is constant, returns an error value.
        return ErrorValue2.DivisionByZero;
    }

    /// <summary>
    /// Determinant by Gaussian elimination; the given matrix is modified.
    /// </summary>
    internal static double DeterminantOfMatrix(double[][] matrix)
    {
        double determinant = 1d;
        double factor = 0d;
        int size = matrix[0].Length;
        // Eliminates below each of the first n - 1 pivots. The last diagonal needs no work below
        // it.
        for (int step = 0; step < matrix[0].Length - 1; step++)
        {
            // For a zero pivot, the method finds the first later row with a nonzero entry in this
            // column.
            if (matrix[step][step] == 0d)
            {
                int swapRow = -1;
                for (int row = step + 1; row < size; row++)
                {
                    if (matrix[row][step] != 0d)
                    {
                        swapRow = row;
                        break;
                    }
                }
                // If no row below has a nonzero entry, the column is zero from the diagonal down,
                // so the determinant is 0.
                if (swapRow == -1)
                {
                    return 0d;
                }
                // Subtracting another row leaves the determinant unchanged, whereas a swap would
                // flip its sign. The pivot becomes 0 minus a nonzero value, so it is now nonzero.
                for (int col = step; col < matrix[0].Length; col++)
                {
                    matrix[step][col] = matrix[step][col] - matrix[swapRow][col];
                }
            }

            for (int row = step + 1; row < matrix.Length; row++)
            {
                factor = matrix[row][step] / matrix[step][step];
                // The entry is written as an exact zero instead of being computed, which avoids
                // rounding residue.
                matrix[row][step] = 0d;
                for (int col = step + 1; col < matrix[0].Length; col++)
                {
                    matrix[row][col] = matrix[row][col] - factor * matrix[step][col];
                }
            }
        }

        // The matrix is now upper triangular, so the determinant is the product of the diagonal.
        // For [[0, 1], [2, 3]], row 0 becomes [-2, -2], row 1 becomes [0, 1], and the result is
        // -2.
        for (int index = 0; index < matrix.Length; index++)
        {
            determinant *= matrix[index][index];
        }
        return determinant;
    }
}
