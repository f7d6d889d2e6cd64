/// <summary>
/// Three members, 0 to 2. default(EntryKind) is Kind0.
/// </summary>
internal enum EntryKind
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
}
