internal class RejectAllFilter : ElementFilter
{
    public RejectAllFilter(TokenReader reader) : base(reader)
    {
    }

    internal override bool Accepts(DisposableScope scope)
    {
        return false;
    }
}
