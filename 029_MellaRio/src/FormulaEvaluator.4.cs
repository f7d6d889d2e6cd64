/*
 * Evaluates unary negation, an addition form, multiplication, division, TIME-style assembly, digit
 * truncation and case conversion for formula nodes against a cell. Each method reads the node's
 * children through pdj() and resolves each child by its pdk() kind: references through uxw, names
 * through EvaluateName, sub-expressions through uyb, or any node through Evaluate. Results come
 * back as doubles, strings, jagged object arrays or ErrorValue2 instances, and an error met in a
 * scalar operand is mostly returned unchanged rather than combined. Dates become numbers through
 * DateConverter.asia using Context.BookModel().xga(). Array operands are passed to
 * JaggedArrayZalnenor helpers, except in negation, which rewrites the elements here.
 */
using System;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// When the first pdh() entry is 4, both children are resolved and passed to
    /// NumericZalnenor.Add; otherwise the single child is negated. Scalar negation turns null into
    /// 0, true into -1 and false into 0, and returns errors as they are; e.g. a reference holding
    /// 2.5 gives -2.5.
    /// </summary>
    private object EvaluateOperand(FormulaNode2 A_0, Cell3 A_1)
    {
        object o, o2;
        if (A_0.pdh()[0] == 4)
        {
            FormulaNode2 left = (FormulaNode2)A_0.pdj()[0];
            FormulaNode2 right = (FormulaNode2)A_0.pdj()[1];
            switch (left.pdk())
            {
                case NodeKind.Reference:
                    o = uxw(left, A_1);
                    break;
                case NodeKind.Name:
                    o = EvaluateName(left, A_1);
                    break;
                case NodeKind.Expression:
                    o = uyb(left, A_1);
                    break;
                default:
                    o = null;
                    break;
            }
            switch (right.pdk())
            {
                case NodeKind.Reference:
                    o2 = uxw(right, A_1);
                    break;
                case NodeKind.Name:
                    o2 = EvaluateName(right, A_1);
                    break;
                case NodeKind.Expression:
                    o2 = uyb(right, A_1);
                    break;
                default:
                    o2 = null;
                    break;
            }
            // Null and error operands reach Add unchanged, with false as its last flag; this
            // branch does no checks of its own.
            return NumericZalnenor.Add(Context, o, o2, false);
        }

        FormulaNode2 operand = (FormulaNode2)A_0.pdj()[0];
        switch (operand.pdk())
        {
            case NodeKind.Reference:
                o = uxw(operand, A_1);
                if (o == null)
                {
                    return 0d;
                }
                if (o is ErrorValue2)
                {
                    return o;
                }
                // Only reference results accept a numeric string, which is parsed and negated. Any
                // type not listed here, such as a range array, leaves the switch and goes to the
                // element-wise code below.
                switch (Type.GetTypeCode(o.GetType()))
                {
                    case TypeCode.Boolean:
                        if ((bool)o)
                        {
                            return -1d;
                        }
                        return 0d;
                    case TypeCode.Double:
                        return -1d * (double)o;
                    case TypeCode.DateTime:
                        return -1d * DateConverter.asia((System.DateTime)o, Context.BookModel().xga());
                    case TypeCode.String:
                        if (TextHelper.ayjt((string)o))
                        {
                            return -1d * Double.Parse((string)o);
                        }
                        return ErrorValue2.Value;
                }
                break;
            case NodeKind.Name:
                o = EvaluateName(operand, A_1);
                if (o == null)
                {
                    return 0d;
                }
                if (o is ErrorValue2)
                {
                    return o;
                }
                switch (Type.GetTypeCode(o.GetType()))
                {
                    case TypeCode.Boolean:
                        if ((bool)o)
                        {
                            return -1d;
                        }
                        return 0d;
                    case TypeCode.Double:
                        return -1d * (double)o;
                    case TypeCode.DateTime:
                        return -1d * DateConverter.asia((System.DateTime)o, Context.BookModel().xga());
                    // A string from a name is never parsed, unlike one from a reference; it always
                    // gives a Value error.
                    case TypeCode.String:
                        return ErrorValue2.Value;
                }
                // Only a jagged array that HasMatchingReference accepts goes on to element-wise
                // negation; anything else is a Value error.
                if (!(o is object[][]) || !HasMatchingReference(operand))
                {
                    return ErrorValue2.Value;
                }
                break;
            case NodeKind.Expression:
                o = uyb(operand, A_1);
                if (o == null)
                {
                    return 0d;
                }
                if (o is ErrorValue2)
                {
                    return o;
                }
                // Expression results are negated only when Boolean or Double, so strings, dates
                // and arrays from this branch all give a Value error and never reach the array
                // loop.
                switch (Type.GetTypeCode(o.GetType()))
                {
                    case TypeCode.Boolean:
                        if ((bool)o)
                        {
                            return -1d;
                        }
                        return 0d;
                    case TypeCode.Double:
                        return -1d * (double)o;
                }
                return ErrorValue2.Value;
            default:
                // An unrecognised operand kind gives null, not an error value.
                return null;
        }

        if (!(o is object[][]))
        {
            return ErrorValue2.Value;
        }
        // Cells of the array from CloneJagged are overwritten in place. Nulls stay null, bools
        // become -1 or 0, doubles and dates are negated, and any other type, including strings,
        // becomes a Value error.
        object[][] arrS = JaggedArrayHelper.CloneJagged((object[][])o);
        for (int i = 0; i < arrS.Length; i++)
        {
            object[] arrT = arrS[i];
            for (int j = 0; j < arrT.Length; j++)
            {
                object t = arrT[j];
                if (t == null)
                {
                    continue;
                }
                switch (Type.GetTypeCode(t.GetType()))
                {
                    case TypeCode.Boolean:
                        if ((bool)t)
                        {
                            arrT[j] = -1d;
                        }
                        else
                        {
                            arrT[j] = 0d;
                        }
                        break;
                    case TypeCode.Double:
                        arrT[j] = -1d * (double)t;
                        break;
                    case TypeCode.DateTime:
                        arrT[j] = -1d * DateConverter.asia((System.DateTime)t, Context.BookModel().xga());
                        break;
                    default:
                        arrT[j] = ErrorValue2.Value;
                        break;
                }
            }
        }
        return arrS;
    }
    /// <summary>
    /// Multiplies two operands. A null side counts as 0, and an array on either side sends both raw
    /// values to ApplyOperationPairwise. The left side is checked first, so a left array goes
    /// pairwise even when the right side is null or an error.
    /// </summary>
    private object EvaluateMultiply(FormulaNode2 A_0, Cell3 A_1)
    {
        FormulaNode2 left = (FormulaNode2)A_0.pdj()[0];
        FormulaNode2 right = (FormulaNode2)A_0.pdj()[1];
        object o, o2;
        switch (left.pdk())
        {
            case NodeKind.Reference:
                o = uxw(left, A_1);
                break;
            case NodeKind.Name:
                o = EvaluateName(left, A_1);
                break;
            case NodeKind.Expression:
                o = uyb(left, A_1);
                break;
            default:
                o = null;
                break;
        }
        switch (right.pdk())
        {
            case NodeKind.Reference:
                o2 = uxw(right, A_1);
                break;
            case NodeKind.Name:
                o2 = EvaluateName(right, A_1);
                break;
            case NodeKind.Expression:
                o2 = uyb(right, A_1);
                break;
            default:
                o2 = null;
                break;
        }
        if (o == null)
        {
            o = 0d;
        }
        else
        {
            if (o is Array)
            {
                return JaggedArrayZalnenor.ApplyOperationPairwise(Context, o, o2);
            }
            o = CellValueHelpers.FormatCellText(o, Context.BookModel().xga());
        }
        if (o is ErrorValue2)
        {
            return o;
        }
        // Once the left side is known not to be an error, a null right operand gives 0 straight
        // away, whatever the left value is.
        if (o2 == null)
        {
            return 0d;
        }
        if (o2 is Array)
        {
            return JaggedArrayZalnenor.ApplyOperationPairwise(Context, o, o2);
        }
        o2 = CellValueHelpers.FormatCellText(o2, Context.BookModel().xga());
        if (o2 is ErrorValue2)
        {
            return o2;
        }
        // The casts expect FormatCellText to have turned each non-error scalar into a double.
        double num = (double)o; double num2 = (double)o2; double num3 = num * num2;
        // Products within decimal range are passed through decimal, where Convert.ToDecimal keeps
        // at most 15 significant digits; e.g. 0.1 * 3 = 0.30000000000000004 comes back as 0.3.
        // Larger magnitudes skip this step, because the conversion would overflow.
        if(Math.Abs(num3)<7.922816251426434E+28)//decimal最大值
        {
            return (double)Convert.ToDecimal(num3);
        }
        return num3;
    }
    /// <summary>
    /// Divides the left operand by the right through NumericZalnenor.Divide, or through
    /// ApplyOperationToRows when either side is an array.
    /// </summary>
    private object EvaluateRange2(FormulaNode2 A_0, Cell3 A_1)
    {
        FormulaNode2 left = (FormulaNode2)A_0.pdj()[0];
        FormulaNode2 right = (FormulaNode2)A_0.pdj()[1];
        object o, o2;
        switch (left.pdk())
        {
            case NodeKind.Reference:
                o = uxw(left, A_1);
                break;
            case NodeKind.Name:
                o = EvaluateName(left, A_1);
                break;
            case NodeKind.Expression:
                o = uyb(left, A_1);
                break;
            default:
                o = null;
                break;
        }
        // A null left counts as 0. A left error returns before the right child is evaluated at
        // all.
        if (o == null)
        {
            o = 0d;
        }
        else if (o is ErrorValue2)
        {
            return o;
        }
        switch (right.pdk())
        {
            case NodeKind.Reference:
                o2 = uxw(right, A_1);
                break;
            case NodeKind.Name:
                o2 = EvaluateName(right, A_1);
                break;
            case NodeKind.Expression:
                o2 = uyb(right, A_1);
                break;
            default:
                o2 = null;
                break;
        }
        // A null divisor gives DivisionByZero here instead of being treated as 0, unlike the left
        // side.
        if (o2 == null)
        {
            return ErrorValue2.DivisionByZero;
        }
        if (o2 is ErrorValue2)
        {
            return o2;
        }
        if (o is Array || o2 is Array)
        {
            return JaggedArrayZalnenor.ApplyOperationToRows(Context, o, o2);
        }
        return NumericZalnenor.Divide(Context, o, o2);
    }
    /// <summary>
    /// Builds a time serial from hour, minute and second children as a fraction of the 86400
    /// seconds in a day.
    /// </summary>
    private object EvaluateTime(FormulaNode2 A_0, Cell3 A_1)
    {
        double result;
        object[] array = new object[3];
        for (int i = 0; i < 3; i++)
        {
            FormulaNode2 node = (FormulaNode2)A_0.pdj()[i];
            array[i] = Evaluate(node, A_1);
            array[i] = CellValueHelpers.FormatCellText(array[i], Context.BookModel().xga());
            if (array[i] is ErrorValue2)
            {
                return array[i];
            }
            // The int cast truncates numbers toward zero. A date supplies its Hour, Minute or
            // Second according to the argument's position, and any other type is a Value error.
            switch (Type.GetTypeCode(array[i].GetType()))
            {
                case TypeCode.Double:
                    array[i] = (int)ValueConverter2.ToDouble(array[i]);
                    break;
                case TypeCode.DateTime:
                    switch (i)
                    {
                        case 0:
                            array[0] = ((System.DateTime)array[0]).Hour;
                            break;
                        case 1:
                            array[1] = ((System.DateTime)array[1]).Minute;
                            break;
                        case 2:
                            array[2] = ((System.DateTime)array[2]).Second;
                            break;
                    }
                    break;
                default:
                    return ErrorValue2.Value;
            }
        }
        int num = (int)array[0], num2 = (int)array[1], num3 = (int)array[2];
        // Overflow carries upward: seconds into minutes, minutes into hours, then hours wrap at
        // 24. E.g. 25, 61, 75 becomes 2:02:15, giving 7335 / 86400 ≈ 0.0849.
        num2 += num3 / 60;
        num3 %= 60;
        num += num2 / 60;
        num2 %= 60;
        num %= 24;
        // C# remainders keep the dividend's sign, so negative parts survive the wrap and only a
        // negative total is rejected. E.g. 1 hour and -30 minutes gives 1800 / 86400, while -1
        // hour gives a Num error.
        if ((result = ((num * 3600) + (num2 * 60) + num3) / 86400d) < 0)
        {
            return ErrorValue2.Num;
        }
        return result;
    }
    /// <summary>
    /// Cuts the first child's value toward zero at the digit count from the optional second child,
    /// which is 0 when absent. Positive values use floor and negative ones ceiling, so values are
    /// never rounded away from zero.
    /// </summary>
    private object EvaluateRound(FormulaNode2 A_0, Cell3 A_1)
    {
        int num2 = 0;
        FormulaNode2 node = (FormulaNode2)A_0.pdj()[0];
        object obj2 = Evaluate(node, A_1);
        obj2 = CellValueHelpers.FormatCellText(obj2, Context.BookModel().xga());
        if (obj2 is ErrorValue2)
        {
            return obj2;
        }
        object d = null;
        if (A_0.pdj().Count == 2)
        {
            d = Evaluate((FormulaNode2)A_0.pdj()[1], A_1);
            d = CellValueHelpers.FormatCellText(d, Context.BookModel().xga());
            if (d is ErrorValue2)
            {
                return d;
            }
        }
        // The cast expects a double from FormatCellText. Zero is returned at once, whatever the
        // digit count.
        double num2d = (double)obj2;
        if (num2d == 0)
        {
            return num2d;
        }
        if (d != null)
        {
            num2 = (int)ValueConverter2.ToDouble(d);
        }
        if (num2 == 0)
        {
            if (num2d > 0)
            {
                return Math.Floor(num2d);
            }
            return Math.Ceiling(num2d);
        }
        // For positive digit counts, the kept decimals are copied from the invariant-culture text
        // of the absolute value rather than found by binary scaling. E.g. 3.14159 with 2 digits
        // reads "3.14159", finds the dot at index 1 and adds 1/10 and 4/100 to 3, giving 3.14.
        if (num2 > 0)
        {
            double abs = Math.Abs(num2d);
            string text = abs.ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (text.IndexOf('E') == -1)
            {
                int num = text.IndexOf('.');
                // With no dot, or with no more decimals than requested, the value is returned
                // unchanged. E.g. 2.5 with 2 digits: 1 + 2 reaches the length 3.
                if (num == -1 || num + num2 >= text.Length)
                {
                    return num2d;
                }
                double result = Math.Floor(abs);
                double divisor = 10;
                for (int i = 1; i <= num2; i++)
                {
                    result += (text[num + i] - 48) / divisor;
                    divisor *= 10;
                }
                if (num2d > 0)
                {
                    return result;
                }
                return -result;
            }
        }
        // Reached for negative digit counts and for text in exponent form. E.g. 1234.5 with -2
        // gives pow 0.01, floor(12.345) = 12 and 12 / 0.01 = 1200.
        double pow = Math.Pow(10, num2);
        // The clamp affects only the Math.Round call, whose digits argument cannot be negative;
        // pow has already used the original count.
        if (num2 < 0)
        {
            num2 = 0;
        }
        if (num2d > 0)
        {
            return Math.Round((Math.Floor(num2d * pow)) / pow, num2);
        }
        return Math.Round((Math.Ceiling(num2d * pow)) / pow, num2);
    }
    /// <summary>
    /// Returns the child's ToString in upper case when A_2 is true and in lower case otherwise,
    /// using current-culture casing without FormatCellText. A null value gives an empty string, and
    /// errors pass through unchanged.
    /// </summary>
    private object EvaluateText(FormulaNode2 A_0, Cell3 A_1, bool A_2)
    {
        FormulaNode2 node = (FormulaNode2)A_0.pdj()[0];
        object obj = Evaluate(node, A_1);
        if (obj != null)
        {
            if (obj is ErrorValue2)
            {
                return obj;
            }
            if (A_2)
            {
                return obj.ToString().ToUpper();
            }
            return obj.ToString().ToLower();
        }
        return "";
    }
}
