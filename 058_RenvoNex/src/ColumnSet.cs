/// <summary>
/// Wraps a DavProperty array that is stored and returned as given, without copying or null checks.
/// </summary>
internal class ColumnSet
{
    // Fields
    private DavProperty[] items;

    // Methods
    public ColumnSet()
    {
    }

    // Properties
    internal DavProperty[] Items
    {
        get
        {
            return this.items;
        }
        set
        {
            this.items = value;
        }
    }
}
