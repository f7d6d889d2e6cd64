/// <summary>
/// Holds a pair of start and end indexes as public mutable fields.
/// </summary>
internal class IndexRange
{
    public int Start;
    public int End;
}
