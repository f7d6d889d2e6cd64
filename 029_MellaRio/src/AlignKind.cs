/// <summary>
/// Three members, 0 to 2. default(AlignKind) is Kind0.
/// </summary>
internal enum AlignKind
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
}
