/*
 * Defines a node whose Clone returns a new, default-constructed CloneableNode.
 */
using sprx;

internal class CloneableNode : sprṩ
{
    public CloneableNode()
    {
    }

    public override sprᷝ Clone()
    {
        return new CloneableNode();
    }
}
