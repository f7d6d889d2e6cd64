/*
 * Evaluates a set of worksheet functions: character lookup by code, picking one of several
 * arguments by index, rounding up to a multiple, a logical all-true test, averaging, and cosine,
 * sine and arc cosine. Each method gets the function's node and the cell being computed, and
 * evaluates its parameters through Evaluate. Bad input is reported by returning an ErrorValue2
 * rather than throwing. Where a method checks its parameter count, a bad count throws
 * RecordException with the formula text and cell address. Dates become serial numbers under the
 * workbook's 1904 setting, and Average shares the Position member with other evaluation code.
 */
using System;


internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Turns one argument into a character code and returns the one-character string for codes 1
    /// through 255. Fractional parts are truncated, so 65.9 gives code 65. A null argument, false,
    /// or any type other than number, numeric text, date or boolean gives the Value error, while an
    /// argument error is passed back unchanged.
    /// </summary>
    private object Char(FormulaNode2 tReferProp, Cell3 context)
    {
        int nCount = 0;
        string sTemp;

        object tReturn;

        object aValue = Evaluate((FormulaNode2)tReferProp.Parameters()[0], context);
        if (aValue == null)
            return ErrorValue2.Value;
        if (aValue is ErrorValue2)
            return aValue;

        switch (Type.GetTypeCode(aValue.GetType()))
        {
            case TypeCode.Double:
                {
                    nCount = (int)ValueConverter2.ToDouble(aValue);
                    break;
                }
            case TypeCode.String:
                {
                    sTemp = (string)aValue;
                    if (TextHelper.IsNumeric(sTemp))
                    {
                        try
                        {
                            // A parse that throws is caught below and gives the Value error. Text
                            // takes its own range check and returns here instead of reaching the
                            // shared check at the end.
                            nCount = (int)Double.Parse(sTemp);
                            if (nCount > 0 && nCount <= 255)
                                return ((char)nCount).ToString();
                            tReturn = ErrorValue2.Value;
                        }
                        catch
                        {
                            tReturn = ErrorValue2.Value;
                        }
                    }
                    else
                    {
                        tReturn = ErrorValue2.Value;
                    }
                    return tReturn;
                }
            case TypeCode.DateTime:
                {
                    // A date becomes its serial number, so the character code is the day count
                    // from the workbook's 1900 or 1904 base.
                    nCount = (int)DateConverter.ToOADate((DateTime)aValue, Context2.BookModel().Date1904());
                    break;
                }
            case TypeCode.Boolean:
                {
                    if ((bool)aValue)
                        nCount = 1;
                    else
                        return ErrorValue2.Value;
                    break;
                }
            default:
                return ErrorValue2.Value;
        }

        if (nCount > 0 && nCount <= 255)
            return ((char)nCount).ToString();
        else return ErrorValue2.Value;
    }

    /// <summary>
    /// The first parameter is the index and the rest are choices, so 2 to 30 parameters means 1 to
    /// 29 choices.
    /// </summary>
    private object Choose(FormulaNode2 tReferProp, Cell3 context)
    {
        object aReturn;
        int nIndex;

        if (tReferProp.Parameters() == null || tReferProp.Parameters().Count < 2 || tReferProp.Parameters().Count > 30)
            throw new RecordException(ErrorCode.Value, " " + context.Workbook2().CurrentFormula().FormulaString() + " " + context.Address());

        aReturn = Evaluate((FormulaNode2)tReferProp.Parameters()[0], context);
        if (aReturn == null)
            return ErrorValue2.Value;

        aReturn = CellValueHelpers.FormatCellText(aReturn, Context2.BookModel().Date1904());
        if (aReturn is ErrorValue2)
            return aReturn;
        // Text left after conversion cannot serve as an index.
        if (aReturn is string)
            return ErrorValue2.Value;

        // The index is truncated and must name an existing choice. With three parameters, 2.7
        // becomes 2 and Parameters()[2], the second choice, is evaluated, while 0 or 3 give the
        // Value error. Only the chosen parameter is ever evaluated.
        nIndex = (int)ValueConverter2.ToDouble(aReturn);
        if (nIndex > 0 && nIndex < tReferProp.Parameters().Count)
            return Evaluate((FormulaNode2)tReferProp.Parameters()[nIndex], context);

        return ErrorValue2.Value;
    }

    /// <summary>
    /// Needs exactly two parameters, the number and the significance. An empty argument in either
    /// place makes the result 0 rather than an error.
    /// </summary>
    private object Ceiling(FormulaNode2 tReferProp, Cell3 context)
    {
        double nNumber, nSignificance, nResult;
        object aReturn, bReturn;

        if (tReferProp.Parameters().Count != 2)
            throw new RecordException(ErrorCode.Value, " " + context.Workbook2().CurrentFormula().FormulaString() + " " + context.Address());

        aReturn = Evaluate((FormulaNode2)tReferProp.Parameters()[0], context);
        if (aReturn == null)
            return 0d;
        aReturn = CellValueHelpers.FormatCellText(aReturn, Context2.BookModel().Date1904());
        if (aReturn is ErrorValue2)
            return aReturn;
        // The cast relies on the converted value being a double whenever it is not an error.
        nNumber = (double)aReturn;

        bReturn = Evaluate((FormulaNode2)tReferProp.Parameters()[1], context);
        if (bReturn == null)
            return 0d;
        bReturn = CellValueHelpers.FormatCellText(bReturn, Context2.BookModel().Date1904());
        if (bReturn is ErrorValue2)
            return bReturn;
        nSignificance = (double)bReturn;

        // Zero in either argument returns 0, which also keeps the division below from dividing by
        // zero.
        if (nNumber == 0d || nSignificance == 0d)
            return 0d;

        // The quotient is rounded up and multiplied back. 7 and 2 give Ceiling(3.5) = 4, so 8. -7
        // and -2 give 4, so -8. -7 and 2 give -3, which is negative and returns the Num error.
        nResult = Math.Ceiling(nNumber / nSignificance);
        if (nResult < 0d)
            return ErrorValue2.Num;

        return nResult * nSignificance;
    }

    /// <summary>
    /// Returns true only when every counted argument is non-zero or true, and false when any
    /// counted one is zero or false. It accepts 1 to 30 parameters and gives the Value error when
    /// no argument is counted.
    /// </summary>
    private object Sum2(FormulaNode2 tReferProp, Cell3 context)
    {
        int nChecked = 0;
        bool bResult = true;

        if (tReferProp.Parameters().Count == 0 || tReferProp.Parameters().Count > 30)
            throw new RecordException(ErrorCode.Value, " " + context.Workbook2().CurrentFormula().FormulaString() + " " + context.Address());

        for (int i = 0; i < tReferProp.Parameters().Count; i++)
        {
            FormulaNode2 aOpt = (FormulaNode2)tReferProp.Parameters()[i];
            object aValue = Evaluate(aOpt, context);

            if (aValue == null)
            {
                // An empty result whose node starts with token 22 counts as a false argument.
                if (aOpt.Tokens()[0] == 22)
                {
                    bResult = false;
                    nChecked++;
                }
                continue;
            }

            // Errors are checked before the false-result skip, so an error in any later argument
            // still replaces a false result.
            if (aValue is ErrorValue2)
                return aValue;

            // After a false result, later non-empty arguments are only counted, not inspected.
            if (!bResult)
            {
                nChecked++;
                continue;
            }

            switch (Type.GetTypeCode(aValue.GetType()))
            {
                case TypeCode.Boolean:
                    {
                        if (!(bool)aValue)
                            bResult = false;
                        nChecked++;
                        break;
                    }
                case TypeCode.Int32:
                    {
                        if ((int)aValue == 0)
                            bResult = false;
                        nChecked++;
                        break;
                    }
                case TypeCode.Double:
                    {
                        if ((double)aValue == 0d)
                            bResult = false;
                        nChecked++;
                        break;
                    }
                // Dates are counted but never make the result false.
                case TypeCode.DateTime:
                    {
                        nChecked++;
                        break;
                    }
                case TypeCode.String:
                    {
                        // Text is neither counted nor tested. It is allowed only when the node's
                        // first token is 34 or an identifier byte, otherwise the whole call gives
                        // the Value error.
                        if (aOpt.Tokens()[0] != 34 && !CellValueHelpers.IsIdentifierByte(aOpt.Tokens()[0]))
                            return ErrorValue2.Value;
                        break;
                    }
                default:
                    {
                        // An array is read as rows of values. Empty cells and text are skipped, an
                        // error anywhere returns at once, and the whole array adds one to the
                        // count if it held at least one boolean or number.
                        if (aValue is Array)
                        {
                            Array aArray = (Array)aValue;
                            bool bFound = false;
                            for (int r = 0; r < aArray.Length; r++)
                            {
                                Array aa = (Array)aArray.GetValue(r);
                                if (aa == null) continue;

                                for (int t = 0; t < aa.Length; t++)
                                {
                                    object res = aa.GetValue(t);
                                    if (res == null) continue;
                                    if (res is ErrorValue2)
                                        return res;
                                    // Once a false value is found, the rest of the array is still
                                    // scanned so that a later error is returned.
                                    if (!bResult) continue;

                                    switch (Type.GetTypeCode(res.GetType()))
                                    {
                                        case TypeCode.Boolean:
                                            if (!(bool)res)
                                                bResult = false;
                                            bFound = true;
                                            break;
                                        case TypeCode.Int32:
                                            if ((int)res == 0)
                                                bResult = false;
                                            bFound = true;
                                            break;
                                        case TypeCode.Double:
                                            if ((double)res == 0d)
                                                bResult = false;
                                            bFound = true;
                                            break;
                                    }
                                }
                            }
                            if (bFound)
                                nChecked++;
                        }
                        break;
                    }
            }
        }

        if (nChecked != 0)
            return bResult;

        return ErrorValue2.Value;
    }

    /// <summary>
    /// Needs at least one parameter and divides the sum of the numeric values by how many were
    /// counted.
    /// </summary>
    private object Average(FormulaNode2 tReferProp, Cell3 context)
    {
        double nResult = 0.0;
        int nParam = 0;

        object aReturn;

        if (tReferProp.Parameters().Count == 0)
            throw new RecordException(ErrorCode.Value, " " + context.Workbook2().CurrentFormula().FormulaString() + " " + context.Address());

        for (int d = 0; d < tReferProp.Parameters().Count; d++)
        {
            FormulaNode2 aOpt = (FormulaNode2)tReferProp.Parameters()[d];
            aReturn = Evaluate(aOpt, context);
            if (aReturn == null) continue;

            // Array elements add doubles as they are and dates as serial numbers, each counted
            // once. Other element types are ignored.
            if (aReturn is Array)
            {
                Array aArray = (Array)aReturn, bArray;
                for (int i = 0; i < aArray.Length; i++)
                {
                    bArray = (Array)aArray.GetValue(i);
                    for (int n = 0; n < bArray.Length; n++)
                    {
                        object nArry = bArray.GetValue(n);
                        if (nArry == null) continue;

                        if (nArry is ErrorValue2)
                            return nArry;

                        switch (Type.GetTypeCode(nArry.GetType()))
                        {
                            case TypeCode.Double:
                                nResult += (double)nArry;
                                nParam++;
                                break;
                            case TypeCode.DateTime:
                                nResult += DateConverter.ToOADate((DateTime)nArry, Context2.BookModel().Date1904());
                                nParam++;
                                break;
                        }
                    }
                }
            }
            else
            {
                if (aReturn is ErrorValue2)
                    return aReturn;

                // For nodes whose first token is 11, 23, 29, 33 or 34, ConvertCellValue is called
                // with conversion turned off.
                bool bConvert = true;
                if (aOpt.Tokens() != null)
                {
                    byte nToken = aOpt.Tokens()[0];
                    if (nToken == 11 || nToken == 23 || nToken == 29 || nToken == 33 || nToken == 34)
                        bConvert = false;
                }

                aReturn = CellValueHelpers.ConvertCellValue(Context2, aReturn, bConvert);
                if (aReturn is ErrorValue2)
                    return aReturn;

                // The converted value is cast straight to double, so ConvertCellValue must return
                // a double or an error here.
                nResult += (double)aReturn;
                // A non-array argument adds Position + 1 to the count, so a Position left by the
                // evaluation adds that many more values. With Position 0, the arguments 2 and 4
                // give 6 / 2 = 3.
                nParam += Position + 1;
            }

            // Position is reset after every argument so one argument's value does not change the
            // next one's count.
            Position = 0;
        }

        if (nParam != 0)
        {
            nResult /= nParam;
            Position = 0;
            return nResult;
        }

        // When nothing is counted, including when every argument is empty, the result is the
        // divide-by-zero error.
        return ErrorValue2.DivZero;
    }

    /// <summary>
    /// Takes exactly one argument in radians. After conversion a double yields its cosine, and any
    /// other value, such as an error, is returned unchanged.
    /// </summary>
    private object Cos(FormulaNode2 tReferProp, Cell3 context)
    {
        object aReturn;

        if (tReferProp.Parameters().Count == 1)
        {
            aReturn = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)tReferProp.Parameters()[0], context), Context2.BookModel().Date1904());
            if (aReturn is double)
                return Math.Cos((double)aReturn);
            else return aReturn;
        }
        else throw new RecordException(ErrorCode.Value, " " + context.Workbook2().CurrentFormula().FormulaString() + " " + context.Address());
    }

    /// <summary>
    /// Takes exactly one argument in radians. After conversion a double yields its sine, and any
    /// other value is returned unchanged.
    /// </summary>
    private object Sin(FormulaNode2 tReferProp, Cell3 context)
    {
        object aReturn;

        if (tReferProp.Parameters().Count == 1)
        {
            aReturn = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)tReferProp.Parameters()[0], context), Context2.BookModel().Date1904());
            if (aReturn is double)
                return Math.Sin((double)aReturn);
            else return aReturn;
        }
        else throw new RecordException(ErrorCode.Value, " " + context.Workbook2().CurrentFormula().FormulaString() + " " + context.Address());

    }

    /// <summary>
    /// Takes exactly one argument and returns its arc cosine in radians, from 0 to π. A value
    /// beyond -1 or 1 gives the Num error, and a converted value that is not a double is returned
    /// unchanged.
    /// </summary>
    private object Acos(FormulaNode2 tReferProp, Cell3 context)
    {
        double d;
        object aReturn;

        if (tReferProp.Parameters().Count == 1)
        {
            aReturn = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)tReferProp.Parameters()[0], context), Context2.BookModel().Date1904());

            if (aReturn is double)
                d = (double)aReturn;
            else return aReturn;

            if (Math.Abs(d) > 1)
                return ErrorValue2.Num;

            return Math.Acos(d);
        }
        else throw new RecordException(ErrorCode.Value, " " + context.Workbook2().CurrentFormula().FormulaString() + " " + context.Address());
    }
}
