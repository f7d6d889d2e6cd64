/// <summary>
/// Holds two integers given to the constructor; it has no members for reading them.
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
