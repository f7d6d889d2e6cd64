/*
 * Serves as the base for nodes holding an ordered list of VisualNode children plus a
 * LayoutSettings value, visiting children in index order and cloning the whole subtree.
 */
using System.Collections;

[System.Reflection.DefaultMember("Item")]
internal abstract class CompositeNode : VisualNode
{
    private LayoutSettings layout;

    [System.Runtime.CompilerServices.SpecialName]
    public VisualNode GetChild(int index)
    {
        return (VisualNode)children[index];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int ChildCount()
    {
        return children.Count;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LayoutSettings Layout()
    {
        return layout;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Layout(LayoutSettings value)
    {
        this.layout = value;
    }

    public override void VisitChildren(ChartVisitor visitor)
    {
        for (int i = 0; i < ChildCount(); i++)
        {
            GetChild(i).Visit(visitor);
        }
    }

    /// <summary>
    /// MemberwiseClone copies every field, so the layout reference stays shared with the original,
    /// while the children list is rebuilt from clones of each child in the same order; without
    /// replacing it, both nodes would share one list.
    /// </summary>
    public override VisualNode Clone()
    {
        CompositeNode copy = (CompositeNode)MemberwiseClone();
        ArrayList array = new ArrayList();
        for (int i = 0; i < children.Count; i++)
        {
            VisualNode child = (VisualNode)children[i];
            array.Insert(i, child.Clone());
        }
        copy.children = array;
        return copy;
    }

    public int AddChild(VisualNode child)
    {
        return children.Add(child);
    }

    private ArrayList children = new ArrayList();

    protected CompositeNode()
    {
    }
}
