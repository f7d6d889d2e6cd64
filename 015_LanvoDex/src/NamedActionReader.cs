/// <summary>
/// Matches an element only when it has the attribute named by the lookup call and that attribute's
/// value equals this token's raw text.
/// </summary>
internal class NamedActionReader : AttributeSequence
{
    public NamedActionReader(Token token) : base(token)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        DomElement element = context.GetElement();
        if (!AttributeSequence.HasAttribute(element, LanvoDex.Actions.PdfNamedAction.b("", 5)))
        {
            return false;
        }
        return AttributeSequence.AttributeEquals(element, LanvoDex.Actions.PdfNamedAction.b("", 5), this.RawText());
    }
}
