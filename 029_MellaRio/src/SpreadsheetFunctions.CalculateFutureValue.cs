/*
 * Implements spreadsheet-style worksheet functions that each take their whole argument list as one
 * string and return their result as a string. Most methods split the text with SplitDelimitedText
 * and pass each token through ParseCellToken. They then parse numbers with double.TryParse under
 * the current culture. Wrong argument counts or unusable input are reported by returning an entry
 * of the shared afpl array, chosen by ResultIndex, ErrorIndex, EmptyResultIndex or AltLabelIndex.
 * ResolveCellReference swaps the shared afps engine field to read a named sheet and restores it
 * before it returns normally.
 */
using System;
using System.Globalization;

internal partial class SpreadsheetFunctions : IDisposable
{
    public string CalculateFutureValue(string args) {
        string[] parts = SplitDelimitedText(args);
        int count = parts.GetLength(0);
        double rate = 0, periods = 0, payment = 0, presentValue = 0, type = 0, result = 0;
        int index = 0;
        // Accepts three to five arguments; a missing present value or type stays 0, so FV(rate,
        // periods, payment) treats the present value as 0 and payments as due at period end.
        if (count != 3 && count != 4 && count != 5) {
            return afpl[ResultIndex];
        }
        while (index < count) {
            parts[index] = ParseCellToken(parts[index]);
            index++;
        }

        if (double.TryParse(parts[0], NumberStyles.Any, null, out rate) == false) {
            return afpl[ErrorIndex];
        }

        if (double.TryParse(parts[1], NumberStyles.Any, null, out periods) == false) {
            return afpl[ErrorIndex];
        }

        if (double.TryParse(parts[2], NumberStyles.Any, null, out payment) == false) {
            return afpl[ErrorIndex];
        }

        if (count > 3) {
            if (double.TryParse(parts[3], NumberStyles.Any, null, out presentValue) == false) {
                return afpl[ErrorIndex];
            }
        }

        if (count > 4) {
            if (double.TryParse(parts[4], NumberStyles.Any, null, out type) == false) {
                return afpl[ErrorIndex];
            }
        }

        // Any type whose magnitude exceeds 0.5 counts as 1, so 0.7 and -0.6 both become 1 while
        // 0.3 becomes 0.
        if (Math.Abs(type) > 0.5) {
            type = 1;
        } else {
            type = 0;
        }
        double growth = Math.Pow(1 + rate, periods);
        // With rate 0.1, periods 2, payment -100, present value 0 and type 0, growth is 1.21 and
        // the result is -100 * (1 - 1.21) / 0.1 = 210. With type 1, the payment term is scaled by
        // 1.1, giving 231.
        result = payment * (1 + rate * type) * (1 - growth) / rate - presentValue * growth;
        return result.ToString();
    }

    /// <summary>
    /// Despite its name, this evaluates a gamma distribution at value with the given shape and
    /// scale. Unparseable numbers return "0" rather than an afpl error entry.
    /// </summary>
    public string CalculateRate(string args) {
        string[] parts = SplitDelimitedText(args);
        int count = parts.GetLength(0);
        double value = 0;
        double shape = 0;
        double scale = 0;
        double cumulative = 0;
        double result = 0;
        int index = 0;
        if (count != 3 && count != 4) {
            return afpl[ResultIndex];
        }
        while (index < count) {
            parts[index] = ParseCellToken(parts[index]);
            index++;
        }
        if (double.TryParse(parts[0], NumberStyles.Any, null, out value) == false) {
            return result.ToString();
        }
        if (double.TryParse(parts[1], NumberStyles.Any, null, out shape) == false) {
            return result.ToString();
        }
        if (double.TryParse(parts[2], NumberStyles.Any, null, out scale) == false) {
            return result.ToString();
        }
        // The optional fourth argument selects the cumulative form only when it equals TrueText
        // exactly; any other text, or no fourth argument, gives the density.
        if (count != 3) {
            if (parts[3] == TrueText) {
                cumulative = 1;
            } else {
                cumulative = 0;
            }
        }

        if (cumulative == 0) {
            result = this.GammaDensity(shape, scale, value);
        } else {
            result = this.IntegrateGammaDensity(shape, scale, value);
        }
        return result.ToString();
    }

    /// <summary>
    /// Despite its name, this returns the value whose gamma cumulative probability equals the first
    /// argument, found by InvertGammaCdf.
    /// </summary>
    public string CalculateNumberOfPeriods(string args) {
        string[] parts = SplitDelimitedText(args);
        int count = parts.GetLength(0);
        double probability = 0.0;
        double shape = 0.0;
        double scale = 0.0;
        double result = 0.0;
        int index = 0;
        if (count != 3) {
            return afpl[ResultIndex];
        }
        while (index < count) {
            parts[index] = ParseCellToken(parts[index]);
            index++;
        }
        // The probability must lie strictly between 0 and 1. If it or either later number fails,
        // result stays 0 and the check below turns that into the EmptyResultIndex entry.
        if (double.TryParse(parts[0], NumberStyles.Any, null, out probability)
            && probability > 0.0
            && probability < 1.0
            && double.TryParse(parts[1], NumberStyles.Any, null, out shape)
            && double.TryParse(parts[2], NumberStyles.Any, null, out scale)) {
            result = InvertGammaCdf(probability, shape, scale);
        }
        // Non-positive results from InvertGammaCdf are also treated as having no answer.
        if (result <= 0.0) {
            return afpl[EmptyResultIndex];
        }
        return result.ToString();
    }

    public string CalculateTransformedValue(string args) {
        double value = 0;
        if (double.TryParse(ParseCellToken(args), NumberStyles.Any, null, out value) == false) {
            return afpl[ErrorIndex];
        }
        // Written as a negation so that NaN, which fails every comparison, is rejected along with
        // zero and negative values.
        if (!(value > 0)) {
            return afpl[ErrorIndex];
        }
        value = this.LogGamma(value);
        return value.ToString();
    }

    /// <summary>
    /// Multiplies every numeric value and takes the count-th root: the values 2 and 8 give a
    /// product of 16, and its square root is 4.
    /// </summary>
    public string CalculateGeometricMean(string args) {
        double product = 1;
        int count = 0;
        this.UnquoteText(ref args);
        string[] parts = SplitDelimitedText(args);
        for (int partIndex = 0; partIndex < parts.Length; partIndex++) {
            string part = parts[partIndex];
            string text = "";
            double value = 0;
            // A token containing a colon is a range whose cells are expanded by ParseCellRange;
            // otherwise the token is one value.
            if (part.IndexOf(':') > -1) {
                string[] cells = ParseCellRange(part);
                for (int cellIndex = 0; cellIndex < cells.Length; cellIndex++) {
                    string cell = cells[cellIndex];
                    try {
                        text = ParseCellToken(cell);
                    } catch (Exception ex) {
                        // When rethrowErrors is set and LastError has an exception, that exception
                        // is thrown instead of returning the message. Otherwise the caught
                        // exception's message becomes the function's result.
                        if (rethrowErrors) {
                            if (LastError() != null) {
                                throw LastError();
                            }
                        }
                        string message = ex.Message;
                        return message;
                    }
                    // Blank and non-numeric cells are skipped and not counted. Zero is counted and
                    // makes the product 0.
                    if (text.Length <= 0) {
                        continue;
                    }
                    if (double.TryParse(text, NumberStyles.Any, null, out value) == false) {
                        continue;
                    }
                    count += 1;
                    product *= value;
                }
            } else {
                try {
                    text = ParseCellToken(part);
                } catch (Exception ex) {
                    if (rethrowErrors) {
                        if (LastError() != null) {
                            throw LastError();
                        }
                    }
                    string message = ex.Message;
                    return message;
                }
                if (text.Length <= 0) {
                    continue;
                }
                if (double.TryParse(text, NumberStyles.Any, null, out value) == false) {
                    continue;
                }
                count += 1;
                product *= value;
            }
        }

        // With no numeric values the product keeps its start value, so the function returns "1".
        if (count > 0) {
            product = Math.Pow(product, 1d / count);
        }
        return product.ToString();
    }

    /// <summary>
    /// Computes count divided by the sum of reciprocals: the values 1 and 4 give 2 / 1.25 = 1.6.
    /// </summary>
    public string CalculateHarmonicMean(string args) {
        double sum = 0;
        int count = 0;
        this.UnquoteText(ref args);
        string[] parts = SplitDelimitedText(args);
        for (int partIndex = 0; partIndex < parts.Length; partIndex++) {
            string part = parts[partIndex];
            string text = "";
            double value = 0;
            if (part.IndexOf(':') > -1) {
                string[] cells = ParseCellRange(part);
                for (int cellIndex = 0; cellIndex < cells.Length; cellIndex++) {
                    string cell = cells[cellIndex];
                    try {
                        text = ParseCellToken(cell);
                    } catch (Exception ex) {
                        if (rethrowErrors) {
                            if (LastError() != null) {
                                throw LastError();
                            }
                        }
                        string message = ex.Message;
                        return message;
                    }
                    if (text.Length <= 0) {
                        continue;
                    }
                    if (double.TryParse(text, NumberStyles.Any, null, out value) == false) {
                        continue;
                    }
                    // Zeros are skipped entirely, so they neither divide by zero nor add to the
                    // count.
                    if (value == 0) {
                        continue;
                    }
                    count += 1;
                    sum += 1 / value;
                }
            } else {
                try {
                    text = ParseCellToken(part);
                } catch (Exception ex) {
                    if (rethrowErrors) {
                        if (LastError() != null) {
                            throw LastError();
                        }
                    }
                    string message = ex.Message;
                    return message;
                }
                if (text.Length <= 0) {
                    continue;
                }
                if (double.TryParse(text, NumberStyles.Any, null, out value) == false) {
                    continue;
                }
                if (value == 0) {
                    continue;
                }
                count += 1;
                sum += 1 / value;
            }
        }

        // With no usable values, sum stays 0 and "0" is returned.
        if (count > 0) {
            sum = count / sum;
        }
        return sum.ToString();
    }

    /// <summary>
    /// Performs a horizontal lookup. It scans the first row of the range from left to right for the
    /// lookup value, then reads the cell rowOffset rows down in the matching column. Text
    /// comparisons are upper-cased, so matching ignores case.
    /// </summary>
    public string ResolveCellReference(string args) {
        string[] parts = SplitDelimitedText(args);
        string lookupValue = ParseCellToken(parts[0]);
        lookupValue = lookupValue.Replace(afsh, "").ToUpper();
        string rangeText = parts[1].Replace("", "");
        string rowText = ParseCellToken(parts[2]).Replace("", "");
        int rowOffset = 0;
        double number = 0.0;
        bool approximate = false;
        // A row offset that is not a number yields an empty result before any engine is swapped. A
        // fractional offset is truncated by the int cast.
        if (double.TryParse(rowText, NumberStyles.Any, null, out number) == false) {
            return "";
        }
        rowOffset = (int)number;
        // Approximate matching is the default and is turned off only by a fourth argument that
        // does not equal TrueText.
        approximate = true;
        if (parts.GetLength(0) == 4) {
            approximate = ParseCellToken(parts[3]) == TrueText;
        }
        bool numericLookup;
        // A numeric comparison is used only in approximate mode and only when the lookup value
        // itself parses as a number. Otherwise cells are compared as strings.
        if (approximate) {
            numericLookup = double.TryParse(lookupValue, NumberStyles.Any, null, out number);
        } else {
            numericLookup = false;
        }
        int separatorIndex = rangeText.IndexOf("");
        if (separatorIndex == -1) {
            rangeText = rangeText + "" + rangeText;
            separatorIndex = rangeText.IndexOf("");
        }
        // A '!' in the range start marks a sheet prefix. Everything up to and including the last
        // '!' is the key into context.enginesByName, and afps is switched to that engine for the
        // reads below.
        int sheetIndex = rangeText.Substring(0, separatorIndex).LastIndexOf('!');
        MellaRio.Calculation.IFormulaEngine savedEngine = afps;
        CalculationContext context = GetCacheForEngine(afps);
        if (sheetIndex > -1) {
            afps = (MellaRio.Calculation.IFormulaEngine)context.enginesByName[rangeText.Substring(0, sheetIndex + 1)];
        }
        int firstRow = ParseIndexSuffix(rangeText.Substring(0, separatorIndex));
        int firstColumn = ParseColumnIndex(rangeText.Substring(0, separatorIndex));
        ParseIndexSuffix(rangeText.Substring(separatorIndex + 1));
        int lastColumn = ParseColumnIndex(rangeText.Substring(separatorIndex + 1));
        string result = "";
        int matchColumn = firstColumn;
        string cellText = "";
        double cellNumber = 0;
        int column = firstColumn;
        bool passed;
        // An exact match stops the scan at once. In approximate mode the scan also stops at the
        // first cell that sorts after the lookup value, leaving matchColumn on the previous
        // column. So with first-row cells 10, 20, 30 and lookup 25, the scan stops at 30 and
        // returns the column holding 20.
        while (column <= lastColumn) {
            cellText = this.EvaluateCell(afps, firstRow, column).ToString().ToUpper().Replace("", "");
            if (cellText == lookupValue) {
                matchColumn = column;
                break;
            }
            if (approximate) {
                if (numericLookup) {
                    if (double.TryParse(cellText, NumberStyles.Any, null, out cellNumber)) {
                        // In numeric mode a cell that does not parse never stops the scan. It
                        // becomes the new candidate column.
                        passed = cellNumber.CompareTo(number) > 0;
                    } else {
                        passed = false;
                    }
                } else {
                    passed = cellText.CompareTo(lookupValue) > 0;
                }
                if (passed) {
                    break;
                }
            }
            matchColumn = column;
            column++;
        }
        // In exact mode, reaching the end without a match leaves cellText unequal to the lookup
        // value, so the result is empty.
        if (approximate || cellText == lookupValue) {
            // The offset is one-based from the first row: rowOffset 3 with firstRow 2 reads row 4,
            // and rowOffset 1 reads the first row itself.
            result = this.EvaluateCell(afps, rowOffset + firstRow - 1, matchColumn).ToString();
            if (result.Length > 0 && result[0] == MellaRio.Calculation.FormulaEngine.FormulaCharacter) {
                result = PrepareFormulaText(result);
            }
            number = 0;
            // Non-empty results that are not numbers and do not already start with afsh[0] are
            // wrapped in afsh on both sides, so callers can tell text from numbers.
            if (result.Length > 0 && result[0] != afsh[0]
                && double.TryParse(result, NumberStyles.Any, null, out number) == false) {
                result = afsh + result + afsh;
            }
        } else {
            result = "";
        }
        // Restores the engine saved before the sheet switch, so afps is unchanged once this method
        // returns.
        afps = savedEngine;
        return result;
    }

    /// <summary>
    /// Returns the hour (0 to 23) of a time given as text or as a serial number.
    /// </summary>
    public string GetHour(string args) {
        DateTime time = DateTime.Now;
        args = ParseCellToken(args);
        // Text containing afsh has it stripped and must parse as a date. Here a parse failure
        // throws out of the method instead of falling back.
        if (args.IndexOf(afsh) > -1) {
            args = args.Replace(afsh, "");
            time = DateTime.Parse(args);
        } else {
            try {
                time = DateTime.Parse(args);
            } catch {
                double serial = 0;
                // Unquoted text that does not parse as a date is tried as an OLE Automation
                // serial, whose fraction is the time of day: 0.75 gives 18:00 and so "18". If
                // neither parse succeeds, the current time's hour is returned.
                if (double.TryParse(args, NumberStyles.Any, null, out serial)) {
                    time = DateTime.FromOADate(serial);
                }
            }
        }

        return time.Hour.ToString();
    }

    /// <summary>
    /// Returns a ratio of three Combination results built from the sample and population counts.
    /// This has the shape of a hypergeometric probability.
    /// </summary>
    public string CalculateCombinedWeight(string args) {
        string[] parts = SplitDelimitedText(args);
        int count = parts.GetLength(0);
        double sampleSuccessesValue = 0;
        double sampleSizeValue = 0;
        double populationSuccessesValue = 0;
        double populationSizeValue = 0;
        double result = 0;
        int index = 0;
        int sampleSuccesses = 0;
        int sampleSize = 0;
        int populationSuccesses = 0;
        int populationSize = 0;
        if (count != 4) {
            return afpl[ResultIndex];
        }
        while (index < count) {
            parts[index] = ParseCellToken(parts[index]);
            index++;
        }
        // NumberStyles.Integer rejects decimals and thousands separators, so an argument such as
        // "2.5" makes the function return "0".
        if (double.TryParse(parts[0], NumberStyles.Integer, null, out sampleSuccessesValue) == false) {
            return result.ToString();
        }
        if (double.TryParse(parts[1], NumberStyles.Integer, null, out sampleSizeValue) == false) {
            return result.ToString();
        }
        if (double.TryParse(parts[2], NumberStyles.Integer, null, out populationSuccessesValue) == false) {
            return result.ToString();
        }
        if (double.TryParse(parts[3], NumberStyles.Integer, null, out populationSizeValue) == false) {
            return result.ToString();
        }

        sampleSuccesses = (int)sampleSuccessesValue;
        sampleSize = (int)sampleSizeValue;
        populationSuccesses = (int)populationSuccessesValue;
        populationSize = (int)populationSizeValue;
        // The counts must be consistent: sampleSuccesses between 0 and sampleSize,
        // populationSuccesses between 0 and populationSize, sampleSuccesses no greater than
        // populationSuccesses, and sampleSize no greater than populationSize. Any violation
        // returns the AltLabelIndex entry.
        if (sampleSuccesses < 0) {
            return afpl[AltLabelIndex];
        }
        if (sampleSize < sampleSuccesses) {
            return afpl[AltLabelIndex];
        }
        if (populationSuccesses < 0) {
            return afpl[AltLabelIndex];
        }
        if (populationSize < populationSuccesses) {
            return afpl[AltLabelIndex];
        }
        if (sampleSuccesses > populationSuccesses) {
            return afpl[AltLabelIndex];
        }
        if (sampleSize <= populationSize) {
            result = this.Combination(sampleSuccesses, populationSuccesses)
                * this.Combination(sampleSize - sampleSuccesses, populationSize - populationSuccesses)
                / this.Combination(sampleSize, populationSize);
        } else {
            return afpl[AltLabelIndex];
        }
        return result.ToString();
    }
}
