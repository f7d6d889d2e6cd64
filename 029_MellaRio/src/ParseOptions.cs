// Enum held by no folder: the kind of formula being compiled or evaluated, which decides how an operand's
// class (reference, value, array) is converted: a cell formula, an array formula, a defined name (the callers
// name it Name and DefinedName), a data validation or conditional format rule. None is a formula with no such
// context (the cell text and conditional-format compilers pass it). Written from its callers (CellBlockWriter,
// CellRecordEncoder, CellValueHelpers, the formula compiler in mellario.wpf.2.2, ArrayExpression, Reference3D).
internal enum ParseOptions
{
    None = 0,
    Cell = 1,
    ArrayFormula = 2,
    DefinedName = 3,
    Name = DefinedName,
    DataValidation = 4,
    // The names the .xls formula encoders (GridlineMode, an alias) give the same values: their twin routines pass
    // ParseOptions at the same places (CellFormulaCodec / mellario.wpf.2.2, FormulaWriter2 / CellWriter.2,
    // FormulaHelper.GetErrorArray / CellValueHelpers.GetErrorValues). Formula is fixed by nothing: a fresh value.
    Default = None,
    forCellValueIs = Cell,
    Array = ArrayFormula,
    Shared = ArrayFormula,
    Extended = ArrayFormula,
    forSharedFormula = ArrayFormula,
    Named = DefinedName,
    forBlanksBool = DefinedName,
    Formula = 5
}
