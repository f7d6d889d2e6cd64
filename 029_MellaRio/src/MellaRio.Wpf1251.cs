/*
 * Evaluates spreadsheet-style functions on argument strings: each public method splits or parses
 * its input with SplitArguments or ParseNumericValues, then resolves arguments through
 * EvaluateToken. It parses the results as doubles and returns either the computed number as text
 * or an entry from ErrorMessages.
 */
using System;
using System.Linq;
using System.Globalization;

internal partial class FormulaEvaluator : IDisposable
{
    public string ComputeRowValue(string data)
    {
        // Four or five arguments are accepted; a fifth argument replaces the default factor of 2.
        string[] args = SplitArguments(data);
        int _len = args.GetLength(0);
        if (_len != 5 && _len != 4)
            return ErrorMessages[CurrentIndex2];

        double factor = 2;
        double _result = 0;
        for (int k = 0; k < _len; k++)
            args[k] = EvaluateToken(args[k]);

        double val1;
        if (!double.TryParse(args[0], NumberStyles.Any, null, out val1))
            return ErrorMessages[ValueErrorIndex];

        double val2;
        if (!double.TryParse(args[1], NumberStyles.Any, null, out val2))
            return ErrorMessages[ValueErrorIndex];

        double val3;
        if (!double.TryParse(args[2], NumberStyles.Any, null, out val3))
            return ErrorMessages[ValueErrorIndex];

        double val4;
        if (!double.TryParse(args[3], NumberStyles.Any, null, out val4))
            return ErrorMessages[ValueErrorIndex];

        if (_len == 5 && !double.TryParse(args[4], NumberStyles.Any, null, out factor))
            return ErrorMessages[ValueErrorIndex];

        // Each period takes rate times the balance left after earlier periods, except the period
        // equal to the third argument, which takes what remains above the second argument; only
        // the last period's amount is returned. For 1000, 100, 5, 2: rate is 0.4, period 1 gives
        // 400, and period 2 gives (1000 - 400) * 0.4 = 240.
        double rate = factor / val3;
        double accumulated = 0;
        for (int period = 1; period <= val4; period++)
        {
            if (period != val3)
                _result = (val1 - accumulated) * rate;
            else
                _result = val1 - val2 - accumulated;
            accumulated += _result;
        }
        return _result.ToString();
    }

    public string ConvertRadiansToDegrees(string data)
    {
        double val;
        if (!double.TryParse(EvaluateToken(data), NumberStyles.Any, null, out val))
            return ErrorMessages[ValueErrorIndex];
        // For example, Math.PI gives 180.
        return (180 * val / Math.PI).ToString();
    }

    public string ComputeVariance(string _data)
    {
        double sum = 0;
        double[] _arrayVals = ParseNumericValues(_data);
        int _len = _arrayVals.GetLength(0);
        if (!(_len > 0))
        {
            return ErrorMessages[CurrentIndex2];
        }
        for (int i = 0; i < _len; i++)
            sum = sum + _arrayVals[i];
        // sum now holds the mean; the result is the total of squared deviations from it, not
        // divided by the count, so 1, 2, 3 gives 2.
        sum = sum / _len;
        double _disp = 0;

        for (int i = 0; i < _len; i++)
        {
            double d = _arrayVals[i] - sum;
            _disp += d * d;
        }
        return _disp.ToString();
    }

    public string FormatCurrencyText(string _data)
    {
        double sum = 0;
        string[] args = SplitArguments(_data);
        string _var = args[0];
        string _digits = "";
        if (args.GetLength(0) == 2)
            _digits = args[1];
        _var = EvaluateToken(_var);
        _digits = EvaluateToken(_digits);
        // A value that fails to parse leaves sum at 0.
        double.TryParse(_var, NumberStyles.Any, null, out sum);

        double digits;
        if (!double.TryParse(_digits, NumberStyles.Any, null, out digits))
            digits = 2;

        // The culture's format is cloned so the digit setting goes on a writable copy without
        // changing the current culture; the int cast truncates, so 2.7 gives 2 digits.
        System.Globalization.NumberFormatInfo numberFormatInfo = (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.CurrentCulture.NumberFormat.Clone();
        numberFormatInfo.CurrencyDecimalDigits = (int)digits;
        return String.Format(numberFormatInfo, "", sum);
    }
}
