/// <summary>
/// Owns one PathEntryCollection made at construction; Store and scx return that same instance.
/// </summary>
internal class StateHolder
{
    private PathEntryCollection store;

    public StateHolder()
    {
        store = new PathEntryCollection();
    }

    public PathEntryCollection Store
    {
        get { return this.store; }
    }

    public PathEntryCollection scx()
    {
        return this.store;
    }
}
