/// <summary>
/// Short width and height with an unsigned flags word, plus integer constants.
/// </summary>
internal struct SizeFlags
{
    public const int FirstFlag = 2;
    public const int SecondFlag = 2;
    public const int ThirdFlag = 4;
    public const int PageSize = 8;

    public short Width;
    public short Height;
    public uint Flags;
}
