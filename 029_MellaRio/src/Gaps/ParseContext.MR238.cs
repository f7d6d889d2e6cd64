// Written from its callers (session 30, MR238): the date members CellValueEvaluator calls on the state a formula is
// evaluated in (ParseNumber/ParseDate/FromDateTime make a date serial, ReadDates turns a serial back into a date); the
// twin FormulaHelpers asks the same of FormulaEvaluationCell (CreateDateValue, FromSerialNumber). The date system is
// the context's own 1904 flag.
using System;

internal partial class ParseContext
{
    // Serial day number of a date, as a number operand.
    internal NumberConstant CreateDateValue(DateTime date)
    {
        return new NumberConstant(FormatDetector.ToSerialDate(date, date1904));
    }

    // The date of a serial day number; 0 is the first day of the date system.
    internal DateTime FromSerialNumber(double value)
    {
        return FormatDetector.ToDateTimeValue(value, date1904);
    }
}
