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
    DataValidation = 4
}
