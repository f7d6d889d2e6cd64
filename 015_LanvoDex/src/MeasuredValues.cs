/// <summary>
/// Immutable record of three integers and a long timestamp, all set once by the constructor. The
/// constructor takes them in the order first, second, third, time, and each getter returns its
/// field unchanged.
/// </summary>
internal class MeasuredValues
{
    private readonly int secondValue;
    private readonly int thirdValue;
    private readonly int firstValue;
    private readonly long timestamp;

    public MeasuredValues(int first, int second, int third, long time)
    {
        this.firstValue = first;
        this.secondValue = second;
        this.thirdValue = third;
        this.timestamp = time;
    }

    public int GetFirstValue()
    {
        return this.firstValue;
    }

    public int GetSecondValue()
    {
        return this.secondValue;
    }

    public int GetThirdValue()
    {
        return this.thirdValue;
    }

    public long GetTimestamp()
    {
        return this.timestamp;
    }
}
