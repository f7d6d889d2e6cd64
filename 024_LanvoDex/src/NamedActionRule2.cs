/// <summary>
/// Pseudo-class rule that checks the scope's origin element. An element whose tag name is in
/// FormControls matches only when it has the attribute named by PdfNamedAction.b and that attribute
/// holds the value it compares against. An element with any other tag name always matches.
/// </summary>
internal class NamedActionRule2 : PseudoClassRule
{
    public NamedActionRule2(TokenReader token) : base(token)
    {
    }

    internal override bool Evaluate(DisposableScope scope)
    {
        DomElement element = scope.Origin();

        if (ActionCatalog.Elements.FormControls.Contains(element.GetTagName()))
        {
            if (SelectorBase.HasAttribute(element, LanvoDex.Actions.PdfNamedAction.b("", 7)))
            {
                return SelectorBase.AttributeEquals(element, LanvoDex.Actions.PdfNamedAction.b("", 7), LanvoDex.Actions.PdfNamedAction.b("", 7));
            }

            return false;
        }

        return true;
    }
}
