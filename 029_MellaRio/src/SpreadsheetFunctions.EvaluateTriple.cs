/*
 * Spreadsheet worksheet functions that each take one raw argument string and return their result
 * as text. Most split the string with SplitDelimitedText, resolve each token through
 * ParseCellToken and parse numbers with Double.TryParse. Bad argument counts or unparsable input
 * return entries of the afpl table chosen by ResultIndex, ErrorIndex, NameErrorIndex or
 * EmptyResultIndex. Range arguments containing ':' are expanded with ParseCellRange. Where a
 * method catches exceptions, rethrowErrors together with LastError decides whether the stored
 * error is rethrown or the exception message is returned.
 */
using System;
using System.Globalization;

#pragma warning disable 1591
internal partial class SpreadsheetFunctions : IDisposable
{
    /// <summary>
    /// Needs exactly three arguments: a probability strictly between 0 and 1 and two numbers, all
    /// handed to SolveRoot; only a positive root is returned as text.
    /// </summary>
    public System.String EvaluateTriple(System.String strTemp)
    {
        System.Double _probability, _first, _second, _result;
        System.String[] _strPara;
        System.Int32 _strParaLen;
        _strPara = SplitDelimitedText(strTemp);
        _strParaLen = _strPara.GetLength(0);
        if (_strParaLen != 3)
            return afpl[ResultIndex];
        // Starting at zero means that a failed parse or an out-of-range probability falls through
        // to the empty-result branch below.
        _result = 0d;
        for (System.Int32 _i = 0; _i < _strParaLen; _i++)
            _strPara[_i] = ParseCellToken(_strPara[_i]);
        // The && chain short-circuits, so the second and third tokens are parsed only after the
        // probability passes; 0 and 1 themselves are rejected.
        if (System.Double.TryParse(_strPara[0], System.Globalization.NumberStyles.Any, null, out _probability)
            && _probability > 0d && _probability < 1d
            && System.Double.TryParse(_strPara[1], System.Globalization.NumberStyles.Any, null, out _first)
            && System.Double.TryParse(_strPara[2], System.Globalization.NumberStyles.Any, null, out _second))
            _result = SolveRoot(_probability, _first, _second);
        // This catches both failed input and a root that is zero or negative.
        if (_result <= 0d)
            return afpl[EmptyResultIndex];
        return _result.ToString();
    }

    /// <summary>
    /// Appends TrueText to the argument text and passes the combined string to ComputeWithFlag.
    /// </summary>
    public System.String AppendSuffixText(System.String strTemp)
    {
        System.String _str = strTemp + "" + TrueText;
        return ComputeWithFlag(_str);
    }

    /// <summary>
    /// After resolving the token, a suspended calculation returns InverseStandardNormal of the
    /// parsed value straight away. Otherwise numeric input must lie in [0, 1]; values below 0.5 are
    /// mirrored, so 0.2 becomes 0.8, and the flag is set. Exactly 0.5 returns an empty string, and
    /// text starting with a letter goes to EvaluateTriple unchecked.
    /// </summary>
    public System.String FormatFraction(System.String strTemp)
    {
        System.Boolean _mirrored = false;
        System.Double _value;
        System.String _arguments;
        strTemp = ParseCellToken(strTemp);
        if (IsCalculationSuspended())
            return InverseStandardNormal(System.Double.Parse(strTemp)).ToString();
        // Reading character 0 requires a non-empty token; an empty string throws
        // ArgumentOutOfRangeException here.
        if (!System.Char.IsLetter(strTemp, 0))
        {
            // Double.Parse throws FormatException on non-numeric text, and nothing in this method
            // catches it.
            _value = System.Double.Parse(strTemp);
            if (_value < 0d || _value > 1d)
                return "";
            if (_value < 0.5)
            {
                strTemp = (1d - _value).ToString();
                _mirrored = true;
            }
            else if (_value == 0.5)
                return "";
        }
        _arguments = strTemp + "";
        if (_mirrored)
            return System.String.Format("", EvaluateTriple(_arguments));
        return EvaluateTriple(_arguments);
    }

    /// <summary>
    /// Rejects text that does not start with a letter yet contains the argument separator or a
    /// colon. Otherwise it resolves the token and swaps TrueText and FalseText, acting as a logical
    /// negation.
    /// </summary>
    public System.String ValidateCellText(System.String strTemp)
    {
        System.String _str = strTemp;
        System.Double _number;
        if (strTemp.Length > 0 && !System.Char.IsLetter(strTemp[0])
            && strTemp.IndexOfAny(new System.Char[] { ArgumentSeparator(), ':' }) > -1)
            return afpl[NameErrorIndex];
        try
        {
            _str = ParseCellToken(_str);
            if (_str == TrueText)
                _str = FalseText;
            else if (_str == FalseText)
                _str = TrueText;
            else if (System.Double.TryParse(_str, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowThousands, null, out _number))
            {
                // Magnitudes up to 1e-10 count as zero.
                if (System.Math.Abs(_number) > 1e-10)
                    _str = "";
                else
                    _str = "";
            }
            return _str;
        }
        catch (System.Exception ex)
        {
            // With rethrowErrors set, the stored error takes precedence over the caught
            // exception's message.
            if (rethrowErrors && LastError() != null)
                throw LastError();
            return ex.Message;
        }
    }

    /// <summary>
    /// Ignores its argument and returns the current local time as an OLE Automation date, whose
    /// fractional part is the time of day.
    /// </summary>
    public System.String CurrentOADate(System.String strTemp)
    {
        return System.DateTime.Now.ToOADate().ToString();
    }

    /// <summary>
    /// Takes rate, payment and present value, plus an optional future value and payment type that
    /// both default to 0, and returns the number of periods. Example: rate 0.1, payment -100,
    /// present value 500 gives (-100)/(-100+50) = 2, and log10(2)/log10(1.1) is about 7.27. A rate
    /// of zero makes both logarithms zero, so the division yields NaN rather than an error entry.
    /// </summary>
    public System.String ComputeRate(System.String strTemp)
    {
        System.Double _rate, _payment, _presentValue, _futureValue = 0d, _type = 0d, _result;
        System.String[] _strPara;
        System.Int32 _strParaLen;
        _strPara = SplitDelimitedText(strTemp);
        _strParaLen = _strPara.GetLength(0);
        if (_strParaLen != 5 && _strParaLen != 4 && _strParaLen != 3)
            return afpl[ResultIndex];
        for (System.Int32 _i = 0; _i < _strParaLen; _i++)
            _strPara[_i] = ParseCellToken(_strPara[_i]);
        if (!System.Double.TryParse(_strPara[0], System.Globalization.NumberStyles.Any, null, out _rate))
            return afpl[ErrorIndex];
        if (!System.Double.TryParse(_strPara[1], System.Globalization.NumberStyles.Any, null, out _payment))
            return afpl[ErrorIndex];
        if (!System.Double.TryParse(_strPara[2], System.Globalization.NumberStyles.Any, null, out _presentValue))
            return afpl[ErrorIndex];
        // A count other than 3 here means 4 or 5, so index 3 exists.
        if (_strParaLen != 3 && !System.Double.TryParse(_strPara[3], System.Globalization.NumberStyles.Any, null, out _futureValue))
            return afpl[ErrorIndex];
        if (_strParaLen > 4 && !System.Double.TryParse(_strPara[4], System.Globalization.NumberStyles.Any, null, out _type))
            return afpl[ErrorIndex];
        // Normalises the type to 0 or 1, e.g. 2 becomes 1 and -0.3 becomes 0.
        _type = System.Math.Abs(_type) > 0.5 ? 1d : 0d;
        _result = System.Math.Log10((_payment * (1d + _rate * _type) - _futureValue * _rate) / (_payment * (1d + _rate * _type) + _presentValue * _rate)) / System.Math.Log10(1d + _rate);
        return _result.ToString();
    }

    /// <summary>
    /// The first argument is the rate; if it fails to parse, TryParse leaves 0 and nothing is
    /// discounted. Each later numeric value, whether single or from a range, is divided by a
    /// running factor (1 + rate)^k. Example: rate 0.1 with values 110 and 121 gives 100 + 100 =
    /// 200.
    /// </summary>
    public System.String NetPresentValue(System.String strTemp)
    {
        System.Double _rate, _value, _total, _discount;
        System.String[] _strPara, _cells;
        System.Int32 _strParaLen;
        System.String _str;
        _strPara = SplitDelimitedText(strTemp);
        _strParaLen = _strPara.GetLength(0);
        if (_strParaLen < 2)
            return afpl[ResultIndex];
        System.Double.TryParse(ParseCellToken(_strPara[0]), System.Globalization.NumberStyles.Any, null, out _rate);
        _total = 0d;
        _discount = 1d;
        for (System.Int32 _i = 1; _i < _strParaLen; _i++)
        {
            _str = _strPara[_i];
            if (_str.IndexOf(':') > -1)
            {
                _cells = ParseCellRange(_str);
                for (System.Int32 _j = 0; _j < _cells.Length; _j++)
                {
                    // Non-numeric cells are skipped without advancing the discount period.
                    if (System.Double.TryParse(ParseCellToken(_cells[_j]), System.Globalization.NumberStyles.Any, null, out _value))
                    {
                        _discount *= 1d + _rate;
                        _total += _value / _discount;
                    }
                }
            }
            else if (System.Double.TryParse(ParseCellToken(_str), System.Globalization.NumberStyles.Any, null, out _value))
            {
                _discount *= 1d + _rate;
                _total += _value / _discount;
            }
        }
        return _total.ToString();
    }

    /// <summary>
    /// Rounds the magnitude up to an integer, then up to the next odd integer, and restores the
    /// sign. Example: 2.3 gives 3, 3.5 gives 4 and then 5, and -2 gives -3. Zero stays 0 because
    /// its sign is 0.
    /// </summary>
    public System.String RoundToMultiple(System.String strTemp)
    {
        System.Double _value, _result;
        System.Int32 _sign;
        if (!System.Double.TryParse(ParseCellToken(strTemp), System.Globalization.NumberStyles.Any, null, out _value))
            return afpl[ErrorIndex];
        _sign = System.Math.Sign(_value);
        _value = System.Math.Abs(_value);
        // Truncation to Int32 differs from the value exactly when there is a fractional part.
        if ((System.Int32)_value != _value)
            _value = (System.Int32)(_value + 1d);
        if (_value % 2d != 0d)
            _result = _sign * _value;
        else
            _result = _sign * (_value + 1d);
        return _result.ToString();
    }

    /// <summary>
    /// Takes a reference, a row offset and a column offset, plus an optional height and width. Both
    /// corners of the reference are shifted by the offsets, then a range is built from the first
    /// corner plus the spans. A single cell with no spans goes through ExpandFormulas instead.
    /// </summary>
    public System.String FormatRangeReference(System.String strTemp)
    {
        System.String[] _strPara;
        System.Int32 _strParaLen;
        System.String _reference, _sheet;
        System.Double _number;
        System.Int32 _rowOffset, _columnOffset, _rowSpan, _columnSpan, _separatorIndex;
        System.Int32 _firstRow, _firstColumn, _lastRow, _lastColumn;
        System.Boolean _singleCell;
        _strPara = SplitDelimitedText(strTemp);
        _strParaLen = _strPara.GetLength(0);
        if (_strParaLen != 3 && _strParaLen != 5)
            return afpl[ResultIndex];
        _reference = _strPara[0];
        // An offset that fails to parse becomes -1.
        _rowOffset = System.Double.TryParse(ParseCellToken(_strPara[1]), System.Globalization.NumberStyles.Integer, null, out _number) ? (System.Int32)_number : -1;
        _columnOffset = System.Double.TryParse(ParseCellToken(_strPara[2]), System.Globalization.NumberStyles.Integer, null, out _number) ? (System.Int32)_number : -1;
        _columnSpan = -1;
        _rowSpan = -1;
        if (_strParaLen == 5)
        {
            // Spans are stored as count minus one, so a height of 3 gives 2 extra rows; a missing
            // or unparsable height defaults to 2 and thus 1.
            _rowSpan = (System.Double.TryParse(ParseCellToken(_strPara[3]), System.Globalization.NumberStyles.Integer, null, out _number) ? (System.Int32)_number : 2) - 1;
            _columnSpan = (System.Double.TryParse(ParseCellToken(_strPara[4]), System.Globalization.NumberStyles.Integer, null, out _number) ? (System.Int32)_number : 2) - 1;
        }
        _separatorIndex = _reference.IndexOf("");
        _singleCell = _separatorIndex == -1;
        if (_singleCell)
        {
            // Joining the reference to itself lets both halves below parse the same corner.
            _reference = _reference + "" + _reference;
            _separatorIndex = _reference.IndexOf("");
        }
        // This stays single only with the three-argument form, where the spans are -1, or with a
        // height and width of at most 1.
        _singleCell = _singleCell & (_columnSpan <= 0 && _rowSpan <= 0);
        _sheet = EscapeExclamation(_reference);
        _firstRow = ParseIndexSuffix(_reference.Substring(0, _separatorIndex)) + _rowOffset;
        _firstColumn = ParseColumnIndex(_reference.Substring(0, _separatorIndex)) + _columnOffset;
        _lastRow = ParseIndexSuffix(_reference.Substring(_separatorIndex + 1)) + _rowOffset;
        _lastColumn = ParseColumnIndex(_reference.Substring(_separatorIndex + 1)) + _columnOffset;
        // Spans below 1, meaning the -1 default or a height of 1, are replaced by the distance
        // between the shifted corners.
        if (_rowSpan < 1)
            _rowSpan = System.Math.Abs(_firstRow - _lastRow);
        if (_columnSpan < 1)
            _columnSpan = System.Math.Abs(_firstColumn - _lastColumn);
        if (_singleCell)
            return ExpandFormulas(System.String.Format("", Bounds.ToColumnName(_firstColumn), _firstRow, _sheet));
        return System.String.Format("", Bounds.ToColumnName(_firstColumn), _firstRow, Bounds.ToColumnName(_firstColumn + _columnSpan), _firstRow + _rowSpan, _sheet);
    }

    /// <summary>
    /// A logical OR over all arguments: a resolved value counts when it equals TrueText or parses
    /// as a non-zero number. No arguments give FalseText. There is no early exit, so later cells
    /// are still resolved, and a resolution exception still aborts with the rethrow-or-message
    /// rule.
    /// </summary>
    public System.String ContainsNonZero(System.String strTemp)
    {
        System.Boolean _found = false;
        System.String[] _strPara, _cells;
        System.String _str, _value;
        System.Double _number;
        UnquoteText(ref strTemp);
        _strPara = SplitDelimitedText(strTemp);
        for (System.Int32 _i = 0; _i < _strPara.Length; _i++)
        {
            _str = _strPara[_i];
            // Text with a colon that IsCellRange rejects is resolved as a single token.
            if (_str.IndexOf(':') > -1 && IsCellRange(_str))
            {
                _cells = ParseCellRange(_str);
                for (System.Int32 _j = 0; _j < _cells.Length; _j++)
                {
                    try
                    {
                        _value = ParseCellToken(_cells[_j]);
                    }
                    catch (System.Exception ex)
                    {
                        if (rethrowErrors && LastError() != null)
                            throw LastError();
                        return ex.Message;
                    }
                    // && binds tighter than ||, so the numeric test applies only when the value is
                    // not TrueText.
                    _found |= _value == TrueText || System.Double.TryParse(_value, System.Globalization.NumberStyles.Any, null, out _number) && _number != 0d;
                }
            }
            else
            {
                try
                {
                    _value = ParseCellToken(_str);
                }
                catch (System.Exception ex)
                {
                    if (rethrowErrors && LastError() != null)
                        throw LastError();
                    return ex.Message;
                }
                _found |= _value == TrueText || System.Double.TryParse(_value, System.Globalization.NumberStyles.Any, null, out _number) && _number != 0d;
            }
        }
        if (_found)
            return TrueText;
        return FalseText;
    }

    /// <summary>
    /// Both arguments are parsed into numeric arrays that must have equal length of at least 2;
    /// they are passed to ComputeCorrelation with the second array first.
    /// </summary>
    public System.String ComputeCorrelation2(System.String strTemp)
    {
        System.String[] _strPara;
        System.Double[] _first, _second;
        System.Int32 _length;
        _strPara = SplitDelimitedText(strTemp);
        if (_strPara.GetLength(0) != 2)
            return afpl[ResultIndex];
        _first = ParseNumericValues(_strPara[0]);
        _second = ParseNumericValues(_strPara[1]);
        _length = _second.GetLength(0);
        if (_length < 2 || _length != _first.GetLength(0))
            return afpl[ResultIndex];
        return ComputeCorrelation(_second, _first, _length).ToString();
    }

    /// <summary>
    /// Linear-interpolation percentile over the sorted values, with k in [0, 1]; if k fails to
    /// parse, TryParse leaves 0. Example: values 1 to 5 with k 0.3 give step 0.25 and stop at n 1,
    /// so k becomes 0.2 and the result is 2 + 0.2 = 2.2.
    /// </summary>
    public System.String ComputePercentile2(System.String strTemp)
    {
        System.String[] _strPara;
        System.Double[] _values;
        System.Double _k, _step, _result;
        System.Int32 _length;
        _strPara = SplitDelimitedText(strTemp);
        if (_strPara.GetLength(0) != 2)
            return afpl[ResultIndex];
        System.Double.TryParse(ParseCellToken(_strPara[1]), System.Globalization.NumberStyles.Any, null, out _k);
        if (_k < 0d || _k > 1d)
            return afpl[ErrorIndex];
        _values = ParseNumericValues(_strPara[0]);
        _length = _values.GetLength(0);
        // Sorting is in place, so the loop walks neighbouring values in ascending order.
        System.Array.Sort<System.Double>(_values);
        _step = 1d / (_length - 1);
        // Defaults to the maximum, which covers k = 1 where the loop never breaks. A single value
        // makes the step infinite and returns that value, while an empty array throws here.
        _result = _values[_length - 1];
        for (System.Int32 _n = 0; _n < _length - 1; _n++)
        {
            if ((_n + 1) * _step > _k)
            {
                _k = (_k - _n * _step) / _step;
                _result = _values[_n] + _k * (_values[_n + 1] - _values[_n]);
                break;
            }
        }
        return _result.ToString();
    }
}
