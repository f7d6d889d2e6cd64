/*
 * Evaluates a set of spreadsheet functions by resolving each child of a formula node through
 * ResolveValue against the calling cell. Each method then branches on the runtime type of the
 * resolved value. The counting methods build a double total. A Double child adds either its own
 * value or 1, depending on the first byte of that child's payload. Wrong child counts raise
 * CriteriaException with the worksheet name and cell address; some methods return an ErrorValue2
 * argument at once, while others skip it.
 */
using System;
using System.Text;

internal partial class FormulaEvaluator7
{
    /// <summary>
    /// Fills five positional slots and passes them to FinancialFunctions.PeriodCount. Slot i holds
    /// child i, so any argument that is absent, null or not a double leaves 0.0 in its place. For
    /// example, children resolving to 0.05, null and -100 give the call (0.05, 0, -100, 0, 0).
    /// </summary>
    private object CallWithFiveNumbers(DocumentNode A_0, Cell A_1)
    {
        double[] array = new double[5];
        for (int i = 0; i < A_0.Children().Count; i++)
        {
            DocumentNode ptg = (DocumentNode)A_0.Children()[i];
            object obj = ResolveValue(ptg, A_1);
            if (obj == null)
            {
                continue;
            }
            // The first error argument ends evaluation and is returned unchanged. Any earlier
            // slots filled are discarded.
            if (obj is ErrorValue2)
            {
                return obj;
            }
            TypeCode typeCode = Type.GetTypeCode(obj.GetType());
            // Strings are not parsed as numbers; one string makes the whole call return
            // ErrorValue2.Value.
            if (typeCode == TypeCode.String)
            {
                return ErrorValue2.Value;
            }
            // Booleans, dates and other non-double values are skipped, so their slot stays at
            // zero.
            if (typeCode != TypeCode.Double)
            {
                continue;
            }
            array[i] = (double)obj;
        }
        return FinancialFunctions.PeriodCount(array[0], array[1], array[2], array[3], array[4]);
    }

    /// <summary>
    /// Builds a total, not a plain sum. Nulls and errors add nothing. Booleans, dates, strings
    /// passing IsNumericCandidate, and other scalar values each add 1. Arrays add
    /// CountNumericElements. Doubles add their own value only for the listed payload bytes.
    /// </summary>
    private object SumArguments(DocumentNode A_0, Cell A_1)
    {
        // Accepts 1 to 255 children; any other count throws before anything is resolved.
        if (A_0.Children() == null || A_0.Children().Count == 0 || A_0.Children().Count > 255)
        {
            throw new CriteriaException(StatusCode.InvalidArgument, "" + A_1.Context().Worksheet().Name() + "" + A_1.Address());
        }
        double num = 0.0;
        for (int i = 0; i < A_0.Children().Count; i++)
        {
            DocumentNode ptg = (DocumentNode)A_0.Children()[i];
            object obj = ResolveValue(ptg, A_1);
            if (obj == null)
            {
                continue;
            }
            TypeCode typeCode = Type.GetTypeCode(obj.GetType());
            if (typeCode == TypeCode.Boolean)
            {
                num += 1.0;
                continue;
            }
            if (typeCode == TypeCode.DateTime)
            {
                num += 1.0;
                continue;
            }
            if (typeCode == TypeCode.String)
            {
                string text = (string)obj;
                if (SpreadsheetUtilities.IsNumericCandidate(text))
                {
                    num += 1.0;
                }
                continue;
            }
            if (typeCode == TypeCode.Double)
            {
                // The first payload byte chooses between adding the resolved double or counting it
                // as one. With no payload the double counts as one. For example, 7.5 with a
                // payload starting 36 adds 7.5, but with a payload starting 30 it adds 1.0.
                byte[] payload = ptg.Payload();
                if (payload == null || payload.Length <= 0)
                {
                    num += 1.0;
                    continue;
                }
                switch (payload[0])
                {
                case 23:
                case 24:
                case 35:
                case 36:
                case 37:
                case 45:
                case 59:
                case 67:
                case 68:
                case 69:
                case 77:
                case 91:
                case 99:
                case 100:
                case 101:
                case 109:
                case 123:
                    num += (double)obj;
                    break;
                default:
                    num += 1.0;
                    break;
                }
                continue;
            }
            if (obj is Array)
            {
                num += JaggedArrayMath.CountNumericElements(obj);
                continue;
            }
            // Any remaining non-null value that is not an error is counted once.
            if (!(obj is ErrorValue2))
            {
                num += 1.0;
            }
        }
        return num;
    }

    /// <summary>
    /// Same structure as SumArguments, with four differences. Every string adds 1 without
    /// inspection. The byte set that adds the double's own value is larger. Arrays use
    /// CountArrayElements. Any value that is not a boolean, string, date, double or array adds
    /// nothing, errors included.
    /// </summary>
    private object SumNumericArguments(DocumentNode A_0, Cell A_1)
    {
        if (A_0.Children() == null || A_0.Children().Count == 0 || A_0.Children().Count > 255)
        {
            throw new CriteriaException(StatusCode.InvalidArgument, "" + A_1.Context().Worksheet().Name() + "" + A_1.Address());
        }
        double num = 0.0;
        for (int i = 0; i < A_0.Children().Count; i++)
        {
            DocumentNode ptg = (DocumentNode)A_0.Children()[i];
            object obj = ResolveValue(ptg, A_1);
            if (obj == null)
            {
                continue;
            }
            TypeCode typeCode = Type.GetTypeCode(obj.GetType());
            if (typeCode == TypeCode.Boolean)
            {
                num += 1.0;
                continue;
            }
            if (typeCode == TypeCode.String)
            {
                num += 1.0;
                continue;
            }
            if (typeCode == TypeCode.DateTime)
            {
                num += 1.0;
                continue;
            }
            if (typeCode == TypeCode.Double)
            {
                byte[] array = ptg.Payload();
                if (array == null || array.Length <= 0)
                {
                    num += 1.0;
                    continue;
                }
                // A double adds its value only when the first payload byte is in this list; any
                // other byte counts it as one.
                byte b = array[0];
                switch (b)
                {
                case 24:
                case 35:
                case 36:
                case 37:
                case 44:
                case 45:
                case 58:
                case 59:
                case 67:
                case 68:
                case 69:
                case 76:
                case 77:
                case 90:
                case 91:
                case 99:
                case 100:
                case 101:
                case 108:
                case 109:
                case 122:
                case 123:
                    num += (double)obj;
                    break;
                default:
                    num += 1.0;
                    break;
                }
                continue;
            }
            if (obj is Array)
            {
                num += JaggedArrayMath.CountArrayElements(obj);
            }
        }
        return num;
    }

    /// <summary>
    /// Reads only the first child. Null or an empty string gives 1.0, and a non-empty string or any
    /// other scalar gives 0.0. An array gives JaggedArrayMath.CountElements. For example, "" gives
    /// 1.0 and "a" gives 0.0.
    /// </summary>
    private object CoerceFirstArgumentToNumber(DocumentNode A_0, Cell A_1)
    {
        DocumentNode ptg = (DocumentNode)A_0.Children()[0];
        object obj = ResolveValue(ptg, A_1);
        if (obj != null)
        {
            if (obj is string)
            {
                if (((string)obj).Length == 0)
                {
                    return 1.0;
                }
                return 0.0;
            }
            if (obj is Array)
            {
                Array obj2 = (Array)obj;
                double num = JaggedArrayMath.CountElements(obj2);
                return num;
            }
            return 0.0;
        }
        return 1.0;
    }

    /// <summary>
    /// Joins all resolved arguments in child order and skips nulls. The first error argument is
    /// returned instead, and any text built so far is discarded.
    /// </summary>
    private object ConcatenateArguments(DocumentNode A_0, Cell A_1)
    {
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < A_0.Children().Count; i++)
        {
            DocumentNode ptg = (DocumentNode)A_0.Children()[i];
            object obj = ResolveValue(ptg, A_1);
            if (obj != null)
            {
                if (!(obj is ErrorValue2))
                {
                    TypeCode typeCode = Type.GetTypeCode(obj.GetType());
                    if (typeCode == TypeCode.Boolean)
                    {
                        if ((bool)obj)
                        {
                            // Booleans are written as the literal words TRUE and FALSE rather than
                            // using bool.ToString.
                            stringBuilder.Append("TRUE");
                        }
                        else
                        {
                            stringBuilder.Append("FALSE");
                        }
                    }
                    else if (typeCode == TypeCode.String)
                    {
                        stringBuilder.Append(obj.ToString());
                    }
                    else if (typeCode == TypeCode.DateTime)
                    {
                        // Dates become serial numbers using the document's 1904 setting.
                        // StringBuilder.Append(double) then formats that number with the current
                        // culture.
                        double value = FormatDetector.ToSerialDate((DateTime)obj, Context.Document().IsDate1904());
                        stringBuilder.Append(value);
                    }
                    else
                    {
                        stringBuilder.Append(obj.ToString());
                    }
                }
                else
                {
                    return obj;
                }
            }
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Climbs from A_0's parent to the root and returns true if any ancestor's Name() is "ISODD".
    /// A_0 itself is never checked.
    /// </summary>
    private bool IsInNamedScope(DocumentNode A_0)
    {
        DocumentNode node = A_0.Parent();
        bool result = false;
        while (node != null)
        {
            if (node.Name() == "ISODD")
            {
                result = true;
                break;
            }
            node = node.Parent();
        }
        return result;
    }

    /// <summary>
    /// Requires exactly one child. A payload longer than one byte whose first byte is 30 or 31
    /// returns 1.0 without resolving the child.
    /// </summary>
    private object CountArgumentItems(DocumentNode A_0, Cell A_1)
    {
        if (A_0.Children() == null || A_0.Children().Count != 1)
        {
            throw new CriteriaException(StatusCode.InvalidArgument, "" + A_1.Context().Worksheet().Name() + "" + A_1.Address());
        }
        DocumentNode node = (DocumentNode)A_0.Children()[0];
        byte[] payload = node.Payload();
        if (payload != null && payload.Length > 1)
        {
            switch (payload[0])
            {
            case 30:
            case 31:
                return 1.0;
            }
        }
        object obj = ResolveValue(node, A_1);
        if (obj is ErrorValue2)
        {
            return obj;
        }
        // Array.Length counts every element across all dimensions, so a 3×2 array returns 6.0.
        if (obj is Array)
        {
            Array array = (Array)obj;
            return (double)array.Length;
        }
        // A resolved double is returned as is; any other type gives ErrorValue2.Value.
        TypeCode typeCode = Type.GetTypeCode(obj.GetType());
        if (typeCode == TypeCode.Double)
        {
            return obj;
        }
        return ErrorValue2.Value;
    }

    /// <summary>
    /// With no children, this returns a one-based index taken from the calling cell. The index is
    /// the row when the node is named "ME" and the column otherwise. For example, row index 4 gives
    /// 5.0. If there is no cell, it returns 1.0.
    /// </summary>
    private object GetRowOrColumnIndex(DocumentNode A_0, Cell A_1)
    {
        if (A_0.Children() == null || A_0.Children().Count == 0)
        {
            if (A_1 == null)
            {
                return 1.0;
            }
            if (A_0.Name() == "ME")
            {
                return (double)(A_1.Row() + 1);
            }
            return (double)(A_1.Column() + 1);
        }
        // More than one child throws. A single child whose payload starts with 23, 29, 30 or 31
        // also throws before it is resolved.
        if (A_0.Children().Count > 1)
        {
            throw new CriteriaException(StatusCode.InvalidArgument, "" + A_1.Context().Worksheet().Name() + "" + A_1.Address());
        }
        DocumentNode node = (DocumentNode)A_0.Children()[0];
        if (node.Payload() != null)
        {
            byte b = node.Payload()[0];
            if (b == 23 || b == 29 || b == 30 || b == 31)
            {
                throw new CriteriaException(StatusCode.InvalidArgument, "" + A_1.Context().Worksheet().Name() + "" + A_1.Address());
            }
        }
        object obj = ResolveValue(node, A_1);
        if (obj is ErrorValue2)
        {
            return obj;
        }
        // Doubles and arrays pass through unchanged; other values become ErrorValue2.Value.
        TypeCode typeCode = Type.GetTypeCode(obj.GetType());
        if (typeCode != TypeCode.Double)
        {
            if (obj is Array)
            {
                return obj;
            }
            return ErrorValue2.Value;
        }
        return obj;
    }
}
