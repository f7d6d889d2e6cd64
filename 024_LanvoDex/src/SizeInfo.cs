/// <summary>
/// Immutable record of three integer indexes and a long timestamp. The constructor stores its
/// arguments in order into readonly fields, and the four SpecialName getters only return them, so a
/// SizeInfo never changes after construction. For example, new SizeInfo(1, 2, 3, 40) gives
/// FirstIndex 1, SecondIndex 2, ThirdIndex 3 and Timestamp 40.
/// </summary>
internal class SizeInfo
{
    private readonly int secondIndex;
    private readonly int thirdIndex;
    private readonly int firstIndex;
    private readonly long timestamp;
    public SizeInfo(int first, int second, int third, long time)
    {
        firstIndex = first;
        secondIndex = second;
        thirdIndex = third;
        timestamp = time;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int FirstIndex()
    {
        return firstIndex;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int SecondIndex()
    {
        return secondIndex;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int ThirdIndex()
    {
        return thirdIndex;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public long Timestamp()
    {
        return timestamp;
    }
}
