/// <summary>
/// Three members, 0 to 2. default(HorizontalAlignment3) is Align0.
/// </summary>
internal enum HorizontalAlignment3
{
    Align0 = 0,
    Align1 = 1,
    Align2 = 2,
}
