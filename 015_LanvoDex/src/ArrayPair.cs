/// <summary>
/// Holds two IRunMeasurer arrays given to the constructor and hands back the same array references
/// through the two getters.
/// </summary>
internal class ArrayPair
{
    internal IRunMeasurer[] secondItems;
    internal IRunMeasurer[] firstItems;

    internal IRunMeasurer[] GetFirstItems() { return firstItems; }
    internal IRunMeasurer[] GetSecondItems() { return secondItems; }

    public ArrayPair(IRunMeasurer[] first, IRunMeasurer[] second)
    {
        firstItems = first;
        secondItems = second;
    }
}
