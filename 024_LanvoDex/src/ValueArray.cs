/// <summary>
/// Holds an int array given at construction and returns that same array reference from Values.
/// </summary>
internal class ValueArray : ResourceBase, IIndexedValues
{
    private readonly int[] values;

    public ValueArray(int[] A_0)
    {
        this.values = A_0;
    }

    public int[] Values()
    {
        return this.values;
    }
}
