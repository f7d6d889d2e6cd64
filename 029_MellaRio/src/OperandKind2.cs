/// <summary>
/// Operand categories returned by DocumentNode.Kind(), which ReferenceMatcher switches on.
/// </summary>
internal enum OperandKind2
{
    Point,
    Percent,
    Standard,
    Date,
    Elapsed,
    Bool,
    Text,
    SectionCount,
}
