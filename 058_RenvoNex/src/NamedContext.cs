/// <summary>
/// Pairs a name with an Element, both fixed at construction and exposed only through two getters.
/// </summary>
internal class NamedContext
{
    private string name;
    private Element context;
    public NamedContext(string A_0, Element A_1)
    {
        this.name = A_0;
        this.context = A_1;
    }

    public Element GetContext()
    {
        return this.context;
    }

    public string GetName()
    {
        return this.name;
    }
}
