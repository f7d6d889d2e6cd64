/// <summary>
/// Values run 0 to 3 without gaps. default(MatchMode) is Mode0.
/// </summary>
internal enum MatchMode
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode3 = 3,
}
