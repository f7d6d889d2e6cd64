/*
 * Evaluates two-operand formula nodes for the evaluator. The comparison and criteria paths first
 * resolve each child node by its kind: a stored value is read, a reference is evaluated, and a
 * nested expression is evaluated recursively. The comparison path spreads over jagged arrays on
 * either side. It sends each scalar pair to ApplyComparisonOperator, whose code comes from the
 * node's first payload entry. The date path turns its first operand into a date and its second
 * into a whole count before handing both to DateArithmetic.
 */
using System;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Yields an object[][] when either operand is an array, otherwise one scalar result. Error
    /// values are not checked here; they reach ApplyComparisonOperator and come back unchanged.
    /// </summary>
    private object EvaluateArrayOperation(DocumentNode A_0, Cell A_1)
    {
        object left;
        object right;
        // Index 0 is the left operand and index 1 the right.
        DocumentNode y = (DocumentNode) A_0.Children()[0];
        DocumentNode z = (DocumentNode) A_0.Children()[1];
        // Kinds outside the three handled ones give null, which ApplyComparisonOperator treats as
        // a blank side.
        switch (y.Kind())
        {
            case OperandKind2.Value:
                left = this.ReadCellValue(y, A_1);
                break;

            case OperandKind2.Reference:
                left = this.EvaluateReference(y, A_1);
                break;

            case OperandKind2.Expression:
                left = this.Evaluate(y, A_1);
                break;

            default:
                left = null;
                break;
        }
        switch (z.Kind())
        {
            case OperandKind2.Value:
                right = this.ReadCellValue(z, A_1);
                break;

            case OperandKind2.Reference:
                right = this.EvaluateReference(z, A_1);
                break;

            case OperandKind2.Expression:
                right = this.Evaluate(z, A_1);
                break;

            default:
                right = null;
                break;
        }
        // The left array is tested first. If both sides are arrays, the whole right array is
        // passed unchanged into each element comparison.
        if (left is Array)
        {
            object[][] rows = (object[][]) left;
            object[][] item = new object[rows.Length][];
            // Every result row gets the first row's width. With rows of lengths 3 and 2, the
            // second result row is [r, r, null], and its last slot stays unset.
            int width = rows[0].Length;
            for (int i = 0; i < rows.Length; i++)
            {
                object[] row = rows[i];
                item[i] = new object[width];
                // A missing row acts as a row of blanks: blank versus right is computed once and
                // copied across the full width.
                if (row == null)
                {
                    object blank = this.ApplyComparisonOperator(null, right, A_0.Payload()[0]);
                    for (int j = 0; j < width; j++)
                    {
                        item[i][j] = blank;
                    }
                }
                else
                {
                    for (int j = 0; j < row.Length; j++)
                    {
                        item[i][j] = this.ApplyComparisonOperator(row[j], right, A_0.Payload()[0]);
                    }
                }
            }
            return item;
        }
        // Each element of the outer array is cast to Array. Result row lengths follow each inner
        // length, so ragged input gives ragged output.
        if (right is Array)
        {
            Array array = (Array) right;
            object[][] item = new object[array.Length][];
            for (int i = 0; i < array.Length; i++)
            {
                Array inner = (Array) array.GetValue(i);
                item[i] = new object[inner.Length];
                for (int j = 0; j < inner.Length; j++)
                {
                    item[i][j] = this.ApplyComparisonOperator(left, inner.GetValue(j), A_0.Payload()[0]);
                }
            }
            return item;
        }
        // Applies only to scalars, since array results have returned already. In an auto-fit
        // context, a whitespace-only string such as "  " becomes 0.0. A null cell skips this step.
        if ((A_1 != null) && A_1.Context().aect().IsAutoFit())
        {
            if ((left is string) && (((string) left).Trim() == ""))
            {
                left = 0.0;
            }
            if ((right is string) && (((string) right).Trim() == ""))
            {
                right = 0.0;
            }
        }
        return this.ApplyComparisonOperator(left, right, A_0.Payload()[0]);
    }

    /// <summary>
    /// Error operands win first, and the left one wins when both sides are errors. After that the
    /// outcome depends on which sides are null. Two non-null values go to CriteriaEvaluator. A
    /// single null side is judged against zero or blank by type. Two nulls give a fixed answer per
    /// code. Any code outside 9–14 yields null.
    /// </summary>
    private object ApplyComparisonOperator(object A_0, object A_1, byte A_2)
    {
        int stringKey = 12;
        TypeCode code;
        if (A_0 is ErrorValue2)
        {
            return A_0;
        }
        if (A_1 is ErrorValue2)
        {
            return A_1;
        }
        if (A_0 != null)
        {
            // All six recognised codes make the same call with the same arguments. Any other code
            // falls through to null.
            if (A_1 != null)
            {
                switch (A_2)
                {
                    case 9:
                        return CriteriaEvaluator.CompareObjectsDefault(A_0, A_1, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), this.Context.Document().xip());

                    case 10:
                        return CriteriaEvaluator.CompareObjectsDefault(A_0, A_1, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), this.Context.Document().xip());

                    case 11:
                        return CriteriaEvaluator.CompareObjectsDefault(A_0, A_1, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), this.Context.Document().xip());

                    case 12:
                        return CriteriaEvaluator.CompareObjectsDefault(A_0, A_1, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), this.Context.Document().xip());

                    case 13:
                        return CriteriaEvaluator.CompareObjectsDefault(A_0, A_1, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), this.Context.Document().xip());

                    case 14:
                        return CriteriaEvaluator.CompareObjectsDefault(A_0, A_1, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), this.Context.Document().xip());
                }
                return null;
            }
            // Right side is missing: doubles and dates are compared with zero, and other types get
            // a fixed answer per code. For example, -3.0 under code 9 gives true, and "abc" under
            // code 12 gives true.
            switch (A_2)
            {
                case 9:
                    // Code 9 has no Boolean case, so true or false lands in default and yields
                    // false.
                    code = Type.GetTypeCode(A_0.GetType());
                    switch (code)
                    {
                        case TypeCode.Double:
                            return (double) A_0 < 0.0;

                        case TypeCode.DateTime:
                            // A DateTime is turned into its serial number using the document's
                            // xip() setting before it is tested against zero.
                            return FormatDetector.ToSerialDate((DateTime) A_0, this.Context.Document().xip()) < 0.0;

                        default:
                            return false;
                    }

                case 10:
                    code = Type.GetTypeCode(A_0.GetType());
                    // A false value gives true here, the same answer a zero double gives under
                    // this code.
                    if (code == TypeCode.Boolean)
                    {
                        return !((bool) A_0);
                    }
                    switch (code)
                    {
                        case TypeCode.Double:
                            return (double) A_0 <= 0.0;

                        case TypeCode.DateTime:
                            return FormatDetector.ToSerialDate((DateTime) A_0, this.Context.Document().xip()) <= 0.0;

                        default:
                            return false;
                    }

                case 11:
                    code = Type.GetTypeCode(A_0.GetType());
                    if (code == TypeCode.Boolean)
                    {
                        return !((bool) A_0);
                    }
                    switch (code)
                    {
                        case TypeCode.Double:
                            return (double) A_0 == 0.0;

                        case TypeCode.DateTime:
                            return FormatDetector.ToSerialDate((DateTime) A_0, this.Context.Document().xip()) == 0.0;

                        default:
                            return false;
                    }

                case 12:
                    // Booleans, like strings, fall to default here and give true.
                    code = Type.GetTypeCode(A_0.GetType());
                    switch (code)
                    {
                        case TypeCode.Double:
                            return (double) A_0 >= 0.0;

                        case TypeCode.DateTime:
                            return FormatDetector.ToSerialDate((DateTime) A_0, this.Context.Document().xip()) >= 0.0;

                        default:
                            return true;
                    }

                case 13:
                    code = Type.GetTypeCode(A_0.GetType());
                    if (code == TypeCode.Boolean)
                    {
                        return (bool) A_0;
                    }
                    switch (code)
                    {
                        case TypeCode.Double:
                            return (double) A_0 > 0.0;

                        case TypeCode.DateTime:
                            return FormatDetector.ToSerialDate((DateTime) A_0, this.Context.Document().xip()) > 0.0;

                        default:
                            return true;
                    }

                case 14:
                    code = Type.GetTypeCode(A_0.GetType());
                    if (code == TypeCode.Boolean)
                    {
                        return (bool) A_0;
                    }
                    switch (code)
                    {
                        case TypeCode.Double:
                            return !((double) A_0 == 0.0);

                        case TypeCode.DateTime:
                            return !(FormatDetector.ToSerialDate((DateTime) A_0, this.Context.Document().xip()) == 0.0);

                        default:
                            return true;
                    }
            }
            return null;
        }
        // Left side is missing, so the tests are mirrored with the value on the right. Under code
        // 9, 2.0 gives true and 0.0 gives false. Under code 13, -1.0 gives true.
        if (A_1 != null)
        {
            switch (A_2)
            {
                case 9:
                    code = Type.GetTypeCode(A_1.GetType());
                    // Under code 9 a Boolean right operand is returned as is, so true gives true.
                    if (code == TypeCode.Boolean)
                    {
                        return (bool) A_1;
                    }
                    switch (code)
                    {
                        case TypeCode.Double:
                            return !((double) A_1 <= 0.0);

                        case TypeCode.DateTime:
                            return !(FormatDetector.ToSerialDate((DateTime) A_1, this.Context.Document().xip()) <= 0.0);

                        default:
                            return true;
                    }

                case 10:
                    code = Type.GetTypeCode(A_1.GetType());
                    switch (code)
                    {
                        case TypeCode.Double:
                            return (double) A_1 >= 0.0;

                        case TypeCode.DateTime:
                            return FormatDetector.ToSerialDate((DateTime) A_1, this.Context.Document().xip()) >= 0.0;

                        default:
                            return true;
                    }

                case 11:
                    code = Type.GetTypeCode(A_1.GetType());
                    if (code == TypeCode.Boolean)
                    {
                        return !((bool) A_1);
                    }
                    switch (code)
                    {
                        case TypeCode.Double:
                            return (double) A_1 == 0.0;

                        case TypeCode.DateTime:
                            return FormatDetector.ToSerialDate((DateTime) A_1, this.Context.Document().xip()) == 0.0;

                        // Only this branch, and code 14 below, treats strings specially: "" gives
                        // true here, and "x" gives false. When the left side holds the string, the
                        // value lands in default instead.
                        case TypeCode.String:
                            return (string) A_1 == "";

                        default:
                            return false;
                    }

                case 12:
                    code = Type.GetTypeCode(A_1.GetType());
                    if (code == TypeCode.Boolean)
                    {
                        return !((bool) A_1);
                    }
                    switch (code)
                    {
                        case TypeCode.Double:
                            return (double) A_1 <= 0.0;

                        case TypeCode.DateTime:
                            return FormatDetector.ToSerialDate((DateTime) A_1, this.Context.Document().xip()) <= 0.0;

                        default:
                            return false;
                    }

                case 13:
                    code = Type.GetTypeCode(A_1.GetType());
                    switch (code)
                    {
                        case TypeCode.Double:
                            return (double) A_1 < 0.0;

                        case TypeCode.DateTime:
                            return FormatDetector.ToSerialDate((DateTime) A_1, this.Context.Document().xip()) < 0.0;

                        default:
                            return false;
                    }

                case 14:
                    code = Type.GetTypeCode(A_1.GetType());
                    if (code == TypeCode.Boolean)
                    {
                        return (bool) A_1;
                    }
                    switch (code)
                    {
                        case TypeCode.Double:
                            return (double) A_1 != 0.0;

                        case TypeCode.DateTime:
                            return FormatDetector.ToSerialDate((DateTime) A_1, this.Context.Document().xip()) != 0.0;

                        case TypeCode.String:
                            // Under code 14, "x" gives true and "" gives false.
                            return (string) A_1 != "";

                        default:
                            return true;
                    }
            }
            return null;
        }
        // Both sides are missing: codes 10, 11 and 12 give true, codes 9, 13 and 14 give false,
        // and any other code gives null.
        switch (A_2)
        {
            case 9:
                return false;

            case 10:
            case 11:
            case 12:
                return true;

            case 13:
                return false;

            case 14:
                return false;
        }
        return null;
    }

    /// <summary>
    /// Returns either an error or text that passed through unchanged, or the result of
    /// DateArithmetic.EndOfMonth for the converted date and whole number.
    /// </summary>
    private object EvaluateDateOffset(DocumentNode A_0, Cell A_1)
    {
        DateTime time = new DateTime(0x76c, 1, 1);
        // The first child goes through EvaluateToken, then through numeric parsing with the
        // document's xip() setting. Any non-double result is returned at once, so errors and
        // unparsed text pass straight through.
        object ariq = FormulaHelper.ParseNumericText(this.EvaluateToken((DocumentNode) A_0.Children()[0], A_1), this.Context.Document().xip());
        if (!(ariq is double))
        {
            return ariq;
        }
        // The number is read as a date serial and converted with the same document setting that
        // was used for parsing.
        time = FormatDetector.ToDateTimeValue((double) ariq, this.Context.Document().xip());
        // The second operand is only parsed after the first succeeds, so an error in the first
        // operand hides one in the second.
        object val = FormulaHelper.ParseNumericText(this.EvaluateToken((DocumentNode) A_0.Children()[1], A_1), this.Context.Document().xip());
        if (!(val is double))
        {
            return val;
        }
        // The int cast truncates toward zero: 2.9 becomes 2 and -1.5 becomes -1.
        int num = (int) ValueConverter.ToDouble(val);
        return DateArithmetic.EndOfMonth(time, num);
    }

    /// <summary>
    /// Operands are resolved the same way as in EvaluateArrayOperation. The result is then true,
    /// false, an error value, or whatever the equality or jagged helper returns.
    /// </summary>
    private object EvaluateCriteria(DocumentNode A_0, Cell A_1)
    {
        object left;
        object right;
        DocumentNode y = (DocumentNode) A_0.Children()[0];
        DocumentNode z = (DocumentNode) A_0.Children()[1];
        switch (y.Kind())
        {
            case OperandKind2.Value:
                left = this.ReadCellValue(y, A_1);
                break;

            case OperandKind2.Reference:
                left = this.EvaluateReference(y, A_1);
                break;

            case OperandKind2.Expression:
                left = this.Evaluate(y, A_1);
                break;

            default:
                left = null;
                break;
        }
        switch (z.Kind())
        {
            case OperandKind2.Value:
                right = this.ReadCellValue(z, A_1);
                break;

            case OperandKind2.Reference:
                right = this.EvaluateReference(z, A_1);
                break;

            case OperandKind2.Expression:
                right = this.Evaluate(z, A_1);
                break;

            default:
                right = null;
                break;
        }
        // Both missing gives true. A single missing side gives false, unless the other side is an
        // error, which is returned instead.
        if (left == null)
        {
            if (right == null)
            {
                return true;
            }
            if (!(right is ErrorValue2))
            {
                return false;
            }
            return right;
        }
        if (right == null)
        {
            if (!(left is ErrorValue2))
            {
                return false;
            }
            return left;
        }
        // An array cell, or a first payload entry of 'a', selects element-wise jagged evaluation.
        // Otherwise the scalars go to ApproximateMath.ValuesEqual. Errors between two non-null
        // operands are not checked here and reach those helpers as they are.
        if (A_1.IsArray() || (A_0.Payload()[0] == 'a'))
        {
            return JaggedArrayMath.ApplyBinaryJagged(this.Context, left, right);
        }
        return ApproximateMath.ValuesEqual(this.Context, left, right);
    }
}
