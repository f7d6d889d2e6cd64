// Written from its callers in FormulaParser.cs: the operator priority levels and the stack of space tokens held back.
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records.Formula;

internal partial class FormulaParser
{
    // Space attribute tokens waiting to be put before the next operand or operator.
    private Stack<AttrToken> dnh;

    // Binding strength of the operators, lowest first: an operator stops the parse of an operand parsed at its own
    // level or above (comparison, &, + -, * /, ^, unary minus, the range operator).
    private enum Priority
    {
        None,
        Equality,
        Concat,
        PlusMinus,
        MulDiv,
        Power,
        UnaryMinus,
        CellRange
    }
}
