/// <summary>
/// Holds three integer fields, first, second and third, as a value type.
/// </summary>
internal struct IntTriple
{
    public int first;
    public int second;
    public int third;
}
