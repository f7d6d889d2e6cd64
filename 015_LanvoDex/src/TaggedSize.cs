/// <summary>
/// Holds two integers and a flag given to the constructor; it has no members for reading them.
/// </summary>
internal class TaggedSize
{
    private int first;
    private int second;
    private bool tagged;

    public TaggedSize(int first, int second, bool tagged)
    {
        this.first = first;
        this.second = second;
        this.tagged = tagged;
    }
}
