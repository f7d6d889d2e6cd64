/// <summary>
/// Holds two integer fields, first and second, as a value type.
/// </summary>
internal struct IndexPair
{
    public int first;
    public int second;
}
