/// <summary>Pseudo-class selector that checks the element's base address and attribute.</summary>
internal class TypeSelector : PseudoClassSelector
{
    public TypeSelector(Token token)
        : base(token)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        DomElement element = context.Element;
        if (element.GetBaseUri().Equals("") && !AttributeSequence.HasAttribute(element, ""))
        {
            return true;
        }

        return false;
    }
}
