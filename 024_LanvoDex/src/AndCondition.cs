internal partial class AndCondition : ConditionBase, IAcceptor
{
    public AndCondition(IAcceptor left, IAcceptor right)
    {
        this.first = left;
        this.second = right;
    }
    public override bool Matches(Candidate candidate)
    {
        return this.first.Accepts(candidate) && this.second.Accepts(candidate);
    }
    public override string ToString()
    {
        int key = 4;
        return this.first + LanvoDex.Actions.PdfNamedAction.b("", key) + this.second;
    }
}
