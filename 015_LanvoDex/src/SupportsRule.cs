/// <summary>
/// Pseudo-class whose match requires FeatureLookup.yiz to accept the base URI of the element from
/// context.afst(). When the element also has a certain attribute, a second attribute must equal a
/// fixed value; without that attribute it matches.
/// </summary>
internal class SupportsRule : PseudoClassSelector
{
    public SupportsRule(Token token) : base(token)
    {
    }
    internal override bool Matches(MatchContext context)
    {
        var element = context.afst();
        if (ElementHelpers.Feature.FeatureLookup.yiz(element.GetBaseUri()))
        {
            if (AttributeSequence.HasAttribute(element, LanvoDex.Actions.PdfNamedAction.b("* 莛퓔ʲ̨ѠЖʺϨx줲揰許άƸl˪(骘ɼ", 13)))
            {
                return AttributeSequence.AttributeEquals(element, LanvoDex.Actions.PdfNamedAction.b("a 폆݈컘˒̠ҊԔ\u0878轎좤嘢", 13), LanvoDex.Actions.PdfNamedAction.b("쿉黇鮘窸Ƃՠ؂܀㔾鰶ժմڪެپγ肶)", 13));
            }
            return true;
        }
        return false;
    }
}
