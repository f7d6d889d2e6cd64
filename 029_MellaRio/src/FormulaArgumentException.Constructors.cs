// Written from its callers (XlsWorkbook.ConvertRecord/.GetParentDirectory: a reference to an external book past the book list, and six more):
// the exception without a message of its own (ArgumentException's).
using System;

internal partial class FormulaArgumentException
{
    public FormulaArgumentException()
    {
    }
}
