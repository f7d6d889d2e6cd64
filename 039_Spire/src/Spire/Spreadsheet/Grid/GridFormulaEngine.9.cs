/*
 * Implements spreadsheet functions that take one argument string and return a result string: a
 * numeric test with inverted result, a three-way pick between arguments, maximum, minimum, pi,
 * sign and sum. Every method reduces its pieces to text through EvaluateFormulaText and then tries
 * to read that text as a number in the current culture. Arguments are split on ArgumentSeparator2,
 * and pieces with ':' are turned into a list of cells by ExpandRangeReferences2. When evaluation
 * throws, most methods trace it unless browser-hosted, rethrow if ExceptionFilter.CheckThrow
 * rejects it, and otherwise return the exception message as the result.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Interop;

namespace Spire.Spreadsheet.Grid
{
    internal partial class GridFormulaEngine : FormulaEngineBase
    {
        #region Private Method

        public string ResolveCellValue(string referenceString)
        {
            string sValue = referenceString;

            // A single argument must not start with a non-letter and also hold a separator or ':',
            // since that looks like a list or a range. A reference starting with a letter passes
            // even if it holds one.
            if (referenceString.Length > 0 && !char.IsLetter(referenceString[0])
                && referenceString.IndexOfAny(new char[] { ArgumentSeparator2, ':' }) > -1)
            {
                return ErrorMessages[ErrorCode11];
            }

            try
            {
                sValue = EvaluateFormulaText(sValue);

                // Both tokens are cleared before the numeric test, so a result that is already one
                // of them falls through to be returned as "" rather than being flipped.
                if (sValue == FalseLiteral)
                {
                    sValue = "";
                }
                else if (sValue == DateBasisToken)
                {
                    sValue = "";
                }

                double dResult;

                // The numeric result is inverted: any magnitude above 1e-10 becomes FalseLiteral
                // and anything smaller becomes DateBasisToken. For example "5" gives FalseLiteral,
                // while "0" and "1E-11" give DateBasisToken. Text that does not parse, including
                // "", is returned as is.
                if (double.TryParse(sValue, NumberStyles.Number | NumberStyles.AllowExponent, null,
                    out dResult))
                {
                    if (Math.Abs(dResult) > 0.0000000001)
                    {
                        sValue = FalseLiteral;
                    }
                    else
                    {
                        sValue = DateBasisToken;
                    }
                }

                return sValue;
            }
            catch (Exception exp)
            {
                // The trace is skipped when running browser-hosted. CheckThrow then decides
                // whether the exception is rethrown or turned into the returned message.
                if (!BrowserInteropHelper.IsBrowserHosted)
                    FileTraceHelper.WriteExceptionTrace(exp);

                if (!ExceptionFilter.CheckThrow(this, exp))
                    throw;

                return exp.Message;
            }
        }

        public string EvaluateReference(string referenceString)
        {
            string sValue = "";

            // At least two arguments are required, so a non-empty string with no separator and no
            // ':' is rejected at once. An empty string skips this check and relies on the part
            // count below.
            if (referenceString.Length > 0
                && referenceString.IndexOfAny(new char[] { ArgumentSeparator2, ':' }) == -1)
            {
                return ErrorMessages[ErrorCode12];
            }

            // Part 0 is the condition, part 1 is the result when the condition is nonzero, and the
            // optional part 2 is the result when it is zero.
            string[] subArr = ExpandRangeReferences2(referenceString);

            if (subArr.GetLength(0) < 2)
            {
                return ErrorMessages[ErrorCode12];
            }

            try
            {
                sValue = EvaluateFormulaText(subArr[0]);

                // Empty or null results and both tokens all become "", which fails the numeric
                // parse and is returned as the result.
                if (SpreadCellFormulaModel.IsEmptyOrNull(sValue))
                {
                    sValue = "";
                }

                if (sValue == FalseLiteral)
                {
                    sValue = "";
                }
                else if (sValue == DateBasisToken)
                {
                    sValue = "";
                }

                double dResult;

                // For example, with parts "1", "A", "B", the condition is nonzero and "A" is
                // evaluated and returned. With "0", "A", "B", "B" is returned. With only "0", "A",
                // the result is FalseLiteral.
                if (double.TryParse(sValue, NumberStyles.Number | NumberStyles.AllowExponent, null,
                    out dResult))
                {
                    if (Math.Abs(dResult) > 0.0000000001)
                    {
                        sValue = EvaluateFormulaText(subArr[1]);
                    }
                    else if (subArr.GetLength(0) == 3)
                    {
                        sValue = EvaluateFormulaText(subArr[2]);
                    }
                    else
                    {
                        sValue = FalseLiteral;
                    }
                }

                return sValue;
            }
            catch (Exception exp)
            {
                if (!BrowserInteropHelper.IsBrowserHosted)
                    FileTraceHelper.WriteExceptionTrace(exp);

                if (!ExceptionFilter.CheckThrow(this, exp))
                    throw;

                return exp.Message;
            }
        }

        public string EvaluateMax(string sElements)
        {
            double dResult;

            // Starting at double.MinValue acts as a flag for "nothing numeric seen". If no piece
            // parses, or every piece equals double.MinValue exactly, the result is "".
            double max = double.MinValue;

            string[] subEleArr = sElements.Split(ArgumentSeparator2);

            for (int eleIndex = 0; eleIndex < subEleArr.Length; ++eleIndex)
            {

                string sCurValue = subEleArr[eleIndex];

                // A range piece is expanded and each of its cells is evaluated separately. A
                // failure in any cell ends the whole call with the exception message.
                if (sCurValue.IndexOf(':') > -1)
                {
                    string[] subSubEleArr = ExpandRangeReferences2(sCurValue);
                    for (int index = 0; index < subSubEleArr.Length; ++index)
                    {

                        try
                        {
                            sCurValue = EvaluateFormulaText(subSubEleArr[index]);
                        }
                        catch (Exception exp)
                        {
                            // Unlike the other handlers, this trace is written even when
                            // browser-hosted.
                            FileTraceHelper.WriteExceptionTrace(exp);

                            if (!ExceptionFilter.CheckThrow(this, exp))
                                throw;

                            return exp.Message;
                        }

                        if (!double.TryParse(sCurValue, NumberStyles.Number | NumberStyles.AllowExponent, null,
                            out dResult))
                        {
                            // Pieces that do not evaluate to a number, such as text or empty
                            // cells, are skipped instead of causing an error.
                            continue;
                        }

                        max = Math.Max(max, dResult);

                    }
                }
                else
                {
                    try
                    {
                        // An empty piece, such as one from two separators in a row, is not
                        // evaluated. It stays "", fails to parse and is skipped.
                        if (sCurValue.Length > 0)
                        {
                            sCurValue = EvaluateFormulaText(sCurValue);
                        }
                    }
                    catch (Exception exp)
                    {
                        if (!BrowserInteropHelper.IsBrowserHosted)
                            FileTraceHelper.WriteExceptionTrace(exp);

                        if (!ExceptionFilter.CheckThrow(this, exp))
                            throw;

                        return exp.Message;
                    }

                    if (!double.TryParse(sCurValue, NumberStyles.Number | NumberStyles.AllowExponent, null,
                        out dResult))
                    {
                        continue;
                    }

                    max = Math.Max(max, dResult);
                }
            }

            // For example, the arguments "3", a range whose cells are "7" and "x", and "" give 7.
            // A string with only "x" gives "".
            if (max == double.MinValue)
            {
                return "";
            }
            else
            {
                return max.ToString();
            }
        }

        public string EvaluateMin(string sElements)
        {
            double dResult;

            // double.MaxValue marks that nothing numeric has been seen, mirroring EvaluateMax. The
            // result is "" if no piece parses.
            double min = double.MaxValue;

            string[] subEleArr = sElements.Split(ArgumentSeparator2);

            for (int eleIndex = 0; eleIndex < subEleArr.Length; ++eleIndex)
            {

                string sCurValue = subEleArr[eleIndex];
                if (sCurValue.IndexOf(':') > -1)
                {
                    string[] subSubEleArr = ExpandRangeReferences2(sCurValue);
                    for (int index = 0; index < subSubEleArr.Length; ++index)
                    {

                        try
                        {
                            sCurValue = EvaluateFormulaText(subSubEleArr[index]);
                        }
                        catch (Exception exp)
                        {
                            // Here a failed evaluation is returned as its message directly, with
                            // no tracing and no CheckThrow filtering.
                            return exp.Message;
                        }

                        if (!double.TryParse(sCurValue, NumberStyles.Number | NumberStyles.AllowExponent, null,
                            out dResult))
                        {
                            continue;
                        }

                        min = Math.Min(min, dResult);
                    }
                }
                else
                {
                    try
                    {
                        if (sCurValue.Length > 0)
                        {
                            sCurValue = EvaluateFormulaText(sCurValue);
                        }
                    }
                    catch (Exception exp)
                    {
                        return exp.Message;
                    }

                    if (!double.TryParse(sCurValue, NumberStyles.Number | NumberStyles.AllowExponent, null,
                        out dResult))
                    {
                        continue;
                    }

                    min = Math.Min(min, dResult);
                }
            }

            if (min == double.MaxValue)
            {
                return "";
            }
            else
            {
                return min.ToString();
            }

        }

        public string EvaluatePi(string referenceString)
        {
            // The argument is ignored. The constant is formatted with the current culture, so the
            // decimal mark can vary.
            return 3.141592653589793.ToString();
        }

        public string EvaluateSign(string referenceString)
        {
            int iParam = 0;

            double dResult;

            // A plain number is recognised by a non-letter first character and no separator or
            // ':'. For example "-4.5" parses to -4.5 and gives "-1". If it fails to parse, the
            // result is the argument error message.
            if (referenceString.Length > 0 && !char.IsLetter(referenceString[0])
                && referenceString.IndexOfAny(new char[] { ArgumentSeparator2, ':' }) == -1)
            {
                if (!double.TryParse(referenceString, NumberStyles.Number | NumberStyles.AllowExponent, null,
                    out dResult))
                {
                    return ErrorMessages[ArgumentErrorIndex];
                }

                iParam = Math.Sign(dResult);
                return iParam.ToString();
            }

            // Text starting with 'b', 'u' or 'n', or containing any of InvalidCharacters, is
            // treated as an expression. Its braces become parentheses and it is evaluated with
            // ResolveFormula rather than EvaluateFormulaText.
            if (referenceString.Length > 0
                && (referenceString[0] == 'b' || referenceString[0] == 'u' || referenceString[0] == 'n'
                    || referenceString.IndexOfAny(InvalidCharacters) > -1))
            {
                referenceString = referenceString.Replace('{', '(');
                referenceString = referenceString.Replace('}', ')');

                string sValue;

                try
                {
                    sValue = ResolveFormula(referenceString);
                }
                catch (Exception exp)
                {
                    if (!BrowserInteropHelper.IsBrowserHosted)
                        FileTraceHelper.WriteExceptionTrace(exp);

                    if (!ExceptionFilter.CheckThrow(this, exp))
                        throw;

                    return exp.Message;
                }

                if (!double.TryParse(sValue, NumberStyles.Number | NumberStyles.AllowExponent, null,
                    out dResult))
                {
                    return ErrorMessages[ArgumentErrorIndex];
                }

                iParam = Math.Sign(dResult);
                return iParam.ToString();
            }

            // In all other cases the reference is expanded, and the sign of the first cell that
            // evaluates to a number is returned. Later cells are ignored.
            string[] subArr = ExpandRangeReferences2(referenceString);

            for (int index = 0; index < subArr.Length; ++index)
            {

                string sCurParam;

                try
                {
                    sCurParam = EvaluateFormulaText(subArr[index]);
                }
                catch (Exception exp)
                {
                    if (!BrowserInteropHelper.IsBrowserHosted)
                        FileTraceHelper.WriteExceptionTrace(exp);

                    if (!ExceptionFilter.CheckThrow(this, exp))
                        throw;

                    return exp.Message;
                }

                if (!double.TryParse(sCurParam, NumberStyles.Number | NumberStyles.AllowExponent, null,
                    out dResult))
                {
                    continue;
                }

                iParam = Math.Sign(dResult);
                return iParam.ToString();

            }

            // This is reached when no cell is numeric, and iParam is still 0, so the result is
            // "0".
            return iParam.ToString();

        }

        public string EvaluateSum(string elementsString)
        {

            // Because the sum starts at 0, input with no numeric pieces returns "0", where
            // EvaluateMax and EvaluateMin return "".
            double sum = 0.0;

            string[] subElementString = elementsString.Split(ArgumentSeparator2);

            for (int index = 0; index < subElementString.Length; ++index)
            {
                string curValue = subElementString[index];

                double dResult;

                if (curValue.IndexOf(':') > -1)
                {
                    string[] subArr = ExpandRangeReferences2(curValue);

                    for (int i = 0; i < subArr.Length; ++i)
                    {

                        curValue = subArr[i];
                        try
                        {
                            curValue = EvaluateFormulaText(curValue);
                            // Delimiter is removed from the evaluated text before parsing, so a
                            // value containing it can still be read as a number. For example, with
                            // a comma as Delimiter, "1,200" becomes "1200".
                            curValue = curValue.Replace(Delimiter, "");
                        }
                        catch (Exception exp)
                        {
                            if (!BrowserInteropHelper.IsBrowserHosted)
                                FileTraceHelper.WriteExceptionTrace(exp);

                            if (!ExceptionFilter.CheckThrow(this, exp))
                                throw;

                            return exp.Message;
                        }

                        if (!double.TryParse(curValue, NumberStyles.Number | NumberStyles.AllowExponent, null,
                            out dResult))
                        {
                            // Cells that do not parse are skipped. For example, a range holding
                            // "2", "x" and "3", plus an argument "5", sums to 10.
                            continue;
                        }

                        sum += dResult;
                    }
                }
                else
                {
                    try
                    {
                        // Unlike EvaluateMax and EvaluateMin, an empty piece is still passed to
                        // EvaluateFormulaText here.
                        curValue = EvaluateFormulaText( curValue);
                        curValue = curValue.Replace(Delimiter, "");
                    }
                    catch (Exception exp)
                    {
                        if (!BrowserInteropHelper.IsBrowserHosted)
                            FileTraceHelper.WriteExceptionTrace(exp);

                        if (!ExceptionFilter.CheckThrow(this, exp))
                            throw;

                        return exp.Message;
                    }

                    if (!double.TryParse(curValue, NumberStyles.Number | NumberStyles.AllowExponent, null,
                        out dResult))
                    {
                        continue;
                    }

                    sum += dResult;
                }

            }

            return sum.ToString();

        }

        #endregion

    }

}
