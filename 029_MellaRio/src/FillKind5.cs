/// <summary>
/// Three members, 0 to 2. default(FillKind5) is Kind0.
/// </summary>
internal enum FillKind5
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
}
