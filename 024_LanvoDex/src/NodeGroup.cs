/// <summary>
/// Bundles an id, a Node2 array and a count, set by the constructor.
/// </summary>
internal class NodeGroup
{
    private int id;
    private Node2[] nodes;
    private int count;

    internal NodeGroup(int id, Node2[] nodes, int count)
    {
        this.id = id;
        this.nodes = nodes;
        this.count = count;
    }
}
