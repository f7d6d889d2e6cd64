/// <summary>
/// Syntax-tree element for a literal that keeps its text label plus the source line and column
/// passed to Element.
/// </summary>
internal class LiteralNode : Element
{
    // Fields
    private string label;

    // Methods
    public LiteralNode(int line, int column, string name) : base(line, column)
    {
        this.label = name;
    }

    // Properties
    public string Label
    {
        get
        {
            return this.label;
        }
    }
}
