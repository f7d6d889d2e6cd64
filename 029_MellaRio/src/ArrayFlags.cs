// Class held by no folder: how an operand is turned into numbers, written from CellValueEvaluator,
// which combines the flags with | and tests each with &.
[System.Flags]
internal enum ArrayFlags
{
    None = 0,
    ConvertText = 1,
    ConvertBoolean = 2,
    EmptyAsZero = 4,
}
