/*
 * Keeps a stack of wrappers for nested shape groups. Add pushes a wrapper built from the group and
 * GetWeight and makes it current. Remove passes IsSuppressed to the current wrapper's ᜀ and pops
 * the top entry. Apply gives the current wrapper a node and the children that CreateChildren
 * builds for it, so Apply needs a prior Add.
 */
#region (class)LayoutStack
internal abstract class LayoutStack : LayoutNode
{
    #region (field)current
    private ItemWrapper current;
    #endregion
    #region (method)CreateChildren
    protected abstract IShapeNode[] CreateChildren(IShapeNode node);
    #endregion

    #region (method)Visit
    protected void Visit(ShapeGroup group)
    {
        ((ILayoutVisitor)group).ᜀ(this);
    }
    #endregion
    #region (method)Add
    public override void Add(ShapeGroup group)
    {
        ItemWrapper wrapper = new ItemWrapper(group,
            GetWeight());

        items.Add(wrapper);
        current = wrapper;
    }
    #endregion
    #region (method)Remove
    public override void Remove(ShapeGroup group)
    {
        // The group argument is not used: the top wrapper is popped whatever is passed, and the
        // one below it becomes current.
        current.ᜀ(IsSuppressed());
        int count = items.Count;
        items.RemoveAt(count - 1);
        if (count - 1 > 0)
        {
            current = (ItemWrapper)items[count - 2];
        }
    }
    #endregion
    #region (method)Apply
    public override void Apply(IShapeNode node)
    {
        IShapeNode[] children = CreateChildren(node);
        current.ᜀ(node, children);
    }
    #endregion
    #region (method)GetWeight
    protected virtual int GetWeight()
    {
        return 1;
    }
    #endregion
    #region (method)IsSuppressed
    protected virtual bool IsSuppressed()
    {
        return false;
    }
    #endregion

    #region (field)items
    private readonly System.Collections.ArrayList items = new System.Collections.ArrayList
    ();
    #endregion
}
#endregion
