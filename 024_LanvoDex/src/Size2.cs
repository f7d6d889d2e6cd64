/// <summary>
/// Holds two ints named baseDate and baseTime.
/// </summary>
internal struct Size2
{
    public int baseDate;
    public int baseTime;
}
