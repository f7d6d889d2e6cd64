/// <summary>
/// Selector test: an element fails when its namespace URI fails ydr. Otherwise, if ihu holds for
/// it, the second ActionFilterBase check decides; any other element matches.
/// </summary>
internal class ExclusionFilter : CssSelectorList
{
    public ExclusionFilter(CssToken token) : base(token)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        int key = 4;
        ElementNode2 element = context.afqd();
        if (!spr2220.ff.fg.ydr(element.NamespaceUri()))
        {
            return false;
        }

        if (ActionFilterBase.ihu(element, LanvoDex.Actions.PdfNamedAction.b("", key)))
        {
            return ActionFilterBase.__n7902699be42c8a8e46fbbb45(element, LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        }

        return true;
    }
}
