/// <summary>
/// Holds one ChartNode and one ChartElement, each read and replaced through paired overloads
/// without checks.
/// </summary>
internal class GdiObjectPair
{
    private ChartNode firstObject;
    private ChartElement secondObject;

    public ChartNode FirstObject()
    {
        return firstObject;
    }

    public void FirstObject(ChartNode value)
    {
        firstObject = value;
    }

    public ChartElement SecondObject()
    {
        return secondObject;
    }

    public void SecondObject(ChartElement value)
    {
        secondObject = value;
    }
}
