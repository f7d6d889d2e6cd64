/// <summary>
/// A tree node that keeps a reference to its containing group, takes a visitor through Accept, and
/// by default clones as a shallow copy.
/// </summary>
internal abstract class ContentNode
{
    private ContentGroup parent;

    public abstract void Accept(sprẸ visitor);

    public virtual ContentNode Clone()
    {
        return (ContentNode)MemberwiseClone();
    }

    internal ContentGroup GetParent()
    {
        return parent;
    }

    internal void SetParent(ContentGroup value)
    {
        parent = value;
    }
}
