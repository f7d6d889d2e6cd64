/// <summary>
/// Holds two integers that none of its members read.
/// </summary>
internal class IndexPair
{
    private int first;
    private int second;

    public IndexPair(int first, int second)
    {
        this.first = first;
        this.second = second;
    }
}
