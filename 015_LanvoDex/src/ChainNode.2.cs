/// <summary>
/// Holds one optional ChainLink: Find hands the query to it or reports NoMatch, and Extend builds a
/// new node around the result of the link's own Extend.
/// </summary>
internal class ChainNode : ChainElement, IChain
{
    private ChainLink link;

    public ChainLink Link
    {
        get
        {
            return link;
        }
        set
        {
            link = value;
        }
    }

    protected override MatchResult Find(ChainQuery query)
    {
        if (Link != null)
        {
            return Link.Find(query, (ChainContext)null);
        }
        // With no link connected, this node never matches.
        return MatchResult.NoMatch;
    }

    public override ChainLink Extend()
    {
        ChainNode node = new ChainNode();
        if (Link != null)
        {
            node.Link = Link.Extend();
        }
        // Copies the inherited element state onto the new node after its link is set.
        base.CopyTo(node);
        return node;
    }

    public override void Connect(ChainLink next)
    {
        Link = next;
    }

    public ChainNode()
    {
    }
}
