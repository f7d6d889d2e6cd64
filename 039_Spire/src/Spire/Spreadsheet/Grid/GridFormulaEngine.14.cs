/*
 * Implements spreadsheet worksheet functions for paired-range sums of squares and for date and
 * time values. Each one takes the argument text of a single call and returns its result as a
 * string. Arguments are split on ArgumentSeparator2 and each piece is evaluated through
 * EvaluateFormulaText; range arguments are first expanded cell by cell with
 * ExpandRangeReferences2. Bad input is reported by returning an entry of ErrorMessages, not by
 * throwing. Date functions share the serial scheme of DateSerial and ToDateSerial, which count
 * days from BaseDate with BaseDate as day 1 and shift serials past 59 by one day when Date1904 is
 * set.
 */
using System;
using System.Globalization;

namespace Spire.Spreadsheet.Grid
{
    internal partial class GridFormulaEngine : FormulaEngineBase
    {
        #region "Main"
        public string SumX2MinusY2(string szFormula)
        {
            // Exactly two arguments are required; each is a range whose cells are paired by
            // position.
            string[] funcStr = szFormula.Split(new char[] { ArgumentSeparator2 });
            int funcStrLength = funcStr.GetLength(0);
            if (funcStrLength != 2)
                return ErrorMessages[ArgumentErrorIndex2];

            string range1 = funcStr[0];
            string range2 = funcStr[1];
            string[] rangeValue1 = ExpandRangeReferences2(range1);
            string[] rangeValue2 = ExpandRangeReferences2(range2);
            int iLen = rangeValue1.GetLength(0);
            // Ranges with different cell counts cannot be paired, so an error text is returned
            // before any summing.
            if (iLen != rangeValue2.GetLength(0))
                return ErrorMessages[AltResultIndex];

            double result = 0d;
            double dExcOne = 0d;
            double dExcTwo = 0d;
            for (int i = 0; i < iLen; i++)
            {
                // A pair is dropped entirely when either cell fails to parse as a number, so text
                // or blank cells add nothing rather than counting as zero.
                if (!double.TryParse(EvaluateFormulaText(rangeValue1[i]), NumberStyles.Any, null, out dExcOne))
                    continue;
                if (!double.TryParse(EvaluateFormulaText(rangeValue2[i]), NumberStyles.Any, null, out dExcTwo))
                    continue;
                // Each pair adds x squared minus y squared; for example, cells 3 and 2 add 9 - 4 =
                // 5.
                result += dExcOne * dExcOne - dExcTwo * dExcTwo;
            }
            return result.ToString();
        }

        public string SumX2PlusY2(string szFormula)
        {
            string[] funcStr = szFormula.Split(new char[] { ArgumentSeparator2 });
            int funcStrLength = funcStr.GetLength(0);
            if (funcStrLength != 2)
                return ErrorMessages[ArgumentErrorIndex2];

            string range1 = funcStr[0];
            string range2 = funcStr[1];
            string[] rangeValue1 = ExpandRangeReferences2(range1);
            string[] rangeValue2 = ExpandRangeReferences2(range2);
            int iLen = rangeValue1.GetLength(0);
            if (iLen != rangeValue2.GetLength(0))
                return ErrorMessages[AltResultIndex];

            double result = 0d;
            double dExcOne = 0d;
            double dExcTwo = 0d;
            for (int i = 0; i < iLen; i++)
            {
                if (!double.TryParse(EvaluateFormulaText(rangeValue1[i]), NumberStyles.Any, null, out dExcOne))
                    continue;
                if (!double.TryParse(EvaluateFormulaText(rangeValue2[i]), NumberStyles.Any, null, out dExcTwo))
                    continue;
                // Uses the same pairing and skipping rules as SumX2MinusY2 but adds x squared plus
                // y squared, so cells 3 and 2 add 13.
                result += dExcOne * dExcOne + dExcTwo * dExcTwo;
            }
            return result.ToString();
        }

        public string SumXMinusY2(string szFormula)
        {
            string[] funcStr = szFormula.Split(new char[] { ArgumentSeparator2 });
            int funcStrLength = funcStr.GetLength(0);
            if (funcStrLength != 2)
                return ErrorMessages[ArgumentErrorIndex2];

            string range1 = funcStr[0];
            string range2 = funcStr[1];
            string[] rangeValue1 = ExpandRangeReferences2(range1);
            string[] rangeValue2 = ExpandRangeReferences2(range2);
            int iLen = rangeValue1.GetLength(0);
            if (iLen != rangeValue2.GetLength(0))
                return ErrorMessages[AltResultIndex];

            double result = 0d;
            double dExcOne = 0d;
            double dExcTwo = 0d;
            for (int i = 0; i < iLen; i++)
            {
                if (!double.TryParse(EvaluateFormulaText(rangeValue1[i]), NumberStyles.Any, null, out dExcOne))
                    continue;
                if (!double.TryParse(EvaluateFormulaText(rangeValue2[i]), NumberStyles.Any, null, out dExcTwo))
                    continue;
                // Adds the squared difference of each pair, so 3 and 5 add (3 - 5)^2 = 4; the
                // order of the two ranges does not change the result.
                result += Math.Pow((dExcOne - dExcTwo), 2);
            }
            return result.ToString();
        }

        public string Date(string szFormula)
        {
            string[] funcStr = szFormula.Split(new char[] { ArgumentSeparator2 });
            int funcStrLength = funcStr.GetLength(0);
            // Year, month and day must all be given; a wrong count uses a different error index
            // from the range functions.
            if (funcStrLength != 3)
                return ErrorMessages[ArgumentCountIndex];

            int serialDate = 0;
            for (int i = 0; i < funcStrLength; i++)
            {
                funcStr[i] = EvaluateFormulaText(funcStr[i]);
            }

            double yearValue, monthValue, dayValue;
            // If any part fails to parse, the result stays 0 and no error text is returned.
            if (double.TryParse(funcStr[0], NumberStyles.Any, null, out yearValue)
                && double.TryParse(funcStr[1], NumberStyles.Any, null, out monthValue)
                && double.TryParse(funcStr[2], NumberStyles.Any, null, out dayValue))
            {
                // The int casts truncate fractions toward zero, so 2024, 3.9, 5.7 is treated as
                // 2024, 3, 5.
                serialDate = DateSerial((int)yearValue, (int)monthValue, (int)dayValue);
            }
            return serialDate.ToString();
        }

        public string DateValue(string szFormula)
        {
            szFormula = EvaluateFormulaText(szFormula);
            DateTime dtDate;
            try
            {
                // Delimiter characters around a quoted date are stripped before parsing, and any
                // parse failure becomes an error text.
                dtDate = DateTime.Parse(szFormula.Replace(Delimiter, ""));
            }
            catch
            {
                return ErrorMessages[AltResultIndex];
            }

            // The serial counts BaseDate itself as day 1, the same rule DateSerial uses, so both
            // functions give the same serial for the same date.
            int serialDate = 1 + (dtDate - BaseDate).Days;
            if (Date1904 && serialDate > 59)
                serialDate++;
            return serialDate.ToString();
        }

        public string Days360(string szFormula)
        {
            string[] funcStr = szFormula.Split(new char[] { ArgumentSeparator2 });
            int funcStrLength = funcStr.GetLength(0);
            // The optional third argument selects the European method.
            if (funcStrLength != 2 && funcStrLength != 3)
                return ErrorMessages[ArgumentCountIndex];

            bool european = false;
            int totalDays = 0;
            double startValue, endValue;
            if (!double.TryParse(EvaluateFormulaText(funcStr[0]), NumberStyles.Any, null, out startValue))
                return ErrorMessages[AltResultIndex];
            if (!double.TryParse(EvaluateFormulaText(funcStr[1]), NumberStyles.Any, null, out endValue))
                return ErrorMessages[AltResultIndex];
            if (funcStrLength != 2)
            {
                // The third argument is compared as raw text with DateBasisToken and is not
                // evaluated. Any other value is an error, so only the European choice can be
                // passed explicitly.
                european = funcStr[2] == DateBasisToken;
                if (!european)
                    return ErrorMessages[AltResultIndex];
            }

            DateTime startDate = ToDateSerial((int)startValue);
            DateTime endDate = ToDateSerial((int)endValue);
            bool swapped = false;

            // A start date on the 31st is moved back to the 30th so that every month counts as 30
            // days.
            if (startDate.Day == 31)
                startDate = startDate.AddDays(-1d);

            if (endDate.Day == 31)
            {
                // In the US method, an end date on the 31st rolls forward to the 1st of the next
                // month when the start is before the 30th; otherwise it moves back to the 30th.
                // For example, Jan 15 to Mar 31 becomes Jan 15 to Apr 1, giving (1 - 15) + 30 * 3
                // = 76.
                if (!european && startDate.Day < 30)
                    endDate = endDate.AddDays(1d);
                else
                    endDate = endDate.AddDays(-1d);
            }

            // The dates are ordered so the subtraction runs forward; the sign is restored
            // afterwards from swapped.
            if (endDate < startDate)
            {
                swapped = true;
                DateTime temp = startDate;
                startDate = endDate;
                endDate = temp;
            }

            // Each month counts as 30 days and each year as 360; for example, Jan 30 to Mar 30 of
            // the same year gives 0 + 30 * 2 = 60.
            totalDays = endDate.Day - startDate.Day;
            totalDays += 30 * (endDate.Month - startDate.Month);
            totalDays += 360 * (endDate.Year - startDate.Year);
            if (swapped)
                totalDays = -totalDays;
            return totalDays.ToString();
        }
        #endregion

        #region "Time"
        public string Hour(string szFormula)
        {
            DateTime dtDate = DateTime.Now;
            szFormula = EvaluateFormulaText(szFormula);
            // Text containing Delimiter is parsed as a quoted date-time string. Other text is
            // tried first as an OLE Automation serial, whose fraction holds the time of day, and
            // then as a date-time string.
            if (szFormula.IndexOf(Delimiter) > -1)
            {
                szFormula = szFormula.Replace(Delimiter, "");
                dtDate = DateTime.Parse(szFormula);
            }
            else
            {
                try
                {
                    double serialValue;
                    // A serial of 0.75 maps through FromOADate to 18:00, so the result is 18.
                    if (double.TryParse(szFormula, NumberStyles.Any, null, out serialValue))
                        dtDate = DateTime.FromOADate(serialValue);
                    else
                        dtDate = DateTime.Parse(szFormula);
                }
                catch
                {
                    return ErrorMessages[AltResultIndex];
                }
            }
            int hour = dtDate.Hour;
            return hour.ToString();
        }

        public string Minute(string szFormula)
        {
            // Reads input by the same rules as Hour and returns only the minute component.
            DateTime dtDate = DateTime.Now;
            szFormula = EvaluateFormulaText(szFormula);
            if (szFormula.IndexOf(Delimiter) > -1)
            {
                szFormula = szFormula.Replace(Delimiter, "");
                dtDate = DateTime.Parse(szFormula);
            }
            else
            {
                try
                {
                    double serialValue;
                    if (double.TryParse(szFormula, NumberStyles.Any, null, out serialValue))
                        dtDate = DateTime.FromOADate(serialValue);
                    else
                        dtDate = DateTime.Parse(szFormula);
                }
                catch
                {
                    return ErrorMessages[AltResultIndex];
                }
            }
            int minute = dtDate.Minute;
            return minute.ToString();
        }

        public string Second(string szFormula)
        {
            // Reads input by the same rules as Hour and returns only the second component.
            DateTime dtDate = DateTime.Now;
            szFormula = EvaluateFormulaText(szFormula);
            if (szFormula.IndexOf(Delimiter) > -1)
            {
                szFormula = szFormula.Replace(Delimiter, "");
                dtDate = DateTime.Parse(szFormula);
            }
            else
            {
                try
                {
                    double serialValue;
                    if (double.TryParse(szFormula, NumberStyles.Any, null, out serialValue))
                        dtDate = DateTime.FromOADate(serialValue);
                    else
                        dtDate = DateTime.Parse(szFormula);
                }
                catch
                {
                    return ErrorMessages[AltResultIndex];
                }
            }
            int second = dtDate.Second;
            return second.ToString();
        }

        public string Time(string szFormula)
        {
            string[] funcStr = szFormula.Split(new char[] { ArgumentSeparator2 });
            int funcStrLength = funcStr.GetLength(0);
            // Hour, minute and second must all be given.
            if (funcStrLength != 3)
                return ErrorMessages[ArgumentCountIndex];

            double timeValue = 0d;
            for (int i = 0; i < funcStrLength; i++)
            {
                funcStr[i] = EvaluateFormulaText(funcStr[i]);
            }

            double hourValue, minuteValue, secondValue;
            if (double.TryParse(funcStr[0], NumberStyles.Any, null, out hourValue)
                && double.TryParse(funcStr[1], NumberStyles.Any, null, out minuteValue)
                && double.TryParse(funcStr[2], NumberStyles.Any, null, out secondValue))
            {
                // Converts the parts to a fraction of a day: 6, 30, 0 gives (6 + 30/60) / 24 =
                // 0.2708. Parts are not wrapped, so 30 hours gives a value above 1. If any part
                // fails to parse, the result stays 0.
                timeValue = (hourValue + (minuteValue + secondValue / 60d) / 60d) / 24d;
            }
            // The value is formatted with the format string returned by the helper call instead of
            // default ToString.
            return timeValue.ToString(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 17));
        }

        public string TimeValue(string szFormula)
        {
            double timeValue = 0d;
            DateTime dtDate = DateTime.Now;
            szFormula = EvaluateFormulaText(szFormula);
            try
            {
                // Both branches keep only the time of day and drop any date part; Second is a
                // whole number, so fractional seconds are lost.
                if (szFormula.IndexOf(Delimiter) > -1)
                {
                    szFormula = szFormula.Replace(Delimiter, "");
                    dtDate = DateTime.Parse(szFormula);
                    timeValue = (dtDate.Hour + (dtDate.Minute + dtDate.Second / 60d) / 60d) / 24d;
                }
                else
                {
                    dtDate = DateTime.Parse(szFormula);
                    timeValue = (dtDate.Hour + (dtDate.Minute + dtDate.Second / 60d) / 60d) / 24d;
                }
            }
            catch
            {
                return ErrorMessages[AltResultIndex];
            }
            return timeValue.ToString(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 8));
        }

        public string Day(string szFormula)
        {
            double result = 1d;
            double serialValue;
            DateTime dtDate;
            string dateText = EvaluateFormulaText(szFormula);
            // A fixed piece of text is removed first. A numeric result is then read as a day
            // serial, and anything else as a date string.
            dateText = dateText.Replace(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 12), "");
            if (double.TryParse(dateText, NumberStyles.Any, null, out serialValue))
            {
                // The serial is truncated to whole days and mapped back through ToDateSerial, the
                // inverse of DateSerial.
                dtDate = ToDateSerial((int)serialValue);
                result = dtDate.Day;
            }
            else
            {
                // Text that is neither numeric nor a date gives an error text, so the initial
                // value 1 of result is never returned.
                if (!DateTime.TryParse(dateText, out dtDate))
                    return ErrorMessages[AltResultIndex];
                result = dtDate.Day;
            }
            return result.ToString();
        }

        public string Month(string szFormula)
        {
            double result = 1d;
            double serialValue;
            DateTime dtDate;
            string dateText = EvaluateFormulaText(szFormula);
            // Follows the same two paths as Day but returns the month component.
            dateText = dateText.Replace(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 18), "");
            if (double.TryParse(dateText, NumberStyles.Any, null, out serialValue))
            {
                dtDate = ToDateSerial((int)serialValue);
                result = dtDate.Month;
            }
            else
            {
                if (!DateTime.TryParse(dateText, out dtDate))
                    return ErrorMessages[AltResultIndex];
                result = dtDate.Month;
            }
            return result.ToString();
        }

        public string Now(string szFormula)
        {
            // Unlike Today, the value includes the time of day as a fraction and comes from
            // ToOADate, not from DateSerial.
            return DateTime.Now.ToOADate().ToString();
        }

        public string Today(string szFormula)
        {
            DateTime dtDate = DateTime.Now;
            // Only the date part is used, so the result is a whole serial on the same scale as
            // Date.
            return DateSerial(dtDate.Year, dtDate.Month, dtDate.Day).ToString();
        }
        #endregion

        #region "Public Function"
        private int DateSerial(int _Year, int _Month, int _Day)
        {
            int serialDate = 0;
            // Years below 1900 are read as offsets from 1900, so 24 becomes 1924 and 0 becomes
            // 1900.
            if (_Year < 1900)
                _Year += 1900;
            // Only one year of month overflow is folded, so month 14 becomes February of the next
            // year. Months of 25 or more, zero or negative months, and out-of-range days still
            // reach the DateTime constructor, which throws for them.
            if (_Month > 12)
            {
                _Year++;
                _Month -= 12;
            }
            TimeSpan newTimeSpan = new DateTime(_Year, _Month, _Day, 0, 0, 0) - BaseDate;
            serialDate = 1 + newTimeSpan.Days;
            // With Date1904 set, serials past 59 are raised by one; ToDateSerial lowers them by
            // one so that a date round-trips through both methods.
            if (Date1904 && serialDate > 59)
                serialDate++;
            return serialDate;
        }

        private DateTime ToDateSerial(int _Day)
        {
            // Serial 1 maps to BaseDate itself, matching the 1 + in DateSerial; for example,
            // serial 3 gives BaseDate plus 2 days.
            _Day--;
            if (Date1904 && _Day > 59)
                _Day--;
            return BaseDate.AddDays((double)_Day);
        }
        #endregion
    }
}
