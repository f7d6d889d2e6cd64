/// <summary>
/// Holds two mutable integers, exposed as the read-write First and Second properties.
/// </summary>
internal class IntPair
{
    private int first;
    private int second;

    public int First
    {
        get { return first; }
        set { first = value; }
    }

    public int Second
    {
        get { return second; }
        set { second = value; }
    }
}
