/// <summary>
/// Reports a fit when ᜇ() is at least Width; equal values fit.
/// </summary>
internal class WidthFitNode : NodeBase
{
    public WidthFitNode(NodeSource A_0, NodeSource A_1)
        : base(A_0, A_1)
    {
    }

    public override bool FitsWidth(sprὖ A_0)
    {
        return (this.ᜀ().ᜇ() >= A_0.ᜆ().Width);
    }
}
