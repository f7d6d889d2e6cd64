/*
 * Implements spreadsheet-style sums over argument text: a conditional sum with an optional
 * separate sum range, a sum of element-wise products, a sum of squares, and three sums over paired
 * ranges. Each method splits its text with SplitArguments, turns ranges into cell references with
 * ExpandRangeReferences or walks the range corners directly, resolves each cell through
 * EvaluateToken or GetCellValue, and parses the value as a double. Argument-count and size
 * problems come back as strings from ErrorMessages rather than exceptions. Every total is returned
 * through double.ToString(), so it is formatted in the current culture.
 */
using System;
using System.Globalization;
using MellaRio.Calculation;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class FormulaEvaluator : IDisposable {
    /// <summary>
    /// The first argument is the range the criterion is tested on, the second is the criterion and
    /// the optional third is the range whose values are summed. The mode character c picks the
    /// test: 'e' compares text for equality, and the other modes compare numbers.
    /// </summary>
    public string SumRange(string A_0) {
        int num26 = 11;
        string[] array = SplitArguments(A_0);
        int num = array.GetLength(0);
        if (num != 2 && num != 3) {
            return ErrorMessages[CurrentIndex2];
        }
        string text = array[0];
        string text2 = array[1];
        if (text2.Length < 1) {
            return CellsColor.b("", num26);
        }
        char c = 'e';
        // A criterion that neither opens with the delimiter nor starts with a character from the
        // CellsColor.b string is treated as a reference or expression and evaluated first.
        if (text2[0] != Delimiter[0] && CellsColor.b("", num26).IndexOf(text2[0]) == -1) {
            text2 = EvaluateToken(text2);
        }
        // num2 is 1 for a delimited criterion, so each Substring below drops both the opening and
        // the closing character. For example, a length-5 delimited criterion with a two-character
        // prefix gives Substring(3, 5 - 2 - 2) and keeps only the middle character.
        int num2 = (text2.Length > 0 && text2[0] == Delimiter[0]) ? 1 : 0;
        double num3 = double.MinValue;
        // These prefix tests set the mode. 'j' strips two characters and sums where the value is
        // at least the number, 'k' strips two and tests at most, 'l' strips one and tests less
        // than, and 'g' strips one and tests greater than. The last branch strips one character
        // and keeps equality mode 'e'.
        if (text2.Substring(num2).StartsWith(CellsColor.b("", num26))) {
            text2 = text2.Substring(num2 + 2, text2.Length - 2 - 2 * num2);
            c = 'j';
        } else if (text2.Substring(num2).StartsWith(CellsColor.b("", num26))) {
            text2 = text2.Substring(num2 + 2, text2.Length - 2 - 2 * num2);
            c = 'k';
        } else if (text2.Substring(num2).StartsWith(CellsColor.b("", num26))) {
            text2 = text2.Substring(num2 + 1, text2.Length - 1 - 2 * num2);
            c = 'l';
        } else if (text2.Substring(num2).StartsWith(CellsColor.b("", num26))) {
            text2 = text2.Substring(num2 + 1, text2.Length - 1 - 2 * num2);
            c = 'g';
        } else if (text2.Substring(num2).StartsWith(CellsColor.b("", num26))) {
            text2 = text2.Substring(num2 + 1, text2.Length - 1 - 2 * num2);
        }
        text2 = text2.Replace(Delimiter, "");
        // If the parse fails, TryParse sets num3 to 0, so the numeric modes then compare against
        // zero and not against double.MinValue.
        double.TryParse(text2, out num3);
        // With only two arguments, the criterion range is also the range that is summed.
        string text3 = (num == 2) ? text : array[2];
        string[] array2 = ExpandRangeReferences(text);
        string[] array3 = ExpandRangeReferences(text3);
        int num4 = array2.GetLength(0);
        // When the sum range has fewer cells than the criterion range, its end corner is moved so
        // the counts match. For example, with A1:A5 against B1:B3, the rows differ, so num8
        // becomes 3 + 2 and the range is rebuilt as B1:B5. A single-row range grows its end column
        // instead.
        if (num4 > array3.GetLength(0)) {
            int num5 = text3.IndexOf(':');
            if (num5 > -1) {
                int num6 = ParseIndex(text3.Substring(0, num5));
                int num7 = ColumnLetterToNumber(text3.Substring(0, num5));
                int num8 = ParseIndex(text3.Substring(num5 + 1));
                int num9 = ColumnLetterToNumber(text3.Substring(num5 + 1));
                if (num6 == num8) {
                    if (num7 != num9) {
                        num9 += num4 - array3.GetLength(0);
                    }
                } else {
                    num8 += num4 - array3.GetLength(0);
                }
                // The end corner is rebuilt as a column label followed by the row number.
                text3 = text3.Substring(0, num5 + 1) + GridBounds.ToColumnLabel(num9) + num8.ToString();
                array3 = ExpandRangeReferences(text3);
            }
        }
        double num17 = 0.0;
        switch (c) {
        case 'e':
            for (int i = 0; i < num4; i++) {
                string text4 = EvaluateToken(array2[i]);
                // The match is done on text once delimiters are removed from the cell value, so a
                // cell holding a number matches only if it is written exactly like the criterion.
                if (text4.Replace(Delimiter, "") != text2) {
                    continue;
                }
                string text5 = EvaluateToken(array3[i]);
                if (double.TryParse(text5, NumberStyles.Any, null, out var result)) {
                    num17 += result;
                }
            }
            break;
        case 'g':
            for (int j = 0; j < num4; j++) {
                string text6 = EvaluateToken(array2[j]);
                // Criterion cells that are not numeric are skipped. A sum cell is added only when
                // it parses as a number.
                if (!double.TryParse(text6, out var result2) || !(result2 > num3)) {
                    continue;
                }
                string text7 = EvaluateToken(array3[j]);
                if (double.TryParse(text7, NumberStyles.Any, null, out var result3)) {
                    num17 += result3;
                }
            }
            break;
        case 'j':
            for (int k = 0; k < num4; k++) {
                string text8 = EvaluateToken(array2[k]);
                if (!double.TryParse(text8, out var result4) || !(result4 >= num3)) {
                    continue;
                }
                string text9 = EvaluateToken(array3[k]);
                if (double.TryParse(text9, out var result5)) {
                    num17 += result5;
                }
            }
            break;
        case 'k':
            for (int l = 0; l < num4; l++) {
                string text10 = EvaluateToken(array2[l]);
                if (!double.TryParse(text10, out var result6) || !(result6 <= num3)) {
                    continue;
                }
                string text11 = EvaluateToken(array3[l]);
                if (double.TryParse(text11, NumberStyles.Any, null, out var result7)) {
                    num17 += result7;
                }
            }
            break;
        case 'l':
            for (int m = 0; m < num4; m++) {
                string text12 = EvaluateToken(array2[m]);
                if (!double.TryParse(text12, out var result8) || !(result8 < num3)) {
                    continue;
                }
                string text13 = EvaluateToken(array3[m]);
                if (double.TryParse(text13, NumberStyles.Any, null, out var result9)) {
                    num17 += result9;
                }
            }
            break;
        }
        return num17.ToString();
    }
    /// <summary>
    /// Each range argument is multiplied into one product array cell by cell, and the products are
    /// then added up.
    /// </summary>
    public string SumProduct(string A_0) {
        double num = 0.0;
        int num2 = 0;
        double[] array = null;
        this.UnquoteText(ref A_0);
        string[] array3 = SplitArguments(A_0);
        string[] array2 = array3;
        for (int num9 = 0; num9 < array2.Length; num9++) {
            string text = array2[num9];
            // The loop stops at the first argument that has no colon, so no argument after it is
            // used.
            if (text.IndexOf(':') <= -1) {
                break;
            }
            int num3 = text.IndexOf(CellsColor.b("", 5));
            int num4 = ParseIndex(text.Substring(0, num3));
            int num5 = ColumnLetterToNumber(text.Substring(0, num3));
            int num6 = ParseIndex(text.Substring(num3 + 1));
            int num7 = ColumnLetterToNumber(text.Substring(num3 + 1));
            // The first range sets the size of the product array. For example, A1:B2 gives
            // (2-1+1)*(2-1+1) = 4 slots, each starting at 1.0 so the first multiply just copies
            // that range in.
            if (array == null) {
                num2 = (num6 - num4 + 1) * (num7 - num5 + 1);
                array = new double[num2];
                for (int i = 0; i < num2; i++) {
                    array[i] = 1.0;
                }
            }
            FormulaCache formulaCache = GetThreadContext(formulaEngine);
            string text4 = QuoteSheetName(text);
            // A range whose QuoteSheetName result is empty is read from the current engine. Any
            // other range is read from the engine stored under that name in the thread's
            // FormulaCache.
            IFormulaEngine engine = (text4 == null || text4.Length == 0) ? formulaEngine : (IFormulaEngine)formulaCache.kcb[text4];
            int num8 = 0;
            // Rows are walked in the outer loop and columns in the inner one, so slot num8 refers
            // to the same relative cell in every range.
            for (int j = num4; j <= num6; j++) {
                for (int k = num5; k <= num7; k++) {
                    string text3 = GetCellValue(engine, j, k);
                    text3 = text3.Replace(Delimiter, "");
                    if (double.TryParse(text3, NumberStyles.Any, null, out var result)) {
                        array[num8] *= result;
                    } else {
                        // A cell that is not numeric sets its whole product slot to zero, whatever
                        // the other ranges hold.
                        array[num8] = 0.0;
                    }
                    num8++;
                }
            }
        }
        // If no argument had a colon, num2 is still 0 and the result is "0".
        for (int num11 = 0; num11 < num2; num11++) {
            num += array[num11];
        }
        return num.ToString();
    }
    public string SumOfSquares(string A_0) {
        double num3 = 0.0;
        // These styles accept signs, decimals, thousands separators and exponents, but not
        // currency symbols or parentheses.
        NumberStyles styles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent;
        this.UnquoteText(ref A_0);
        string[] array = SplitArguments(A_0);
        string[] array2 = array;
        for (int num = 0; num < array2.Length; num++) {
            string text4 = array2[num];
            string text2;
            if (text4.IndexOf(':') > -1) {
                string[] array3 = ExpandRangeReferences(text4);
                for (int i = 0; i < array3.Length; i++) {
                    string text5 = array3[i];
                    try {
                        text2 = EvaluateToken(text5);
                    } catch (Exception ex) {
                        // When an evaluation throws, the stored last error is rethrown if
                        // ThrowOnError is set and one exists. Otherwise the exception message
                        // becomes the function's result and the loop stops.
                        if (ThrowOnError && GetLastError() != null) {
                            throw GetLastError();
                        }
                        return ex.Message;
                    }
                    // Empty or non-numeric values add nothing. For example, the values 3 and -4
                    // give 9 + 16 = 25.
                    if (text2.Length > 0 && double.TryParse(text2, styles, null, out var result)) {
                        num3 += result * result;
                    }
                }
                continue;
            }
            try {
                text2 = EvaluateToken(text4);
            } catch (Exception ex2) {
                if (ThrowOnError && GetLastError() != null) {
                    throw GetLastError();
                }
                return ex2.Message;
            }
            if (text2.Length > 0 && double.TryParse(text2, styles, null, out var result2)) {
                num3 += result2 * result2;
            }
        }
        return num3.ToString();
    }
    public string SumX2MinusY2(string A_0) {
        double num = 0.0;
        string[] array = SplitArguments(A_0);
        int num2 = array.GetLength(0);
        // Exactly two arguments are required, and both must expand to the same number of cells;
        // otherwise an error string from ErrorMessages is returned.
        if (num2 != 2) {
            return ErrorMessages[ErrorIndex2];
        }
        string text = array[0];
        string text2 = array[1];
        string[] array3 = ExpandRangeReferences(text);
        string[] array4 = ExpandRangeReferences(text2);
        int num9 = array3.GetLength(0);
        if (num9 != array4.GetLength(0)) {
            return ErrorMessages[ValueErrorIndex];
        }
        for (int num5 = 0; num5 < num9; num5++) {
            // A pair is skipped when either side does not parse, and the second cell is only
            // evaluated when the first one parsed. For example, x = 3 and y = 2 add 9 - 4 = 5.
            if (!double.TryParse(EvaluateToken(array3[num5]), NumberStyles.Any, null, out var result)) {
                continue;
            }
            if (!double.TryParse(EvaluateToken(array4[num5]), NumberStyles.Any, null, out var result2)) {
                continue;
            }
            num += result * result - result2 * result2;
        }
        return num.ToString();
    }
    public string SumX2PlusY2(string A_0) {
        double num = 0.0;
        string[] array = SplitArguments(A_0);
        int num2 = array.GetLength(0);
        if (num2 != 2) {
            return ErrorMessages[ErrorIndex2];
        }
        string text = array[0];
        string text2 = array[1];
        string[] array3 = ExpandRangeReferences(text);
        string[] array4 = ExpandRangeReferences(text2);
        int num9 = array3.GetLength(0);
        if (num9 != array4.GetLength(0)) {
            return ErrorMessages[ValueErrorIndex];
        }
        // For example, x = 3 and y = 2 add 9 + 4 = 13. Pairs where either value does not parse are
        // skipped, as in SumX2MinusY2.
        for (int num5 = 0; num5 < num9; num5++) {
            if (!double.TryParse(EvaluateToken(array3[num5]), NumberStyles.Any, null, out var result)) {
                continue;
            }
            if (!double.TryParse(EvaluateToken(array4[num5]), NumberStyles.Any, null, out var result2)) {
                continue;
            }
            num += result * result + result2 * result2;
        }
        return num.ToString();
    }
    public string SumXMinusYSquared(string A_0) {
        double num = 0.0;
        string[] array = SplitArguments(A_0);
        int num2 = array.GetLength(0);
        if (num2 != 2) {
            return ErrorMessages[ErrorIndex2];
        }
        string text = array[0];
        string text2 = array[1];
        string[] array3 = ExpandRangeReferences(text);
        string[] array4 = ExpandRangeReferences(text2);
        int num9 = array3.GetLength(0);
        if (num9 != array4.GetLength(0)) {
            return ErrorMessages[ValueErrorIndex];
        }
        for (int num5 = 0; num5 < num9; num5++) {
            if (!double.TryParse(EvaluateToken(array3[num5]), NumberStyles.Any, null, out var result)) {
                continue;
            }
            if (!double.TryParse(EvaluateToken(array4[num5]), NumberStyles.Any, null, out var result2)) {
                continue;
            }
            // For example, x = 3 and y = 2 add (3 - 2)^2 = 1. Math.Pow gives the same result for
            // both orders of subtraction.
            num += Math.Pow(result - result2, 2.0);
        }
        return num.ToString();
    }
}
