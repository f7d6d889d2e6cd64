/// <summary>
/// Holds one downstream link and passes evaluation straight to it with a null state, giving
/// ArgbColor.Empty when nothing is attached. Attach replaces any existing link. Clone clones the
/// attached link through its own Clone and then copies the base state through CopyTo.
/// </summary>
internal class ChainNode : ChainBase, ILinkHolder
{
    private IChainLink next;

    public IChainLink Next
    {
        get { return this.next; }
        set { this.next = value; }
    }

    protected override ArgbColor Evaluate(EvaluationContext context)
    {
        if (this.Next != null)
            return this.Next.Evaluate(context, (EvaluationState) null);
        return ArgbColor.Empty;
    }

    public override IChainLink Clone()
    {
        ChainNode node = new ChainNode();
        if (this.Next != null)
            node.Next = this.Next.Clone();
        base.CopyTo((ChainBase) node);
        return node;
    }

    public override void Attach(IChainLink link)
    {
        this.Next = link;
    }
}
