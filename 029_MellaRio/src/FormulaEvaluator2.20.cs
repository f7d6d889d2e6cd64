/*
 * Numerical helpers for distribution formulas, plus scanners that find separators, brackets and
 * 'q' markers in formula text while skipping nested content. IntegrateRomberg and
 * IntegrateAdaptiveSimpson are composite Simpson integrators. SolveBisection and SolveForBound
 * call them repeatedly, moving a bound until the integral matches a target probability. LogGamma
 * feeds both the F scale constant and GammaDensity. FormatRange maps a one-row or one-column range
 * onto the current cell's row or column.
 */
using System;

internal partial class FormulaEvaluator2 : IDisposable
{
    private double IntegrateRomberg(double upperLimit, int numeratorDegrees, int denominatorDegrees)
    {
        // Starts with 32-interval Simpson. Each pass doubles the intervals, up to 10 times, so at
        // most 32768 intervals are used.
        int intervals = 32;
        double lowerBound = 0d;
        double upperBound = upperLimit;
        double step = (upperBound - lowerBound) / intervals;
        double weight = step / 3d;
        // The endpoint samples never change, so they are taken once and reused by every
        // refinement.
        double endPoints = FDistributionDensity(lowerBound, numeratorDegrees, denominatorDegrees) + FDistributionDensity(upperBound, numeratorDegrees, denominatorDegrees);
        double oddSum = 0d;

        for (int index = 1; index < intervals; index += 2)
        {
            oddSum += 4d * FDistributionDensity(lowerBound + index * step, numeratorDegrees, denominatorDegrees);
        }

        double evenSum = 0d;
        for (int index = 2; index < intervals; index += 2)
        {
            evenSum += 2d * FDistributionDensity(lowerBound + index * step, numeratorDegrees, denominatorDegrees);
        }

        double value = weight * (endPoints + evenSum + oddSum);
        double previousValue = value;
        double tolerance = 1e-07;
        int iteration = 0;

        while (iteration < 10)
        {
            intervals *= 2;
            // After doubling, every old sample becomes an even point. The old odd sum carries
            // weight 4 and even points need weight 2, so half of it moves into evenSum and only
            // the new midpoints must be sampled.
            evenSum += oddSum / 2d;
            oddSum = 0d;
            step = (upperBound - lowerBound) / intervals;

            // Only odd indices are new midpoints; even indices were sampled in earlier passes.
            for (int index = 0; index < intervals; index++)
            {
                if (index % 2 == 1)
                {
                    double sample = FDistributionDensity(lowerBound + step * index, numeratorDegrees, denominatorDegrees);
                    oddSum += sample;
                }
            }

            oddSum = 4d * oddSum;
            weight = step / 3d;
            value = weight * (endPoints + evenSum + oddSum);

            // Stops on a relative change below 1e-7 between successive refinements.
            if (Math.Abs((value - previousValue) / previousValue) < tolerance)
            {
                break;
            }

            previousValue = value;
            iteration++;
        }

        return value;
    }

    /// <summary>
    /// Returns the first match of value that is preceded by a character from GetListKey(), or -1 if
    /// no match qualifies.
    /// </summary>
    private int IndexOfUnquoted(ref string text, string value, int startIndex)
    {
        int position = text.IndexOf(value, startIndex);
        // A match at index 0 has no preceding character, so it is returned as is, as is -1 for no
        // match at all.
        if (position <= 0)
        {
            return position;
        }
        while (position > -1)
        {
            if (this.GetListKey().IndexOf(text[position - 1]) != -1)
            {
                return position;
            }
            position = text.IndexOf(value, position + 1);
        }
        return position;
    }

    private int FindLastSeparator(string text)
    {
        int result = -1;
        if (text.IndexOf('\u0092') <= -1)
        {
            return result;
        }
        int depth = 0;
        int position = text.Length - 1;
        while (position >= 0)
        {
            if (text[position] == CloseBracket)
            {
                depth--;
            }
            else if (text[position] == OpenBracket)
            {
                depth++;
            }
            else if (text[position] == '\u0092' && depth == 0)
            {
                result = position;
                break;
            }
            position--;
        }
        return result;
    }

    /// <summary>
    /// Scanning backwards, isOpen is true once an open bracket has been passed with no close
    /// bracket since. The result is the rightmost 'q' with an open bracket to its right, as in
    /// "q(x)", which yields 0.
    /// </summary>
    private int LastIndexOfClosingQuote(string text)
    {
        int result = -1;
        bool isOpen = false;
        int position = text.Length - 1;
        while (position > -1)
        {
            // The 'q' test runs before the bracket test, so the character at the current position
            // does not affect its own match.
            if (text[position] == 'q' && isOpen)
            {
                result = position;
                break;
            }
            if (text[position] == OpenBracket)
            {
                isOpen = true;
            }
            else if (text[position] == CloseBracket)
            {
                isOpen = false;
            }
            position--;
        }
        return result;
    }

    /// <summary>
    /// Advances position to the next list separator that is not inside a 'q'…close-bracket span. It
    /// returns true with position on that separator, or false with position at text.Length.
    /// </summary>
    private bool MatchQuotedSegment(string text, ref int position)
    {
        int depth = 0;
        bool found = false;
        while (!found && position < text.Length)
        {
            if (text[position] == 'q')
            {
                depth++;
            }
            else if (text[position] == CloseBracket)
            {
                depth--;
            }
            else if (depth == 0 && text[position] == this.GetListSeparator())
            {
                found = true;
                // The decrement offsets the trailing increment, so position ends on the separator
                // itself.
                position--;
            }
            position++;
        }
        return found;
    }

    private int IndexOfFirstSeparator(string text)
    {
        int result = -1;
        if (text.IndexOf('\u0092') <= -1)
        {
            return result;
        }
        int depth = 0;
        int position = 0;
        while (position < text.Length)
        {
            if (text[position] == CloseBracket)
            {
                depth--;
            }
            else if (text[position] == OpenBracket)
            {
                depth++;
            }
            else if (text[position] == '\u0092' && depth == 0)
            {
                result = position;
                break;
            }
            position++;
        }
        return result;
    }

    /// <summary>
    /// Advances position to the close bracket that balances the 'q' markers seen so far. Each 'q'
    /// opens a level that one close bracket ends. It returns false with position at text.Length if
    /// no such bracket exists.
    /// </summary>
    private bool MatchQuotedRun(string text, ref int position)
    {
        int depth = 0;
        bool found = false;
        while (!found && position < text.Length)
        {
            if (text[position] == 'q')
            {
                depth++;
            }
            else if (text[position] == CloseBracket)
            {
                if (depth == 0)
                {
                    found = true;
                    position--;
                }
                else
                {
                    depth--;
                }
            }
            position++;
        }
        return found;
    }

    private double SolveBisection(double probability, int numeratorDegrees, int denominatorDegrees)
    {
        // scale is Γ((a+b)/2) / (Γ(a/2)Γ(b/2)) · (a/b)^(a/2), built in log space to avoid
        // overflow. It multiplies the integral of FDistributionDensity.
        double scale = Math.Exp(this.LogGamma((numeratorDegrees + denominatorDegrees) / 2d) - this.LogGamma(numeratorDegrees / 2d) - this.LogGamma(denominatorDegrees / 2d) + numeratorDegrees / 2d * Math.Log((double)numeratorDegrees / (double)denominatorDegrees));
        double estimate = scale;
        double step = estimate / 2d;
        double value = 0d;
        double tolerance = 1e-07;
        int iterations = 100;
        int restarts = 3;

        // Three restarts, each allowing 100 steps. Each restart halves whatever estimate the
        // previous one ended on. The first search therefore starts at scale/2, and -1 is returned
        // if none converges.
        while (restarts > 0)
        {
            restarts--;
            estimate /= 2d;
            step = estimate / 2d;
            iterations = 0;

            while (iterations < 100)
            {
                // The value compared is 1 minus the scaled integral from 0 to estimate, so it
                // falls as estimate grows.
                value = 1d - scale * this.IntegrateRomberg(estimate, numeratorDegrees, denominatorDegrees);
                if (Math.Abs((value - probability) / probability) < tolerance)
                {
                    return estimate;
                }
                // While the value is still above the target, the bound moves right by the current
                // step. Otherwise the step halves and the bound moves left. The step is capped at
                // half the estimate so the bound stays positive.
                if (value > probability)
                {
                    estimate += step;
                }
                else
                {
                    step /= 2d;
                    if (estimate - step < 0d)
                    {
                        step = estimate / 2d;
                    }
                    estimate -= step;
                }
                iterations++;
            }
        }

        return -1d;
    }

    /// <summary>
    /// Gamma density (x/θ)^(k−1)·e^(−x/θ) / (θ·Γ(k)). For example, shape 1, scale 2 and x = 2 give
    /// e^(−1)/2 ≈ 0.184.
    /// </summary>
    private double GammaDensity(double shape, double scale, double x)
    {
        return Math.Pow(x / scale, shape - 1d) * Math.Exp(-x / scale) / (scale * Math.Exp(this.LogGamma(shape)));
    }

    private double IntegrateAdaptiveSimpson(double shape, double scale, double upperLimit)
    {
        // Simpson's rule on [0, upperLimit] with 4 intervals, so h/3 = upperLimit/12. The sample
        // at 0 is never added, so it counts as zero.
        int intervals = 4;
        double step = upperLimit / intervals;
        double weight = upperLimit / 12d;
        double endPoint = this.GammaDensity(shape, scale, upperLimit);
        double oddSum = 4d * (this.GammaDensity(shape, scale, step) + this.GammaDensity(shape, scale, 3d * step));
        double evenSum = 2d * this.GammaDensity(shape, scale, 2d * step);
        double result = weight * (endPoint + evenSum + oddSum);
        double previousResult = result;
        double tolerance = 1e-07;
        int iteration = 0;

        // Same doubling scheme as IntegrateRomberg, but with up to 30 refinements. The weight
        // halves with the step instead of being recomputed.
        while (iteration < 30)
        {
            intervals *= 2;
            evenSum += oddSum / 2d;
            oddSum = 0d;
            step = upperLimit / intervals;

            for (int index = 0; index < intervals; index++)
            {
                if (index % 2 == 1)
                {
                    double sample = this.GammaDensity(shape, scale, step * index);
                    oddSum += sample;
                }
            }

            oddSum = 4d * oddSum;
            weight /= 2d;
            result = weight * (endPoint + evenSum + oddSum);

            if (Math.Abs((result - previousResult) / previousResult) < tolerance)
            {
                break;
            }

            previousResult = result;
            iteration++;
        }

        return result;
    }

    /// <summary>
    /// Finds x where the gamma integral from 0 to x equals probability.
    /// </summary>
    private double SolveForBound(double probability, double shape, double scale)
    {
        double start;
        // The start guess scales |ln(m·p)| by m, the smaller of shape and scale. When the two are
        // equal, the start is the probability itself.
        if (shape > scale)
        {
            start = scale * Math.Abs(Math.Log(scale * probability));
        }
        else
        {
            start = shape * Math.Abs(Math.Log(shape * probability));
        }

        double estimate = start;
        if (shape == scale)
        {
            estimate = probability;
        }

        double step = estimate / 2d;
        double value = 0d;
        double tolerance = 1e-07;
        int iterations = 100;
        int restarts = 3;

        while (restarts > 0)
        {
            restarts--;
            estimate /= 2d;
            step = estimate / 2d;
            iterations = 0;

            while (iterations < 100)
            {
                value = this.IntegrateAdaptiveSimpson(shape, scale, estimate);
                if (Math.Abs((value - probability) / probability) < tolerance)
                {
                    return estimate;
                }
                // This integral rises with the bound, so the search direction is the reverse of
                // SolveBisection's.
                if (value < probability)
                {
                    estimate += step;
                }
                else
                {
                    step /= 2d;
                    if (estimate - step < 0d)
                    {
                        step = estimate / 2d;
                    }
                    estimate -= step;
                }
                iterations++;
            }
        }

        return -1d;
    }

    /// <summary>
    /// Uses Γ(x) = Γ(x+n) / (x(x+1)…(x+n−1)) to lift x to at least 7, where the Stirling series is
    /// accurate. For x = 3, correction is −ln(3·4·5·6) = −ln 360, and the series at 7 gives ln 720,
    /// so the result is ln 2.
    /// </summary>
    private double LogGamma(double value)
    {
        double x = value;
        double correction = 0d;
        if (x < 7d)
        {
            correction = x;
            x++;
            while (x < 7d)
            {
                correction *= x;
                x++;
            }
            correction = -Math.Log(correction);
        }
        double inverseSquare = 1d / (x * x);
        // Stirling series in powers of 1/x², evaluated in nested (Horner) form.
        return correction + (x - 0.5) * Math.Log(x) - x + StirlingCoefficients[0] + (((-StirlingCoefficients[1] * inverseSquare + StirlingCoefficients[2]) * inverseSquare - StirlingCoefficients[3]) * inverseSquare + StirlingCoefficients[4]) / x;
    }

    public int GetPosition()
    {
        return afls;
    }

    /// <summary>
    /// Returns an empty string unless the range is one row or one column that covers the current
    /// cell. cells must hold at least one entry.
    /// </summary>
    private string FormatRange(string range)
    {
        string result = "";
        string[] cells = this.ExpandRange(range);
        int last = cells.Length - 1;
        int firstRow = this.ParseIndex(cells[0]);

        // Single row: if the range spans columns 2..5 of row 3 and the current column is 4, the
        // result is formatted from ToColumnName(4) and row 3.
        if (firstRow == this.ParseIndex(cells[last]))
        {
            int firstColumn = this.ParseColumnIndex(cells[0]);
            int lastColumn = this.ParseColumnIndex(cells[last]);
            int currentColumn = this.ParseColumnIndex(CurrentCellKey);
            if (currentColumn >= firstColumn && currentColumn <= lastColumn)
            {
                result = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), (object)Bounds.ToColumnName(currentColumn), (object)firstRow);
            }
        }
        else
        {
            // Single column: the current row is paired with the range's column when it falls
            // inside the range's rows.
            int column = this.ParseColumnIndex(cells[0]);
            if (column == this.ParseColumnIndex(cells[last]))
            {
                int lastRow = this.ParseIndex(cells[last]);
                int currentRow = this.ParseIndex(CurrentCellKey);
                if (currentRow >= firstRow && currentRow <= lastRow)
                {
                    result = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), (object)Bounds.ToColumnName(column), (object)currentRow);
                }
            }
        }

        return result;
    }
}
