/*
 * Converts spreadsheet-style values (numbers, dates, text, booleans, error values and nested
 * arrays) into numeric results and per-element masks. ConvertToDouble and ConvertArrayElements
 * call each other recursively. Arrays come back as jagged object[][] built column by column, with
 * each cell converted by ConvertToDouble. Error values pass through the conversions unchanged
 * rather than being turned into numbers. The two mask builders walk arrays in the same shape and
 * differ only in which cells they mark true. All methods are static and share no state.
 */
using System;

internal partial class ValueConverter3
{
    /// <summary>
    /// Returns a fixed weight per value kind as a boxed double: 16 for an error value, 64 for any
    /// array, 2 for text, 4 for a boolean, and 1 for null, numbers, dates and anything else.
    /// </summary>
    internal static object GetStorageSize(object value1)
    {
        if (value1 == null) return 1.0;
        // Error values are tested before the type-code switch so they never reach one of the
        // primitive cases.
        if (value1 is ErrorValue2)
        {
            return 16.0;
        }
        switch (Type.GetTypeCode(value1.GetType()))
        {
            #region Number

            case TypeCode.Double:
                return 1.0;

            case TypeCode.DateTime:
                return 1.0;

            case TypeCode.String:
                return 2.0;

            case TypeCode.Int32:
                return 1.0;

            case TypeCode.Boolean:
                return 4.0;
            #endregion
            default:
                if (value1 is Array)
                {
                    return 64.0;
                }
                return 1.0;
        }
    }


    /// <summary>
    /// Returns a boxed double, the incoming error value unchanged, or, for an array, a jagged
    /// object[][] from ConvertArrayElements; text and unrecognised types count as 0.0 rather than
    /// raising an error.
    /// </summary>
    internal static object ConvertToDouble(object value1, bool useR1C1)
    {
        if (value1 == null)
        {
            return 0.0;
        }
        if (value1 is ErrorValue2)
        {
            return value1;
        }
        switch (Type.GetTypeCode(value1.GetType()))
        {
            #region Number

            case TypeCode.Double:
                return value1;

            case TypeCode.DateTime:
                // useR1C1 is passed to the serial-date conversion here and carried down through
                // nested array conversions.
                return FormatDetector.ToSerialDate((DateTime)value1, useR1C1);

            case TypeCode.String:
                return 0.0;

            case TypeCode.Int32:
                return (double)(Int32)value1;

            case TypeCode.Boolean:
                return (bool)value1 ? 1.0 : 0.0;

            #endregion
            default:
                if (value1 is Array)
                {
                    return ConvertArrayElements(value1 as Array, useR1C1);
                }
                return 0.0;
        }
    }

    internal static object ConvertArrayElements(Array arrayValue, bool useR1C1)
    {
        object[][] reslut = new object[arrayValue.Length][];
        // The first element decides the shape of the whole result: if it is itself an array, every
        // outer element is read as a column whose length is taken from this first column.
        object columnFirstValue = arrayValue.GetValue(0);
        if (columnFirstValue is Array)
        {
            int RowCount = (columnFirstValue as Array).Length;
            for (int j = 0; j < arrayValue.Length; j++)
            {
                reslut[j] = new object[RowCount];
                object columnValue = arrayValue.GetValue(j);
                if (columnValue != null)
                {
                    Array temp = (Array)columnValue;
                    for (int i = 0; i < RowCount; i++)
                    {
                        reslut[j][i] = ConvertToDouble(temp.GetValue(i), useR1C1);
                    }
                }
                else
                {
                    // A null column still gets RowCount zeros so the result keeps the same column
                    // length as the first one.
                    for (int i = 0; i < RowCount; i++)
                    {
                        reslut[j][i] = 0.0;
                    }
                }
            }
        }
        else
        {
            // Flat input becomes one single-cell column per element, e.g. {1, true, "x"} gives
            // [[1.0],[1.0],[0.0]].
            for (int columnNo = 0; columnNo < arrayValue.Length; columnNo++)
            {
                reslut[columnNo] = new object[1];
                reslut[columnNo][0] = ConvertToDouble(arrayValue.GetValue(columnNo), useR1C1);
            }
        }
        return reslut;

    }

    /// <summary>
    /// Maps each listed error value to a fixed number from 1 to 7; null, non-error input and any
    /// error value not listed here yield ErrorValue2.NA itself.
    /// </summary>
    internal static object MapEnumToNumber(object value1)
    {
        if (value1 == null) return ErrorValue2.NA;
        if (value1 is ErrorValue2)
        {
            switch ((ErrorValue2)value1)
            {
                #region Integer
                case ErrorValue2.Div0:
                    return 2.0;
                case ErrorValue2.NA:
                    return 7.0;
                case ErrorValue2.Name:
                    return 5.0;
                case ErrorValue2.Null:
                    return 1.0;
                case ErrorValue2.Num:
                    return 6.0;
                case ErrorValue2.Ref:
                    return 4.0;
                case ErrorValue2.Value:
                    return 3.0;
                #endregion
            }
        }
        return ErrorValue2.NA;
    }


    internal static object IsOdd(object value1, bool useR1C1)
    {
        // ParseNumericText turns the input into a number or an error; the unboxing cast below
        // needs it to have returned a boxed double.
        value1 = FormulaHelper.ParseNumericText(value1, useR1C1);
        if (value1 is ErrorValue2)
        {
            return value1;
        }
        // The cast truncates toward zero, so 3.7 tests as 3 (odd) and -3.5 as -3; comparing with
        // != 0 handles negatives because -3 % 2 is -1.
        int result = (int)(double)value1;
        return (result % 2) != 0;
    }
    internal static object IsEven(object value1, bool useR1C1)
    {
        value1 = FormulaHelper.ParseNumericText(value1, useR1C1);
        if (value1 is ErrorValue2)
        {
            return value1;
        }
        // Same truncation as IsOdd, so 4.9 counts as 4 and is even.
        int result = (int)(double)value1;
        return (result % 2) == 0;
    }

    /// <summary>
    /// Marks non-text values true and text false; a scalar gives a single bool, and an array gives
    /// a jagged object[][] with one row per outer element.
    /// </summary>
    internal static object BuildBooleanMask(object value1)
    {
        if (value1 == null) return false;
        if (value1 is Array)
        {
            Array arrayVal = (Array)value1;
            object[][] reslut = new object[arrayVal.Length][];
            for (int columnNo = 0; columnNo < arrayVal.Length; columnNo++)
            {
                // A null outer element leaves its row null in the result rather than an empty
                // array.
                if (arrayVal.GetValue(columnNo) != null)
                {
                    // A non-array element is wrapped into a one-item array so flat and nested
                    // input share the same inner loop.
                    Array temp = arrayVal.GetValue(columnNo) as Array ?? new object[] { arrayVal.GetValue(columnNo) };
                    reslut[columnNo] = new object[temp.Length];
                    for (int j = 0; j < temp.Length; j++)
                    {
                        if (temp.GetValue(j) != null)
                        {
                            TypeCode b = Type.GetTypeCode(temp.GetValue(j).GetType());
                            if (b == TypeCode.String)
                            {
                                reslut[columnNo][j] = false;
                            }
                            else
                            {
                                reslut[columnNo][j] = true;
                            }
                        }
                        else
                        {
                            // Null cells count as non-text and become true.
                            reslut[columnNo][j] = true;
                        }

                    }
                }

            }
            return reslut;
        }

        TypeCode a = Type.GetTypeCode(value1.GetType());
        if (a == TypeCode.String)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Mirror of BuildBooleanMask that marks only text true; null cells become false here, but a
    /// null scalar returns false from both methods, so the two results are not exact complements.
    /// </summary>
    internal static object BuildInverseMask(object value1)
    {
        if (value1 == null) return false;
        if (value1 is Array)
        {
            Array arrayVal = (Array)value1;
            object[][] reslut = new object[arrayVal.Length][];
            for (int columnNo = 0; columnNo < arrayVal.Length; columnNo++)
            {
                if (arrayVal.GetValue(columnNo) != null)
                {
                    Array temp = arrayVal.GetValue(columnNo) as Array ?? new object[] { arrayVal.GetValue(columnNo) };
                    reslut[columnNo] = new object[temp.Length];
                    for (int j = 0; j < temp.Length; j++)
                    {
                        if (temp.GetValue(j) != null)
                        {
                            TypeCode b = Type.GetTypeCode(temp.GetValue(j).GetType());
                            if (b == TypeCode.String)
                            {
                                reslut[columnNo][j] = true;
                            }
                            else
                            {
                                reslut[columnNo][j] = false;
                            }
                        }
                        else
                        {
                            reslut[columnNo][j] = false;
                        }

                    }
                }

            }
            return reslut;
        }

        TypeCode a = Type.GetTypeCode(value1.GetType());
        if (a == TypeCode.String)
        {
            return true;
        }
        return false;
    }



}
