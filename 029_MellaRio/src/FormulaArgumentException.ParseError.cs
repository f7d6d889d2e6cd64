// Written from its callers (FormulaParser7.ThrowParseError, FormulaTokenizer.RaiseError: the parse error with the formula text
// and the position): the message laid out by the class's own MessageFormat ("{0}. Formula: {1}, Position: {2}").
using System;

internal partial class FormulaArgumentException
{
    public FormulaArgumentException(string message, string formula, int position, Exception inner)
        : base(string.Format(MessageFormat, message, formula, position), inner)
    {
    }
}
