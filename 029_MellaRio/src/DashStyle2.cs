/// <summary>
/// Values run 0 to 4 without gaps. default(DashStyle2) is Style0.
/// </summary>
internal enum DashStyle2
{
    Style0 = 0,
    Style1 = 1,
    Style2 = 2,
    Style3 = 3,
    Style4 = 4,
}
