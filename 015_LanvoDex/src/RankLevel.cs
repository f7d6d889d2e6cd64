/// <summary>
/// Holds an integer rank, with shared instances Low, Mid and High for codes 1, 2 and 3; Rank
/// returns the value given to the constructor.
/// </summary>
internal sealed class RankLevel
{
    public RankLevel(int value)
    {
        this.value = value;
    }

    
    public const int LowCode = 1;
    public static readonly RankLevel Low = new RankLevel(LowCode);

    public const int MidCode = 2;
    public static readonly RankLevel Mid = new RankLevel(MidCode);

    public const int HighCode = 3;
    public static readonly RankLevel High = new RankLevel(HighCode);

    private int value;
    public int Rank
    {
        get { return value; }
    }
}
