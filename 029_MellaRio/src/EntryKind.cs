/// <summary>
/// Kind0 to Kind2 are 0 to 2; the callers' names after them take fresh values from 3 up.
/// default(EntryKind) is Kind0.
/// </summary>
internal enum EntryKind
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Custom = 3,
    DocumentSummary = 4,
    Summary = 5
}
