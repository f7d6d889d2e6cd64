/// <summary>
/// Syntax-tree element for a named call that keeps the label and argument elements given at
/// construction, along with the source line and column passed to Element.
/// </summary>
internal class CallNode : Element
{
    // Fields
    private string label;
    private Element[] children;

    // Methods
    public CallNode(int line, int column, string name, Element[] paramCollection) : base(line, column)
    {
        this.label = name;
        this.children = paramCollection;
    }

    // Properties
    public Element[] Children
    {
        get
        {
            return this.children;
        }
    }

    public string Label
    {
        get
        {
            return this.label;
        }
    }
}
