/*
 * Finds the zero-based position of a lookup value in a lookup array and returns it as a double, or
 * returns an ErrorValue2. The object overload passes errors straight through. It sends doubles to
 * the numeric overload, and it first turns DateTime values into a serial number with
 * DateConverter.asia. It scans strings and booleans itself, and any other type yields
 * ErrorValue2.Value. Both overloads scan only element 0 of lookupArray, which must itself be an
 * array holding the row of candidates.
 */
using System;
internal class ValueCoercer
{
    private static object FindPosition(FormulaEvaluator3 context, object lookupValue, object lookupArray, bool approximateMatch)
    {
        if (!(lookupValue is ErrorValue2))
        {
            TypeCode typeCode = Type.GetTypeCode(lookupValue.GetType());
            int position = -1;
            switch (typeCode)
            {
            case TypeCode.Double:
                return ValueCoercer.FindPosition(context, (double)lookupValue, (Array)lookupArray, approximateMatch);
            case TypeCode.DateTime:
            {
                double serial = DateConverter.asia((DateTime)lookupValue, context.Context2.acyd().xga());
                return ValueCoercer.FindPosition(context, serial, (Array)lookupArray, approximateMatch);
            }
            case TypeCode.String:
            {
                string text = (string)lookupValue;
                // Upper-casing both sides makes the comparison ignore case. An exact match returns
                // at once, even in approximate mode.
                text = text.ToUpper();
                Array array = (Array)((Array)lookupArray).GetValue(0);
                int i = 0;
                while (i < array.Length)
                {
                    object value = array.GetValue(i);
                    if (value != null)
                    {
                        string text2 = value.ToString().ToUpper();
                        if (text2 == text)
                        {
                            return (double)i;
                        }
                        // In approximate mode the candidate is the last cell whose text occurs
                        // inside the lookup text. For example, "ABC" settles on a cell holding "B"
                        // when no cell equals "ABC".
                        if (approximateMatch && text.IndexOf(text2) != -1)
                        {
                            position = i;
                        }
                    }
                    i++;
                }
                if (!approximateMatch)
                {
                    return ErrorValue2.NotAvailable;
                }
                if (position == -1)
                {
                    return ErrorValue2.NotAvailable;
                }
                return (double)position;
            }
            case TypeCode.Boolean:
            {
                bool flag = (bool)lookupValue;
                Array array = (Array)((Array)lookupArray).GetValue(0);
                int i = 0;
                while (i < array.Length)
                {
                    object value = array.GetValue(i);
                    // Only an actual bool equal to the lookup matches; numbers and text are passed
                    // over.
                    if (value != null && value is bool && flag == (bool)value)
                    {
                        return (double)i;
                    }
                    i++;
                }
                return ErrorValue2.NotAvailable;
            }
            default:
                return ErrorValue2.Value;
            }
        }
        return lookupValue;
    }
    /// <summary>
    /// Exact mode returns the first position whose converted value is a double equal to
    /// lookupValue. A difference below double.Epsilon means exact equality, because no positive
    /// double is smaller.
    /// </summary>
    private static object FindPosition(FormulaEvaluator3 context, double lookupValue, Array lookupArray, bool approximateMatch)
    {
        if (!approximateMatch)
        {
            Array values = (Array)lookupArray.GetValue(0);
            for (int index = 0; index < values.Length; index++)
            {
                object value = values.GetValue(index);
                if (value == null)
                {
                    continue;
                }
                value = CellValueHelpers.FormatCellText(value, context.Context2.acyd().xga());
                if (value is double && Math.Abs(lookupValue - (double)value) < double.Epsilon)
                {
                    return (double)index;
                }
            }
            return ErrorValue2.NotAvailable;
        }
        // Approximate mode remembers the last position holding a number below lookupValue and
        // scans the whole row instead of stopping at the first larger one. For example, 4 in {1,
        // 3, 5} gives 1, and 0 in the same row gives NotAvailable.
        int result = -1;
        Array items = (Array)lookupArray.GetValue(0);
        int length = items.Length;
        int current = 0;
        while (current < length)
        {
            object item = items.GetValue(current);
            if (item != null)
            {
                item = CellValueHelpers.FormatCellText(item, context.Context2.acyd().xga());
                if (item is double)
                {
                    double number = (double)item;
                    if (Math.Abs(lookupValue - number) < double.Epsilon)
                    {
                        // After an equal value, the scan runs on through the following equal
                        // values and returns the last of them: 3 in {1, 3, 3, 5} gives 2.
                        if (current == length - 1)
                        {
                            return (double)current;
                        }
                        result = current;
                        current++;
                        while (current != length)
                        {
                            object next = items.GetValue(current);
                            // A null cell ends the run only when the current match sits at or past
                            // the integer half of the row length. Before that point, the null goes
                            // through FormatCellText like any other item.
                            if (next == null && result >= length / 2)
                            {
                                return (double)result;
                            }
                            next = CellValueHelpers.FormatCellText(next, context.Context2.acyd().xga());
                            if (!(next is double))
                            {
                                return (double)result;
                            }
                            if (!(Math.Abs(lookupValue - (double)next) < double.Epsilon))
                            {
                                return (double)result;
                            }
                            result = current;
                            current++;
                        }
                        return (double)result;
                    }
                    if (number < lookupValue)
                    {
                        result = current;
                    }
                }
            }
            current++;
        }
        if (result == -1)
        {
            return ErrorValue2.NotAvailable;
        }
        return (double)result;
    }
}
