/// <summary>
/// Pairs an nn value with an integer index, fixed at construction and read back through two
/// getters.
/// </summary>
internal class IndexedNode
{
    private readonly nn node;
    private readonly int index;
    internal IndexedNode(nn node, int index)
    {
        this.node = node;
        this.index = index;
    }
    internal nn GetNode()
    {
        return this.node;
    }
    internal int GetIndex()
    {
        return this.index;
    }
}
