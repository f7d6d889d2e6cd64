/// <summary>
/// Values run 0 to 4 without gaps. default(ErrorCode7) is Code0.
/// </summary>
internal enum ErrorCode7
{
    Code0 = 0,
    Code1 = 1,
    Code2 = 2,
    Code3 = 3,
    Code4 = 4,
}
