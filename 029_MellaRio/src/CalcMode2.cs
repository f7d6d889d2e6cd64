/// <summary>
/// Two codes, 0 and 1, with no aliases or named meanings.
/// </summary>
internal enum CalcMode2 : int
{
    Mode0 = 0,
    Mode1 = 1
}
