internal class ElementNameFilter : ElementFilter
{
    public ElementNameFilter(TokenReader reader) : base(reader)
    {
    }

    internal override bool MatchesElementName(DisposableScope scope)
    {
        DomElement element = scope.Origin();
        if (element.ParentNode() == null)
        {
            return false;
        }

        if (element.ParentNode().NodeKind() != LanvoDex.General.Paper.Dom.NodeType.Element)
        {
            return false;
        }

        string name = element.TagName();
        DomElement sibling = ((DomElement)element.ParentNode()).FirstElementChild();
        while (sibling != null)
        {
            if (sibling.RawName().Equals(name, System.StringComparison.OrdinalIgnoreCase))
            {
                return sibling.Equals(element);
            }
            sibling = sibling.NextElementSibling();
        }
        return true;
    }
}
