/*
 * Evaluates spreadsheet functions: rounding up to a multiple, a logical all-true test over scalars
 * and arrays, an arithmetic mean, and circular and hyperbolic trigonometry. Each evaluator takes
 * the argument node and the calling cell, checks the argument count and throws CriteriaException
 * naming the sheet and cell address when it is wrong, then resolves each child through
 * ResolveValue. Values are converted with FormulaHelper using the document's 1904 date flag. Bad
 * values come back as ErrorValue2 results instead of exceptions. The mean also reads and resets
 * the shared cachedCount field.
 */
using System;

/// <summary>
/// 公式函数执行类
/// </summary>
internal partial class FormulaEvaluator7
{

    #region 数学函数

    /// <summary>
    /// CEILING
    /// 将数值向上舍入为最接近的基数的倍数
    /// </summary>
    private object EvaluateCeiling(DocumentNode args, Cell cell)
    {
        double d = 0;
        double number = 0;
        double significance = 0;

        object result = null;
        object o = null;

        // Exactly two arguments are required: the number and the significance.
        if (args.Children().Count == 2)
        {
            result = ResolveValue((DocumentNode)args.Children()[0], cell);
        }
        else
        {
            throw new CriteriaException(StatusCode.InvalidArgument, "Formula Error:" + cell.Context().Worksheet().Name() + "'" + cell.Address());
        }
        // An empty first argument yields 0 and never reaches the second argument.
        if (result == null) return 0d;
        result = FormulaHelper.ParseNumericText(result, Context.Document().IsDate1904());
        // Errors from conversion are returned as the function result rather than thrown.
        if (result is ErrorValue2) return result;
        number = (double)result;

        o = ResolveValue((DocumentNode)args.Children()[1], cell);
        if (o == null) return 0d;
        o = FormulaHelper.ParseNumericText(o, Context.Document().IsDate1904());
        if (o is ErrorValue2) return o;
        significance = (double)o;

        // A zero on either side short-circuits to 0, which also avoids dividing by zero below.
        if (number == 0 || significance == 0) return 0d;
        // The number is rounded up in units of significance, e.g. 7 and 2 give 3.5, Ceiling gives
        // 4, result 8; -7 and -2 give 3.5, 4, result -8.
        d = Math.Ceiling(number / significance);
        // A negative quotient means the signs differ, e.g. -7 and 2 give Ceiling(-3.5) = -3, which
        // is reported as #NUM.
        if (d < 0)
        {
            return ErrorValue2.Num;
        }
        return d * significance;
    }

    /// <summary>
    /// AND
    /// 所有参数均为 TRUE 时返回 TRUE
    /// </summary>
    private object EvaluateRangeAggregate(DocumentNode args, Cell cell)
    {
        // Between 1 and 255 arguments are accepted.
        if (args.Children().Count == 0 || args.Children().Count > 255)
        {
            throw new CriteriaException(StatusCode.InvalidArgument, "Formula Error:" + cell.Context().Worksheet().Name() + "'" + cell.Address());
        }

        // counted tracks how many arguments contributed a logical value; if none did, the result
        // is #VALUE.
        int counted = 0;
        object value = null;
        bool result = true;

        for (int index = 0; index < args.Children().Count; index++)
        {
            DocumentNode child = (DocumentNode)args.Children()[index];
            value = ResolveValue(child, cell);
            if (value == null)
            {
                // An empty value is skipped unless its first payload byte is 22, in which case it
                // counts as FALSE.
                if (child.Payload()[0] == 22)
                {
                    result = false;
                    counted++;
                }
                continue;
            }
            // An error argument is returned at once, even if the result is already FALSE.
            if (value is ErrorValue2) return value;
            // Once the result is FALSE, later non-null, non-error arguments are only counted and
            // not inspected further, so arrays after that point are not walked.
            if (!result)
            {
                counted++;
                continue;
            }

            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            if (typeCode == TypeCode.Boolean)
            {
                if (!(bool)value) result = false;
                counted++;
                continue;
            }
            // Integers and doubles are FALSE only when zero, e.g. AND(TRUE, 0) gives FALSE with
            // counted = 2.
            if (typeCode == TypeCode.Int32)
            {
                if ((int)value == 0) result = false;
                counted++;
                continue;
            }
            switch (typeCode)
            {
                case TypeCode.Double:
                    if ((double)value == 0d) result = false;
                    counted++;
                    continue;
                // Dates count as an argument but never turn the result FALSE.
                case TypeCode.DateTime:
                    counted++;
                    continue;
                // Text is rejected with #VALUE unless FormulaHelper.IsPrintableByte accepts the
                // first payload byte. Accepted text is skipped without being counted.
                case TypeCode.String:
                    if (!FormulaHelper.IsPrintableByte(child.Payload()[0]))
                    {
                        return ErrorValue2.Value;
                    }
                    continue;
            }

            // Any other value is walked as an array of row arrays; a non-array value is ignored.
            Array rows = value as Array;
            if (rows == null) continue;

            bool found = false;
            for (int r = 0; r < rows.Length; r++)
            {
                Array row = (Array)rows.GetValue(r);
                if (row == null) continue;
                for (int t = 0; t < row.Length; t++)
                {
                    object item = row.GetValue(t);
                    if (item == null) continue;
                    if (item is ErrorValue2) return item;
                    // Errors inside the array are still returned after the result is FALSE; only
                    // the logical test is skipped.
                    if (!result) continue;

                    TypeCode itemType = Type.GetTypeCode(item.GetType());
                    if (itemType == TypeCode.Boolean)
                    {
                        if (!(bool)item) result = false;
                        found = true;
                    }
                    else if (itemType == TypeCode.Int32)
                    {
                        if ((int)item == 0) result = false;
                        found = true;
                    }
                    else if (itemType == TypeCode.Double)
                    {
                        if ((double)item == 0d) result = false;
                        found = true;
                    }
                }
            }
            // A whole array adds at most one to counted, and only if it held at least one boolean
            // or number.
            if (found)
            {
                counted++;
            }
        }

        if (counted == 0)
        {
            return ErrorValue2.Value;
        }
        return result;
    }

    /// <summary>
    /// AVERAGE
    /// 返回参数的平均值
    /// </summary>
    private object EvaluateAverage(DocumentNode args, Cell cell)
    {
        // At least one argument is required.
        if (args.Children().Count == 0)
        {
            throw new CriteriaException(StatusCode.InvalidArgument, "Formula Error:" + cell.Context().Worksheet().Name() + "'" + cell.Address());
        }
        double total = 0;
        int valueCount = 0;

        for (int index = 0; index < args.Children().Count; index++)
        {
            DocumentNode child = (DocumentNode)args.Children()[index];
            object result = ResolveValue(child, cell);
            if (result == null) continue;

            // Array arguments sum only doubles and dates, so text, booleans and empty cells inside
            // a range are left out of both the total and the count.
            if (result is object[][])
            {
                object[][] rows = (object[][])result;
                for (int i = 0; i < rows.Length; i++)
                {
                    object[] row = rows[i];
                    if (row == null) continue;
                    for (int j = 0; j < row.Length; j++)
                    {
                        object item = row[j];
                        if (item == null) continue;
                        if (item is ErrorValue2) return item;
                        switch (Type.GetTypeCode(item.GetType()))
                        {
                            case TypeCode.Double:
                                total += (double)item;
                                valueCount++;
                                break;
                            case TypeCode.DateTime:
                                // Dates are turned into serial day numbers under the document's
                                // 1904 setting before being added.
                                total += FormatDetector.ToSerialDate((DateTime)item, Context.Document().IsDate1904());
                                valueCount++;
                                break;
                        }
                    }
                }
                // cachedCount is cleared after an array so any leftover value is not added to a
                // later scalar's count.
                cachedCount = 0;
                continue;
            }

            if (result is ErrorValue2) return result;

            // Text in scalar arguments is parsed as a number unless the child's first payload byte
            // is 11, 23, 29, 33 or 34.
            bool parseText = true;
            if (child.Payload() != null)
            {
                byte token = child.Payload()[0];
                if (token == 11 || token == 23 || token == 29 || token == 33 || token == 34)
                {
                    parseText = false;
                }
            }
            result = FormulaHelper.CoerceToNumber(Context, result, parseText);
            if (result is ErrorValue2) return result;
            total += (double)result;
            // A scalar adds one to the count plus whatever cachedCount holds, and the field is
            // zeroed right after so it is consumed once. For example, AVERAGE(2, {4,6}) with
            // cachedCount 0 gives a total of 12 over a count of 3, which is 4.
            valueCount += cachedCount + 1;
            cachedCount = 0;
        }

        // If nothing numeric was found, the result is #DIV/0 instead of a division by zero.
        if (valueCount == 0)
        {
            return ErrorValue2.Div0;
        }
        total /= valueCount;
        // cachedCount is cleared again so the field does not leak into the next evaluation.
        cachedCount = 0;
        return total;
    }

    #endregion

    #region 三角函数

    /// <summary>
    /// COS
    /// 返回给定角度的余弦值
    /// </summary>
    private object EvaluateCos(DocumentNode args, Cell cell)
    {
        object result = null;
        // Exactly one argument is accepted.
        if (args.Children().Count == 1)
        {
            result = ResolveValue((DocumentNode)args.Children()[0], cell);
            result = FormulaHelper.ParseNumericText(result, Context.Document().IsDate1904());
        }
        else
        {
            throw new CriteriaException(StatusCode.InvalidArgument, "Formula Error:" + cell.Context().Worksheet().Name() + "'" + cell.Address());
        }
        // A non-double result, such as an error value, is returned unchanged.
        if (result is double == false)
        {
            return result;
        }
        // The argument is taken in radians, as Math.Cos expects.
        return Math.Cos((double)result);
    }

    /// <summary>
    /// SIN
    /// 正弦
    /// </summary>
    private object EvaluateSin(DocumentNode args, Cell cell)
    {
        object result = null;
        if (args.Children().Count == 1)
        {
            result = ResolveValue((DocumentNode)args.Children()[0], cell);
            result = FormulaHelper.ParseNumericText(result, Context.Document().IsDate1904());
        }
        else
        {
            throw new CriteriaException(StatusCode.InvalidArgument, "Formula Error:" + cell.Context().Worksheet().Name() + "'" + cell.Address());
        }

        if (result is double == false)
        {
            return result;

        }

        // The argument is taken in radians, as Math.Sin expects.
        return Math.Sin((double)result);

    }

    /// <summary>
    ///  ACOS 
    ///  返回数字的反余弦值
    /// </summary>
    private object EvaluateAcos(DocumentNode args, Cell cell)
    {
        object result = null;
        if (args.Children().Count == 1)
        {
            result = ResolveValue((DocumentNode)args.Children()[0], cell);
            result = FormulaHelper.ParseNumericText(result, Context.Document().IsDate1904());
        }
        else
        {
            throw new CriteriaException(StatusCode.InvalidArgument, "Formula Error:" + cell.Context().Worksheet().Name() + "'" + cell.Address());
        }

        if (result is double == false)
        {
            return result;

        }
        double resu = (double)result;

        // Inputs outside [-1, 1] would make Math.Acos return NaN, so they are reported as #NUM;
        // the result is in radians from 0 to pi.
        if (Math.Abs(resu) > 1)
        {
            return ErrorValue2.Num;
        }

        return Math.Acos(resu);
    }

    /// <summary>
    /// ASIN
    /// 反正弦值
    /// </summary>
    private object EvaluateAsin(DocumentNode args, Cell cell)
    {
        object result = null;
        if (args.Children().Count == 1)
        {
            result = ResolveValue((DocumentNode)args.Children()[0], cell);
            result = FormulaHelper.ParseNumericText(result, Context.Document().IsDate1904());
        }
        else
        {
            throw new CriteriaException(StatusCode.InvalidArgument, "Formula Error:" + cell.Context().Worksheet().Name() + "'" + cell.Address());
        }

        if (result is double == false)
        {
            return result;

        }
        double resu = (double)result;
        // Inputs outside [-1, 1] would make Math.Asin return NaN, so they are reported as #NUM;
        // the result is in radians from -pi/2 to pi/2.
        if (resu > 1 || resu < -1)
        {
            return ErrorValue2.Num;
        }
        return Math.Asin((double)result);
    }

    /// <summary>
    /// SINH 
    /// 双曲正弦
    /// </summary>
    private object EvaluateSinh(DocumentNode args, Cell cell)
    {
        object result = null;
        if (args.Children().Count == 1)
        {
            result = ResolveValue((DocumentNode)args.Children()[0], cell);
            result = FormulaHelper.ParseNumericText(result, Context.Document().IsDate1904());
        }
        else
        {
            throw new CriteriaException(StatusCode.InvalidArgument, "Formula Error:" + cell.Context().Worksheet().Name() + "'" + cell.Address());
        }

        if (result is double == false)
        {
            return result;

        }

        // Large magnitudes overflow to positive or negative infinity in Math.Sinh; no range check
        // is applied here.
        return Math.Sinh((double)result);
    }

    /// <summary>
    /// COSH
    /// 返回数字的双曲余弦值
    /// </summary>
    private object EvaluateCosh(DocumentNode args, Cell cell)
    {
        object result = null;
        if (args.Children().Count == 1)
        {
            result = ResolveValue((DocumentNode)args.Children()[0], cell);
            result = FormulaHelper.ParseNumericText(result, Context.Document().IsDate1904());
        }
        else
        {
            throw new CriteriaException(StatusCode.InvalidArgument, "Formula Error:" + cell.Context().Worksheet().Name() + "'" + cell.Address());
        }
        if (result is double == false)
        {
            return result;

        }
        // Math.Cosh is at least 1 for finite input and overflows to positive infinity for large
        // magnitudes; no range check is applied here.
        return Math.Cosh((double)result);
    }
    #endregion


}
