/*
 * Built-in spreadsheet functions for the formula evaluator: a logical test over many operands, an
 * average, and the trigonometric and hyperbolic functions. Each method is called with a function
 * node and the cell that owns the formula. Each one evaluates its operands through Evaluate, turns
 * the results into values it can test or add up, and returns either a value or an ErrorValue2. A
 * wrong operand count throws RecordException instead of returning an error value. Average also
 * reads and resets the shared depth field, which changes how many values a scalar operand counts
 * as.
 */
using System;

internal partial class FormulaEvaluator
{
    #region Func
    /// <summary>
    /// Returns true only if no counted value is FALSE or zero. Example: operands TRUE and 0 give
    /// result false with count 2, so it returns false. Operands that yield only ignored strings
    /// leave count at 0, which gives ErrorValue2.Value.
    /// </summary>
    private object SearchRange(FormulaNode2 node, Cell3 cell)
    {
        // One to 255 operands are accepted; anything outside that range throws rather than
        // returning an error value.
        if (node.Operands().Count == 0 || node.Operands().Count > 255)
            throw new RecordException(ErrorCode.InvalidArgumentCount, "" + cell.Workbook2().Worksheet().Name() + "" + cell.Address());
        int count = 0;
        bool result = true;
        for (int d = 0; d < node.Operands().Count; d++)
        {
            FormulaNode2 operand = (FormulaNode2)node.Operands()[d];
            object subresult = Evaluate(operand, cell);
            // A null result is skipped unless the operand's first token byte is 22. In that case
            // it counts as a false value.
            if (subresult == null)
            {
                if (operand.TokenBytes()[0] == 22)
                {
                    result = false;
                    count++;
                }
                continue;
            }
            // The first error found, in operand order, is returned at once, even after result has
            // already turned false.
            if (subresult is ErrorValue2)
                return subresult;
            // Once result is false it cannot become true again, so later operands are only counted
            // and their types are not checked.
            if (!result)
            {
                count++;
                continue;
            }
            switch (Type.GetTypeCode(subresult.GetType()))
            {
                case TypeCode.Boolean:
                    if (!(bool)subresult)
                        result = false;
                    count++;
                    break;
                case TypeCode.Int32:
                    if ((int)subresult == 0)
                        result = false;
                    count++;
                    break;
                case TypeCode.Double:
                    if ((double)subresult == 0)
                        result = false;
                    count++;
                    break;
                // A date counts as a value but never makes the result false.
                case TypeCode.DateTime:
                    count++;
                    break;
                // A string is silently ignored, and not counted, when the operand's first token
                // byte passes IsIdentifierByte. Any other string makes the whole call return
                // ErrorValue2.Value.
                case TypeCode.String:
                    if (!CellValueHelpers.IsIdentifierByte(operand.TokenBytes()[0]))
                        return ErrorValue2.Value;
                    break;
                default:
                    {
                        // Non-array results of other types fall through and are neither counted
                        // nor tested.
                        Array rows = subresult as Array;
                        if (rows == null)
                            break;
                        // found makes a whole array add at most one to count, however many
                        // booleans or numbers it holds. An array made up only of strings, dates or
                        // nulls adds nothing.
                        bool found = false;
                        for (int r = 0; r < rows.Length; r++)
                        {
                            Array row = (Array)rows.GetValue(r);
                            if (row == null)
                                continue;
                            for (int t = 0; t < row.Length; t++)
                            {
                                object item = row.GetValue(t);
                                if (item == null)
                                    continue;
                                if (item is ErrorValue2)
                                    return item;
                                // After an item turns result false, the rest of this array is
                                // still scanned, but only for errors.
                                if (!result)
                                    continue;
                                switch (Type.GetTypeCode(item.GetType()))
                                {
                                    case TypeCode.Boolean:
                                        if (!(bool)item)
                                            result = false;
                                        found = true;
                                        break;
                                    case TypeCode.Int32:
                                        if ((int)item == 0)
                                            result = false;
                                        found = true;
                                        break;
                                    case TypeCode.Double:
                                        if ((double)item == 0)
                                            result = false;
                                        found = true;
                                        break;
                                }
                            }
                        }
                        if (found)
                            count++;
                        break;
                    }
            }
        }
        if (count == 0)
            return ErrorValue2.Value;
        return result;
    }

    /// <summary>
    /// Sums numbers and divides by how many were counted. Example: scalar operands 2 and 4, with
    /// depth at 0, give a sum of 6 and a count of 2, so the result is 3.
    /// </summary>
    private object Average(FormulaNode2 node, Cell3 cell)
    {
        // Zero operands throw, but operands that all contribute nothing reach the Div0 return at
        // the end.
        if (node.Operands().Count == 0)
            throw new RecordException(ErrorCode.InvalidArgumentCount, "" + cell.Workbook2().Worksheet().Name() + "" + cell.Address());
        double result = 0;
        int count = 0;
        for (int d = 0; d < node.Operands().Count; d++)
        {
            FormulaNode2 operand = (FormulaNode2)node.Operands()[d];
            object subresult = Evaluate(operand, cell);
            if (subresult == null)
                continue;
            // Only object[][] results are walked as ranges. Inside them, only doubles and dates
            // are counted, and other item types are skipped.
            if (subresult is object[][])
            {
                object[][] rows = (object[][])subresult;
                for (int i = 0; i < rows.Length; i++)
                {
                    object[] row = rows[i];
                    if (row == null)
                        continue;
                    for (int n = 0; n < row.Length; n++)
                    {
                        object item = row[n];
                        if (item == null)
                            continue;
                        if (item is ErrorValue2)
                            return item;
                        switch (Type.GetTypeCode(item.GetType()))
                        {
                            case TypeCode.Double:
                                result += (double)item;
                                count++;
                                break;
                            case TypeCode.DateTime:
                                // Dates are turned into serial numbers using the workbook's 1904
                                // date setting, so the same date averages differently under each
                                // system.
                                result += DateConverter.ToSerialNumber((DateTime)item, Context.BookModel().IsDate1904());
                                count++;
                                break;
                        }
                    }
                }
                // depth is cleared after a range so that its value does not carry over into the
                // count for the next operand.
                depth = 0;
                continue;
            }
            if (subresult is ErrorValue2)
                return subresult;
            // strict is turned off only for the first token bytes listed below. It is passed on to
            // ConvertCellValue, which decides how leniently the value is converted.
            bool strict = true;
            if (operand.TokenBytes() != null)
            {
                switch (operand.TokenBytes()[0])
                {
                    case 11:
                    case 23:
                    case 29:
                    case 33:
                    case 34:
                        strict = false;
                        break;
                }
            }
            subresult = CellValueHelpers.ConvertCellValue(Context, subresult, strict);
            if (subresult is ErrorValue2)
                return subresult;
            // The cast expects ConvertCellValue to have produced a double whenever it did not
            // return an error.
            result += (double)subresult;
            // A scalar adds depth plus one to the count, so with depth at 2 a single value counts
            // as three in the divisor.
            count += depth + 1;
            depth = 0;
        }
        if (count == 0)
            return ErrorValue2.Div0;
        result /= count;
        depth = 0;
        return result;
    }

    private object Cosine(FormulaNode2 node, Cell3 cell)
    {
        if (node.Operands().Count != 1)
            throw new RecordException(ErrorCode.InvalidArgumentCount, "" + cell.Workbook2().Worksheet().Name() + "" + cell.Address());
        FormulaNode2 operand = (FormulaNode2)node.Operands()[0];
        // FormatCellText turns the evaluated operand into a double when it can, using the
        // workbook's 1904 setting. Any other result, such as an error value, is returned
        // unchanged.
        object result = CellValueHelpers.FormatCellText(Evaluate(operand, cell), Context.BookModel().IsDate1904());
        if (!(result is double))
            return result;
        // The operand is taken in radians.
        return Math.Cos((double)result);
    }

    private object Sine(FormulaNode2 node, Cell3 cell)
    {
        if (node.Operands().Count != 1)
            throw new RecordException(ErrorCode.InvalidArgumentCount, "" + cell.Workbook2().Worksheet().Name() + "" + cell.Address());
        FormulaNode2 operand = (FormulaNode2)node.Operands()[0];
        object result = CellValueHelpers.FormatCellText(Evaluate(operand, cell), Context.BookModel().IsDate1904());
        if (!(result is double))
            return result;
        return Math.Sin((double)result);
    }

    private object ArcCosine(FormulaNode2 node, Cell3 cell)
    {
        if (node.Operands().Count != 1)
            throw new RecordException(ErrorCode.InvalidArgumentCount, "" + cell.Workbook2().Worksheet().Name() + "" + cell.Address());
        FormulaNode2 operand = (FormulaNode2)node.Operands()[0];
        object tempResult = CellValueHelpers.FormatCellText(Evaluate(operand, cell), Context.BookModel().IsDate1904());
        if (!(tempResult is double))
            return tempResult;
        double result = (double)tempResult;
        // Inputs outside -1 to 1 have no arc cosine. For example, 1.5 returns ErrorValue2.Num
        // instead of the NaN that Math.Acos would give.
        if (Math.Abs(result) > 1)
            return ErrorValue2.Num;
        return Math.Acos(result);
    }

    private object ArcSine(FormulaNode2 node, Cell3 cell)
    {
        if (node.Operands().Count != 1)
            throw new RecordException(ErrorCode.InvalidArgumentCount, "" + cell.Workbook2().Worksheet().Name() + "" + cell.Address());
        FormulaNode2 operand = (FormulaNode2)node.Operands()[0];
        object tempResult = CellValueHelpers.FormatCellText(Evaluate(operand, cell), Context.BookModel().IsDate1904());
        if (!(tempResult is double))
            return tempResult;
        double result = (double)tempResult;
        // Same domain check as ArcCosine: for example, -2 returns ErrorValue2.Num, while exactly 1
        // or -1 goes on to Math.Asin.
        if (result > 1 || result < -1)
            return ErrorValue2.Num;
        return Math.Asin(result);
    }

    private object HyperbolicSine(FormulaNode2 node, Cell3 cell)
    {
        if (node.Operands().Count != 1)
            throw new RecordException(ErrorCode.InvalidArgumentCount, "" + cell.Workbook2().Worksheet().Name() + "" + cell.Address());
        FormulaNode2 operand = (FormulaNode2)node.Operands()[0];
        object result = CellValueHelpers.FormatCellText(Evaluate(operand, cell), Context.BookModel().IsDate1904());
        if (!(result is double))
            return result;
        // Large inputs overflow: Math.Sinh returns infinity, and that value is returned without
        // being turned into an error.
        return Math.Sinh((double)result);
    }

    private object HyperbolicCosine(FormulaNode2 node, Cell3 cell)
    {
        if (node.Operands().Count != 1)
            throw new RecordException(ErrorCode.InvalidArgumentCount, "" + cell.Workbook2().Worksheet().Name() + "" + cell.Address());
        FormulaNode2 operand = (FormulaNode2)node.Operands()[0];
        object result = CellValueHelpers.FormatCellText(Evaluate(operand, cell), Context.BookModel().IsDate1904());
        if (!(result is double))
            return result;
        // As with HyperbolicSine, an input large enough to overflow returns positive infinity
        // rather than an error value.
        return Math.Cosh((double)result);
    }
    #endregion
}
