/// <summary>
/// At depth zero a new empty node is returned; otherwise a node is fetched from the tree using
/// Depth - 1, given this node's kdf() result, and returned.
/// </summary>
class NodeIndex : NodeBase {

    private int depth;
    public int Depth
    {
        get { return this.depth; }
        set { this.depth = value; }
    }

    public BrushFactory2 GetNode(DocumentTree tree)
    {
        if (Depth == 0)
        {
            return new ChildNode2();
        }
        else
        {
            ChildNode2 node = tree.xow().__nd4735e3a265e16eee03f5971(Depth - 1);
            node.__nd4735e3a265e16eee03f5971(kdf());
            return node;
        }//else
    }//GetNode
}
