/// <summary>
/// Holds one Type1ObjectList, starting as a new empty list, which callers may read or replace
/// through Context.
/// </summary>
internal class ContextHolder
{
    private Type1ObjectList context;

    public ContextHolder()
    {
        Context = new Type1ObjectList();
    }

    public Type1ObjectList Context
    {
        get
        {
            return context;
        }
        set
        {
            context = value;
        }
    }
}
