/// <summary>
/// Tree node holding a list of child elements, a visibility flag and a short level, with get and
/// set methods for the flag and level. Accept passes this node to a visitor. A new node starts
/// hidden at level 0 with an empty child list.
/// </summary>
internal class VisitableNode : CellElement
{
    private bool visible;
    private short level;
    private System.Collections.ArrayList children = new System.Collections.ArrayList();

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.ArrayList Children()
    {
        // Returns the live list, so callers add and remove children directly on this node.
        return children;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool Visible()
    {
        return visible;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Visible(bool value)
    {
        visible = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public short Level()
    {
        return level;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Level(short value)
    {
        level = value;
    }

    public void Accept(IVisitorAcceptor visitor)
    {
        // The visitor receives the node itself, and any walk over its children is left to the
        // visitor.
        visitor.__n5feceb66ffc86f38d952786c(this);
    }
}
