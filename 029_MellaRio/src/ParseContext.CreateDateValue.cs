// Written from its callers: the date members CellValueEvaluator calls on the state a formula is
// evaluated in (ParseNumber/ParseDate/FromDateTime make a date serial, ReadDates turns a serial back into a date) and the
// text-pattern cache TextValue.CompilePattern asks for; the twin FormulaHelpers/TextCriteria ask the same of
// FormulaEvaluationCell (CreateDateValue, FromSerialNumber, LookupOrCreate). The date system is the context's own 1904 flag.
using System;
using System.Collections;

internal partial class ParseContext
{
    // Compiled criteria patterns by their text (TextHelpers.BuildRegex), made on first use.
    private Hashtable patterns;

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

    // The compiled pattern of a criteria text: a Regex for wildcards, the unescaped text, or null (TextHelpers.BuildRegex).
    internal object LookupOrCreate(string pattern)
    {
        object result = null;
        if (patterns != null)
        {
            result = patterns[pattern];
            if (result != null)
            {
                return result;
            }
        }
        result = TextHelpers.BuildRegex(pattern, true);
        if (result == null)
        {
            return null;
        }
        if (patterns == null)
        {
            patterns = new Hashtable();
        }
        patterns.Add(pattern, result);
        return result;
    }
}
