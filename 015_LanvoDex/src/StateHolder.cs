internal class StateHolder
{
    private EntryCollection store;

    public StateHolder()
    {
        store = new EntryCollection();
    }

    public EntryCollection Store
    {
        get { return this.store; }
    }
}
