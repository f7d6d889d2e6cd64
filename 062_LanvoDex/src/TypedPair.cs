/// <summary>
/// An immutable pair of two differently typed values that are set once by the constructor and read
/// back through the getters.
/// </summary>
internal class TypedPair
{
    private sprᴤ first;

    private sprᯏ second;

    public TypedPair(sprᴤ first, sprᯏ second)
    {
        this.first = first;

        this.second = second;
    }

    public sprᴤ GetFirst()
    {
        return first;
    }

    public sprᯏ GetSecond()
    {
        return second;
    }
}
