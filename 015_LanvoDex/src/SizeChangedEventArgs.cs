/// <summary>
/// Event arguments that carry two integers, fixed at construction and read through First and
/// Second.
/// </summary>
internal class SizeChangedEventArgs : System.EventArgs
{
    private readonly int first;

    private readonly int second;

    internal SizeChangedEventArgs(int first, int second)
    {
        this.first = first;
        this.second = second;
    }

    public int First()
    {
        return first;
    }

    public int Second()
    {
        return second;
    }
}
