/*
 * Spreadsheet sum-style functions that take the raw argument text of a formula call and return the
 * result as a string. Each method splits the text with SplitArguments and expands range arguments,
 * those containing ':', into cells, either with ExpandRange or by walking row and column bounds.
 * It evaluates each cell through EvaluateFormula or EvaluateInEngine and adds only results that
 * parse as doubles, so text cells do not stop the sum. SumValues and SumSquares use the shared
 * propagateErrors flag and GetLastError to decide whether an evaluation failure is rethrown or
 * returned as its message.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Calculation;
using System.Globalization;

internal partial class FormulaEvaluator2 : IDisposable
{
    /// <summary>
    /// Adds every numeric value among the arguments, whether single expressions or cell ranges, and
    /// returns the total formatted with the current culture.
    /// </summary>
    public string SumValues(string sformula)
    {
        string sCurrArg;
        double op1, sum = 0;

        // Unquotes names in the argument text before splitting, so argument boundaries are found
        // in the unquoted text.
        UnquoteName(ref sformula);

        string[] sArgs = SplitArguments(sformula);

        foreach (string str in sArgs)
        {
            // An argument containing ':' is a range, so each of its cells is evaluated separately.
            if (str.IndexOf(':') > -1)
            {
                string[] currRange = ExpandRange(str);

                foreach (string str1 in currRange)
                {
                    try
                    {
                        sCurrArg = EvaluateFormula(str1);
                    }
                    catch (Exception ex)
                    {
                        // When propagateErrors is set and an error was recorded, that error is
                        // rethrown to the caller. Otherwise the exception message becomes the
                        // function's result and any partial sum is dropped.
                        if (propagateErrors && GetLastError() != null)
                            throw GetLastError();

                        return ex.Message;
                    }

                    // The null provider means the current culture decides the decimal and group
                    // separators. Results that do not parse, such as empty cells or text, are
                    // skipped silently.
                    if ((double.TryParse(sCurrArg, NumberStyles.Number | NumberStyles.AllowExponent, null, out op1)))
                    {
                        sum += op1;
                    }
                }
            }
            else
            {
                try
                {
                    sCurrArg = EvaluateFormula(str);
                }
                catch (Exception ex)
                {
                    if (propagateErrors && GetLastError() != null)
                        throw GetLastError();

                    return ex.Message;
                }

                // An empty result is skipped before parsing; it would fail TryParse anyway.
                if (sCurrArg.Length > 0)
                {
                    if ((double.TryParse(sCurrArg, NumberStyles.Number | NumberStyles.AllowExponent, null, out op1)))
                    {
                        sum += op1;
                    }
                }
            }
        }

        return sum.ToString();
    }

    /// <summary>
    /// Sums cells whose matching criteria cell meets a condition. It takes two or three arguments:
    /// the criteria range, the criteria, and an optional sum range. With only two arguments, the
    /// criteria range is also summed.
    /// </summary>
    public string SumIfCriteria(string sformula)
    {
        string[] sArgs = SplitArguments(sformula);
        int argCount = sArgs.GetLength(0);

        if (argCount != 2 && argCount != 3)
            return ErrorMessages[DefaultErrorIndex];

        string sCriteriaRange = sArgs[0];
        string sCriteria = sArgs[1];

        // Empty criteria return the string from RecordTableEnumerator.b instead of a sum.
        if (sCriteria.Length < 1)
            return RecordTableEnumerator.b("", 8);

        // 'e' equal, 'g' greater, 'j' greater or equal, 'k' less or equal, 'l' less
        char criteriaOperator = 'e';

        // Criteria that start with neither the delimiter nor a character found in that string are
        // treated as an expression, such as a cell reference, and evaluated first.
        if (sCriteria[0] != Delimiter[0] && RecordTableEnumerator.b("", 8).IndexOf(sCriteria[0]) == -1)
            sCriteria = EvaluateFormula(sCriteria);

        // offset is 1 when the criteria are wrapped in the delimiter, so the prefix test and the
        // trimming below skip the opening delimiter.
        int offset = (sCriteria.Length > 0 && sCriteria[0] == Delimiter[0]) ? 1 : 0;

        if (sCriteria.Substring(offset).StartsWith(RecordTableEnumerator.b("", 8)))
        {
            // The start index drops the opening delimiter and the two-character prefix, and the
            // length also drops the closing delimiter. For example, a 6-character value with
            // delimiters at both ends gives start 3 and length 6-2-2=2.
            sCriteria = sCriteria.Substring(offset + 2, sCriteria.Length - 2 - 2 * offset);
            criteriaOperator = 'j';
        }
        else if (sCriteria.Substring(offset).StartsWith(RecordTableEnumerator.b("", 8)))
        {
            sCriteria = sCriteria.Substring(offset + 2, sCriteria.Length - 2 - 2 * offset);
            criteriaOperator = 'k';
        }
        else if (sCriteria.Substring(offset).StartsWith(RecordTableEnumerator.b("", 8)))
        {
            sCriteria = sCriteria.Substring(offset + 1, sCriteria.Length - 1 - 2 * offset);
            criteriaOperator = 'l';
        }
        else if (sCriteria.Substring(offset).StartsWith(RecordTableEnumerator.b("", 8)))
        {
            sCriteria = sCriteria.Substring(offset + 1, sCriteria.Length - 1 - 2 * offset);
            criteriaOperator = 'g';
        }
        else if (sCriteria.Substring(offset).StartsWith(RecordTableEnumerator.b("", 8)))
        {
            sCriteria = sCriteria.Substring(offset + 1, sCriteria.Length - 1 - 2 * offset);
        }

        // Any delimiter left over is removed, so the equality test below compares bare text.
        sCriteria = sCriteria.Replace(Delimiter, "");
        double criteriaValue;
        // If the remaining criteria are not numeric, criteriaValue stays 0, and the comparison
        // operators then test against 0.
        double.TryParse(sCriteria, out criteriaValue);

        string sSumRange = argCount == 2 ? sCriteriaRange : sArgs[2];
        string[] criteriaCells = ExpandRange(sCriteriaRange);
        string[] sumCells = ExpandRange(sSumRange);
        int n = criteriaCells.GetLength(0);

        // If the sum range has fewer cells than the criteria range, its end reference is extended
        // to match. For example, criteria A1:A5 (n=5) with sum range B1:B3 moves row1 from 3 to 5,
        // giving B1:B5. A single-row range grows by columns instead.
        if (n > sumCells.GetLength(0))
        {
            int index = sSumRange.IndexOf(':');
            if (index > -1)
            {
                int row = ParseIndex(sSumRange.Substring(0, index));
                int column = ParseColumnIndex(sSumRange.Substring(0, index));
                int row1 = ParseIndex(sSumRange.Substring(index + 1));
                int column1 = ParseColumnIndex(sSumRange.Substring(index + 1));

                if (row == row1)
                {
                    if (column != column1)
                        column1 += n - sumCells.GetLength(0);
                }
                else
                {
                    row1 += n - sumCells.GetLength(0);
                }

                // The range is rebuilt from its original start text plus the new end column name
                // and row.
                sSumRange = sSumRange.Substring(0, index + 1) + Bounds.ToColumnName(column1) + row1.ToString();
                sumCells = ExpandRange(sSumRange);
            }
        }

        double op1, sum = 0;
        string sCurrArg;

        switch (criteriaOperator)
        {
            // Equality compares text, not numbers: each evaluated criteria cell, with delimiters
            // removed, must match the criteria string exactly.
            case 'e':
                for (int i = 0; i < n; i++)
                {
                    sCurrArg = EvaluateFormula(criteriaCells[i]);
                    if (sCurrArg.Replace(Delimiter, "") == sCriteria)
                    {
                        sCurrArg = EvaluateFormula(sumCells[i]);
                        if (double.TryParse(sCurrArg, NumberStyles.Any, null, out op1))
                            sum += op1;
                    }
                }
                break;

            case 'g':
            case 'j':
            case 'k':
            case 'l':
                for (int i = 0; i < n; i++)
                {
                    sCurrArg = EvaluateFormula(criteriaCells[i]);
                    // For the comparison operators, criteria cells that do not parse as numbers in
                    // the current culture are skipped.
                    if (!double.TryParse(sCurrArg, out op1))
                        continue;

                    bool matches;
                    if (criteriaOperator == 'g')
                        matches = op1 > criteriaValue;
                    else if (criteriaOperator == 'j')
                        matches = op1 >= criteriaValue;
                    else if (criteriaOperator == 'k')
                        matches = op1 <= criteriaValue;
                    else
                        matches = op1 < criteriaValue;

                    if (!matches)
                        continue;

                    sCurrArg = EvaluateFormula(sumCells[i]);
                    if (double.TryParse(sCurrArg, NumberStyles.Any, null, out op1))
                        sum += op1;
                }
                break;
        }

        return sum.ToString();
    }

    /// <summary>
    /// Multiplies corresponding cells of one or more equal-position ranges and returns the sum of
    /// those products. For example, A1:A2 and B1:B2 give A1*B1 + A2*B2.
    /// </summary>
    public string ComputeArrayProduct(string sformula)
    {
        double op1, sum = 0;
        int count = 0;
        double[] products = null;

        UnquoteName(ref sformula);

        string[] sArgs = SplitArguments(sformula);

        foreach (string sArg in sArgs)
        {
            // Processing stops at the first argument that is not a range.
            if (sArg.IndexOf(':') <= -1)
                break;

            int index = sArg.IndexOf(RecordTableEnumerator.b("", 15));
            int row = ParseIndex(sArg.Substring(0, index));
            int column = ParseColumnIndex(sArg.Substring(0, index));
            int row1 = ParseIndex(sArg.Substring(index + 1));
            int column1 = ParseColumnIndex(sArg.Substring(index + 1));

            if (products == null)
            {
                // The size of the products array comes from the first range, and every slot starts
                // at 1 so the first multiplication keeps that cell's value.
                count = (row1 - row + 1) * (column1 - column + 1);
                products = new double[count];
                for (int i = 0; i < count; i++)
                    products[i] = 1;
            }

            CalculationContext formulaSheet = GetContext(formulaEngine);
            string sheet = NormalizeSheetName(sArg);

            IFormulaEngine engine = null;
            // A range without a sheet name is read from the current engine. Otherwise the engine
            // is looked up by sheet name in the context's engines table.
            if (sheet == null || sheet.Length == 0)
                engine = formulaEngine;
            else
                engine = (IFormulaEngine)formulaSheet.engines[sheet];

            int k = 0;
            for (int r = row; r <= row1; r++)
            {
                for (int c = column; c <= column1; c++)
                {
                    // Cells are visited row by row, so slot k pairs cells at the same position in
                    // each range. A non-numeric cell sets its slot to 0, which excludes that
                    // position from the sum.
                    if (double.TryParse(EvaluateInEngine(engine, r, c).Replace(Delimiter, ""), NumberStyles.Any, null, out op1))
                        products[k] = products[k] * op1;
                    else
                        products[k] = 0;

                    k++;
                }
            }
        }

        for (int i = 0; i < count; i++)
            sum += products[i];

        return sum.ToString();
    }

    /// <summary>
    /// Works like SumValues, but each numeric value is squared before it is added. For example, 2
    /// and 3 give 13.
    /// </summary>
    public string SumSquares(string sformula)
    {
        string sCurrArg;
        double op1, sum = 0;

        UnquoteName(ref sformula);

        string[] sArgs = SplitArguments(sformula);

        foreach (string str in sArgs)
        {
            if (str.IndexOf(':') > -1)
            {
                string[] currRange = ExpandRange(str);

                foreach (string str1 in currRange)
                {
                    try
                    {
                        sCurrArg = EvaluateFormula(str1);
                    }
                    catch (Exception ex)
                    {
                        if (propagateErrors && GetLastError() != null)
                            throw GetLastError();

                        return ex.Message;
                    }

                    if ((double.TryParse(sCurrArg, NumberStyles.Number | NumberStyles.AllowExponent, null, out op1)))
                    {
                        sum += op1 * op1;
                    }
                }
            }
            else
            {
                try
                {
                    sCurrArg = EvaluateFormula(str);
                }
                catch (Exception ex)
                {
                    if (propagateErrors && GetLastError() != null)
                        throw GetLastError();

                    return ex.Message;
                }

                if (sCurrArg.Length > 0)
                {
                    if ((double.TryParse(sCurrArg, NumberStyles.Number | NumberStyles.AllowExponent, null, out op1)))
                    {
                        sum += op1 * op1;
                    }
                }
            }
        }

        return sum.ToString();
    }

    /// <summary>
    /// Needs exactly two ranges with the same number of cells, and returns the sum of op1*op1 -
    /// op2*op2 over the paired cells. For example, pairs (3,1) and (2,2) give 8 + 0 = 8.
    /// </summary>
    public string SumSquaredDifferences(string sformula)
    {
        double op1, op2, sum = 0;
        string[] sRange, sCurrArg;

        string[] sArgs = SplitArguments(sformula);
        // A wrong argument count or mismatched range sizes return an entry from ErrorMessages
        // instead of a number.
        if (sArgs.GetLength(0) != 2)
            return ErrorMessages[afop];

        sRange = ExpandRange(sArgs[0]);
        sCurrArg = ExpandRange(sArgs[1]);

        int n = sRange.GetLength(0);
        if (n != sCurrArg.GetLength(0))
            return ErrorMessages[InvalidValueIndex];

        for (int i = 0; i < n; ++i)
        {
            // A pair is skipped entirely if either cell fails to parse, so one-sided values never
            // contribute.
            if (!double.TryParse(EvaluateFormula(sRange[i]), NumberStyles.Any, null, out op1) ||
                !double.TryParse(EvaluateFormula(sCurrArg[i]), NumberStyles.Any, null, out op2))
                continue;

            sum += op1 * op1 - op2 * op2;
        }

        return (sum).ToString();
    }
}
