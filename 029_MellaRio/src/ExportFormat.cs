/// <summary>
/// The numeric values are fixed at 0 to 2. Stored or cast integers must keep them.
/// </summary>
internal enum ExportFormat : int
{
    Format0 = 0,
    Format1 = 1,
    Format2 = 2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Array = 3,
    Reference = 4,
    Value = 5
}
