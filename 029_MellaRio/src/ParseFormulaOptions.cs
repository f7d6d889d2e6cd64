// Code list held by no folder: the flags the formula parser passes down while it parses (FormulaUtil,
// FormulaParser): at the top level, inside an array constant or a defined name, R1C1 references, a data
// validation formula, and whether the next token is an operand or a complex operand. Combined with | and
// tested with &, so each flag is its own bit.
using System;

[Flags]
internal enum ParseFormulaOptions
{
    None = 0,
    RootLevel = 1,
    InArray = 2,
    InName = 4,
    UseR1C1 = 8,
    DataValidation = 16,
    ParseOperand = 32,
    ParseComplexOperand = 64
}
