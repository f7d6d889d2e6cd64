/*
 * Evaluates a set of spreadsheet-style date and number functions for one formula node and the cell
 * that holds it. Each method reads the node's child arguments through ResolveValue and coerces
 * them with FormulaHelper. When any argument yields an ErrorValue2, that error is returned at
 * once, so errors pass through unchanged. Serial numbers become DateTime values using the
 * document's 1904-date setting, and the heavier date work goes to SpreadsheetDateFunctions.
 * EvaluateSingleArgument and EvaluateOptionalArgument are shared readers used by EvaluateEdate and
 * EvaluateDateRange.
 */
using System;


using System.Text;
using MellaRio.Core.Spreadsheet.Collections;
using System.Globalization;

    partial class FormulaEvaluator7
    {
        /// <summary>
        /// Returns the weekday of a date serial as a number whose numbering scheme is picked by an
        /// optional second argument; one or two arguments are accepted.
        /// </summary>
        private object EvaluateWeekday(DocumentNode node, Cell cell)
        {
            // A node with no child list cannot supply the date, so it is reported as a value error
            // carrying the worksheet name and cell address.
            if (node.Children() == null)
            {
                throw new CriteriaException(StatusCode.ValueError, RecordTableEnumerator.Decode("明೓஑஑壷쁵冯她呵壷뱹屢戃少壣", 19) + cell.Context().GetWorksheet().GetName() + RecordTableEnumerator.Decode("壷寧懷", 19) + cell.Address());
            }
            switch (node.Children().Count)
            {
                case 1:
                case 2:
                    {
                        object value = ResolveValue((DocumentNode)node.Children()[0], cell);
                        value = FormulaHelper.CoerceToNumber(Context, value, true);
                        if (value is ErrorValue2)
                        {
                            return value;
                        }
                        DateTime date = FormatDetector.ToDateTimeValue((double)value, Context.Document().IsDate1904());
                        // DayOfWeek counts Sunday as 0 through Saturday as 6, and every return
                        // type below is derived from that base.
                        int day = (int)date.DayOfWeek;
                        // With no second argument the default scheme applies, which runs Sunday 1
                        // through Saturday 7.
                        int returnType = 1;
                        if (node.Children().Count > 1)
                        {
                            object type = ResolveValue((DocumentNode)node.Children()[1], cell);
                            type = FormulaHelper.CoerceToNumber(Context, type, true);
                            if (type is ErrorValue2)
                            {
                                return type;
                            }
                            // The type is truncated to an int, so 2.9 selects scheme 2; any value
                            // without a case of its own, such as 0 or 17, falls to the default
                            // scheme.
                            returnType = (int)ValueConverter.ToDouble(type);
                        }
                        switch (returnType)
                        {
                            // Scheme 2 runs Monday 1 through Sunday 7: only Sunday's 0 needs
                            // moving, to 7.
                            case 2:
                                if (day == 0)
                                {
                                    return 7d;
                                }
                                return (double)day;
                            // Scheme 3 runs Monday 0 through Sunday 6: the value is shifted down
                            // by one and Sunday's -1 wraps to 6; this branch returns an int, not a
                            // double.
                            case 3:
                                day--;
                                if (day >= 0)
                                {
                                    return day;
                                }
                                return 6;
                            case 11:
                            case 12:
                            case 13:
                            case 14:
                            case 15:
                            case 16:
                                // The last digit of the type chooses the day that counts as 1: for
                                // 13 the shift is 2, so Wednesday (3) gives 1 and Tuesday (2)
                                // gives 0, which wraps to 7; for 11 the shift is 0 and only Sunday
                                // wraps.
                                day -= returnType % 10 - 1;
                                if (day <= 0)
                                {
                                    day += 7;
                                }
                                return day;
                            default:
                                return (double)(day + 1);
                        }
                    }
                // More than two arguments, or none, is rejected with the same value error as a
                // missing child list.
                default:
                    {
                        throw new CriteriaException(StatusCode.ValueError, RecordTableEnumerator.Decode("明೓஑஑壷쁵冯她呵壷뱹屢戃少壣", 19) + cell.Context().GetWorksheet().GetName() + RecordTableEnumerator.Decode("壷寧懷", 19) + cell.Address());
                    }
            }
        }
        /// <summary>
        /// Reads one argument as a date: an empty value becomes the date for serial 0, an error is
        /// returned as is, and anything else is coerced to a number and converted with the 1904
        /// setting.
        /// </summary>
        private object EvaluateSingleArgument(DocumentNode node, Cell cell)
        {
            object value = ResolveValue(node, cell);
            if (value == null)
            {
                return FormatDetector.ToDateTimeValue(0d, Context.Document().IsDate1904());
            }
            if (value is ErrorValue2)
            {
                return value;
            }
            else
            {
                // The coercion flag here is false, unlike the true used by the weekday and
                // week-number readers, so the two paths may treat some inputs differently.
                value = FormulaHelper.CoerceToNumber(Context, value, false);
                if (value is ErrorValue2)
                {
                    return value;
                }
                else
                {
                    return FormatDetector.ToDateTimeValue((double)value, Context.Document().IsDate1904());
                }
            }
        }
        /// <summary>
        /// Reads a numeric argument where an empty value counts as 0 rather than an error; any
        /// other value is coerced to a number.
        /// </summary>
        private object EvaluateOptionalArgument(DocumentNode node, Cell cell)
        {
            object value = ResolveValue(node, cell);
            if (value == null)
            {
                return 0d;
            }
            if (value is ErrorValue2)
            {
                return value;
            }
            return FormulaHelper.CoerceToNumber(Context, value, false);
        }
        /// <summary>
        /// Shifts a start date by a count taken from the second argument, choosing the operation by
        /// functionName; a null or unmatched name yields null.
        /// </summary>
        private object EvaluateEdate(DocumentNode node, Cell cell, string functionName)
        {
            // The start date is read and checked before the name, so a faulty start date returns
            // its error even when the name would not match.
            object startDate = EvaluateSingleArgument((DocumentNode)node.Children()[0], cell);
            if (startDate is ErrorValue2)
            {
                return startDate;
            }
            DateTime sd = (DateTime)startDate;
            object days = null;
            if (functionName == null)
            {
                return null;
            }
            if (functionName == RecordTableEnumerator.Decode("", 1))
            {
                days = EvaluateOptionalArgument((DocumentNode)node.Children()[1], cell);
                if (days is ErrorValue2)
                {
                    return days;
                }
                // The month count is truncated to an int and DateTime.AddMonths does the shift,
                // clamping the day to the end of a shorter month, so January 31 plus 1 gives the
                // last day of February.
                int months = (int)ValueConverter.ToDouble(days);
                return sd.AddMonths(months);
            }
            if (functionName == RecordTableEnumerator.Decode("", 1))
            {
                days = EvaluateOptionalArgument((DocumentNode)node.Children()[1], cell);
                if (days is ErrorValue2)
                {
                    return days;
                }
                // The workday count is truncated to an int before being handed on with the
                // optional holiday list.
                int workdays = (int)ValueConverter.ToDouble(days);
                DateTime[] holidays = null;
                // A third argument, when present, is turned into an array of dates; without it the
                // holiday list stays null.
                if (node.Children().Count >= 3)
                {
                    object holidayValues = ResolveValue((DocumentNode)node.Children()[2], cell);
                    holidayValues = FormulaHelper.ToDateArray(holidayValues, cell, Context.Document().IsDate1904());
                    if (holidayValues is ErrorValue2)
                    {
                        return holidayValues;
                    }
                    holidays = (DateTime[])holidayValues;
                }
                return SpreadsheetDateFunctions.AddWorkdaysExcludingHolidays(sd, workdays, holidays);
            }
            return null;
        }
        /// <summary>
        /// Counts the workdays between two date arguments, optionally excluding holidays from a
        /// third argument, and returns null when the node's name does not match.
        /// </summary>
        private object EvaluateDateRange(DocumentNode node, Cell cell)
        {
            object startDate = EvaluateSingleArgument((DocumentNode)node.Children()[0], cell);
            if (startDate is ErrorValue2)
            {
                return startDate;
            }
            object endDate = EvaluateSingleArgument((DocumentNode)node.Children()[1], cell);
            if (endDate is ErrorValue2)
            {
                return endDate;
            }
            DateTime sd = (DateTime)startDate;
            DateTime ed = (DateTime)endDate;
            // Both dates are read before the name check, so an error in either is returned even
            // for a node whose name would not match.
            string name = node.Name();
            if (name == null || name != RecordTableEnumerator.Decode("", 15))
            {
                return null;
            }
            DateTime[] holidays = null;
            if (node.Children().Count >= 3)
            {
                object holidayValues = ResolveValue((DocumentNode)node.Children()[2], cell);
                holidayValues = FormulaHelper.ToDateArray(holidayValues, cell, Context.Document().IsDate1904());
                if (holidayValues is ErrorValue2)
                {
                    return holidayValues;
                }
                holidays = (DateTime[])holidayValues;
            }
            // The 1904 setting is passed along with the two dates and the holiday list, which may
            // be null.
            return SpreadsheetDateFunctions.CountWorkdays(sd, ed, holidays, Context.Document().IsDate1904());
        }
        /// <summary>
        /// Returns the week number of a date serial; one or two arguments are accepted, and the
        /// second chooses the numbering scheme.
        /// </summary>
        private object EvaluateRound2(DocumentNode node, Cell cell)
        {
            if (node.Children() == null)
            {
                throw new CriteriaException(StatusCode.ValueError, RecordTableEnumerator.Decode("明೓஑஑壷쁵冯她呵壷뱹屢戃少壣", 15) + cell.Context().GetWorksheet().GetName() + RecordTableEnumerator.Decode("壷寧懷", 15) + cell.Address());
            }
            switch (node.Children().Count)
            {
                case 1:
                case 2:
                    {
                        object value = ResolveValue((DocumentNode)node.Children()[0], cell);
                        value = FormulaHelper.CoerceToNumber(Context, value, true);
                        if (value is ErrorValue2)
                        {
                            return value;
                        }
                        DateTime day = FormatDetector.ToDateTimeValue((double)value, Context.Document().IsDate1904());
                        // The scheme defaults to 1 and is truncated to an int; which values are
                        // valid is decided by WeekNumber.
                        int returnType = 1;
                        if (node.Children().Count > 1)
                        {
                            object type = ResolveValue((DocumentNode)node.Children()[1], cell);
                            type = FormulaHelper.CoerceToNumber(Context, type, true);
                            if (type is ErrorValue2)
                            {
                                return type;
                            }
                            returnType = (int)ValueConverter.ToDouble(type);
                        }
                        return SpreadsheetDateFunctions.WeekNumber(day, returnType);
                    }
                default:
                    {
                        throw new CriteriaException(StatusCode.ValueError, RecordTableEnumerator.Decode("明೓஑஑壷쁵冯她呵壷뱹屢戃少壣", 15) + cell.Context().GetWorksheet().GetName() + RecordTableEnumerator.Decode("壷寧懷", 15) + cell.Address());
                    }
            }
        }
        /// <summary>
        /// Converts one argument, either a single value or a two-level array of rows, into date
        /// values of the given kind, keeping the array's shape.
        /// </summary>
        private object EvaluateArrayArguments2(DocumentNode node, Cell cell, int kind)
        {
            if (node.Children() == null)
            {
                throw new CriteriaException(StatusCode.ValueError, RecordTableEnumerator.Decode("明೓஑஑壷쁵冯她呵壷뱹屢戃少壣", 3) + cell.Context().GetWorksheet().GetName() + RecordTableEnumerator.Decode("壷寧懷", 3) + cell.Address());
            }
            switch (node.Children().Count)
            {
                case 1:
                    {
                        object value = ResolveValue((DocumentNode)node.Children()[0], cell);
                        if (value is Array)
                        {
                            Array rows = (Array)value;
                            object[][] result = new object[rows.Length][];
                            // The column count is fixed from the first row; when that row is not
                            // itself an array, every row is treated as holding one value.
                            int columnCount = 1;
                            object row = rows.GetValue(0);
                            if (row is Array)
                            {
                                Array columns = (Array)row;
                                columnCount = columns.Length;
                            }
                            for (int i = 0; i < rows.Length; i++)
                            {
                                result[i] = new object[columnCount];
                                row = rows.GetValue(i);
                                // A null row keeps its freshly allocated row of nulls instead of
                                // being converted.
                                if (row == null)
                                {
                                    continue;
                                }
                                if (row is Array)
                                {
                                    Array columns = (Array)row;
                                    for (int j = 0; j < columns.Length; j++)
                                    {
                                        result[i][j] = SpreadsheetDateFunctions.ToDateValue(kind, columns.GetValue(j), Context.Document());
                                    }
                                }
                                else
                                {
                                    // A row that is a plain value goes into column 0 of its result
                                    // row.
                                    result[i][0] = SpreadsheetDateFunctions.ToDateValue(kind, row, Context.Document());
                                }
                            }
                            return result;
                        }
                        // A non-array argument is converted directly and returned as a single
                        // value.
                        return SpreadsheetDateFunctions.ToDateValue(kind, value, Context.Document());
                    }
                default:
                    {
                        throw new CriteriaException(StatusCode.ValueError, RecordTableEnumerator.Decode("明೓஑஑壷쁵冯她呵壷뱹屢戃少壣", 3) + cell.Context().GetWorksheet().GetName() + RecordTableEnumerator.Decode("壷寧懷", 3) + cell.Address());
                    }
            }
        }
        /// <summary>
        /// Rounds a number to a given count of decimals and returns it as text formatted with the
        /// current culture's separators; one to three arguments are accepted.
        /// </summary>
        private object EvaluateTextFormat(DocumentNode node, Cell cell)
        {
            if (node.Children() == null)
            {
                throw new CriteriaException(StatusCode.ValueError, RecordTableEnumerator.Decode("明೓஑஑壷쁵冯她呵壷뱹屢戃少壣", 19) + cell.Context().GetWorksheet().GetName() + RecordTableEnumerator.Decode("壷寧懷", 19) + cell.Address());
            }
            switch (node.Children().Count)
            {
                case 1:
                case 2:
                case 3:
                    {
                        object number = ResolveValue((DocumentNode)node.Children()[0], cell);
                        number = FormulaHelper.ParseNumericText(number, Context.Document().IsDate1904());
                        if (number is ErrorValue2)
                        {
                            return number;
                        }

                        // The decimal count defaults to 2, both when the argument is absent and
                        // when it resolves to null.
                        object decimals = 2d;
                        if (node.Children().Count > 1)
                        {
                            decimals = ResolveValue((DocumentNode)node.Children()[1], cell);
                            if (decimals == null)
                            {
                                decimals = 2d;
                            }
                            else
                            {
                                decimals = FormulaHelper.ParseNumericText(decimals, Context.Document().IsDate1904());
                                if (decimals is ErrorValue2)
                                {
                                    return decimals;
                                }
                            }
                        }

                        // The count is truncated to an int, and a negative count rounds to the
                        // left of the decimal point.
                        int digits = (int)ValueConverter.ToDouble(decimals);
                        double factor = Math.Pow(10, digits);
                        double value = (double)number;
                        double rounded;
                        // Rounding is half away from zero: 1234.567 with 2 digits gives 123456.7 +
                        // 0.5, truncated to 123457, then 1234.57; with -1 digits the factor is
                        // 0.1, giving 123.4567 + 0.5, truncated to 123, then 1230.
                        if (value > 0)
                        {
                            rounded = Math.Truncate(value * factor + 0.5) / factor;
                        }
                        else
                        {
                            rounded = Math.Truncate(value * factor - 0.5) / factor;
                        }

                        bool noCommas = false;
                        if (node.Children().Count == 3)
                        {
                            object flag = ResolveValue((DocumentNode)node.Children()[2], cell);
                            // A third argument that resolves to null makes the whole result null;
                            // a non-boolean value is ignored and leaves grouping on.
                            if (flag == null)
                            {
                                return null;
                            }
                            if (flag is bool)
                            {
                                noCommas = (bool)flag;
                            }
                        }

                        if (noCommas)
                        {
                            StringBuilder sb = new StringBuilder(RecordTableEnumerator.Decode("", 19));
                            // Decimal places are added to the pattern only for a positive count,
                            // so a zero or negative count prints a whole number.
                            if (digits > 0)
                            {
                                sb.Append(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                                for (int i = 0; i < digits; i++)
                                {
                                    sb.Append(RecordTableEnumerator.Decode("", 19));
                                }
                            }
                            return rounded.ToString(sb.ToString());
                        }

                        // Without the flag, the pattern places the culture's group separator
                        // between two decoded parts before any decimal places are appended.
                        StringBuilder sr = new StringBuilder(RecordTableEnumerator.Decode("", 19) + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator + RecordTableEnumerator.Decode("", 19));
                        if (digits > 0)
                        {
                            sr.Append(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                            for (int i = 0; i < digits; i++)
                            {
                                sr.Append(RecordTableEnumerator.Decode("", 19));
                            }
                        }
                        return rounded.ToString(sr.ToString());
                    }
                default:
                    {
                        throw new CriteriaException(StatusCode.ValueError, RecordTableEnumerator.Decode("明೓஑஑壷쁵冯她呵壷뱹屢戃少壣", 19) + cell.Context().GetWorksheet().GetName() + RecordTableEnumerator.Decode("壷寧懷", 19) + cell.Address());
                    }
            }
        }
        /// <summary>
        /// Rounds the first argument to the nearest multiple of the second; exactly two arguments
        /// are accepted.
        /// </summary>
        private object EvaluateMultiple(DocumentNode node, Cell cell)
        {
            switch (node.Children().Count)
            {
                case 2:
                    {
                        DocumentNode argument = (DocumentNode)node.Children()[0];
                        object number = ResolveValue(argument, cell);

                        // An empty number gives 0, and a number equal to 0 is returned before the
                        // multiple is even resolved.
                        if (number == null)
                        {
                            return 0d;
                        }

                        number = FormulaHelper.ParseNumericText(number, Context.Document().IsDate1904());
                        if (number is ErrorValue2)
                        {
                            return number;
                        }

                        if ((double)number == 0)
                        {
                            return number;
                        }

                        argument = (DocumentNode)node.Children()[1];
                        object multiple = ResolveValue(argument, cell);

                        // A missing or zero multiple returns ErrorValue2.Null.
                        if (multiple == null)
                        {
                            return ErrorValue2.Null;
                        }

                        multiple = FormulaHelper.ParseNumericText(multiple, Context.Document().IsDate1904());
                        if (multiple is ErrorValue2)
                        {
                            return multiple;
                        }

                        double k = (double)number;
                        double m = (double)multiple;

                        if (m == 0)
                        {
                            return ErrorValue2.Null;
                        }

                        // A positive number paired with a negative multiple is rejected with
                        // ErrorValue2.Num, while a negative number with a positive multiple is
                        // allowed.
                        if (k > 0 && m < 0)
                        {
                            return ErrorValue2.Num;
                        }

                        // left and right are the multiples on either side of the number: for 7 and
                        // 3 the quotient is 2.333, so left is 6 and right is 9.
                        double divide = k / m;
                        double left = Math.Floor(divide) * m;
                        double right = Math.Ceiling(divide) * m;

                        // When both values share a sign, the closer multiple wins and a tie goes
                        // to right: 7 and 3 give 6, 7.5 and 3 tie at 1.5 and give 9, and -7 and -3
                        // give left -6 over right -9.
                        if (k * m > 0)
                        {
                            if (Math.Abs((double)(k - left)) < Math.Abs((double)(k - right)))
                            {
                                return left;
                            }
                            else
                            {
                                return right;
                            }
                        }
                        else
                        {
                            // Here the number is negative and the multiple positive, and the
                            // larger magnitude usually wins: -7 and 3 give left -9 and right -6,
                            // so -9 is returned.
                            if (Math.Abs(left) < Math.Abs(right))
                            {
                                return right;
                            }
                            else
                            {
                                return left;
                            }
                        }
                    }
                default:
                    {
                        throw new CriteriaException(StatusCode.ValueError, RecordTableEnumerator.Decode("明೓஑஑壷쁵冯她呵壷뱹屢戃少壣", 10) + cell.Context().GetWorksheet().GetName() + RecordTableEnumerator.Decode("壷寧懷", 10) + cell.Address());
                    }
            }
        }
    }
