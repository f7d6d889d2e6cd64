/// <summary>
/// Keeps two integers passed to the constructor in private fields.
/// </summary>
internal class IntPair
{
    private int first;
    private int second;

    public IntPair(int first, int second)
    {
        this.first = first;
        this.second = second;
    }
}
