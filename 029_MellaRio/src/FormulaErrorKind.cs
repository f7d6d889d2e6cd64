/// <summary>
/// This enum has five codes, 0 to 4.
/// </summary>
internal enum FormulaErrorKind : int
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4
}
