/*
 * Implements several worksheet functions as methods of the formula evaluator: a remainder that
 * follows the divisor's sign, rounding to a multiple, per-value text measures over scalars and 2-D
 * arrays, and left, right and middle substring extraction. Each method receives a function-call
 * node and the cell being computed. It checks the argument count, evaluates each argument node
 * with Evaluate against that same cell, and normalizes results through CellValueHelpers using a
 * setting from the workbook model in Context2. A missing argument list or a wrong count throws a
 * RecordException whose message joins text from the cell's workbook with the cell address, while
 * bad values come back as ErrorValue2 results instead of being thrown. When the bool parameter is
 * true, the text methods hand the work to TextFunctions instead of the plain string logic.
 */
using System;

internal partial class FormulaEvaluator3 {
    /// <summary>
    /// Returns a remainder whose sign follows the divisor. For 7 and -3, C# % gives 1, the signs
    /// differ, so 1 + -3 = -2 is returned.
    /// </summary>
    private object Mod(FormulaNode2 A_0, Cell3 A_1) {
        if (A_0.pdj() == null) {
            throw new RecordException((ErrorCode)5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + A_1.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + A_1.Address());
        }

        if (A_0.pdj().Count == 2) {
            var arg1 = (FormulaNode2)A_0.pdj()[0];
            object l1 = Evaluate(arg1, A_1);
            var arg2 = (FormulaNode2)A_0.pdj()[1];
            object l2 = Evaluate(arg2, A_1);
            // An empty divisor gives ErrorValue2 0, the same result as a zero divisor below, and
            // an empty dividend gives 0.0. Both checks run before any conversion.
            if (l2 == null) return (ErrorValue2)0;
            if (l1 == null) return 0.0;
            // Both values are normalized before the type checks. Anything still not a double is
            // returned unchanged as the result, with the dividend checked first.
            l1 = CellValueHelpers.FormatCellText(l1, Context2.BookModel().xga());
            l2 = CellValueHelpers.FormatCellText(l2, Context2.BookModel().xga());
            if (!(l1 is double)) return l1;
            if (!(l2 is double)) return l2;
            var l1_d = (double)l1;
            var l2_d = (double)l2;
            // double.Epsilon is the smallest positive double, so these tests are true only for
            // exact zero.
            if (Math.Abs(l2_d) < double.Epsilon) return (ErrorValue2)0;
            if (Math.Abs(l1_d) < double.Epsilon) return 0.0;
            var l3_d = l1_d % l2_d;
            // A zero remainder returns 0.0 so the sign adjustment cannot turn it into the divisor:
            // 6 and -3 give 0, not -3.
            if (l3_d == 0) return 0.0;
            if (Math.Sign(l1_d) == Math.Sign(l2_d)) return l3_d;
            else l3_d += l2_d;
            return l3_d;
        } else {
            throw new RecordException((ErrorCode)5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + A_1.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + A_1.Address());
        }
    }
    /// <summary>
    /// Rounds the first value to the nearest multiple of the second. For 10 and 3, 10/3 + 0.5 =
    /// 3.83 truncates to 3, which gives 9.
    /// </summary>
    private object MRound(FormulaNode2 A_0, Cell3 A_1) {
        if (A_0.pdj() == null) {
            throw new RecordException((ErrorCode)5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + A_1.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + A_1.Address());
        }

        if (A_0.pdj().Count == 2) {
            var arg1 = (FormulaNode2)A_0.pdj()[0];
            object l1 = Evaluate(arg1, A_1);
            l1 = CellValueHelpers.FormatCellText(l1, Context2.BookModel().xga());
            if (l1 is ErrorValue2) return l1;
            var arg2 = (FormulaNode2)A_0.pdj()[1];
            object l2 = CellValueHelpers.FormatCellText(Evaluate(arg2, A_1), Context2.BookModel().xga());
            if (l2 is ErrorValue2) return l2;
            var l1_d = (double)l1;
            var l2_d = (double)l2;
            // A zero value or a zero multiple returns 0 before the division is reached.
            if (l1_d == 0) return 0.0;
            if (l2_d == 0) return 0.0;
            // Opposite signs give ErrorValue2 5. Past this check the quotient is never negative,
            // so adding 0.5 and truncating rounds halves away from zero: -7.5 and -5 give 1.5 +
            // 0.5 = 2, so the result is -10.
            if (l1_d * l2_d < 0) return (ErrorValue2)5;
            int l3 = (int)(l1_d / l2_d + 0.5);
            return l2_d * l3;
        } else {
            throw new RecordException((ErrorCode)5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + A_1.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + A_1.Address());
        }
    }
    /// <summary>
    /// A new ReferenceEvaluator is built on every call, with this evaluator and Context2 passed in.
    /// </summary>
    private object EvaluateReference(FormulaNode2 A_0, Cell3 A_1) {
        ReferenceEvaluator l2 = new ReferenceEvaluator(this, Context2);
        return l2.fmy(A_0, A_1);
    }
    /// <summary>
    /// Maps one argument to a number for each value. With A_2 set the number comes from
    /// TextFunctions.ajrs on the value's text, otherwise it is the text's character count.
    /// </summary>
    private object ToNumberArray(FormulaNode2 A_0, Cell3 A_1, bool A_2) {
        if (A_0.pdj() == null) {
            throw new RecordException((ErrorCode)5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + A_1.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + A_1.Address());
        }

        if (A_0.pdj().Count == 1) {
            var arg = (FormulaNode2)A_0.pdj()[0];
            object l1 = Evaluate(arg, A_1);
            if (l1 == null) return 0.0;
            if (l1 is ErrorValue2) return l1;
            // An array result is read as an array of rows, each row itself an array, and is mapped
            // into a jagged array of the same shape. A null row stays null and a null cell becomes
            // 0, so a row {"ab", null} with A_2 false maps to {2.0, 0.0}.
            if (l1 is System.Array) {
                var l1_2d = (System.Array)l1;
                var l2_2d = new object[l1_2d.Length][];
                for (int ll1 = 0; ll1 < l1_2d.Length; ++ll1) {
                    var l2_d = (System.Array)l1_2d.GetValue(ll1);
                    if (l2_d == null) continue;
                    l2_2d[ll1] = new object[l2_d.Length];
                    for (int ll2 = 0; ll2 < l2_d.Length; ++ll2) {
                        object l3 = l2_d.GetValue(ll2);
                        if (l3 == null) {
                            l2_2d[ll1][ll2] = 0.0;
                        } else {
                            string l3s = l3.ToString();
                            if (A_2)
                                l2_2d[ll1][ll2] = (double)TextFunctions.ajrs(l3s);
                            else
                                l2_2d[ll1][ll2] = (double)l3s.Length;
                        }
                    }
                }
                return l2_2d;
            }
            // A date is first converted by DateConverter.asia with the workbook setting, so the
            // measure applies to the converted value's text and not to DateTime.ToString().
            if (l1 is DateTime) {
                l1 = DateConverter.asia((DateTime)l1, Context2.BookModel().xga());
            }
            string lllll = l1.ToString();
            if (A_2) return (double)TextFunctions.ajrs(lllll);
            return (double)lllll.Length;
        } else {
            throw new RecordException((ErrorCode)5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + A_1.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + A_1.Address());
        }
    }
    /// <summary>
    /// With one argument, returns the first character, or empty text for empty input. With two,
    /// returns the first n characters. With A_2 set, both forms return TextFunctions.ajrt's result
    /// instead.
    /// </summary>
    private object Left(FormulaNode2 A_0, Cell3 A_1, bool A_2) {
        if (A_0.pdj() == null) {
            throw new RecordException((ErrorCode)5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + A_1.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + A_1.Address());
        }

        if (A_0.pdj().Count == 1) {
            var arg = (FormulaNode2)A_0.pdj()[0];
            object l1 = Evaluate(arg, A_1);
            // Array results are reduced to one value by ToStringFromArray before the error check.
            l1 = CellValueHelpers.ToStringFromArray(l1);
            if (l1 is ErrorValue2) return l1;
            var l1_2 = l1.ToString();
            if (A_2) return TextFunctions.ajrt(l1_2);
            if (l1_2.Length <= 0)
                return "";
            return l1_2.Substring(0, 1);
        } else if (A_0.pdj().Count == 2) {
            var arg = (FormulaNode2)A_0.pdj()[0];
            object l1 = Evaluate(arg, A_1);
            l1 = CellValueHelpers.ToStringFromArray(l1);
            if (l1 is ErrorValue2) return l1;
            var arg2 = (FormulaNode2)A_0.pdj()[1];
            object l2 = Evaluate(arg2, A_1);
            l2 = CellValueHelpers.FormatCellText(l2, Context2.BookModel().xga());
            if (l2 is ErrorValue2) return l2;
            string l1_s = l1.ToString();
            // The int cast truncates toward zero, so a count of 2.9 takes 2 characters. The A_2
            // call comes before the range checks, so TextFunctions.ajrt applies its own handling
            // of the count.
            int l2_n = (int)ValueConverter2.ToDouble(l2);
            if (A_2) return TextFunctions.ajrt(l1_s, l2_n);
            // A negative count gives ErrorValue2 8. A count at or past the length returns the
            // whole text, so 10 on "abc" gives "abc".
            if (l2_n < 0) return (ErrorValue2)8;
            if (l2_n >= l1_s.Length) return l1_s;
            return l1_s.Substring(0, l2_n);
        } else {
            throw new RecordException((ErrorCode)5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + A_1.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + A_1.Address());
        }
    }
    /// <summary>
    /// Mirrors Left from the end of the text: one argument gives the last character, two give the
    /// last n. A_2 routes both forms to TextFunctions.ajrr.
    /// </summary>
    private object Right(FormulaNode2 A_0, Cell3 A_1, bool A_2) {
        if (A_0.pdj() == null) {
            throw new RecordException((ErrorCode)5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + A_1.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + A_1.Address());
        }

        if (A_0.pdj().Count == 1) {
            var arg = (FormulaNode2)A_0.pdj()[0];
            object l1 = Evaluate(arg, A_1);
            l1 = CellValueHelpers.ToStringFromArray(l1);
            if (l1 is ErrorValue2) return l1;
            var l1_2 = l1.ToString();
            if (A_2) return TextFunctions.ajrr(l1_2);
            if (l1_2.Length <= 0)
                return "";
            return l1_2.Substring(l1_2.Length - 1, 1);
        } else if (A_0.pdj().Count == 2) {
            var arg = (FormulaNode2)A_0.pdj()[0];
            object l1 = Evaluate(arg, A_1);
            l1 = CellValueHelpers.ToStringFromArray(l1);
            if (l1 is ErrorValue2) return l1;
            var l1_2 = (string)l1;
            var arg2 = (FormulaNode2)A_0.pdj()[1];
            object l2 = Evaluate(arg2, A_1);
            l2 = CellValueHelpers.FormatCellText(l2, Context2.BookModel().xga());
            if (l2 is ErrorValue2) return l2;
            int l2_n = (int)ValueConverter2.ToDouble(l2);
            if (A_2) return TextFunctions.ajrr(l1_2, l2_n);
            if (l2_n < 0) return (ErrorValue2)8;
            if (l2_n >= l1_2.Length) return l1_2;
            // The substring starts at Length - n, so "hello" with n = 2 starts at 3 and gives
            // "lo".
            return l1_2.Substring(l1_2.Length - l2_n, l2_n);
        } else {
            throw new RecordException((ErrorCode)5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + A_1.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + A_1.Address());
        }
    }
    /// <summary>
    /// Takes the text, a 1-based start and a length, and all three arguments are evaluated before
    /// any check.
    /// </summary>
    private object Mid(FormulaNode2 A_0, Cell3 A_1, bool A_2) {
        if (A_0.pdj() == null) {
            throw new RecordException((ErrorCode)5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + A_1.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + A_1.Address());
        }

        if (A_0.pdj().Count == 3) {
            var arg1 = (FormulaNode2)A_0.pdj()[0];
            object l1 = Evaluate(arg1, A_1);
            var arg2 = (FormulaNode2)A_0.pdj()[1];
            object l2 = Evaluate(arg2, A_1);
            var arg3 = (FormulaNode2)A_0.pdj()[2];
            object l3 = Evaluate(arg3, A_1);
            // An empty start or length gives ErrorValue2 8, and this is checked before the text,
            // so an empty text with an empty length still returns the error.
            if (l2 == null || l3 == null) return (ErrorValue2)8;
            if (l1 == null) return "";
            if (l1 is ErrorValue2) return l1;
            string l1_2;
            // Booleans become fixed text from RecordTableEnumerator.b rather than their ToString
            // form.
            if (l1 is bool) {
                if ((bool)l1)
                    l1_2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
                else
                    l1_2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            } else if (l1 is System.Array) {
                // An array is accepted only when its first level and first row each hold at most
                // one element. The one value's text is then used, and a null value gives empty
                // text.
                System.Array l1_a = (System.Array)l1;
                if (l1_a.Length > 1) return (ErrorValue2)8;
                l1_a = (System.Array)l1_a.GetValue(0);
                if (l1_a.Length > 1) return (ErrorValue2)8;
                l1 = l1_a.GetValue(0);
                if (l1 == null) return "";
                l1_2 = l1.ToString();
            } else {
                l1_2 = l1.ToString();
            }
            int l2_n;
            int l3_n;
            l2 = CellValueHelpers.FormatCellText(l2, Context2.BookModel().xga());
            // A start or length that is not a double after normalization is returned as the result
            // itself.
            if (!(l2 is double)) return l2;
            // The start is shifted to a 0-based index, so start 1 becomes 0 and a start of 0 or
            // less gives ErrorValue2 8.
            l2_n = (int)ValueConverter2.ToDouble(l2) - 1;
            if (l2_n < 0) return (ErrorValue2)8;
            l3 = CellValueHelpers.FormatCellText(l3, Context2.BookModel().xga());
            if (!(l3 is double)) return l3;
            l3_n = (int)ValueConverter2.ToDouble(l3);
            // The A_2 path adds 1 back so TextFunctions.ajrr gets the 1-based start, and it skips
            // the length and range checks below.
            if (A_2) return TextFunctions.ajrr(l1_2, l2_n + 1, l3_n);
            if (l3_n < 0) return (ErrorValue2)8;
            // A start past the end gives empty text, and a length that runs past the end is
            // clipped. For "hello", start 4, length 10: index 3 + 10 > 5, so "lo" is returned.
            if (l2_n >= l1_2.Length) return "";
            if (l2_n + l3_n > l1_2.Length) return l1_2.Substring(l2_n);
            else return l1_2.Substring(l2_n, l3_n);
        } else {
            throw new RecordException((ErrorCode)5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + A_1.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + A_1.Address());
        }
    }
}
