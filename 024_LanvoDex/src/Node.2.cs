/// <summary>
/// Holds an optional successor: resolving evaluates it with null options, or returns Value.Empty
/// when none is set; Clone copies it into a new Node; Assign replaces it.
/// </summary>
internal class Node : NodeBase, IAssignable
{
    public CloneableBase Successor
    {
        get
        {
            return successor;
        }
        set
        {
            successor = value;
        }
    }
    protected override Value Resolve(Context context)
    {
        if (Successor != null)
        {
            return Successor.Evaluate(context, (ResolveOptions)null);
        }
        return Value.Empty;
    }
    public override CloneableBase Clone()
    {
        Node clone = new Node();
        if (Successor != null)
        {
            // The copy gets its own clone of the successor instead of sharing it; a null successor
            // stays null.
            clone.Successor = Successor.Clone();
        }
        base.CopyTo(clone);
        return clone;
    }
    public override void Assign(CloneableBase value)
    {
        Successor = value;
    }
}
